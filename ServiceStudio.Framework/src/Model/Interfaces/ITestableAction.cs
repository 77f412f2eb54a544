using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An action that can be run with test values and has user actions and test cases that depend
    /// on it.
    /// </summary>
    public interface ITestableAction : IAction, ITestableObject
    {
        /// <summary>
        /// Marks the user actions that depend on this action as out of date, for example after its
        /// signature changes.
        /// </summary>
        void InvalidateDependentUserActions();

        /// <summary>
        /// Marks the test cases built on this action as out of date so they are validated again.
        /// </summary>
        void InvalidateDependentTestCases();

        /// <summary>
        /// The user actions that call this action, directly or through other actions, and the test
        /// cases that run them or this action.
        /// </summary>
        System.Collections.Generic.IEnumerable<Flows.AbstractUserAction> GetDependentUserActions();
        System.Collections.Generic.IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases();
    }
}
