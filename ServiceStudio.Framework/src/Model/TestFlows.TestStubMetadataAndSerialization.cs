/*
 * Defines the TestStub model object's static metadata, its constructors, its binary and XML
 * persistence, reference tracking, merging and name rebinding. A stub holds a reference to an
 * action, a folder reference, and input and output parameter collections. The static constructor
 * builds the field accessors, metadata objects and property descriptors that the serialization,
 * merge and property-list code use. When the action cannot be resolved, PreviousActionValue keeps
 * what is needed to find it again. Rebind and InnerRefreshState later try to restore the binding
 * and clear that value. Lists of dependent user actions and test cases are computed lazily and
 * cached until an invalidation method clears them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestStub : AbstractTestFlow, ITestableAction, IObjectWithModelFolder
            , DragDrop.IDropTarget
            , IInputParametersProvider, IReferedByName, IObjectWithPropertiesReferedByName, IReferer
        {
            /// <summary>
            /// Delegates that read or write the backing fields directly, without going through the
            /// public properties; they are assigned once in the static constructor.
            /// </summary>
            private static readonly Func<TestStub, INonStubTestableAction> _actionGetter;
            private static readonly Func<TestStub, PreviousValue> _previousActionValueGetter;
            private static readonly Func<TestStub, AbstractModelFolder> _folderGetter;
            private static readonly Func<TestStub, ISSSequence<GenericInputParameter>> _inputParametersGetter;
            private static readonly Func<TestStub, ISSSequence<GenericOutputParameter>> _outputParametersGetter;
            private static readonly Action<TestStub, INonStubTestableAction> _actionSetter;
            private static readonly Action<TestStub, PreviousValue> _previousActionValueSetter;
            private static readonly Action<TestStub, AbstractModelFolder> _folderSetter;
            private static readonly Action<TestStub, ISSSequence<GenericInputParameter>> _inputParametersSetter;
            private static readonly Action<TestStub, ISSSequence<GenericOutputParameter>> _outputParametersSetter;
            /// <summary>
            /// Metadata objects identify each property and collection in the ShouldSerialize and
            /// ShouldSave checks, the merge skip checks and the property-update events below.
            /// </summary>
            public static readonly PropertyMetadata ActionPropertyMetadata;
            public static readonly PropertyMetadata PreviousActionValuePropertyMetadata;
            public static readonly PropertyMetadata FolderPropertyMetadata;
            public static readonly CollectionMetadata InputParametersCollectionMetadata;
            public static readonly CollectionMetadata OutputParametersCollectionMetadata;
            /// <summary>
            /// ActionPropertyDescriptor is passed into the PreviousActionValuePropertyDescriptor
            /// constructor, so the static constructor must create it first.
            /// </summary>
            public static readonly ReferedByNamePropertyDescriptor<TestStub, INonStubTestableAction> ActionPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<TestStub> PreviousActionValuePropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<TestStub, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Lazily built lists shared by every TestStub instance; they stay null until the
            /// SpecificPropertyCollection or PropertyCollection getters first run.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Static
            /// <summary>
            /// Runs once per type before any instance or static member is used, so all the metadata
            /// and descriptors below are ready before the first constructor runs.
            /// </summary>
            static TestStub()
            {
                #region FieldAccessors
                _actionGetter = delegate (TestStub obj) { return obj._action; };
                _actionSetter = delegate (TestStub obj, INonStubTestableAction val) { obj._action = val; };
                _previousActionValueGetter = delegate (TestStub obj) { return obj._previousActionValue; };
                _previousActionValueSetter = delegate (TestStub obj, PreviousValue val) { obj._previousActionValue = val; };
                _folderGetter = delegate (TestStub obj) { return obj._folder; };
                _folderSetter = delegate (TestStub obj, AbstractModelFolder val) { obj._folder = val; };
                #endregion
                #region PropertyMetadata
                ActionPropertyMetadata = new PropertyMetadata("Action", "Action", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PreviousActionValuePropertyMetadata = new PropertyMetadata("PreviousActionValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

                #endregion
                _inputParametersGetter = delegate (TestStub obj) { return obj._inputParameters; };
                _inputParametersSetter = delegate (TestStub obj, ISSSequence<GenericInputParameter> val) { obj._inputParameters = val; };
                _outputParametersGetter = delegate (TestStub obj) { return obj._outputParameters; };
                _outputParametersSetter = delegate (TestStub obj, ISSSequence<GenericOutputParameter> val) { obj._outputParameters = val; };
                // The Index of each collection metadata is what InnerLoadChildren passes to
                // LoadChildren, which selects the collection the loaded children go into.
                InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
                OutputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(GenericOutputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
                #region PropertyDescriptors
                // The descriptor receives getters and setters for both Action and
                // PreviousActionValue, which lets it resolve an action from a saved previous
                // value; InnerRefreshState relies on this through GetValueByPreviousValue.
                ActionPropertyDescriptor = new ReferedByNamePropertyDescriptor<TestFlows.TestStub, INonStubTestableAction>(new PropertyDescriptorInfo(PropertyType.Reference, "Action", "Action", "ServiceStudio.Framework/Images/Action.ico",
                    null, false, false, false, true, true, false, false, delegate(IObject obj){return null;}, null),
                delegate (TestFlows.TestStub o){return ActionPropertyMetadata;}, delegate (TestFlows.TestStub obj) { return obj.Action; }, delegate (TestFlows.TestStub obj, INonStubTestableAction val) { obj.Action = val; }, delegate (TestFlows.TestStub obj) { return obj.PreviousActionValue; }, delegate (TestFlows.TestStub obj, PreviousValue val) { obj.PreviousActionValue = val; });
                // Built from the already-created ActionPropertyDescriptor, which ties the previous
                // value to the action property it stands in for.
                PreviousActionValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ServiceStudio.Model.TestFlows.TestStub>(new PropertyDescriptorInfo(PropertyType.String, "PreviousActionValue", "PreviousActionValue",
                    null, null, true, false, false, false, false, false, false, delegate(IObject obj){return null;}, null),
                delegate (TestFlows.TestStub o){return PreviousActionValuePropertyMetadata;}, delegate (TestFlows.TestStub obj) { return obj.PreviousActionValue; }, ActionPropertyDescriptor);
                FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<TestFlows.TestStub, AbstractModelFolder>(new PropertyDescriptorInfo(PropertyType.Reference, "Folder", "Folder",
                    null, null, false, false, false, false, false, true, false, delegate(IObject obj){return null;}, null),
                delegate (TestFlows.TestStub o){return FolderPropertyMetadata;}, delegate (TestFlows.TestStub obj) { return obj.Folder; }, delegate (TestFlows.TestStub obj, AbstractModelFolder val) { obj.Folder = val; });

                #endregion
            }
            #endregion

            #region Ctors
            /// <summary>
            /// Casts the ESpace to IParent&lt;TestStub&gt; and forwards to the general parent
            /// constructor.
            /// </summary>
            public TestStub(ESpace parent)
                : this((IParent<TestStub>)parent)
            {
            }

            /// <summary>
            /// Both parameter collections start as empty sequences so InputParameters and
            /// OutputParameters are never null. OnAfterInit runs under the write lock, and the
            /// finally block releases the lock even if OnAfterInit throws.
            /// </summary>
            public TestStub(IParent<TestStub> parent) : base(parent.AsAbstractObject)
            {
                _inputParameters = Collections.EmptySequence<GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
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
            /// Key-only constructor: it sets the collections to empty sequences but does not take
            /// the write lock or call OnAfterInit.
            /// </summary>
            private TestStub(ObjectKey key)
                : base(key)
            {
                _inputParameters = Collections.EmptySequence<GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            }

            /// <summary>
            /// Reads the fields in a fixed order: action, previous value, folder, input parameters,
            /// then output parameters. A null sequence read for either collection is replaced by an
            /// empty one, so the collections are never null after this constructor.
            /// </summary>
            public TestStub(IUndoDeserializer reader)
                : base(reader)
            {
                _inputParameters = Collections.EmptySequence<GenericInputParameter>();
                _outputParameters = Collections.EmptySequence<GenericOutputParameter>();

                // The collections were set to empty sequences before this point, so they hold a
                // non-null value even while the reads below are still running.
                reader.Read(out _action);
                reader.Read(out _previousActionValue);
                reader.Read(out _folder);

                reader.Read(out _inputParameters);
                if (_inputParameters == null)
                    _inputParameters = Collections.EmptySequence<GenericInputParameter>();
                reader.Read(out _outputParameters);
                if (_outputParameters == null)
                    _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
            }

            #endregion

            #region Serialization
            /// <summary>
            /// Writes the base state first, then each member only when the writer's ShouldSerialize
            /// accepts its metadata. The order is action, previous value, folder, input parameters,
            /// output parameters, the same order in which the IUndoDeserializer constructor reads
            /// them.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(ActionPropertyMetadata))
                {
                    writer.Write(_action);
                }
                if (writer.ShouldSerialize(PreviousActionValuePropertyMetadata))
                {
                    writer.Write(_previousActionValue);
                }
                if (writer.ShouldSerialize(FolderPropertyMetadata))
                {
                    writer.Write(_folder);
                }
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write(InputParameters);
                }
                if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
                {
                    writer.Write(OutputParameters);
                }
            }
            /// <summary>
            /// Restores only the scalar attributes: the action and folder through LoadReference,
            /// and the previous value through GetPreviousValue. The parameter collections are
            /// loaded separately in InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _action = loader.LoadReference<INonStubTestableAction>(this, ActionPropertyMetadata);
                _previousActionValue = loader.GetPreviousValue(PreviousActionValuePropertyMetadata);
                _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
            }

            /// <summary>
            /// The action reference is saved together with PreviousActionValuePropertyMetadata,
            /// while the folder reference gets null in that position, so only the action is paired
            /// with a previous value.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, ActionPropertyMetadata))
                {
                    saver.SaveReference(this, ActionPropertyMetadata, PreviousActionValuePropertyMetadata, _action == null ? null : _action.AsAbstractObject);
                }
                if (saver.ShouldSave(this, PreviousActionValuePropertyMetadata))
                {
                    // The previous value is written as its own attribute only while no action is
                    // bound. For example, an unresolved action leaves _action null and saves its
                    // previous value, while a bound action saves only its reference.
                    if (_previousActionValue != null && _action == null)
                    {
                        saver.AddAttribute(PreviousActionValuePropertyMetadata, _previousActionValue);
                    }
                }
                if (saver.ShouldSave(this, FolderPropertyMetadata))
                {
                    saver.SaveReference(this, FolderPropertyMetadata,null, _folder == null ? null : _folder);
                }
            }

            /// <summary>
            /// Each collection is loaded under its metadata Index, and only when the loader accepts
            /// that metadata through ShouldLoad.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, InputParametersCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(OutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, OutputParametersCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// Each collection is saved with its current Count, after the base children and only
            /// when the saver accepts it.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
                if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
                }
            }




            /// <summary>
            /// Matches by reference identity against the object being replaced. The replacement is
            /// cast with as, so a new object that is not an INonStubTestableAction or
            /// AbstractModelFolder sets the property to null. Both setters are called with
            /// SetReason.ReferenceReplaced.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                if (_action != null && System.Object.ReferenceEquals(previousObject, _action.AsAbstractObject))
                {
                    INonStubTestableAction val = newObject as INonStubTestableAction;
                    SetAction(val, SetReason.ReferenceReplaced);
                }
                if (_folder != null && System.Object.ReferenceEquals(previousObject, _folder))
                {
                    AbstractModelFolder val = newObject as AbstractModelFolder;
                    SetFolder(val, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Asserts that change tracking is off for the owning eSpace. It then nulls the backing
            /// fields directly instead of using SetAction or SetFolder, so no setter logic or
            /// property events run for these clears.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);

                if (_action != null && System.Object.ReferenceEquals(previousObject, _action.AsAbstractObject))
                {
                    _action = null;
                }
                if (_folder != null && System.Object.ReferenceEquals(previousObject, _folder))
                {
                    _folder = null;
                }
            }

            /// <summary>
            /// Yields the base class's referred objects first, then the action and the folder,
            /// leaving out whichever of them is null.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }
                    if (_action != null)
                    {
                        yield return _action.AsAbstractObject;
                    }
                    if (_folder != null)
                    {
                        yield return _folder;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Exposes the input parameters through the generic provider interface by casting each
            /// element.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                get
                {
                    return InputParameters.Cast<IInputParameter>();
                }
            }

            /// <summary>
            /// Always false for a read-only stub. Otherwise this asks the object kind whether a
            /// generic input parameter may be imported here; the tag-name lookup passed in returns
            /// null for every name.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
            {
                get
                {
                    if (this.IsReadOnly)
                        return false;
                    return this.AbstractObjectKind.AllowImportOf(this, AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance, delegate(string tagName) { return null; });
                }
            }

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get { return AbstractGenericInputParameterKind<GenericInputParameter.Kind>.Instance; }
            }

            /// <summary>
            /// Throws InvalidOperationException when MayAddNewParameter is false. Otherwise it
            /// creates a GenericInputParameter with this stub as its parent, the given name and the
            /// given type.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!(this as IInputOrReferenceParametersProvider<IInputParameter>).MayAddNewParameter)
                    throw new System.InvalidOperationException("Cannot add parameters because the object is readonly");

                return new GenericInputParameter(this, name) {Type = type};
            }

            /// <summary>
            /// Returns true when nothing needs rebinding: either there is no previous value, or the
            /// renamed object's name differs from PreviousName (compared ignoring case). Returns
            /// false when the names match but the object is not an action, or when the reference
            /// name or validity checks fail. Example: PreviousName is "GetUser" and an action now
            /// named "getuser" is passed with a matching reference name and valid checks, so Action
            /// is bound and PreviousActionValue is cleared.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool result = true;
                // The name as seen from this stub is compared later with
                // PreviousNameUsedInReference; the plain name is compared with PreviousName.
                string test = ((IObject) renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string test2 = ((IObject) renamedObj).AsAbstractObject.Name;
                if (PreviousActionValue != null && StringUtils.EqualsIgnoreCase(test2, PreviousActionValue.PreviousName))
                {
                    INonStubTestableAction action = renamedObj as INonStubTestableAction;
                    if (action == null)
                    {
                        result = false;
                    }
                    else
                    {
                        if (StringUtils.EqualsIgnoreCase(test, PreviousActionValue.PreviousNameUsedInReference)
                            && ActionPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(ActionPropertyDescriptor, renamedObj))
                        {
                            this.Action = action;
                            this.PreviousActionValue = null;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Yields the single unresolved action name while a previous value is held, and nothing
            /// once the action is bound.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousActionValue != null)
                        yield return PreviousActionValue.PreviousName;
                }
            }

            IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters
            {
                get { return this.InputParameters.Cast<IInputParameterWithTestValue>(); }
            }

            /// <summary>
            /// Cached results; null means not yet computed or invalidated, and the Get methods
            /// below recompute them on the next call.
            /// </summary>
            private IEnumerable<AbstractUserAction> dependentUserActions;
            private IEnumerable<AbstractTestCase> dependentTestCases;

            /// <summary>
            /// Computes the list only on the first call after creation or invalidation; later calls
            /// return the same cached sequence.
            /// </summary>
            public IEnumerable<AbstractUserAction> GetDependentUserActions()
            {
                if (this.dependentUserActions == null)
                    this.dependentUserActions = this.CalculateDependentUserActions();
                return this.dependentUserActions;
            }

            public IEnumerable<AbstractTestCase> GetDependentTestCases()
            {
                if (this.dependentTestCases == null)
                    this.dependentTestCases = this.CalculateDependentTestCases();
                return this.dependentTestCases;
            }

            /// <summary>
            /// Registers an operation for the DependentUserActions cache whose callback runs this
            /// invalidation again, then clears both caches.
            /// </summary>
            public void InvalidateDependentUserActions()
            {
                Operations.CreateInvalidateCache(this, Operations.CacheType.DependentUserActions,
                                                 (obj) => obj.InvalidateDependentUserActions());
                this.dependentUserActions = null;
                // the test cases cache is always invalidated together with the user actions cache
                // because the test stubs run the flows.
                this.dependentTestCases = null;
            }

            /// <summary>
            /// Clears only the test-case cache; the user-action cache is left untouched.
            /// </summary>
            public void InvalidateDependentTestCases()
            {
                Operations.CreateInvalidateCache(this, Operations.CacheType.DependentTestCases,
                                                 (obj) => obj.InvalidateDependentTestCases());
                this.dependentTestCases = null;
            }

            /// <summary>
            /// Adding a referer runs the same testable-action hook as removing one, so either
            /// change to the set of referers goes through the shared logic.
            /// </summary>
            internal override void OnAfterRefererAdded(IReferer referer)
            {
                base.OnAfterRefererAdded(referer);

                this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
            }

            internal override void OnAfterRefererRemoved(IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);

                this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
            }

            /// <summary>
            /// After the base handling, passes the invalidated hash types to the testable-action
            /// hook.
            /// </summary>
            protected override void OnAfterHashInvalidation(HashType invalidatedHashes)
            {
                base.OnAfterHashInvalidation(invalidatedHashes);
                this.OnAfterTestableActionHashInvalidation(invalidatedHashes);
            }

            /// <summary>
            /// Only a ChildMoved update on the input parameters collection triggers extra work:
            /// every ParsedExpression that refers to this stub is rebound with null. Moves in the
            /// output collection, or any other update reason, do nothing beyond the base handling.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (reason == UpdateReason.ChildMoved)
                {
                    if (Object.ReferenceEquals(collection, InputParametersCollectionMetadata))
                    {
                        ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                    }
                }
            }

            /// <summary>
            /// Raises a property-update event only for those of the three properties that wasSet
            /// reports as changed by the merge.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ActionPropertyMetadata))
                    OnPropertyUpdate(ActionPropertyMetadata);
                if (wasSet(PreviousActionValuePropertyMetadata))
                    OnPropertyUpdate(PreviousActionValuePropertyMetadata);
                if (wasSet(FolderPropertyMetadata))
                    OnPropertyUpdate(FolderPropertyMetadata);
            }

            /// <summary>
            /// Copies the properties from the matched foreign stub. Any property that
            /// MergeExtensions.SkipProperty excludes is added to skippedProperties instead of being
            /// copied, so the caller can see which were left alone.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                TestStub from = (TestStub)Match.ForeignObject;
                if (MergeExtensions.SkipProperty(Match, PreviousActionValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousActionValuePropertyMetadata);
                } else
                {
                    // The previous value is merged before the action; the action step below may
                    // overwrite it.
                    SetPreviousActionValue(from.PreviousActionValue, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, ActionPropertyMetadata))
                {
                    skippedProperties.Add(ActionPropertyMetadata);
                }
                else
                {
                    // The foreign action is mapped into the local tree through MatchTree. A local
                    // match that is a zombie counts as no match.
                    var foreignAction = from.Action;
                    INonStubTestableAction localAction = foreignAction == null ? null : (INonStubTestableAction)this.MatchTree.ForeignToLocal(foreignAction.AsAbstractObject);
                    if (localAction != null && localAction.AsAbstractObject.IsZombie)
                        localAction = null;
                    // if we were unable to find a match for the value, we must keep a previous value to hold it
                    if (localAction == null && foreignAction != null)
                    {
                        // Stores the unmatched foreign action as a previous value, replacing
                        // whatever was merged above. SetAction then receives null, so the stub
                        // keeps the action only by its previous value.
                        PreviousActionValue = new PreviousValue(this, foreignAction);
                    }
                    SetAction(localAction, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, FolderPropertyMetadata))
                {
                    skippedProperties.Add(FolderPropertyMetadata);
                }
                else
                {
                    // The folder is mapped the same way as the action, but it has no previous
                    // value. An unmatched or zombie folder simply leaves the stub with no folder.
                    var foreignFolder = from.Folder;
                    AbstractModelFolder localFolder = foreignFolder == null ? null : (AbstractModelFolder)this.MatchTree.ForeignToLocal(foreignFolder);
                    if (localFolder != null && localFolder.IsZombie)
                        localFolder = null;
                    SetFolder(localFolder, SetReason.Merge);
                }
            }

            /// <summary>
            /// Scope lookups for this stub go through a TestStubScopeEntry built around the given
            /// parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TestStubScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TestStubScopeCache(this);
            }

            /// <summary>
            /// Runs only for imported or merged objects, and only while a previous value exists and
            /// the stub is not a zombie. If the current action is valid, the previous value is
            /// dropped. Otherwise the action is looked up from the previous value; a found action
            /// clears the previous value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, global::ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousActionValue != null && !IsZombie)
                    {
                        if (Action != null)
                        {
                            if (ActionPropertyDescriptor.IsValid(this, Action))
                            {
                                PreviousActionValue = null;
                            }
                            else
                            {
                                // The lookup result replaces the invalid action even when it is
                                // null, so an invalid action never stays bound here.
                                Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                                if (Action == null)
                                {
                                    // With no action found, the previous value is registered as a
                                    // named reference on the owning eSpace, and
                                    // PreviousActionValue is kept.
                                    OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                                }
                                else
                                {
                                    PreviousActionValue = null;
                                }
                            }
                        }
                        else
                        {
                            Action = ActionPropertyDescriptor.GetValueByPreviousValue(this, PreviousActionValue);
                            if (Action == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousActionValue);
                            }
                            else
                            {
                                PreviousActionValue = null;
                            }
                        }
                    }
                }

                // For the same two reasons, both reference values are then coerced through their
                // descriptors once the previous-value handling above is done.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    ActionPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #region IObjectWithModelFolder
            IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }
            /// <summary>
            /// Returns the folder, which is null when the stub is in no folder.
            /// </summary>
            public override AbstractObject CustomViewParent { get { return Folder; } }
            #endregion

            /// <summary>
            /// Prefixes the folder's display name and a backslash. For example, folder "Mocks" and
            /// base name "Stub1" give "Mocks\Stub1"; with no folder only "Stub1" is returned.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (Folder != null)
                {
                    return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
                }

                return base.GetDisplayNameUsedInReference(referer);
            }

            /// <summary>
            /// Built once and shared by all instances. It holds the action and folder descriptors
            /// plus one wrapper descriptor for each parameter collection; no previous-value
            /// descriptor is listed.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (TestStub.specificProperties == null)
                    {
                        TestStub.specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
                        {
                            ActionPropertyDescriptor,
                            FolderPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(InputParametersCollectionMetadata.Index, InputParametersCollectionMetadata.Name),
                            new ChildrenWrapperPropertyDescriptor(OutputParametersCollectionMetadata.Index, OutputParametersCollectionMetadata.Name)
                        };
                    }
                    return TestStub.specificProperties;
                }
            }

            /// <summary>
            /// Locks on the TestStub type so only one thread builds the shared list. The list is
            /// the Description descriptor followed by the specific properties, reordered by
            /// CustomizePropertiesOrder, and is built once and then returned unchanged.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(TestStub))
                    {
                        if (TestStub.inheritedProperties == null)
                            TestStub.inheritedProperties = new List<IPropertyDescriptor> { DescriptionPropertyDescriptor };

                        if (TestStub.propertyCollection == null)
                        {
                            TestStub.propertyCollection = new List<IPropertyDescriptor>();
                            TestStub.propertyCollection.AddRange(TestStub.inheritedProperties);
                            TestStub.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(TestStub.propertyCollection);
                        }
                        return TestStub.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Casts each stored parameter to the abstract parameter type that IAction exposes.
            /// </summary>
            IEnumerable<AbstractInputParameter> IAction.InputParameters
            {
                get { return this.InputParameters.Cast<AbstractInputParameter>(); }
            }

            IEnumerable<AbstractOutputParameter> IAction.OutputParameters
            {
                get { return this.OutputParameters.Cast<AbstractOutputParameter>(); }
            }

            /// <summary>
            /// With an action bound, returns the action's icon with the test-stub overlay added;
            /// with none, falls back to the base icon.
            /// </summary>
            public override Icon Icon
            {
                get
                {
                    if (Action != null)
                    {
                        return Action.AsAbstractObject.Icon.WithOverlay("ServiceStudio.Framework/Images/TestStubOverlay.ico");
                    }

                    return base.Icon;
                }
            }
        }
    }
}
