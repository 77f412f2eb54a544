/*
 * Extends input-parameter providers with the inputs that carry test values and the test cases that
 * depend on the object.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface ITestableObject : IInputParametersProvider
    {
        IEnumerable<IInputParameterWithTestValue> InputParameters { get; }
        /// <summary>
        /// ITestableAction declares this same signature, so one member satisfies both contracts.
        /// </summary>
        IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases();
    }
}
