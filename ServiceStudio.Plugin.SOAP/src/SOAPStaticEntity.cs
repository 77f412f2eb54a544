/*
 * Defines a static entity model object whose SOAP-specific settings, such as the original
 * namespace, name and type and an anonymity flag, live in typed property objects of
 * SOAPStaticEntityDescriptor rather than in fields. The nested Kind singleton builds instances for
 * loading, merging and adding under a parent, and it rejects any descriptor other than the
 * expected singleton. Attributes are created by two paths, the interface method and the base-class
 * override. Both build SOAPStaticEntityAttribute with this entity as parent, and the Attributes
 * view needs that type when it casts the base attribute list.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.SOAP
{
    public interface ISOAPStaticEntity : IStaticEntity
    {

        string OriginalNamespace { get; set; }

        string OriginalName { get; set; }

        string OriginalType { get; set; }

        bool IsAnonymous { get; set; }

        string ParentElement { get; set; }

        string XmlKind { get; set; }

        /// <summary>
        /// Hides the inherited Attributes with a typed sequence, while an IEntity reference still
        /// returns the base member.
        /// </summary>
        new System.Collections.Generic.IEnumerable<ISOAPStaticEntityAttribute> Attributes { get; }

        ISOAPStaticEntityAttribute CreateAttribute(string name, BridaNia.Model.IKey key);

    }

    internal sealed class SOAPStaticEntity : CustomEntity, ISOAPStaticEntity
    {

        public new class Kind : CustomEntity.Kind
        {
            public new static readonly SOAPStaticEntity.Kind Instance = new SOAPStaticEntity.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new SOAPStaticEntity(key);
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new SOAPStaticEntity(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Compared by reference, so only the exact descriptor singleton passes; any other
                // throws InvalidOperationException.
                if (!ReferenceEquals(customObjectDescriptor, CustomObjectDescriptor<SOAPStaticEntityDescriptor>.Instance))
                { throw new System.InvalidOperationException("Object descriptor is not of the correct type"); }

                return new SOAPStaticEntity(parent, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPStaticEntity";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPStaticEntityDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(ISOAPStaticEntity);
        }

        /// <summary>
        /// These accessors hold no state here: each forwards to the descriptor property with this
        /// instance as the target. The cast to Property&lt;T&gt; throws InvalidCastException if
        /// that property has a different value type.
        /// </summary>
        string ISOAPStaticEntity.OriginalNamespace
        {
            get { return ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).GetValue(this); }
            set { ((Property<string>)SOAPStaticEntityDescriptor.OriginalNamespaceProperty).SetValue(this, value); }
        }

        string ISOAPStaticEntity.OriginalName
        {
            get { return ((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).GetValue(this); }
            set { ((Property<string>)SOAPStaticEntityDescriptor.OriginalNameProperty).SetValue(this, value); }
        }

        string ISOAPStaticEntity.OriginalType
        {
            get { return ((Property<string>)SOAPStaticEntityDescriptor.OriginalTypeProperty).GetValue(this); }
            set { ((Property<string>)SOAPStaticEntityDescriptor.OriginalTypeProperty).SetValue(this, value); }
        }

        bool ISOAPStaticEntity.IsAnonymous
        {
            get { return ((Property<bool>)SOAPStaticEntityDescriptor.IsAnonymousProperty).GetValue(this); }
            set { ((Property<bool>)SOAPStaticEntityDescriptor.IsAnonymousProperty).SetValue(this, value); }
        }

        string ISOAPStaticEntity.ParentElement
        {
            get { return ((Property<string>)SOAPStaticEntityDescriptor.ParentElementProperty).GetValue(this); }
            set { ((Property<string>)SOAPStaticEntityDescriptor.ParentElementProperty).SetValue(this, value); }
        }

        string ISOAPStaticEntity.XmlKind
        {
            get { return ((Property<string>)SOAPStaticEntityDescriptor.XmlKindProperty).GetValue(this); }
            set { ((Property<string>)SOAPStaticEntityDescriptor.XmlKindProperty).SetValue(this, value); }
        }

        /// <summary>
        /// Cast throws InvalidCastException at the first base attribute that does not implement
        /// ISOAPStaticEntityAttribute. ToList returns a snapshot that does not track later changes.
        /// </summary>
        System.Collections.Generic.IEnumerable<ISOAPStaticEntityAttribute> ISOAPStaticEntity.Attributes => ((IEntity)this).Attributes.Cast<ISOAPStaticEntityAttribute>().ToList();

        ISOAPStaticEntityAttribute ISOAPStaticEntity.CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStaticEntityAttribute(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Overrides the base creation hook with the same construction as the interface method.
        /// Both paths therefore give SOAPStaticEntityAttribute, so the Attributes cast above holds
        /// for attributes made either way.
        /// </summary>
        protected override IEntityAttribute CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            return new SOAPStaticEntityAttribute(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Key-only construction, used only by the Kind loader and merge paths.
        /// </summary>
        private SOAPStaticEntity(ObjectKey key)
            : base(key)
        { }

        /// <summary>
        /// Forwards a null key to the constructor that binds the descriptor.
        /// </summary>
        public SOAPStaticEntity(AbstractObject parent, string name)
            : this(parent, null, name)
        { }

        [ModelAPIConstructor]
        internal SOAPStaticEntity(AbstractObject parent, ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<SOAPStaticEntityDescriptor>.Instance)
        { }

        public SOAPStaticEntity(IUndoDeserializer reader) : base(reader)
        { }

        /// <summary>
        /// Returns the shared Kind singleton.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;
    }
}
