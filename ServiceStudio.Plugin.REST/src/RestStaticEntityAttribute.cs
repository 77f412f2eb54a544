/*
 * Defines the model object for a static-entity attribute in the REST plugin, built on the custom
 * entity attribute base and tied to the singleton RestStaticEntityAttributeDescriptor. The nested
 * Kind singleton is the factory and type record for this object. It builds instances by key when
 * loading or merging, builds them under a parent only when given the matching descriptor, and
 * reports the tag name, descriptor, interface type and model feature. Each instance returns that
 * same Kind as its concrete kind, and the instance itself makes its type property read-only.
 */
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.Descriptors;

using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestStaticEntityAttribute : CustomEntityAttribute, IRestStaticEntityAttribute
    {
        /// <summary>
        /// The type property can never be edited on this attribute, whatever the base rule says;
        /// every other property falls back to the base check.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop)
        {
            return prop == ((ICustomObjectWithType)this).TypePropertyDescriptor || base.PropertyIsReadOnly(prop);
        }

        #region Internal constructors

        /// <summary>
        /// Private, so within this class it is called only by Kind.CreateInstanceInParent's
        /// siblings CreateInstanceFromLoader and CreateInstanceOnMerge, which have just a key and
        /// no parent or name.
        /// </summary>
        private RestStaticEntityAttribute(ObjectKey key) : base(key, null)
        {
        }

        /// <summary>
        /// Passes a null key on to the internal constructor, so callers creating a new attribute
        /// under a parent supply only the name.
        /// </summary>
        public RestStaticEntityAttribute(AbstractObject parent, string name) : this(parent, null, name)
        {
        }



        /// <summary>
        /// Binds the object to the RestStaticEntityAttributeDescriptor singleton, the same instance
        /// that Kind.Descriptor returns and that Kind.CreateInstanceInParent checks for.
        /// </summary>
        [ModelAPIConstructor]
        internal RestStaticEntityAttribute(AbstractObject parent, ObjectKey key, string name) :
            base(parent, key, name, CustomObjectDescriptor<RestStaticEntityAttributeDescriptor>.Instance)
        {
        }

        /// <summary>
        /// Rebuilds the attribute from an undo reader, with all state handled by the base
        /// constructor.
        /// </summary>
        public RestStaticEntityAttribute(Undo.IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region Kind

        /// <summary>
        /// Every instance returns the one shared Kind, so kind-level data such as the descriptor
        /// and tag name is the same for all of them.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind
        {
            get
            {
                return Kind.Instance;
            }
        }

        public class Kind : CustomEntityAttribute.Kind
        {
            #region Kind Instance

            public static readonly Kind Instance = new Kind();

            #endregion

            /// <summary>
            /// Ties this kind to the SwaggerEnums model feature.
            /// </summary>
            public override ModelFeature ModelFeature => ModelFeatures.SwaggerEnums;

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestStaticEntityAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestStaticEntityAttribute(key);
            }

            /// <summary>
            /// The descriptor check compares references against the singleton, so any other
            /// descriptor, including a null one, throws before an object is created.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<RestStaticEntityAttributeDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new RestStaticEntityAttribute(parent, name);
            }

            protected override String ConcreteClassTagName
            {
                get
                {
                    return "BridaNia.Plugin.REST.RestStaticEntityAttribute";
                }
            }

            public override CustomObjectDescriptor Descriptor
            {
                get
                {
                    return CustomObjectDescriptor<RestStaticEntityAttributeDescriptor>.Instance;
                }
            }

            public override Type ConcreteInterfaceType
            {
                get
                {
                    return typeof(IRestStaticEntityAttribute);
                }
            }
        }
        #endregion
    }
}
