/*
 * Gives structure attribute kinds a shared icon and help id, and gives each concrete kind type a
 * static Instance built on first use.
 */
using System.Drawing;
using ServiceStudio.Framework.Model;

namespace ServiceStudio.Model
{
    public abstract class AbstractStructureAttributeKind : AbstractAttributeKind
    {
        /// <summary>
        /// The field lives in the non-generic base, so the icon is loaded once and shared by every
        /// derived kind, and the sealed override stops subclasses from replacing it.
        /// </summary>
        static private Icon _icon = "ServiceStudio.Framework/Images/StructureAttribute.ico".ToIcon();
        public sealed override Icon Icon => _icon;
        public override int HelpId => 15008;
    }

    public abstract class AbstractStructureAttributeKind<ConcreteKindType> : AbstractStructureAttributeKind where ConcreteKindType : AbstractStructureAttributeKind<ConcreteKindType>, new()
    {
        public static readonly ConcreteKindType Instance;

        static AbstractStructureAttributeKind()
        {
            Instance = new ConcreteKindType();
        }
    }
}
