/*
 * Models one wildcard attribute inside a SOAP structure as a custom model object whose settings
 * are not kept in fields of its own. Each explicit interface property reads and writes through a
 * static property object on SOAPStructureAttributeWildcardDescriptor, passing this object. The
 * nested Kind singleton creates instances on load, on merge and inside a parent, and it names the
 * descriptor, the interface and the tag used to find these objects. Length and Type are locked
 * read-only here, while the descriptor locks its own WSDL-derived properties.
 */
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.Model;
using BridaNia.Model.Data;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Undo;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Common;

namespace ServiceStudio.Plugin.SOAP
{

    sealed class SOAPStructureAttributeWildcard : CustomStructureAttribute, ISOAPStructureAttributeWildcard
    {
        /// <summary>
        /// Length and Type are always read-only for a wildcard, whatever the base decides. The
        /// casts to the two interfaces give access to their descriptors, and any other property
        /// falls through to the base rule.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop)
        {
            return prop.IsOneOf(((ICustomStructureAttribute)this).LengthPropertyDescriptor, ((ICustomObjectWithType)this).TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
        }

        #region Constructors

        /// <summary>
        /// This is the key-only path used by Kind when loading or merging. No parent, name or
        /// descriptor is passed here.
        /// </summary>
        private SOAPStructureAttributeWildcard(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Delegates with a null key, which is the same call that Kind.CreateInstanceInParent
        /// makes.
        /// </summary>
        public SOAPStructureAttributeWildcard(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        /// <summary>
        /// This is called by the model API when the object instance is created. Any changes must be
        /// also done to Kind.CreateInstanceInParent.
        /// </summary>
        [ModelAPIConstructorAttribute]
        internal SOAPStructureAttributeWildcard(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPStructureAttributeWildcardDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the object from an undo reader, so undo and redo can recreate it without going
        /// through Kind.
        /// </summary>
        public SOAPStructureAttributeWildcard(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion
        #region Public API

        /// <summary>
        /// Every accessor in this region has the same shape: get and set go to the matching static
        /// property on the descriptor, with this object as the owner. A new interface property
        /// therefore also needs a property object that is declared there and listed in
        /// GetBasePropertyDefinitions.
        /// </summary>
        DefaultValueBehavior ISOAPStructureAttributeWildcard.DefaultValueBehavior { get { return SOAPStructureAttributeWildcardDescriptor.DefaultValueBehaviorProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.DefaultValueBehaviorProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.OriginalName { get { return SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.OriginalNameProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.OriginalDescription { get { return SOAPStructureAttributeWildcardDescriptor.OriginalDescriptionProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.OriginalDescriptionProperty.SetValue(this, value); } }

        /// <summary>
        /// Occurrence counts are strings, not numbers, and the descriptor makes both of them
        /// read-only.
        /// </summary>
        string ISOAPStructureAttributeWildcard.MinOccurrencies { get { return SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.MinOccurrenciesProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.MaxOccurrencies { get { return SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.MaxOccurrenciesProperty.SetValue(this, value); } }

        Nillable ISOAPStructureAttributeWildcard.Nillable { get { return SOAPStructureAttributeWildcardDescriptor.NillableProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.NillableProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.OriginalNamespace { get { return SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.OriginalNamespaceProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.Namespace { get { return SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.NamespaceProperty.SetValue(this, value); } }

        ProcessContents ISOAPStructureAttributeWildcard.ProcessContents { get { return SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.ProcessContentsProperty.SetValue(this, value); } }

        /// <summary>
        /// The descriptor's validation reports an error for any value other than WildcardType.Any.
        /// </summary>
        WildcardType ISOAPStructureAttributeWildcard.WildcardType { get { return SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.WildcardTypeProperty.SetValue(this, value); } }

        string ISOAPStructureAttributeWildcard.FullPath { get { return SOAPStructureAttributeWildcardDescriptor.FullPathProperty.GetValue(this); } set { SOAPStructureAttributeWildcardDescriptor.FullPathProperty.SetValue(this, value); } }

        #endregion
        #region Internal

        /// <summary>
        /// Returns the shared Kind singleton, so every instance reports the same kind object.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get { return SOAPStructureAttributeWildcard.Kind.Instance; }
        }

        /// <summary>
        /// Acts as a factory and metadata holder for this object type. Its Instance is the only
        /// instance created in the shown code.
        /// </summary>
        public class Kind : CustomStructureAttribute.Kind
        {
            public static readonly SOAPStructureAttributeWildcard.Kind Instance = new SOAPStructureAttributeWildcard.Kind();

            /// <summary>
            /// Loading and merging both build the object from a bare key through the private
            /// constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStructureAttributeWildcard(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStructureAttributeWildcard(key);
            }
            /// <summary>
            /// The descriptor must be the singleton SOAPStructureAttributeWildcardDescriptor
            /// instance, compared with !=. Any other descriptor throws InvalidOperationException
            /// before an object is created.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStructureAttributeWildcardDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new SOAPStructureAttributeWildcard(parent, null, name);
            }
            /// <summary>
            /// The tag name uses the BridaNia namespace and not this class's namespace; changing it
            /// would change the name under which these objects are stored and found when loaded.
            /// </summary>
            protected override string ConcreteClassTagName { get { return "BridaNia.Plugin.SOAP.SOAPStructureAttributeWildcard"; } }
            public override CustomObjectDescriptor Descriptor { get { return CustomObjectDescriptor<SOAPStructureAttributeWildcardDescriptor>.Instance; } }

            /// <summary>
            /// This matches the descriptor's ConcreteInterfaceType, so both sides resolve to
            /// ISOAPStructureAttributeWildcard.
            /// </summary>
            public override Type ConcreteInterfaceType
            {
                get { return typeof(ISOAPStructureAttributeWildcard); }
            }
        }
        #endregion
    }
}
