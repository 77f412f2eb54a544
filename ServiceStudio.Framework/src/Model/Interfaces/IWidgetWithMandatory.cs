namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithMandatory
    {
        /// <summary>
        /// Whether a value must be entered, as an expression.
        /// </summary>
        ServiceStudio.Expressions.AbstractExpression Mandatory { get; }
    }
}
