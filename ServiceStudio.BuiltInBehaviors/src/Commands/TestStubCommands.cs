/*
 * Offers a command on testable actions that either creates a test stub for the action or opens the
 * one that already exists. The command is hidden when the owning module does not allow tests, for
 * actions of Service Center references, and for built-in user actions. The number of TestStub
 * referrers decides the rest: with none, the label reads create and running the command builds a
 * new stub; with exactly one, it reads go to and opens that stub.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.Presenter;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public static class TestStubCommands
    {
        [Command(InteractionType.All)]
        public sealed class CreateTestStub : AutoRegistryCommand<CreateTestStub, INonStubTestableAction>
        {
            /// <summary>
            /// This check decides whether the command appears at all, while InnerCanExecute only
            /// enables or disables it.
            /// </summary>
            protected override bool InnerAppliesTo(INonStubTestableAction target)
            {
                if(!target.AsAbstractObject.OwnerESpace.AllowTests)
                {
                    return false;
                }

                // Reference actions are checked against their parent reference, while user actions
                // are checked for being built in. Any other action passes.
                var referenceAction = target as AbstractReferenceAction;
                if (referenceAction != null)
                {
                    if(referenceAction.ParentReference.IsServiceCenterReference)
                    {
                        return false;
                    }
                }
                else
                {
                    var userAction = target as AbstractUserAction;
                    if(userAction != null && userAction.IsBuiltinAction)
                    {
                        return false;
                    }
                }

                return true;
            }

            protected override bool InnerCanExecute(INonStubTestableAction target)
            {
                // With more than one stub the command is disabled. This keeps SingleOrDefault in
                // InnerExecute from seeing several stubs.
                return target.AsAbstractObject.ReferersOfType<TestStub>().IsEmptyOrSingle();
            }

            protected override string GetDisplayName(INonStubTestableAction target, IPresenter targetPresenter)
            {
                // For example, zero referrers gives "Create Test _Stub", and one referrer gives
                // "_Go To Test Stub".
                return target.AsAbstractObject.ReferersOfType<TestStub>().IsEmpty() ? "Create Test _Stub" : "_Go To Test Stub";
            }

            protected override Icon GetIcon(INonStubTestableAction target, IPresenter targetPresenter)
            {
                return target.AsAbstractObject.Icon.WithOverlay("ServiceStudio.Framework/Images/TestStubOverlay.ico");
            }

            protected override CommandResult InnerExecute(INonStubTestableAction target)
            {
                // The existing stub is reused when there is one, so running the command again
                // never creates a duplicate.
                TestStub testStub = target.AsAbstractObject.ReferersOfType<TestStub>().SingleOrDefault();

                if (testStub == null)
                {
                    // The stub is owned by the action's module and points back to the action,
                    // which makes it a TestStub referrer for later label and enablement checks.
                    testStub = new TestStub(target.AsAbstractObject.OwnerESpace) { Action = target };
                    testStub.CreateStandardNodes();
                }

                return CommandResult.Open(testStub);
            }
        }
    }
}
