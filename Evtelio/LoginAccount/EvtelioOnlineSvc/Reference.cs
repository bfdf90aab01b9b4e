namespace LoginAccount.EvtelioOnlineSvc {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountInfo", Namespace="http://schemas.datacontract.org/2004/07/EvtelioOnline")]
    [System.SerializableAttribute()]
    public class AccountInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LoginAccount.EvtelioOnlineSvc.AccountType AccountTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LoginAccount.EvtelioOnlineSvc.ClientSettings ClientSettingsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LicDataStrField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoginAccount.EvtelioOnlineSvc.AccountType AccountType {
            get {
                return this.AccountTypeField;
            }
            set {
                if ((this.AccountTypeField.Equals(value) != true)) {
                    this.AccountTypeField = value;
                    this.RaisePropertyChanged("AccountType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LoginAccount.EvtelioOnlineSvc.ClientSettings ClientSettings {
            get {
                return this.ClientSettingsField;
            }
            set {
                if ((object.ReferenceEquals(this.ClientSettingsField, value) != true)) {
                    this.ClientSettingsField = value;
                    this.RaisePropertyChanged("ClientSettings");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicDataStr {
            get {
                return this.LicDataStrField;
            }
            set {
                if ((object.ReferenceEquals(this.LicDataStrField, value) != true)) {
                    this.LicDataStrField = value;
                    this.RaisePropertyChanged("LicDataStr");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientSettings", Namespace="http://schemas.datacontract.org/2004/07/EvtelioOnline")]
    [System.SerializableAttribute()]
    public class ClientSettings : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AutoDownloadMyAppsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConfirmRemoveField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultDownloadDirField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool OnRemoveDeleteCarrierExeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool VotingEnabledField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoDownloadMyApps {
            get {
                return this.AutoDownloadMyAppsField;
            }
            set {
                if ((this.AutoDownloadMyAppsField.Equals(value) != true)) {
                    this.AutoDownloadMyAppsField = value;
                    this.RaisePropertyChanged("AutoDownloadMyApps");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConfirmRemove {
            get {
                return this.ConfirmRemoveField;
            }
            set {
                if ((this.ConfirmRemoveField.Equals(value) != true)) {
                    this.ConfirmRemoveField = value;
                    this.RaisePropertyChanged("ConfirmRemove");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultDownloadDir {
            get {
                return this.DefaultDownloadDirField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultDownloadDirField, value) != true)) {
                    this.DefaultDownloadDirField = value;
                    this.RaisePropertyChanged("DefaultDownloadDir");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OnRemoveDeleteCarrierExe {
            get {
                return this.OnRemoveDeleteCarrierExeField;
            }
            set {
                if ((this.OnRemoveDeleteCarrierExeField.Equals(value) != true)) {
                    this.OnRemoveDeleteCarrierExeField = value;
                    this.RaisePropertyChanged("OnRemoveDeleteCarrierExe");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool VotingEnabled {
            get {
                return this.VotingEnabledField;
            }
            set {
                if ((this.VotingEnabledField.Equals(value) != true)) {
                    this.VotingEnabledField = value;
                    this.RaisePropertyChanged("VotingEnabled");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountType", Namespace="http://schemas.datacontract.org/2004/07/EvtelioOnline")]
    public enum AccountType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Free = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AccountUsageInfo", Namespace="http://schemas.datacontract.org/2004/07/EvtelioOnline")]
    public enum AccountUsageInfo : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MembershipCreateStatus", Namespace="http://schemas.datacontract.org/2004/07/System.Web.Security")]
    public enum MembershipCreateStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicateUserName = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProviderError = 11,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LoginAccount.EvtelioOnlineSvc.IEvtelioOnlineSvc, Evtelio")]
    public interface IEvtelioOnlineSvc {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEvtelioOnlineSvc/AccountValidate", ReplyAction="http://tempuri.org/IEvtelioOnlineSvc/AccountValidateResponse")]
        LoginAccount.EvtelioOnlineSvc.AccountInfo AccountValidate(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEvtelioOnlineSvc/AccountCreate", ReplyAction="http://tempuri.org/IEvtelioOnlineSvc/AccountCreateResponse")]
        LoginAccount.EvtelioOnlineSvc.MembershipCreateStatus AccountCreate(string userName, string password, int subscribeToNews, LoginAccount.EvtelioOnlineSvc.AccountUsageInfo accountUsageInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEvtelioOnlineSvc/AccountSendActivationMail", ReplyAction="http://tempuri.org/IEvtelioOnlineSvc/AccountSendActivationMailResponse")]
        void AccountSendActivationMail(string userName, int subscribeToNews, LoginAccount.EvtelioOnlineSvc.AccountUsageInfo accountUsageInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEvtelioOnlineSvc/LibraryAppSignedUrl", ReplyAction="http://tempuri.org/IEvtelioOnlineSvc/LibraryAppSignedUrlResponse")]
        string LibraryAppSignedUrl(string userName, string password, string productId, System.Nullable<System.Guid> clientId, string machineName, string machineUserName, string cloudPkgId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEvtelioOnlineSvc/LibraryAppVote", ReplyAction="http://tempuri.org/IEvtelioOnlineSvc/LibraryAppVoteResponse")]
        void LibraryAppVote(string userName, string password, string cloudPkgId, bool works);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EvtelioOnlineSvcClient : System.ServiceModel.ClientBase<LoginAccount.EvtelioOnlineSvc.IEvtelioOnlineSvc>, LoginAccount.EvtelioOnlineSvc.IEvtelioOnlineSvc {
        
        public EvtelioOnlineSvcClient() {
        }
        
        public LoginAccount.EvtelioOnlineSvc.AccountInfo AccountValidate(string userName, string password) {
            return base.Channel.AccountValidate(userName, password);
        }
        
        public LoginAccount.EvtelioOnlineSvc.MembershipCreateStatus AccountCreate(string userName, string password, int subscribeToNews, LoginAccount.EvtelioOnlineSvc.AccountUsageInfo accountUsageInfo) {
            return base.Channel.AccountCreate(userName, password, subscribeToNews, accountUsageInfo);
        }
        
        public void AccountSendActivationMail(string userName, int subscribeToNews, LoginAccount.EvtelioOnlineSvc.AccountUsageInfo accountUsageInfo) {
            base.Channel.AccountSendActivationMail(userName, subscribeToNews, accountUsageInfo);
        }
        
        public string LibraryAppSignedUrl(string userName, string password, string productId, System.Nullable<System.Guid> clientId, string machineName, string machineUserName, string cloudPkgId) {
            return base.Channel.LibraryAppSignedUrl(userName, password, productId, clientId, machineName, machineUserName, cloudPkgId);
        }
        
        public void LibraryAppVote(string userName, string password, string cloudPkgId, bool works) {
            base.Channel.LibraryAppVote(userName, password, cloudPkgId, works);
        }
    }
}
