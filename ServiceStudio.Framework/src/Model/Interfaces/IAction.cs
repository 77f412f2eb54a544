/*
 * Declares an action as a callable with input parameters, local variables and output parameters,
 * plus an IsFunction flag. Locals come as an ISSSequence and parameters as enumerables.
 */
#region

using ServiceStudio.DragDrop;
namespace ServiceStudio.Model.Interfaces {

    public interface IAction : ICallable {
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractInputParameter> InputParameters { get; }
        bool IsFunction { get; }
        ISSSequence<ServiceStudio.Model.Variables.LocalVariable> LocalVariables { get; }
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractOutputParameter> OutputParameters { get; }
    }
}

#endregion
