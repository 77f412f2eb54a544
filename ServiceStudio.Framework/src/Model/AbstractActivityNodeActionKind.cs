/*
 * Implements IIntermediateObjectKind explicitly, so its two members are reachable only through the
 * interface: there is no property group (null), and the group is not part of the name. Fixed false
 * overrides also keep these kinds out of the eSpace tree and out of scripting metadata generation.
 */
#nullable enable

using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractActivityNodeActionKind : AbstractActivityActionKind, IIntermediateObjectKind
        {
            string? IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null;
            }

            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }

            public override bool IsShownInESpaceTree
            {
                get
                {
                    return false;
                }
            }

            public override bool GenerateScriptingMetadata
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
