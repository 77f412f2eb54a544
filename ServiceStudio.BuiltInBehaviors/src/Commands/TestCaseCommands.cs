/*
 * Commands that add a setup or teardown flow to a test case or to a test case folder. Each one is
 * available only while its target has no such flow yet. AddFlow builds the flow and creates its
 * standard nodes, and the result is then opened as new.
 */
using System;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;

namespace ServiceStudio.Commands;

public static class TestCaseCommands
{
    /// <summary>
    /// The flow is created through the given constructor, and its standard nodes are added before
    /// it is returned for opening.
    /// </summary>
    private static AbstractObject AddFlow(Func<AbstractFlow> constructor)
    {
        AbstractFlow flow = constructor();
        flow.CreateStandardNodes();

        return flow;
    }

    public sealed class AddSetup : NewObjectChildCommand<AddSetup, AbstractTestCase>
    {
        protected override AbstractObjectKind AbstractObjectKind => Setup.Kind.Instance;

        /// <summary>
        /// Disabled once a setup exists, so a test case never gets a second one through this
        /// command.
        /// </summary>
        protected override bool InnerCanExecute(AbstractTestCase target) => target.Setup == null;

        protected override CommandResult InnerExecute(AbstractTestCase target) =>
            CommandResult.OpenNew(AddFlow(() => new Setup(target)));
    }

    public sealed class AddTearDown : NewObjectChildCommand<AddTearDown, AbstractTestCase>
    {
        protected override AbstractObjectKind AbstractObjectKind => TearDown.Kind.Instance;

        protected override bool InnerCanExecute(AbstractTestCase target) => target.TearDown == null;

        protected override CommandResult InnerExecute(AbstractTestCase target) =>
            CommandResult.OpenNew(AddFlow(() => new TearDown(target)));
    }

    /// <summary>
    /// The folder variants mirror the test case ones, letting a folder hold its own setup and
    /// teardown flows under the same one-of-each check.
    /// </summary>
    public sealed class AddSetupToFolder : NewObjectChildCommand<AddSetupToFolder, TestCaseFolder>
    {
        protected override AbstractObjectKind AbstractObjectKind => Setup.Kind.Instance;

        protected override bool InnerCanExecute(TestCaseFolder target) => target.Setup == null;

        protected override CommandResult InnerExecute(TestCaseFolder target) =>
            CommandResult.OpenNew(AddFlow(() => new Setup(target)));
    }

    public sealed class AddTearDownToFolder : NewObjectChildCommand<AddTearDownToFolder, TestCaseFolder>
    {
        protected override AbstractObjectKind AbstractObjectKind => TearDown.Kind.Instance;

        protected override bool InnerCanExecute(TestCaseFolder target) => target.TearDown == null;

        protected override CommandResult InnerExecute(TestCaseFolder target) =>
            CommandResult.OpenNew(AddFlow(() => new TearDown(target)));
    }
}
