/*
 * Declares partial test flow classes. TestStub supplies three lazy iterators: one yields no
 * test-specific property names, one yields its collection metadata in a fixed order, and one
 * yields its single action property descriptor. Setup, TearDown and TestCase each get a nested
 * Kind class, with no members declared here.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model{
    public static partial class TestFlows {

        #region TestStub

        public sealed partial class TestStub : AbstractTestFlow, ITestableAction, IObjectWithModelFolder, IReferer
        {
            /// <summary>
            /// The bare yield break makes every enumeration return an empty sequence, so callers
            /// see no test-specific property names.
            /// </summary>
            IEnumerable<string> GetTestSpecificPropertyNames()
            {
                yield break;
            }

            /// <summary>
            /// Each call makes a fresh lazy iterator that yields seven entries in a fixed order,
            /// starting with text resources and input and output parameters.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GetCollectionMetadataEnumerable()
            {
                yield return TextResourcesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                // Local variables reuse the static metadata declared on
                // Flows.AbstractStandaloneActionFlow instead of a TestStub member.
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Yields exactly one descriptor, ActionPropertyDescriptor.
            /// </summary>
            private static IEnumerable<PropertyDescriptor> GetActionPropertyDescriptors()
            {
                yield return ActionPropertyDescriptor;
            }

        }
        #endregion TestStub

        #region Setup
        public sealed partial class Setup : AbstractTestFlow
        {
            #region Setup.Kind
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
            }
            #endregion Setup.Kind
        #endregion Setup
        }

        #region TearDown
        public sealed partial class TearDown : AbstractTestFlow
        {
            #region TearDown.Kind
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
            }
            #endregion TearDown.Kind
        #endregion TearDown
        }

        #region TestCase
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder, IReferer
        {
            #region TestCase.Kind
            public sealed partial class Kind : AbstractTestCaseKind<Kind>
            {
            }
            #endregion Kind
        }
        #endregion TestCase
    }
}
