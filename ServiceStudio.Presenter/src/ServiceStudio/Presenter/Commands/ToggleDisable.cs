/*
 * Four commands enable or disable flow nodes: two act on a single node and two on a
 * multi-selection. Each one hands its target to the static helpers in ToggleDisable with a fixed
 * flag, which is true for the disable commands and false for the enable ones. Whether a command
 * applies comes from CanSetDisabled. Its work comes from ApplyDisable, which toggles the nodes,
 * removes breakpoints from nodes being disabled and relinks the flow. The menu text and icon come
 * from GetDisableText and GetToggleIcon.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using System.Linq;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Single-element commands wrap the node in a one-item sequence so they share the
    /// multi-selection helpers.
    /// </summary>
    [Command(InteractionType.Toolbar | InteractionType.EnableElementsMenuItems)]
    public sealed class ToggleEnableSingleElement : AutoRegistryCommand<ToggleEnableSingleElement, AbstractNode>
    {
        #region Private and Protected Members

        protected override bool InnerAppliesTo(AbstractNode target)
        {
            // false asks whether the node can be enabled; the disable variant passes true.
            return ToggleDisable.CanSetDisabled(target.ToEnumerable(), false);
        }

        protected override CommandResult InnerExecute(AbstractNode target, IPresenter targetPresenter)
        {
            // With false, ApplyDisable toggles the node only if it is disabled. It then deletes
            // the node's links whose two ends now differ in disabled state. When exactly one node
            // feeds it and exactly one follows it, it links those two directly if they can be
            // linked.
            return ToggleDisable.ApplyDisable(target.ToEnumerable(), targetPresenter, false);
        }

        protected override string GetDisplayName(AbstractNode target, IPresenter targetPresenter)
        {
            // A single node never gets the plural suffix, so the text ends in "Selected Node".
            return ToggleDisable.GetDisableText(target.ToEnumerable(), false);
        }

        protected override Icon GetIcon(AbstractNode target, IPresenter targetPresenter)
        {
            // The icon depends on the enclosing flow; a parent that is not an AbstractFlow is
            // passed as null.
            return ToggleDisable.GetToggleIcon(target.GetParent() as AbstractFlow);
        }
        #endregion
    }

    [Command(InteractionType.Toolbar | InteractionType.EnableElementsMenuItems)]
    public sealed class ToggleDisableSingleElement : AutoRegistryCommand<ToggleDisableSingleElement, AbstractNode>
    {
        #region Private and Protected Members

        protected override bool InnerAppliesTo(AbstractNode target)
        {
            // True offers the command only while the node is enabled. A Comment node is filtered
            // out and a process activity is rejected, so neither gets this command.
            return ToggleDisable.CanSetDisabled(target.ToEnumerable(), true);
        }

        protected override CommandResult InnerExecute(AbstractNode target, IPresenter targetPresenter)
        {
            // Breakpoints are removed here, since ApplyDisable checks them while the node is still
            // enabled.
            return ToggleDisable.ApplyDisable(target.ToEnumerable(), targetPresenter, true);
        }

        protected override string GetDisplayName(AbstractNode target, IPresenter targetPresenter)
        {
            return ToggleDisable.GetDisableText(target.ToEnumerable(), true);
        }

        protected override Icon GetIcon(AbstractNode target, IPresenter targetPresenter)
        {
            return ToggleDisable.GetToggleIcon(target.GetParent() as AbstractFlow);
        }
        #endregion
    }

    /// <summary>
    /// Multi-selection variant; the helpers receive every selected object, not only flow nodes.
    /// </summary>
    [Command(InteractionType.Toolbar | InteractionType.EnableElementsMenuItems, Icon = "ServiceStudio.Presenter/Images/ToggleDisable.ico")]
    public sealed class ToggleEnableMultipleElements : AutoRegistryCommand<ToggleEnableMultipleElements, MultipleSelectionCommandTarget>
    {
        #region Private and Protected Members

        /// <summary>
        /// CanSetDisabled returns true for a selection mixing enabled and disabled nodes, so both
        /// the enable and the disable command appear for it. A uniform selection shows only the
        /// command that would change it.
        /// </summary>
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ToggleDisable.CanSetDisabled(target.Objects, false);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Nodes already enabled are left alone, so a mixed selection ends up all enabled.
            return ToggleDisable.ApplyDisable(target.Objects, targetPresenter, false);
        }

        protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Comments and non-node objects are not counted. For example, two nodes plus one
            // comment give "Selected Nodes", while one node plus one comment gives "Selected
            // Node".
            return ToggleDisable.GetDisableText(target.Objects, false);
        }

        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // The icon is taken from the flow of the first selected AbstractNode; First throws
            // when the selection holds no AbstractNode.
            return ToggleDisable.GetToggleIcon(target.Objects.OfType<AbstractNode>().First().GetParent() as AbstractFlow);
        }
        #endregion
    }

    /// <summary>
    /// Mirror of the enable command with the disable flag set to true.
    /// </summary>
    [Command(InteractionType.Toolbar | InteractionType.EnableElementsMenuItems, Icon = "ServiceStudio.Presenter/Images/ToggleDisable.ico")]
    public sealed class ToggleDisableMultipleElements : AutoRegistryCommand<ToggleDisableMultipleElements, MultipleSelectionCommandTarget>
    {
        #region Private and Protected Members

        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ToggleDisable.CanSetDisabled(target.Objects, true);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // The error count and the first node's state sent to telemetry are read before any
            // node is toggled.
            return ToggleDisable.ApplyDisable(target.Objects, targetPresenter, true);
        }

        protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ToggleDisable.GetDisableText(target.Objects, true);
        }

        protected override Icon GetIcon(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ToggleDisable.GetToggleIcon(target.Objects.OfType<AbstractNode>().First().GetParent() as AbstractFlow);
        }
        #endregion
    }
}
