/*
 * Defines a structure model object for REST multipart content and its Kind factory. It uses the
 * same loader, merge and in-parent creation pattern, tied to the RestMultipartStructureDescriptor
 * singleton. Unlike the callback kinds, its Kind also reports ModelFeatures.MultipartFormat.
 * Attributes are exposed through two explicit interface members that return typed copies of the
 * base structure's attributes. Attribute creation through the base override is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using BridaNia.Model.Data;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestMultipartStructure : CustomStructure, IRestMultipartStructure
    { 
        
        /// <summary>
        /// Key-only constructor that passes null as the second base argument. It is called only by
        /// the Kind loader and merge factories.
        /// </summary>
        private RestMultipartStructure(ObjectKey key)
            : base(key, null) 
        {
        }

        /// <summary>
        /// Chains with a null key to the internal constructor.
        /// </summary>
        public RestMultipartStructure(AbstractObject parent, string name)
            : this(parent, null, name)
        {            
        }
        
        /// <summary>
        /// Passes the multipart descriptor singleton that CreateInstanceInParent checks for.
        /// </summary>
        [ModelAPIConstructor]
        internal RestMultipartStructure(AbstractObject parent, ObjectKey key, string name) 
            : base(parent, key, name, CustomObjectDescriptor<RestMultipartStructureDescriptor>.Instance)
        {
        }
        
        public RestMultipartStructure(IUndoDeserializer reader) : base(reader)
        {
        }

        #region Concretes
        public class Kind : CustomStructure.Kind
        {
            /// <summary>
            /// Shared singleton Kind that ConcreteKind returns.
            /// </summary>
            public static readonly RestMultipartStructure.Kind Instance = new RestMultipartStructure.Kind();

            public override ModelFeature ModelFeature
            {
                // Ties this kind to ModelFeatures.MultipartFormat.
                // RestMultipartStructureAttribute.Kind returns the same feature, so the structure
                // and its attributes report one feature.
                get { return ModelFeatures.MultipartFormat; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestMultipartStructure(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestMultipartStructure(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) 
            {
                // Identity check against the descriptor singleton. Any other object, including
                // null, gets InvalidOperationException.
                if ((ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<RestMultipartStructureDescriptor>.Instance)))
                {
                    return new RestMultipartStructure(parent, null, name);
                }

                throw new InvalidOperationException("Object descriptor is not of the correct type");
            }

            protected override string ConcreteClassTagName
            {
                // Fixed tag with the BridaNia.Plugin.REST prefix; it does not follow the C#
                // namespace.
                get { return "BridaNia.Plugin.REST.RestMultipartStructure"; }
            }

            public override CustomObjectDescriptor Descriptor 
            {
                get { return CustomObjectDescriptor<RestMultipartStructureDescriptor>.Instance; }
            }

            public override Type ConcreteInterfaceType 
            {
                get 
                {
                    return typeof(IRestMultipartStructure);
                }
            }
        }
        #endregion Concretes

        protected override AbstractObjectKind ConcreteKind
        {
            get { return Kind.Instance; }
        }

        IEnumerable<IRestMultipartStructureAttributeSignature> IRestMultipartStructureSignature.Attributes
        {
            // Casts each base attribute to the multipart signature interface and copies into a new
            // list on every read. A non-matching attribute raises InvalidCastException.
            get { return ((IStructure)this).Attributes.Cast<IRestMultipartStructureAttributeSignature>().ToList(); }
        }

        IEnumerable<IRestMultipartStructureAttributeSignature> IRestMultipartStructure.Attributes
        {
            // Same content as the signature member. This separate explicit implementation exists
            // because IRestMultipartStructure declares its own Attributes.
            get { return ((IStructure)this).Attributes.Cast<IRestMultipartStructureAttributeSignature>().ToList(); }
        }

        protected override IStructureAttribute CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            // Always throws, so adding an attribute through this base override fails.
            throw new InvalidOperationException();
        }
    }
}
