/*
 * Pairs a dependency's expression and its code fragment, each in a full form and a root-only form.
 */
using BridaNia.CodeGeneration;
using BridaNia.Model.Plugins.Model;

namespace BridaNia.Model.Plugins.UI
{
    public interface IModelDependency
    {
        IExpression Expression { get; }
        IExpression RootOnlyExpression { get; }

        Expression CodeFragment { get; }
        Expression RootOnlyCodeFragment { get; }
    }
}
