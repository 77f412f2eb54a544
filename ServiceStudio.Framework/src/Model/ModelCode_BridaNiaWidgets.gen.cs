/*
 * Extends two web widget model classes. Container reports whether an extended property marks it as
 * a show-record container. For data replacement it offers itself as the context, limits processing
 * to lists and records, and picks the non-read-only data source used most often in its widget
 * subtree. It finds that source by a depth-first walk that steps into web block placeholder
 * arguments and nested widget collections. CustomPlaceholderWidget adapts itself to the BridaNia
 * IWidget and IContent interfaces by wrapping its metadata and child widgets and forwarding
 * creation and translation calls. It also adds a TemplateName property, caches its property
 * descriptor list and builds a grid layout helper on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;



namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Container : WebWidgets.AbstractContainer, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IContainer, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor
        {
            public bool IsShowRecordContainer
            {
                get
                {
                    // The raw text of the extended property; it can be null, and then the parse
                    // below fails.
                    var showRecord = this.GetExtendedPropertyIfTextLiteral("servicestudio-showRecord");

                    // bool.TryParse ignores case and surrounding whitespace, so "True" or " true "
                    // give true. "yes", "1", an empty string or null fail to parse and give false.
                    return bool.TryParse(showRecord, out bool showRecordParsed) && showRecordParsed;
                }
            }

            private IWidgetDataSource GetMostUsedDataSource()
            {
                // Groups equal sources together and keeps the one seen most often. For example, if
                // A appears three times and B twice, A wins. OrderByDescending is stable, so on a
                // tie the source met first in depth-first order wins. If every source is read-only
                // or none exist, the result is null.
                return RecursivelyGetDataSources(this)
                                                  .Where(source => !source.ReadOnly)
                                                  .GroupBy(src => src)
                                                  .Select(n => new { widgetDataSource = n.Key, count = n.Count()})
                                                  .OrderByDescending(n => n.count)
                                                  .Select(group => group.widgetDataSource)
                                                  .FirstOrDefault();
            }

            /// <summary>
            /// Data replacement always runs with this container as its context widget.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => this;

            /// <summary>
            /// Only list and record widgets are processed after data is replaced.
            /// </summary>
            ServiceStudio.PluginAPI.Descriptors.Builtin.AfterReplaceWidgets ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess =>
                ServiceStudio.PluginAPI.Descriptors.Builtin.AfterReplaceWidgets.ListAndRecord;

            /// <summary>
            /// Not cached: each read walks the whole subtree again, so the result follows any edits
            /// to the children.
            /// </summary>
            ServiceStudio.PluginAPI.Model.IWidgetDataSource ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor.DataSource =>
                GetMostUsedDataSource();

            private static IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> InnerGetChildWidgets(ServiceStudio.PluginAPI.Model.UI.IWidget widget)
            {
                // A web block instance yields its placeholder arguments as children, not its own
                // widget list, so the data sources of content placed into the block are counted.
                if (widget is WebWidgets.AbstractWebBlockInstance webBlock)
                {
                    return webBlock.GetPlaceholderArguments().Select(s => s.AsAbstractWidget);
                }
                else if (widget is ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets container)
                {
                    return container.Widgets;
                }

                // Any other widget is a leaf, and the walk stops there.
                return Enumerable.Empty<ServiceStudio.PluginAPI.Model.UI.IWidget>();
            }

            private static IEnumerable<IWidgetDataSource> RecursivelyGetDataSources(ServiceStudio.PluginAPI.Model.UI.IWidget widget)
            {
                // Pre-order traversal: the widget's own sources come first, then those of each
                // child in turn. The method is a lazy iterator, so nothing is visited until the
                // caller enumerates it.
                foreach (IWidgetDataSource dataSource in GetDataSources(widget))
                {
                    yield return dataSource;
                }

                // Still lazy: each element is a nested iterator for one child, and it only starts
                // when flattened below.
                IEnumerable<IEnumerable<IWidgetDataSource>> cream = from childWidgets in InnerGetChildWidgets(widget)
                                                                    select RecursivelyGetDataSources(childWidgets);

                // Flattens the children's sequences in child order; a source used in several
                // widgets appears once for each use, which the count in GetMostUsedDataSource
                // relies on.
                foreach (IWidgetDataSource dataSource in cream.SelectMany(s => s))
                {
                    yield return dataSource;
                }
            }

            private IEnumerable<AbstractMetadata> GetMetadata()
            {
                return this.Metadata;
            }

            private IEnumerable<ExtendedProperty> GetExtendedProperties()
            {
                return this.ExtendedProperties;
            }

            private IEnumerable<WebWidgets.AbstractTopLevelWidget> GetChildWidgets()
            {
                return ChildWidgets;
            }

            private void ClearOnClick()
            {
                // DebugExtensions.MustBeSet is called on the current OnClick value before it is
                // set to null.
                DebugExtensions.MustBeSet(OnClick);
                OnClick = null;
            }
        }

        public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.UI.Web.IContent
        {
            /// <summary>
            /// Stays null until GridLayout is first read; InvalidateGridLayout resets it to null so
            /// the next read builds it again.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Holds the value after StringUtils.FixEmptyStringAndRemoveNewLines has been applied,
            /// never the raw input.
            /// </summary>
            private string? _templateName;
            /// <summary>
            /// Lazily filled descriptor list, built once per instance by the Properties getter.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Returns a new wrapper on every read; the lambda reads Metadata when the
                    // sequence is used, so later additions are seen. c => c passes each
                    // AbstractMetadata through unchanged as IMetadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata gets this widget as its owner and a null key.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// With no TextResources object the result is an empty sequence, not null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the BridaNia Culture to a CultureInfo, then uses the same translation
                // method as the content interface.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Web.IContent.Metadata
            {
                get
                {
                    // Same wrapper as the IWidget view, so both interfaces read the same metadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.IContent.Widgets
            {
                get
                {
                    // The content's widgets are exactly the ChildWidgets, read when the sequence
                    // is used.
                    return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, WebWidgets.AbstractTopLevelWidget>(() => this.ChildWidgets, c => c);
                }
            }

            T BridaNia.Model.UI.Web.IContent.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T BridaNia.Model.UI.Web.IContent.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                // Unlike CreateMetadata, a key is passed on, after conversion through
                // AbstractObject.ToObjectKey.
                return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            }

            IEnumerable<string> BridaNia.Model.UI.Web.IContentSignature.TextResourcesIds => GetTextResourcesIds();

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Web.IContentSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// OfType drops any child that does not implement IWebWidgetSignature, so this can hold
            /// fewer items than ChildWidgets.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.IContentSignature.Widgets => this.ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();

            void BridaNia.Model.UI.Web.IContentSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.Web.IContentSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary class="publicAPI">
            /// Indicates whether the element must be excluded from V1 children.
            /// </summary>
            protected override bool ExcludeFromV1Children
            {
                get
                {
                    // The answer depends on the parent's ChildPlaceholders through IsSingle, so it
                    // can change as placeholders are added to or removed from the parent.
                    return Parent.ChildPlaceholders.IsSingle();
                }
            }

            /// <summary class="publicAPI">
            /// Indicates the <see cref="AbstractServerWebWidgetKind"/> of this server widget.
            /// </summary>
            public sealed override AbstractServerWebWidgetKind AbstractServerWebWidgetKind
            {
                get
                {
                    return AbstractServerWebWidgetKind<WebWidgets.CustomPlaceholderWidget.Kind>.Instance;
                }
            }

            private void SetTemplateName(string? value, SetReason reason)
            {
                // Normalizes before comparing, so an input that differs from the stored value only
                // in ways the normalization removes counts as no change.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // When nothing changes, no lock is taken, no change is recorded and no update is
                // raised.
                if (_templateName != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        // Recorded before assignment, so the getter still returns the old value
                        // when the change is captured.
                        Operations.CreateChangeField(this, _templateNameGetter, _templateNameSetter, TemplateNamePropertyDescriptor.PropertyCSharpType);

                        _templateName = value;

                        // Raised after the new value is stored, while the write lock is still
                        // held.
                        OnPropertyUpdate(TemplateNamePropertyMetadata);
                    }
                    finally
                    {
                        // Always runs, so the lock is released even if recording the change or the
                        // notification throws.
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary class="publicAPI">
            /// Gets or sets the value of the TemplateName property.
            /// </summary>
            public string? TemplateName
            {
                get
                {
                    return _templateName;
                }
                set
                {
                    SetTemplateName(value, SetReason.PropertyChanged);
                }
            }

            /// <summary class="publicAPI">
            /// Returns the parent of this widget.
            /// </summary>
            public WebWidgets.CustomWidget Parent
            {
                get
                {
                    // The explicit cast throws InvalidCastException if the parent is any type
                    // other than CustomWidget.
                    return (WebWidgets.CustomWidget)GetParent();
                }
            }

            /// <summary class="publicAPI">
            /// Executes an operation in a tree according to the parent dependency.
            /// </summary>
            /// <param name="action">The operation to be executed.</param>
            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives both the parent and this widget, so it can act on the pair.
                action.Execute(Parent, this);
            }

            /// <summary class="publicAPI">
            /// Accepts a visitor to visit a tree.
            /// </summary>
            /// <param name="visitor">The visitor to be accepted.</param>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary class="publicAPI">
            /// The function to be called when entering a visitor.
            /// </summary>
            /// <param name="visitor">The visitor onto which the callback should be invoked.</param>
            /// <returns>A <see cref="VisitorResult"/> specifying a directive on how the visitor should proceed visiting the children of this widget.</returns>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary class="publicAPI">
            /// The function to be called when exiting a visitor.
            /// </summary>
            /// <param name="visitor">The visitor onto which the callback should be invoked.</param>
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary class="publicAPI">
            /// Returns an <see cref="IEnumerable{T}"/> of <see cref="PropertyDescriptor"/> of the <see cref="ModelObject"/>.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once and turned into an array, so later reads neither run Concat again
                    // nor see later changes to base.Properties. TemplateName comes last.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(TemplateNamePropertyDescriptor).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary class="publicAPI">
            /// Gets a <see cref="PropertyDescriptor"/> by its name.
            /// </summary>
            /// <param name="name">Property name whose <see cref="PropertyDescriptor"/>should be retrieved.</param>
            /// <returns>A <see cref="PropertyDescriptor"/> object that represents the property with the specified name. If no property has the specified name, this function returns null.</returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // TemplateName is answered here; every other name goes to the base lookup, which
                // returns null when nothing matches.
                if (name == TemplateNamePropertyDescriptor.Name)
                    return TemplateNamePropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            /// <inheritdoc />
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // The base checks run first, so their messages come before the TemplateName
                // message.
                base.ValidateProperties(addMessage);

                // The mandatory check for TemplateName uses its descriptor and reports through the
                // same addMessage callback.
                TemplateNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        // Created once from this widget and reused until InvalidateGridLayout
                        // clears it.
                        gridLayout = AbstractGridLayoutHelper.CreateInstance((IAbstractWebWidget)this);
                    }

                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // Only drops the cached helper; the next GridLayout read builds a new one from the
                // widget's current state.
                gridLayout = null;
            }
        }
    }
}
