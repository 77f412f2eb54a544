/*
 * Defines two abstract bases for widgets that sit directly under a container: one for reference
 * widgets and one for the editable model. It also defines the sealed custom placeholder widget
 * that lives under a custom widget. Each class derives its widget kind from a more specific
 * abstract kind, gets a typed Parent by casting GetParent(), and hands ParentDependentAction calls
 * to action.Execute with that typed parent. The editable top-level widget adds a scope rule based
 * on email screens and enclosing iterators. The custom placeholder widget stores a template name
 * that is changed under a write lock with an undo record, lazily caches its property list and grid
 * layout helper, and exposes its metadata, children and translations through explicit interface
 * members.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using static global::ServiceStudio.Model.Variables;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model;

public static partial class NRWebWidgets
{
    public abstract partial class AbstractReferenceTopLevelWidget : AbstractReferenceNRWebWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget,
                                                            BridaNia.Model.UI.IWidgetSignature,
                                                            BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature
    {
        /// <summary>
        /// Each concrete reference widget supplies its own kind here; the sealed override below
        /// returns it as the general reference kind, so both kind properties resolve to the same
        /// object.
        /// </summary>
        public abstract global::ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get; }
        public override sealed AbstractReferenceNRWebWidgetKind AbstractReferenceNRWebWidgetKind => this.AbstractReferenceTopLevelWidgetKind;

        /// <inheritdoc/>
        public new IParent<AbstractReferenceTopLevelWidget> Parent => (IParent<AbstractReferenceTopLevelWidget>)GetParent();

        /// <inheritdoc/>
        public override sealed void Execute(ParentDependentAction action)
        {
            // Passes the strongly typed parent, so the action dispatches on
            // AbstractReferenceTopLevelWidget rather than on the base widget type.
            action.Execute<AbstractReferenceTopLevelWidget>(Parent, this);
        }

        /// <summary>
        /// A null TextResources container yields an empty sequence, so callers of the interface
        /// never receive null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The interface speaks in Culture values, while the widget's own translation method
            // takes a CultureInfo, so the culture is converted before delegating.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Forwards unchanged to the widget's own behavior setter; the id identifies which text
            // resource the behavior applies to.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Each of these five overloads casts its parent to
        /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general constructor, so
        /// every supported parent type goes through one construction path.
        /// </summary>
        protected AbstractReferenceTopLevelWidget(NewRuntime.ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) {}
        protected AbstractReferenceTopLevelWidget(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) {}
        protected AbstractReferenceTopLevelWidget(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) {}
        protected AbstractReferenceTopLevelWidget(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) {}
        protected AbstractReferenceTopLevelWidget(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>) parent) {}

        /// <summary>
        /// The parent must be non-null, since AsAbstractObject is read from it before the base
        /// constructor runs.
        /// </summary>
        protected AbstractReferenceTopLevelWidget(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Builds the widget from a key alone, with no parent passed to the base.
        /// </summary>
        protected AbstractReferenceTopLevelWidget(ObjectKey key) : base(key) {}

        // Constructor that defines the object key.
        protected internal AbstractReferenceTopLevelWidget(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Rebuilds the widget from an undo stream instead of from a parent.
        /// </summary>
        protected AbstractReferenceTopLevelWidget(IUndoDeserializer reader) : base(reader) {}
    }

    /// <summary>
    /// Class representing an AbstractTopLevelWidget. A top level widget is one that can be placed
    /// directly under Web blocks/Custom placeholder widgets/Placeholders/If branches.
    /// </summary>
    public abstract partial class AbstractTopLevelWidget : AbstractNRWebWidget, IReferableWidget, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget,
                                                   BridaNia.Model.UI.IWidget,

                                                   //Mobile specific interfaces
                                                   BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, IObjectWithCustomizableCollectionMetadataVisibility
    {
        /// <summary>
        /// Default extended event names.
        /// </summary>
        public static readonly string[] DefaultExtendedEventNames = new[] {"onblur", "onchange", "onclick", "ondoubleclick",
                                                                           "onfocus", "onkeydown", "onkeypress", "onkeyup",
                                                                           "ontouchstart", "ontouchmove", "ontouchend"};

        #region Public member variables

        /// <summary>
        /// Concrete widgets supply their specific kind; the sealed override below exposes it as the
        /// general widget kind so both stay in agreement.
        /// </summary>
        public abstract AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get; }

        public override sealed AbstractNRWebWidgetKind AbstractNRWebWidgetKind => AbstractTopLevelWidgetKind;

        /// <inheritdoc/>
        public new IParent<AbstractTopLevelWidget> Parent => (IParent<AbstractTopLevelWidget>)GetParent();

        /// <inheritdoc/>
        public override sealed void Execute(ParentDependentAction action)
        {
            // Uses the typed parent so the action sees the widget as an AbstractTopLevelWidget.
            action.Execute<AbstractTopLevelWidget>(Parent, this);
        }

        #endregion Public member variables

        #region ISSScopedObject methods

        public override bool ExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
        {
            // A base exclusion takes priority and ends the check before any of the rules that
            // follow.
            if (base.ExcludeFromScope(context, propertyInEdition))
            {
                return true;
            }

            // With no context there is nothing to compare against, so the widget stays in scope.
            if (context == null)
            {
                return false;
            }

            //Any context that is or is inside an e-mail screen should be excluded
            if (context.IsOrIsInside<NRNodes.EmailScreen>())
            {
                return true;
            }

            //Any widget that is not under an iterator is within the scope
            var iteratorOfThis = this.FindClosestIterator();
            if (iteratorOfThis == null)
            {
                return false;
            }

            //Context is not under an iterator, so the widget is out of its scope
            var iteratorOfContext = context.FindClosestIterator();
            if (iteratorOfContext == null)
            {
                return true;
            }

            //Otherwise, if the context is not inside the iterator the widget is, they cannot reference each other
            return !iteratorOfContext.AsAbstractObject.IsOrIsInside(iteratorOfThis.AsAbstractObject);
        }

        /// <summary>
        /// Collection metadata is shown for this widget only when the collection index is excluded
        /// from the client-side scope.
        /// </summary>
        bool IObjectWithCustomizableCollectionMetadataVisibility.ShowInContext(CollectionIndex collectionIndex) => collectionIndex.IsExcludedFromClientSideScope();

        /// <summary>
        /// Helper that creates a suggestion.
        /// </summary>
        protected static ISuggestion MakeSuggestion(string name, bool isSeparator = false)
        {
            // isSeparator defaults to false, so plain calls produce ordinary named entries.
            return ServiceStudio.PluginAPI.Model.UI.UIProviders.SuggestionsProvider.CreateSuggestion(name, isSeparator);
        }

        /// <summary>
        /// Returns enumerator of suggestions for default extended event names.
        /// </summary>
        protected static IEnumerable<ISuggestion> DefaultExtendedEventNamesSuggestions
        {
            // Lazy iterator: each enumeration walks DefaultExtendedEventNames in order and creates
            // new suggestion objects, one per event name.
            get
            {
                foreach (var name in DefaultExtendedEventNames)
                {
                    yield return MakeSuggestion(name);
                }
            }
        }

        /// <inheritdoc/>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
        {
            get
            {
                // The lambda reads Metadata on each access, so the sequence reflects the current
                // collection; c => c passes each AbstractMetadata through as IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
        {
            // Passes null for the object key, so the widget supplies only the name and the
            // managing owner to the factory.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <inheritdoc/>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        /// <summary>
        /// As with the reference base, these overloads cast each allowed parent type to
        /// IParent&lt;AbstractTopLevelWidget&gt; and share the general constructor.
        /// </summary>
        protected AbstractTopLevelWidget(NRNodes.AbstractWebContentNode parent) : this((IParent<AbstractTopLevelWidget>) parent) {}
        protected AbstractTopLevelWidget(CustomPlaceholderWidget parent) : this((IParent<AbstractTopLevelWidget>) parent) {}
        protected AbstractTopLevelWidget(Placeholder parent) : this((IParent<AbstractTopLevelWidget>) parent) {}
        protected AbstractTopLevelWidget(PlaceholderArgument parent) : this((IParent<AbstractTopLevelWidget>) parent) {}
        protected AbstractTopLevelWidget(IfBranch parent) : this((IParent<AbstractTopLevelWidget>) parent) {}

        /// <summary>
        /// The parent is dereferenced for AsAbstractObject, so it cannot be null.
        /// </summary>
        protected AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent) : base(parent.AsAbstractObject)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction with no parent handed to the base.
        /// </summary>
        protected AbstractTopLevelWidget(ObjectKey key) : base(key) {}

        //Constructor that defines the object key.
        protected internal AbstractTopLevelWidget(IParent<AbstractTopLevelWidget> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reconstructs the widget from an undo stream.
        /// </summary>
        protected AbstractTopLevelWidget(IUndoDeserializer reader) : base(reader) {}
    }

    /// <summary>
    /// Partial class representing a Custom Placeholder widget placed on custom widget definitions.
    /// This custom placeholder allows the definition of template_name. This is not true for the placeholder on custom widgets.
    /// On custom widget definitions it's not allowed to add more then one of this same children widget.
    /// The size of this widget is defined by his placeholders.
    /// </summary>
    public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget,
                                                          ITopLevelWebWidgetParent,
                                                          ICustomPlaceholderWidget,
                                                          BridaNia.Model.UI.IWidget,

                                                          //Mobile specific interfaces
                                                          BridaNia.Model.UI.Mobile.IContent
    {
        /// <summary>
        /// Created on first read of GridLayout and dropped by InvalidateGridLayout, which makes the
        /// next read build a new one.
        /// </summary>
        private AbstractGridLayoutHelper gridLayout;
        /// <summary>
        /// Property list built once on first access and reused on every later access.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Holds the already normalized template name; reads go straight to this field, and writes
        /// go through SetTemplateName.
        /// </summary>
        private string _templateName;

        /// <inheritdoc/>
        protected override bool ExcludeFromV1Children => this.Parent.ChildPlaceholders.IsSingle();

        /// <inheritdoc/>
        public override sealed AbstractNRWebWidgetKind AbstractNRWebWidgetKind => AbstractNRWebWidgetKind<Kind>.Instance;


        /// <summary>
        /// The value is normalized before the comparison, so an input that normalizes to the
        /// current value causes no undo entry, field change or notification.
        /// </summary>
        private void SetTemplateName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_templateName != value)
            {
                // Order matters inside the lock: the undo operation is recorded before the
                // assignment so it can capture the old value, and the notification comes last so
                // listeners see the new value.
                EnterWriteLock();
                try
                {
                    // Register an undo operation to undo the change
                    Undo.Operations.CreateChangeField(this, _templateNameGetter, _templateNameSetter, TemplateNamePropertyDescriptor.PropertyCSharpType);

                    // Do the change
                    _templateName = value;

                    // Update the UI and the store
                    OnPropertyUpdate(TemplateNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Reads return the normalized stored value, which can differ from what was assigned.
        /// </summary>
        public string TemplateName
        {
            get
            {
                return _templateName;
            }
            set
            {
                // Every external assignment is tagged as a property change before normalization
                // and the undo step.
                SetTemplateName(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// This class contains a parent reference to the L1 CustomWidget parent, and allows navigating the tree up the hierarchy.
        /// </summary>
        public new CustomWidget Parent => (CustomWidget)GetParent();

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="action">The action to be executed.</param>
        public override sealed void Execute(ParentDependentAction action)
        {
            // The parent is cast to CustomWidget, so a parent of any other type causes an
            // InvalidCastException when Parent is read.
            action.Execute<CustomPlaceholderWidget>(Parent, this);
        }

        /// <summary>
        /// Accepts a visitor.
        /// Implement visitor pattern so that the concrete methods are called
        /// </summary>
        /// <param name="visitor">Visitor object</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: calling Visit with the concrete type selects the visitor overload
            // for this widget.
            visitor.Visit(this);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The visitor's result from entering this node is returned so the recursive walk can
            // act on it.
            return visitor.OnEnter(this);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Called after the walk leaves this node, giving the visitor the matching exit
            // callback.
            visitor.OnExit(this);
        }

        #region ISSWidget

        /// <summary>
        /// The set of properties of that are available in this widget.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // ToArray materializes the concatenation once, so later reads do not re-enumerate
                // the base properties.
                if (properties == null)
                {
                    properties = base.Properties.Concat(TemplateNamePropertyDescriptor).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Get the property with the given name.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>Return the property corresponding with the given name.</returns>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // A name equal to the template name descriptor's name short-circuits; any other name
            // falls back to the base lookup.
            return name == TemplateNamePropertyDescriptor.Name ? TemplateNamePropertyDescriptor : base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // Base messages are added first, and the mandatory template name check is appended
            // after them.
            TemplateNamePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region AbstractGridLayoutHelper cache

        /// <summary>
        /// Grid layout helper instance bound to this widget
        /// </summary>
        public AbstractGridLayoutHelper GridLayout
        {
            get
            {
                if (gridLayout == null)
                {
                    // The helper is bound to this widget instance and kept until
                    // InvalidateGridLayout clears it.
                    gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                }

                return gridLayout;
            }
        }

        /// <summary>
        /// Force the grid layout helper to be recreated (IE two page flows being open)
        /// </summary>
        public void InvalidateGridLayout()
        {
            // Only clears the cache; the rebuild happens on the next GridLayout read.
            gridLayout = null;
        }
        #endregion

        #region IWidget

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
        {
            get
            {
                // Same pass-through wrapper as the top-level widget: metadata is read live on each
                // access through the lambda.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
        {
            // No object key is passed, only the metadata name and the managing owner.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region IContent

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.IContent.Metadata
        {
            get
            {
                // The mobile content view shares the same Metadata collection as the IWidget view.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> BridaNia.Model.UI.Mobile.IContent.Widgets
        {
            get
            {
                // Children are typed as AbstractTopLevelWidget and exposed unchanged as mobile
                // widgets.
                return new SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c);
            }
        }

        T BridaNia.Model.UI.Mobile.IContent.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        T BridaNia.Model.UI.Mobile.IContent.CreateWidget<T>(string name, BridaNia.Model.IKey key)
        {
            // The interface key is converted to an ObjectKey before creation, so the new child
            // keeps the caller's identity.
            return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
        }

        #endregion

        #region IContentSignature

        /// <summary>
        /// Text resource ids are computed by GetTextResourcesIds on each read.
        /// </summary>
        IEnumerable<string> BridaNia.Model.UI.Mobile.IContentSignature.TextResourcesIds => GetTextResourcesIds();

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.IContentSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        /// <summary>
        /// OfType skips children that do not implement the mobile widget signature, so this list
        /// can be shorter than ChildWidgets.
        /// </summary>
        IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.IContentSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>();

        void BridaNia.Model.UI.Mobile.IContentSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts Culture to CultureInfo, as in the IWidgetSignature member above.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.Mobile.IContentSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion
    }
}
