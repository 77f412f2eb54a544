/*
 * Wraps a custom action output in the SOAP plugin model and exposes metadata taken from the WSDL
 * through ISOAPActionOutput: original name, namespace, description and type, occurrence bounds,
 * nillability, placement, full path and order. The class declares no fields for these values. Each
 * getter and setter forwards to a static property object on SOAPActionOutputDescriptor and passes
 * this object as the owner. The nested Kind singleton is the factory the model uses to create
 * instances when loading, merging or adding to a parent. It also links the class to its
 * descriptor, tag name and interface type.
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
    internal sealed class SOAPActionOutput : CustomActionOutput, ISOAPActionOutput {


        #region Additional PropertyIsReadOnly
        /// <summary>
        /// The result is an OR. If IsOneOf matches prop against the inherited default-value or type
        /// descriptor, the property is read-only whatever the base says. Any other property gets
        /// exactly the base answer.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop) { 
            bool myIsReadOnly = prop.IsOneOf((BridaNia.Model.IProperty) ((ICustomActionOutput) this).DefaultValuePropertyDescriptor, ((ICustomObjectWithType) this).TypePropertyDescriptor); 
            return myIsReadOnly || base.PropertyIsReadOnly(prop);
        }
        #endregion Additional PropertyIsReadOnly

        #region Constructors

        /// <summary>
        /// Key-only constructor, called only by the Kind factories below when loading or merging.
        /// It passes null as the base's second argument.
        /// </summary>
        private SOAPActionOutput(BridaNia.ObjectKeys.ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Creates a new object under parent without a key by chaining to the model API constructor
        /// with null for the key.
        /// </summary>
        public SOAPActionOutput(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Binds the instance to the shared SOAPActionOutputDescriptor singleton, which is the same
        /// instance that Kind.CreateInstanceInParent checks against.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPActionOutput(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SOAPActionOutputDescriptor>.Instance) { }
 
        /// <summary>
        /// Rebuilds the object from undo data supplied by reader.
        /// </summary>
        public SOAPActionOutput(IUndoDeserializer reader) : base(reader) { }
        #endregion

        #region Properties
      
        /// <summary>
        /// These are explicit interface implementations, so the values are reachable only through
        /// an ISOAPActionOutput reference. The value itself is held wherever the descriptor
        /// property stores it for this object.
        /// </summary>
        OutputPlacement ISOAPActionOutput.OutputPlacement {
            get { return SOAPActionOutputDescriptor.OutputPlacementProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OutputPlacementProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.OriginalNamespace {
            get { return SOAPActionOutputDescriptor.OriginalNamespaceProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OriginalNamespaceProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.OriginalName {
            get { return SOAPActionOutputDescriptor.OriginalNameProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OriginalNameProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.OriginalDescription {
            get { return SOAPActionOutputDescriptor.OriginalDescriptionProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OriginalDescriptionProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.OriginalType {
            get { return SOAPActionOutputDescriptor.OriginalTypeProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OriginalTypeProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.MinOccurrencies {
            get { return SOAPActionOutputDescriptor.MinOccurrenciesProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.MinOccurrenciesProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.MaxOccurrencies {
            get { return SOAPActionOutputDescriptor.MaxOccurrenciesProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.MaxOccurrenciesProperty.SetValue(this, value); }
        }
        
        Nillable ISOAPActionOutput.Nillable {
            get { return SOAPActionOutputDescriptor.NillableProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.NillableProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.FullPath {
            get { return SOAPActionOutputDescriptor.FullPathProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.FullPathProperty.SetValue(this, value); }
        }
        
        string ISOAPActionOutput.Order {
            get { return SOAPActionOutputDescriptor.OrderProperty.GetValue(this); }
            set { SOAPActionOutputDescriptor.OrderProperty.SetValue(this, value); }
        }
        #endregion Properties

        #region Kind
        /// <summary>
        /// Every instance reports the one shared Kind instance.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

         /// <summary>
         /// Factory and type information for this class. The model reaches it through the static
         /// Instance.
         /// </summary>
         public class Kind : CustomActionOutput.Kind {
            public static readonly Kind Instance = new Kind ();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
              // Loader path: creates an object that has only its key, through the private
              // constructor.
              return new SOAPActionOutput(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
              return new SOAPActionOutput(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {  
                    // Guard: a descriptor that compares unequal to the generic singleton throws
                    // InvalidOperationException before any object is created.
                    if (customObjectDescriptor != CustomObjectDescriptor<SOAPActionOutputDescriptor>.Instance) {
                        throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                    }
                    return new SOAPActionOutput(parent, name);
            }

            protected override string ConcreteClassTagName {
                // A fixed literal tag. It does not follow the C# namespace, so renaming the class
                // leaves the tag unchanged.
                get { return "BridaNia.Plugin.SOAP.SOAPActionOutput"; }
            }

            public override global::ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor Descriptor { 
                get {
                   return CustomObjectDescriptor<SOAPActionOutputDescriptor>.Instance;
                }
            }
            public override System.Type ConcreteInterfaceType {get{ return typeof(ISOAPActionOutput);}} 
            

            #region Returned Objects
            #endregion Returned Objects
        }
        #endregion Kind
    }
}
