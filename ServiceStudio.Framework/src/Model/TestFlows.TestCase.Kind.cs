/*
 * Describes the TestCase kind to the model: its tag name, display name, exclusion from auto
 * documentation, the tree folder it is listed under and its software unit class.
 * CreateInstanceFromLoader and CreateInstanceOnMerge both build a new TestCase from the given
 * ObjectKey, and IsAllowedInKind limits where such objects may be placed.
 */
namespace ServiceStudio.Model {
    using System.Collections.Concurrent;
    using System.Reactive.Disposables;
    using BridaNia.SOAP.Introspection;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.Implementation;
    using BridaNia.Model;
    using BridaNia.Model.Plugins;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using BridaNia.Communication.Rest;
    using System.Net.Http;
    using BridaNia.ServiceStudio;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using System.ComponentModel;
    using ServiceStudio.ServerCommunications.API;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.ModelEvents;
    #region Imports
    #endregion
    #pragma warning disable // Disable all warnings

    public static partial class TestFlows {
        public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder {
            public sealed partial class Kind : AbstractTestCaseKind<TestCase.Kind> {
                public override string TagName {
                    get {
                        return "TestFlows.TestCase";
                    }
                }
                public override string DisplayName {
                    get {
                        return "Test Case";
                    }
                }
                public override bool ExcludeFromAutoDoc {
                    get {
                        // Even though DisplayName is "Test Case", this object should not be
                        // treated as a "Test Case" in Eve.
                        return true;
                    }
                }
                /// <summary>
                /// Loading and merging both call the same constructor with only the key, so any
                /// change to how a TestCase is created must be made in both overrides.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new TestCase(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new TestCase(key);
                }

                protected override string ESpaceTreeFolder {
                    get { return "Test Cases"; }
                }
                
                /// <summary>
                /// A TestCase is allowed only when the base check passes and the parent kind equals
                /// the ESpace kind instance. Because &amp;&amp; short-circuits, the comparison is
                /// skipped when the base check fails, and any other parent kind is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
                }

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.TestFlows_TestCase;
            }
        }
    }
}
