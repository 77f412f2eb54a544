namespace BridaNia.Model.Logic.Nodes {

    /// <summary>
    /// Helpers over the assign node of the model API.
    /// </summary>
    public static class AssignNodeExtensions {

        /// <summary>
        /// Adds an assignment of the value expression to the variable expression, both written as
        /// expression text (e.g. "Rec.Name", "\"\""), and returns it.
        /// </summary>
        public static IAssignment CreateAssignment(this IAssignNode assignNode, string variable, string value) {
            IAssignment assignment = assignNode.CreateAssignment();
            assignment.SetVariable(variable);
            assignment.SetValue(value);
            return assignment;
        }
    }
}
