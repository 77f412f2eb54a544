/*
 * Builds "Go to" context-menu entries for verification messages in the new runtime.
 * GoToCommandsProvider handles only InvalidPublicNRBlock messages. It resolves the message's
 * object to a WebBlock and yields one GoToObject for each distinct entry in that block's
 * WebBlocksWithLinks, first climbing out of intermediate objects. Each GoToObject keeps its
 * destination; running it selects that destination and lets the eSpace tree tab change. Any other
 * message, or an object that is not a WebBlock, yields no commands.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.ContentEditor.NewRuntime
{
    public static class VerifyMessageGoToCommands
    {
        public sealed class GoToCommandsProvider : AutoRegistryCommandProvider<GoToCommandsProvider, NewRuntimeApplier>
        {
            /// <summary>
            /// A bitwise test, so an interaction value that combines this flag with others still
            /// matches.
            /// </summary>
            public override bool AppliesTo(InteractionType interactionType)
            {
                // Only the verification message context menu; other flags do not block the match.
                return (interactionType & InteractionType.VerifyMessageContextMenu) != 0;
            }

            protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
            {
                // The pattern match also rejects null or non-VerifyMessage targets, which fall
                // through to the empty result below.
                if (target is VerifyMessage message && message.MessageId == VerifyMessageId.InvalidPublicNRBlock)
                {
                    // An identifier that resolves to nothing, or to something other than a
                    // WebBlock, gives an empty list rather than an error.
                    if (message.ObjectIdentifier.TryGetAbstractObject() is not WebBlock invalidBlock)
                    {
                        return Enumerable.Empty<ICommand>();
                    }

                    // Distinct runs before the climb, so two distinct blocks that climb to the
                    // same parent still give two entries. Select is deferred, so the climb runs
                    // each time the sequence is enumerated.
                    return invalidBlock.WebBlocksWithLinks.Distinct().Select(block =>
                    {
                        var destination = block;
                        // Climbs parents until the object is not an IIntermediateObject. For
                        // example, if a linking block is intermediate and its parent is not, the
                        // entry targets that parent.
                        while(destination is IIntermediateObject)
                        {
                            destination = destination.GetParent();
                        }

                        return new GoToObject(destination);
                    });
                }

                return Enumerable.Empty<ICommand>();
            }

            [Command(InteractionType.VerifyMessageContextMenu)]
            public sealed class GoToObject : ParameterizedCommand<Verify.VerifyMessage>
            {
                /// <summary>
                /// Set once in the constructor; the display name, icon and execution all read it.
                /// </summary>
                private readonly AbstractObject destination;
                public GoToObject(AbstractObject destination)
                {
                    this.destination = destination;
                }

                protected override string GetDisplayName(VerifyMessage target, IPresenter targetPresenter)
                {
                    return $"Go to {destination.DisplayName}";
                }

                protected override Icon GetIcon(VerifyMessage target, IPresenter targetPresenter)
                {
                    return destination.Icon;
                }

                protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
                {
                    // Returns a selection of the destination rather than changing the model.
                    return CommandResult.Select(destination).AllowingToChangeESpaceTreeTab();
                }

                protected override Icon GetParentIcon(VerifyMessage target, IPresenter targetPresenter)
                {
                    return Icon.Empty;
                }

                /// <summary>
                /// Entries share the parent name "Go to" with an empty parent icon.
                /// </summary>
                protected override string GetParentDisplayName(VerifyMessage target, IPresenter targetPresenter)
                {
                    return "Go to";
                }
            }
        }
    }
}
