/*
 * Models a header cell widget whose Source, Style and SortAttribute data live in properties on
 * HeaderCellDescriptor, read and written on this instance, and whose child widgets live in the
 * single content placeholder that GetContent finds. Read-only access goes through
 * IHeaderCellSignature and editing through IHeaderCell, with both views calling the same
 * descriptor properties. The nested Kind singleton builds instances for loading, merging and
 * placement under a parent, ties the kind to the MobileTableRecords model feature and links it to
 * ReferenceHeaderCell.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.UI.Mobile;
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using Plugins = BridaNia.Model.Plugins;
using MetaModel = BridaNia.MetaModel;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class HeaderCell: CustomWidget, IHeaderCell
    {
        /// <summary>
        /// Only Kind's loader and merge factories call this; it passes a null descriptor instead of
        /// the HeaderCellDescriptor singleton.
        /// </summary>
        private HeaderCell(ObjectKey key): base(key, (CustomObjectDescriptor) null)
        {
        }

        public HeaderCell(ServiceStudio.Model.AbstractObject parent, string name): this(parent, (BridaNia.ObjectKeys.ObjectKey) null, name)
        {
        }

        /// <summary>
        /// Binds the widget to the HeaderCellDescriptor singleton; both the public parent-and-name
        /// constructor and Kind.CreateInstanceInParent reach it with a null key.
        /// </summary>
        [ServiceStudio.Model.ModelAPIConstructorAttribute]
        internal HeaderCell(ServiceStudio.Model.AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name): base(parent, key, name, (CustomObjectDescriptor) CustomObjectDescriptor<HeaderCellDescriptor>.Instance)
        {
        }

        public HeaderCell(IUndoDeserializer reader): base(reader)
        {
        }

        /// <summary>
        /// Source and SortAttribute are read through GetValue and cast, while Style is read through
        /// GetExpression; the setters for all three take plain text.
        /// </summary>
        BridaNia.Model.IExpression IHeaderCellSignature.Source
            => (BridaNia.Model.IExpression) HeaderCellDescriptor.SourceProperty.GetValue(this);

        BridaNia.Model.IExpression IHeaderCell.Source => (BridaNia.Model.IExpression) HeaderCellDescriptor.SourceProperty.GetValue(this);

        void IHeaderCell.SetSource(string value) {
            HeaderCellDescriptor.SourceProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IHeaderCellSignature.Style
            => (BridaNia.Model.IExpression) HeaderCellDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IHeaderCell.Style => (BridaNia.Model.IExpression) HeaderCellDescriptor.StyleProperty.GetExpression(this);

        void IHeaderCell.SetStyle(string value) {
            HeaderCellDescriptor.StyleProperty.SetValue(this, value);
        }

        BridaNia.Model.IExpression IHeaderCellSignature.SortAttribute
            => (BridaNia.Model.IExpression) HeaderCellDescriptor.SortAttributeProperty.GetValue(this);

        BridaNia.Model.IExpression IHeaderCell.SortAttribute =>
            (BridaNia.Model.IExpression) HeaderCellDescriptor.SortAttributeProperty.GetValue(this);

            void IHeaderCell.SetSortAttribute(string value)
            {
            HeaderCellDescriptor.SortAttributeProperty.SetValue(this, value);
            }

        /// <summary>
        /// Forwards to IModelObjectWithName, so both views share one stored name.
        /// </summary>
        string IHeaderCell.Name {
            get => ((IModelObjectWithName) this).Name;
            set => ((IModelObjectWithName) this).Name = value;
        }

        /// <summary>
        /// Placeholders.Single() throws unless exactly one placeholder exists, and the cast throws
        /// if that placeholder is not an IContent; every Widgets and CreateWidget member depends on
        /// this call.
        /// </summary>
        IContent GetContent() => (IContent) ((ICustomWidget) this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IHeaderCellSignature.Widgets => GetContent().Widgets;

        IEnumerable<IMobileWidget> IHeaderCell.Widgets => GetContent().Widgets;

        /// <summary>
        /// Creation is delegated to the content placeholder found by GetContent, with the name and
        /// key passed unchanged.
        /// </summary>
        T IHeaderCell.CreateWidget<T>(string name, IKey key) => GetContent().CreateWidget<T>(name, key);

        IEnumerable<IExtendedPropertySignature> IHeaderCellSignature.ExtendedProperties => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IHeaderCell.ExtendedProperties => ExtendedPropertiesSequence;

        IExtendedProperty IHeaderCell.CreateExtendedProperty() {
            return new ExtendedProperty(this);
        }

        ISequence<IEvent> IHeaderCell.Events => ExtendedEventsSequence;

        /// <summary>
        /// Returns a new ExtendedEvent constructed with this widget; Events exposes
        /// ExtendedEventsSequence as an ISequence.
        /// </summary>
        IEvent IHeaderCell.CreateEvent() {
            return new ExtendedEvent(this);
        }

        /// <summary>
        /// Set once from the Kind singleton shared by every HeaderCell.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind { get; } = Kind.Instance;

        public new class Kind: CustomWidget.Kind
        {
            public static readonly Kind Instance = new Kind();

            public override MetaModel.ModelFeatures.ModelFeature ModelFeature => ModelFeatures.MobileTableRecords;

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new HeaderCell(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new HeaderCell(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Accepts only the HeaderCellDescriptor singleton itself; any other descriptor
                // throws InvalidOperationException before construction, and a match builds the
                // widget with a null key.
                if (customObjectDescriptor != CustomObjectDescriptor<HeaderCellDescriptor>.Instance)
                {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new HeaderCell(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.HeaderCell";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<HeaderCellDescriptor>.Instance;

            public override Type ConcreteInterfaceType => typeof (IHeaderCell);

            public override AbstractObjectKind ReferenceObjectKind => ReferenceHeaderCell.Kind.Instance;
        }
    }
}
