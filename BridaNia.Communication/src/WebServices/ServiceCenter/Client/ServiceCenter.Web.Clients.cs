namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    /// <summary>
    /// Maps this type to the "ApplicationTemplateInfo" contract in the given XML namespace, so
    /// renaming the class leaves the wire name unchanged, while changing Name or Namespace stops it
    /// matching the other side. DebuggerStepThrough makes the debugger step over these accessors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name = "ApplicationTemplateInfo", Namespace = "http://www.bridania.com")]
    public class ApplicationTemplateInfo {
        private string keyField;

        private string labelField;

        private byte[] iconField;

        private bool defaultThemeIsMobileField;

        private string descriptionField;

        private string applicationKindField;

        private string templateKindField;

        /// <summary>
        /// Members without an Order are written first, in alphabetical order, so Key and then Label
        /// come before Icon. A null value is left out of the output rather than written as nil.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }

        /// <summary>
        /// Written as base64 text in XML, and a null array leaves out the element.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public byte[] Icon {
            get {
                return this.iconField;
            }
            set {
                this.iconField = value;
            }
        }

        /// <summary>
        /// IsRequired makes reading fail when this element is absent, and a false value is still
        /// written because EmitDefaultValue keeps its default of true.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public bool DefaultThemeIsMobile {
            get {
                return this.defaultThemeIsMobileField;
            }
            set {
                this.defaultThemeIsMobileField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ApplicationKind {
            get {
                return this.applicationKindField;
            }
            set {
                this.applicationKindField = value;
            }
        }

        /// <summary>
        /// Has the highest Order, so it is the last element. Changing the Order values changes the
        /// element sequence the reader expects.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string TemplateKind {
            get {
                return this.templateKindField;
            }
            set {
                this.templateKindField = value;
            }
        }
    }
}
