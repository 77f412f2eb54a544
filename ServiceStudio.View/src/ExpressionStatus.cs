namespace ServiceStudio.View
{
    /// <summary>
    /// The state of the expression in the expression editor, and its message.
    /// </summary>
    public struct ExpressionStatus
    {
        public ExpressionStatusType type { get; set; }
        public string message { get; set; }
    }
}
