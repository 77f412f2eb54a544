/*
 * Base kind for top-level tutorial widgets. It decides which parent kinds accept these widgets and
 * shows them in tools. It also lets them be dragged by creating instances in a parent. The generic
 * subclass keeps one Instance per concrete kind.
 */
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Framework;

namespace ServiceStudio.Model
{
    partial class TutorialWidgets
    {
        public abstract class AbstractTopLevelWidgetKind : AbstractTutorialWidgetKind,
            IDraggableKind
        {
            /// <summary>
            /// Concrete kinds build the widget; the drag path below reaches this method after a
            /// cast.
            /// </summary>
            public abstract global::ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget> parent);
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                if (BaseIsAllowedInKind(parentKind))
                {
                    // Allowed parents are the Task content node kind, the IfBranch, SubTask and
                    // ListItem Instances, or any AbstractContainerKind. Anything else, or a failed
                    // base check, yields false.
                    return ((parentKind == Nodes.AbstractContentNodeKind<ScriptNodes.Task.Kind>.Instance || parentKind == AbstractTutorialWidgetKind<IfBranch.Kind>.Instance || parentKind == AbstractTutorialWidgetKind<SubTask.Kind>.Instance || parentKind == AbstractTutorialWidgetKind<ListItem.Kind>.Instance || parentKind is AbstractContainerKind));
                }

                return false;
            }

            AbstractObject IDraggableKind.CreateInstanceInParent(AbstractObject parent)
            {
                // The cast throws InvalidCastException if the parent isn't an IParent of top-level
                // tutorial widgets.
                return CreateInstanceInParent((Interfaces.IParent<AbstractTopLevelWidget>)parent);
            }

            AbstractObjectKind IDraggableKind.AsAbstractObjectKind => this;
            public override bool KindIsShownInTools => true;
        }

        public abstract class AbstractTopLevelWidgetKind<ConcreteKindType> : AbstractTopLevelWidgetKind
            where ConcreteKindType : AbstractTopLevelWidgetKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
