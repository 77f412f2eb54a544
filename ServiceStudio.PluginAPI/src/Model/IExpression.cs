namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// An expression stored in a model property (a widget's value, an argument, a condition).
    /// </summary>
    public interface IExpression : IModelObject
    {
        string Text { get; }

        string DisplayValue { get; }

        IType Type { get; }

        bool IsValid { get; }

        /// <summary>
        /// The value of a boolean literal; null when the expression is no such literal.
        /// </summary>
        bool? AsBoolean();

        /// <summary>
        /// The value of an integer literal; null when the expression is no such literal.
        /// </summary>
        int? AsInteger();

        /// <summary>
        /// The object the expression refers to when it is a plain reference (a variable, an
        /// attribute); null otherwise.
        /// </summary>
        IModelObject GetReferencedObject();

        /// <summary>
        /// The object that holds the expression.
        /// </summary>
        IModelObject GetAssociatedObject();

        IStructureType GetFirstListElementType();

        string TryGetPreviewText();
    }
}
