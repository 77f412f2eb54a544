#nullable enable

namespace ServiceStudio.Model
{
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Undo;
    using System.Collections.Generic;

    public static partial class TestFlows
    {
        public sealed partial class TestCase : TestFlows.AbstractTestCase, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// Kind metadata for a test case that is not inside a folder. Its collections are the
            /// same as TestCaseInsideFolder's, and its properties add Folder after the rest. Keep
            /// the two lists aligned when a shared entry is added or removed.
            /// </summary>
            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                /// <summary>
                /// Property pairs are yielded lazily, one per editable or tracked property. Each
                /// descriptor is paired with its own metadata from the same declaring type, so a
                /// descriptor and its metadata must always be changed together.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
                {
                    // This descriptor and its metadata are referenced without qualification, so
                    // they resolve through the Kind base class or an enclosing type rather than
                    // through the flow types used on the following lines.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    // The audit properties (created by, last modified, last merged) come from
                    // Flows.AbstractActionFlow even though test flows are declared in TestFlows.
                    // All three kinds reuse those same shared descriptors.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestFlow.DescriptionPropertyDescriptor, TestFlows.AbstractTestFlow.DescriptionPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestCase.NamePropertyDescriptor, TestFlows.AbstractTestCase.NamePropertyMetadata);
                    // The compilation hash property is declared on AbstractTestCase, so both test
                    // case kinds list it, while TestStub does not.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestCase.TransitiveClosureCompilationHashPropertyDescriptor, TestFlows.AbstractTestCase.TransitiveClosureCompilationHashPropertyMetadata);
                    // Only the top-level test case and the test stub list a Folder property.
                    // TestCaseInsideFolder leaves it out, so a test case nested in a folder does
                    // not list its own folder as an editable property.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.TestCase.FolderPropertyDescriptor, TestFlows.TestCase.FolderPropertyMetadata);
                    yield break;
                }

                #endregion
            }
        }

        public sealed partial class TestCaseInsideFolder : TestFlows.AbstractTestCase
        {
            /// <summary>
            /// Kind metadata for a test case that sits inside a folder. It matches TestCase.Kind
            /// entry for entry, except that it has no Folder property.
            /// </summary>
            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                /// <summary>
                /// The properties are TestCase.Kind's minus Folder. The order of the shared entries
                /// is kept the same as in TestCase.Kind.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestFlow.DescriptionPropertyDescriptor, TestFlows.AbstractTestFlow.DescriptionPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestCase.NamePropertyDescriptor, TestFlows.AbstractTestCase.NamePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestCase.TransitiveClosureCompilationHashPropertyDescriptor, TestFlows.AbstractTestCase.TransitiveClosureCompilationHashPropertyMetadata);
                    // The list ends after the compilation hash. There is deliberately no Folder
                    // entry here, unlike TestCase.Kind.
                    yield break;
                }

                #endregion
            }
        }

        public sealed partial class TestStub : TestFlows.AbstractTestFlow, ITestableAction, ITestableObject, IInputParametersProvider, IReferedByName, IObjectWithPropertiesReferedByName, IReferer, IObjectWithModelFolder
        {
            /// <summary>
            /// Kind metadata for a test stub. It derives from AbstractTestFlowKind rather than
            /// AbstractTestCaseKind, so it has no Setup or TearDown collections and no Name
            /// property. It has input and output parameters and an Action reference instead.
            /// </summary>
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
                #region *** GetCollections ***

                #endregion

                #region *** GetProperties ***

                /// <summary>
                /// Stubs carry the same audit and description properties as test cases. Their own
                /// entries are Action and Folder, and they have no Name or compilation hash
                /// property.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetProperties()
                {
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.AbstractTestFlow.DescriptionPropertyDescriptor, TestFlows.AbstractTestFlow.DescriptionPropertyMetadata);
                    // Action is specific to stubs and is listed before Folder.
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.TestStub.ActionPropertyDescriptor, TestFlows.TestStub.ActionPropertyMetadata);
                    yield return new Pair<PropertyDescriptor, PropertyMetadata>(TestFlows.TestStub.FolderPropertyDescriptor, TestFlows.TestStub.FolderPropertyMetadata);
                    yield break;
                }

                #endregion
            }
        }
    }
}
