/*
 * Models a REST static entity as a custom entity whose attributes are RestStaticEntityAttribute
 * objects, reached through IRestStaticEntity. Instances come from the public constructors, from
 * the undo deserializer, or from the nested Kind. Kind builds them from a bare key on load or
 * merge, or under a parent once it has checked the descriptor. Each instance reports the shared
 * Kind.Instance as its concrete kind.
 */
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.REST.Utils;
using BridaNia.MetaModel.ModelFeatures;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestStaticEntity : CustomEntity, IRestStaticEntity
    {

        /// <summary>
        /// Key-only constructor, used by Kind when loading and merging.
        /// </summary>
        private RestStaticEntity(ObjectKey key) : base(key, null) { }
        public RestStaticEntity(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Passes the RestStaticEntityDescriptor singleton to the base; the public parent
        /// constructor and Kind.CreateInstanceInParent both reach it with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal RestStaticEntity(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestStaticEntityDescriptor>.Instance)
        { // Here you can set the descriptor on constructions, instead of on class definition

        }

        public RestStaticEntity(IUndoDeserializer reader) : base(reader) { }

        IEnumerable<IRestStaticEntityAttribute> IRestStaticEntity.Attributes
        {
            // Casts each base attribute and copies the result into a list, so callers get a
            // snapshot; Cast throws if any attribute is not an IRestStaticEntityAttribute.
            get { return ((BridaNia.Model.Data.IEntity)this).Attributes.Cast<IRestStaticEntityAttribute>().ToList(); }
        }

        IRestStaticEntityAttribute IRestStaticEntity.CreateAttribute(string name, IKey key)
        {
            return new RestStaticEntityAttribute(this, AbstractObject.ToObjectKey(key), name);
        }

        /// <summary>
        /// Builds the same attribute type as the interface method, so attributes created through
        /// the base model still pass the cast in Attributes.
        /// </summary>
        protected override BridaNia.Model.Data.IEntityAttribute CreateAttribute(string name, IKey key)
        {
            return new RestStaticEntityAttribute(this, AbstractObject.ToObjectKey(key), name);
        }

        protected override AbstractObjectKind ConcreteKind => RestStaticEntity.Kind.Instance;


        public class Kind : CustomEntity.Kind
        {
            public override ModelFeature ModelFeature => ModelFeatures.SwaggerEnums;

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestStaticEntity(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestStaticEntity(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Throws InvalidOperationException for any descriptor other than the
                // RestStaticEntityDescriptor singleton.
                if (customObjectDescriptor != CustomObjectDescriptor<RestStaticEntityDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new RestStaticEntity(parent, null, name);
            }

            
            /// <summary>
            /// A fixed literal rather than one taken from the type name, so renaming the class or
            /// namespace leaves this tag unchanged.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.REST.RestStaticEntity";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestStaticEntityDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestStaticEntity);

            public static readonly RestStaticEntity.Kind Instance = new RestStaticEntity.Kind();
        }
    }
}
