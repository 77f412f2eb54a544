/*
 * Builds and describes user script action flows in the model. CreateUserScriptAction gives a new
 * action an id one above the last model entry's id, registers it with the weak reference manager,
 * and seeds it with a Start node linked to an End node plus an exception catcher. The private
 * Add/Remove helpers grow or shrink the input, output and local variable sequences, initialising
 * each sequence before adding to it. The rest of the file maps an element type either to the child
 * collections that can hold it or to the type selector check, in a branch order that matches the
 * selector type array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ScriptNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using Switch = ServiceStudio.Model.Nodes.Switch;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        #region Classes
        public sealed partial class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget, IInputParametersProvider, IReferedByName, IReferedInScope,
            IObjectWithCustomizableIcon, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
        {
         public override IEnumerable<AbstractObject> ChildrenObjects
         {
            get
            {
               // Children from the base flow come first, so callers walking the tree see nodes
               // before the folder.
               foreach (AbstractObject child in base.ChildrenObjects)
               {
                  yield return child;
               }
               // The folder is optional and is only yielded when one was assigned, so an action
               // with no folder adds nothing here.
               if (_folder != null)
               {
                  yield return _folder;
               }
            }
         }

            #region Property Metadata

            #endregion

        #region Fields

        /// <summary>
        /// The name is tagged as a common property under the key "Name", while the description has
        /// no property metadata.
        /// </summary>
        [PropertyMetadata("Name", PropertyOptions.Common)]
        private string _name;
        private string? _description;

        private bool _isFunction = false;

        [Aspect("ServerCore")]
        private Byte[]? _image;

        [Aspect("ServerCore")]
        private bool _hasValidations = false;

        [PropertyMetadata("Folder")]
        private AbstractModelFolder? _folder;
        /// <summary>
        /// Input parameters accept only AbstractVariable subtypes and take part in copy-paste and
        /// undo. The field starts as an empty sequence rather than null.
        /// </summary>
        [ContainsAmong(typeof(AbstractVariable))]
        [NoClassification]
        [CollectionMetadata(CollectionOptions.CopyPaste | CollectionOptions.Undo)]
        private ISSSequence<GenericInputParameter> _inputParameters = new global::ServiceStudio.Model.Collections.SSSequence<GenericInputParameter>();

        /// <summary>
        /// Output parameters accept AbortMessage and AbortTimeout as well as variables, unlike the
        /// input and local collections, which accept variables only.
        /// </summary>
        [ContainsAmong(typeof(AbstractVariable), typeof(AbortMessage), typeof(AbortTimeout))]
        [NoClassification]
        [CollectionMetadata(CollectionOptions.CopyPaste | CollectionOptions.Undo)]
        private ISSSequence<GenericOutputParameter> _outputParameters = new global::ServiceStudio.Model.Collections.SSSequence<GenericOutputParameter>();

        /// <summary>
        /// Local variables follow the same rules as input parameters: variables only, with
        /// copy-paste and undo enabled.
        /// </summary>
        [ContainsAmong(typeof(AbstractVariable))]
        [NoClassification]
        [CollectionMetadata(CollectionOptions.CopyPaste | CollectionOptions.Undo)]
        private ISSSequence<LocalVariable> _localVariables = new global::ServiceStudio.Model.Collections.SSSequence<LocalVariable>();

        private bool _hasValidationsValueIsValid = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the id is required. Folder and description may stay null, and the name falls back
        /// to DEFAULT_NAME.
        /// </summary>
        public UserScriptAction(IIdentifier id, string name = DEFAULT_NAME, AbstractModelFolder modelFolder = null, string description = null) :
            base(id)
        {
            _name = name;
            _folder = modelFolder;
            _description = description;
        }

        /// <summary>
        /// Standard ISSSerializable constructor
        /// </summary>
        /// <param name="id"></param>
        public UserScriptAction(IIdentifier id) :
            base(id)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Makes a new action from an existing one's name, folder and description, read through
        /// sd.ScriptAction. Its children, parameters and variables are not carried over, so the
        /// result holds only the fresh Start/End skeleton.
        /// </summary>
        public static UserScriptAction CreateUserScriptAction(ModelRoot model, UserScriptAction sd)
        {
            return CreateUserScriptAction(model, sd.ScriptAction.Name, sd.ScriptAction.Folder, sd.ScriptAction.Description);
        }
        public static UserScriptAction CreateUserScriptAction(ModelRoot model, string name, AbstractModelFolder folder, string description)
        {
            // Takes the id of the last model entry as the current maximum. For example, if
            // GetNumOfots() returns 5 and entry 4 has id 42, the new action gets id 43. An empty
            // model leaves maxId at 0, so the id is 1.
            var maxId = 0;
            if (model.GetNumOfots() > 0)
                maxId = model.GetOt(model.GetNumOfots() - 1).Identifier.Id;

            // The description is assigned through the property initializer, not passed to the
            // constructor, so whatever the Description setter does runs for it.
            UserScriptAction usa = new UserScriptAction(model.CreateIdentifier(maxId + 1), name, folder) { Description = description };
            // Registering the action under its identifier lets code that resolves identifiers
            // through the weak reference manager find this new object.
            WeakReferenceManager.AddObjectWithIdentifier(usa.Identifier, usa);

            // Create an Empty Start
            var start = new Start(model.CreateIdentifier(-1), false) { Name = "Start" };
            WeakReferenceManager.AddObjectWithIdentifier(start.Identifier, start);
            // Start is added to the flow's children before End, so it comes first in the children
            // sequence.
            usa.Children.Add(start);

            var end = new End(model.CreateIdentifier(-1), false) { Name = "End" };
            WeakReferenceManager.AddObjectWithIdentifier(end.Identifier, end);
            usa.Children.Add(end);

            // The link is not kept in a local. It receives Start's Children and End's Parents
            // collections, so Start and End must both exist before this line runs.
            new NodeLink(model.CreateIdentifier(-1), false, codir: start.Children, codid: end.Parents);

            // The exception catcher is given the flow's Children collection directly, and its
            // reference is not kept either, just like the link above.
            new ExceptionCatcher(model.CreateIdentifier(-1), false, usa.Children);
            return usa;
        }

        /// <summary>
        /// A null name is rejected here before the model helper is asked to validate it.
        /// </summary>
        public static bool IsValidNewName(string newName)
        {
            return newName != null && ModelHelper.IsValidNewNameForUserScriptAction(newName);
        }

        #region Collection management methods

        /// <summary>
        /// The collection is passed through Collections.Initialize and assigned back before the
        /// add, so the sequence is in its initialised state when the child goes in. AndCheckResult
        /// is applied to the add's result.
        /// </summary>
        private static void AddInputParameter(UserScriptAction obj, GenericInputParameter child)
        {
            obj.InputParameters = Collections.Initialize(obj.InputParameters, obj, InputParametersCollectionMetadata);
            obj.InputParameters.Add(child).AndCheckResult();
        }

        /// <summary>
        /// Removes by position only. The child argument is not read, so indexInParent must point at
        /// the child's actual slot.
        /// </summary>
        private static void RemoveInputParameter(UserScriptAction obj, GenericInputParameter child, int indexInParent)
        {
            obj.InputParameters.RemoveAt(indexInParent);
        }

        /// <summary>
        /// Mirrors AddInputParameter for outputs: the collection is initialised and stored back,
        /// then the add result is checked.
        /// </summary>
        private static void AddOutputParameter(UserScriptAction obj, GenericOutputParameter child)
        {
            obj.OutputParameters = Collections.Initialize(obj.OutputParameters, obj, OutputParametersCollectionMetadata);
            obj.OutputParameters.Add(child).AndCheckResult();
        }

        /// <summary>
        /// Like the input version, this removes at indexInParent and does not look at the child.
        /// </summary>
        private static void RemoveOutputParameter(UserScriptAction obj, GenericOutputParameter child, int indexInParent)
        {
            obj.OutputParameters.RemoveAt(indexInParent);
        }

        /// <summary>
        /// Local variables follow the same pattern of initialising, storing back and then adding
        /// with a checked result.
        /// </summary>
        private static void AddLocalVariable(UserScriptAction obj, LocalVariable child)
        {
            obj.LocalVariables = Collections.Initialize(obj.LocalVariables, obj, LocalVariablesCollectionMetadata);
            obj.LocalVariables.Add(child).AndCheckResult();
        }

        /// <summary>
        /// Index-based removal, so the position must be valid in LocalVariables.
        /// </summary>
        private static void RemoveLocalVariable(UserScriptAction obj, LocalVariable child, int indexInParent)
        {
            obj.LocalVariables.RemoveAt(indexInParent);
        }

        #endregion

        /// <summary>
        /// Whatever the tag name, no additional import data is supplied for this type.
        /// </summary>
        [Import]
        public static IImportAdditionalData OnImport(string tagName)
        {
            return null;
        }

        #endregion

        #region AbstractObject Methods

        /// <summary>
        /// The override forwards to the public instance property, so both read the same list of
        /// types.
        /// </summary>
        protected override Type[] TypesForESpaceElementSelector
        {
            get
            {
                return TypesForESpaceElementSelectorThroughInstance;
            }
        }

        /// <summary>
        /// Each access builds a new array. Its 45 types appear in the same order as the branches of
        /// GetCollectionMetadatasThroughType, and a type added here without a matching branch would
        /// reach the final type selector check.
        /// </summary>
        public Type[] TypesForESpaceElementSelectorThroughInstance => new Type[] { typeof(AbstractNode), typeof(AbstractVariable), typeof(Argument),
            typeof(Assignment), typeof(IDestination), typeof(IDownloadAndOpenTarget), typeof(IInputOrOutputParameter), typeof(IInputParameter),
            typeof(IInputParametersConsumer), typeof(IInputParametersProvider), typeof(IIntermediateObject), typeof(IIntermediateObjectWithCommands),
            typeof(INodeWithFlowInNameUsedInReference), typeof(IObjectWithCalculatedName), typeof(IObjectWithChangeTracking), typeof(IObjectWithDefaultValue),
            typeof(IObjectWithDestinationProperty), typeof(IObjectWithMetadata), typeof(IObjectWithPropertiesReferedByName), typeof(IObjectWithTypeConversions),
            typeof(IObjectWithTypeProperty), typeof(IObjectWithWritableLabel), typeof(IObjectWithWritableName), typeof(IParameter), typeof(IReferedByName),
            typeof(IReferenceableElement), typeof(ITreeElementWithTypeHierarchyRoot), typeof(IWatchable), typeof(Condition), typeof(AbstractContentNode),
            typeof(AbstractGoToDestinationNode), typeof(AbstractSMSContentNode), typeof(AbstractWebContentNode), typeof(AbstractWebInteractiveContentNode),
            typeof(Assign), typeof(Comment), typeof(End), typeof(ForEach), typeof(If), typeof(Start), typeof(Switch), typeof(ExecuteScriptAction), typeof(Validate),
            typeof(AbstractInputParameter), typeof(AbstractOutputParameter) };

        /// <summary>
        /// The generic parameter is named Type, so typeof(Type) means the type argument, not
        /// System.Type. Matching is by exact equality, so a subtype only matches through its own
        /// branch. Since this is an iterator, nothing runs, not even the final check, until the
        /// caller enumerates. For example, &lt;IParameter&gt; yields the input metadata and then
        /// the output metadata.
        /// </summary>
        public static IEnumerable<CollectionMetadata> GetCollectionMetadatasThroughType<Type>()
        {
            // If we already know the Type from the T generic type we return directly the correct collection
            if (typeof(Type) == typeof(AbstractNode))
            {
                // Nodes can sit in either node collection, so both are yielded, shown nodes first.
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractVariable))
            {
                // Variables may be inputs, outputs or locals, so all three variable collections
                // are yielded in that order.
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Argument))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assignment))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDestination))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // Both parameter collections are yielded, but locals are left out.
            if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // Only the inputs collection is yielded for this type.
            if (typeof(Type) == typeof(IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersConsumer))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IInputParametersProvider))
            {
                // The flow itself implements IInputParametersProvider, yet only the two node
                // collections are yielded here.
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                // This is the only branch that yields MetadataCollectionMetadata, and it yields it
                // before the nodes and variable collections.
                yield return MetadataCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
            {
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
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                // Change tracking covers both node collections and all three variable collections.
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            // Unlike the broader branches, this one leaves out the shown node collection and keeps
            // the hidden nodes plus all variables.
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeConversions))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableLabel))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IParameter))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata; yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                // The order differs from the other branches: the parameter collections come before
                // the hidden node collection, and locals are left out.
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return InputParametersCollectionMetadata; yield return OutputParametersCollectionMetadata; yield return LocalVariablesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Condition))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // This content node type and the others below it map to shown nodes only, while flow
            // elements such as Assign or If map to hidden nodes.
            if (typeof(Type) == typeof(AbstractContentNode))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractGoToDestinationNode))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractSMSContentNode))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWebContentNode))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
            {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Assign))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Comment))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(End))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ForEach))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(If))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // Start, like the End, ForEach and Switch branches nearby, maps only to the hidden
            // node collection.
            if (typeof(Type) == typeof(Start))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Switch))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ExecuteScriptAction))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Validate))
            {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }
            // This type maps only to InputParametersCollectionMetadata, which matches its single
            // target collection.
            if (typeof(Type) == typeof(AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // This is the last explicit branch. It maps to outputs only, and any unmatched type
            // then falls through to the type selector check.
            if (typeof(Type) == typeof(AbstractOutputParameter))
            {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // At the end of the list of tests, we will want to check if there are User Types
            // If the Type is unknown we throw an exception if it is indeed a child of AbstractObject (meaning it is a type used on the ESpace)
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region IExecuteScriptActionTarget

        #endregion

        #endregion
    }
    }
}
