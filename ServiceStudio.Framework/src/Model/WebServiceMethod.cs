/*
 * Models a web service method as a flow. It holds a writable name and description, exposes
 * property descriptors for verification, dispatches visitors, and maps element types to the child
 * collections that may hold them. Each write to the name or description first normalizes the value
 * and then compares it with the stored one. Only a real change takes the write lock, records an
 * undo entry, stores the field and notifies listeners, always in that order. Properties,
 * GetPropertyByName and ValidateProperties all add the same Name and Description descriptors on
 * top of the base class. GetCollectionsThatMayHaveChildrenOfType answers by exact type argument,
 * yielding collections in a fixed order per type.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using Variables = global::ServiceStudio.Model.Variables;
using Nodes = global::ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebServiceMethod : AbstractStandaloneActionFlow, IObjectWithDescription, IObjectWithWritableName
        {
            /// <summary>
            /// Cache behind the Properties getter. It is null until the first read and is assigned
            /// only in that getter, so every later read returns the array built on that first call.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Reports this flow's kind by returning the Instance of
            /// AbstractStandaloneActionFlowKind closed over Kind. Callers comparing kinds therefore
            /// compare against that one shared object rather than a fresh one per call.
            /// </summary>
            public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind
            {
                // Every instance shares the single kind object exposed by the generic Instance.
                get => Flows.AbstractStandaloneActionFlowKind<Kind>.Instance;
            }

            #region Properties

            #region Name

            /// <summary>
            /// Name has no setter, so assignments must go through SetName. That keeps
            /// normalization, clash handling, undo recording and notification on every write made
            /// through this class.
            /// </summary>
            public sealed override string Name
            {
                // Returns the stored field as is. A value written through SetName has already been
                // normalized and, for PropertyChanged writes, passed through NameClash, so the
                // getter may differ from what a caller last passed in.
                get => _name;
            }

            /// <summary>
            /// The public entry point always uses SetReason.PropertyChanged, so outside callers
            /// cannot skip the NameClash step. Other reasons can only come through the private
            /// overload.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The order of steps matters. The value is normalized first, then made unique, and
            /// only then compared. This way a write that ends up equal to the current name records
            /// no undo entry and raises no update.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // This always runs, whatever the reason. Empty input and embedded newlines are
                // handled here before the clash check sees the value.
                value = value.FixEmptyStringAndRemoveNewLines();
                // Only user-driven property changes go through NameClash. Other SetReason values
                // keep the normalized name as given, even if it duplicates a sibling's name.
                if (reason == SetReason.PropertyChanged)
                {
                    // The result may differ from what the caller passed in. The comparison below
                    // uses this adjusted value, not the raw input.
                    value = NameClash(this, value);
                }

                // An unchanged name skips the lock, the callback, the undo record and the
                // notification.
                if (_name != value)
                {
                    // The lock is taken only after the value is known to differ, so repeated
                    // writes of an equal name never contend for it.
                    EnterWriteLock();
                    // The try starts right after the lock is taken, so any exception from the
                    // callback, the undo step or the notification still reaches the finally block
                    // and releases the lock.
                    try
                    {
                        // Owners that set SkipOnBeforeNameChange get no pre-change callback. The
                        // undo record and the assignment still happen.
                        if (!this.OwnerESpace.SkipOnBeforeNameChange)
                        {
                            // This runs before _name is assigned, so Name still returns the old
                            // value here. If it throws, the name stays unchanged and the finally
                            // block still releases the lock.
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // The change is recorded before the assignment, while the getter still
                        // yields the previous value. Moving it below the assignment would make the
                        // undo entry see the new name.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        // Assigned only after the callback and the undo record have both
                        // succeeded. If either throws, _name keeps its previous value, and the
                        // undo history holds no entry for a change that never happened.
                        _name = value;
                        // Listeners are notified only after the new value is stored.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // This runs on every path out of the try block, including a throw from the
                        // callback or the undo step, so the write lock is never left held.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Description

            /// <summary>
            /// Unlike Name, Description has a public setter. Because that setter routes through
            /// SetDescription, plain property assignment still gets normalization, the equality
            /// check, the undo record and the update notification.
            /// </summary>
            public string Description
            {
                // Returns the stored text. Text assigned through the setter has already had its
                // empty-string and newline normalization applied, so reading back may not return
                // the exact string that was assigned.
                get => _description;
                // Every assignment through the property uses SetReason.PropertyChanged.
                // SetDescription applies the same steps whatever reason it is given.
                set => SetDescription(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// This mirrors SetName, but there is no clash handling and no pre-change callback.
            /// Newlines are normalized rather than removed, so multi-line descriptions stay
            /// multi-line.
            /// </summary>
            private void SetDescription(string value, SetReason reason)
            {
                // No length limit applies here. A description over 2000 characters is accepted and
                // only reported by ValidateProperties.
                value = value.FixEmptyStringAndNormalizeNewLines();
                // A write equal to the current text after normalization creates no undo entry and
                // no update notification.
                if (_description != value)
                {
                    // As with the name, the lock is taken only for a real change. An assignment
                    // equal to the stored text after normalization returns without locking.
                    EnterWriteLock();
                    // The try begins right after the lock, so the finally block releases it even
                    // if the undo step or a listener throws.
                    try
                    {
                        // The undo entry is created before the field changes, so it still sees the
                        // old description.
                        Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        // If CreateChangeField throws, this assignment is skipped and the old
                        // description remains, with no notification raised.
                        _description = value;
                        // Raised after the field is stored, so a listener that reads Description
                        // during the notification sees the new text.
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even if recording the change or notifying listeners
                        // throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// Find is switched off for this kind of flow.
            /// </summary>
            public override bool SupportsFind => false;

            #endregion

            /// <summary>
            /// Execute depends on this typed accessor. Any flow whose parent is not a WebService
            /// fails here with an InvalidCastException before the action runs.
            /// </summary>
            public WebService Parent
            {
                // This is a direct cast. A parent of any other type throws InvalidCastException,
                // and a null parent gives null.
                get => (WebService)GetParent();
            }

            #region Public methods


            #region Execute

            /// <summary>
            /// The action receives the WebService parent along with this method, so it only works
            /// when the parent is a WebService.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

            #endregion

            #endregion

            #region Visitors

            #region Accept

            /// <summary>
            /// Double dispatch: `this` is statically a WebServiceMethod here, so overload
            /// resolution binds to the visitor's Visit overload for this type. DebuggerNonUserCode
            /// makes the debugger step over this one-line hop.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

            #endregion

            #region Recursive Visitor

            /// <summary>
            /// The VisitorResult from the visitor's OnEnter overload for this type is handed back
            /// unchanged to the caller in the base class, which decides what to do with it.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            /// <summary>
            /// The exit counterpart of CallOnEnterOfVisitor. It dispatches to the visitor's OnExit
            /// overload for this type and returns nothing.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            #endregion

            #endregion

            #region Verify

            /// <summary>
            /// Adds Name and Description to the base descriptors. GetPropertyByName resolves the
            /// same two by name, so a descriptor found in this list can also be looked up by its
            /// Name.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The null test is the only guard. The first read builds the array with
                    // ToArray, so base.Properties is enumerated once per instance instead of on
                    // every read.
                    if (properties == null)
                    {
                        // The list is built on first access and then reused: base properties
                        // first, followed by Name and Description. Later changes to
                        // base.Properties are not picked up once this cache is filled.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor }).ToArray();
                    }
                    // Every call returns the same array instance, typed as IEnumerable. Callers
                    // that enumerate it share one object rather than each getting their own copy.
                    return properties;
                }
            }

            /// <summary>
            /// Name and Description are resolved here. Any other name goes to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // String equality with == is ordinal and case-sensitive. A request for "name"
                // therefore matches only if the descriptor's Name is spelled exactly that way;
                // otherwise it falls through to the base lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    // Returns the same descriptor object that Properties lists, so callers can
                    // compare by reference against entries from that list.
                    return NamePropertyDescriptor;
                }
                else if (name == DescriptionPropertyDescriptor.Name)
                {
                    // Description is checked only after Name fails, so a descriptor name equal to
                    // both would always resolve to NamePropertyDescriptor.
                    return DescriptionPropertyDescriptor;
                }
                else
                {
                    // Every name other than the two handled above, null included, is answered by
                    // the base implementation, with whatever that returns for unknown names.
                    return base.GetPropertyByName(name);
                }
            }

            /// <summary>
            /// Base checks run first, so their messages come before the description length message.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validation runs first and shares the same addMessage callback, so all
                // messages go to one sink in the order they were produced.
                base.ValidateProperties(addMessage);

                // The 2000-character limit is checked only here, as a verify message. It is not
                // enforced when the value is set.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }

            #endregion

            #region CollectionMetadata

            /// <summary>
            /// The generic parameter is named Type, which hides System.Type inside this method, so
            /// typeof(Type) means the type argument. Matching uses exact equality, not
            /// assignability: a type argument with no branch of its own matches none, even if it
            /// derives from a listed type. As an iterator, the body runs only when the result is
            /// enumerated, and that includes the final check.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Nodes may live in either node collection, but never in the variable or parameter
                // collections.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // For AbstractNode the shown-in-tree collection is yielded first and the
                    // not-shown collection second. The AbstractQueryRecord branch below reverses
                    // that order.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Because matching is exact, this branch answers only for AbstractQueryRecord
                // itself. SimpleQueryRecord is answered by its own branch further down, with the
                // same two collections in the same order.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables can appear in the local, input and output collections, and also among
                // nodes.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    // For AbstractVariable the variable and parameter collections come first and
                    // the two node collections last. Five collections are yielded, but never
                    // MetadataCollectionMetadata.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets are looked up only among the nodes shown in the tree.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument, like most node-level types here, is looked up only in the two node
                // collections and never in the variable or parameter collections.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Preparation flows are matched only in the shown node collection, so a search for
                // this exact type never visits the not-shown collection.
                if (typeof(Type) == typeof(AbstractPreparationFlow))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IAction, ICompositeWidget, IHtmlElementWidget, IIfWidget and
                // IInlineExpressionWidget each yield only the shown node collection.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Shown before not-shown. This is the same two collections as IDestination above,
                // but in the opposite order.
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // A generic in-or-out parameter may sit in either parameter collection. The
                // input-only and output-only entries below are narrower.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // These two parameter collections come first and the node collections after
                    // them. IParameter and IReferenceableElement below yield the same four
                    // collections in this same order.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Input parameters never appear in the output parameter collection or the local
                // variable collection.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    // One entry shorter than the in-or-out list: the output collection is dropped,
                    // and the input collection and both node collections keep their order.
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the only type that includes the metadata collection. It is listed before
                // all the others.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Yields all six collections this method knows, with metadata first and the
                    // two node collections last.
                    yield return MetadataCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Five collections, nodes first, then local, input and output.
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName,
                // IObjectWithWritableName, IReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable yield this same list in the same order.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // The not-shown node collection is left out here.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // The three variable and parameter collections are yielded before the shown
                    // node collection.
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Despite the interface's name, the metadata collection is not among the five
                // collections yielded here.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Here the not-shown nodes come first and the shown nodes last, unlike most mixed
                // lists in this method.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // Four of the five collections sit between the two node collections here.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This answers for children typed as IObjectWithWritableName. It says nothing
                // about this flow, which implements that interface itself.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // Same four collections and order as IInputOrOutputParameter, so changing one of
                // these lists without the other makes the two interfaces resolve differently.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets, like IWidget further down, are matched
                // only among the shown nodes.
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // Referenceable elements are looked up in the parameter collections and the node
                // collections, but not in local variables.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations use the not-shown-first order of the query-related branches
                // rather than the shown-first order of the interface branches near it.
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The last of the interfaces that yield five collections in the nodes, local,
                // input, output order.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Join conditions and link conditions yield the not-shown collection first, then
                // the shown one.
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node bases, including the SMS, web and interactive web variants below,
                // are matched only in the shown node collection.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet and AbstractQuery list shown nodes first, while the concrete
                // DataSet, AdvancedQuery and SimpleQuery branches below list not-shown nodes
                // first.
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // From here to Nodes.Switch, every concrete node type except QueueBulkSMS yields
                // the same two node collections, not-shown first.
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Start and End nodes use the same two node collections and order as the other
                // flow nodes.
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Bulk SMS nodes are looked up only among shown nodes, while interactive SMS nodes
                // below use both node collections.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Interactive SMS nodes use both node collections with the not-shown collection
                // first.
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Matched only by this exact type, so the AbstractQueryRecord branch above does
                // not answer for it.
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract input parameter may be in the input collection or the shown nodes,
                // but not in the not-shown nodes.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract output parameter is only ever looked up in the output parameter
                // collection.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // Query parameters are matched only in the node collections, never in the input or
                // output parameter collections, unlike the abstract input and output parameters
                // above.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The last branch. A type argument that none of the branches matches continues to
                // the type check, and the sequence then ends with nothing yielded unless that
                // check throws.
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // This is reached only when no branch matched. If the check returns, the sequence
                // ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

        }
    }
}
