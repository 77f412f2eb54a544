/*
 * Models a placeholder inside a referenced custom widget: it holds a template name and an ordered
 * sequence of top-level child widgets. A template-name change is normalized first, then recorded
 * for undo and announced under the write lock. Children start in an empty sequence and are swapped
 * for an owned sequence when the first child is added or when the collection is loaded. Child adds
 * and removes run inside the owning eSpace's scope-cache wrapper before collection events fire.
 * Serialize and the undo constructor share one field order, and the XML methods persist the name
 * as an attribute and the children as a child collection.
 */
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using System;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceCustomPlaceholderWidget : AbstractReferenceServerWebWidget
            , ICustomPlaceholderWidget
            , BridaNia.Model.UI.IWidgetSignature
            , BridaNia.Model.UI.Web.IContentSignature
            , ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget, Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>
        {
            /// <summary>
            /// Backing field for TemplateName. Values that pass through SetTemplateName are
            /// normalized, but LoadPropertyAttributes and the undo constructor assign this field
            /// directly and skip that step.
            /// </summary>
            private string _templateName;
            /// <summary>
            /// Starts as the empty sequence, which each constructor assigns again.
            /// InitializeCollectionDuringLoad or the add path through Collections.Initialize
            /// replaces it with a sequence owned by this widget.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            /// <summary>
            /// Per-instance cache for the Properties getter. It stays null until the first read and
            /// is never reset afterwards.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptor> properties;
            #region BridaNia.Model.UI.IWidgetSignature
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // Returns an empty enumeration when TextResources is null or its Resources is
                // null, so callers of this interface never receive null.
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the culture enum with ToCultureInfo before forwarding. The
                // IContentSignature member below does the same, so a translation edit behaves the
                // same whichever signature interface the caller holds.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            #region BridaNia.Model.UI.Web.IContentSignature
            System.Collections.Generic.IEnumerable<string> BridaNia.Model.UI.Web.IContentSignature.TextResourcesIds
            {
                get { return GetTextResourcesIds(); }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Web.IContentSignature.TextResources
            {
                get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.IContentSignature.Widgets
            {
                // OfType lazily filters the live child sequence. Children that do not implement
                // IWebWidgetSignature are skipped without error, and children added later show up
                // on the next enumeration.
                get { return ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); }
            }

            void BridaNia.Model.UI.Web.IContentSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.Web.IContentSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            /// <summary>
            /// Reads the parent's ChildPlaceholders through the Parent cast. If there is no parent,
            /// this throws a NullReferenceException; if the parent is not a ReferenceCustomWidget,
            /// it throws an InvalidCastException.
            /// </summary>
            protected override bool ExcludeFromV1Children => Collections.IsSingle(Parent.ChildPlaceholders);

            public sealed override AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind
            {
                // Returns the shared Instance of the generic kind closed over this class's Kind,
                // not a new object per call.
                get { return AbstractReferenceServerWebWidgetKind<ReferenceCustomPlaceholderWidget.Kind>.Instance; }
            }

            #region TemplateName
            private void SetTemplateName(string value, SetReason reason)
            {
                // Normalizes before comparing, so the check below tests the normalized form. An
                // input that normalizes to the current value takes no lock, creates no undo entry
                // and raises no notification.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_templateName != value)
                {
                    // The lock is taken only after a real change is detected, so setting the same
                    // value never contends for it.
                    EnterWriteLock();
                    try
                    {
                        // Runs before the assignment, so any read through _templateNameGetter
                        // during this call still sees the previous value. Swapping this line with
                        // the next would change what the undo record can observe.
                        Undo.Operations.CreateChangeField(this, _templateNameGetter, _templateNameSetter, TemplateNamePropertyDescriptor.PropertyCSharpType);
                        _templateName = value;
                        // Raised after the field is updated and while the lock is still held, so
                        // listeners read the new value.
                        OnPropertyUpdate(TemplateNamePropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the lock even if the undo record or a
                        // property-update handler throws.
                        ExitWriteLock();
                    }
                }
            }

            public string TemplateName
            {
                get { return _templateName; }
                // Every write through the property passes SetReason.PropertyChanged, and so does
                // the property descriptor, whose setter calls this property.
                set { SetTemplateName(value, SetReason.PropertyChanged); }
            }

            public WebWidgets.ReferenceCustomWidget Parent
            {
                // Hard cast of GetParent. A parent of another type throws InvalidCastException; a
                // null parent yields null.
                get { return (WebWidgets.ReferenceCustomWidget)GetParent(); }
            }

            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the action the parent first and this widget second.
                action.Execute(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built on the first read only. For example, if base.Properties yields [A, B],
                    // the cached array is [A, B, TemplateName], and later reads return that same
                    // array.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[]{ TemplateNamePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // String == is ordinal and case-sensitive, so a name such as "templatename" falls
                // through to the base lookup.
                if (name == ReferenceCustomPlaceholderWidget.TemplateNamePropertyDescriptor.Name)
                {
                    return ReferenceCustomPlaceholderWidget.TemplateNamePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Base validation runs first, so its messages come before the mandatory check for
                // TemplateName. Both report through the same addMessage callback.
                ReferenceCustomPlaceholderWidget.TemplateNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // This is an iterator, so none of this code, including the final check, runs until
                // the result is enumerated. Each branch tests exact type equality, so a subclass
                // of a listed class does not match. Every match yields only
                // ChildWidgetsCollectionMetadata and never TextResources.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // Same pattern as the branch above: on an exact match, yield ChildWidgets metadata
                // and stop.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // IIntermediateObject has a branch here but not in the Directly variant. There,
                // this type falls through to the check and yields nothing.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // IObjectWithDefaultValue is also reported here but absent from the Directly
                // variant.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // Reached only when no branch matched and the caller enumerated to the end. In
                // that case the method yields no collections; it only runs this check on the type.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same exact-type dispatch as the method above, except it has no branch for
                // IIntermediateObject or IObjectWithDefaultValue. For those two types, this method
                // yields nothing while the indirect one yields ChildWidgets.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // Reached for every unlisted type, including the two types that only the indirect
                // method lists.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #region ChildWidgets

            public ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget> ChildWidgets
            {
                get { return _childWidgets; }
                // Private setter, so only AddChild reassigns the sequence outside the constructors
                // and load paths, which write the field directly.
                private set
                {
                    // Reference comparison: assigning the same sequence instance records no undo
                    // change. The setter raises no collection event; callers raise their own.
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        // Recorded before the swap, so any read through _childWidgetsGetter during
                        // this call sees the old sequence.
                        Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast runs before the skip check. A foreign match of another type throws
                // InvalidCastException even when the property would be skipped.
                WebWidgets.ReferenceCustomPlaceholderWidget foreignObj = (WebWidgets.ReferenceCustomPlaceholderWidget)Match.ForeignObject;
                // Short-circuit order is skip check, then null check, then reordering. The
                // ChildMoved event fires only when MergeOrderWith returns true.
                if (!ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(foreignObj.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #endregion

            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields TextResources before ChildWidgets, and consumers that walk children
                    // see that order.
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // A child kind is accepted only if it is an
                    // AbstractReferenceTopLevelWidgetKind and also reports IsAllowedIn for this
                    // widget. Every other index goes to the base class.
                    return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Returns the field as is, whether or not skipUnloadedObjects is set.
                    return _childWidgets;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // An assertion that depends on a feature flag. With the flag off, the sequence
                    // must still be read-only when loading starts; with it on, it may instead be a
                    // collection index that can hold system objects.
                    if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _childWidgets.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    
                    // An empty sequence is replaced by a fresh one sized to the requested
                    // capacity.
                    if (_childWidgets.IsEmpty())
                    {
                        _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Any entries already present must all come from the system structure.
                        // They are copied into a new sequence sized for both: for example,
                        // capacity 5 with 2 existing system children gives 7.
                        _childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
                        var tmpChildWidgets_ChildWidgets = _childWidgets;
                        _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + tmpChildWidgets_ChildWidgets.Count);
                        _childWidgets.AddAll(tmpChildWidgets_ChildWidgets);
                    }
                    // Returning here keeps the base class from also initializing the ChildWidgets
                    // index.
                    return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Reads through the property. Because of the load and add paths, ChildWidgets
                    // is normally a non-null sequence, either the empty one or an owned one.
                    return ChildWidgets.IsEmpty();
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            void Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.AddChild(WebWidgets.AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                // The collection is changed inside the eSpace's scope-cache wrapper, and the
                // lazy-loading flag is passed through unchanged.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Reassigns through the private setter, so an undo change is recorded only
                    // when Collections.Initialize returns a different instance.
                    ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    // The result of Add goes through AndCheckResult before the notifications below
                    // run.
                    ChildWidgets.Add(child).AndCheckResult();
                });

                // OnAfterChildAdded runs before the ChildCreated event. RemoveChild uses the
                // opposite order: the event first, then OnAfterChildRemoved.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.RemoveChild(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                // The index is taken before removal so it can be passed to OnAfterChildRemoved.
                // For example, removing the third child reports index 2.
                int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                // Removal always passes isLazyLoading false, unlike AddChild, which forwards the
                // caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    ChildWidgets.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Forwards the child's original metadata and owner, so listeners on this widget
                // can see which nested property changed. The ignoreChangeTracking flag passes
                // through unchanged.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                // The child argument is not consulted: every child maps to the ChildWidgets
                // collection.
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<WebWidgets.AbstractReferenceTopLevelWidget> Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>.GetChildCollection(WebWidgets.AbstractReferenceTopLevelWidget child)
            {
                // Likewise returns the single ChildWidgets sequence for any child.
                return ChildWidgets;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any kind that is an AbstractReferenceTopLevelWidgetKind maps to ChildWidgets;
                // other kinds go to the base.
                if (kind is AbstractReferenceTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region Static structures

            /// <summary>
            /// Static delegates shared by all instances. They give the undo operation in
            /// SetTemplateName read and write access to the private field.
            /// </summary>
            private static readonly System.Func<WebWidgets.ReferenceCustomPlaceholderWidget, string> _templateNameGetter = obj => obj._templateName;
            private static readonly System.Action<WebWidgets.ReferenceCustomPlaceholderWidget, string> _templateNameSetter = (obj, val) => obj._templateName = val;
            /// <summary>
            /// A single shared instance. ShouldSerialize, ShouldSave, GetString and
            /// OnPropertyUpdate all receive this exact object.
            /// </summary>
            public static readonly PropertyMetadata TemplateNamePropertyMetadata = new PropertyMetadata("TemplateName", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// The same kind of accessor pair, used by the ChildWidgets private setter for its undo
            /// record.
            /// </summary>
            private static readonly System.Func<WebWidgets.ReferenceCustomPlaceholderWidget, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly System.Action<WebWidgets.ReferenceCustomPlaceholderWidget, ISSSequence<WebWidgets.AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
            /// <summary>
            /// InnerOnAfterCollectionUpdate matches this instance by reference, so passing a
            /// different CollectionMetadata with the same index would not trigger the
            /// widget-collection hook.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(WebWidgets.AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            #endregion

            #region Property Descriptors
            /// <summary>
            /// The descriptor reads and writes through the public TemplateName property. Edits made
            /// through it are therefore normalized, recorded for undo and notified, unlike direct
            /// field writes.
            /// </summary>
            private static readonly StringPropertyDescriptor<WebWidgets.ReferenceCustomPlaceholderWidget> TemplateNamePropertyDescriptor = new StringPropertyDescriptor<WebWidgets.ReferenceCustomPlaceholderWidget>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TemplateName, "TemplateName", "TemplateName", null, null, false, false, false, false, false, false, false, obj => null, null), o => ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata, obj => obj.TemplateName, (obj, val) => obj.TemplateName = val, false);
            #endregion

            #region Constructors

            /// <summary>
            /// Use this constructor every time the parent was not loaded from the persistent storage.
            /// This constructor might trigger a parent resolution if the parent was not loaded yet.
            /// </summary>
            /// <param name="parent">The parent object of the current object.</param>
            public ReferenceCustomPlaceholderWidget(WebWidgets.ReferenceCustomWidget parent)
                : this((Model.Interfaces.IParent<WebWidgets.ReferenceCustomPlaceholderWidget>)parent)
            {

            }

            public ReferenceCustomPlaceholderWidget(ServiceStudio.Model.Interfaces.IParent<ReferenceCustomPlaceholderWidget> parent) : base(parent.AsAbstractObject)
            {
                // OnAfterInit runs under the write lock after the children field is set to the
                // empty sequence.
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Use this constructor whenever the parent may not be initialized yet.
            /// </summary>
            /// <param name="key">Object key</param>
            private ReferenceCustomPlaceholderWidget(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                // This constructor does not call OnAfterInit and takes no lock; it only sets the
                // key and the empty children sequence.
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
            }

            /// <summary>
            /// Undo constructor: this constructor is used by the undo framework.
            /// </summary>
            /// <param name="reader">The deserializer of the undo framework.</param>
            public ReferenceCustomPlaceholderWidget(Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                // Reads the template name and then the children, the same order in which Serialize
                // writes them.
                reader.Read(out _templateName);
                reader.Read(out _childWidgets);
                // A null children value from the undo stream is replaced with the empty sequence,
                // so later code can rely on a non-null sequence.
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<WebWidgets.AbstractReferenceTopLevelWidget>();
                }
            }
            #endregion Constructors

            #region Serialization
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Writes the name and then the children, matching the read order of the undo
                // constructor. Each write is skipped when ShouldSerialize returns false.
                if (writer.ShouldSerialize(ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata))
                {
                    writer.Write(_templateName);
                }
                if (writer.ShouldSerialize(ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
            }

            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // Assigns the field directly, so loading bypasses normalization, the write lock,
                // undo records and property notifications.
                _templateName = loader.GetString(ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata);
            }

            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The attribute is written only when ShouldSave approves it for this object and
                // metadata.
                if (saver.ShouldSave(this, ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata))
                {
                    saver.AddAttribute(ReferenceCustomPlaceholderWidget.TemplateNamePropertyMetadata, _templateName);
                }
            }

            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata))
                {
                    // Loads children by collection index, and only when ShouldLoad accepts the
                    // ChildWidgets metadata.
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                }
            }

            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata))
                {
                    // Passes the current count along with the sequence itself.
                    saver.SaveChildren(this, ReferenceCustomPlaceholderWidget.ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }
            #endregion Serialization

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast makes the compiler pick the visitor's ICustomPlaceholderWidget overload
                // instead of an overload for the concrete class. The enter and exit hooks below
                // use the same cast.
                visitor.Visit((ICustomPlaceholderWidget)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ICustomPlaceholderWidget)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ICustomPlaceholderWidget)this);
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // The base handling runs first for every collection, including TextResources.
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Reference check against the static metadata: only ChildWidgets updates reach
                // OnWidgetCollectionUpdated, and the update reason passes through.
                if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

        }
    }
}
