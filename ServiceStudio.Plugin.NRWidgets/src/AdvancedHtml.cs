/*
 * Models an HTML-element widget. Its tag, single content placeholder, extended properties and
 * events live on the custom-widget base and are read and written through static members of
 * AdvancedHtmlDescriptor rather than through fields of this class. The read-only signature
 * interface and the editable interface are both implemented explicitly over the same descriptor
 * calls, so both views read one stored value. The nested Kind is the factory the model uses to
 * build instances on load, on merge or when adding into a parent, and it names
 * ReferenceAdvancedHtml as the matching reference kind.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.ObjectKeys;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class AdvancedHtml : CustomWidget, IAdvancedHtml
    {
        /// <summary>
        /// Only the nested Kind calls this, when loading or merging an object that already has a
        /// key.
        /// </summary>
        private AdvancedHtml(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Delegates with a null key, the same call Kind.CreateInstanceInParent makes.
        /// </summary>
        public AdvancedHtml(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        [ModelAPIConstructor]
        internal AdvancedHtml(AbstractObject parent, ObjectKey key, string name) :
            base(parent, key, name, CustomObjectDescriptor<AdvancedHtmlDescriptor>.Instance)
        {
        }

        public AdvancedHtml(IUndoDeserializer reader) : base(reader)
        {
        }

        #region IAdvancedHtmlSignature

        string IAdvancedHtmlSignature.Tag
            => AdvancedHtmlDescriptor.TagProperty.GetValue(this);

        /// <summary>
        /// The getter matches the signature view above; the setter writes through the same
        /// descriptor property.
        /// </summary>
        string IAdvancedHtml.Tag
        {
            get => AdvancedHtmlDescriptor.TagProperty.GetValue(this);
            set => AdvancedHtmlDescriptor.TagProperty.SetValue(this, value);
        }

        string IAdvancedHtml.Name
        {
            get => Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        IContentSignature IAdvancedHtmlSignature.Content
            => (IContentSignature)AdvancedHtmlDescriptor.ContentPlaceholder.Get(this);

        IContent IAdvancedHtml.Content
            => (IContent)AdvancedHtmlDescriptor.ContentPlaceholder.Get(this);

        /// <summary>
        /// Goes through the ICustomWidget view to create the placeholder that Content later reads
        /// via ContentPlaceholder.Get.
        /// </summary>
        void IAdvancedHtml.CreateContent()
            => ((ServiceStudio.PluginAPI.Model.UI.ICustomWidget)this).CreatePlaceholder(AdvancedHtmlDescriptor.ContentPlaceholder);

        #endregion

        IEnumerable<IExtendedPropertySignature> IAdvancedHtmlSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IAdvancedHtml.ExtendedProperties
            => ExtendedPropertiesSequence;

        /// <summary>
        /// The new extended property is constructed with this widget as its owner.
        /// </summary>
        IExtendedProperty IAdvancedHtml.CreateExtendedProperty()
            => new ExtendedProperty(this);

        ISequence<IEvent> IAdvancedHtml.Events => ExtendedEventsSequence;

        IEvent IAdvancedHtml.CreateEvent()
            => new ExtendedEvent(this);

        #region Model API

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : CustomWidget.Kind
        {
            public static readonly AdvancedHtml.Kind Instance = new AdvancedHtml.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                => new AdvancedHtml(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                => new AdvancedHtml(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // Every accessor in this class reads through AdvancedHtmlDescriptor, so a widget
                // built with any other descriptor would not match them; the mismatch throws here
                // instead of creating the object.
                if (customObjectDescriptor != CustomObjectDescriptor<AdvancedHtmlDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new AdvancedHtml(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.AdvancedHtml";

            public override CustomObjectDescriptor Descriptor 
                => CustomObjectDescriptor<AdvancedHtmlDescriptor>.Instance;

            public override Type ConcreteInterfaceType 
                => typeof(IAdvancedHtml);

            /// <summary>
            /// Links to ReferenceAdvancedHtml, the read-only counterpart built on the same
            /// descriptor.
            /// </summary>
            public override AbstractObjectKind ReferenceObjectKind => ReferenceAdvancedHtml.Kind.Instance;
        }

        #endregion
    }
}
