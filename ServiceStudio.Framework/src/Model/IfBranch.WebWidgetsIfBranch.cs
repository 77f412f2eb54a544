/*
 * Represents one branch (True or False) of an If web widget, holding an ordered sequence of
 * top-level child widgets. The explicit interface members wrap that sequence, the metadata and the
 * text resources for the BridaNia model and plugin APIs. The two static type sets answer which
 * collections may hold objects of a given type, either at any depth or directly. The private
 * ChildWidgets setter records an undo step before replacing the field. During load,
 * InitializeCollectionDuringLoad swaps the initial read-only sequence for a real one and keeps any
 * system widgets it already held.
 */
#pragma warning disable CS0108, CS0162, CS0169, CS0219, CS0649, CS1591, IDE1006

namespace ServiceStudio.Model
{
    using C5;
    using GoldParser;
    using BridaNia.Model.Implementation;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static BridaNia.Model.Enumerations.CultureExtensions;

    public static partial class WebWidgets
    {
        public sealed partial class IfBranch : AbstractServerWebWidget,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.UI.Web.Widgets.IIfBranchWidget,
            BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature,
            ServiceStudio.Model.Interfaces.IIfBranchWidget,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch,
            ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
            ServiceStudio.PluginAPI.Model.UI.IIfBranch,
            ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
            /// <summary>
            /// Cached helper built on first GridLayout read; null means not built yet or cleared by
            /// InvalidateGridLayout.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Starts as the shared empty sequence, which InitializeCollectionDuringLoad expects to
            /// be read-only before replacing it with an owned, writable one.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Types that may occur anywhere below ChildWidgets, including nested items such as
            /// Argument or CustomEventHandler that sit inside child widgets rather than in the
            /// collection itself. Lookups use HashSet.Contains, so only these exact types match,
            /// not their subtypes.
            /// </summary>
            private static readonly System.Collections.Generic.HashSet<System.Type> TypesInChildWidgets = new System.Collections.Generic.HashSet<System.Type>
            {
                typeof(AbstractWidget),
                typeof(Argument),
                typeof(CustomEventHandler),
                typeof(CustomProperty),
                typeof(ExtendedProperty),
                typeof(Interfaces.IAjaxRefreshTarget),
                typeof(Interfaces.ICompositeWidget),
                typeof(Interfaces.ICustomEventsConsumer),
                typeof(Interfaces.ICustomObject),
                typeof(Interfaces.IHtmlElementWidget),
                typeof(Interfaces.IIfWidget),
                typeof(Interfaces.IInlineExpressionWidget),
                typeof(Interfaces.IInputParametersConsumer),
                typeof(Interfaces.IIntermediateObjectWithCommands),
                typeof(Interfaces.IObjectThatMayContainJavaScript),
                typeof(Interfaces.IObjectWithCalculatedName),
                typeof(Interfaces.IObjectWithChangeTracking),
                typeof(Interfaces.IObjectWithDestinationProperty),
                typeof(Interfaces.IObjectWithMetadata),
                typeof(Interfaces.IObjectWithPropertiesReferedByName),
                typeof(Interfaces.IObjectWithTypeConversions),
                typeof(Interfaces.IObjectWithTypeProperty),
                typeof(Interfaces.IObjectWithWritableName),
                typeof(Interfaces.IPlaceholderWidget),
                typeof(Interfaces.IRecordCompositeWidget),
                typeof(Interfaces.IRecordListCompositeWidget),
                typeof(Interfaces.IReferableWidget),
                typeof(Interfaces.IReferedByName),
                typeof(Interfaces.IReferenceableElement),
                typeof(Interfaces.IReferenceParametersConsumer),
                typeof(Interfaces.IServerPlaceholderWidget),
                typeof(Interfaces.IServerWebBlockInstanceWidget),
                typeof(Interfaces.IValidationWidget),
                typeof(Interfaces.IWatchable),
                typeof(Interfaces.IWebBlockInstanceWidget),
                typeof(Interfaces.IWidget),
                typeof(Interfaces.IWidgetWithVariables),
                typeof(ReferenceParameterArgument),
                typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent),
                typeof(WebWidgetEvents.OnNotify),
                typeof(Interfaces.WebWidgetInterfaces.IAbstractTable),
                typeof(AbstractSingleRecordTable),
                typeof(AbstractSubmitWidget),
                typeof(AbstractWebBlockInstance),
                typeof(Button),
                typeof(ComboBox),
                typeof(Container),
                typeof(CustomWidget),
                typeof(EditRecord),
                typeof(Image),
                typeof(InlineExpression),
                typeof(Input),
                typeof(InputFilename),
                typeof(Link),
                typeof(ListBox),
                typeof(ListRecords),
                typeof(Placeholder),
                typeof(ShowRecord),
                typeof(TableRecords),
                typeof(WebBlockInstance),
            };

