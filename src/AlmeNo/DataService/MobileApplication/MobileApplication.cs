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
}
