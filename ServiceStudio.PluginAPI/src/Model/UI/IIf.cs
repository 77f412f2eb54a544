namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// The built-in If widget: a condition and the two branches shown when it holds or not.
    /// </summary>
    public interface IIf : IBuiltinWidget
    {
        IExpression Condition { get; }

        void SetCondition(string value);

        IIfBranch TrueBranch { get; }

        IIfBranch FalseBranch { get; }
    }

    /// <summary>
    /// One branch of an If widget; it holds the widgets of that branch.
    /// </summary>
    public interface IIfBranch : IWidgetWithChildren
    {
    }
}