            /// <summary>
            /// Types that may sit directly in ChildWidgets; every entry here is also in
            /// TypesInChildWidgets, while nested-only types such as Argument and
            /// ReferenceParameterArgument are left out.
            /// </summary>
            private static readonly System.Collections.Generic.HashSet<System.Type> TypesDirectlyInChildWidgets = new System.Collections.Generic.HashSet<System.Type>
            {
                typeof(AbstractWidget),
                typeof(Interfaces.IAjaxRefreshTarget),
                typeof(Interfaces.ICompositeWidget),
                typeof(Interfaces.ICustomEventsConsumer),
                typeof(Interfaces.ICustomObject),
                typeof(Interfaces.IHtmlElementWidget),
                typeof(Interfaces.IIfWidget),
                typeof(Interfaces.IInlineExpressionWidget),
                typeof(Interfaces.IInputParametersConsumer),
                typeof(Interfaces.IObjectThatMayContainJavaScript),
                typeof(Interfaces.IObjectWithCalculatedName),
                typeof(Interfaces.IObjectWithChangeTracking),
                typeof(Interfaces.IObjectWithMetadata),
                typeof(Interfaces.IObjectWithPropertiesReferedByName),
                typeof(Interfaces.IObjectWithTypeProperty),
                typeof(Interfaces.IObjectWithWritableName),
                typeof(Interfaces.IPlaceholderWidget),
                typeof(Interfaces.IRecordCompositeWidget),
                typeof(Interfaces.IRecordListCompositeWidget),
                typeof(Interfaces.IReferableWidget),
                typeof(Interfaces.IReferedByName),
                typeof(Interfaces.IReferenceableElement),
                typeof(Interfaces.IReferenceParametersConsumer),
                typeof(Interfaces.IServerPlaceholderWidget),
                typeof(Interfaces.IServerWebBlockInstanceWidget),
                typeof(Interfaces.IValidationWidget),
                typeof(Interfaces.IWatchable),
                typeof(Interfaces.IWebBlockInstanceWidget),
                typeof(Interfaces.IWidget),
                typeof(Interfaces.IWidgetWithVariables),
                typeof(Interfaces.WebWidgetInterfaces.IAbstractTable),
                typeof(AbstractSingleRecordTable),
                typeof(AbstractSubmitWidget),
                typeof(AbstractWebBlockInstance),
                typeof(Button),
                typeof(ComboBox),
                typeof(Container),
                typeof(CustomWidget),
                typeof(EditRecord),
                typeof(Image),
                typeof(InlineExpression),
                typeof(Input),
                typeof(InputFilename),
                typeof(Link),
                typeof(ListBox),
                typeof(ListRecords),
                typeof(Placeholder),
                typeof(ShowRecord),
                typeof(TableRecords),
                typeof(WebBlockInstance),
            };

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // Hands the wrapper a delegate that reads Metadata, not the collection itself,
                // plus an identity conversion from AbstractMetadata to IMetadata.
                get { return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created with this widget as owner and a default ObjectKey,
                // so the caller gives only the name and managedBy value.
                return API.ModelFactory.Create<T>(this, default(global::BridaNia.ObjectKeys.ObjectKey), name, managedBy);
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                // Yields an empty sequence, never null, when this widget has no TextResources
                // object.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.IWebWidget> BridaNia.Model.UI.Web.Widgets.IIfBranchWidget.Widgets
            {
                // Same wrapping pattern as Metadata, exposing ChildWidgets as IWebWidget items.
                get { return new API.SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.IWebWidget, AbstractTopLevelWidget>(() => ChildWidgets, c => c); }
            }

            T BridaNia.Model.UI.Web.Widgets.IIfBranchWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                // The caller's key is converted with ToObjectKey, and no extra constructor
                // arguments are passed to the factory.
                return API.ModelFactory.Create<T>(this, ToObjectKey(key), name, System.Array.Empty<object>());
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature.Widgets
            {
                // OfType skips any child widget that does not implement IWebWidgetSignature, so
                // this may list fewer items than ChildWidgets.
                get { return ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the BridaNia culture enum to a CultureInfo before delegating to the
                // widget's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public sealed override AbstractServerWebWidgetKind AbstractServerWebWidgetKind
            {
                get { return ServiceStudio.Model.AbstractServerWebWidgetKind<Kind>.Instance; }
            }

            public sealed override string DisplayName
            {
                // Shows "True" when Branch is set and "False" otherwise, so both branches of one
                // If are told apart by this flag alone.
                get { return Branch ? "True" : "False"; }
            }

            public If Parent
            {
                // A null parent yields null; a parent that is not an If throws
                // InvalidCastException.
                get { return (If)GetParent(); }
            }

            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the parent If together with this branch, so the action runs with the
                // branch in its parent's context.
                action.Execute<IfBranch>(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // Built lazily on first read and reused until InvalidateGridLayout clears it.
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }

                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // Only drops the cache; the next GridLayout read builds a fresh helper.
                gridLayout = null;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // IIntermediateObject is checked before the set lookup: such objects may be in the
                // metadata collection or nested somewhere inside child widgets, so both
                // collections are reported.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (TypesInChildWidgets.Contains(typeof(Type)))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only when neither case matched; nothing is yielded for the type, and the
                // type is passed to this check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Unlike the recursive version, only the metadata collection is reported here,
                // because ChildWidgets is not listed for IIntermediateObject when only direct
                // children count.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                if (TypesDirectlyInChildWidgets.Contains(typeof(Type)))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                get { return _childWidgets; }
                private set
                {
                    // Reference comparison: assigning the same instance records no undo step. The
                    // undo change is created before the field is overwritten, so it is recorded
                    // while the old sequence is still in place.
                    if (!ReferenceEquals(_childWidgets, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<IfBranch, ISSSequence<AbstractTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The matched foreign object is cast to IfBranch; a match with another type would
                // throw here.
                var foreignBranch = (IfBranch)Match.ForeignObject;
                // Reorders only when merging does not skip ChildWidgets, the local sequence exists
                // and MergeOrderWith returns true. Listeners then get a single ChildMoved update
                // for the whole collection.
                if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ChildWidgets)
                    && ChildWidgets != null
                    && SSCollectionsExtensions.MergeOrderWith<AbstractTopLevelWidget>(ChildWidgets, foreignBranch.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Child collections are listed as text resources, then child widgets, then
                    // metadata.
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // ChildWidgets takes only top-level widget kinds that also report this branch
                    // as an allowed container; other collections fall to the base rules.
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // Returns the field directly, whatever skipUnloadedObjects is.
                    return _childWidgets;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ChildWidgets)
                {
                    // With this feature on, the sequence may already be writable if the collection
                    // can contain system objects; otherwise it must still be the read-only initial
                    // sequence.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                    }

                    // Nothing preloaded: allocate a sequence sized for the incoming items and
                    // stop.
                    if (Collections.IsEmpty<AbstractTopLevelWidget>(_childWidgets))
                    {
                        _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        return;
                    }

                    // A non-empty sequence at this point may only hold system-structure widgets.
                    // They are copied into the new sequence first, so loaded widgets follow them.
                    // For example, 2 system widgets and capacity 5 give a sequence sized 7 with
                    // the system widgets at positions 0 and 1.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(System.Linq.Enumerable.All(_childWidgets, x => x.FromSystemStructure));
                    var systemWidgets = _childWidgets;
                    _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + systemWidgets.Count);
                    _childWidgets.AddAll(systemWidgets);
                    return;
                }

                // Any other collection index is set up by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }
    }
}
