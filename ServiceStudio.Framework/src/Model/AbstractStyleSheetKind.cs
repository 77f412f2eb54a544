/*
 * Base for style sheet kinds: it has a fixed icon, sits in the Interface tab, is shown in the diff
 * tree and is excluded from scripting metadata. Its property-group members are public virtual
 * rather than explicit interface members, so subclasses can change the grouping.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model
{
    /// <summary>
    /// abstract class that holds CSS objects common functionality
    /// </summary>
    public abstract class AbstractStyleSheetKind : AbstractObjectKind, IIntermediateObjectKind
    {
        private static Icon _icon = "ServiceStudio.Framework/Images/CSS.ico".ToIcon();

        public sealed override Icon Icon => _icon;

        public override string ESpaceTreeTab { get { return ModelFrameworkConstants.ESpaceTreeTabsConstants.Interface; } }

        public override bool IsShownInESpaceDiffTree { get { return true; } }

        public override int HelpId { get { return 17192; } }

        public override string DocName { get { return "StyleSheet"; } }

        public override bool GenerateScriptingMetadata { get { return false; } }


        protected AbstractStyleSheetKind()
        {
        }

        /// <summary>
        /// Groups by parent: a null object or a theme parent of either theme type gives an empty
        /// group, an eSpace parent gives "Web", and any other parent gives "Advanced".
        /// </summary>
        public virtual string GetPropertyGroup(IIntermediateObject obj)
        {
            if (obj == null) return string.Empty;

            var parent = obj.GetParent();
            if (parent is AbstractTheme || parent is NewRuntime.AbstractTheme)
            {
                return string.Empty;
            }
            if (parent is ESpace)
            {
                return "Web";
            }
            return "Advanced";
        }

        public virtual bool GroupIsPartOfName => false;
    }
}
