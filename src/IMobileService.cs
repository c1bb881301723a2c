/*
 * Seven SOAP operations are exposed to the client as Begin/End pairs in the .NET asynchronous
 * programming model, and each operation's outcome reaches its completed event through its own
 * argument type. A caller starts a call with the Begin method and keeps the IAsyncResult it gets
 * back. Passing that same IAsyncResult to the matching End method gives the reply, or throws the
 * call's exception. All argument classes share one generic base, which holds the call's outputs as
 * an object array and returns the first element, typed, as Result, after checking for an error or
 * cancellation.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using AlmeNo.DataService.MobileApplication;

// Client contract of the company's mobile service, as svcutil writes it for MobileServiceClient.
[ServiceContract(Namespace="http://tempuri.org/", ConfigurationName="IMobileService")]
public interface IMobileService {
    
    /// <summary>
    /// With AsyncPattern set, WCF treats BeginLogIn and EndLogIn as the single operation LogIn.
    /// Action and ReplyAction are the SOAP action headers of the request and the reply, and they
    /// must equal the ones the service dispatches on.
    /// </summary>
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/LogIn", ReplyAction="http://tempuri.org/IMobileService/LogInResponse")]
    IAsyncResult BeginLogIn(string loginName, string password, AsyncCallback callback, object asyncState);
    LoginResult EndLogIn(IAsyncResult result);
    
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/GetAllData", ReplyAction="http://tempuri.org/IMobileService/GetAllDataResponse")]
    IAsyncResult BeginGetAllData(RequestData data, AsyncCallback callback, object asyncState);
    ComplexData EndGetAllData(IAsyncResult result);
    
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/ActionNewToWork", ReplyAction="http://tempuri.org/IMobileService/ActionNewToWorkResponse")]
    IAsyncResult BeginActionNewToWork(ActionData data, AsyncCallback callback, object asyncState);
    ActionResult EndActionNewToWork(IAsyncResult result);
    
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/ActionPickupToWork", ReplyAction="http://tempuri.org/IMobileService/ActionPickupToWorkResponse")]
    IAsyncResult BeginActionPickupToWork(ActionData data, AsyncCallback callback, object asyncState);
    ActionResult EndActionPickupToWork(IAsyncResult result);
    
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/ActionDeliveryToWork", ReplyAction="http://tempuri.org/IMobileService/ActionDeliveryToWorkResponse")]
    IAsyncResult BeginActionDeliveryToWork(ActionData data, AsyncCallback callback, object asyncState);
    ActionResult EndActionDeliveryToWork(IAsyncResult result);
    
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/SaveExecutedDetails", ReplyAction="http://tempuri.org/IMobileService/SaveExecutedDetailsResponse")]
    IAsyncResult BeginSaveExecutedDetails(ExecutedDetailsData data, AsyncCallback callback, object asyncState);
    ActionResult EndSaveExecutedDetails(IAsyncResult result);
    
    /// <summary>
    /// The same pattern applies here, with five values sent: two city ids, two weights and a piece
    /// count.
    /// </summary>
    [OperationContract(AsyncPattern=true, Action="http://tempuri.org/IMobileService/CalculateTariff", ReplyAction="http://tempuri.org/IMobileService/CalculateTariffResponse")]
    IAsyncResult BeginCalculateTariff(Guid cityFrom, Guid cityTo, decimal physicalWeight, decimal volumeWeight, int quantity, AsyncCallback callback, object asyncState);
    Tariff[] EndCalculateTariff(IAsyncResult result);
}

// The completed-event arguments: Result rethrows the call's error, as svcutil's do.
public class MobileServiceCompletedEventArgs<T> : AsyncCompletedEventArgs {
    
    /// <summary>
    /// The call's outputs, one element per return value; every operation here returns a single
    /// value, so only element 0 is read.
    /// </summary>
    private object[] results;
    
    public MobileServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public T Result {
        get {
            // Throws InvalidOperationException when the call was cancelled, or a
            // TargetInvocationException wrapping Error when it failed, so Result never yields a
            // value from a failed call.
            base.RaiseExceptionIfNecessary();
            // For LogIn, the array holds one LoginResult, which is cast back here; a stored object
            // that is not a T throws InvalidCastException.
            return ((T)(this.results[0]));
        }
    }
}

/// <summary>
/// Each subclass below only fixes T to its operation's return type and passes the constructor
/// arguments through unchanged.
/// </summary>
public class LogInCompletedEventArgs : MobileServiceCompletedEventArgs<LoginResult> {
    public LogInCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class GetAllDataCompletedEventArgs : MobileServiceCompletedEventArgs<ComplexData> {
    public GetAllDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class ActionNewToWorkCompletedEventArgs : MobileServiceCompletedEventArgs<ActionResult> {
    public ActionNewToWorkCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class ActionPickupToWorkCompletedEventArgs : MobileServiceCompletedEventArgs<ActionResult> {
    public ActionPickupToWorkCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class ActionDeliveryToWorkCompletedEventArgs : MobileServiceCompletedEventArgs<ActionResult> {
    public ActionDeliveryToWorkCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class SaveExecutedDetailsCompletedEventArgs : MobileServiceCompletedEventArgs<ActionResult> {
    public SaveExecutedDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}

public class CalculateTariffCompletedEventArgs : MobileServiceCompletedEventArgs<Tariff[]> {
    public CalculateTariffCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
}
