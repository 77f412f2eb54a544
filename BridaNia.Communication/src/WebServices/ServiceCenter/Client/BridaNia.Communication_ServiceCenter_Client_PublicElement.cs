namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PublicElement", Namespace="http://www.bridania.com")]
    public class PublicElement {
        
        private string nameField;

        private string kindField;

        private string keyField;

        private string producerNameField;

        private string producerKindField;

        private string producerKeyField;

        private int publishedProdVersionIdField;

        private string compatibilitySignatureHashField;

        private string fullSignatureHashField;

        private string descriptionField;

        private string espaceKindField;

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
        public string Kind {
            get {
                return this.kindField;
            }
            set {
                this.kindField = value;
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
        public string ProducerName {
            get {
                return this.producerNameField;
            }
            set {
                this.producerNameField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ProducerKind {
            get {
                return this.producerKindField;
            }
            set {
                this.producerKindField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ProducerKey {
            get {
                return this.producerKeyField;
            }
            set {
                this.producerKeyField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=6)]
        public int PublishedProdVersionId {
            get {
                return this.publishedProdVersionIdField;
            }
            set {
                this.publishedProdVersionIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string CompatibilitySignatureHash {
            get {
                return this.compatibilitySignatureHashField;
            }
            set {
                this.compatibilitySignatureHashField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string FullSignatureHash {
            get {
                return this.fullSignatureHashField;
            }
            set {
                this.fullSignatureHashField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=9)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=10)]
        public string EspaceKind {
            get {
                return this.espaceKindField;
            }
            set {
                this.espaceKindField = value;
            }
        }
    }
}
