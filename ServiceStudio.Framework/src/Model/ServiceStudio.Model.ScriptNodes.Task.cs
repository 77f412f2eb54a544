/*
 * Defines the part of a script task node that owns its own children: a sequence of output
 * parameters, one preparation flow, one validations flow, a lazily loaded sequence of top-level
 * tutorial widgets and one interaction script, on top of the local variables, metadata and links
 * it inherits. Generic model code reaches these children by collection index.
 * AcceptsKindInCollection decides what may be inserted, TryGetChildCollection returns the backing
 * store and ChildCollections lists every slot. During a merge, MergeSequencesOrder aligns the
 * order of the two sequence slots with the matched foreign task. Two type-lookup iterators tell
 * searches which slots can hold an object of a given type, either at any depth or as an immediate
 * child.
 */
using System.Diagnostics;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Links;
using BridaNia.Internal.Db;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;


namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public sealed partial class Task : Nodes.AbstractContentNode, IReferedInScope, IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectSignature, ITopLevelTutorialWidgetParent, ITopLevelWidgetParent, IObjectWithTaskValidations, ITaskNode, INode, IObjectWithPreparation
		{
			public static readonly PropertyMetadata InteractionScriptPropertyMetadata; // assigned nowhere in the first commit
			public static readonly PropertyMetadata OutputParametersPropertyMetadata; // assigned nowhere in the first commit
			public static readonly PropertyMetadata PreparationPropertyMetadata; // assigned nowhere in the first commit
			public static readonly PropertyMetadata TaskValidationsPropertyMetadata; // assigned nowhere in the first commit
			public static readonly PropertyDescriptors.PropertyDescriptor<Task, InteractionScript> InteractionScriptPropertyDescriptor; // assigned nowhere in the first commit
			public static readonly PropertyDescriptors.PropertyDescriptor<Task, ISSSequence<Variables.ScriptTaskOutputParameter>> OutputParametersPropertyDescriptor; // assigned nowhere in the first commit
			public static readonly PropertyDescriptors.PropertyDescriptor<Task, ScriptFlows.TaskPreparation> PreparationPropertyDescriptor; // assigned nowhere in the first commit
			public static readonly PropertyDescriptors.PropertyDescriptor<Task, ScriptFlows.TaskValidations> TaskValidationsPropertyDescriptor; // assigned nowhere in the first commit
			public static readonly PropertyMetadata WidgetsPropertyMetadata; // assigned nowhere in the first commit
			public static readonly PropertyDescriptors.PropertyDescriptor<Task, ISSSequence<TutorialWidgets.AbstractTopLevelWidget>> WidgetsPropertyDescriptor; // assigned nowhere in the first commit
			/// <summary>
			/// Backing values for ShowInTaskList and ShowAsInfoTask. The getters read them
			/// directly, while public writes go through the SetShow... methods instead of assigning
			/// here.
			/// </summary>
			private bool _showInTaskList;
			private bool _showAsInfoTask;
			/// <summary>
			/// Passed by ref from TryGetChildCollection to EnsureCacheableCollectionIsLoaded, so
			/// that helper can update it. The Widgets getter and MergeSequencesOrder read _widgets
			/// without consulting this flag.
			/// </summary>
			private bool _widgetsIsLoaded;
			/// <summary>
			/// Sequence slots start as empty sequences rather than null, so a new task can be
			/// enumerated and merged at once. The single-object slots below start null.
			/// </summary>
			internal ISSSequence<Variables.ScriptTaskOutputParameter> _outputParameters = Collections.EmptySequence<Variables.ScriptTaskOutputParameter>();
			/// <summary>
			/// Holds at most one flow. TryGetChildCollection wraps it with Collections.ToSSSequence
			/// so callers see it as a collection like the others.
			/// </summary>
			internal ScriptFlows.TaskPreparation _preparation = null;
			internal ScriptFlows.TaskValidations _taskValidations = null;
			/// <summary>
			/// Loaded on demand. Until TryGetChildCollection runs with skipUnloadedObjects false,
			/// this may still be the initial empty sequence.
			/// </summary>
			internal ISSSequence<TutorialWidgets.AbstractTopLevelWidget> _widgets = Collections.EmptySequence<TutorialWidgets.AbstractTopLevelWidget>();
			internal InteractionScript _interactionScript = null;

			public bool ShowAsInfoTask
			{
				get { return _showAsInfoTask; }
				// The setter forwards to SetShowAsInfoTask tagged SetReason.PropertyChanged rather
				// than writing the field, so a plain property assignment is always reported with
				// that reason.
				set { SetShowAsInfoTask(value, SetReason.PropertyChanged); }
			}

			public bool ShowInTaskList
			{
				get { return _showInTaskList; }
				// The setter follows the same route as ShowAsInfoTask, through SetShowInTaskList
				// with SetReason.PropertyChanged.
				set { SetShowInTaskList(value, SetReason.PropertyChanged); }
			}

			public ISSSequence<TutorialWidgets.AbstractTopLevelWidget> Widgets
			{
				get { return _widgets; }
				// Only this class can replace the sequence. != compares references, so assigning
				// the same instance registers nothing. CreateChangeField runs before the
				// assignment, while _widgets still holds the old sequence. The getter returns the
				// field as it is, with no lazy load.
				private set { if (_widgets != value) { Operations.CreateChangeField(this, _widgetsGetter, _widgetsSetter); _widgets = value; } }
			}

			// OutputParameters
			public ISSSequence<ServiceStudio.Model.Variables.ScriptTaskOutputParameter> OutputParameters
			{
				get { return _outputParameters; }
				// This follows the same pattern as Widgets: nothing is registered for the same
				// reference, and the change is registered before the field is overwritten.
				private set { if (_outputParameters != value) { Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter); _outputParameters = value; } }
			}

			// Preparation
			public ServiceStudio.Model.ScriptFlows.TaskPreparation Preparation
			{
				get { return _preparation; }
				// Replacing the single preparation flow, including setting it to null, goes
				// through the same register-then-assign step.
				private set { if (_preparation != value) { Operations.CreateChangeField(this, _preparationGetter, _preparationSetter); _preparation = value; } }
			}

			// TaskValidations
			public ServiceStudio.Model.ScriptFlows.TaskValidations TaskValidations
			{
				get { return _taskValidations; }
				// This uses the same register-then-assign step as Preparation, for the single
				// validations flow.
				private set { if (_taskValidations != value) { Operations.CreateChangeField(this, _taskValidationsGetter, _taskValidationsSetter); _taskValidations = value; } }
			}

			// InteractionScript
			public InteractionScript InteractionScript
			{
				get { return _interactionScript; }
				// This uses the same register-then-assign step, for the single interaction script
				// slot.
				private set { if (_interactionScript != value) { Operations.CreateChangeField(this, _interactionScriptGetter, _interactionScriptSetter); _interactionScript = value; } }
			}

			/// <summary>
			/// Runs the inherited sequence merge first, then merges order for this task's own
			/// reorderable sequences. Preparation, TaskValidations and InteractionScript hold at
			/// most one object each, so they have no order to merge.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();

				// Direct cast: if the matched foreign object is not a Task, this throws
				// InvalidCastException, so the match must pair a task with a task.
				var typedMatch = (ServiceStudio.Model.ScriptNodes.Task)Match.ForeignObject;

				// When the match skips a collection, the local order of that collection is left
				// untouched.
				if (!Match.SkipProperty(CollectionIndex.OutputParameters))
				{
					// A null local sequence skips the merge. A ChildMoved update is raised only
					// when MergeOrderWith reports that it changed something, so an unchanged order
					// sends no notification.
					if (OutputParameters != null && OutputParameters.MergeOrderWith(typedMatch.OutputParameters))
					{
						OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, default, default, default);
					}
				}
				// Same steps for the widgets. Widgets is read without forcing the lazy load, so
				// this merges whatever _widgets holds at this moment.
				if (!Match.SkipProperty(CollectionIndex.Widgets))
				{
					if (Widgets != null && Widgets.MergeOrderWith(typedMatch.Widgets))
					{
						OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildMoved, default, default, default);
					}
				}


			}

			/// <summary>
			/// Yields all eight child slots: this task's five own slots first, then the three
			/// inherited ones. Consumers that walk children see them in this order.
			/// </summary>
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InteractionScriptCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return LinksCollectionMetadata;
				}
			}

			/// <summary>
			/// Insertion gate. Each own slot compares the offered kind with == against one
			/// singleton Instance, and the kind must also pass IsAllowedIn for this task. Widgets
			/// is the exception: any AbstractTopLevelWidgetKind qualifies. For example, the
			/// ScriptTaskOutputParameter kind offered to OutputParameters returns true only if
			/// IsAllowedIn(this) holds, while the same kind offered to Preparation returns false.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.OutputParameters:
						return childKind == ServiceStudio.Model.Variables.AbstractGenericOutputParameterKind<ServiceStudio.Model.Variables.ScriptTaskOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.Preparation:
						return childKind == ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlowKind<ServiceStudio.Model.ScriptFlows.TaskPreparation.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.TaskValidations:
						return childKind == ServiceStudio.Model.ScriptFlows.AbstractTaskValidationsKind<ServiceStudio.Model.ScriptFlows.TaskValidations.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.Widgets:
						return childKind is ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
					case CollectionIndex.InteractionScript:
						// InteractionScript uses the plain AbstractObjectKind singleton, not a
						// specialised abstract kind like the flows above.
						return childKind == AbstractObjectKind<InteractionScript.Kind>.Instance && childKind.IsAllowedIn(this);
					default:
						// Inherited slots such as local variables, metadata and links are judged
						// by the base class.
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Maps an index to its live store. Single-object slots come back wrapped by
			/// Collections.ToSSSequence, and the sequence slots come back as the fields themselves.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.OutputParameters:
						return _outputParameters;
					case CollectionIndex.Preparation:
						return Collections.ToSSSequence(_preparation);
					case CollectionIndex.TaskValidations:
						return Collections.ToSSSequence(_taskValidations);
					case CollectionIndex.Widgets:
						// With skipUnloadedObjects set, no load is triggered and the widget
						// sequence is returned as currently held. Otherwise the helper gets a
						// lambda reading _widgets and the flag by ref.
						if (!skipUnloadedObjects)
						{
							EnsureCacheableCollectionIsLoaded(() => _widgets, CollectionIndex.Widgets, ref _widgetsIsLoaded);
						}
						// _widgets is read again after the load call, so the result reflects
						// anything the helper stored into the field.
						return _widgets;
					case CollectionIndex.InteractionScript:
						return Collections.ToSSSequence(_interactionScript);
					default:
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}

			/// <summary>
			/// Lists which slots can contain an object of type Type at any depth, so searches can
			/// skip the others. Type is matched by exact typeof equality, not assignability, so an
			/// unlisted type, even a subclass of a listed one, matches no branch. Being an
			/// iterator, the body runs only when the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				// For nodes, only the two flow slots and the widgets are listed. The Directly
				// variant has no AbstractNode branch, so nodes are found only below the first
				// level of these slots.
				if (typeof(Type) == typeof(AbstractNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					// yield break ends the sequence here, so only the matching branch contributes
					// and the fallback check at the end is never reached for a listed type.
					yield break;
				}
				else if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables sit directly in local variables and output parameters.
					// TaskValidations and Widgets appear here but not in the Directly variant, so
					// variables occur only deeper inside them.
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Argument))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Assignment))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IAction))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IDestination))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IIfWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					// Only the output parameter slot is searched for parameters. Nothing in the
					// flows or widgets is listed for this type.
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					// This branch returns all eight slots, and it is the only branch that includes
					// Metadata. Besides this branch, only IObjectWithMetadata lists
					// InteractionScript.
					yield return MetadataCollectionMetadata;
					yield return InteractionScriptCollectionMetadata;
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					// The order differs from most branches, with Widgets before the flows. Callers
					// receive slots in the yield order.
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InteractionScriptCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableLabel))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IParameter))
				{
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Assign))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Comment))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.End))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.ForEach))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.If))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Start))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Nodes.Switch))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ExecuteScriptAction))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Pointer))
				{
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(Validate))
				{
					// Validate is listed for TaskValidations and Widgets but not for Preparation.
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.List))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTask))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTasksContainer))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;

					yield break;
				}


				// Reached only when no branch matched.
				// CheckIfTypeIsInTypesForESpaceElementSelector is called with the unmatched type,
				// and the enumeration then ends without yielding anything.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Narrower counterpart of the method above: it lists slots that hold Type as immediate
			/// children. Every list here is a subset of the matching list above. For example,
			/// IAction gives Preparation and TaskValidations here but also Widgets above. Types
			/// found only deeper, such as AbstractNode, Validate or SubTask, have no branch here
			/// and fall through to the final check.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IAction))
				{
					// Actions are immediate children only of the two flow slots. Inside widgets
					// they occur only at lower levels, which is why the transitive list adds
					// Widgets.
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IIfWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInlineExpressionWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					// Only Metadata and InteractionScript are listed as direct holders, whereas
					// the transitive answer for this type covers all eight slots.
					yield return MetadataCollectionMetadata;
					yield return InteractionScriptCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					// Identical to the transitive list: every own slot plus Links and
					// LocalVariables, and never Metadata.
					yield return LinksCollectionMetadata;
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return PreparationCollectionMetadata;
					yield return TaskValidationsCollectionMetadata;
					yield return WidgetsCollectionMetadata;
					yield return InteractionScriptCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IParameter))
				{
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return LocalVariablesCollectionMetadata;
					yield return OutputParametersCollectionMetadata;
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(IWidget))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.List))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.SubTasksContainer))
				{
					yield return WidgetsCollectionMetadata;

					yield break;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
				{
					yield return OutputParametersCollectionMetadata;

					yield break;
				}
				

				// Same fallback as above. An unmatched type yields no slot after the check has
				// been called.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
