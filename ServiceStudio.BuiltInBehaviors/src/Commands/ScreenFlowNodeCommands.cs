/*
 * Holds commands that add child elements to screen nodes: a preparation for web interactive
 * content or email screens, and a screen action for web interactive content. Preparations are
 * built through AddFlow, which calls the constructor and then creates the flow's standard nodes.
 * Each command opens its result as a new object.
 */
using System;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Commands;

public static class ScreenFlowNodeCommands
{
    /// <summary>
    /// The constructor runs once, and standard nodes are created right after it, so the opened flow
    /// already contains them.
    /// </summary>
    private static AbstractObject AddFlow(Func<AbstractFlow> constructor)
    {
        AbstractFlow flow = constructor();
        flow.CreateStandardNodes();

        return flow;
    }

    public sealed class AddWebPreparation : NewObjectChildCommand<AddWebPreparation, AbstractWebInteractiveContentNode>
    {
        protected override AbstractObjectKind AbstractObjectKind => WebPreparation.Kind.Instance;

        /// <summary>
        /// The command is available only while the node has no preparation, so it never adds a
        /// second one.
        /// </summary>
        protected override bool InnerCanExecute(AbstractWebInteractiveContentNode target) => target.Preparation == null;

        protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target) =>
            CommandResult.OpenNew(AddFlow(() => new WebPreparation(target)));
    }

    public sealed class AddEmailPreparation : NewObjectChildCommand<AddEmailPreparation, EmailScreen>
    {
        protected override AbstractObjectKind AbstractObjectKind => EmailPreparation.Kind.Instance;

        protected override bool InnerCanExecute(EmailScreen target) => target.Preparation == null;

        protected override CommandResult InnerExecute(EmailScreen target) =>
            CommandResult.OpenNew(AddFlow(() => new EmailPreparation(target)));
    }

    public sealed class AddWebScreenAction : NewObjectChildCommand<AddWebScreenAction, AbstractWebInteractiveContentNode>
    {
        protected override AbstractObjectKind AbstractObjectKind => WebScreenAction.Kind.Instance;

        /// <summary>
        /// Unlike preparations, screen actions have no availability check and are created by the
        /// node itself, named with the kind's default name followed by 1.
        /// </summary>
        protected override CommandResult InnerExecute(AbstractWebInteractiveContentNode target) =>
            CommandResult.OpenNew(target.AddScreenAction(WebScreenAction.Kind.Instance.DefaultName + 1));
    }
}
