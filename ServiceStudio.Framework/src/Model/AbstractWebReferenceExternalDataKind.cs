/*
 * Intermediate object kind that reports no property group and keeps the group out of the name; it
 * is shown in the diff tree and left out of scripting metadata.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public abstract class AbstractWebReferenceExternalDataKind : AbstractObjectKind, IIntermediateObjectKind
    {
        protected AbstractWebReferenceExternalDataKind()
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

        public override bool IsShownInESpaceDiffTree { get { return true; } }

        public override bool GenerateScriptingMetadata { get { return false; } }
    }
}
