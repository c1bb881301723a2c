using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace AlmeNo.DataService.MobileApplication {
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="LoginResult", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplica" +
        "tion")]
    [DebuggerStepThroughAttribute()]
    public class LoginResult {
        
        private System.Nullable<System.Guid> CourierCityIdField;
        
        private string CourierCityNameField;
        
        private byte[] DataField;
        
        private bool IsCorrectField;
        
        [DataMemberAttribute()]
        public System.Nullable<System.Guid> CourierCityId {
            get {
                return this.CourierCityIdField;
            }
            set {
                this.CourierCityIdField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string CourierCityName {
            get {
                return this.CourierCityNameField;
            }
            set {
                this.CourierCityNameField = value;
            }
        }
        
        [DataMemberAttribute()]
        public byte[] Data {
            get {
                return this.DataField;
            }
            set {
                this.DataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool IsCorrect {
            get {
                return this.IsCorrectField;
            }
            set {
                this.IsCorrectField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="RequestData", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplica" +
        "tion")]
    [DebuggerStepThroughAttribute()]
    public class RequestData {
        
        
        private byte[] AuthTockenField;
        
        private System.DateTime CityCacheDateField;
        
        private byte[] DefferedSaveField;
        
        private byte[] RateField;
        
        private byte[] ReasonField;

        private byte[] SaveField;

        private byte[] TrackField;
        
        [DataMemberAttribute()]
        public byte[] AuthTocken {
            get {
                return this.AuthTockenField;
            }
            set {
                this.AuthTockenField = value;
            }
        }
        
        [DataMemberAttribute()]
        public System.DateTime CityCacheDate {
            get {
                return this.CityCacheDateField;
            }
            set {
                this.CityCacheDateField = value;
            }
        }
        
        [DataMemberAttribute()]
        public byte[] DefferedSave {
            get {
                return this.DefferedSaveField;
            }
            set {
                this.DefferedSaveField = value;
            }
        }

        [DataMemberAttribute()]
        public byte[] Rate {
            get {
                return this.RateField;
            }
            set {
                this.RateField = value;
            }
        }
        
        [DataMemberAttribute()]
        public byte[] Reason {
            get {
                return this.ReasonField;
            }
            set {
                this.ReasonField = value;
            }
        }
        
        [DataMemberAttribute()]
        public byte[] Save {
            get {
                return this.SaveField;
            }
            set {
                this.SaveField = value;
            }
        }

        [DataMemberAttribute()]
        public byte[] Track {
            get {
                return this.TrackField;
            }
            set {
                this.TrackField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ComplexData", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class ComplexData {
        [DataMemberAttribute()] public Delivery[] New { get; set; }
        [DataMemberAttribute()] public Delivery[] Pickup { get; set; }
        [DataMemberAttribute()] public Delivery[] Delivery { get; set; }
        [DataMemberAttribute()] public Delivery[] Complete { get; set; }
        [DataMemberAttribute()] public City[] CitiesUpdates { get; set; }
        [DataMemberAttribute()] public Reason[] Reasons { get; set; }
        [DataMemberAttribute()] public bool IsAccepted { get; set; }
        [DataMemberAttribute()] public byte[] Rates { get; set; }
        [DataMemberAttribute()] public byte[] Version { get; set; }
        [DataMemberAttribute()] public byte[] Saves { get; set; }
        [DataMemberAttribute()] public byte[] DefferedSaves { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Delivery", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class Delivery {
        [DataMemberAttribute()] public System.Guid DeliveryID { get; set; }
        [DataMemberAttribute()] public string DispatchNumber { get; set; }
        [DataMemberAttribute()] public string DeliveryDirection { get; set; }
        [DataMemberAttribute()] public string ServiceType { get; set; }
        [DataMemberAttribute()] public string DeliveryType { get; set; }
        [DataMemberAttribute()] public float PhysicalWeight { get; set; }
        [DataMemberAttribute()] public string Comments { get; set; }
        [DataMemberAttribute()] public string SenderAddress { get; set; }
        [DataMemberAttribute()] public string SenderPhone { get; set; }
        [DataMemberAttribute()] public string SenderContactPerson { get; set; }
        [DataMemberAttribute()] public string SenderCompany { get; set; }
        [DataMemberAttribute()] public string RecipientAddress { get; set; }
        [DataMemberAttribute()] public string RecipientPhone { get; set; }
        [DataMemberAttribute()] public string RecipientContactPerson { get; set; }
        [DataMemberAttribute()] public string RecipientCompany { get; set; }
        [DataMemberAttribute()] public string CustomerName { get; set; }
        [DataMemberAttribute()] public string BarCode { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> PickupDate { get; set; }
        [DataMemberAttribute()] public string PickupTime { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> SenderDateTime { get; set; }
        [DataMemberAttribute()] public string RecipientCompanyName { get; set; }
        [DataMemberAttribute()] public string RecipientFullName { get; set; }
        [DataMemberAttribute()] public string RecipientPosition { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> RecipientDateTime { get; set; }
        [DataMemberAttribute()] public string SenderStreet { get; set; }
        [DataMemberAttribute()] public string SenderBuildingNumber { get; set; }
        [DataMemberAttribute()] public string SenderAppartmentNumber { get; set; }
        [DataMemberAttribute()] public string RecipientStreet { get; set; }
        [DataMemberAttribute()] public string RecipientBuildingNumber { get; set; }
        [DataMemberAttribute()] public string RecipientAppartmentNumber { get; set; }
        [DataMemberAttribute()] public string CustomerStatus { get; set; }
        [DataMemberAttribute()] public string PaymentType { get; set; }
        [DataMemberAttribute()] public string CustomerPhone { get; set; }
        [DataMemberAttribute()] public string NotifycationName { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> DeadlineReportDate { get; set; }
        [DataMemberAttribute()] public decimal Discount { get; set; }
        [DataMemberAttribute()] public decimal SpecialOfferDiscount { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="City", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class City {
        [DataMemberAttribute()] public System.Guid ID { get; set; }
        [DataMemberAttribute()] public string Name { get; set; }
        [DataMemberAttribute()] public string Country { get; set; }
        [DataMemberAttribute()] public string Region { get; set; }
        [DataMemberAttribute()] public System.DateTime LastModified { get; set; }
        [DataMemberAttribute()] public int Sorting { get; set; }
        [DataMemberAttribute()] public bool IsFrom { get; set; }
        [DataMemberAttribute()] public byte St { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Reason", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class Reason {
        [DataMemberAttribute()] public string Id { get; set; }
        [DataMemberAttribute()] public string Text { get; set; }
        [DataMemberAttribute()] public int Type { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Tariff", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class Tariff {
        [DataMemberAttribute()] public System.Guid ID { get; set; }
        [DataMemberAttribute()] public string Name { get; set; }
        [DataMemberAttribute()] public string DeliveryTime { get; set; }
        [DataMemberAttribute()] public decimal Price { get; set; }
        [DataMemberAttribute()] public decimal VAT { get; set; }
        [DataMemberAttribute()] public decimal TotalPrice { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ActionData", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class ActionData {
        [DataMemberAttribute()] public byte[] AuthTocken { get; set; }
        [DataMemberAttribute()] public long UnixTime { get; set; }
        [DataMemberAttribute()] public string[] IdList { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ActionResult", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class ActionResult {
        [DataMemberAttribute()] public bool IsAccepted { get; set; }
        [DataMemberAttribute()] public string ErrorMessage { get; set; }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="ExecutedDetailsData", Namespace="http://schemas.datacontract.org/2004/07/AlmeNo.DataService.MobileApplication")]
    public class ExecutedDetailsData {
        [DataMemberAttribute()] public string Id { get; set; }
        [DataMemberAttribute()] public byte[] AuthTocken { get; set; }
        [DataMemberAttribute()] public string DeliveryID { get; set; }
        [DataMemberAttribute()] public int Mode { get; set; }
        [DataMemberAttribute()] public string RecipientCompanyName { get; set; }
        [DataMemberAttribute()] public string RecipientFullName { get; set; }
        [DataMemberAttribute()] public string RecipientPosition { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> RecipientDateTime { get; set; }
        [DataMemberAttribute()] public System.Nullable<System.DateTime> SenderDateTime { get; set; }
    }
}
