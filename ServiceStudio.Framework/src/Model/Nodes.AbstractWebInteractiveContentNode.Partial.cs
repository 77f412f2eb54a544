/*
 * Gives a model node four kinds of children: an ordered sequence of input parameters, a single
 * JavaScript child, a single preparation flow and an unordered collection of screen actions. Every
 * constructor starts both list-backed collections as empty placeholders. They are replaced by real
 * collections either on the first add or while loading. Each child kind goes through the same
 * paths: a kind check, a lookup by CollectionIndex, an IParent add/remove/update hook that changes
 * state inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raises OnCollectionUpdate,
 * binary undo serialization with a matching deserializing constructor, and XML load and save. When
 * input parameters are reordered, by a merge or a move, expressions referring to this node are
 * rebound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        [ObjectContext(ObjectContextKind.WebRuntime)]
        public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode,
                IInputParametersProvider, IReferedByName, IParent<JavaScript>, IParent<SerializableInputParameter>, IParent<WebPreparation>, IParent<WebScreenAction>
        {
            /// <summary>
            /// Gives the screen or block a new (empty) preparation flow.
            /// </summary>
            public WebPreparation CreatePreparation() => new WebPreparation(this);

            /// <summary>
            /// Property descriptor list built on the first read of SpecificPropertyCollection and
            /// then shared by every instance of every subclass, since the field is static.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// After the base merge step, reorders the local input parameters to follow the matched
            /// foreign object's order. A ChildMoved update is raised only when MergeOrderWith
            /// reports a change, and InnerOnAfterCollectionUpdate turns that update into expression
            /// rebinding.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The cast assumes the merge matched this node with an object of the same abstract
                // type; any other type makes the cast throw.
                AbstractWebInteractiveContentNode foreignObj = (AbstractWebInteractiveContentNode)Match.ForeignObject;

                // Skipped when the merge marks the InputParameters collection as one to skip.
                // Screen actions are not reconciled here.
                if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null)
                    if (InputParameters.MergeOrderWith(foreignObj.InputParameters))
                    {
                        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                    }
            }
            /// <summary>
            /// Each owned collection accepts exactly one kind, and only when that kind's own
            /// IsAllowedIn check admits this node. For example, the JavaScript kind offered for
            /// CollectionIndex.InputParameters returns false. Indexes not owned here are decided by
            /// the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return childKind == SerializableInputParameter.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.AbstractWebInteractiveContentNodeClientScript:
                        return childKind == JavaScript.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Preparation:
                        return childKind == WebPreparation.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.ScreenActions:
                        return childKind == WebScreenAction.Kind.Instance && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// List-backed collections are returned as they are. The single-valued JavaScript and
            /// Preparation children are wrapped with ToSSSequence so that callers can handle every
            /// index as a collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return _inputParameters;
                    case CollectionIndex.AbstractWebInteractiveContentNodeClientScript:
                        return _javaScript.ToSSSequence();
                    case CollectionIndex.Preparation:
                        return _preparation.ToSSSequence();
                    case CollectionIndex.ScreenActions:
                        return _screenActions;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// Runs before children are loaded into a collection, with the expected child count as
            /// capacity. Only InputParameters and ScreenActions are handled here; the single-valued
            /// children go to the default branch.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
                {
                    switch (collectionIndex)
                    {
                        case CollectionIndex.InputParameters:
                        {
                            // Without the feature flag, the field must still be the read-only
                            // placeholder set by the constructor. With it, a writable collection
                            // is also accepted when the index may hold system objects.
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                            }
                            else
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                            }
                            // Nothing is loaded yet, so a fresh sequence sized exactly to the
                            // incoming count replaces the placeholder.
                            if (_inputParameters.IsEmpty())
                            {
                                _inputParameters = ServiceStudio.Model.Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                            }
                            else
                            {
                                // Children that are already present must all come from the system
                                // structure. They are copied into a new sequence with room for
                                // them plus the incoming children, so loaded children follow them.
                                // For example, 2 system parameters with capacity 5 give a sequence
                                // of capacity 7 that starts with those 2.
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                                var loadedChildren = _inputParameters;
                                _inputParameters = ServiceStudio.Model.Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + loadedChildren.Count);
                                _inputParameters.AddAll(loadedChildren);
                            }
                            break;
                        }
                        // Same rules as for input parameters, but the replacement is an unordered
                        // collection built with CreateSSCollection rather than a sequence.
                        case CollectionIndex.ScreenActions:
                        {
                            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.IsReadOnly);
                            }
                            else
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                            }
                            if (_screenActions.IsEmpty())
                            {
                                _screenActions = ServiceStudio.Model.Collections.CreateSSCollection<WebScreenAction>(this, ScreenActionsCollectionMetadata, capacity);
                            }
                            else
                            {
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_screenActions.All(x => x.FromSystemStructure));
                                var loadedChildren = _screenActions;
                                _screenActions = ServiceStudio.Model.Collections.CreateSSCollection<WebScreenAction>(this, ScreenActionsCollectionMetadata, capacity + loadedChildren.Count);
                                _screenActions.AddAll(loadedChildren);
                            }
                            break;
                        }

                        default:
                            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                            break;
                    }
                }

                /// <summary>
                /// List-backed collections are empty when they hold no items; the JavaScript and
                /// Preparation children are empty when their slot is null.
                /// </summary>
                public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
                {
                    switch (collectionIndex)
                    {
                        case CollectionIndex.InputParameters:
                            return InputParameters.IsEmpty();
                        case CollectionIndex.AbstractWebInteractiveContentNodeClientScript:
                            return JavaScript == null;
                        case CollectionIndex.Preparation:
                            return Preparation == null;
                        case CollectionIndex.ScreenActions:
                            return ScreenActions.IsEmpty();
                        default:
                            return base.ChildCollectionIsEmpty(collectionIndex);
                    }
                }
            

                #region ScreenFlow

                #region InputParameters (SerializableInputParameter)

                /// <summary>
                /// The result of Initialize is assigned back before Add, so the collection that
                /// Initialize returns for this owner and metadata is the one that receives the
                /// child. That collection can differ from the constructor's placeholder. The
                /// mutation runs inside the scope-cache wrapper; the after-added hook and then the
                /// ChildCreated update run outside it.
                /// </summary>
                void IParent<SerializableInputParameter>.AddChild(SerializableInputParameter child, bool isLazyLoading)
                {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                    {
                        InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                        // AndCheckResult asserts that the add succeeded instead of ignoring a
                        // false result.
                        InputParameters.Add(child).AndCheckResult();
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
                }

                /// <summary>
                /// The index is taken before the removal because OnAfterChildRemoved needs the
                /// position the child had. For example, removing the third parameter passes 2.
                /// Notifications come in the reverse order of AddChild: the collection update
                /// first, then the after-removed hook.
                /// </summary>
                void IParent<SerializableInputParameter>.RemoveChild(SerializableInputParameter child)
                {
                    var indexInParent = InputParameters.IndexOf(child).AndCheckResult();

                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
                    {
                        InputParameters.RemoveAt(indexInParent);
                    });
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }

                /// <summary>
                /// A change inside a parameter is raised as a ChildUpdated update on the parameters
                /// collection. The original metadata and owner are passed on, so listeners can tell
                /// which property actually changed.
                /// </summary>
                void IParent<SerializableInputParameter>.OnChildUpdate(SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                CollectionMetadata IParent<SerializableInputParameter>.GetChildCollectionMetadata(SerializableInputParameter child)
                {
                    return InputParametersCollectionMetadata;
                }

                ISSCollection<SerializableInputParameter> IParent<SerializableInputParameter>.GetChildCollection(SerializableInputParameter child)
                {
                    return InputParameters;
                }
                #endregion

                #region JavaScript
                /// <summary>
                /// The JavaScript slot holds at most one child. MustNotBeSet asserts that it is
                /// empty before assigning.
                /// </summary>
                void IParent<JavaScript>.AddChild(ServiceStudio.Model.JavaScript child, bool isLazyLoading)
                {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(JavaScript);
                        JavaScript = child;
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildCreated);
                }

                void IParent<JavaScript>.RemoveChild(ServiceStudio.Model.JavaScript child)
                {
                    // A single-valued slot has no position, so -1 is reported as the removed
                    // child's index.
                    const int indexInParent = -1;
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
                    {
                        // Asserts that a JavaScript child is present before the slot is cleared.
                        DebugExtensions.MustBeSet(JavaScript);
                        JavaScript = null;
                    });
                    OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }

                void IParent<JavaScript>.OnChildUpdate(ServiceStudio.Model.JavaScript child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    OnCollectionUpdate(JavaScriptCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                CollectionMetadata IParent<JavaScript>.GetChildCollectionMetadata(ServiceStudio.Model.JavaScript child)
                {
                    return JavaScriptCollectionMetadata;
                }

                ISSCollection<JavaScript> IParent<JavaScript>.GetChildCollection(ServiceStudio.Model.JavaScript child)
                {
                    // Wraps the single child so it can be handled as a collection.
                    return JavaScript.ToSSSequence();
                }
                #endregion

                #region Preparation
                void IParent<WebPreparation>.AddChild(ServiceStudio.Model.Flows.WebPreparation child, bool isLazyLoading)
                {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                    {
                        // Like the JavaScript slot, the preparation slot holds at most one flow
                        // and must be empty before assigning.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Preparation);
                        Preparation = child;
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated);
                }

                void IParent<WebPreparation>.RemoveChild(ServiceStudio.Model.Flows.WebPreparation child)
                {
                    // Like the JavaScript slot, the preparation slot has no position to report, so
                    // the index is -1.
                    const int indexInParent = -1;
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
                    {
                        DebugExtensions.MustBeSet(Preparation);
                        Preparation = null;
                    });
                    OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }

                void IParent<WebPreparation>.OnChildUpdate(ServiceStudio.Model.Flows.WebPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                CollectionMetadata IParent<WebPreparation>.GetChildCollectionMetadata(ServiceStudio.Model.Flows.WebPreparation child)
                {
                    return PreparationCollectionMetadata;
                }

                ISSCollection<WebPreparation> IParent<WebPreparation>.GetChildCollection(ServiceStudio.Model.Flows.WebPreparation child)
                {
                    return Preparation.ToSSSequence();
                }
                #endregion

                #region ScreenActions
                void IParent<WebScreenAction>.AddChild(ServiceStudio.Model.Flows.WebScreenAction child, bool isLazyLoading)
                {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                    {
                        // Same Initialize-then-Add pattern as for input parameters, applied to the
                        // unordered screen action collection.
                        ScreenActions = ScreenActions.Initialize(this, ScreenActionsCollectionMetadata);
                        ScreenActions.Add(child).AndCheckResult();
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildCreated);
                }

                void IParent<WebScreenAction>.RemoveChild(ServiceStudio.Model.Flows.WebScreenAction child)
                {
                    // Screen actions are unordered, so the child is removed by value and no
                    // meaningful index exists; -1 is reported, as for the single-valued slots.
                    const int indexInParent = -1;
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
                    {
                        // AndCheckResult asserts that the action was actually found and removed.
                        ScreenActions.Remove(child).AndCheckResult();
                    });
                    OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }

                void IParent<WebScreenAction>.OnChildUpdate(ServiceStudio.Model.Flows.WebScreenAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    OnCollectionUpdate(ScreenActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                CollectionMetadata IParent<WebScreenAction>.GetChildCollectionMetadata(ServiceStudio.Model.Flows.WebScreenAction child)
                {
                    return ScreenActionsCollectionMetadata;
                }

                ISSCollection<WebScreenAction> IParent<WebScreenAction>.GetChildCollection(ServiceStudio.Model.Flows.WebScreenAction child)
                {
                    return ScreenActions;
                }
                #endregion
                #endregion
            

            #region Members
            #region InputParameters (SerializableInputParameter)
                /// <summary>
                /// Static accessor delegates that read and replace the private input parameter
                /// field without going through the property.
                /// </summary>
                static readonly Func<AbstractWebInteractiveContentNode, ISSSequence<SerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
                static readonly Action<AbstractWebInteractiveContentNode, ISSSequence<SerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;

                /// <summary>
                /// Ordered, not a set, and marked as possibly holding system objects. That marking
                /// relates to the MayContainSystemObjects check in InitializeCollectionDuringLoad,
                /// which can accept already-present system children.
                /// </summary>
                public static readonly CollectionMetadata InputParametersCollectionMetadata =
                    new CollectionMetadata( CollectionIndex.InputParameters, "InputParameters",
                        false, // HasDynamicOrder
                        false, // HasHiddenItems
                        true, // IsOrdered
                        false, // IsSet
                        true, // DefaultWriteUsageAllowed
                        true, // MayContainSystemObject
                        false, // HasReferenceChildren
                        null, //skipMergeCollectionsEnabled
                        "All", // showInModelTreeFilter
                        false, // showInModelTree
                        typeof (SerializableInputParameter.Kind), // defaultKindType
                        false, false, false, true, false, true, false, false, false, false);
                #endregion
                #region JavaScript
                    /// <summary>
                    /// Static accessor delegates for the single JavaScript slot.
                    /// </summary>
                    static readonly Func<AbstractWebInteractiveContentNode, JavaScript> _javaScriptGetter = obj => obj._javaScript;
                    static readonly Action<AbstractWebInteractiveContentNode, JavaScript> _javaScriptSetter = (obj, val) => obj._javaScript = val;

                    /// <summary>
                    /// Marked as a set with default write usage off, and filtered under "Interface"
                    /// in the model tree.
                    /// </summary>
                    public static readonly CollectionMetadata JavaScriptCollectionMetadata =
                            new CollectionMetadata( CollectionIndex.AbstractWebInteractiveContentNodeClientScript, "JavaScript",
                            false, // HasDynamicOrder
                            false, // HasHiddenItems
                            true, // IsOrdered
                            true, // IsSet
                            false, // DefaultWriteUsageAllowed
                            true, // MayContainSystemObject
                            false, // HasReferenceChildren
                            null, //skipMergeCollectionsEnabled
                            "Interface", // showInModelTreeFilter
                            false, // showInModelTree
                            typeof (ServiceStudio.Model.JavaScript.Kind), // defaultKindType
                            false, false, false, false, false, false, false, false, false, false);
                #endregion
                #region Preparation
                    /// <summary>
                    /// Static accessor delegates for the single preparation slot.
                    /// </summary>
                    static readonly Func<AbstractWebInteractiveContentNode, WebPreparation> _preparationGetter = obj => obj._preparation;
                    static readonly Action<AbstractWebInteractiveContentNode, WebPreparation> _preparationSetter = (obj, val) => obj._preparation = val;

                    /// <summary>
                    /// Like the JavaScript entry, this is a set, but default write usage is allowed
                    /// and the tree filter is "All".
                    /// </summary>
                    public static readonly CollectionMetadata PreparationCollectionMetadata =
                            new CollectionMetadata( CollectionIndex.Preparation, "Preparation",
                            false, // HasDynamicOrder
                            false, // HasHiddenItems
                            true, // IsOrdered
                            true, // IsSet
                            true, // DefaultWriteUsageAllowed
                            true, // MayContainSystemObject
                            false, // HasReferenceChildren
                            null, //skipMergeCollectionsEnabled
                            "All", // showInModelTreeFilter
                            false, // showInModelTree
                            typeof (ServiceStudio.Model.Flows.WebPreparation.Kind), // defaultKindType
                            false, false, false, false, true, false, false, false, false, false);
                #endregion
                #region ScreenActions
                    /// <summary>
                    /// Static accessor delegates for the screen action collection.
                    /// </summary>
                    static readonly Func<AbstractWebInteractiveContentNode, ISSCollection<WebScreenAction>> _screenActionsGetter = obj => obj._screenActions;
                    static readonly Action<AbstractWebInteractiveContentNode, ISSCollection<WebScreenAction>> _screenActionsSetter = (obj, val) => obj._screenActions = val;

                    /// <summary>
                    /// Positional arguments in the same order as the labelled ones above: dynamic
                    /// order on, IsOrdered off, not a set, write usage allowed, may contain system
                    /// objects. Because the collection is unordered, SaveChildren sorts actions by
                    /// key.
                    /// </summary>
                    public static readonly CollectionMetadata ScreenActionsCollectionMetadata =
                        new CollectionMetadata(CollectionIndex.ScreenActions, "ScreenActions", true, false, false, false, true, true, false, null, "All", false, typeof(WebScreenAction.Kind), false, false, false, false, true, false, false, false, false, false);
                #endregion
                #endregion


            /// <summary>
            /// Compares against each kind's singleton Instance by reference. Any other kind object
            /// falls through to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == SerializableInputParameter.Kind.Instance)
                    return InputParametersCollectionMetadata;

                if (kind == ServiceStudio.Model.JavaScript.Kind.Instance)
                    return JavaScriptCollectionMetadata;

                if (kind == WebPreparation.Kind.Instance)
                    return PreparationCollectionMetadata;

                if (kind == WebScreenAction.Kind.Instance)
                    return ScreenActionsCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

			/// <summary>
			/// Typed parent overloads cast their parent to IParent&lt;AbstractNode&gt; and all
			/// funnel into the main creation constructor below.
			/// </summary>
			protected AbstractWebInteractiveContentNode(AbstractEntity parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }
            protected AbstractWebInteractiveContentNode(AbstractFlow parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }
            protected AbstractWebInteractiveContentNode(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this((IParent<AbstractNode>)parent, name)
            {
            }
            protected AbstractWebInteractiveContentNode(IParent<AbstractNode> parent, string name)
                : base (parent, name)
            {
                // Placeholders keep InputParameters and ScreenActions non-null from construction
                // onward. AddChild and InitializeCollectionDuringLoad later replace them.
                _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                _screenActions = Collections.EmptyCollection<WebScreenAction>();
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
            /// A JavaScript child is created only for runtimes that support a web browser. The new
            /// object is not stored here, so its parent argument is what ties it to this node.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                if (OwnerESpace.RuntimeKind.SupportsWebBrowser())
                {
                    new JavaScript(this);
                }
            }
			/// <summary>
			/// Key-only construction sets just the empty placeholders; no JavaScript or preparation
			/// child is created.
			/// </summary>
			protected AbstractWebInteractiveContentNode(ObjectKey key)
                : base(key)
            {
                _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                _screenActions = Collections.EmptyCollection<WebScreenAction>();
            }
            protected internal AbstractWebInteractiveContentNode(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                _screenActions = Collections.EmptyCollection<WebScreenAction>();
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
            /// Restores state from an undo stream. Placeholders are set first, and then fields are
            /// read in the same order Serialize writes them: input parameters, JavaScript,
            /// preparation, screen actions.
            /// </summary>
            protected AbstractWebInteractiveContentNode(IUndoDeserializer reader)
                : base(reader)
            {
                _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                _screenActions = Collections.EmptyCollection<WebScreenAction>();
                reader.Read(out _inputParameters);
                // A null sequence from the stream is turned back into the placeholder, so the
                // non-null rule still holds after undo.
                if (_inputParameters == null)
                {
                    _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
                }
                // The JavaScript and preparation slots may legitimately stay null after reading.
                reader.Read(out _javaScript);
                reader.Read(out _preparation);
                reader.Read(out _screenActions);
                if (_screenActions == null) 
                {
                    _screenActions = Collections.EmptyCollection<WebScreenAction>();
                }
            }
            /// <summary>
            /// Writes the four children after the base data, each only if the writer selects its
            /// metadata. The order must stay the same as in the deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(InputParameters);
                }
                if (writer.ShouldSerialize(JavaScriptCollectionMetadata))
                {
                    writer.Write(JavaScript);
                }
                if (writer.ShouldSerialize(PreparationCollectionMetadata))
                {
                    writer.Write(Preparation);
                }
                if (writer.ShouldSerialize(ScreenActionsCollectionMetadata))
                {
                    writer.Write(ScreenActions);
                }
            }


            /// <summary>
            /// After the base children, each collection is loaded by its CollectionIndex, but only
            /// when the loader selects its metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
                }
if (loader.ShouldLoad(JavaScriptCollectionMetadata))
                {
                loader.LoadChildren(this, CollectionIndex.AbstractWebInteractiveContentNodeClientScript);
                }
if (loader.ShouldLoad(PreparationCollectionMetadata))
                {
                loader.LoadChildren(this, CollectionIndex.Preparation);
                }
if (loader.ShouldLoad(ScreenActionsCollectionMetadata))
                {
                loader.LoadChildren(this, CollectionIndex.ScreenActions);
                }
            }

            /// <summary>
            /// Saves each child collection after the base children when the saver selects it.
            /// Single-valued slots use SaveChild; lists pass their items and count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                { 
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
if (saver.ShouldSave(this, JavaScriptCollectionMetadata))
                {
                    saver.SaveChild(this, JavaScriptCollectionMetadata, JavaScript);
                }
if (saver.ShouldSave(this, PreparationCollectionMetadata))
                {
                    saver.SaveChild(this, PreparationCollectionMetadata, Preparation);
                }
if (saver.ShouldSave(this, ScreenActionsCollectionMetadata))
                {
                    // Screen actions have no stored order, so they are sorted by key to give the
                    // same output for the same set of actions.
                    saver.SaveChildren(this, ScreenActionsCollectionMetadata, ScreenActions.OrderBy(o => o.Key), ScreenActions.Count);
                }
            }



            /// <summary>
            /// Exposes the input parameters through the generic parameters interface as
            /// IInputParameter.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters => InputParameters.Cast<IInputParameter>();
            
            /// <summary>
            /// New parameters are allowed only on a writable node whose input parameter kind may be
            /// imported here. The lambda answers every tag lookup with null.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter => !IsReadOnly && AbstractObjectKind.AllowImportOf(this, SerializableInputParameter.Kind.Instance, tagName => null);

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => SerializableInputParameter.Kind.Instance;

            /// <summary>
            /// Refuses with InvalidOperationException when MayAddNewParameter is false. Otherwise
            /// it creates the parameter with this node as parent.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                // The type is assigned through an "as" cast, so a type that is not an
                // AbstractSerializableType leaves Type null instead of throwing.
                return new SerializableInputParameter(this, name) { Type = type as AbstractSerializableType };
            }


            /// <summary>
            /// A ChildMoved update on the input parameters comes from MergeSequencesOrder or
            /// another reorder. Every ParsedExpression that refers to this node then has Rebind
            /// called with null.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                }
            }


            /// <summary>
            /// After an import or merge, a node left without a JavaScript child on a
            /// browser-capable runtime gets a new one. This happens before the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (JavaScript == null && OwnerESpace.RuntimeKind.SupportsWebBrowser())
                    {
                        new JavaScript(this);
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The four descriptors expose each child collection by index and name.
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>() {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters")
                            , new ChildrenWrapperPropertyDescriptor(CollectionIndex.AbstractWebInteractiveContentNodeClientScript, "JavaScript")
                            , new ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation")
                            , new ChildrenWrapperPropertyDescriptor(CollectionIndex.ScreenActions, "ScreenActions")
                            };

                    return specificProperties;
                }
            }
        }
    }
}
