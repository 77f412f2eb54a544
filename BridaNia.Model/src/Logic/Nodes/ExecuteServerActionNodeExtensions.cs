using System.Linq;

namespace BridaNia.Model.Logic.Nodes {

    /// <summary>
    /// Helpers over the execute-server-action node of the model API.
    /// </summary>
    public static class ExecuteServerActionNodeExtensions {

        /// <summary>
        /// Sets the value expression (written as expression text) of the node's argument for the
        /// given parameter of its action. A null parameter, or one the node has no argument for,
        /// leaves the node as it is.
        /// </summary>
        public static void SetArgumentValue(this IExecuteServerActionNode node, IInputParameterSignature parameter, string value) {
            if (parameter == null) {
                return;
            }
            IArgument argument = node.Arguments.FirstOrDefault(a => Equals(a.Parameter, parameter));
            argument?.SetValue(value);
        }
    }
}
