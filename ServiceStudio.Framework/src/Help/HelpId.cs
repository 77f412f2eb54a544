namespace ServiceStudio.Help {
    /// <summary>
    /// Help ids that object kinds give as their HelpId and PropertyHelpId (Model/Variables.ProcessInputAndLocalVariableKinds.cs, LocalVariable.Kind).
    /// 0 stands for no help topic, so the ids start at 1.
    /// </summary>
    public enum HelpId {
        Variable_Property = 1, // chosen: the tree holds no value for this
        LocalVariable = 2, // chosen: the tree holds no value for this
    }
}
