/*
 * Wraps flow-graph edits (linking nodes, moving either end of a link, setting or nudging node
 * positions) in Command.Execute calls on the aggregator's presenter context. Each call is labelled
 * with a string built from its arguments' ToString values. Each lambda applies the model change
 * and returns a CommandResult that selects the affected link or nodes, or null for absolute
 * repositioning. LinkNodes also emits a telemetry event and feeds the runtime recorder before
 * linking. MoveNodes passes one fixed Guid per direction as an extra argument to Command.Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.Commands {
    public static class FlowEditorCommands {
        public static AbstractLink LinkNodes(IAggregatorPresenter aggregator, AbstractNode source, AbstractNode dest) {
            // Assigned inside the command lambda and returned afterwards, so the caller gets null
            // if the lambda never ran.
            AbstractLink link = null;

            Command.Execute(aggregator.GetPresenterContext(), "LINK (SOURCE = " + source + ", DEST = " + dest + ")", () => {
                ITelemetryParameters[] telemetryParameters = {
                    new TelemetryParameters
                    {
                        { "Source node type", source?.KindDisplayName() },
                        { "Destination node type", dest?.KindDisplayName() }
                    }
                };

                SSTelemetry.SystemEvent.Create("LinkNodes", null, telemetryParameters);

                // The recorder sees the link request before the link exists in the model.
                if (Runtime.Instance.Recorder.IsActive)
                {
                    Runtime.Instance.Recorder.RecordCreateLink(source, dest);
                }

                link = source.LinkTo(dest);
                return CommandResult.Select(link);
            });
            return link;
        }

        public static void ChangeLinkTarget(IAggregatorPresenter aggregator, AbstractLink link, AbstractNode target) {
            Command.Execute(aggregator.GetPresenterContext(), "CHANGE LINK TARGET (LINK = " + link + ", TARGET = " + target + ")", () => {
                link.TargetNode = target;
                return CommandResult.Select(link);
            });
        }

        public static void ChangeLinkSource(IAggregatorPresenter aggregator, AbstractLink link, AbstractNode source) {
            Command.Execute(aggregator.GetPresenterContext(), "CHANGE LINK SOURCE (LINK = " + link + ", SOURCE = " + source + ")", () => {
                // The current target is captured so the moved link can be found again from its new
                // source.
                var prevNode = link.TargetNode;
                link.SourceNode = source;
                // Selects the last link from the new source to the old target. When several links
                // join that pair, only the last one returned by GetLinksTo is selected.
                return CommandResult.Select(source.GetLinksTo(prevNode).Last());
            });
        }

        public static void ChangeNodesPositions(IAggregatorPresenter aggregator, IEnumerable<Triplet<AbstractNode, int, int>> nodesAndCoords) {
            Command.Execute(aggregator.GetPresenterContext(), "CHANGE NODES POSITIONS", () => {
                nodesAndCoords.Apply(nodeAndCoords => {
                    var node = nodeAndCoords.First;
                    // Negative coordinates are clamped to zero. For example, (-15, 40) becomes (0,
                    // 40). Despite the names, the values remain int.
                    var uintX = Math.Max(nodeAndCoords.Second, 0);
                    var uintY = Math.Max(nodeAndCoords.Third, 0);
                    node.X = uintX;
                    node.Y = uintY;
                });
                // Null result: the command makes no selection change.
                return null;
            });
        }

        public enum Direction {
            Left,
            Right,
            Up,
            Down
        }

        /// <summary>
        /// Each Guid is generated once when the class is initialised, so repeated moves in the same
        /// direction reuse the same value within a run.
        /// </summary>
        private static readonly Guid GuiPatternOfMoveNodesLeft = Guid.NewGuid();
        private static readonly Guid GuiPatternOfMoveNodesRight = Guid.NewGuid();
        private static readonly Guid GuiPatternOfMoveNodesUp = Guid.NewGuid();
        private static readonly Guid GuiPatternOfMoveNodesDown = Guid.NewGuid();

        public static void MoveNodes(IAggregatorPresenter aggregator, IEnumerable<AbstractNode> nodes, Direction direction, int increment) {
            nodes.MustNotBeEmpty();

            void Inner(AbstractNode node) {
                switch (direction) {
                    case Direction.Left:
                        // Left and Up stop at zero, so X = 5 with increment 10 gives 0. Right and
                        // Down have no upper clamp.
                        node.X = Math.Max(0, node.X - increment);
                        break;
                    case Direction.Right:
                        node.X += increment;
                        break;
                    case Direction.Up:
                        node.Y = Math.Max(0, node.Y - increment);
                        break;
                    case Direction.Down:
                        node.Y += increment;
                        break;
                    default:
                        throw new InvalidOperationException("Unsupported direction: " + direction.ToString());
                }
            }

            Command.Execute(aggregator.GetPresenterContext(), "MOVE NODES", () => {
                nodes.Apply(Inner);
                // Every moved node is selected as the command result.
                return CommandResult.Select(nodes);
            }, (direction == Direction.Left ? FlowEditorCommands.GuiPatternOfMoveNodesLeft : direction == Direction.Right ? FlowEditorCommands.GuiPatternOfMoveNodesRight : direction == Direction.Up ? FlowEditorCommands.GuiPatternOfMoveNodesUp : direction == Direction.Down ? FlowEditorCommands.GuiPatternOfMoveNodesDown : throw new InvalidOperationException("Unsupported direction: " + direction.ToString())));
        }
    }
}
