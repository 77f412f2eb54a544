/*
 * Model object for one attribute of a SOAP static entity, built on CustomEntityAttribute and bound
 * to the SOAPStaticEntityAttributeDescriptor singleton. Instances come from four constructors:
 * key-only for loading and merging, parent and name for creation, and an undo reader for
 * deserialization. The nested Kind singleton is the factory for the first two paths and reports
 * the tag name, descriptor and interface type that identify this class.
 */
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Types;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using System;
using System.Diagnostics.CodeAnalysis;

using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.SOAP
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated")]
    internal sealed class SOAPStaticEntityAttribute : CustomEntityAttribute, ISOAPStaticEntityAttribute
    {
        public override bool PropertyIsReadOnly(IProperty prop)
        {
            // The type property is read-only unconditionally; every other property follows the
            // base rule.
            return (prop == ((ICustomObjectWithType)this).TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
        }

        #region Constructors

        /// <summary>
        /// Reached only through Kind when loading or merging by key; passes null as the second base
        /// argument.
        /// </summary>
        private SOAPStaticEntityAttribute(ObjectKey key) :
            base(key, null)
        { }

        public SOAPStaticEntityAttribute(AbstractObject parent, string name) :
            this(parent, null, name)
        { }

        /// <summary>
        /// Attaches the same descriptor instance that Kind.Descriptor returns and that
        /// CreateInstanceInParent requires.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPStaticEntityAttribute(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPStaticEntityAttributeDescriptor>.Instance)
        {
        }

        public SOAPStaticEntityAttribute(IUndoDeserializer reader)
            : base(reader)
        { }

        #endregion /Constructors

        protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind { get { return Kind.Instance; } }

        public new class Kind : CustomEntityAttribute.Kind
        {
            /// <summary>
            /// One shared Kind serves every attribute, because ConcreteKind returns this instance.
            /// </summary>
            public static readonly new Kind Instance = new Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStaticEntityAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStaticEntityAttribute(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Compares by reference with the descriptor singleton, so any other descriptor
                // instance, or null, throws before an object is created.
                if (!Object.ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SOAPStaticEntityAttributeDescriptor>.Instance))
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");

                return new SOAPStaticEntityAttribute(parent, null, name);
            }

            protected override string ConcreteClassTagName
            {
                get { return "BridaNia.Plugin.SOAP.SOAPStaticEntityAttribute"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<SOAPStaticEntityAttributeDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType { get { return typeof(ISOAPStaticEntityAttribute); } }
        }
    }
}
