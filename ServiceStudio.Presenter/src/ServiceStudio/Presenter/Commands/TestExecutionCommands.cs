/*
 * Builds and runs test cases for testable actions and queries, as presenter commands.
 * CreateTestCase builds a new test flow in one command: Start, a node that executes the tested
 * object, an Assign node per structured input parameter, and the caller's assertions.
 * GetRelevantTestValueAttributes and GetTestValueText turn stored test values into argument and
 * assignment expressions. The nested Run* commands each pick a set of test cases from a selection,
 * a special folder, a test case folder or an object's dependents, and pass that set with its
 * eSpace to Run.RunESpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;

namespace ServiceStudio.Presenter.Commands
{
    public static class TestExecutionCommands
    {
        /// <summary>
        /// Matches an optional "Guid" prefix, then a quoted bracketed or braced body such as
        /// "{abc}" or '[1]', with whitespace allowed around each part; used only for
        /// Identifier-typed values.
        /// </summary>
        private static readonly Regex RecordIdentifierRegex = new("^\\s*(Guid)?\\s*(\"|\\'){1}\\s*(\\[|\\{){1}.+(\\]|\\}){1}\\s*(\"|\\'){1}\\s*$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);
        /// <summary>
        /// Matches any text that starts and ends with a single or double quote and has at least one
        /// character between them; used for Text and DateTime values.
        /// </summary>
        private static readonly Regex TextIdentifierRegex = new("^\\s*(\"|\\').+(\"|\\')\\s*$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// A stub is tested through the action it wraps, so actionTarget becomes testStub.Action
        /// rather than the stub itself. Any object that is not an ITestableAction is treated as a
        /// query. createAssert receives the execute node so the caller can add assertions after it.
        /// </summary>
        public static void CreateTestCase(IAggregatorPresenter aggregator, ITestableObject testableObj, ITestableObjectView view, Action<AbstractNode> createAssert) {
            var executeAction = testableObj as ITestableAction;
            var actionTarget = executeAction != null
                                   ? executeAction is TestStub testStub
                                         ? (IExecuteActionTarget)testStub.Action
                                         : (IExecuteActionTarget)executeAction
                                   : null;
            // A hard cast, so a testable object that is neither an ITestableAction nor an
            // AbstractQuery throws here, before any command runs.
            var executeQuery = executeAction == null 
                               ? (AbstractQuery)testableObj 
                               : null;

            Command.Execute(aggregator.GetPresenterContext(), "cid26d9c3e-83b8-4eb2-898b-eb6c7cac88c3", delegate {
                var testCase = new TestCase(testableObj.AsAbstractObject.OwnerESpace, StringResources.LookupString(276813) + testableObj.AsAbstractObject.Name);
                testCase.CreateStandardNodes();

                var start = testCase.GetAllChildrenOfType<Start>().Single();
                var end = testCase.GetAllChildrenOfType<End>().Single();
                // Moves End up by two thirds of its distance from Start, so that End sits one
                // third of the way down. For example, with Start at 0 and End at 300, End moves to
                // 100.
                end.Y -= 2 * (end.Y - start.Y) / 3;

                AbstractNode executeNode;
                if (executeQuery == null) {
                    executeNode = new ExecuteAction(testCase, null) { Action = actionTarget };
                } else {
                    executeNode = new ExecuteQuery(testCase, null) { Query = executeQuery };
                }

                // Start.Links.Single() requires the standard nodes to give Start exactly one link.
                // The execute node is inserted into that link, between Start and End.
                FlowArrange.PlaceNodeInLink(start.Links.Single(), executeNode, false);
                // This is a lazy cast, so each Single call below walks the arguments again. Single
                // throws if no argument, or more than one, points to the parameter.
                var arguments = ((IInputParametersConsumer)executeNode).Arguments.Cast<Argument>();

                foreach (var inputParameter in testableObj.InputParameters) {
                    // A constant-database-type value goes straight into the argument. Any other
                    // type gets a local variable named after the parameter, passed as the argument
                    // and filled in field by field.
                    if (inputParameter.Type.IsConstantDbType()) {
                        var value = GetTestValueText(inputParameter);
                        arguments.Single(argument => argument.Parameter == inputParameter).SetValue(value);
                    } else {
                        var variable = new LocalVariable(testCase, inputParameter.Name);
                        variable.Type = inputParameter.Type;
                        arguments.Single(argument => argument.Parameter == inputParameter).SetValue(variable.Name);

                        Assign assign = null;
                        foreach (var attributeWithIndex in inputParameter.GetRelevantTestValueAttributes()) {
                            var attributeValue = GetTestValueText(inputParameter.TestAttributeValues.Single(testAttributeValue => testAttributeValue.Attribute == attributeWithIndex.First && testAttributeValue.Index == attributeWithIndex.Second));

                            // The Assign node is created lazily, so a parameter with no relevant
                            // test values gets its variable but no Assign node.
                            if (assign == null) {
                                assign = new Assign(testCase) { Label = inputParameter.Name };
                                // The Assign node is placed on the link that enters the execute
                                // node, so it runs before the execute node.
                                FlowArrange.PlaceNodeInLink(executeNode.InLinks.Single(), assign, false);
                            }

                            var assignment = new Assignment(assign);
                            // The target path is built as variable, separator, parent name,
                            // optional index part, separator, attribute name. Index 1 adds no
                            // index part; index 2 appends a resource text followed by "2".
                            assignment.SetVariable(variable.Name
                                                   + StringResources.LookupString(276800)
                                                   + attributeWithIndex.First.GetParent().Name
                                                   + (attributeWithIndex.Second == 1 ? string.Empty : StringResources.LookupString(276806) + attributeWithIndex.Second)
                                                   + StringResources.LookupString(276800)
                                                   + attributeWithIndex.First.Name);
                            assignment.SetValue(attributeValue);
                        }
                    }
                }

                // Assertions are added only after every argument and Assign node exists, and the
                // view is closed before the new test case is opened.
                createAssert(executeNode);
                view.Close();

                return CommandResult.Open(testCase).AllowingToChangeESpaceTreeTab();
            });

            // This is set after Command.Execute returns, whatever the outcome of the delegate.
            view.CreateTestCaseButtonIsVisible = false;
        }

        /// <summary>
        /// The (attribute, index) pairs that hold a test value of the input parameter, each once,
        /// in the order the values are stored.
        /// </summary>
        internal static IEnumerable<Pair<AbstractAttribute, int>> GetRelevantTestValueAttributes(this IInputParameterWithTestValue inputParameter) {
            // Entries whose TestValue is null are skipped. Distinct collapses repeated (attribute,
            // index) pairs, so each pair produces at most one assignment in CreateTestCase.
            return inputParameter.TestAttributeValues
                                 .Where(testAttributeValue => testAttributeValue.TestValue != null)
                                 .Select(testAttributeValue => Pair.Create(testAttributeValue.Attribute, testAttributeValue.Index))
                                 .Distinct();
        }

        /// <summary>
        /// Returns the trimmed test value text. If that text is empty, it returns the type's
        /// default value expression. Quoted Text, Identifier or DateTime values are wrapped in
        /// type-specific resource texts.
        /// </summary>
        internal static string GetTestValueText(IObjectWithTestValue objectWithTestValue) {
            var testValue = objectWithTestValue.TestValue?.GetText()?.Trim() ?? string.Empty;

            var type = objectWithTestValue.GetRequiredType();
            var expr = testValue;

            // The default expression also goes through the wrapping checks below, so a quoted
            // default is wrapped like user input.
            if (StringUtils.IsEmpty(expr)) {
                expr = type.GetDefaultValueExpressionText();
            }

            // Only one branch can apply, chosen by the underlying type. For example, a Text value
            // '"abc"' is wrapped, while an unquoted Text value such as a variable name is left as
            // is.
            if (type.UnderlyingType == TypeKind.TextType && TextIdentifierRegex.IsMatch(expr)) {
                expr = StringResources.LookupString(278232) + expr + StringResources.LookupString(278243);
            } else if (type.UnderlyingType == TypeKind.Identifier && RecordIdentifierRegex.IsMatch(expr)) {
                expr = StringResources.LookupString(278241) + expr + StringResources.LookupString(278243);
            } else if (type.UnderlyingType == TypeKind.DateTime && TextIdentifierRegex.IsMatch(expr)) {
                expr = StringResources.LookupString(278263) + expr + StringResources.LookupString(278243);
            }

            return expr;
        }

        [Command(InteractionType.ContextMenu, "Run Selected Test Case", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunSelectedTestCase : ServerCommand<RunSelectedTestCase, AbstractTestCase>
        {
            /// <summary>
            /// Runs one test case in its own eSpace. A null result is returned after handing off to
            /// Run.RunESpace.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractTestCase target, IPresenter targetPresenter)
            {
                Run.RunESpace(target.OwnerESpace, target.ToEnumerable(), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Selected Test Cases", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunSelectedTestCases : ServerCommand<RunSelectedTestCases, MultipleSelectionCommandTarget>
        {
            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
            {
                // Applies only when every selected object is a test case and all of them share one
                // owner eSpace, since RunESpace takes a single eSpace.
                return target.Objects.All(obj => obj is AbstractTestCase) && target.Objects.Select(obj => obj.OwnerESpace).Distinct().IsSingle();
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Safe to take the first object's eSpace because InnerAppliesTo has checked that
                // all objects share it.
                Run.RunESpace(target.Objects.First().OwnerESpace, target.Objects.Cast<AbstractTestCase>(), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run All Test Cases", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunAllTestCases : ServerCommand<RunAllTestCases, AbstractObjectFolder>
        {
            protected override bool InnerAppliesTo(AbstractObjectFolder target)
            {
                // The command is tied to the folder by its exact name. The folder's Parent is
                // assumed to be an ESpace, and the cast below throws otherwise.
                return target.Name == "Folder_TestCases";
            }

            protected override bool InnerCanExecute(AbstractObjectFolder target)
            {
                // Disabled when the eSpace has no test cases at all.
                return !((ESpace)target.Parent).GetAllChildrenOfType<AbstractTestCase>().IsEmpty();
            }

            protected override CommandResult InnerExecute(AbstractObjectFolder target, IPresenter targetPresenter)
            {
                var espace = (ESpace)target.Parent;

                Run.RunESpace(espace, espace.GetAllChildrenOfType<AbstractTestCase>(), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Test Cases Needing Reprocessing", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunTestCasesNeedingReprocessing : ServerCommand<RunTestCasesNeedingReprocessing,AbstractObjectFolder>
        {
            protected override bool InnerAppliesTo(AbstractObjectFolder target)
            {
                // Matches only the folder named for test cases needing reprocessing. The test case
                // set is filtered on NeedsReprocessing.
                return target.Name == "Folder_TestCases_NeedingReprocessing";
            }

            protected override bool InnerCanExecute(AbstractObjectFolder target)
            {
                // Enabled only if at least one test case in the eSpace has NeedsReprocessing set.
                // InnerExecute applies the same filter again when it runs.
                return !((ESpace) target.Parent).GetAllChildrenOfType<AbstractTestCase>().Where(testCase => testCase.NeedsReprocessing).IsEmpty();
            }

            protected override CommandResult InnerExecute(AbstractObjectFolder target, IPresenter targetPresenter)
            {
                var espace = (ESpace)target.Parent;

                Run.RunESpace(espace, espace.GetAllChildrenOfType<AbstractTestCase>().Where(testCase => testCase.NeedsReprocessing), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Failing Test Cases", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunFailingTestCases : ServerCommand<RunFailingTestCases, AbstractObjectFolder>
        {
            protected override bool InnerAppliesTo(AbstractObjectFolder target)
            {
                // Matches only the folder named for failing test cases. The run set is the
                // eSpace's test cases with IsFailing set.
                return target.Name == "Folder_TestCases_Failing";
            }

            protected override bool InnerCanExecute(AbstractObjectFolder target)
            {
                return !((ESpace)target.Parent).GetAllChildrenOfType<AbstractTestCase>().Where(testCase => testCase.IsFailing).IsEmpty();
            }

            protected override CommandResult InnerExecute(AbstractObjectFolder target, IPresenter targetPresenter)
            {
                var espace = (ESpace)target.Parent;

                Run.RunESpace(espace, espace.GetAllChildrenOfType<AbstractTestCase>().Where(testCase => testCase.IsFailing), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run All Folder Test Cases", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunAllFolderTestCases : ServerCommand<RunAllFolderTestCases, TestCaseFolder>
        {
            /// <summary>
            /// Unlike the special folders above, this command works on a TestCaseFolder's own
            /// TestCases, not the whole eSpace.
            /// </summary>
            protected override bool InnerCanExecute(TestCaseFolder target)
            {
                return !target.TestCases.IsEmpty();
            }

            protected override CommandResult InnerExecute(TestCaseFolder target, IPresenter targetPresenter)
            {
                Run.RunESpace(target.OwnerESpace, target.TestCases.Cast<AbstractTestCase>(), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Folder Test Cases Needing Reprocessing", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunFolderTestCasesNeedingReprocessing : ServerCommand<RunFolderTestCasesNeedingReprocessing, TestCaseFolder>
        {
            protected override bool InnerCanExecute(TestCaseFolder target)
            {
                return !target.TestCases.Where(testCase => testCase.NeedsReprocessing).IsEmpty();
            }

            protected override CommandResult InnerExecute(TestCaseFolder target, IPresenter targetPresenter)
            {
                // The eSpace passed here comes from target.Parent, unlike the sibling folder
                // commands, which use OwnerESpace.
                Run.RunESpace(target.Parent, target.TestCases.Cast<AbstractTestCase>().Where(testCase => testCase.NeedsReprocessing), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Folder Failing Test Cases", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunFolderFailingTestCases : ServerCommand<RunFolderFailingTestCases, TestCaseFolder>
        {
            protected override bool InnerCanExecute(TestCaseFolder target)
            {
                // Enabled only if the folder holds at least one failing test case.
                return !target.TestCases.Where(testCase => testCase.IsFailing).IsEmpty();
            }

            protected override CommandResult InnerExecute(TestCaseFolder target, IPresenter targetPresenter)
            {
                Run.RunESpace(target.OwnerESpace, target.TestCases.Cast<AbstractTestCase>().Where(testCase => testCase.IsFailing), this, target, targetPresenter);
                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Run Dependent Tests", "ServiceStudio.Common/Images/Run.ico")]
        public sealed class RunDependentTestCases : ServerCommand<RunDependentTestCases, ITestableObject>
        {
            protected override bool InnerAppliesTo(ITestableObject target)
            {
                // Shown only for objects whose eSpace allows tests.
                return target.AsAbstractObject.OwnerESpace.AllowTests;
            }

            protected override bool InnerCanExecute(ITestableObject target)
            {
                // GetDependentTestCases is called here and again in InnerExecute, so the set that
                // runs is the one computed at execution time.
                return target.GetDependentTestCases().Any();
            }

            protected override CommandResult InnerExecute(ITestableObject target, IPresenter targetPresenter)
            {
                Run.RunESpace(target.AsAbstractObject.OwnerESpace, target.GetDependentTestCases(), this, target, targetPresenter);
                return null;
            }
        }
    }
}
