/*
 * Contract with one setter for an object's has-syntax-errors flag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithSyntaxValidation : IObject
    {
        void SetHasSyntaxErrors(bool value);
    }
}
