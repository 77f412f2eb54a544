/*
 * Adds names from inside an old-runtime web block to the content node check. These are its input,
 * local and reference parameters and every widget. For each screen action it also adds that
 * action's local variables, input parameters and nodes, and it adds the nodes of the preparation.
 * The inner names are gathered into a list first, and the sequence-based names are joined after
 * the base names.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebBlockHandler : AbstractContentNodeAbstractHandler<WebBlockHandler, Nodes.WebBlock> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent) {
            // The cast throws InvalidCastException if the object passed is not a WebBlock.
            Nodes.WebBlock clashingBlock = (Nodes.WebBlock)clashAgainst;
            List<string> actionsNames = new List<string>();
            // Each screen action contributes three groups: its local variables, its input
            // parameters and its nodes.
            foreach (Flows.WebScreenAction action in clashingBlock.ScreenActions) {
                foreach (Variables.LocalVariable var in action.LocalVariables) {
                    actionsNames.Add(var.Name);
                }

                foreach (Variables.URLSerializableInputParameter inputCopy in action.InputParameters) {
                    actionsNames.Add(inputCopy.Name);
                }

                foreach (AbstractNode insideNode in action.Nodes) {
                    actionsNames.Add(insideNode.Name);
                }
            }
            // A block may have no preparation; in that case this step is skipped.
            if (clashingBlock.Preparation != null) {
                foreach (AbstractNode insideNode in clashingBlock.Preparation.Nodes) {
                    actionsNames.Add(insideNode.Name);
                }
            }
            // Duplicates are kept. For example, two actions that each have a local named Count add
            // Count twice.
            return
                base.GetNamesToNameClash(clashAgainst, parent).Concat(clashingBlock.InputParameters.Select(input => input.Name)).Concat(
                    clashingBlock.LocalVariables.Select(variable => variable.Name)).Concat(
                    clashingBlock.ReferenceParameters.Select(refParam => refParam.Name)).Concat(
                    clashingBlock.AllWidgets.Select(widget => widget.Name)).Concat(actionsNames);
        }
    }
}
