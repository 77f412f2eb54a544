namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
#pragma warning disable 1591
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ApplicationInfoForIsolated", Namespace="http://www.bridania.com")]
    public class ApplicationInfoForIsolated {
        
        private string nameField;
        
        private string descriptionField;
        
        private string keyField;
        
        private byte[] iconField;
        
        private byte[] iconHighResField;
        
        private bool hasFullControlField;
        
        private string frontOfficeEspaceKeyField;
        
        private string frontOfficeEspaceNameField;
        
        private string backOfficeEspaceKeyField;
        
        private string backOfficeEspaceNameField;
        
        private bool isActiveField;
        
        private bool hasLocalChangesField;

        private decimal forgeBaseVersionField;
        
        private string applicationKindField;
        
        private string templateKeyField;
        
        private string primaryColorField;
        
        private bool isIsolatedField;
        
        private string databaseNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] Icon {
            get {
                return this.iconField;
            }
            set {
                this.iconField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public byte[] IconHighRes {
            get {
                return this.iconHighResField;
            }
            set {
                this.iconHighResField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool HasFullControl {
            get {
                return this.hasFullControlField;
            }
            set {
                this.hasFullControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string FrontOfficeEspaceKey {
            get {
                return this.frontOfficeEspaceKeyField;
            }
            set {
                this.frontOfficeEspaceKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string FrontOfficeEspaceName {
            get {
                return this.frontOfficeEspaceNameField;
            }
            set {
                this.frontOfficeEspaceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string BackOfficeEspaceKey {
            get {
                return this.backOfficeEspaceKeyField;
            }
            set {
                this.backOfficeEspaceKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string BackOfficeEspaceName {
            get {
                return this.backOfficeEspaceNameField;
            }
            set {
                this.backOfficeEspaceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=11)]
        public bool HasLocalChanges {
            get {
                return this.hasLocalChangesField;
            }
            set {
                this.hasLocalChangesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        public decimal ForgeBaseVersion {
            get {
                return this.forgeBaseVersionField;
            }
            set {
                this.forgeBaseVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string ApplicationKind {
            get {
                return this.applicationKindField;
            }
            set {
                this.applicationKindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string TemplateKey {
            get {
                return this.templateKeyField;
            }
            set {
                this.templateKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string PrimaryColor {
            get {
                return this.primaryColorField;
            }
            set {
                this.primaryColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=16)]
        public bool IsIsolated {
            get {
                return this.isIsolatedField;
            }
            set {
                this.isIsolatedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=17)]
        public string DatabaseName {
            get {
                return this.databaseNameField;
            }
            set {
                this.databaseNameField = value;
            }
        }
    }
#pragma warning restore 1591
}
