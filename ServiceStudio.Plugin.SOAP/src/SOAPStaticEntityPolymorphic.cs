/*
 * Defines a custom entity model object whose SOAP values (original namespace, name and type) are
 * not kept in fields. They are read and written through static property objects on its descriptor,
 * with the object itself passed in as the owner. Instances come from three routes: a bare key
 * during loading or merging, a parent plus a name, or an undo stream. The nested Kind serves the
 * first two of these routes and is shared by every instance through ConcreteKind. Attributes
 * created through the plugin interface and through the base class are both of the polymorphic SOAP
 * attribute type.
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
    internal sealed class SOAPStaticEntityPolymorphic : CustomEntity, ISOAPStaticEntityPolymorphic
    {
        /// <summary>
        /// Key-only constructor, reached only through Kind when loading or merging: it takes no
        /// parent or name and passes null as the second base argument.
        /// </summary>
        private SOAPStaticEntityPolymorphic(ObjectKey key) : base(key, null)
		{
		}

        /// <summary>
        /// Public shortcut that delegates with a null key.
        /// </summary>
        public SOAPStaticEntityPolymorphic(AbstractObject parent, string name) : this(parent, null, name)
        {

        }

        /// <summary>
        /// Binds the object to the singleton descriptor, which is the instance whose static
        /// property objects the accessors below read and write.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStaticEntityPolymorphic(AbstractObject parent, ObjectKey key, string name) : 
            base(parent, key, name, CustomObjectDescriptor<SOAPStaticEntityPolymorphicDescriptor>.Instance)
        {
            
        }

        public SOAPStaticEntityPolymorphic(IUndoDeserializer reader) : base(reader)
        {
            
        }

        string ISOAPStaticEntityPolymorphic.OriginalNamespace 
        { 
            get => SOAPStaticEntityPolymorphicDescriptor.OriginalNamespaceProperty.GetValue(this); 
            set => SOAPStaticEntityPolymorphicDescriptor.OriginalNamespaceProperty.SetValue(this, value); 
        }

        string ISOAPStaticEntityPolymorphic.OriginalName 
        { 
            get => SOAPStaticEntityPolymorphicDescriptor.OriginalNameProperty.GetValue(this); 
            set => SOAPStaticEntityPolymorphicDescriptor.OriginalNameProperty.SetValue(this, value); 
        }

        string ISOAPStaticEntityPolymorphic.OriginalType
        { 
            get => SOAPStaticEntityPolymorphicDescriptor.OriginalTypeProperty.GetValue(this); 
            set => SOAPStaticEntityPolymorphicDescriptor.OriginalTypeProperty.SetValue(this, value); 
        }

        IEnumerable<ISOAPStaticEntityAttributePolymorphic> ISOAPStaticEntityPolymorphic.Attributes
        {
            get
            {
                // Casts each base attribute to the SOAP interface, so an attribute of any other
                // type throws InvalidCastException. ToList returns a snapshot that does not
                // reflect attributes added later.
                return ((IEntity) this).Attributes.Cast<ISOAPStaticEntityAttributePolymorphic>().ToList();
            }
        }

        ISOAPStaticEntityAttributePolymorphic ISOAPStaticEntityPolymorphic.CreateAttribute(string name, IKey key)
        {
            // Builds the same attribute type as the protected override below, so plugin code and
            // base-class code produce identical attributes.
            return new SOAPStaticEntityAttributePolymorphic(this, ToObjectKey(key), name);
        }

        protected override IEntityAttribute CreateAttribute(string name, IKey key)
        {
            return new SOAPStaticEntityAttributePolymorphic(this, ToObjectKey(key), name);
        }

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        public class Kind : CustomEntity.Kind
        {

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStaticEntityPolymorphic(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStaticEntityPolymorphic(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Compares by reference against the singleton descriptor: passing any other
                // descriptor, such as the structure one, throws before any object is built.
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStaticEntityPolymorphicDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new SOAPStaticEntityPolymorphic(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                // A fixed literal rather than one derived from the type, so moving or renaming the
                // class leaves this tag unchanged.
                get { return "BridaNia.Plugin.SOAP.SOAPStaticEntityPolymorphic"; }
            }

            /// <summary>
            /// The one Kind that ConcreteKind returns for every instance of this class.
            /// </summary>
            public static readonly Kind Instance = new Kind();

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SOAPStaticEntityPolymorphicDescriptor>.Instance; }
            }

            public override System.Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(ISOAPStaticEntityPolymorphic);
                }
            }
        }
    }
}
