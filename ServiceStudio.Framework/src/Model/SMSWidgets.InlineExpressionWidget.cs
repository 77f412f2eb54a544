namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class InlineExpression : AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName
        {}
    }
}
