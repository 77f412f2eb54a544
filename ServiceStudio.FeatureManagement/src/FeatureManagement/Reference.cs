namespace ServiceStudio.FeatureManagement.FeatureManagement {
    using System;
    using System.ServiceModel;
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Feature", Namespace="http://www.bridania.com")]
    [System.SerializableAttribute()]
    public partial class Feature : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int IdField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalField()]
        private string DescriptionField;
        
        private bool IsActiveField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public bool IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                if ((this.IsActiveField.Equals(value) != true)) {
                    this.IsActiveField = value;
                    this.RaisePropertyChanged("IsActive");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFeatureList", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetFeatureListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string FeatureHash;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string ActivationCode;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string InstallerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public string Version;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=4)]
        public string LUV;
        
        public GetFeatureListRequest() {
        }
        
        public GetFeatureListRequest(string FeatureHash, string ActivationCode, string InstallerID, string Version, string LUV) {
            this.FeatureHash = FeatureHash;
            this.ActivationCode = ActivationCode;
            this.InstallerID = InstallerID;
            this.Version = Version;
            this.LUV = LUV;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFeatureListResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public partial class GetFeatureListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public bool FeaturesUpdated;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public ServiceStudio.FeatureManagement.FeatureManagement.Feature[] FeatureList;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string NewFeatureHash;
        
        public GetFeatureListResponse() {
        }
        
        public GetFeatureListResponse(bool FeaturesUpdated, ServiceStudio.FeatureManagement.FeatureManagement.Feature[] FeatureList, string NewFeatureHash) {
            this.FeaturesUpdated = FeaturesUpdated;
            this.FeatureList = FeatureList;
            this.NewFeatureHash = NewFeatureHash;
        }
    }

}

namespace ServiceStudio.FeatureManagement.FeatureManagement {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.bridania.com", ConfigurationName="FeatureManagement.FeatureManagementSoap")]
    public interface FeatureManagementSoap {
        
        // CODEGEN: Generating message contract since the operation GetFeatureList is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.bridania.com/GetFeatureList", ReplyAction="*")]
        ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListResponse GetFeatureList(ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FeatureManagementSoapClient : System.ServiceModel.ClientBase<ServiceStudio.FeatureManagement.FeatureManagement.FeatureManagementSoap>, ServiceStudio.FeatureManagement.FeatureManagement.FeatureManagementSoap {
        
        // .NET reads no configuration file: the endpoint gets the default SOAP 1.1 binding and no address, which the
        // caller then sets.
        public FeatureManagementSoapClient() : 
                base(new System.ServiceModel.Description.ServiceEndpoint(System.ServiceModel.Description.ContractDescription.GetContract(typeof(ServiceStudio.FeatureManagement.FeatureManagement.FeatureManagementSoap)), new System.ServiceModel.BasicHttpBinding(), null)) {
        }
        
        public FeatureManagementSoapClient(string endpointConfigurationName) : 
                this() {
        }
        
        public FeatureManagementSoapClient(string endpointConfigurationName, string remoteAddress) : 
                this(endpointConfigurationName, new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public FeatureManagementSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(new System.ServiceModel.BasicHttpBinding(), remoteAddress) {
        }
        
        public FeatureManagementSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListResponse ServiceStudio.FeatureManagement.FeatureManagement.FeatureManagementSoap.GetFeatureList(ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListRequest request) {
            return base.Channel.GetFeatureList(request);
        }
        
        public bool GetFeatureList(string FeatureHash, string ActivationCode, string InstallerID, string Version, string LUV, out ServiceStudio.FeatureManagement.FeatureManagement.Feature[] FeatureList, out string NewFeatureHash) {
            ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListRequest inValue = new ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListRequest();
            inValue.FeatureHash = FeatureHash;
            inValue.ActivationCode = ActivationCode;
            inValue.InstallerID = InstallerID;
            inValue.Version = Version;
            inValue.LUV = LUV;
            ServiceStudio.FeatureManagement.FeatureManagement.GetFeatureListResponse retVal = ((ServiceStudio.FeatureManagement.FeatureManagement.FeatureManagementSoap)(this)).GetFeatureList(inValue);
            FeatureList = retVal.FeatureList;
            NewFeatureHash = retVal.NewFeatureHash;
            return retVal.FeaturesUpdated;
        }
    }
}
