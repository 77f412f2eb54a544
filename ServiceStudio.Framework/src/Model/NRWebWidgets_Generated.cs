/*
 * Adds model behaviour to two widget classes nested in NRWebWidgets. PlaceholderArgument forwards
 * preview-generation bumps to its bound placeholder or to its children. It reports its placeholder
 * reference as read-only, deletes itself once it is unbound and its last child is deleted, and
 * exposes its children through the plugin and placeholder-argument interfaces.
 * ReferenceCustomPlaceholderWidget adds a TemplateName property whose changes are recorded for
 * undo under a write lock, plus a ChildWidgets sequence of AbstractReferenceTopLevelWidget. Its
 * IParent methods wrap each add or remove in OwnerESpace.DoModelChangeAffectingScopeCaches and
 * then raise collection-update notifications, and merge, load and type-lookup code all route
 * through that single child collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.RuntimeCommon;
using CI = BridaNia.Model.Implementation.CollectionIndex;
using PD = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using MD = ServiceStudio.Model.Metadata;
using U = ServiceStudio.Undo;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class PlaceholderArgument
        {
            /// <summary>
            /// Returns true only when the base call accepted the change. In that case the bump is
            /// passed on to the bound placeholder if there is one, and otherwise to every child
            /// widget, so the argument's content is refreshed either way.
            /// </summary>
            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                //We should only replace this argument if IncreasePreviewGeneration also went through.
                //One reason for not going through at all is when the argument is readonly.
                if (base.InnerIncreasePreviewGeneration(changeType)) {
                    // With a placeholder bound, only the placeholder is notified here and the
                    // child widgets are not visited by this method.
                    if (Placeholder != null) {
                        ((Interfaces.IContentObject)Placeholder).InnerIncreasePreviewGeneration(changeType);
                    } else {
                        // Each child receives the same changeType, and the results of the
                        // children's calls are discarded.
                        ChildWidgets.Apply(c => c.InnerIncreasePreviewGeneration(changeType));
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The comparison is by reference against the static descriptor, so only that exact
            /// descriptor instance is forced read-only. Every other property keeps whatever the
            /// base decides.
            /// </summary>
            internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
            {
                if (ReferenceEquals(prop, PlaceholderPropertyDescriptor)) {
                    return true;
                }
                return base.PropertyIsReadOnly(prop);
            }

            /// <summary>
            /// The highlight shows only while the argument has no child widgets. For example, once
            /// the last child is removed this becomes true.
            /// </summary>
            public override bool ShowPermanentHighlight
            {
                get { return Collections.IsEmpty(ChildWidgets); }
            }

            /// <summary>
            /// This placeholder argument is defaulted (it will be sent to the client),
            /// but the corresponding placeholder it's not being used, therefore
            /// we shouldn't consider the defaulted values.
            /// </summary>
            public bool IsUnused
            {
                // Depends only on Placeholder, so an argument that still holds child widgets can
                // be unused.
                get { return Placeholder == null; }
            }

            /// <summary>
            /// The base handler runs first. Self-deletion then needs all four conditions: the
            /// argument is unused, the update concerns ChildWidgets, the reason is ChildDeleted,
            /// and the collection is now empty. With two children, the first deletion leaves one
            /// and nothing happens; the second empties it and triggers Delete.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                //if the placeholderParameter is not needed anymore, it should be deleted
                if (IsUnused && ReferenceEquals(collection, ChildWidgetsCollectionMetadata) && reason == UpdateReason.ChildDeleted && Collections.IsEmpty(ChildWidgets)) {
                    Delete();
                }
            }

            /// <summary>
            /// Cast is deferred, so ChildWidgets is read when the result is enumerated, not when
            /// the property is read. A child that does not implement the plugin IWidget would throw
            /// during enumeration.
            /// </summary>
            System.Collections.Generic.IEnumerable<PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets
            {
                get
                {
                    return ChildWidgets.Cast<PluginAPI.Model.UI.IWidget>();
                }
            }

            /// <summary>
            /// Warnings 612 and 618 (use of obsolete members) are suppressed only around this call;
            /// null is passed as the third argument.
            /// </summary>
            PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
#pragma warning disable 612,618
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
#pragma warning restore 612,618
            }

            /// <summary>
            /// Built-in widget creation is handed to the factory singleton, with this argument
            /// passed as the owner.
            /// </summary>
            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return UIProviders.WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
            }

            /// <summary>
            /// Any out-of-range index, including a negative one, yields null instead of throwing.
            /// With three children, index 2 returns the last child and index 3 returns null.
            /// </summary>
            PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                if (index < 0 || index >= ChildWidgets.Count)
                {
                    return null;
                }

                return ChildWidgets[index];
            }

            #region IPlaceholderArgumentWidget members
            /// <summary>
            /// Exposes the same ChildWidgets sequence under the placeholder-argument interface,
            /// typed as IWidget.
            /// </summary>
            System.Collections.Generic.IEnumerable<Interfaces.IWidget> Interfaces.IPlaceholderArgumentWidget.ChildWidgets
            {
                get { return ChildWidgets; }
            }

            PropertyDescriptor Interfaces.IPlaceholderArgumentWidget.PlaceholderParameterPropertyDescriptor
            {
                get { return PlaceholderPropertyDescriptor; }
            }

            /// <summary>
            /// The merge identity is derived by ArgumentUtils with IClientPlaceholderWidget as the
            /// type argument, not from this class's own type.
            /// </summary>
            protected override ServiceStudio.Hashes.MergeId InnerGetMergeId()
            {
                return ArgumentUtils.GetArgumentMergeId<Interfaces.IClientPlaceholderWidget>(this);
            }

            #endregion
        }

        public sealed partial class ReferenceCustomPlaceholderWidget : global::ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget, Interfaces.IParent<AbstractReferenceTopLevelWidget>
        {
            public static readonly PropertyDescriptor<ReferenceCustomPlaceholderWidget, ISSSequence<AbstractReferenceTopLevelWidget>> ChildWidgetsPropertyDescriptor; // assigned nowhere in the first commit
            /// <summary>
            /// Cache for the Properties getter, null until that getter is first read.
            /// </summary>
            private IEnumerable<PD> properties;
            #region IWidgetSignature automatic implementations
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                // TextResources may be null; the null-conditional plus coalesce turns that into an
                // empty sequence.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                // The signature's Culture is converted to a CultureInfo before the shared
                // translation method is called.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion
            #region IContentSignature automatic implementations
            System.Collections.Generic.IEnumerable<string> BridaNia.Model.UI.Mobile.IContentSignature.TextResourcesIds {
                get { return GetTextResourcesIds(); }
            }
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.IContentSignature.TextResources {
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }
            System.Collections.Generic.IEnumerable<IMobileWidgetSignature> BridaNia.Model.UI.Mobile.IContentSignature.Widgets {
                // OfType skips children that do not implement IMobileWidgetSignature instead of
                // throwing.
                get { return ChildWidgets.OfType<IMobileWidgetSignature>(); }
            }
            void BridaNia.Model.UI.Mobile.IContentSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.Mobile.IContentSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            protected override bool ExcludeFromV1Children {
                // True exactly when the parent's ChildPlaceholders holds a single element; with
                // two or more placeholders the widget is kept among V1 children. Parent must be
                // set, otherwise reading it here throws.
                get { return Collections.IsSingle(Parent.ChildPlaceholders); }
            }

            public sealed override AbstractReferenceNRWebWidgetKind AbstractReferenceNRWebWidgetKind
            {
                get { return AbstractReferenceNRWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>.Instance; }
            }


            #region Local Managed Properties
            private void SetTemplateName(string value, SetReason reason)
            {
                // The value is normalized before comparing, so an input that normalizes to the
                // current name records no undo entry and raises no update.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_templateName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo change record is created before the field is overwritten, so
                        // the getter it receives still sees the old value.
                        U.Operations.CreateChangeField(this, _templateNameGetter, _templateNameSetter, TemplateNamePropertyDescriptor.PropertyCSharpType);
                        _templateName = value;
                        // The notification follows the assignment so listeners read the new name.
                        // The finally block releases the lock even if a listener throws.
                        OnPropertyUpdate(ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string TemplateName
            {
                get { return _templateName; }
                set
                {
                    SetTemplateName(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            #region Local navigation properties
            /// <summary>
            /// The cast throws InvalidCastException if the parent is not a ReferenceCustomWidget.
            /// </summary>
            public ReferenceCustomWidget Parent { get { return (ReferenceCustomWidget)GetParent(); } }
            #endregion

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives both the parent and this widget, in that order.
                action.Execute(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            public override System.Collections.Generic.IEnumerable<PD> Properties
            {
                get
                {
                    // Built once: the base list plus the TemplateName descriptor, materialized
                    // with ToArray so later reads reuse the same array.
                    if (properties == null) {
                        properties = base.Properties.Concat(
                            TemplateNamePropertyDescriptor)
                            .ToArray();
                    }
                    return properties;
                }
            }

            public override PD GetPropertyByName(string name)
            {
                // TemplateName is matched first; any other name falls through to the base lookup.
                if (name == TemplateNamePropertyDescriptor.Name) { return TemplateNamePropertyDescriptor; }

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base messages are added first, then the TemplateName descriptor applies its
                // mandatory check through the same callback.
                base.ValidateProperties(addMessage);

                TemplateNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// Every listed type maps only to ChildWidgetsCollectionMetadata; TextResources is
            /// never returned here. Because this is an iterator, none of the checks run until the
            /// result is enumerated.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                //AbstractWidget is a base class for all kinds of children, therefore it does not make sense to use it as parameter
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only for types not listed above; in that case the sequence ends with no
                // items after this check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns a collection containing the metadata for all collections that may have children directly of the generic type Type
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                //AbstractWidget is a base class for all kinds of children, therefore it does not make sense to use it as parameter
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IUserVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRWebWidgets.ReferenceCustomWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            
            /// <summary>
            /// The private setter compares by reference, so assigning the same instance records no
            /// undo entry. Otherwise the undo record is taken before the field changes.
            /// </summary>
            public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
            {
                get { return _childWidgets; }
                private set {
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        U.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            #region ChildWidgets
            #endregion

            /// <summary>
            /// After the base merge, ChildWidgets is reordered to match the foreign object's order.
            /// This is skipped when the match skips that property or the local collection is null.
            /// ChildMoved is raised only when MergeOrderWith reports that the order changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The foreign match object is cast to this same type.
                ReferenceCustomPlaceholderWidget foreignObj = (ReferenceCustomPlaceholderWidget)Match.ForeignObject;
                if (!Match.SkipProperty(CI.ChildWidgets) && ChildWidgets != null && SSCollectionsExtensions.MergeOrderWith(ChildWidgets, foreignObj.ChildWidgets)) {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #region ChildCollections
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    //Order is important! Must be the same as the order of the Collections properties in the Metadata object
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CI collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CI.ChildWidgets) {
                    // ChildWidgets accepts only AbstractReferenceTopLevelWidget kinds that also
                    // pass IsAllowedIn for this widget; other collections defer to the base.
                    return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CI collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the backing field directly, so no initialization or undo record is
                // involved. skipUnloadedObjects is only passed to the base.
                if (collectionIndex == CI.ChildWidgets) { return _childWidgets; }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CI collectionIndex, int capacity)
            {
                if (collectionIndex == CI.ChildWidgets) {
                    // Debug assertion. With the feature flag on, the collection must be read-only
                    // or the index must allow system objects; with the flag off, it must be
                    // read-only.
                    DebugExtensions.MustBeTrue(FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects() : _childWidgets.IsReadOnly);
                    // An empty collection is replaced by a fresh sequence sized to the capacity
                    // being loaded.
                    if (Collections.IsEmpty(_childWidgets))
                    {
                        _childWidgets = (this).CreateSSSequence<AbstractReferenceTopLevelWidget>(ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        //we are creating a readonly object, the collection should be empty (see it's creation in the constructor) or the model structure should be coming from the runtime DB
                        DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));

                        ISSSequence<AbstractReferenceTopLevelWidget> originalCollection = _childWidgets;
                        // Existing system children are kept at the front and the new sequence is
                        // sized for both. For example, with 2 existing children and capacity 5 the
                        // sequence gets capacity 7 and starts with those 2.
                        _childWidgets = (this).CreateSSSequence<AbstractReferenceTopLevelWidget>(ChildWidgetsCollectionMetadata, capacity + originalCollection.Count);
                        _childWidgets.AddAll(originalCollection);
                    }
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Answers the question Is the speified collection EMPTY?
            /// </summary>
            /// <param name="collectionIndex">Collection index, MUST be in [SubmitCollectionFirstIndex; SubmitCollectionFirstIndex + SubmitCollectionsCount[</param>
            /// <returns>true if the collection is empty</returns>
            public override bool ChildCollectionIsEmpty(CI collectionIndex)
            {
                // The emptiness check reads the public property; other indexes are answered by the
                // base.
                if (collectionIndex == CI.ChildWidgets) { return Collections.IsEmpty(ChildWidgets); }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Inside the scope-cache wrapper, ChildWidgets is initialized if needed and then the
            /// child is added; isLazyLoading is forwarded to the wrapper. The hooks run after the
            /// wrapper returns: OnAfterChildAdded first, then the ChildCreated update.
            /// </summary>
            void Interfaces.IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    this.ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    DebugExtensions.AndCheckResult(ChildWidgets.Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Interfaces.IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
            {
                // The index is captured before removal because OnAfterChildRemoved needs the
                // child's former position. Unlike the add path, the ChildDeleted update is raised
                // before the after-removal hook.
                int indexInParent = DebugExtensions.AndCheckResult(ChildWidgets.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    ChildWidgets.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void Interfaces.IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, MD originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata, its owner and the tracking flag are forwarded, so
                // listeners can still see which object made the change.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
            {
                // Every child maps to ChildWidgets whatever the argument is; GetChildCollection
                // below does the same.
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractReferenceTopLevelWidget> Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgets;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any AbstractReferenceTopLevelWidgetKind, including subclasses of that kind, maps
                // to ChildWidgets; other kinds are resolved by the base.
                if (kind is AbstractReferenceTopLevelWidgetKind) { return ChildWidgetsCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion
        }

    }
}
