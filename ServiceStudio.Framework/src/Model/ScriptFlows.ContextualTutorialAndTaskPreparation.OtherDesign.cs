// Left out of the build (see ServiceStudio.Framework.csproj): an override of
// ScriptFlows.ContextualTutorial (ScriptFlows.ContextualTutorialAndTaskPreparation.cs) written for another design of the eSpace
// tree: no base declares GetChildrenForESpaceTreeWithEntryAsIntendedTarget and nothing calls it. Moved here unchanged.
namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        public sealed partial class ContextualTutorial
        {
            // Children of the base flow followed by the folder, if any.
            public override System.Collections.Generic.IEnumerable<AbstractObject> GetChildrenForESpaceTreeWithEntryAsIntendedTarget()
            {
                // Base children come first so the folder always appears last in the tree.
                foreach (var childObject in base.GetChildrenForESpaceTreeWithEntryAsIntendedTarget())
                {
                    yield return childObject;
                }

                // A tutorial without a folder adds nothing here, and the result is just the base
                // children.
                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }
    }
}
