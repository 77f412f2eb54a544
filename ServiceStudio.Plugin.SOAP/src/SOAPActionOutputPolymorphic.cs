/*
 * Models the polymorphic variant of a SOAP action output. It uses the same custom action output
 * base but exposes a smaller set of WSDL metadata through ISOAPActionOutputPolymorphic: original
 * name, description, occurrence bounds, nillability and placement. Every accessor forwards to a
 * static property on SOAPActionOutputPolymorphicDescriptor with this object as owner, so the class
 * itself declares no fields. The nested Kind singleton creates instances for loading, merging and
 * adding to a parent. It also reports this class's descriptor, tag name and interface type.
 */
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.SOAP {
    internal sealed class SOAPActionOutputPolymorphic : CustomActionOutput, ISOAPActionOutputPolymorphic {

        #region Additional PropertyIsReadOnly
        /// <summary>
        /// If IsOneOf matches prop against the default-value or type descriptor, the property is
        /// read-only regardless of the base. Otherwise the base rule alone decides.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop) { 
            bool myIsReadOnly = prop.IsOneOf((BridaNia.Model.IProperty) ((ICustomActionOutput) this).DefaultValuePropertyDescriptor, ((ICustomObjectWithType) this).TypePropertyDescriptor); 
            return myIsReadOnly || base.PropertyIsReadOnly(prop);
        }
        #endregion Additional PropertyIsReadOnly

        #region Constructors

        /// <summary>
        /// Used only by the Kind factories to load or merge an object from its key. It passes null
        /// as the base's second argument.
        /// </summary>
        private SOAPActionOutputPolymorphic(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) { }

        /// <summary>
        /// New object under parent with no key yet, so null is forwarded as the key.
        /// </summary>
        public SOAPActionOutputPolymorphic(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Attaches the SOAPActionOutputPolymorphicDescriptor singleton, the same instance that
        /// Kind.CreateInstanceInParent requires.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPActionOutputPolymorphic(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SOAPActionOutputPolymorphicDescriptor>.Instance) { }
 
        /// <summary>
        /// Restores the object from undo data read from reader.
        /// </summary>
        public SOAPActionOutputPolymorphic(IUndoDeserializer reader) : base(reader) { }
        #endregion

        #region Properties
      
        /// <summary>
        /// Unlike SOAPActionOutput, this interface has no namespace, type, full path or order. Only
        /// these six values are backed by the descriptor.
        /// </summary>
        string ISOAPActionOutputPolymorphic.OriginalName {
            get { return SOAPActionOutputPolymorphicDescriptor.OriginalNameProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.OriginalNameProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutputPolymorphic.OriginalDescription {
            get { return SOAPActionOutputPolymorphicDescriptor.OriginalDescriptionProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.OriginalDescriptionProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutputPolymorphic.MinOccurrencies {
            get { return SOAPActionOutputPolymorphicDescriptor.MinOccurrenciesProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.MinOccurrenciesProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutputPolymorphic.MaxOccurrencies {
            get { return SOAPActionOutputPolymorphicDescriptor.MaxOccurrenciesProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.MaxOccurrenciesProperty.SetValue(this, value); }
        }
        
        Nillable ISOAPActionOutputPolymorphic.Nillable {
            get { return SOAPActionOutputPolymorphicDescriptor.NillableProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.NillableProperty.SetValue(this, value); }
        }
        
        OutputPlacement ISOAPActionOutputPolymorphic.OutputPlacement {
            get { return SOAPActionOutputPolymorphicDescriptor.OutputPlacementProperty.GetValue(this); }
            set { SOAPActionOutputPolymorphicDescriptor.OutputPlacementProperty.SetValue(this, value); }
        }
        #endregion Properties

        #region Kind
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

         /// <summary>
         /// Separate Kind subclass, so polymorphic outputs get their own factory and tag instead of
         /// sharing SOAPActionOutput's.
         /// </summary>
         public class Kind : CustomActionOutput.Kind {
            public static readonly Kind Instance = new Kind ();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
              return new SOAPActionOutputPolymorphic(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
              return new SOAPActionOutputPolymorphic(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {  
                    // Any descriptor that compares unequal to the polymorphic singleton throws
                    // InvalidOperationException, so a SOAPActionOutputDescriptor is rejected here.
                    if (customObjectDescriptor != CustomObjectDescriptor<SOAPActionOutputPolymorphicDescriptor>.Instance) {
                        throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                    }
                    return new SOAPActionOutputPolymorphic(parent, name);
            }

            protected override string ConcreteClassTagName {
                // Literal tag for this class, separate from the C# namespace.
                get { return "BridaNia.Plugin.SOAP.SOAPActionOutputPolymorphic"; }
            }

            public override global::ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { 
                get {
                   return CustomObjectDescriptor<SOAPActionOutputPolymorphicDescriptor>.Instance;
                }
            }
            public override System.Type ConcreteInterfaceType {get{ return typeof(ISOAPActionOutputPolymorphic);}} 
            

            #region Returned Objects
            #endregion Returned Objects
        }
        #endregion Kind
    }
}
