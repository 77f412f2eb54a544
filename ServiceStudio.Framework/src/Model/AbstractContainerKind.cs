/*
 * Kind for tutorial container widgets. A container can't be placed in a parent that is, or sits
 * inside, another container.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model
{
    partial class TutorialWidgets
    {
        public abstract class AbstractContainerKind : AbstractTopLevelWidgetKind
        {
            /// <summary>
            /// This is sealed, so derived kinds keep the rule. Top-level kinds accept container
            /// parent kinds, and this instance-level check then rejects a container inside a
            /// container.
            /// </summary>
            public sealed override bool IsAllowedIn(AbstractObject parent)
            {
                return base.IsAllowedIn(parent) && !parent.IsOrIsInside<Model.TutorialWidgets.AbstractContainer>();
            }
        }

        public abstract class AbstractContainerKind<ConcreteKindType> : AbstractContainerKind
            where ConcreteKindType : AbstractContainerKind<ConcreteKindType>, new()
        {
            protected AbstractContainerKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
