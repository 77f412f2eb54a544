/*
 * Intermediate object kind that reports no property group, never makes the group part of the name,
 * and is left out of scripting metadata.
 */
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Special list value
    /// </summary>
    public abstract class AbstractSpecialListEntryKind : AbstractObjectKind, IIntermediateObjectKind
    {
        public override bool GenerateScriptingMetadata { get { return false; } }

        protected AbstractSpecialListEntryKind()
        {
        }

        string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
        {
            return null;
        }

        bool IIntermediateObjectKind.GroupIsPartOfName => false;
    }
}
