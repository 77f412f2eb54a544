using BridaNia.CodeGeneration;
using BridaNia.Model.Plugins.UI;
using System.Collections.Generic;

namespace BridaNia.Model.Plugins.Model
{
    /// <summary>
    /// Expression that can emit client-side and HTML code; each out parameter returns a related
    /// fragment.
    /// </summary>
    public interface IExpression
    {
        Expression GetClientSideCodeFragmentForView(
            out IEnumerable<IModelDependency> modelDependencies,
            out Expression dataFetchStatusCodeFragment);

        Expression GetHtmlCodeFragmentForView(
            out Expression bindingExpression);

        //Summary: determines if the first element of both expressions is the same.
        bool RootEquals(IExpression other);

        //Summary: Returns the expression representation as a string.
        string CanonicalRepresentation();

        //Summary: Splits the expression representation into parts.
        string[] RepresentationParts();
    }
}
