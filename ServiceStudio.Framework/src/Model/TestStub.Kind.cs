/*
 * Describes the TestStub kind to the model framework: fixed tag, display and doc names, its eSpace
 * tree folder, and flags for docs, icons and parameter editing. It builds TestStub instances from
 * a key both when loading and when merging. It limits placement to a direct child of the ESpace
 * kind and refuses imports of generic input and output parameters.
 */
using static ServiceStudio.Model.Variables;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestStub : AbstractTestFlow
        {
            public sealed partial class Kind : AbstractTestFlowKind<Kind>
            {
                public override string TagName
                {
                    get { return "TestFlows.TestStub"; }
                }

                public override string DisplayName
                {
                    get { return "Test Stub"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging create the object identically from the key alone, so extra
                /// setup added for one path has to be added to the other as well.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new TestStub(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new TestStub(key);
                }

                protected override string ESpaceTreeFolder
                {
                    get { return "Test Stubs"; }
                }

                /// <summary>
                /// Both conditions must hold: the base rules pass and the parent is exactly the
                /// ESpace kind's Instance, compared with ==.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
                }

                protected override bool DisallowImportOf(AbstractObjectKind childKind)
                {
                    return childKind == GenericInputParameter.Kind.Instance || childKind == GenericOutputParameter.Kind.Instance;
                }


                public override bool IsShownInESpaceTree
                {
                    get { return true; }
                }

                public override bool ChildrenParametersAreReadOnly
                {
                    get { return true; }
                }
                public override bool UsesDefaultPropertyIcon
                {
                    get { return true; }
                }

                public override string DocName
                {
                   get { return "TestStub"; }
                }

                /// <summary>
                /// The default property and the navigation property resolve to the same action
                /// descriptor, and sealing both keeps that pairing fixed for this kind.
                /// </summary>
                public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind
                {
                    get { return ActionPropertyDescriptor; }
                }

                public sealed override PropertyDescriptors.PropertyDescriptor NavigationProperty
                {
                    get { return ActionPropertyDescriptor; }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.TestFlows; }
                }
            }
        }
    }
}
