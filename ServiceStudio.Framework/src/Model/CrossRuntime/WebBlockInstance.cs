using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.CrossRuntime
{
    static class WebBlockInstance
    {

        /// <summary>
        /// Raises the preview generation where a changed input can alter the rendering, and then
        /// follows the inputs into block instances that pass them on. visitedBlocks holds the
        /// blocks on the current recursion path.
        /// </summary>
        public static void InvalidateSelfAndChildWebBlockInstancesDependentOnInputs(this IWebBlockInstanceWidget webBlockInstance, IEnumerable<Argument> changedArguments, ISet<IWebBlock> visitedBlocks)
        {
            // An instance with no source block has no inputs and no script to check.
            if (webBlockInstance.SourceWebBlock == null)
            {
                return;
            }

            // Arguments with no parameter, or with one that is not an input, are dropped.
            var changedParameters = changedArguments.Select(arg => arg.Parameter).Where(param => (param as IInputOrOutputParameter)?.IsInput is true);

            // We consider that a change to a top-level WB input can potentially influence Preview of the current instance
            var onRenderJavascript = webBlockInstance.SourceWebBlock.OnRenderJavascript.Value as ParsedExpression;
            if (onRenderJavascript is not null && changedParameters.Intersect(onRenderJavascript.ReferedObjects.OfType<IInputParameter>()).Any())
            {
                ((IContentObject)webBlockInstance).IncreasePreviewGeneration(ContentObjectChangeType.Self);
            }

            // We consider a top-level WB instance to be dependent if it receives as argument an expression involving one of the inputs of the WB
            var dependentWebBlockInstances = changedParameters
                .SelectMany(param => param.AsAbstractObject.ReferersOfType<ParsedExpression>())
                .Where(exp => exp.AssociatedProperty == Argument.ValuePropertyDescriptor && exp.GetParent().GetParent() is IWebBlockInstanceWidget)
                .Select(e => (Argument)e.GetParent())
                .Distinct()
                .GroupBy(arg => (IWebBlockInstanceWidget)arg.GetParent())
                .Where(g => g.Key.SourceWebBlock != webBlockInstance.SourceWebBlock); // Do not include arguments of webBlockInstance itself

            foreach (IGrouping<IWebBlockInstanceWidget, Argument> g in dependentWebBlockInstances)
            {
                IWebBlock parent = g.Key.SourceWebBlock;
                // Add fails when the block is already on the path, which stops mutual recursion
                // between blocks. It is removed afterwards, so other branches may still visit it.
                if (visitedBlocks.Add(parent))
                {
                    g.Key.InvalidateSelfAndChildWebBlockInstancesDependentOnInputs(g, visitedBlocks);
                    visitedBlocks.Remove(parent);
                }
            }
        }
    }
}
