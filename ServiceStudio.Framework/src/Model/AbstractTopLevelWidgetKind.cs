/*
 * Base kind for top-level SMS widgets. It restricts which parent kinds accept these widgets and
 * shows the kinds in tools. It also creates widgets in a parent for dragging. The generic subclass
 * holds one Instance per concrete kind.
 */
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Framework;

namespace ServiceStudio.Model
{
    partial class SMSWidgets
    {
        public abstract class AbstractTopLevelWidgetKind : AbstractSMSWidgetKind,
            IDraggableKind
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                if (BaseIsAllowedInKind(parentKind))
                {
                    // Candidate parents are any SMS content node kind, or the Paragraph, IfBranch,
                    // ShowRecord and ListRecords Instances.
                    if (parentKind is Nodes.AbstractSMSContentNodeKind || parentKind == SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.Paragraph.Kind>.Instance || parentKind == AbstractSMSWidgetKind<IfBranch.Kind>.Instance || parentKind == SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.ShowRecord.Kind>.Instance || parentKind == SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.ListRecords.Kind>.Instance)
                    {
                        // Paragraph passes the test above but is rejected here. A Paragraph parent
                        // returns false, while a ShowRecord parent returns true.
                        return parentKind != SMSWidgets.AbstractTopLevelWidgetKind<SMSWidgets.Paragraph.Kind>.Instance;
                    }
                }

                return false;
            }

            AbstractObject IDraggableKind.CreateInstanceInParent(AbstractObject parent)
            {
                // This is the explicit interface path for dragging. The cast throws
                // InvalidCastException when the parent isn't an IParent of SMS top-level widgets.
                return CreateInstanceInParent((Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget>)parent);
            }

            /// <summary>Creates a new widget of this kind inside the given parent.</summary>
            public abstract SMSWidgets.AbstractTopLevelWidget CreateInstanceInParent(Interfaces.IParent<SMSWidgets.AbstractTopLevelWidget> parent);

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
