/*
 * Gives an image's client-side code, and its HTML code together with a binding expression.
 */
using BridaNia.CodeGeneration;

namespace BridaNia.Model.Plugins.Model
{
    public interface IImage
    {
        Expression GetClientSideCodeFragmentForView();

        Expression GetHtmlCodeFragmentForView(out Expression bindingExpression);
    }
}
