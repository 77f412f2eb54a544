/*
 * Intermediate object kind documented as a required script: it reports no property group, its
 * group is not part of the name, and it is left out of scripting metadata.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public abstract class AbstractScriptDependencyKind : AbstractObjectKind, IIntermediateObjectKind
    {
        public override string DocName { get { return "RequiredScript"; } }

        public override bool GenerateScriptingMetadata { get { return false; } }

        protected AbstractScriptDependencyKind()
        {
        }
        #region IIntermediateObjectKind interface

        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
        {
            return null;
        }

        bool IIntermediateObjectKind.GroupIsPartOfName
        {
            get { return false; }
        }

        #endregion
    }
}
