/*
 * Defines a named task flow kept as a child of an ESpace, with an editable Name and an optional
 * model folder, each exposed through a property descriptor for the editor. Both setters follow the
 * same path: normalize or validate the value, skip everything if it is unchanged, otherwise take
 * the write lock, run the hooks, record a field change through Operations.CreateChangeField with
 * raw-field accessors, assign, and raise OnPropertyUpdate. The Folder setter also keeps referer
 * links in step, adding this block to the new folder and removing it from the old one. The rest
 * answers model queries: visitor dispatch, property lookup, and which of its three child
 * collections may hold a given element type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Telemetry;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class TutorialBlock: AbstractTaskFlow, IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithModelFolder
        {
            /// <summary>
            /// Backing field for Name; changed only through SetName(string, SetReason) or the raw
            /// _nameSetter handed to change operations.
            /// </summary>
            private string _name;
            /// <summary>
            /// Backing field for Folder; it may be null, and every non-null value has had
            /// AddReferer(this) called on it by SetFolder.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// The four static accessors read and write the backing fields directly, skipping
            /// SetName/SetFolder, so code that gets them (the change operations below) touches the
            /// raw value with no name-clash check, hooks or referer updates.
            /// </summary>
            private static readonly Func<TutorialBlock, string> _nameGetter;
            private static readonly Func<TutorialBlock, AbstractModelFolder> _folderGetter;
            private static readonly Action<TutorialBlock, string> _nameSetter;
            private static readonly Action<TutorialBlock, AbstractModelFolder> _folderSetter;
            /// <summary>
            /// Shared per type rather than per instance; both descriptors below return these same
            /// objects for every TutorialBlock, ignoring their argument.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata FolderPropertyMetadata;
            /// <summary>
            /// Editor-facing descriptors whose setters go through SetName and the Folder property,
            /// unlike the raw accessors above.
            /// </summary>
            public static readonly NamePropertyDescriptor<TutorialBlock> NamePropertyDescriptor;
            public static readonly ModelObjectPropertyDescriptor<TutorialBlock, AbstractModelFolder> FolderPropertyDescriptor;
            /// <summary>
            /// Lazily built cache for Properties; it stays null until that getter is first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Builds the raw accessors, metadata and descriptors once per type, before any
            /// instance or static member is used.
            /// </summary>
            static TutorialBlock()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _folderGetter = obj => obj._folder;
                _folderSetter = (obj, val) => obj._folder = val;
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
                FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                // These local accessors go through the public API, so a value written through a
                // descriptor gets normalization, name-clash handling and undo recording, not a
                // bare field write.
                Func<TutorialBlock, string> name_getter = obj => obj.Name;
                Action<TutorialBlock, string> name_setter = (obj, val) => obj.SetName(val);
                Func<TutorialBlock, AbstractModelFolder> folder_getter = obj => obj.Folder;
                Action<TutorialBlock, AbstractModelFolder> folder_setter = (obj, val) => obj.Folder = val;
                // The Name descriptor is a Text property whose setter calls SetName, so an edit
                // made through it follows the same SetReason.PropertyChanged path as a direct
                // call.
                NamePropertyDescriptor = new NamePropertyDescriptor<TutorialBlock>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, o => null, null), o => NamePropertyMetadata, name_getter, name_setter);
                // The Folder descriptor's setter assigns the Folder property, which calls
                // SetFolder with SetReason.PropertyChanged, so edits made through it always reach
                // ValidateFolderChange.
                FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<TutorialBlock, AbstractModelFolder>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ModelOrUiFolderDropdownPublishOnly, "Folder", "Folder", null, null, false, false, false, false, false, true, false, o => null, null), o => FolderPropertyMetadata, folder_getter, folder_setter);
            }
            /// <summary>
            /// Every instance reports the single shared kind object for TutorialBlock.Kind, so code
            /// can tell flow kinds apart without type checks.
            /// </summary>
            public sealed override AbstractTaskFlowKind AbstractTaskFlowKind =>AbstractTaskFlowKind<ScriptFlows.TutorialBlock.Kind>.Instance;
            /// <summary>
            /// Casts the ESpace to IParent&lt;TutorialBlock&gt; and forwards to the general
            /// constructor, so an ESpace parent gets the same locked naming and init.
            /// </summary>
            public TutorialBlock(ESpace parent, string name): this((IParent<TutorialBlock>)parent, name)
            {
            }
            /// <summary>
            /// The base constructor gets the parent's AbstractObject, then the name is set and
            /// OnAfterInit runs.
            /// </summary>
            public TutorialBlock(IParent<TutorialBlock> parent, string name): base(((IObject)parent).AsAbstractObject)
            {
                // The lock covers naming and OnAfterInit together; SetName takes the write lock
                // again inside, so during a rename it is held in nested form.
                EnterWriteLock();
                try
                {
                    // Goes through the PropertyChanged path, so at creation the requested name is
                    // normalized, may be changed by AbstractObject.NameClash, fires the
                    // before-change hook and is recorded as a field change.
                    SetName(name);
                    // Runs only after the name is in place, so any init logic sees the final,
                    // clash-resolved name.
                    OnAfterInit();
                }
                finally 
                {
                    // The finally block releases the lock even if SetName or OnAfterInit throws,
                    // so a failed construction leaves the lock released.
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Only passes the key to the base; no name is set and OnAfterInit is not called, so
            /// _name stays null until something assigns it.
            /// </summary>
            TutorialBlock(BridaNia.ObjectKeys.ObjectKey key): base(key)
            {
            }
            /// <summary>
            /// Same as the public parent-and-name constructor, except the base also gets an
            /// explicit ObjectKey.
            /// </summary>
            [ModelAPIConstructor]
            internal TutorialBlock(ServiceStudio.Model.Interfaces.IParent<ScriptFlows.TutorialBlock> parent, BridaNia.ObjectKeys.ObjectKey key, string name): base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key)
            {
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally 
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Core name setter. Any reason other than PropertyChanged skips the name-clash step
            /// but still normalizes, and it has the same locking, hook, change-record and notify
            /// steps.
            /// </summary>
            void SetName(string value, SetReason reason)
            {
                // Normalizes first, so the equality check below compares the cleaned value against
                // the stored one.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged)
                {
                    // Only user-style changes go through AbstractObject.NameClash, which may
                    // return a different name than the one asked for; the result is what gets
                    // compared and stored.
                    value = AbstractObject.NameClash(this, value);
                }

                // This check runs before the lock is taken: if the final value equals _name,
                // nothing happens at all, with no hook, no change record and no OnPropertyUpdate.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The owning ESpace can turn the before-change hook off; when it is on,
                        // the hook gets the old Name and the new value while _name still holds the
                        // old one.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);


                        // Must run before the assignment: it is given the raw getter and setter,
                        // so it can read the still-unchanged field, and the setter lets it write
                        // the field back without going through SetName again.
                        Operations.CreateChangeField<ScriptFlows.TutorialBlock, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;
                        // Notifies only after _name holds the new value, so listeners that read
                        // Name see the update.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally 
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Core folder setter. Unlike SetName, the equality check comes before any validation,
            /// so it compares the caller's value, not the validated one.
            /// </summary>
            void SetFolder(AbstractModelFolder value, SetReason reason)
            {
                if (_folder != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Only PropertyChanged runs validation; ValidateFolderChange takes value
                        // by ref and may replace it before anything is stored.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        // Kept so the previous folder can drop its referer link after the new one
                        // is stored.
                        AbstractModelFolder oldValue = _folder;

                        // Records the change while _folder still holds the old folder, using the
                        // raw accessors so the write can be replayed without running SetFolder's
                        // referer bookkeeping.
                        Operations.CreateChangeField<ScriptFlows.TutorialBlock, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

                        _folder = value;
                        // Referer bookkeeping skips null on either side. Example: a move from
                        // folder A to B calls B.AddReferer(this), then A.RemoveReferer(this);
                        // clearing to null from A only calls A.RemoveReferer(this).
                        if (_folder != null)
                        {
                            _folder.AddReferer(this);
                        }

                        if (oldValue != null)
                        {
                            oldValue.RemoveReferer(this);
                        }

                        // Raised last, once the field and both folders' referer links have been
                        // updated.
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Returns the raw field, so it is null for an instance built with the key-only
            /// constructor until a name is set.
            /// </summary>
            public sealed override string Name => _name;
            /// <summary>
            /// Public entry point; it always uses SetReason.PropertyChanged, so outside callers
            /// always get name-clash resolution.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }
            /// <summary>
            /// Reads return the raw field; writes go through SetFolder with PropertyChanged and
            /// therefore through ValidateFolderChange.
            /// </summary>
            public AbstractModelFolder Folder
            {
                get => _folder;
                set
                {
                    SetFolder(value, SetReason.PropertyChanged);
                }

            }
            /// <summary>
            /// A hard cast: it throws InvalidCastException if the parent object is not an ESpace,
            /// and gives null if GetParent returns null.
            /// </summary>
            public ESpace Parent => (ESpace)GetParent();
            /// <summary>
            /// Double dispatch: the action gets both the ESpace parent and this block, so it can
            /// run parent-specific logic without type checks.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }
			
            /// <summary>
            /// Executes the defined visitor's methods to visit the structure
            /// of the elements starting in the current element.
            /// 
            /// This is a method of type Leaf defined in the Composite pattern.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Passing this with its static type TutorialBlock picks the visitor's TutorialBlock
            /// overload; its return value is handed back unchanged to the recursive traversal.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor, dispatched the same way through the
            /// TutorialBlock overload.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Built once per instance and then reused: base properties first, then Name, then
            /// Folder. ToArray takes a snapshot, so the cached list does not re-query
            /// base.Properties later.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties 
            {
                get
                {
                    if (properties is null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, FolderPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks its own two descriptors before the base with case-sensitive string equality.
            /// Example: "Folder" returns FolderPropertyDescriptor, while "folder" falls through to
            /// base.GetPropertyByName.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == FolderPropertyDescriptor.Name)
                    return FolderPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Adds no checks of its own; Name and Folder get only the validation done by the base
            /// class.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }

            /// <summary>
            /// Maps a requested element type to the collections under this flow where such elements
            /// may appear at any depth. "Type" is the generic parameter, not System.Type, and the
            /// checks use exact type equality, so a subtype that is not listed does not match its
            /// base's branch. Each branch yields its collections in a fixed order. Example:
            /// &lt;Nodes.If&gt; yields NodesNotShownInESpaceTree then NodesShownInESpaceTree.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The only branch in this method that also yields the metadata collection, listed
                // ahead of both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.Pointer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.Task))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.Validate))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TutorialWidgets.HighlightContainer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TutorialWidgets.List))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TutorialWidgets.SubTask))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TutorialWidgets.SubTasksContainer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched; it yields nothing and only passes the type
                // to the shared check. Since this is an iterator, the check runs only when the
                // result is enumerated, not when the method is called.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower variant for collections that may hold the type as direct children. Some
            /// types from the method above are missing here (Argument, Assignment and
            /// Variables.AbstractOutputParameter, for example), so they reach the final check and
            /// yield nothing. Others map to fewer collections: &lt;Nodes.If&gt; yields only
            /// NodesNotShownInESpaceTree here, against both collections above.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Here the intermediate-object type maps only to the metadata collection, while
                // the indirect variant also lists both node collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.ExecuteTutorialBlock))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ScriptNodes.Task))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same fallthrough as the indirect variant: it yields nothing and runs the shared
                // type check, and only when the result is enumerated.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists the three collections this flow owns, always in this order: nodes shown in the
            /// ESpace tree, nodes not shown, then metadata. Every collection yielded by the two
            /// methods above is one of these.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
        }
    }
}
