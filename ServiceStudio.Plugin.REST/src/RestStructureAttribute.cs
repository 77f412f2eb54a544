/*
 * Models one attribute of a REST structure, adding a DefaultValueBehavior setting on top of the
 * custom structure attribute. The nested Kind singleton builds instances from a key during load
 * and merge, or under a parent after checking the descriptor. The public and undo constructors
 * cover direct creation. The instance points back to Kind.Instance through ConcreteKind.
 */
using ServiceStudio.Plugin.REST.Enumerations;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using System;
using ServiceStudio.Plugin.REST.Utils;

namespace ServiceStudio.Plugin.REST
{
    internal sealed class RestStructureAttribute : CustomStructureAttribute, IRestStructureAttribute
    {
        /// <summary>
        /// Has no backing field; both get and set pass this instance to the static descriptor
        /// property, which holds the value.
        /// </summary>
        DefaultValueBehavior IRestStructureAttribute.DefaultValueBehavior { 
            get { return RestStructureAttributeDescriptor.DefaultValueBehaviorProperty.GetValue(this); }
            set { RestStructureAttributeDescriptor.DefaultValueBehaviorProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Key-only constructor, reserved for Kind's loader and merge paths.
        /// </summary>
        private RestStructureAttribute(ObjectKey key) : base(key, null) { }
        
        public RestStructureAttribute(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Attaches the RestStructureAttributeDescriptor singleton; Kind.CreateInstanceInParent
        /// calls it with a null key after its descriptor check.
        /// </summary>
        [ModelAPIConstructor]
        internal RestStructureAttribute(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance)
        { // Here you can set the descriptor on constructions, instead of on class definition

        }

        public RestStructureAttribute(IUndoDeserializer reader) : base(reader) { }

        protected override AbstractObjectKind ConcreteKind => RestStructureAttribute.Kind.Instance;


        public class Kind : CustomStructureAttribute.Kind
        {
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RestStructureAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RestStructureAttribute(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Any descriptor but the RestStructureAttributeDescriptor singleton ends in
                // InvalidOperationException.
                if (customObjectDescriptor != CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new RestStructureAttribute(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.REST.RestStructureAttribute";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<RestStructureAttributeDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof(IRestStructureAttribute);

            public static readonly RestStructureAttribute.Kind Instance = new RestStructureAttribute.Kind();
        }
    }
}
