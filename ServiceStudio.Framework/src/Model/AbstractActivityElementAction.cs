/*
 * Keeps a parent's start and close activity element actions in step with what the parent allows,
 * and exposes each such action through signature and parameter-provider interfaces.
 * SynchronizeActivityElementActions creates a missing StartActivity or CloseActivity when its kind
 * is allowed in the parent. It then reorders every child action's synthetic inputs to follow the
 * parent's non-embedded activity outputs. OnAfterInit builds those synthetic inputs; the
 * reordering looks each one up with Single, so it fails for an output that has no synthetic input
 * yet. The interface members only read; setting the name or adding a parameter throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;

using Key = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;
using ProcessNodes = global::ServiceStudio.Model.ProcessNodes; using ActivityElementActions = global::ServiceStudio.Model.ActivityElementActions; using Nodes = ServiceStudio.Model.Nodes; using Variables = global::ServiceStudio.Model.Variables; using Flows = global::ServiceStudio.Model.Flows; using TestFlows = global::ServiceStudio.Model.TestFlows; 
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
namespace ServiceStudio.Model
{
    public partial class AbstractActivityElementAction
    {
        #region IActionSignature
        IEnumerable<IInputParameterSignature> IActionSignature.InputParameters
        {
            // OfType skips parameters that do not implement the signature interface instead of
            // throwing as Cast would.
            get { return InputParameters.OfType<IInputParameterSignature>(); }
        }

        IEnumerable<IOutputParameterSignature> IActionSignature.OutputParameters
        {
            get { return OutputParameters.OfType<IOutputParameterSignature>(); }
        }
        #endregion

        #region IFlowSignature

        string IFlowSignature.Name
        {
            get { return Name; }
            set { throw new InvalidOperationException("Property Name is not writable"); }
        }
        #endregion

        #region IInputParametersProvider
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
        {
            // Declared inputs come first, then the synthetic ones built from the parent's
            // parameters; Cast throws if any element lacks IInputParameter.
            get { return InputParameters.Cast<IInputParameter>().Concat(SyntheticInputParameters.Cast<IInputParameter>()); }
        }

        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter
        {
            // Matches AddNewParameter, which always throws, so callers that check this flag first
            // never reach that exception.
            get { return false; }
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
        {
            // No kind is reported because no parameter can be added here.
            get { return null; }
        }

        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            throw new InvalidOperationException();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns the first direct child of type ActionType, or null when there is none; the
        /// create and delete helpers use the null check to test presence.
        /// </summary>
        public static ActionType GetActivityElementAction<ActionType>(IParent<AbstractActivityElementAction> parent)
            where ActionType : AbstractActivityElementAction
        {
            return parent.AsAbstractObject
                         .GetDirectChildrenOfType<AbstractActivityElementAction>()
                         .OfType<ActionType>()
                         .FirstOrDefault();
        }

        /// <summary>
        /// Runs the constructor only when no ActionType child exists, so repeated synchronization
        /// adds no duplicate; the result is discarded, and the callers' lambdas pass the parent to
        /// the new action.
        /// </summary>
        private static void CreateActivityElementActionIfNeeded<ActionType>(IParent<AbstractActivityElementAction> parent, Func<ActionType> constructor)
            where ActionType : AbstractActivityElementAction
        {
            var foundAction = GetActivityElementAction<ActionType>(parent);
            bool mustCreate = foundAction == null;

            if(mustCreate)
                constructor();
        }

        /// <summary>
        /// Deletes only the first matching child found, and does nothing when there is none.
        /// </summary>
        private static void DeleteActivityElementActionIfNeeded<ActionType>(IParent<AbstractActivityElementAction> parent)
            where ActionType : AbstractActivityElementAction
        {
            var foundAction = GetActivityElementAction<ActionType>(parent);
            bool mustDelete = foundAction != null;

            if(mustDelete)
                foundAction.Delete();
        }
        #endregion

        #region Static Methods
        public static void SynchronizeActivityElementActions(IParent<AbstractActivityElementAction> parent)
        {
            if (AbstractActivityElementActionKind<ActivityElementActions.StartActivity.Kind>.Instance.IsAllowedIn(parent.AsAbstractObject))
                CreateActivityElementActionIfNeeded(parent, () => new ActivityElementActions.StartActivity(parent));

            if (AbstractActivityElementActionKind<ActivityElementActions.CloseActivity.Kind>.Instance.IsAllowedIn(parent.AsAbstractObject))
                CreateActivityElementActionIfNeeded(parent, () => new ActivityElementActions.CloseActivity(parent));

            // For every child action, the synthetic inputs are ordered like the parent's
            // non-embedded activity outputs, e.g. outputs A (embedded), B, C give the order B, C;
            // Single throws when an output has no synthetic input or more than one pointing at it.
            foreach (var activityAction in parent.AsAbstractObject.GetDirectChildrenOfType<AbstractActivityElementAction>())
                activityAction.SyntheticInputParameters.SetOrderTo(from input in ((IInputParametersProvider)parent).Parameters.OfType<Variables.AbstractActivityOutput>()
                                                                   where input.ActivityInput != ActivityInputType.Embedded
                                                                   select activityAction.SyntheticInputParameters.Single(syntheticInput => syntheticInput.ConcreteInputParameter == input));
        }

        #endregion

        #region AbstractElementActionSignature
        public override void OnAfterInit()
        {
            // Base initialization runs first; then one synthetic input is made per parent
            // parameter, named after it and pointing at it, skipping only activity outputs marked
            // Embedded, which leaves parameters of any other kind included.
            base.OnAfterInit();
            
            (from param in ((IInputParametersProvider)Parent).Parameters
             where !(param is Variables.AbstractActivityOutput) || ((Variables.AbstractActivityOutput)param).ActivityInput != ActivityInputType.Embedded
             select param).Apply(input => new Variables.SyntheticInputParameter(this, input.AsAbstractObject.Name, input));
        }

        public override string GetNameUsedInReference(AbstractObject referer)
        {
            // Built from the grandparent's name, a backslash and this action's name, e.g.
            // grandparent "P" and action "S" give "P\S"; the referer does not change the result.
            return Parent.AsAbstractObject.GetParent().Name + "\\" + Name;
        }

        public override bool IsVisibleOnActionFlow(Flows.AbstractActionFlow actionFlow, Nodes.AbstractExecuteActionKind kindToMatch)
        {
            // Even when the base rule shows the action, it stays hidden on any test flow.
            return base.IsVisibleOnActionFlow(actionFlow, kindToMatch) && 
                !(actionFlow is TestFlows.AbstractTestFlow);
        }
        #endregion

        public abstract AbstractActivityElementActionKind AbstractActivityElementActionKind { get; }

        /// <summary>
        /// Sealed so subclasses supply their kind only through AbstractActivityElementActionKind.
        /// </summary>
        sealed public override AbstractElementActionSignatureKind AbstractElementActionSignatureKind
        {
            get { return AbstractActivityElementActionKind; }
        }

        /// <summary>
        /// Hides the base Parent with a typed view; the cast throws if the parent does not
        /// implement IParent&lt;AbstractActivityElementAction&gt;.
        /// </summary>
        public new IParent<AbstractActivityElementAction> Parent
        {
            get { return (IParent<AbstractActivityElementAction>) GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the typed parent together with this action, so the action runs against both.
            action.Execute<Model.AbstractActivityElementAction>(Parent, this);
        }
    }
}
