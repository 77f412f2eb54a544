/*
 * Defines the model object for one attribute of a REST callback structure, together with its Kind
 * factory. The Kind creates instances with the key-only constructor when loading or merging.
 * Creation inside a parent is allowed only when the caller passes the
 * RestCallbackStructureAttributeDescriptor singleton. The class holds no data of its own; its
 * descriptor, tag name and ConcreteKind are what distinguish it.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestCallbackStructureAttribute : CustomStructureAttribute, IRestCallbackStructureAttribute
    {
        /// <summary>
        /// Reached only from the Kind loader and merge factories. Null is passed as the second base
        /// argument.
        /// </summary>
        private RestCallbackStructureAttribute(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Key is left null by chaining to the internal constructor.
        /// </summary>
        public RestCallbackStructureAttribute(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }        

        /// <summary>
        /// Binds the attribute descriptor singleton, the instance CreateInstanceInParent requires.
        /// </summary>
        [ModelAPIConstructor]
        internal RestCallbackStructureAttribute(AbstractObject parent, ObjectKey key, string name) 
            : base(parent, key, name, CustomObjectDescriptor<RestCallbackStructureAttributeDescriptor>.Instance)
        {
        }
        
        public RestCallbackStructureAttribute(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomStructureAttribute.Kind
        {
            /// <summary>
            /// One shared Kind object, returned by ConcreteKind for every attribute of this class.
            /// </summary>
            public static readonly RestCallbackStructureAttribute.Kind Instance = new RestCallbackStructureAttribute.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestCallbackStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestCallbackStructureAttribute(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Reference equality with the singleton is required. Any other descriptor or null
                // reaches the throw.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestCallbackStructureAttributeDescriptor>.Instance)))
                {
                    return new RestCallbackStructureAttribute(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }
            
            protected override string ConcreteClassTagName
            {
                // Constant tag using the BridaNia.Plugin.REST prefix, unaffected by renaming the
                // C# namespace.
                get { return "BridaNia.Plugin.REST.RestCallbackStructureAttribute"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestCallbackStructureAttributeDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestCallbackStructureAttribute);
                }
            }
        }
        #endregion Concretes

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }
    }
}
