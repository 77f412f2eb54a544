/*
 * Tutorial flow kind: a task flow kind with a shared tutorial icon that inherits the Tutorials tab
 * and no validations. The generic subclass adds one Instance per concrete kind.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using BridaNia.Internal.Db;

namespace ServiceStudio.Model
{
    partial class ScriptFlows
    {
        public abstract class AbstractTutorialKind : AbstractTaskFlowKind
        {
            /// <summary>
            /// Static, so the icon loads once; the sealed override hands it to every subclass.
            /// </summary>
            private static Icon _icon = "ServiceStudio.Framework/Images/Tutorial.ico".ToIcon();
            public sealed override Icon Icon => _icon;

            protected AbstractTutorialKind()
            {
            }
        }

        public abstract class AbstractTutorialKind<ConcreteKindType> : AbstractTutorialKind
            where ConcreteKindType : AbstractTutorialKind<ConcreteKindType>, new()
        {
            protected AbstractTutorialKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
