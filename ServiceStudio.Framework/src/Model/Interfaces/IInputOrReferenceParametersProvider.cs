/*
 * Provides IInputOrReferenceParameter items, states their kind and whether adding is allowed, and
 * creates a new one from a name and type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInputOrReferenceParametersProvider<TParameter> : IArgumentParametersProvider<TParameter> 
        where TParameter : IInputOrReferenceParameter
    {
        bool MayAddNewParameter { get; }
        AbstractObjectKind ParametersKind { get; }
        TParameter AddNewParameter(string name, AbstractType type);
    }
}
