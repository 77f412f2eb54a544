/*
 * Provides the "Display mode" context-menu commands, which switch a widget that has a design mode
 * between Raw, ShowTrueOrPreview and False. A generic base, ExpandCollapseWidgetCommand, holds all
 * the behavior, and each sealed subclass only supplies its Mode. Executing a command sets
 * target.DesignMode to that Mode, and its menu item is shown checked when the widget is already in
 * that mode. SetDesignMode maps a DesignMode value to the matching command's Instance and executes
 * it, rather than setting the property directly.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter.Commands
{

    public static class DesignModeCommands
    {
        /// <summary>
        /// Used as ParentDisplayName on all three command attributes, which groups them under one
        /// parent entry.
        /// </summary>
        private const string ParentDisplayName = "Display mode";

        public const string CommandDescription = "Change Display mode";

        public static void SetDesignMode(IWidgetWithDesignMode target, IPresenter presenter, DesignMode mode)
        {
            switch (mode)
            {
                case DesignMode.Raw:
                    // For example, DesignMode.Raw runs WidgetShowAll, whose Mode is Raw, so the
                    // target ends up with DesignMode set to Raw.
                    WidgetShowAll.Instance.Execute(target, presenter);
                    break;
                case DesignMode.ShowTrueOrPreview:
                    WidgetShowTrueOrPreview.Instance.Execute(target, presenter);
                    break;
                case DesignMode.False:
                    WidgetShowFalse.Instance.Execute(target, presenter);
                    break;
                default:
                    // Any value other than the three handled modes throws, with the mode appended
                    // to the resource message.
                    throw new InvalidOperationException(Resources.DesignModeManager_InvalidMode + mode);
            }
        }

        /// <summary>
        /// ConcreteCommandType must be the deriving class itself and must have a parameterless
        /// constructor, as the where clause requires.
        /// </summary>
        public abstract class ExpandCollapseWidgetCommand<ConcreteCommandType> : AutoRegistryCommand<ConcreteCommandType, IWidgetWithDesignMode> where ConcreteCommandType : ExpandCollapseWidgetCommand<ConcreteCommandType>, new()
        {
            #region protected and private members

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IWidgetWithDesignMode target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // The base customization runs first, and only then is the checked state set on the
                // item it produced.
                base.CustomizeInteractionItem(interactionItem, target, targetPresenter, interactionType);
                // Only the entry matching the widget's current mode is checked; a widget in False
                // shows the check on WidgetShowFalse's item alone.
                interactionItem.IsChecked = target.DesignMode == Mode;
            }

            private bool HasChildWithFalseBranch(IWebBlock webBlock)
            {
                IEnumerable<IIfWidget> ifWidgets = webBlock.GetAllChildrenIncludingPlaceholdersArgumentsSourceBlockChildrenOfType<IIfWidget>();
                return ifWidgets.Any(nux => nux.FalseBranch.ContainsBlockPlaceholders());
            }
            protected override CommandResult InnerExecute(IWidgetWithDesignMode target, IPresenter presenter)
            {
                // Assigns the mode even if the widget already has it, and returns null as the
                // result.
                target.DesignMode = Mode;
                return null;
            }

            protected override string GetDisplayName(IWidgetWithDesignMode target, IPresenter targetPresenter)
            {
                // The label is asked of the target widget for this Mode rather than taken from a
                // fixed string.
                return target.TooltipForMode(Mode);
            }
            protected override string GetDescription(IWidgetWithDesignMode target, IPresenter targetPresenter)
            {
                // The same resource text is used as the description for all three modes.
                return Resources.DesignMode;
            }

            /// <summary>
            /// Each concrete command fixes one DesignMode here, and that value drives execution,
            /// the checked state and the label.
            /// </summary>
            protected abstract DesignMode Mode
            {
                get;
            }

            #endregion
        }

        /// <summary>
        /// Command for DesignMode.Raw, which SetDesignMode runs for that value.
        /// </summary>
        [Command(InteractionType.ContextMenu, ParentDisplayName = ParentDisplayName)]
        public sealed class WidgetShowAll : ExpandCollapseWidgetCommand<WidgetShowAll>
        {
            #region Protected Members

            protected override DesignMode Mode
            {
                get { return DesignMode.Raw; }
            }

            #endregion
        }

        /// <summary>
        /// Command for DesignMode.ShowTrueOrPreview, which SetDesignMode runs for that value.
        /// </summary>
        [Command(InteractionType.ContextMenu, ParentDisplayName = ParentDisplayName)]
        public sealed class WidgetShowTrueOrPreview : ExpandCollapseWidgetCommand<WidgetShowTrueOrPreview>
        {
            #region Protected Members

            protected override DesignMode Mode
            {
                get { return DesignMode.ShowTrueOrPreview; }
            }

            #endregion
        }

        /// <summary>
        /// Command for DesignMode.False, which SetDesignMode runs for that value.
        /// </summary>
        [Command(InteractionType.ContextMenu, ParentDisplayName = ParentDisplayName)]
        public sealed class WidgetShowFalse : ExpandCollapseWidgetCommand<WidgetShowFalse>
        {
            #region Protected Members

            protected override DesignMode Mode
            {
                get { return DesignMode.False; }
            }

            #endregion
        }
    }
}
