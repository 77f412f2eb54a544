/*
 * Attaches child objects to a Task node, either as items in its widget and output-parameter lists
 * or as single children (interaction script, preparation, validations). Each list has a
 * collection-metadata field, an add method and a remove-by-index method. The add methods reassign
 * the backing field from Collections.Initialize before adding to it. The single-child initializers
 * assert that the slot is still empty before assigning it. A button rename only invalidates the
 * cached self-verification result of the Task's interactions behavior pointer.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Plugins;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public sealed partial class Task : AbstractContentNode, IReferedInScope, IReferedByName, ITopLevelTutorialWidgetParent, IObjectWithTaskValidations, ITaskNode, IObjectWithPreparation
		{


			/// <summary>
			/// Read-only metadata for the "Widgets" collection, whose getter reads _widgets
			/// directly.
			/// </summary>
			internal static readonly ReadOnlyCollectionMetadata<Task, TutorialWidgets.AbstractTopLevelWidget> WidgetsCollection = new ReadOnlyCollectionMetadata<Task, TutorialWidgets.AbstractTopLevelWidget>(false, false, "Widgets", Ressources.Model.Task.WidgetsProperty, o => (o)._widgets);
			public void AddWidgetInBatch(TutorialWidgets.AbstractTopLevelWidget child)
			{
				// The field is passed through Collections.Initialize and reassigned on every call,
				// so the Add below never runs on the field before this step.
				_widgets = Collections.Initialize<TutorialWidgets.AbstractTopLevelWidget>(_widgets, this, WidgetsCollectionMetadata);
				// The loaded flag is set only when this feature switch is on; otherwise adding a
				// widget leaves _widgetsIsLoaded unchanged.
				if(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
				{
					_widgetsIsLoaded = true;
				}
				// The Boolean result of Add is passed to AndCheckResult rather than discarded.
				global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_widgets.Add(child));
			}
			/// <summary>
			/// Does not initialize _widgets, so it relies on an earlier add having set the list,
			/// and indexInParent must be a valid position in it.
			/// </summary>
			public void RemoveWidgetAt(int indexInParent)
			{
				_widgets.RemoveAt(indexInParent);
			}
			private static readonly ChildMetadata<Task, InteractionScript, ITopLevelWidgetParent> InteractionScriptChildMetadata = new ChildMetadata<Task, InteractionScript, ITopLevelWidgetParent>(
				false, false, "InteractionScript", Ressources.Model.Action.InteractionScriptProperty, o => (o)._interactionScript, (o, val) => (o)._interactionScript = val);
			private void InitializeInteractionScript(InteractionScript child)
			{
				// Each single child may be initialized once; a second call finds the property
				// already set and fails this check.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.InteractionScript);
				this.InteractionScript = child;
			}
			internal static readonly ReadOnlyCollectionMetadata<Task, Variables.ScriptTaskOutputParameter> OutputParametersCollection = new ReadOnlyCollectionMetadata<Task, Variables.ScriptTaskOutputParameter>(false, false, "OutputParameters", Ressources.Model.Task.OutputParametersProperty, o => (o)._outputParameters);
			public void AddOutputParameter(Variables.ScriptTaskOutputParameter child)
			{
				// Same initialize-then-add order as the widgets list, but no loaded flag is set
				// here.
				_outputParameters = Collections.Initialize<Variables.ScriptTaskOutputParameter>(_outputParameters, this, OutputParametersCollectionMetadata);
				global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_outputParameters.Add(child));
			}
			public void RemoveOutputParameterAt(int indexInParent)
			{
				// Like RemoveWidgetAt, this assumes _outputParameters was already set by an add.
				_outputParameters.RemoveAt(indexInParent);
			}
			private static readonly ChildMetadata<Task, ScriptFlows.TaskPreparation, IObjectWithPreparation> TaskPreparationChildMetadata = new ChildMetadata<Task, ScriptFlows.TaskPreparation, IObjectWithPreparation>(
				false, false, "Preparation", Ressources.Model.Task.TaskPreparationProperty, o => (o)._preparation, (o, val) => (o)._preparation = val);
			private void InitializeTaskPreparation(ScriptFlows.TaskPreparation child)
			{
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Preparation);
				this.Preparation = child;
			}
			
			private static readonly ChildMetadata<Task, ScriptFlows.TaskValidations, IObjectWithTaskValidations> TaskValidationsChildMetadata = new ChildMetadata<Task, ScriptFlows.TaskValidations, IObjectWithTaskValidations>(
				false, false, "TaskValidations", Ressources.Model.Task.TaskValidationsProperty, o => (o)._taskValidations, (o, val) => (o)._taskValidations = val);
			private void InitializeTaskValidations(ScriptFlows.TaskValidations child)
			{
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.TaskValidations);
				this.TaskValidations = child;
			}
			
			private void InvalidateSelfVerifyCache(Pointer pointer)
			{
				pointer.InvalidateSelfVerifyCache();
			}
			/// <summary>
			/// oldName and newName are not read; any rename triggers the same cache invalidation.
			/// </summary>
			public void ApplyButtonTransition(string oldName, string newName)
			{
				InvalidateSelfVerifyCache(HasActionBehaviorPointers.ScriptNodes_Task_Interactions_Behavior);
			}
		}
	}
}
