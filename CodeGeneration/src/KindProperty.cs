/*
 * Reads a kind property declaration (name, type, default and flags) from XML, and pairs a kind
 * property with an override value. KindPropertyOverride emits that value as source text in a form
 * chosen by the property name.
 */
using System;
using System.Text;
using System.Xml.Linq;
using BridaNia.RuntimeCommon;

namespace CodeGeneration {
    public class KindProperty {
        public readonly string Name;
        public readonly string Type;
        public readonly string Default;
        public readonly bool IsProtected;
        public readonly bool DefinedInObject;
        public readonly bool NeededInCompiler;

        public KindProperty(XElement elem) {
            Name = elem.GetString("name");
            Type = elem.GetString("type");
            Default = elem.GetString("default");
            IsProtected = elem.GetBoolean("isProtected");
            DefinedInObject = elem.GetBoolean("definedInObject");
            NeededInCompiler = elem.GetBoolean("neededInCompiler");
        }

        public override string ToString() { return Name; }
    }

    public class KindPropertyOverride {
        public readonly KindProperty KindProperty;

        private readonly string value;
        internal string Value { get { return this.value; } }
        public string ValueToSourceCode {
            get {
                // DocName and DefaultName become string literals through StringUtils.ToSourceCode,
                // ModelFeature values are mapped by ModelDefinition.GetModelFeatureObject, and any
                // other value is emitted verbatim.
                if (KindProperty.Name == "DocName" || KindProperty.Name == "DefaultName") {
                    return StringUtils.ToSourceCode(value);
                } else if (KindProperty.Name == "ModelFeature") {
                    return ModelDefinition.GetModelFeatureObject(value);
                }
                return value;
            }
        }
        public KindPropertyOverride(KindProperty kindProperty, string value) {
            KindProperty = kindProperty;
            this.value = value;
        }

        /// <summary>
        /// Produces text of the form 'Name = value', using the raw value rather than its source
        /// form.
        /// </summary>
        public override string ToString() { return KindProperty + " = " + Value; }
    }
}
