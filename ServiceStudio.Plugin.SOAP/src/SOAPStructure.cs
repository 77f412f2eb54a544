/*
 * Defines a custom structure model object whose SOAP metadata lives in descriptor-held properties
 * rather than fields. That metadata is an original namespace, name and description, an anonymous
 * flag, a parent element and an XML kind. Each accessor hands the object to a static property
 * object of the descriptor that the constructor bound. The nested singleton Kind creates instances
 * for loading, merging and creation in a parent, and it rejects any descriptor but this one.
 * Attributes made through either creation path are SOAP structure attributes, and the typed
 * Attributes view depends on that.
 */
using System;
using ServiceStudio.Model;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Types;
using BridaNia.Model.Logic;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Plugin.SOAP
{
    internal sealed class SOAPStructure : CustomStructure, ISOAPStructure
    {
        /// <summary>
        /// Key-only constructor used by Kind for loading and merging; it passes null as the second
        /// base argument and sets no parent or name.
        /// </summary>
        private SOAPStructure(ObjectKey key) : base(key, null)
		{
		}

        /// <summary>
        /// Delegates with a null key.
        /// </summary>
        public SOAPStructure(AbstractObject parent, string name) : this(parent, null, name)
        {

        }

        /// <summary>
        /// Attaches the singleton descriptor, which the explicit property accessors below depend
        /// on.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStructure(AbstractObject parent, ObjectKey key, string name) : 
            base(parent, key, name, CustomObjectDescriptor<SOAPStructureDescriptor>.Instance)
        {
            
        }

        public SOAPStructure(IUndoDeserializer reader) : base(reader)
        {
            
        }

        string ISOAPStructure.OriginalNamespace 
        { 
            get => SOAPStructureDescriptor.OriginalNamespaceProperty.GetValue(this); 
            set => SOAPStructureDescriptor.OriginalNamespaceProperty.SetValue(this, value); 
        }

        string ISOAPStructure.OriginalName 
        { 
            get => SOAPStructureDescriptor.OriginalNameProperty.GetValue(this); 
            set => SOAPStructureDescriptor.OriginalNameProperty.SetValue(this, value); 
        }

        /// <summary>
        /// Declared nullable, unlike namespace and name, so callers must handle a missing
        /// description.
        /// </summary>
        string? ISOAPStructure.OriginalDescription 
        { 
            get => SOAPStructureDescriptor.OriginalDescriptionProperty.GetValue(this); 
            set => SOAPStructureDescriptor.OriginalDescriptionProperty.SetValue(this, value); 
        }

        /// <summary>
        /// A bool stored through the descriptor like the string values, so it is read and written
        /// the same way.
        /// </summary>
        bool ISOAPStructure.IsAnonymous 
        { 
            get => SOAPStructureDescriptor.IsAnonymousProperty.GetValue(this); 
            set => SOAPStructureDescriptor.IsAnonymousProperty.SetValue(this, value); 
        }

        /// <summary>
        /// Nullable string, like XmlKind below.
        /// </summary>
        string? ISOAPStructure.ParentElement 
        { 
            get => SOAPStructureDescriptor.ParentElementProperty.GetValue(this); 
            set => SOAPStructureDescriptor.ParentElementProperty.SetValue(this, value); 
        }

        string? ISOAPStructure.XmlKind 
        { 
            get => SOAPStructureDescriptor.XmlKindProperty.GetValue(this); 
            set => SOAPStructureDescriptor.XmlKindProperty.SetValue(this, value); 
        }



        IEnumerable<ISOAPStructureAttribute> ISOAPStructure.Attributes
        {
            get
            {
                // Casts each attribute to the SOAP interface. An attribute of any other type
                // throws InvalidCastException, and ToList copies the result, so the returned list
                // does not follow later changes.
                return ((IStructure) this).Attributes.Cast<ISOAPStructureAttribute>().ToList();
            }
        }

        ISOAPStructureAttribute ISOAPStructure.CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            // Matches the protected override below, so both routes create the same attribute type.
            return new SOAPStructureAttribute(this, ToObjectKey(key), name);
        }

        protected override IStructureAttribute CreateAttribute(string name, IKey key)
        {
            return new SOAPStructureAttribute(this, ToObjectKey(key), name);
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomStructure.Kind
        {

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStructure(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStructure(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // A reference check against the singleton: any other descriptor instance throws
                // InvalidOperationException and no object is created.
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStructureDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                // Passes a null key, the same as the two-argument public constructor.
                return new SOAPStructure(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                // A fixed string, independent of the class's own namespace and name, so it is
                // unaffected by renaming the type.
                get { return "BridaNia.Plugin.SOAP.SOAPStructure"; }
            }

            /// <summary>
            /// Shared by every SOAPStructure through ConcreteKind.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SOAPStructureDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(ISOAPStructure);
                }
            }
        }
    }
}
