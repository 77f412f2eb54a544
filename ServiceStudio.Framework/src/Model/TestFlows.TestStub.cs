/*
 * Adds to the test stub the list of objects it refers to and the names its flow name depends on.
 * Both are lazy iterators, so nothing is computed until a caller walks them. The constructor only
 * forwards its arguments to the base flow.
 */
using ServiceStudio.CrashAPI;
using System;
using System.Collections.Generic;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using Newtonsoft.Json;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model {
    public static partial class TestFlows {
        public sealed partial class TestStub : AbstractTestFlow {
            /// <summary>
            /// Yields the base class references first, then the action and then the folder, each
            /// only when non-null, so a stub with neither yields exactly the base sequence.
            /// </summary>
            protected override IEnumerable<AbstractObject> GetReferencedObjects()
            {
                foreach (AbstractObject referencedObject in base.GetReferencedObjects())
                {
                    yield return referencedObject;
                }
                if (_action != null)
                {
                    // The action is reached through IObject to get its AbstractObject form, which
                    // this sequence's element type requires.
                    yield return ((IObject)_action).AsAbstractObject;
                }
                if (_folder != null)
                {
                    yield return _folder;
                }
            }

            public TestStub(Action action, TestStub previousTestStub, Target target)
                : base(action, previousTestStub, target) {}

            public override IEnumerable<string> ReferencesUsedInFlowName {
                get {
                    // With no previous action value the sequence is empty, so the flow name then
                    // depends on no references.
                    if (PreviousActionValue != null) {
                        yield return PreviousActionValue.PreviousName;
                    }
                }
            }
        }
    }
}
