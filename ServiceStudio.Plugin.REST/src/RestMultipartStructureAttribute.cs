/*
 * Defines the model object for one attribute of a REST multipart structure, with its Kind factory.
 * Loading and merging go through the key-only constructor. In-parent creation is accepted only
 * with the RestMultipartStructureAttributeDescriptor singleton. Its Kind reports
 * ModelFeatures.MultipartFormat, the same feature as the multipart structure kind. The class
 * itself adds no state.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestMultipartStructureAttribute : CustomStructureAttribute, IRestMultipartStructureAttribute
    {
        /// <summary>
        /// Called only from the Kind loader and merge factories. Null is passed as the second base
        /// argument.
        /// </summary>
        private RestMultipartStructureAttribute(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Delegates with a null key to the internal constructor.
        /// </summary>
        public RestMultipartStructureAttribute(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }
        
        /// <summary>
        /// Attaches the attribute descriptor singleton that CreateInstanceInParent compares
        /// against.
        /// </summary>
        [ModelAPIConstructor]
        internal RestMultipartStructureAttribute(AbstractObject parent, ObjectKey key, string name) 
            : base(parent, key, name, CustomObjectDescriptor<RestMultipartStructureAttributeDescriptor>.Instance)
        {
        }
        
        public RestMultipartStructureAttribute(IUndoDeserializer reader) : base(reader)
        {
        }
        
        #region Concretes
        public class Kind : CustomStructureAttribute.Kind
        {
            /// <summary>
            /// Shared singleton Kind, returned by ConcreteKind.
            /// </summary>
            public static readonly RestMultipartStructureAttribute.Kind Instance = new RestMultipartStructureAttribute.Kind();

            public override ModelFeature ModelFeature
            {
                // Must stay in step with RestMultipartStructure.Kind, which returns this same
                // feature.
                get { return ModelFeatures.MultipartFormat; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestMultipartStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestMultipartStructureAttribute(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Reference comparison with the singleton. Any other descriptor object, or null,
                // falls through to the throw.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestMultipartStructureAttributeDescriptor>.Instance)))
                {
                    return new RestMultipartStructureAttribute(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }
            
            protected override string ConcreteClassTagName
            {
                // Constant tag using the BridaNia.Plugin.REST prefix, independent of the C#
                // namespace.
                get { return "BridaNia.Plugin.REST.RestMultipartStructureAttribute"; }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get { return CustomObjectDescriptor<RestMultipartStructureAttributeDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestMultipartStructureAttribute);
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
