/*
 * Keeps a test stub's parameters in step with the action it stubs. When the Action property was
 * set during a state refresh, the stub's input and output parameters are discarded and rebuilt
 * from that action's signature, with an IsMock input ensured. It also exposes its local variables
 * through the IAction interface.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection;
using ServiceStudio.CopyPaste;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class TestFlows {
        public sealed partial class TestStub : AbstractTestFlow, ITestableAction {
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // Reacts only when Action was set in this refresh; any other refresh leaves the
                // parameters untouched.
                if (wasSet(ActionPropertyMetadata)) {
                    // Deletes parameters from the end one at a time until none remain. If Action
                    // is null, the stub is left with no parameters at all.
                    while (!InputParameters.IsEmpty()) {
                        InputParameters.Last().Delete();
                    }
                    while (!OutputParameters.IsEmpty()) {
                        OutputParameters.Last().Delete();
                    }
                    
                    if (Action != null) {
                        IAction action = Action;

                        // Each clone copies the name, type and mandatory flag. The clone is never
                        // added explicitly, so passing this stub to the constructor is what ties
                        // it to the stub.
                        foreach (AbstractInputParameter input in action.InputParameters) {
                            GenericInputParameter clone = new GenericInputParameter(this, input.Name);
                            clone.Type = input.VariableType;
                            clone.IsMandatory = input.IsMandatory;
                        }

                        // Output clones copy only the name and type.
                        foreach (AbstractOutputParameter output in action.OutputParameters) {
                            GenericOutputParameter clone = new GenericOutputParameter(this, output.Name);
                            clone.Type = output.VariableType;
                        }

                        // Adds an IsMock input only when the action did not already supply one,
                        // with names compared ignoring case. For example, an action input named
                        // ismock is copied and no second one is created.
                        if (InputParameters.FirstOrDefault(p => p.Name.Equals("IsMock", StringComparison.OrdinalIgnoreCase)) == null) {
                            new GenericInputParameter(this, "IsMock");
                        }
                    }
                }
            }

            /// <summary>
            /// Explicit IAction implementation that hands back the stub's own local variables.
            /// </summary>
            ISSSequence<LocalVariable> IAction.LocalVariables => LocalVariables;
        }
    }

}
