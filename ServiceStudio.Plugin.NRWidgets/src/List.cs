/*
 * Models a list widget whose settings live behind the static properties of ListDescriptor instead
 * of in fields, so every getter and setter here forwards to the descriptor with this object as the
 * target. Two views are exposed through explicit interface members: IListSignature offers
 * read-only access, and IList adds setters, child creation, events and extended properties. Child
 * widgets come from the widget's one placeholder. The nested Kind builds instances when loading,
 * merging or adding to a parent, and points to ReferenceList.Kind as the matching reference kind.
 * It also reports feature usage and exposes the list's data source for data replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Undo;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    sealed class List :
        CustomWidget,
        IList,
        IWidgetWithReplaceableDataDescriptor
    {
        protected override void AddModelFeaturesUsages(Action<ModelFeature, Property?> addUsage)
        {
            // The reactive email feature is reported with no specific property (null), and only
            // when the widget sits inside a reactive email; the base call then adds the usages
            // shared by all custom widgets.
            if (this.IsInsideReactiveEmail())
                addUsage(ModelFeatures.ReactiveEmailV2, null);

            base.AddModelFeaturesUsages(addUsage);
        }

        #region Properties

        BridaNia.Model.IExpression IListSignature.Source => (BridaNia.Model.IExpression)ListDescriptor.SourceProperty.GetValue(this);

        BridaNia.Model.IExpression IList.Source => (BridaNia.Model.IExpression)ListDescriptor.SourceProperty.GetValue(this);
        
        /// <summary>
        /// The value arrives as text and is handed to the descriptor property unchanged; any
        /// parsing into an expression happens there.
        /// </summary>
        void IList.SetSource(string value) => ListDescriptor.SourceProperty.SetValue(this, value);

        bool IListSignature.AnimateItems => ListDescriptor.AnimateItemsProperty.GetValue(this);

        bool IList.AnimateItems { 
            get => ListDescriptor.AnimateItemsProperty.GetValue(this); 
            set => ListDescriptor.AnimateItemsProperty.SetValue(this, value);
        }

        Mode IListSignature.Mode => ListDescriptor.ModeProperty.GetValue(this);
        
        Mode IList.Mode { 
            get => ListDescriptor.ModeProperty.GetValue(this); 
            set => ListDescriptor.ModeProperty.SetValue(this, value);
        }

        string IListSignature.Tag => ListDescriptor.TagProperty.GetValue(this);
        string IList.Tag { 
            get => ListDescriptor.TagProperty.GetValue(this); 
            set => ListDescriptor.TagProperty.SetValue(this, value);
        }

        /// <summary>
        /// Style is read with GetExpression, unlike Source, which is read with GetValue and then
        /// cast.
        /// </summary>
        BridaNia.Model.IExpression IListSignature.Style => (BridaNia.Model.IExpression)ListDescriptor.StyleProperty.GetExpression(this);
        
        BridaNia.Model.IExpression IList.Style => (BridaNia.Model.IExpression)ListDescriptor.StyleProperty.GetExpression(this);
        
        void IList.SetStyle(string value) => ListDescriptor.StyleProperty.SetValue(this, value);

        bool IListSignature.ExpandedInWebEditor => ListDescriptor.ExpandedInWebEditorProperty.GetValue(this);
        
        bool IList.ExpandedInWebEditor { 
            get => ListDescriptor.ExpandedInWebEditorProperty.GetValue(this); 
            set => ListDescriptor.ExpandedInWebEditorProperty.SetValue(this, value);
        }

        /// <summary>
        /// Both accessors go through the IModelObjectWithName implementation, so a rename through
        /// IList is the same as a rename through the base name.
        /// </summary>
        string IList.Name {
            get => ((IModelObjectWithName)this).Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single() throws unless the widget has exactly one placeholder, and the cast assumes that
        /// placeholder is a mobile content. Both Widgets views and CreateWidget depend on this.
        /// </summary>
        BridaNia.Model.UI.Mobile.IContent GetContent() => (BridaNia.Model.UI.Mobile.IContent)((ICustomWidget)this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IListSignature.Widgets => GetContent().Widgets;

        IEnumerable<IMobileWidget> IList.Widgets => GetContent().Widgets;

        /// <summary>
        /// New children are created inside the content placeholder, so they are listed by the
        /// Widgets properties above.
        /// </summary>
        T IList.CreateWidget<T>(string name, BridaNia.Model.IKey key) => GetContent().CreateWidget<T>(name, key);
       
        #endregion

        #region Events

        IBuiltinEvent IList.OnScrollEnding => (IBuiltinEvent)ListDescriptor.OnScrollEndingEvent.GetEventHandler(this);

        #endregion

        #region Extended properties and custom events

        IEnumerable<IExtendedPropertySignature> IListSignature.ExtendedProperties => this.ExtendedPropertiesSequence;

        /// <summary>
        /// The signature view exposes this sequence as a plain enumerable, while IList exposes it
        /// as an ISequence.
        /// </summary>
        ISequence<IExtendedProperty> IList.ExtendedProperties => this.ExtendedPropertiesSequence;

        /// <summary>
        /// The new property is constructed with this widget as its argument. Whether it is also
        /// added to ExtendedPropertiesSequence depends on the ExtendedProperty constructor.
        /// </summary>
        IExtendedProperty IList.CreateExtendedProperty() => new ExtendedProperty(this);

        ISequence<IEvent> IList.Events => this.ExtendedEventsSequence;

        IEvent IList.CreateEvent() => new ExtendedEvent(this);
        #endregion

        #region Constructors

        /// <summary>
        /// Kind uses this key-only constructor for both loading and merging.
        /// </summary>
        private List(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Passes a null key to the ModelAPIConstructor overload, which binds the object to the
        /// shared ListDescriptor instance.
        /// </summary>
        public List(AbstractObject parent, string name)
            : this(parent, null, name)
        {
        }

        [ModelAPIConstructor]
        internal List(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name, CustomObjectDescriptor<ListDescriptor>.Instance)
        {
        }

        public List(IUndoDeserializer reader) : base(reader)
        {
        }

        #endregion

        #region Kind
        public class Kind : CustomWidget.Kind
        {
            public static readonly Kind Instance = new();

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new List(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new List(key);
            }

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                // Rejects any descriptor other than the ListDescriptor singleton, so a Kind
                // instance can never create a list with the wrong property set.
                if (customObjectDescriptor != CustomObjectDescriptor<ListDescriptor>.Instance)
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");

                return new List(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.List";

            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ListDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(IList);

            /// <summary>
            /// Links the concrete list kind to its read-only counterpart, ReferenceList.Kind.
            /// </summary>
            public override ServiceStudio.Model.AbstractObjectKind ReferenceObjectKind => ReferenceList.Kind.Instance;
        }
        #endregion

        #region Overrides
        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        /// <summary>
        /// After data is replaced, the content placeholder is used as the context.
        /// </summary>
        ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => ListDescriptor.ContentPlaceholder.Get(this);

        AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.NonPlatform;

        /// <summary>
        /// Returns null when TryGetDataSource cannot resolve a data source from the current Source
        /// value.
        /// </summary>
        IWidgetDataSource? IWidgetWithReplaceableDataDescriptor.DataSource =>
            DataSourceOperations.TryGetDataSource(ListDescriptor.SourceProperty.GetValue(this));

        #endregion
    }
}
