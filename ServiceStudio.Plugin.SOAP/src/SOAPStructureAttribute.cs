/*
 * Defines the model object for one attribute of a SOAP structure, built on
 * CustomStructureAttribute. The nested Kind singleton creates instances when loading, merging or
 * adding under a parent, and ties the class to SOAPStructureAttributeDescriptor, whose static
 * property objects hold every SOAP-specific value. The explicit ISOAPStructureAttribute properties
 * forward to those property objects with this object as the target. Code therefore reaches them
 * through the interface, as the descriptor's supportsValue check does.
 */
using BridaNia.Model.Data;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Plugin.SOAP.Enumerations;
using static ServiceStudio.Plugin.SOAP.SOAPStructureAttributeDescriptor;

namespace ServiceStudio.Plugin.SOAP {
    internal sealed class SOAPStructureAttribute : CustomStructureAttribute, ISOAPStructureAttribute {

        /// <summary>
        /// Factory and type metadata for this object; one shared Instance exists, and ConcreteKind
        /// below returns it for every attribute.
        /// </summary>
        public class Kind : CustomStructureAttribute.Kind {

            public static readonly SOAPStructureAttribute.Kind Instance = new SOAPStructureAttribute.Kind();

            /// <summary>
            /// The loader and merge paths build the object from a key alone, with no parent or
            /// name, through the private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new SOAPStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new SOAPStructureAttribute(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                // Only the SOAPStructureAttributeDescriptor singleton is accepted; any other
                // descriptor throws InvalidOperationException before anything is created, and the
                // new attribute gets a null key.
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance)
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                return new SOAPStructureAttribute(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPStructureAttribute";

            public override CustomObjectDescriptor Descriptor {
                get { return CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType => typeof(ISOAPStructureAttribute);

        };

        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop) {
            // Length and Type can never be edited on this attribute, on top of whatever the base
            // class already locks.
            return prop.IsOneOf(LengthPropertyDescriptor, TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Private, so within the shown code only Kind's loader and merge factories reach it.
        /// </summary>
        private SOAPStructureAttribute(ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Public form that leaves the key null, the same way Kind.CreateInstanceInParent does.
        /// </summary>
        public SOAPStructureAttribute(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Every parent-based path ends here and binds the object to the descriptor singleton.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStructureAttribute(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SOAPStructureAttributeDescriptor>.Instance) { }

        /// <summary>
        /// Rebuilds the object from undo data.
        /// </summary>
        public SOAPStructureAttribute(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Each accessor below reads or writes through the descriptor's matching static property,
        /// so values live in the object's property storage rather than in fields.
        /// DefaultValueBehavior has a declared default of Send.
        /// </summary>
        DefaultValueBehavior ISOAPStructureAttribute.DefaultValueBehavior {
            get { return DefaultValueBehaviorProperty.GetValue(this); }
            set { DefaultValueBehaviorProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.OriginalName {
            get { return OriginalNameProperty.GetValue(this); }
            set { OriginalNameProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.OriginalDescription {
            get { return OriginalDescriptionProperty.GetValue(this); }
            set { OriginalDescriptionProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.OriginalType {
            get { return OriginalTypeProperty.GetValue(this); }
            set { OriginalTypeProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.OriginalDefaultValue {
            get { return OriginalDefaultValueProperty.GetValue(this); }
            set { OriginalDefaultValueProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Kept as text. The descriptor parses it with int.TryParse, so a non-numeric value counts
        /// as 0 there.
        /// </summary>
        string ISOAPStructureAttribute.MinOccurrencies {
            get { return MinOccurrenciesProperty.GetValue(this); }
            set { MinOccurrenciesProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.MaxOccurrencies {
            get { return MaxOccurrenciesProperty.GetValue(this); }
            set { MaxOccurrenciesProperty.SetValue(this, value); }
        }

        Nillable ISOAPStructureAttribute.Nillable {
            get { return NillableProperty.GetValue(this); }
            set { NillableProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.XmlKind {
            get { return XmlKindProperty.GetValue(this); }
            set { XmlKindProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.FullPath {
            get { return FullPathProperty.GetValue(this); }
            set { FullPathProperty.SetValue(this, value); }
        }

        string ISOAPStructureAttribute.Order {
            get { return OrderProperty.GetValue(this); }
            set { OrderProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Links every instance to the shared Kind singleton.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

    }

}
