/*
 * Sets the shared icon, tree placement, help ids and documentation name for structure kinds, which
 * appear in the Structures folder of the Data tab, and gives each concrete kind type a static
 * Instance.
 */
using System.Drawing;
using ServiceStudio.Framework.Model;

namespace ServiceStudio.Model
{
    public abstract class AbstractStructureKind : AbstractNamedRecordKind
    {
        /// <summary>
        /// Loaded once for all structure kinds; Icon is sealed, so derived kinds cannot replace it.
        /// </summary>
        static private Icon _icon = "ServiceStudio.Framework/Images/Structure.ico".ToIcon();
        public sealed override Icon Icon => _icon;
        protected override string ESpaceTreeFolder => "Structures";
        public override string ESpaceTreeTab => "Data";
        public override int PropertyHelpId => 15007;
        public override int HelpId => 17095;
        public override string DocName => "Structure";
    }

    public abstract class AbstractStructureKind<ConcreteKindType> : AbstractStructureKind where ConcreteKindType : AbstractStructureKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractStructureKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
