namespace ServiceStudio.Model {
    using System.Diagnostics;
    using System.Collections;
    using PropertyMetadata = BridaNia.Model.Properties.PropertyMetadata;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio;
    using BridaNia.Internal.Db;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Properties;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;

    public static partial class Variables {

        public sealed partial class ActivityOutput  : AbstractActivityOutput {

            #region Static Methods
            /// <summary>
            /// Describes the ActivityOutput element: its tag, display and doc names, where it may
            /// be placed, and its ordered property list.
            /// </summary>
            public sealed partial class Kind  : AbstractActivityOutputKind<ActivityOutput.Kind>, IHasSiblingCreationCommandKind {
                
                public override string TagName {
                    get {
                        return "Variables.ActivityOutput";
                    }
                }

                public override string DisplayName {
                    get {
                        return "Output Parameter";
                    }
                }
                
                #region Methods
                public AbstractObject CreateSibling(AbstractObject obj) {
                    // Checks that obj is of this kind before using its parent for the new sibling.
                    obj.AbstractObjectKind.MustBe(this);
                    // The sibling is created under the same parent with a null name, which leaves
                    // naming to later steps.
                    var newObject = new Variables.ActivityOutput(parent: (ServiceStudio.Model.Interfaces.IParent<ActivityOutput>)obj.GetParent(), name: null);
                    OnAfterCreateSibling(newObject);
                    return newObject;
                }

                /// <summary>
                /// Loading and merging both build the instance from its existing key, so identity
                /// is kept across load and merge.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Variables.ActivityOutput(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new Variables.ActivityOutput(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Allowed only under the four named process activity kinds, and also only
                    // where the base rule permits it.
                    return BaseIsAllowedInKind(parentKind) && ((parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.Activity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.WaitActivity.Kind>.Instance) || (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.ConditionalStart.Kind>.Instance));
                }

                public override string DocName {
                    get {
                        return "OutputParameter";
                    }
                }

                public override bool DocSummary {
                    get {
                        return true;
                    }
                }

                public override bool HasSiblingCreationCommand {
                    get {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass  {
                    get  {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.ActivityOutputParameter;
                    }
                }
                #endregion


                #region Properties
                /// <summary>
                /// The order here is the order in which properties are listed for this kind; Name,
                /// default value, description, type and activity input come before the audit
                /// fields.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties  {
                    get  {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractOutputParameter.DescriptionPropertyDescriptor, Variables.AbstractOutputParameter.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractActivityOutput.TypePropertyDescriptor, Variables.AbstractActivityOutput.TypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.AbstractActivityOutput.ActivityInputPropertyDescriptor, Variables.AbstractActivityOutput.ActivityInputPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ActivityOutput.CreatedByPropertyDescriptor, Variables.ActivityOutput.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ActivityOutput.LastModifiedByPropertyDescriptor, Variables.ActivityOutput.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ActivityOutput.LastModifiedDatePropertyDescriptor, Variables.ActivityOutput.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ActivityOutput.LastMergedByPropertyDescriptor, Variables.ActivityOutput.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Variables.ActivityOutput.LastMergedDatePropertyDescriptor, Variables.ActivityOutput.LastMergedDatePropertyMetadata);
                    }
                }

                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties  {
                    get  {
                        // This kind declares no runtime properties.
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Metadata is the only child collection of this kind.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get  {
                        yield return MetadataCollectionMetadata;
                    }
                }
                #endregion

                #region Constructors
                public Kind() {
                }

                #endregion

            }
            #endregion
            /// <summary>
            /// Maps this element's kind to the ReferenceActivityOutput kind when an element is
            /// converted into a reference.
            /// </summary>
            public sealed class FromActivityOutputToReferenceActivityOutputConversion : ServiceStudio.Import.FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<Variables.ActivityOutput.FromActivityOutputToReferenceActivityOutputConversion> {
                
                #region Properties
                
                public override AbstractObjectKind SourceKind {
                    get {
                        return Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;
                    }
                }
                
                public override AbstractObjectKind TargetKind {
                    get {
                        return Variables.AbstractActivityOutputKind<Variables.ReferenceActivityOutput.Kind>.Instance;
                    }
                }
                
                #endregion
            }
            
            #region ScopeCache classes
            private partial class ActivityOutputScopeCache : AbstractActivityOutputScopeCache {
                
                private new ActivityOutput Owner { get { return (ActivityOutput)owner; } }
                
                public ActivityOutputScopeCache(ActivityOutput owner) : base(owner) {
                }
                
                /// <summary>
                /// Adds nothing beyond the base activity output scope entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            #endregion
            #region ScopeEntry classes
            private partial class ActivityOutputScopeEntry : AbstractActivityOutputScopeEntry {
                
                private new ActivityOutput Owner { get { return (ActivityOutput)OwnerObject; } }
                
                public ActivityOutputScopeEntry(ScopeEntry parent, AbstractObject context, ActivityOutput owner)  : base(parent, context, owner) {
                }
            }
            #endregion
                }
        }
    }
