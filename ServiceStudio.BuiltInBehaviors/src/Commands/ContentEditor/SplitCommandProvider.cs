/*
 * Supplies the Split Container commands, which divide a container into two, three or four child
 * containers sized in grid columns. The provider answers for the context menu and the UI editor
 * toolbar. For a Container or a WidgetCaretPosition target, it hands out whichever of its twelve
 * cached commands apply. Four bases cover context menu or toolbar combined with a direct container
 * or a caret, where the caret widget's parent container is used. Twelve sealed subclasses fix the
 * split count and the icon, and all the bases share the same static helpers to test the theme grid
 * and to build the new containers.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    public sealed class SplitCommandProvider : AutoRegistryCommandProvider<SplitCommandProvider>
    {
        /// <summary>
        /// Built on first access by SplitCommands and reused for every later request; it stays null
        /// until then.
        /// </summary>
        private List<ICommand>? splitCommands;

        private List<ICommand> SplitCommands
        {
            get
            {
                if (splitCommands == null)
                {
                    // Twelve commands: the counts 2, 3 and 4 for each of the four base kinds.
                    splitCommands = new List<ICommand>
                    {
                        new SplitInTwo(),
                        new SplitInThree(),
                        new SplitInFour(),
                        new SplitInTwoFromCaret(),
                        new SplitInThreeFromCaret(),
                        new SplitInFourFromCaret(),
                        new SplitInTwoToolbar(),
                        new SplitInThreeToolbar(),
                        new SplitInFourToolbar(),
                        new SplitInTwoToolbarFromCaret(),
                        new SplitInThreeToolbarFromCaret(),
                        new SplitInFourToolbarFromCaret()
                    };
                }

                return splitCommands;
            }
        }

        /// <summary>
        /// The context-menu test accepts any shared bit, while the toolbar test requires every bit
        /// of UIEditorToolBar to be set in the argument.
        /// </summary>
        public override bool AppliesTo(InteractionType interactionType)
        {
            return (interactionType & InteractionType.ContextMenu) != 0 ||
                   (interactionType & InteractionType.UIEditorToolBar) == InteractionType.UIEditorToolBar;
        }

        protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
        {
            // Other targets get no commands; for the two accepted kinds, each cached command then
            // decides through its own AppliesTo.
            if (target is not Container && target is not WidgetCaretPosition)
                return Enumerable.Empty<ICommand>();

            return SplitCommands.Where(c => {
                return c.AppliesTo(target, targetPresenter);
            });
        }

        /// <summary>
        /// Thrown from every base NumberOfSplits getter, so a subclass that does not override the
        /// count fails on first use.
        /// </summary>
        private const string ErrorMessage = "The Split command should state in which number of parts the containers should be devided.";

        /// <summary>
        /// The split count whose toolbar entry is marked as the default and whose number appears in
        /// the parent item text.
        /// </summary>
        private const int DefaultNumberOfSplits = 2;

        [Command(InteractionType.ContextMenu, ParentDisplayName = "Split Container", ParentIcon = "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico")]
        public class AbstractContextMenuSplit : ParameterizedCommand<Container>
        {
            /// <summary>
            /// Read by the display name, the applicability check and the execution; the sealed
            /// subclasses override it with 2, 3 or 4.
            /// </summary>
            protected virtual int NumberOfSplits
            {
                get => throw new System.NotImplementedException(ErrorMessage);
            }

            protected override string GetDisplayName(Container target, IPresenter targetPresenter)
            {
                // For a count of 3 this yields "_Split in 3".
                return "_Split in " + NumberOfSplits;
            }

            protected override bool InnerAppliesTo(Container? target)
            {
                return AppliesToContainer(target, NumberOfSplits);
            }

            protected override CommandResult? InnerExecute(Container target)
            {
                return InnerExecuteCommand(target, NumberOfSplits);
            }
        }

        /// <summary>
        /// Same as AbstractContextMenuSplit, except that the target is a caret position and the
        /// container acted on is the parent of the caret's widget.
        /// </summary>
        [Command(InteractionType.ContextMenu, ParentDisplayName = "Split Container", ParentIcon = "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico")]
        public class AbstractContextMenuSplitFromCaret : ParameterizedCommand<WidgetCaretPosition>
        {
            protected virtual int NumberOfSplits
            {
                get => throw new System.NotImplementedException(ErrorMessage);
            }

            protected override string GetDisplayName(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "_Split in " + NumberOfSplits;
            }

            protected override bool InnerAppliesTo(WidgetCaretPosition? target)
            {
                // GetRealTarget yields null when the parent is not a Container, and
                // AppliesToContainer then returns false.
                return AppliesToContainer(GetRealTarget(target), NumberOfSplits);
            }

            protected override CommandResult? InnerExecute(WidgetCaretPosition target)
            {
                // Uses the same parent lookup that InnerAppliesTo checked for this caret.
                return InnerExecuteCommand(GetRealTarget(target), NumberOfSplits);
            }
        }
        /// <summary>
        /// Toolbar counterpart of AbstractContextMenuSplit with a Container target; it also sets
        /// the toolbar item's parent icon and text and marks the default entry.
        /// </summary>
        [Command(InteractionType.UIEditorToolBar)]
        public class AbstractToolbarSplit : ParameterizedCommand<Container>
        {
            protected virtual int NumberOfSplits
            {
                get => throw new System.NotImplementedException(ErrorMessage);
            }

            protected override string GetDisplayName(Container target, IPresenter targetPresenter)
            {
                return "_Split in " + NumberOfSplits;
            }

            protected override bool InnerAppliesTo(Container? target)
            {
                return AppliesToContainer(target, NumberOfSplits);
            }

            protected override CommandResult? InnerExecute(Container target)
            {
                return InnerExecuteCommand(target, NumberOfSplits);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, Container target, IPresenter targetPresenter, InteractionType interactionType)
            {
                InnerCustomizeToolbarInteractionItem(interactionItem, NumberOfSplits);
            }
        }

        /// <summary>
        /// Toolbar variant with a caret target, which resolves the container as the caret widget's
        /// parent, like AbstractContextMenuSplitFromCaret.
        /// </summary>
        [Command(InteractionType.UIEditorToolBar)]
        public class AbstractToolbarSplitFromCaret : ParameterizedCommand<WidgetCaretPosition>
        {
            protected virtual int NumberOfSplits
            {
                get => throw new System.NotImplementedException(ErrorMessage);
            }

            protected override bool InnerAppliesTo(WidgetCaretPosition? target)
            {
                return AppliesToContainer(GetRealTarget(target), NumberOfSplits);
            }

            protected override CommandResult? InnerExecute(WidgetCaretPosition target)
            {
                return InnerExecuteCommand(GetRealTarget(target), NumberOfSplits);
            }

            protected override string GetDisplayName(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "_Split in " + NumberOfSplits;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, WidgetCaretPosition target, IPresenter targetPresenter, InteractionType interactionType)
            {
                InnerCustomizeToolbarInteractionItem(interactionItem, NumberOfSplits);
            }
        }

        /// <summary>
        /// The sealed subclasses differ only in the count and in the icon, which matches that
        /// count.
        /// </summary>
        public sealed class SplitInTwo : AbstractContextMenuSplit
        {
            protected override int NumberOfSplits => 2;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico".ToIcon();
            }
        }

        public sealed class SplitInThree : AbstractContextMenuSplit
        {
            protected override int NumberOfSplits => 3;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn3.ico".ToIcon();
            }
        }

        public sealed class SplitInFour : AbstractContextMenuSplit
        {
            protected override int NumberOfSplits => 4;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn4.ico".ToIcon();
            }
        }

        public sealed class SplitInTwoFromCaret : AbstractContextMenuSplitFromCaret
        {
            protected override int NumberOfSplits => 2;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico".ToIcon();
            }
        }

        public sealed class SplitInThreeFromCaret : AbstractContextMenuSplitFromCaret
        {
            protected override int NumberOfSplits => 3;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn3.ico".ToIcon();
            }
        }

        public sealed class SplitInFourFromCaret : AbstractContextMenuSplitFromCaret
        {
            protected override int NumberOfSplits => 4;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn4.ico".ToIcon();
            }
        }
        /// <summary>
        /// The toolbar subclasses repeat the same counts and icons as the context-menu ones.
        /// </summary>
        public sealed class SplitInTwoToolbar : AbstractToolbarSplit
        {
            protected override int NumberOfSplits => 2;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico".ToIcon();
            }
        }

        public sealed class SplitInThreeToolbar : AbstractToolbarSplit
        {
            protected override int NumberOfSplits => 3;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn3.ico".ToIcon();
            }
        }

        public sealed class SplitInFourToolbar : AbstractToolbarSplit
        {
            protected override int NumberOfSplits => 4;

            protected override Icon GetIcon(Container target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn4.ico".ToIcon();
            }
        }

        public sealed class SplitInTwoToolbarFromCaret : AbstractToolbarSplitFromCaret
        {
            protected override int NumberOfSplits => 2;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico".ToIcon();
            }
        }

        public sealed class SplitInThreeToolbarFromCaret : AbstractToolbarSplitFromCaret
        {
            protected override int NumberOfSplits => 3;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn3.ico".ToIcon();
            }
        }

        public sealed class SplitInFourToolbarFromCaret : AbstractToolbarSplitFromCaret
        {
            protected override int NumberOfSplits => 4;

            protected override Icon GetIcon(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                return "ServiceStudio.BuiltInBehaviors/Images/SplitIn4.ico".ToIcon();
            }
        }

        /// <summary>
        /// A split is allowed only when the owner has a theme in use, the theme returned by
        /// GetFirstThemeWithGrid uses GridType.Grid, and its column count divides evenly by the
        /// split count. For example, 12 columns allow 2, 3 and 4, while 10 columns allow only 2.
        /// </summary>
        private static bool AppliesToContainer(Container? target, int numberOfSplits)
        {
            if (target == null)
                return false;

            // Without a theme in use there is no grid to size against, so the command does not
            // apply.
            var theme = target.Owner.GetThemeBeingUsed();

            if (theme == null)
                return false;

            // The grid settings come from the theme that GetFirstThemeWithGrid returns, which need
            // not be the theme in use itself.
            theme = theme.GetFirstThemeWithGrid();

            if(theme == null || theme.UseGrid != BridaNia.Model.Implementation.Enumerations.GridType.Grid)
                return false;

            var gridColumns = theme.GridColumns;
            // With 12 columns and a count of 4 the remainder is 0; with 10 columns and 4 it is 2,
            // which rejects the split.
            if (gridColumns % numberOfSplits != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Creates numberOfSplits new containers inside the target, each numberOfColumns /
        /// numberOfSplits grid columns wide. It moves the target's former children into the first
        /// one and selects the new containers. With 12 columns and a count of 3, each container
        /// gets width 4, formatted with the "col" unit.
        /// </summary>
        private static CommandResult InnerExecuteCommand(Container target, int numberOfSplits)
        {
            // The children are copied to an array before the loop, so widgets added to the target
            // during the loop are not moved.
            var currentChildren = ((AbstractWidget)target).GetChildWidgets().ToArray();
            // The null-forgiving operators rely on AppliesToContainer having found a grid theme
            // for the same target; the division is exact because that check required it.
            var numberOfColumns = target.Owner.GetThemeBeingUsed()!.GetFirstThemeWithGrid()!.GridColumns;
            var containersWidth = numberOfColumns / numberOfSplits;

            var containers = new List<AbstractObject>();

            // Captured by the move lambda in the first iteration; the variable is reassigned on
            // the later iterations.
            Container container = null!;
            for (var i = 0; i < numberOfSplits; i++)
            {
                containers.Add(container = new Container(target, null));
                container.Width = AbstractGridLayoutHelper.FormatSize(containersWidth, "col");

                // Only the first container receives the existing children; the others are created
                // empty.
                if (i == 0)
                    currentChildren.Apply(w => ObjectCloner.MoveObject(w, container));
            }

            return CommandResult.Select(containers);
        }

        /// <summary>
        /// Every toolbar split item gets the same parent icon and "_Split in 2" text, and only the
        /// count equal to DefaultNumberOfSplits, 2, is marked as the default inside that parent.
        /// </summary>
        private static void InnerCustomizeToolbarInteractionItem(InteractionItem interactionItem, int numberOfSplits)
        {
            interactionItem.IsDefaultInsideParent = (numberOfSplits == DefaultNumberOfSplits);
            interactionItem.ParentItemIcon = "ServiceStudio.BuiltInBehaviors/Images/SplitIn2.ico".ToIcon();
            interactionItem.ParentItemText = "_Split in " + DefaultNumberOfSplits;
        }

        /// <summary>
        /// Returns the parent of the caret's widget, or null through the as cast when that parent
        /// is not a Container.
        /// </summary>
        private static Container GetRealTarget(WidgetCaretPosition target)
        {
            return target.Widget.GetParent() as Container;
        }
    }
}
