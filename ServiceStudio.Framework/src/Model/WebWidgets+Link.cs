/*
 * Defines the model behaviour of the hyperlink widget. Each member of the ILinkWidget,
 * ILinkWidgetSignature and IWidget interfaces is forwarded to the widget's own fields, setters and
 * factory calls. Title changes are recorded as a change operation under the write lock, and the
 * Title descriptor is added to the inherited property list, the lookup by name and validation. Two
 * values are built on first use and cached in fields: the property descriptor array and the grid
 * layout helper, which InvalidateGridLayout clears. A per-type table tells tree searches which
 * child collections can hold objects of a requested type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Telemetry;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model;

public static partial class WebWidgets
{
    #region Link

    /// <summary>
    /// A web widget representing a hyperlink.
    /// </summary>
    public sealed partial class Link
    {
        /// <summary>
        /// Cache for the GridLayout property. It stays null until first read and is set back to
        /// null by InvalidateGridLayout.
        /// </summary>
        private AbstractGridLayoutHelper gridLayout;
        /// <summary>
        /// Cache for the Properties getter. It is filled on first access and then returned as is.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region LinkSignature
        /// <summary>
        /// A new wrapper is created on every access. It is given a delegate that reads
        /// this.Metadata, not the collection itself.
        /// </summary>
        ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

        /// <summary>
        /// Delegates to ModelFactory with this widget as the parent and null as the second
        /// argument, passing name and managedBy through.
        /// </summary>
        T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Falls back to an empty sequence when TextResources is null, so callers never get null
        /// for a widget with no text resources.
        /// </summary>
        IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        /// <summary>
        /// Converts the plug-in Culture to a CultureInfo before forwarding, because the widget's
        /// own translation method works with CultureInfo.
        /// </summary>
        void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        IExpression ILinkWidget.Enabled => this.Enabled;

        /// <summary>
        /// Forwards the raw string to the widget's own SetEnabled; the plug-in interface never
        /// assigns the Enabled expression directly.
        /// </summary>
        void ILinkWidget.SetEnabled(string value) => SetEnabled(value);

        bool ILinkWidget.IsDefault
        {
            get { return this.IsDefault; }
            set { this.IsDefault = value; }
        }

        /// <summary>
        /// Reads return the field directly, but writes go through SetName rather than assigning
        /// Name, so plug-in renames follow the widget's usual naming path.
        /// </summary>
        string ILinkWidget.Name
        {
            get { return this.Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// The plug-in name StyleClasses maps onto the widget's Style property in both directions.
        /// </summary>
        string ILinkWidget.StyleClasses
        {
            get { return this.Style; }
            set { this.Style = value; }
        }

        IExpression ILinkWidget.Title => this.Title;

        void ILinkWidget.SetTitle(string value) => SetTitle(value);

        /// <summary>
        /// Getter casts the edit record to IObject. The setter passes the incoming value through
        /// TryCast to IValidationWidget, labelled "ValidationParent", before storing it as
        /// ParentEditRecord.
        /// </summary>
        IObject ILinkWidget.ValidationParent
        {
            get { return (IObject)ParentEditRecord; }
            set { ParentEditRecord = this.TryCast<Interfaces.IValidationWidget>(value, "ValidationParent"); }
        }

        IExpression ILinkWidget.Visible => this.Visible;

        void ILinkWidget.SetVisible(string value) => this.SetVisible(value);

        /// <summary>
        /// Like Metadata, this wraps a delegate over ExtendedProperties and is rebuilt on each
        /// access.
        /// </summary>
        ISequence<IExtendedProperty> ILinkWidget.ExtendedProperties => new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c);

        ILinkOnClick ILinkWidget.OnClick => OnClick;

        /// <summary>
        /// Exposes ChildWidgets through a delegate-backed wrapper typed as IWebWidget over
        /// AbstractTopLevelWidget items.
        /// </summary>
        ISequence<IWebWidget> ILinkWidget.Widgets => new SequenceOfModelObjects<IWebWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c);

        IExtendedProperty ILinkWidget.CreateExtendedProperty() => new ExtendedProperty(this);

        /// <summary>
        /// Converts the plug-in key with ToObjectKey and hands it, with this widget as parent and
        /// the given name, to ModelFactory.
        /// </summary>
        T ILinkWidget.CreateWidget<T>(string name, IKey key) => ModelFactory.Create<T>(this, ToObjectKey(key), name);

        bool ILinkWidgetSignature.IsDefault => this.IsDefault;

        string ILinkWidgetSignature.StyleClasses => this.Style;

        IExpression ILinkWidgetSignature.Visible => this.Visible;

        /// <summary>
        /// OfType drops any extended property that does not implement IExtendedPropertySignature,
        /// so this can yield fewer items than ILinkWidget.ExtendedProperties.
        /// </summary>
        IEnumerable<IExtendedPropertySignature> ILinkWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<IExtendedPropertySignature>();

        /// <summary>
        /// Same filtering as above: only child widgets implementing IWebWidgetSignature are
        /// returned.
        /// </summary>
        IEnumerable<IWebWidgetSignature> ILinkWidgetSignature.Widgets => ChildWidgets.OfType<IWebWidgetSignature>();

        /// <summary>
        /// Creates a new LinkOnClick bound to this widget on each call.
        /// </summary>
        ILinkOnClick ILinkWidget.CreateOnClick() => new WebWidgetEvents.LinkOnClick(this);

        #endregion LinkSignature

        /// <summary>
        /// Returns the shared instance for Link.Kind, so every Link reports the same submit-widget
        /// kind object.
        /// </summary>
        public sealed override AbstractSubmitWidgetKind AbstractSubmitWidgetKind => AbstractSubmitWidgetKind<Link.Kind>.Instance;

        /// <summary>
        /// Set the value of the <see cref="Link"/> Title.
        /// Triggers a changed event if the property is changed.
        /// </summary>
        /// <param name="value">The value to set the Title property to.</param>
        /// <param name="reason">The source of the property change.</param>
        private void SetTitle(AbstractExpression value, SetReason reason)
        {
            // Compares by reference only. Passing the instance already held skips both the lock
            // and the change record, while a different instance with equal content still counts as
            // a change.
            if (!ReferenceEquals(_title, value))
            {
                EnterWriteLock();
                try
                {
                    // Runs before _title is overwritten, so the getter it receives still reads the
                    // old title at that moment.
                    Operations.CreateChangeField(this, _titleGetter, _titleSetter, TitlePropertyDescriptor.PropertyCSharpType);
                    _title = value;
                    // The property-update notification is raised only when SkipPropertyUpdate
                    // returns false for the new value.
                    if (!SkipPropertyUpdate(value))
                        OnPropertyUpdate(TitlePropertyMetadata);
                }
                finally
                {
                    // In finally so the write lock is released even if recording the change or
                    // notifying throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Double dispatch: passing this lets the visitor pick its Link overload.
        /// DebuggerNonUserCode makes the debugger step over this forwarding method.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Returns the visitor's own result from OnEnter unchanged, so the recursive walk acts
            // on whatever the visitor decides for a Link.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once by appending Title to the inherited descriptors. ToArray takes a
                // snapshot, so base.Properties is not enumerated again on later reads.
                if (properties == null)
                    properties = base.Properties.Concat(new[]{ TitlePropertyDescriptor }).ToArray();
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Title is matched first by its descriptor name, and every other name is delegated to
            // the base lookup.
            if (name == TitlePropertyDescriptor.Name)
                return TitlePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Runs after the base checks, so Title messages are added after the inherited ones.
            TitlePropertyDescriptor.Validate(this, addMessage);
        }

        public AbstractGridLayoutHelper GridLayout
        {
            get
            {
                // Created for this widget on first read and reused until InvalidateGridLayout
                // clears it.
                if (gridLayout == null)
                    gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                return gridLayout;
            }
        }

        /// <summary>
        /// Invalidates the gridLayout object. The next time its property is accessed, it will be recreated
        /// </summary>
        public void InvalidateGridLayout()
        {
            // Only drops the cached helper; a new one is created the next time GridLayout is read.
            gridLayout = null;
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The generic parameter is named Type and shadows System.Type. Each branch tests exact
            // type equality, so a subclass or interface not listed here does not match a listed
            // base and falls through to the final call.
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Arguments can sit under child widgets or in the OnClick event, so both collections
            // are yielded. Most other types yield only ChildWidgets.
            if (typeof(Type) == typeof(Argument))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomEventHandler))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomProperty))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Extended properties can be direct children in ExtendedProperties or deeper inside
            // child widgets. The direct collection is yielded first.
            if (typeof(Type) == typeof(ExtendedProperty))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.ICustomObject))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IIfWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            // This case yields all four collections, in the order Metadata, ExtendedProperties,
            // OnClick, ChildWidgets.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return ExtendedPropertiesCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
            {
                yield return OnClickCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
            {
                yield return OnClickCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Yields three collections but not Metadata, in the order ExtendedProperties,
            // ChildWidgets, OnClick.
            if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferableWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Same three collections as the IObjectWithMetadata case, in the same order.
            if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
            {
                yield return ExtendedPropertiesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield return OnClickCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IValidationWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWatchable))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ReferenceParameterArgument))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Submit click events can be the widget's own OnClick or belong to a nested widget, so
            // OnClick comes first, then ChildWidgets.
            if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
            {
                yield return OnClickCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSingleRecordTable))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSubmitWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWebBlockInstance))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Button))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ComboBox))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Container))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(CustomWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(EditRecord))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Image))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(InlineExpression))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Input))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(InputFilename))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // A Link can be nested inside another Link's child widgets, so this case yields
            // ChildWidgets like the other widget types.
            if (typeof(Type) == typeof(Link))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ListBox))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ListRecords))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Placeholder))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ShowRecord))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(TableRecords))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebBlockInstance))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Reached only for a type none of the branches above matched; no collection is yielded
            // and the type is passed to this check instead.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
    }
    #endregion Link
}
