namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ModuleInfoForIsolated", Namespace="http://www.bridania.com")]
    public class ModuleInfoForIsolated {
        
        private string moduleKindField;

        private int idField;

        private int versionIdField;

        private string ssKeyField;

        private string nameField;

        private int versionField;

        private System.DateTime uploadedDateField;

        private string uploaderNameField;

        private bool isMultiTenantField;

        private bool isRunningField;

        private string descriptionField;

        private string commitMessageField;

        private string uploaderUsernameField;

        private bool hasPublicElementsField;

        private bool defaultThemeIsMobileField;

        private string applicationNameField;

        private string applicationKeyField;

        private bool applicationIsIsolatedField;

        private bool isSystemField;

        private string eSpaceKindField;

        private HEMessage[] messagesField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ModuleKind {
            get {
                return this.moduleKindField;
            }
            set {
                this.moduleKindField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public int Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int Version_Id {
            get {
                return this.versionIdField;
            }
            set {
                this.versionIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string SS_Key {
            get {
                return this.ssKeyField;
            }
            set {
                this.ssKeyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public System.DateTime Uploaded_Date {
            get {
                return this.uploadedDateField;
            }
            set {
                this.uploadedDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string Uploader_Name {
            get {
                return this.uploaderNameField;
            }
            set {
                this.uploaderNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public bool Is_MultiTenant {
            get {
                return this.isMultiTenantField;
            }
            set {
                this.isMultiTenantField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public bool Is_Running {
            get {
                return this.isRunningField;
            }
            set {
                this.isRunningField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string CommitMessage {
            get {
                return this.commitMessageField;
            }
            set {
                this.commitMessageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string UploaderUsername {
            get {
                return this.uploaderUsernameField;
            }
            set {
                this.uploaderUsernameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=13)]
        public bool Has_PublicElements {
            get {
                return this.hasPublicElementsField;
            }
            set {
                this.hasPublicElementsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=14)]
        public bool Default_Theme_Is_Mobile {
            get {
                return this.defaultThemeIsMobileField;
            }
            set {
                this.defaultThemeIsMobileField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string ApplicationName {
            get {
                return this.applicationNameField;
            }
            set {
                this.applicationNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string ApplicationKey {
            get {
                return this.applicationKeyField;
            }
            set {
                this.applicationKeyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=17)]
        public bool ApplicationIsIsolated {
            get {
                return this.applicationIsIsolatedField;
            }
            set {
                this.applicationIsIsolatedField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=18)]
        public bool IsSystem {
            get {
                return this.isSystemField;
            }
            set {
                this.isSystemField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string ESpaceKind {
            get {
                return this.eSpaceKindField;
            }
            set {
                this.eSpaceKindField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=20)]
        public HEMessage[] Messages {
            get {
                return this.messagesField;
            }
            set {
                this.messagesField = value;
            }
        }
    }
}
