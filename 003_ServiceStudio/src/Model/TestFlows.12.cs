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

            public TestStub(Action action, TestStub previousTestStub, Target target)
                : base(action, previousTestStub, target) {}

            /// <summary>
            /// Lazy iterator, so PreviousActionValue is read at each enumeration rather than at
            /// construction, and a later change to the link shows up in the next enumeration.
            /// </summary>
            public override IEnumerable<string> ReferencesUsedInFlowName {
                get {
                    // With no PreviousActionValue the sequence is empty, not null, so callers can
                    // always enumerate it.
                    if (PreviousActionValue != null) {
                        // Yields at most one name.
                        yield return PreviousActionValue.PreviousName;
                    }
                }
            }
        }
    }
}
