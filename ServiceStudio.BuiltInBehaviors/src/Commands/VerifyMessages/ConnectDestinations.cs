/*
 * Context-menu fix for disconnected-destination messages. It links the screen-flow node containing
 * the object to the node held in the object's destination property. Every member finds the source
 * and destination the same way. Because InnerAppliesTo checks that both exist and can be linked,
 * InnerExecute and GetDisplayName cast without null tests.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu)]
    public sealed class ConnectDestinations : VerifyMessageCommand<ConnectDestinations, IObjectWithDestinationProperty>
    {
        protected override VerifyMessageId VerifyMessageId { get { return VerifyMessageId.DisconnectedDestination; } }

        protected override bool InnerAppliesTo(IObjectWithDestinationProperty obj)
        {
            // The as-cast yields null when the value is missing or is not a node, which hides the
            // command.
            AbstractNode destination = obj.DestinationProperty.AsPropertyDescriptor.GetValue(obj) as AbstractNode;
            return destination != null && obj.AsAbstractObject.FindParent<IScreenFlowNodeWithNavigationLinks>().AsAbstractNode.CanBeLinkedTo(destination);
        }

        protected override CommandResult InnerExecute(IObjectWithDestinationProperty obj)
        {
            AbstractNode destination = (AbstractNode)obj.DestinationProperty.AsPropertyDescriptor.GetValue(obj);
            AbstractNode source = obj.AsAbstractObject.FindParent<IScreenFlowNodeWithNavigationLinks>().AsAbstractNode;
            // Selects the newly created link.
            return CommandResult.Select(source.LinkTo(destination));
        }

        protected override string GetDisplayName(IObjectWithDestinationProperty obj)
        {
            AbstractNode destination = (AbstractNode)obj.DestinationProperty.AsPropertyDescriptor.GetValue(obj);
            AbstractNode source = obj.AsAbstractObject.FindParent<IScreenFlowNodeWithNavigationLinks>().AsAbstractNode;
            // Underscores are doubled, so 'My_Screen' becomes 'My__Screen' and the menu shows a
            // literal underscore instead of treating it as an access-key marker.
            return "Connect '" + source.DisplayName.Replace("_", "__") + "' to '" + destination.DisplayName.Replace("_", "__") + "'";
        }
    }
}
