/*
 * Defines a structure model object for REST callbacks and its Kind factory. It follows the same
 * pattern of loader, merge and in-parent creation, keyed to the RestCallbackStructureDescriptor
 * singleton. Attributes are exposed through two explicit interface members, each returning a typed
 * copy of the base structure's attribute list. Creating an attribute through the base override is
 * refused with InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestCallbackStructure : CustomStructure, IRestCallbackStructure
    { 
        
        /// <summary>
        /// Key-only constructor with null as the second base argument. Only the Kind loader and
        /// merge factories call it.
        /// </summary>
        private RestCallbackStructure(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Chains with a null key to the internal constructor.
        /// </summary>
        public RestCallbackStructure(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        /// <summary>
        /// Passes the structure descriptor singleton, the object CreateInstanceInParent checks
        /// against.
        /// </summary>
        [ModelAPIConstructor]
        internal RestCallbackStructure(AbstractObject parent, ObjectKey key, string name) 
            : base(parent, key, name, CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance)
        {
        }

        public RestCallbackStructure(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomStructure.Kind 
        {
            /// <summary>
            /// Shared singleton Kind that ConcreteKind returns.
            /// </summary>
            public static readonly RestCallbackStructure.Kind Instance = new RestCallbackStructure.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestCallbackStructure(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestCallbackStructure(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Accepts only the exact descriptor singleton by reference. Anything else, null
                // included, ends in InvalidOperationException.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance)))
                {
                    return new RestCallbackStructure(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }

            protected override string ConcreteClassTagName
            {
                // Fixed tag under BridaNia.Plugin.REST; it does not track the C# namespace.
                get { return "BridaNia.Plugin.REST.RestCallbackStructure"; }
            }

            public override CustomObjectDescriptor Descriptor 
            {
                get { return CustomObjectDescriptor<RestCallbackStructureDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestCallbackStructure);
                }
            }
        }
        #endregion Concretes

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        IEnumerable<IRestCallbackStructureAttributeSignature> IRestCallbackStructureSignature.Attributes
        {
            // Builds a fresh list on every read by casting each base attribute. An attribute that
            // does not implement the signature interface raises InvalidCastException.
            get { return ((IStructure)this).Attributes.Cast<IRestCallbackStructureAttributeSignature>().ToList(); }
        }

        IEnumerable<IRestCallbackStructureAttributeSignature> IRestCallbackStructure.Attributes
        {
            // Returns the same content as the signature member above. A separate explicit
            // implementation is needed because IRestCallbackStructure declares its own Attributes
            // member.
            get { return ((IStructure)this).Attributes.Cast<IRestCallbackStructureAttributeSignature>().ToList(); }
        }

        protected override IStructureAttribute CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            // Throws on every call, so any base path that adds an attribute through this override
            // fails.
            throw new InvalidOperationException();
        }
    }
}
