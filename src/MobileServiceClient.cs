using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceModel;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class MobileServiceClient : System.ServiceModel.ClientBase<IMobileService>, IMobileService {
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginLogInDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndLogInDelegate;
    
    private System.Threading.SendOrPostCallback onLogInCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginGetAllDataDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndGetAllDataDelegate;
    
    private System.Threading.SendOrPostCallback onGetAllDataCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginActionNewToWorkDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndActionNewToWorkDelegate;
    
    private System.Threading.SendOrPostCallback onActionNewToWorkCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginActionPickupToWorkDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndActionPickupToWorkDelegate;
    
    private System.Threading.SendOrPostCallback onActionPickupToWorkCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginActionDeliveryToWorkDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndActionDeliveryToWorkDelegate;
    
    private System.Threading.SendOrPostCallback onActionDeliveryToWorkCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginSaveExecutedDetailsDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndSaveExecutedDetailsDelegate;
    
    private System.Threading.SendOrPostCallback onSaveExecutedDetailsCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginCalculateTariffDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndCalculateTariffDelegate;
    
    private System.Threading.SendOrPostCallback onCalculateTariffCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginOpenDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndOpenDelegate;
    
    private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate onBeginCloseDelegate;
    
    private System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate onEndCloseDelegate;
    
    private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
    
    public MobileServiceClient() {
    }
    
    public MobileServiceClient(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public MobileServiceClient(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public MobileServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public MobileServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public System.Net.CookieContainer CookieContainer {
        get {
            System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
            if ((httpCookieContainerManager != null)) {
                return httpCookieContainerManager.CookieContainer;
            }
            else {
                return null;
            }
        }
        set {
            System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
            if ((httpCookieContainerManager != null)) {
                httpCookieContainerManager.CookieContainer = value;
            }
            else {
                throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCoo" +
                        "kieContainerBindingElement.");
            }
        }
    }
    
    public event System.EventHandler<LogInCompletedEventArgs> LogInCompleted;
    
    public event System.EventHandler<GetAllDataCompletedEventArgs> GetAllDataCompleted;
    
    public event System.EventHandler<ActionNewToWorkCompletedEventArgs> ActionNewToWorkCompleted;
    
    public event System.EventHandler<ActionPickupToWorkCompletedEventArgs> ActionPickupToWorkCompleted;
    
    public event System.EventHandler<ActionDeliveryToWorkCompletedEventArgs> ActionDeliveryToWorkCompleted;
    
    public event System.EventHandler<SaveExecutedDetailsCompletedEventArgs> SaveExecutedDetailsCompleted;
    
    public event System.EventHandler<CalculateTariffCompletedEventArgs> CalculateTariffCompleted;
    
    public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
    
    public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginLogIn(string loginName, string password, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginLogIn(loginName, password, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.LoginResult IMobileService.EndLogIn(System.IAsyncResult result) {
        return base.Channel.EndLogIn(result);
    }
    
    private System.IAsyncResult OnBeginLogIn(object[] inValues, System.AsyncCallback callback, object asyncState) {
        string loginName = ((string)(inValues[0]));
        string password = ((string)(inValues[1]));
        return ((IMobileService)(this)).BeginLogIn(loginName, password, callback, asyncState);
    }
    
    private object[] OnEndLogIn(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.LoginResult retVal = ((IMobileService)(this)).EndLogIn(result);
        return new object[] {
                retVal};
    }
    
    private void OnLogInCompleted(object state) {
        if ((this.LogInCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.LogInCompleted(this, new LogInCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void LogInAsync(string loginName, string password) {
        this.LogInAsync(loginName, password, null);
    }
    
    public void LogInAsync(string loginName, string password, object userState) {
        if ((this.onBeginLogInDelegate == null)) {
            this.onBeginLogInDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginLogIn);
        }
        if ((this.onEndLogInDelegate == null)) {
            this.onEndLogInDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndLogIn);
        }
        if ((this.onLogInCompletedDelegate == null)) {
            this.onLogInCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogInCompleted);
        }
        base.InvokeAsync(this.onBeginLogInDelegate, new object[] {
                    loginName,
                    password}, this.onEndLogInDelegate, this.onLogInCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginGetAllData(AlmeNo.DataService.MobileApplication.RequestData data, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginGetAllData(data, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.ComplexData IMobileService.EndGetAllData(System.IAsyncResult result) {
        return base.Channel.EndGetAllData(result);
    }
    
    private System.IAsyncResult OnBeginGetAllData(object[] inValues, System.AsyncCallback callback, object asyncState) {
        AlmeNo.DataService.MobileApplication.RequestData data = ((AlmeNo.DataService.MobileApplication.RequestData)(inValues[0]));
        return ((IMobileService)(this)).BeginGetAllData(data, callback, asyncState);
    }
    
    private object[] OnEndGetAllData(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.ComplexData retVal = ((IMobileService)(this)).EndGetAllData(result);
        return new object[] {
                retVal};
    }
    
    private void OnGetAllDataCompleted(object state) {
        if ((this.GetAllDataCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.GetAllDataCompleted(this, new GetAllDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void GetAllDataAsync(AlmeNo.DataService.MobileApplication.RequestData data) {
        this.GetAllDataAsync(data, null);
    }
    
    public void GetAllDataAsync(AlmeNo.DataService.MobileApplication.RequestData data, object userState) {
        if ((this.onBeginGetAllDataDelegate == null)) {
            this.onBeginGetAllDataDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginGetAllData);
        }
        if ((this.onEndGetAllDataDelegate == null)) {
            this.onEndGetAllDataDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndGetAllData);
        }
        if ((this.onGetAllDataCompletedDelegate == null)) {
            this.onGetAllDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAllDataCompleted);
        }
        base.InvokeAsync(this.onBeginGetAllDataDelegate, new object[] {
                    data}, this.onEndGetAllDataDelegate, this.onGetAllDataCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginActionNewToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginActionNewToWork(data, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.ActionResult IMobileService.EndActionNewToWork(System.IAsyncResult result) {
        return base.Channel.EndActionNewToWork(result);
    }
    
    private System.IAsyncResult OnBeginActionNewToWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
        AlmeNo.DataService.MobileApplication.ActionData data = ((AlmeNo.DataService.MobileApplication.ActionData)(inValues[0]));
        return ((IMobileService)(this)).BeginActionNewToWork(data, callback, asyncState);
    }
    
    private object[] OnEndActionNewToWork(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.ActionResult retVal = ((IMobileService)(this)).EndActionNewToWork(result);
        return new object[] {
                retVal};
    }
    
    private void OnActionNewToWorkCompleted(object state) {
        if ((this.ActionNewToWorkCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.ActionNewToWorkCompleted(this, new ActionNewToWorkCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void ActionNewToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data) {
        this.ActionNewToWorkAsync(data, null);
    }
    
    public void ActionNewToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data, object userState) {
        if ((this.onBeginActionNewToWorkDelegate == null)) {
            this.onBeginActionNewToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginActionNewToWork);
        }
        if ((this.onEndActionNewToWorkDelegate == null)) {
            this.onEndActionNewToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndActionNewToWork);
        }
        if ((this.onActionNewToWorkCompletedDelegate == null)) {
            this.onActionNewToWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnActionNewToWorkCompleted);
        }
        base.InvokeAsync(this.onBeginActionNewToWorkDelegate, new object[] {
                    data}, this.onEndActionNewToWorkDelegate, this.onActionNewToWorkCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginActionPickupToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginActionPickupToWork(data, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.ActionResult IMobileService.EndActionPickupToWork(System.IAsyncResult result) {
        return base.Channel.EndActionPickupToWork(result);
    }
    
    private System.IAsyncResult OnBeginActionPickupToWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
        AlmeNo.DataService.MobileApplication.ActionData data = ((AlmeNo.DataService.MobileApplication.ActionData)(inValues[0]));
        return ((IMobileService)(this)).BeginActionPickupToWork(data, callback, asyncState);
    }
    
    private object[] OnEndActionPickupToWork(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.ActionResult retVal = ((IMobileService)(this)).EndActionPickupToWork(result);
        return new object[] {
                retVal};
    }
    
    private void OnActionPickupToWorkCompleted(object state) {
        if ((this.ActionPickupToWorkCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.ActionPickupToWorkCompleted(this, new ActionPickupToWorkCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void ActionPickupToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data) {
        this.ActionPickupToWorkAsync(data, null);
    }
    
    public void ActionPickupToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data, object userState) {
        if ((this.onBeginActionPickupToWorkDelegate == null)) {
            this.onBeginActionPickupToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginActionPickupToWork);
        }
        if ((this.onEndActionPickupToWorkDelegate == null)) {
            this.onEndActionPickupToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndActionPickupToWork);
        }
        if ((this.onActionPickupToWorkCompletedDelegate == null)) {
            this.onActionPickupToWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnActionPickupToWorkCompleted);
        }
        base.InvokeAsync(this.onBeginActionPickupToWorkDelegate, new object[] {
                    data}, this.onEndActionPickupToWorkDelegate, this.onActionPickupToWorkCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginActionDeliveryToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginActionDeliveryToWork(data, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.ActionResult IMobileService.EndActionDeliveryToWork(System.IAsyncResult result) {
        return base.Channel.EndActionDeliveryToWork(result);
    }
    
    private System.IAsyncResult OnBeginActionDeliveryToWork(object[] inValues, System.AsyncCallback callback, object asyncState) {
        AlmeNo.DataService.MobileApplication.ActionData data = ((AlmeNo.DataService.MobileApplication.ActionData)(inValues[0]));
        return ((IMobileService)(this)).BeginActionDeliveryToWork(data, callback, asyncState);
    }
    
    private object[] OnEndActionDeliveryToWork(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.ActionResult retVal = ((IMobileService)(this)).EndActionDeliveryToWork(result);
        return new object[] {
                retVal};
    }
    
    private void OnActionDeliveryToWorkCompleted(object state) {
        if ((this.ActionDeliveryToWorkCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.ActionDeliveryToWorkCompleted(this, new ActionDeliveryToWorkCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void ActionDeliveryToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data) {
        this.ActionDeliveryToWorkAsync(data, null);
    }
    
    public void ActionDeliveryToWorkAsync(AlmeNo.DataService.MobileApplication.ActionData data, object userState) {
        if ((this.onBeginActionDeliveryToWorkDelegate == null)) {
            this.onBeginActionDeliveryToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginActionDeliveryToWork);
        }
        if ((this.onEndActionDeliveryToWorkDelegate == null)) {
            this.onEndActionDeliveryToWorkDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndActionDeliveryToWork);
        }
        if ((this.onActionDeliveryToWorkCompletedDelegate == null)) {
            this.onActionDeliveryToWorkCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnActionDeliveryToWorkCompleted);
        }
        base.InvokeAsync(this.onBeginActionDeliveryToWorkDelegate, new object[] {
                    data}, this.onEndActionDeliveryToWorkDelegate, this.onActionDeliveryToWorkCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginSaveExecutedDetails(AlmeNo.DataService.MobileApplication.ExecutedDetailsData data, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginSaveExecutedDetails(data, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.ActionResult IMobileService.EndSaveExecutedDetails(System.IAsyncResult result) {
        return base.Channel.EndSaveExecutedDetails(result);
    }
    
    private System.IAsyncResult OnBeginSaveExecutedDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
        AlmeNo.DataService.MobileApplication.ExecutedDetailsData data = ((AlmeNo.DataService.MobileApplication.ExecutedDetailsData)(inValues[0]));
        return ((IMobileService)(this)).BeginSaveExecutedDetails(data, callback, asyncState);
    }
    
    private object[] OnEndSaveExecutedDetails(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.ActionResult retVal = ((IMobileService)(this)).EndSaveExecutedDetails(result);
        return new object[] {
                retVal};
    }
    
    private void OnSaveExecutedDetailsCompleted(object state) {
        if ((this.SaveExecutedDetailsCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.SaveExecutedDetailsCompleted(this, new SaveExecutedDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void SaveExecutedDetailsAsync(AlmeNo.DataService.MobileApplication.ExecutedDetailsData data) {
        this.SaveExecutedDetailsAsync(data, null);
    }
    
    public void SaveExecutedDetailsAsync(AlmeNo.DataService.MobileApplication.ExecutedDetailsData data, object userState) {
        if ((this.onBeginSaveExecutedDetailsDelegate == null)) {
            this.onBeginSaveExecutedDetailsDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginSaveExecutedDetails);
        }
        if ((this.onEndSaveExecutedDetailsDelegate == null)) {
            this.onEndSaveExecutedDetailsDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndSaveExecutedDetails);
        }
        if ((this.onSaveExecutedDetailsCompletedDelegate == null)) {
            this.onSaveExecutedDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSaveExecutedDetailsCompleted);
        }
        base.InvokeAsync(this.onBeginSaveExecutedDetailsDelegate, new object[] {
                    data}, this.onEndSaveExecutedDetailsDelegate, this.onSaveExecutedDetailsCompletedDelegate, userState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    System.IAsyncResult IMobileService.BeginCalculateTariff(System.Guid cityFrom, System.Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity, System.AsyncCallback callback, object asyncState) {
        return base.Channel.BeginCalculateTariff(cityFrom, cityTo, physicalWeight, volumeWeight, quantity, callback, asyncState);
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    AlmeNo.DataService.MobileApplication.Tariff[] IMobileService.EndCalculateTariff(System.IAsyncResult result) {
        return base.Channel.EndCalculateTariff(result);
    }
    
    private System.IAsyncResult OnBeginCalculateTariff(object[] inValues, System.AsyncCallback callback, object asyncState) {
        System.Guid cityFrom = ((System.Guid)(inValues[0]));
        System.Guid cityTo = ((System.Guid)(inValues[1]));
        decimal physicalWeight = ((decimal)(inValues[2]));
        decimal volumeWeight = ((decimal)(inValues[3]));
        int quantity = ((int)(inValues[4]));
        return ((IMobileService)(this)).BeginCalculateTariff(cityFrom, cityTo, physicalWeight, volumeWeight, quantity, callback, asyncState);
    }
    
    private object[] OnEndCalculateTariff(System.IAsyncResult result) {
        AlmeNo.DataService.MobileApplication.Tariff[] retVal = ((IMobileService)(this)).EndCalculateTariff(result);
        return new object[] {
                retVal};
    }
    
    private void OnCalculateTariffCompleted(object state) {
        if ((this.CalculateTariffCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.CalculateTariffCompleted(this, new CalculateTariffCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void CalculateTariffAsync(System.Guid cityFrom, System.Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity) {
        this.CalculateTariffAsync(cityFrom, cityTo, physicalWeight, volumeWeight, quantity, null);
    }
    
    public void CalculateTariffAsync(System.Guid cityFrom, System.Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity, object userState) {
        if ((this.onBeginCalculateTariffDelegate == null)) {
            this.onBeginCalculateTariffDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginCalculateTariff);
        }
        if ((this.onEndCalculateTariffDelegate == null)) {
            this.onEndCalculateTariffDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndCalculateTariff);
        }
        if ((this.onCalculateTariffCompletedDelegate == null)) {
            this.onCalculateTariffCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCalculateTariffCompleted);
        }
        base.InvokeAsync(this.onBeginCalculateTariffDelegate, new object[] {
                    cityFrom,
                    cityTo,
                    physicalWeight,
                    volumeWeight,
                    quantity}, this.onEndCalculateTariffDelegate, this.onCalculateTariffCompletedDelegate, userState);
    }
    
    private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
        return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
    }
    
    private object[] OnEndOpen(System.IAsyncResult result) {
        ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
        return null;
    }
    
    private void OnOpenCompleted(object state) {
        if ((this.OpenCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void OpenAsync() {
        this.OpenAsync(null);
    }
    
    public void OpenAsync(object userState) {
        if ((this.onBeginOpenDelegate == null)) {
            this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginOpen);
        }
        if ((this.onEndOpenDelegate == null)) {
            this.onEndOpenDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndOpen);
        }
        if ((this.onOpenCompletedDelegate == null)) {
            this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
        }
        base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
    }
    
    private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
        return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
    }
    
    private object[] OnEndClose(System.IAsyncResult result) {
        ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
        return null;
    }
    
    private void OnCloseCompleted(object state) {
        if ((this.CloseCompleted != null)) {
            System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMobileService>.InvokeAsyncCompletedEventArgs)(state));
            this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
        }
    }
    
    public void CloseAsync() {
        this.CloseAsync(null);
    }
    
    public void CloseAsync(object userState) {
        if ((this.onBeginCloseDelegate == null)) {
            this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<IMobileService>.BeginOperationDelegate(this.OnBeginClose);
        }
        if ((this.onEndCloseDelegate == null)) {
            this.onEndCloseDelegate = new System.ServiceModel.ClientBase<IMobileService>.EndOperationDelegate(this.OnEndClose);
        }
        if ((this.onCloseCompletedDelegate == null)) {
            this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
        }
        base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
    }
    
    protected override IMobileService CreateChannel() {
        return new MobileServiceClientChannel(this);
    }
    
    private class MobileServiceClientChannel : System.ServiceModel.ClientBase<IMobileService>.ChannelBase<IMobileService>, IMobileService {
        
        public MobileServiceClientChannel(System.ServiceModel.ClientBase<IMobileService> client) : 
                base(client) {
        }
        
        public System.IAsyncResult BeginLogIn(string loginName, string password, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[2];
            _args[0] = loginName;
            _args[1] = password;
            System.IAsyncResult _result = base.BeginInvoke("LogIn", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.LoginResult EndLogIn(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.LoginResult _result = ((AlmeNo.DataService.MobileApplication.LoginResult)(base.EndInvoke("LogIn", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginGetAllData(AlmeNo.DataService.MobileApplication.RequestData data, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = data;
            System.IAsyncResult _result = base.BeginInvoke("GetAllData", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.ComplexData EndGetAllData(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.ComplexData _result = ((AlmeNo.DataService.MobileApplication.ComplexData)(base.EndInvoke("GetAllData", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginActionNewToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = data;
            System.IAsyncResult _result = base.BeginInvoke("ActionNewToWork", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.ActionResult EndActionNewToWork(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.ActionResult _result = ((AlmeNo.DataService.MobileApplication.ActionResult)(base.EndInvoke("ActionNewToWork", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginActionPickupToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = data;
            System.IAsyncResult _result = base.BeginInvoke("ActionPickupToWork", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.ActionResult EndActionPickupToWork(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.ActionResult _result = ((AlmeNo.DataService.MobileApplication.ActionResult)(base.EndInvoke("ActionPickupToWork", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginActionDeliveryToWork(AlmeNo.DataService.MobileApplication.ActionData data, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = data;
            System.IAsyncResult _result = base.BeginInvoke("ActionDeliveryToWork", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.ActionResult EndActionDeliveryToWork(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.ActionResult _result = ((AlmeNo.DataService.MobileApplication.ActionResult)(base.EndInvoke("ActionDeliveryToWork", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginSaveExecutedDetails(AlmeNo.DataService.MobileApplication.ExecutedDetailsData data, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[1];
            _args[0] = data;
            System.IAsyncResult _result = base.BeginInvoke("SaveExecutedDetails", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.ActionResult EndSaveExecutedDetails(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.ActionResult _result = ((AlmeNo.DataService.MobileApplication.ActionResult)(base.EndInvoke("SaveExecutedDetails", _args, result)));
            return _result;
        }
        
        public System.IAsyncResult BeginCalculateTariff(System.Guid cityFrom, System.Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity, System.AsyncCallback callback, object asyncState) {
            object[] _args = new object[5];
            _args[0] = cityFrom;
            _args[1] = cityTo;
            _args[2] = physicalWeight;
            _args[3] = volumeWeight;
            _args[4] = quantity;
            System.IAsyncResult _result = base.BeginInvoke("CalculateTariff", _args, callback, asyncState);
            return _result;
        }
        
        public AlmeNo.DataService.MobileApplication.Tariff[] EndCalculateTariff(System.IAsyncResult result) {
            object[] _args = new object[0];
            AlmeNo.DataService.MobileApplication.Tariff[] _result = ((AlmeNo.DataService.MobileApplication.Tariff[])(base.EndInvoke("CalculateTariff", _args, result)));
            return _result;
        }
    }
}
