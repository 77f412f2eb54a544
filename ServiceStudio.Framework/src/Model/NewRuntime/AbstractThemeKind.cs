/*
 * Defines the base kind for themes. A theme kind is shown in the eSpace tree in the Themes folder
 * of the Interface tab, is treated as a compilation unit, and uses one shared theme icon.
 */
using ServiceStudio.Model.Interfaces;
using System;

namespace ServiceStudio.Model.NewRuntime
{
    public abstract class AbstractThemeKind : AbstractObjectKind
    {
        public sealed override Icon Icon => _icon;

        protected override string ESpaceTreeFolder => "Themes";
        public override string ESpaceTreeTab => "Interface";
        public override bool IsShownInESpaceTree => true;
        public override bool IsCompilationUnit => true;

        protected AbstractThemeKind() : base()
        {
        }

        private static readonly Icon _icon = "ServiceStudio.Framework/Images/Theme.ico".ToIcon();
    }

    /// <summary>
    /// Gives each concrete kind one static Instance, created once per closed type through its
    /// parameterless constructor.
    /// </summary>
    public abstract class AbstractThemeKind<ConcreteKindType> : AbstractThemeKind where ConcreteKindType : AbstractThemeKind<ConcreteKindType>, new()
    {
        /// <summary>
        /// Singleton instance for this kind object.
        /// </summary>
        public static readonly ConcreteKindType Instance = Activator.CreateInstance<ConcreteKindType>();

        protected AbstractThemeKind() : base()
        {
        }
    }
}
