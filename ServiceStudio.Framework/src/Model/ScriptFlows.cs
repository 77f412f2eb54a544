/*
 * Defines two nested model classes of ScriptFlows. ContextualTutorial keeps a reference to the
 * folder it is filed in. A folder change goes through SetFolder, which takes the write lock,
 * validates the value when the change is a property edit, records an undoable change, moves this
 * object's referer entry from the old folder to the new one and raises a property update; the
 * Folder descriptor is also appended to the inherited property list. AppliesTo matches a model
 * type exactly to report which of its four child collections can hold objects of that type, either
 * at any depth or as direct children, and lists those collections in a fixed order. Its
 * constructors that take a parent run OnAfterInit under the write lock, and it supplies its own
 * scope entry and scope cache objects.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Model.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    #region IDE Properties
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Import;
    using ServiceStudio.Verify;
    using ServiceStudio.Scope;

    #endregion
    #region Standard Properties

    #endregion
    public static partial class ScriptFlows
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034", Justification = "This is auto generated code, so we trust the code analyzer idea of using a nested type here.")]
        public sealed partial class ContextualTutorial
        {
            /// <summary>
            /// Folder this tutorial is filed under, or null for none. In this code it is written
            /// only inside SetFolder, so that the referer lists of the old and new folder stay in
            /// step with it.
            /// </summary>
            private AbstractModelFolder _folder;
            /// <summary>
            /// Cache for the Properties getter. It is null until the first read and then holds the
            /// finished array, so the inherited descriptors are read only once per instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Standard Methods
            #region IDEVisitors & IDE Properties
            /// <summary>
            /// Every ContextualTutorial returns the same shared Instance of the generic kind closed
            /// over the nested Kind type, so the kind is a per-type singleton rather than
            /// per-object state.
            /// </summary>
            public sealed override ServiceStudio.Model.ScriptFlows.AbstractTutorialKind AbstractTutorialKind
            {
                get
                {
                    return global::ServiceStudio.Model.ScriptFlows.AbstractTutorialKind<global::ServiceStudio.Model.ScriptFlows.ContextualTutorial.Kind>.Instance;
                }
            }
            /// <summary>
            /// Central write path for the folder. Callers pass a SetReason, and only
            /// PropertyChanged triggers validation. The order inside the lock matters: the old
            /// value is saved, the undo change is created, the field is assigned, then the new
            /// folder gains and the old folder loses this object as a referer, and the update
            /// notification comes last.
            /// </summary>
            private void SetFolder(ServiceStudio.Model.AbstractModelFolder value, SetReason reason)
            {
                // When the value equals the current folder, nothing happens: no lock is taken, no
                // undo step is recorded and no update is raised. Setting the same folder twice
                // therefore costs nothing.
                if (_folder != value)
                {
                    // The write lock covers validation, the undo record, the field write and the
                    // referer updates, so other code never sees the field and the referer lists
                    // out of step. The finally block releases the lock even if validation or a
                    // referer call throws.
                    EnterWriteLock();
                    try
                    {
                        #region Validate Folder Change
                        // Validation runs only for edits made through the Folder setter. Other
                        // reasons skip it. ValidateFolderChange receives value by ref, so it may
                        // replace the folder that is actually stored. The equality check above was
                        // made before this step.
                        if (reason == SetReason.PropertyChanged)
                        {
                            ValidateFolderChange(ref value);
                        }
                        #endregion
                        // Holds the previous folder so that its referer entry can be removed after
                        // the field points at the new one.
                        var value0 = _folder;
                        // Called before the assignment below, while _folder still holds the old
                        // value. The operation is given the field's getter and setter together
                        // with the descriptor's C# type, which lets it read and restore the field
                        // later.
                        Operations.CreateChangeField(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                        _folder = value;
                        // A null folder means the tutorial is unfiled, so no folder is told about
                        // it.
                        if (_folder != null)
                        {
                            _folder.AddReferer(this);
                        }
                        // The old folder is released after the new one is registered. Going from
                        // null to a folder only adds, going from a folder to null only removes,
                        // and a swap does both.
                        if (value0 != null)
                        {
                            value0.RemoveReferer(this);
                        }
                        // Raised last and still inside the lock, after the field and both referer
                        // lists already reflect the new folder.
                        OnPropertyUpdate(FolderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// The public Folder property. Reads return the field directly, and every write goes
            /// through SetFolder with PropertyChanged, so edits made here are always validated.
            /// </summary>
            public ServiceStudio.Model.AbstractModelFolder Folder
            {
                get
                {
                    return _folder;
                }
                set
                {
                    SetFolder(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Always true for this type, whatever state the instance is in.
            /// </summary>
            public override bool SkipNameClashing
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// Casts the generic parent to ESpace. A parent of another type makes this cast throw
            /// InvalidCastException, and a null parent comes back as null.
            /// </summary>
            public ESpace Parent
            {
                get
                {
                    return (ESpace)GetParent();
                }
            }
            #endregion
            #region IDEVisitor Methods
            /// <summary>
            /// Hands the action both the ESpace parent and this object, so the action can work
            /// against the parent through the Parent cast above.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }
            /// <summary>
            /// Double dispatch: the overload of Visit that gets called is chosen by this object's
            /// static type, ContextualTutorial.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Lets a recursive visitor run its ContextualTutorial-specific OnEnter overload. The
            /// VisitorResult it returns is passed back unchanged to the traversal in the base
            /// class.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, run when the traversal leaves this object.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            #endregion
            #region IDE Properties

            /// <summary>
            /// Returns the inherited descriptors followed by FolderPropertyDescriptor, so Folder is
            /// always listed last.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Lazy initialization optimization - after all properties are created, the array will be cached for future use
                    if (properties == null)
                    {
                        // ToArray forces the Concat right away, so later reads return the stored
                        // array instead of enumerating base.Properties again. Without the cache,
                        // each read would rebuild the sequence.
                        properties =
                            base.Properties.Concat(new[] {
                                FolderPropertyDescriptor
                            }).ToArray();
                    }
                    return properties;
                }
            }
            /// <summary>
            /// Looks up a property descriptor by name and falls back to the base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // This is an ordinal, case-sensitive string comparison. A name that differs only
                // in case is not matched here and goes to the base lookup.
                if (name == FolderPropertyDescriptor.Name) { return FolderPropertyDescriptor; }
                // Every name other than Folder is resolved by the base class, including names that
                // match no property at all.
                return base.GetPropertyByName(name);
            }
            #region Construct IDE Properties
            /// <summary>
            /// Adds no checks of its own. Folder is not validated here; only the base rules report
            /// messages through addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
            }
            #endregion
            #endregion
        }
        public sealed partial class AppliesTo : AbstractTaskValidations
        {
            /// <summary>
            /// Lists every collection of this object that may contain an object of type Type at any
            /// depth. The checks use exact type equality, not assignability. For example, Type = If
            /// yields only the not-shown nodes collection, while IObjectWithChangeTracking yields
            /// three collections. The method is an iterator, so none of this runs until the result
            /// is enumerated.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // Nodes may sit in either of the two node collections, so both are searched.
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // Variables are only reached through the local variables collection.
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    // Arguments are reported only under the not-shown node collection, not under
                    // local variables.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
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
                    // Input parameter providers may appear among both shown and not-shown nodes.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Matches the direct variant's Metadata entry and adds the not-shown nodes and
                    // local variables collections, which are searched for deeper descendants.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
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
                    // Change-tracked objects may be found in the local variables and in both node
                    // collections, so all three are returned.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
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
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                // These objects may be found among the not-shown nodes and the local variables,
                // but not among the nodes shown in the tree.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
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
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content node kinds are listed only under the nodes shown in the eSpace tree. The
                // flow-control nodes further down are listed only under the not-shown collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no case matched, so the sequence ends empty. The unmatched
                // type is passed to the selector type check before the iterator finishes.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same question as above, restricted to collections that hold Type as an immediate
            /// child. Six types listed above have no case here: Argument, Assignment,
            /// IIntermediateObjectWithCommands, IObjectWithTypeConversions, IReferenceableElement
            /// and Condition. Those types reach the fallback check and yield nothing.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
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
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // An intermediate object sits directly only in the Metadata collection. The
                    // other collections in the full-depth variant only contain it further down.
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
                    // Identical to the full-depth answer for this type, so every such object
                    // reachable here is an immediate child of one of these three collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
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
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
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
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ScriptFlows.AbstractTaskValidations.LocalVariablesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ScriptNodes.Validate))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Fallback for any type without a case: the type is checked and the sequence stays
                // empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            // Override default method Get Child Collections in order to write metadata collections all together
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields four collections in a fixed order: local variables, nodes shown in the
                // tree, nodes not shown, and metadata. Anything enumerating this property sees the
                // collections in that order.
                get
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
            #region Standard Methods
            /// <summary>
            /// Creates a new instance of the AppliesTo class that is a child of the given Parent
            /// </summary>
            /// <param name="parent">Specifies the parent of the new object</param>
            /// <remarks>This constructor is used by the Visitor, which is using a Covariant parent type</remarks>
            public AppliesTo(ScriptFlows.Tutorial parent)
                : this((IParent<AppliesTo>)parent) { }

            /// <summary>
            /// Creates a new instance of the AppliesTo class that is a child of the given Parent
            /// </summary>
            /// <param name="parent">Specifies the parent of the new object</param>
            public AppliesTo(IParent<AppliesTo> parent)
                : base(parent.AsAbstractObject)
            {
                // The write lock is held while OnAfterInit runs, so the new object is not seen
                // half-initialised. The finally block releases the lock if OnAfterInit throws.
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
            /// Builds the object from a key alone, with no parent. Unlike the constructors that
            /// take a parent, it neither takes the lock nor calls OnAfterInit.
            /// </summary>
            private AppliesTo(ObjectKey key)
                : base(key)
            { }
            [ModelAPIConstructor]
            internal AppliesTo(IParent<AppliesTo> parent, ObjectKey key)
                : base(parent.AsAbstractObject, key)
            {
                // Same initialisation as the public parent constructor, but the caller supplies
                // the ObjectKey instead of the base creating one.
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
            /// Used when an undo operation rebuilds the object from serialized data. All state
            /// comes from the reader through the base constructor, and no OnAfterInit call is made
            /// here.
            /// </summary>
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This constructor is accessed by an Undo operation, which may not be used in every model.")]
            public AppliesTo(IUndoDeserializer reader) : base(reader) {}
            #endregion
            #region IDE methods
            /// <summary>
            /// Returns a new AppliesToScopeEntry on every call, wrapping this object under the
            /// given parent entry and context. No entry is reused between calls.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new AppliesToScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the base class with a cache bound to this object for its top-level scope
            /// entries. A new cache is built each time the base asks for one.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new AppliesToScopeCache(this);
            }
            #endregion
        }
    }
}
