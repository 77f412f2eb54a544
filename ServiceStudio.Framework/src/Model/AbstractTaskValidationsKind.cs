/*
 * Script flow kind for task validations. Every subclass shares one icon and reports
 * SupportsValidations as true.
 */
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    partial class ScriptFlows
    {
        public abstract class AbstractTaskValidationsKind : AbstractScriptActionFlowKind
        {
            /// <summary>
            /// This static field is loaded once from the resource path when the type initializes,
            /// not once per kind instance.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Validate.ico".ToIcon();
            /// <summary>
            /// Sealed, so subclasses can't swap the icon.
            /// </summary>
            public sealed override Icon Icon => _icon;

            public override bool SupportsValidations => true;

            protected AbstractTaskValidationsKind()
            {
            }
        }

        public abstract class AbstractTaskValidationsKind<ConcreteKindType> : AbstractTaskValidationsKind
            where ConcreteKindType : AbstractTaskValidationsKind<ConcreteKindType>, new()
        {
            protected AbstractTaskValidationsKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }

    }
}
