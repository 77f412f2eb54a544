namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="HEMessage", Namespace="http://www.bridania.com")]
    public class HEMessage : object {
        
        private string IdField;
        
        private string MessageField;
        
        private string DetailField;
        
        private int HelpRefField;
        
        private string ExtraInfoField;
        
        private string TypeField;
        
        private bool SubmitableField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Detail {
            get {
                return this.DetailField;
            }
            set {
                this.DetailField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public int HelpRef {
            get {
                return this.HelpRefField;
            }
            set {
                this.HelpRefField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ExtraInfo {
            get {
                return this.ExtraInfoField;
            }
            set {
                this.ExtraInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public bool Submitable {
            get {
                return this.SubmitableField;
            }
            set {
                this.SubmitableField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ModuleInfo", Namespace="http://www.bridania.com")]
    public class ModuleInfo : object {
        
        private string ModuleKindField;
        
        private int IdField;
        
        private int Version_IdField;
        
        private string SS_KeyField;
        
        private string NameField;
        
        private int VersionField;
        
        private System.DateTime Uploaded_DateField;
        
        private string Uploader_NameField;
        
        private bool Is_MultiTenantField;
        
        private bool Is_RunningField;
        
        private string DescriptionField;
        
        private string CommitMessageField;
        
        private string UploaderUsernameField;
        
        private bool Has_PublicElementsField;
        
        private bool Default_Theme_Is_MobileField;
        
        private string ApplicationNameField;
        
        private string ApplicationKeyField;
        
        private bool IsSystemField;
        
        private string ESpaceKindField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] MessagesField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string ModuleKind {
            get {
                return this.ModuleKindField;
            }
            set {
                this.ModuleKindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public int Version_Id {
            get {
                return this.Version_IdField;
            }
            set {
                this.Version_IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string SS_Key {
            get {
                return this.SS_KeyField;
            }
            set {
                this.SS_KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public int Version {
            get {
                return this.VersionField;
            }
            set {
                this.VersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public System.DateTime Uploaded_Date {
            get {
                return this.Uploaded_DateField;
            }
            set {
                this.Uploaded_DateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string Uploader_Name {
            get {
                return this.Uploader_NameField;
            }
            set {
                this.Uploader_NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=8)]
        public bool Is_MultiTenant {
            get {
                return this.Is_MultiTenantField;
            }
            set {
                this.Is_MultiTenantField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public bool Is_Running {
            get {
                return this.Is_RunningField;
            }
            set {
                this.Is_RunningField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=11)]
        public string CommitMessage {
            get {
                return this.CommitMessageField;
            }
            set {
                this.CommitMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=12)]
        public string UploaderUsername {
            get {
                return this.UploaderUsernameField;
            }
            set {
                this.UploaderUsernameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=13)]
        public bool Has_PublicElements {
            get {
                return this.Has_PublicElementsField;
            }
            set {
                this.Has_PublicElementsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=14)]
        public bool Default_Theme_Is_Mobile {
            get {
                return this.Default_Theme_Is_MobileField;
            }
            set {
                this.Default_Theme_Is_MobileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string ApplicationName {
            get {
                return this.ApplicationNameField;
            }
            set {
                this.ApplicationNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=16)]
        public string ApplicationKey {
            get {
                return this.ApplicationKeyField;
            }
            set {
                this.ApplicationKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=17)]
        public bool IsSystem {
            get {
                return this.IsSystemField;
            }
            set {
                this.IsSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string ESpaceKind {
            get {
                return this.ESpaceKindField;
            }
            set {
                this.ESpaceKindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] Messages {
            get {
                return this.MessagesField;
            }
            set {
                this.MessagesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Integer", Namespace="http://www.bridania.com")]
    public class Integer : object {
        
        private int IntegerMemberField;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="Integer", IsRequired=true)]
        public int IntegerMember {
            get {
                return this.IntegerMemberField;
            }
            set {
                this.IntegerMemberField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SolutionPack_ApplicationDependency", Namespace="http://www.bridania.com")]
    public class SolutionPack_ApplicationDependency : object {
        
        private string NameField;
        
        private string KeyField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationReferencedModule[] ReferencedModulesField;
        
        private decimal ForgeBaseVersionField;
        
        private bool HasLocalChangesField;
        
        private string ContentHashField;
        
        private string APIHashField;
        
        private string ApplicationKindField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                this.KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationReferencedModule[] ReferencedModules {
            get {
                return this.ReferencedModulesField;
            }
            set {
                this.ReferencedModulesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public decimal ForgeBaseVersion {
            get {
                return this.ForgeBaseVersionField;
            }
            set {
                this.ForgeBaseVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public bool HasLocalChanges {
            get {
                return this.HasLocalChangesField;
            }
            set {
                this.HasLocalChangesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ContentHash {
            get {
                return this.ContentHashField;
            }
            set {
                this.ContentHashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string APIHash {
            get {
                return this.APIHashField;
            }
            set {
                this.APIHashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ApplicationKind {
            get {
                return this.ApplicationKindField;
            }
            set {
                this.ApplicationKindField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SolutionPack_ApplicationReferencedModule", Namespace="http://www.bridania.com")]
    public class SolutionPack_ApplicationReferencedModule : object {
        
        private string UIDField;
        
        private string KindField;
        
        private BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationModulePublicElement[] ReferencedAPIField;
        
        private string ESpaceTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string UID {
            get {
                return this.UIDField;
            }
            set {
                this.UIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Kind {
            get {
                return this.KindField;
            }
            set {
                this.KindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public BridaNia.Communication.WebServices.ServiceCenter.Client.SolutionPack_ApplicationModulePublicElement[] ReferencedAPI {
            get {
                return this.ReferencedAPIField;
            }
            set {
                this.ReferencedAPIField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ESpaceType {
            get {
                return this.ESpaceTypeField;
            }
            set {
                this.ESpaceTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SolutionPack_ApplicationModulePublicElement", Namespace="http://www.bridania.com")]
    public class SolutionPack_ApplicationModulePublicElement : object {
        
        private string NameField;
        
        private string KindField;
        
        private string KeyField;
        
        private string CompatibilitySignatureHashField;
        
        private string FullSignatureHashField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Kind {
            get {
                return this.KindField;
            }
            set {
                this.KindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                this.KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string CompatibilitySignatureHash {
            get {
                return this.CompatibilitySignatureHashField;
            }
            set {
                this.CompatibilitySignatureHashField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string FullSignatureHash {
            get {
                return this.FullSignatureHashField;
            }
            set {
                this.FullSignatureHashField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="TenantType", Namespace="http://www.bridania.com")]
    public class TenantType : object {
        
        private int TenantIdField;
        
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int TenantId {
            get {
                return this.TenantIdField;
            }
            set {
                this.TenantIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EspaceIdNameAndKey", Namespace="http://www.bridania.com")]
    public class EspaceIdNameAndKey : object {
        
        private int IdField;
        
        private string NameField;
        
        private string SS_KeyField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SS_Key {
            get {
                return this.SS_KeyField;
            }
            set {
                this.SS_KeyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ApplicationInfo", Namespace="http://www.bridania.com")]
    public class ApplicationInfo : object {
        
        private string NameField;
        
        private string DescriptionField;
        
        private string KeyField;
        
        private byte[] IconField;
        
        private byte[] IconHighResField;
        
        private bool HasFullControlField;
        
        private string FrontOfficeEspaceKeyField;
        
        private string FrontOfficeEspaceNameField;
        
        private string BackOfficeEspaceKeyField;
        
        private string BackOfficeEspaceNameField;
        
        private bool IsActiveField;
        
        private bool HasLocalChangesField;
        
        private decimal ForgeBaseVersionField;
        
        private string ApplicationKindField;
        
        private string TemplateKeyField;
        
        private string PrimaryColorField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string Key {
            get {
                return this.KeyField;
            }
            set {
                this.KeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] Icon {
            get {
                return this.IconField;
            }
            set {
                this.IconField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public byte[] IconHighRes {
            get {
                return this.IconHighResField;
            }
            set {
                this.IconHighResField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=5)]
        public bool HasFullControl {
            get {
                return this.HasFullControlField;
            }
            set {
                this.HasFullControlField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string FrontOfficeEspaceKey {
            get {
                return this.FrontOfficeEspaceKeyField;
            }
            set {
                this.FrontOfficeEspaceKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string FrontOfficeEspaceName {
            get {
                return this.FrontOfficeEspaceNameField;
            }
            set {
                this.FrontOfficeEspaceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string BackOfficeEspaceKey {
            get {
                return this.BackOfficeEspaceKeyField;
            }
            set {
                this.BackOfficeEspaceKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string BackOfficeEspaceName {
            get {
                return this.BackOfficeEspaceNameField;
            }
            set {
                this.BackOfficeEspaceNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public bool IsActive {
            get {
                return this.IsActiveField;
            }
            set {
                this.IsActiveField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=11)]
        public bool HasLocalChanges {
            get {
                return this.HasLocalChangesField;
            }
            set {
                this.HasLocalChangesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        public decimal ForgeBaseVersion {
            get {
                return this.ForgeBaseVersionField;
            }
            set {
                this.ForgeBaseVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=13)]
        public string ApplicationKind {
            get {
                return this.ApplicationKindField;
            }
            set {
                this.ApplicationKindField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string TemplateKey {
            get {
                return this.TemplateKeyField;
            }
            set {
                this.TemplateKeyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=15)]
        public string PrimaryColor {
            get {
                return this.PrimaryColorField;
            }
            set {
                this.PrimaryColorField = value;
            }
        }
    }
}
