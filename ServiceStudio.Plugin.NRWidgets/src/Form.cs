/*
 * Models a form widget. Besides exposing its style, child widgets, extended properties and events
 * through FormDescriptor and its single content placeholder, it tells the replace-data logic which
 * data source it edits. That source is found by walking the widget tree from the form and
 * collecting the screen data sources bound by writable variable properties. Only custom widgets
 * that have validation properties contribute. The source bound most often is chosen. Subtrees
 * rooted at custom widgets marked as validation aggregators are not walked. The nested Kind builds
 * forms on load, on merge and on creation in a parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
    internal sealed class Form : CustomWidget, IWidgetWithReplaceableDataDescriptor, IForm
    {
        /// <summary>
        /// The content placeholder, not the form, is handed back as the context for after-replace
        /// processing.
        /// </summary>
        IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData
        {
            get { return FormDescriptor.ContentPlaceholder.Get(this); }
        }

        AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess
        {
            get { return AfterReplaceWidgets.CustomWidgets; }
        }

        IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource
        {
            // Each binding adds one to its source's count, so repeats matter: for sources A, B, A
            // the groups are A with 2 and B with 1, and A wins. GroupBy keeps first-seen order and
            // OrderByDescending is stable, so a tie goes to the source met first in the
            // depth-first walk. With no bindings at all, FirstOrDefault gives null.
            get
            {
                // Always choose a data source that has more properties pointing at it.
                return RecursivelyGetWritableDataSources(this)
                    .GroupBy(w => w, w => w)
                    .Select(n => new { widgetDataSource = n.Key, count = n.Count() })
                    .OrderByDescending(n => n.count)
                    .Select(group => group.widgetDataSource)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Yields one entry per bound property, not per distinct source, which is what lets
        /// DataSource count bindings. A widget that is not a custom widget, or whose descriptor has
        /// no validation properties, contributes nothing.
        /// </summary>
        private static IEnumerable<IWidgetDataSource> GetWritableDataSources(IWidget widget)
        {
            if (widget is ICustomWidget customWidget)
            {
                if (!customWidget.CustomWidgetDescriptor.HasValidationProperties)
                    yield break;

                ICustomWidgetDescriptor descriptor = customWidget.CustomWidgetDescriptor;
                foreach (VariableProperty writableProperty in descriptor.Properties.OfType<VariableProperty>())
                {
                    BridaNia.Model.IExpression expression = (BridaNia.Model.IExpression)writableProperty.GetExpression(customWidget);
                    // Expressions that resolve to no data source are skipped. So are sources that
                    // do not map to a screen data element.
                    IWidgetDataSource dataSource = DataSourceOperations.TryGetDataSource((ServiceStudio.PluginAPI.Model.IExpression)expression);
                    if (dataSource != null && dataSource.AsScreenDataElement != null)
                        yield return dataSource;
                }
            }
        }

        /// <summary>Recursively gets all data sources from a starting node.</summary>
        public static IEnumerable<IWidgetDataSource> RecursivelyGetWritableDataSources(IWidget widget)
        {
            // Lookup the current node.
            foreach (IWidgetDataSource dataSource in GetWritableDataSources(widget))
                yield return dataSource;

            // Try recursion in case there's any potential sub-widgets.
            foreach (IWidget childWidget in InnerGetChildWidgets(widget))
            {
                // A validation-aggregator child is skipped whole: neither its own properties nor
                // any of its descendants are visited. The starting widget is still examined even
                // if it is an aggregator itself.
                if (!(childWidget is ICustomWidget childWidgetWithAggregators && childWidgetWithAggregators.CustomWidgetDescriptor.IsValidationAggregator))
                {
                    foreach (IWidgetDataSource dataSource in RecursivelyGetWritableDataSources(childWidget))
                        yield return dataSource;
                }
            }
        }

        /// <summary>
        /// Placeholders are checked first, so a widget with both placeholders and children is
        /// walked only through its placeholders. Any other widget is treated as a leaf.
        /// </summary>
        private static IEnumerable<IWidget> InnerGetChildWidgets(IWidget widget)
        {
            if (widget is IWidgetWithPlaceholders widgetWithPlaceholders)
                return widgetWithPlaceholders.Placeholders;

            if (widget is IWidgetWithChildren widgetWithChildren)
                return widgetWithChildren.Widgets;

            return Enumerable.Empty<IWidget>();
        }

        /// <summary>
        /// Only the nested Kind calls this, when loading or merging an existing key.
        /// </summary>
        private Form(ObjectKey key)
            : base(key)
        {
        }

        public Form(AbstractObject parent, string name) : this(parent, null, name)
        {
        }

        [ModelAPIConstructor]
        internal Form(AbstractObject parent, ObjectKey key, string name) :
            base(parent, key, name, CustomObjectDescriptor<FormDescriptor>.Instance)
        {
        }

        public Form(IUndoDeserializer reader) : base(reader)
        {
        }

        #region IFormSignature

        BridaNia.Model.IExpression IFormSignature.Style
            => (BridaNia.Model.IExpression)FormDescriptor.StyleProperty.GetExpression(this);

        BridaNia.Model.IExpression IForm.Style
            => (BridaNia.Model.IExpression)FormDescriptor.StyleProperty.GetExpression(this);

        void IForm.SetStyle(string value)
            => FormDescriptor.StyleProperty.SetValue(this, value);

        string IForm.Name
        {
            get => Name;
            set => ((IModelObjectWithName)this).Name = value;
        }

        /// <summary>
        /// Single throws unless the form has exactly one placeholder, so Widgets and CreateWidget
        /// depend on the content placeholder already existing.
        /// </summary>
        private IContent GetContent()
            => (IContent)((ICustomWidget)this).Placeholders.Single();

        IEnumerable<IMobileWidgetSignature> IFormSignature.Widgets
            => GetContent().Widgets;

        IEnumerable<IMobileWidget> IForm.Widgets
            => GetContent().Widgets;

        /// <summary>
        /// The new widget is created by the content placeholder rather than by the form itself.
        /// </summary>
        T IForm.CreateWidget<T>(string name, IKey key)
            => GetContent().CreateWidget<T>(name, key);

        IEnumerable<IExtendedPropertySignature> IFormSignature.ExtendedProperties
            => ExtendedPropertiesSequence;

        ISequence<IExtendedProperty> IForm.ExtendedProperties
            => ExtendedPropertiesSequence;

        IExtendedProperty IForm.CreateExtendedProperty()
            => new ExtendedProperty(this);

        ISequence<IEvent> IForm.Events 
            => ExtendedEventsSequence;

        IEvent IForm.CreateEvent()
            => new ExtendedEvent(this);

        #endregion

        #region Model API

        protected override AbstractObjectKind ConcreteKind => Kind.Instance;

        public class Kind : CustomWidget.Kind
        {
            public static readonly Form.Kind Instance = new Form.Kind();

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                => new Form(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                => new Form(key);

            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
            {
                // All form accessors read through FormDescriptor, so any other descriptor is
                // refused with an exception.
                if (customObjectDescriptor != CustomObjectDescriptor<FormDescriptor>.Instance)
                    throw new InvalidOperationException("Object descriptor is not of the correct type");

                return new Form(parent, null, name);
            }

            protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.Form";

            public override CustomObjectDescriptor Descriptor
                => CustomObjectDescriptor<FormDescriptor>.Instance;

            public override Type ConcreteInterfaceType
                => typeof(IForm);

            public override AbstractObjectKind ReferenceObjectKind
                => ReferenceForm.Kind.Instance;
        }

        #endregion
    }
}
