/*
 * Defines a polymorphic custom structure model object whose SOAP metadata is an original
 * namespace, name and description plus an XML kind. Unlike SOAPStructure in this document, it has
 * no anonymous flag or parent element. Every value is read and written by passing the object to
 * static property objects of the descriptor bound at construction. The nested singleton Kind
 * builds instances for loading, merging and creation in a parent. Attributes from either creation
 * route are polymorphic SOAP structure attributes, and the typed Attributes view relies on that.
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
    internal sealed class SOAPStructurePolymorphic : CustomStructure, ISOAPStructurePolymorphic
    {
        /// <summary>
        /// Key-only constructor, reached through Kind for both loading and merging; it passes null
        /// as the second base argument.
        /// </summary>
        private SOAPStructurePolymorphic(ObjectKey key) : base(key, null)
		{
		}

        /// <summary>
        /// Public shortcut that supplies a null key.
        /// </summary>
        public SOAPStructurePolymorphic(AbstractObject parent, string name) : this(parent, null, name)
        {

        }

        /// <summary>
        /// Binds the singleton descriptor that the property accessors below read from and write to.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStructurePolymorphic(AbstractObject parent, ObjectKey key, string name) : 
            base(parent, key, name, CustomObjectDescriptor<SOAPStructurePolymorphicDescriptor>.Instance)
        {
            
        }

        public SOAPStructurePolymorphic(IUndoDeserializer reader) : base(reader)
        {
            
        }

        string ISOAPStructurePolymorphic.OriginalNamespace 
        { 
            get => SOAPStructurePolymorphicDescriptor.OriginalNamespaceProperty.GetValue(this); 
            set => SOAPStructurePolymorphicDescriptor.OriginalNamespaceProperty.SetValue(this, value); 
        }

        string ISOAPStructurePolymorphic.OriginalName 
        { 
            get => SOAPStructurePolymorphicDescriptor.OriginalNameProperty.GetValue(this); 
            set => SOAPStructurePolymorphicDescriptor.OriginalNameProperty.SetValue(this, value); 
        }

        /// <summary>
        /// Nullable, unlike namespace and name, so a structure may have no description.
        /// </summary>
        string? ISOAPStructurePolymorphic.OriginalDescription 
        { 
            get => SOAPStructurePolymorphicDescriptor.OriginalDescriptionProperty.GetValue(this); 
            set => SOAPStructurePolymorphicDescriptor.OriginalDescriptionProperty.SetValue(this, value); 
        }



        /// <summary>
        /// Nullable string, stored through the descriptor like the other values.
        /// </summary>
        string? ISOAPStructurePolymorphic.XmlKind 
        { 
            get => SOAPStructurePolymorphicDescriptor.XmlKindProperty.GetValue(this); 
            set => SOAPStructurePolymorphicDescriptor.XmlKindProperty.SetValue(this, value); 
        }



        IEnumerable<ISOAPStructureAttributePolymorphic> ISOAPStructurePolymorphic.Attributes
        {
            get
            {
                // Casting makes any attribute of another type throw InvalidCastException. The list
                // is a copy taken at call time.
                return ((IStructure) this).Attributes.Cast<ISOAPStructureAttributePolymorphic>().ToList();
            }
        }

        ISOAPStructureAttributePolymorphic ISOAPStructurePolymorphic.CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            // Builds the same polymorphic attribute type as the override below, which keeps the
            // Attributes cast valid for attributes made by either route.
            return new SOAPStructureAttributePolymorphic(this, ToObjectKey(key), name);
        }

        protected override IStructureAttribute CreateAttribute(string name, IKey key)
        {
            return new SOAPStructureAttributePolymorphic(this, ToObjectKey(key), name);
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomStructure.Kind
        {

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStructurePolymorphic(key);
            }

            /// <summary>
            /// Identical to the loader path: a merge also yields a key-only instance.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStructurePolymorphic(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Reference equality with the singleton descriptor; any other descriptor,
                // including the non-polymorphic structure descriptor, throws.
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStructurePolymorphicDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new SOAPStructurePolymorphic(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                // A literal tag that is not computed from the type, so it stays fixed if the class
                // is moved or renamed.
                get { return "BridaNia.Plugin.SOAP.SOAPStructurePolymorphic"; }
            }

            /// <summary>
            /// The single Kind that ConcreteKind returns for every instance.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SOAPStructurePolymorphicDescriptor>.Instance; }
            }

            /// <summary>
            /// Reports the polymorphic interface rather than ISOAPStructure, which distinguishes
            /// this kind from the non-polymorphic structure kind.
            /// </summary>
            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(ISOAPStructurePolymorphic);
                }
            }
        }
    }
}
