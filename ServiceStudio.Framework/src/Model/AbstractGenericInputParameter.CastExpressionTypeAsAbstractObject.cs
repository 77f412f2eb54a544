// A member cut from AbstractGenericInputParameter.GenericTypesAndScope.cs: CastExpressionTypeAsAbstractObject, of another generator design (it overrides
// a member no base declares, reads an IsList property with a PersistedValue that exists nowhere, and builds a ListType with a
// constructor that does not exist); nothing calls it. Left out of the build.
namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractGenericInputParameter
        {
            /// <inheritdoc />
            public override AbstractObject CastExpressionTypeAsAbstractObject(bool isImpliedType)
            {
                // Without a type there is nothing to cast, so null is returned.
                if (Type == null)
                    return null;
                else if (IsList != null && isImpliedType)
                {
                    // Only an IsList explicitly persisted as false gives the bare type; an
                    // unpersisted value wraps the type as a list when it is implied.
                    if (IsList.PersistedValue is false)
                        return Type;
                    else
                        return new ListType(Type);
                }
                else
                    return Type;
            }
        }
    }
}
