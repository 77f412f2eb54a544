/*
 * Creates a service method that wraps a user action and can switch off that action's Public flag.
 * CreateServiceApiMethodFromAction clones the action's input and output parameters into a new
 * service method. It then lays out a vertical flow of Start, an ExecuteAction that calls the
 * original action, an optional Assign and End, and returns a result that opens the new method.
 * ResetPublicFlag clears the action's Public property unless that property is read-only.
 * ExposeActionCommands calls ResetPublicFlag first and then the create method.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

internal static class ServiceActionExposer
{
    #region Internal methods

    internal static CommandResult CreateServiceApiMethodFromAction(UserAction userAction, IPresenter targetPresenter)
    {
        // The method is named after the action with a fixed prefix, so an action called GetOrder
        // yields Exposed_GetOrder.
        ServiceAPIMethod serviceMethod = new(userAction.OwnerESpace, "Exposed_" + userAction.Name);

        // copy inputParams
        foreach (var param in ((ServiceStudio.Model.Interfaces.IInputParametersProvider)userAction).Parameters)
        {
            // Each input parameter is cloned into the new method, so its inputs mirror the
            // action's inputs.
            ObjectCloner.CloneObject(param.AsAbstractObject, serviceMethod);
        }

        foreach (GenericOutputParameter outputParameter in userAction.OutputParameters)
        {
            // Output parameters are cloned the same way, giving the method outputs with the
            // action's names that the Assign step below fills.
            ObjectCloner.CloneObject(outputParameter, serviceMethod);
        }

        serviceMethod.Description = userAction.Description;

        Pair<Pair<int, int>, Pair<int, int>> standardNodesCoordinates = serviceMethod.GetStandardNodesCoordinates();
        int left = standardNodesCoordinates.First.First;
        int top = standardNodesCoordinates.First.Second;
        // The gap is half the vertical distance between the two standard coordinate pairs, with
        // integer division. For example, a top of 10 and a second y of 110 give a gap of 50, which
        // places nodes at 10, 60, 110 and, when an Assign exists, 160.
        int gap = (standardNodesCoordinates.Second.Second - top) / 2;

        //Create nodes
        AbstractNode startNode = Start.Kind.Instance.CreateInstanceInParent(serviceMethod);
        startNode.X = left;
        startNode.Y = top;

        ExecuteAction execute = (ExecuteAction)AbstractExecuteActionKind<ExecuteAction.Kind>.Instance.CreateInstanceInParent(serviceMethod);
        execute.X = left;
        execute.Y = startNode.Y + gap;
        execute.Action = userAction;

        foreach (Argument argument in execute.Arguments)
        {
            // Each argument receives its own display name as its value text, so an argument named
            // Id is passed the expression Id.
            argument.SetValue(argument.DisplayName);
        }
        startNode.LinkTo(execute);

        AbstractNode endNode = AbstractTerminalNodeKind<End.Kind>.Instance.CreateInstanceInParent(serviceMethod);
        endNode.X = left;

        //Create assignments
        if (userAction.OutputParameters.Count > 0)
        {
            // Only when the action has outputs is an Assign placed between the execute node and
            // End, which pushes End one gap lower.
            Assign assign = (Assign)Assign.Kind.Instance.CreateInstanceInParent(serviceMethod);
            assign.X = left;
            assign.Y = execute.Y + gap;
            execute.LinkTo(assign);

            foreach (GenericOutputParameter outputParameter in userAction.OutputParameters)
            {
                Assignment assignment = new(assign);
                assignment.SetVariable(outputParameter.Name);
                // Each output gets an assignment reading the execute node's output of the same
                // name. For example, an execute node named GetOrder with an output Order gives
                // Order = GetOrder.Order.
                assignment.SetValue(execute.Name + "." + outputParameter.Name);
            }

            endNode.Y = assign.Y + gap;
            assign.LinkTo(endNode);
        }
        else
        {
            // With no outputs, End sits directly one gap below the execute node.
            endNode.Y = execute.Y + gap;
            execute.LinkTo(endNode);
        }

        targetPresenter.Aggregator.StartStarsAnimation(serviceMethod);

        return CommandResult.OpenNew(serviceMethod);
    }

    /// <summary>
    /// Returns null and changes nothing when the Public property is read-only for this action.
    /// Otherwise it sets Public to false, animates the action and returns a result that selects
    /// that property.
    /// </summary>
    internal static CommandResult ResetPublicFlag(UserAction userAction, IPresenter targetPresenter)
    {
        PropertyDescriptor showInForegroundPropertyDescriptor =
            UserAction.PublicPropertyDescriptor;

        bool currentReadOnlyValue = showInForegroundPropertyDescriptor.IsReadOnly(userAction);

        if (currentReadOnlyValue)
        {
            return null;
        }

        userAction.SetPropertyValue(UserAction.PublicPropertyDescriptor.Name, false);
        targetPresenter.Aggregator.StartStarsAnimation(userAction);

        return CommandResult.Select(userAction, UserAction.PublicPropertyDescriptor);

    }
    #endregion
}
