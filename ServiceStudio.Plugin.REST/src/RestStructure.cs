/*
 * Models a REST structure as a custom structure whose attributes are RestStructureAttribute
 * objects, reached through IRestStructure. Objects are built by the public constructors, by the
 * undo reader, or by the nested Kind singleton. Kind uses the key-only constructor for load and
 * merge, and the descriptor-checked parent constructor otherwise. ConcreteKind links every
 * instance back to Kind.Instance.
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

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestStructure : CustomStructure, IRestStructure
    {

        private RestStructure(ObjectKey key) : base(key, null) { }
        public RestStructure(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Only constructor that hands the RestStructureDescriptor singleton to the base; the
        /// two-argument public constructor forwards here with a null key.
        /// </summary>
        [ModelAPIConstructor]
        internal RestStructure(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestStructureDescriptor>.Instance)
        { // Here you can set the descriptor on constructions, instead of on class definition

        }

        public RestStructure(IUndoDeserializer reader) : base(reader) { }

        IEnumerable<IRestStructureAttribute> IRestStructure.Attributes
        {
            // Materialises the cast attributes into a list; a base attribute of another type makes
            // Cast throw InvalidCastException.
            get { return ((BridaNia.Model.Data.IStructure)this).Attributes.Cast<IRestStructureAttribute>().ToList(); }
        }

        IRestStructureAttribute IRestStructure.CreateAttribute(string name, IKey key)
        {
            return new RestStructureAttribute(this, AbstractObject.ToObjectKey(key), name);
        }

        /// <summary>
        /// Mirrors the interface CreateAttribute so that both creation paths yield
        /// RestStructureAttribute.
        /// </summary>
        protected override BridaNia.Model.Data.IStructureAttribute CreateAttribute(string name, IKey key)
        {
            return new RestStructureAttribute(this, AbstractObject.ToObjectKey(key), name);
        }

        protected override AbstractObjectKind ConcreteKind => RestStructure.Kind.Instance;

        public class Kind : CustomStructure.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestStructure(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestStructure(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Guards against building a RestStructure under a foreign descriptor by throwing
                // InvalidOperationException.
                if (customObjectDescriptor != CustomObjectDescriptor<RestStructureDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new RestStructure(parent, null, name);
            }
            
            protected override string ConcreteClassTagName => "BridaNia.Plugin.REST.RestStructure";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestStructureDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestStructure);

            public static readonly RestStructure.Kind Instance = new RestStructure.Kind();
        }
    }
}
