namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// An expression property edited as a lambda, whose parameter type comes from the object that owns it.
    /// </summary>
    public interface ILambdaExpressionPropertyDescriptor
    {
        AbstractType GetParameterType(AbstractObject obj);
    }
}
