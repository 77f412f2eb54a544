/*
 * Supplies the metadata and scope support for the client system event that fires when an
 * application resumes, and declares an empty partial OnApplicationReady next to it. The nested
 * Kind class answers fixed metadata questions: its tag and display names, its documentation
 * settings, and the child collections and property descriptors an instance carries. Kind also
 * builds new OnApplicationResume instances from an object key, both when loading and when merging.
 * The two private scope classes specialize the base scope cache and scope entry only by typing
 * their owner as OnApplicationResume, and the cache adds no entries beyond those of its base.
 */
namespace ServiceStudio.Model {
    public static partial class SystemClientActions {
        public sealed partial class OnApplicationReady: NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
        }
        
        public sealed partial class OnApplicationResume: NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
            public sealed partial class Kind: NRFlows.AbstractSystemClientActionKind<SystemClientActions.OnApplicationResume.Kind> {
                /// <summary>
                /// Returns the value of TagName metadata property.
                /// </summary>
                public override string TagName {
                    get {
                        // The tag joins the containing class name and the nested type name, so
                        // every object of this kind reports the same constant tag.
                        return "SystemClientActions.OnApplicationResume";
                    }
                }
                /// <summary>
                /// Returns the value of DisplayName metadata property.
                ///
                /// This unit's name - for object's references in Debugger's window or Service Studio user interface.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "On Application Resume";
                    }
                }
                /// <summary>
                /// Loading and merging both construct the same type from the given key, so this
                /// kind applies no different initialization to a merged object than to a loaded
                /// one.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServiceStudio.Model.SystemClientActions.OnApplicationResume(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new ServiceStudio.Model.SystemClientActions.OnApplicationResume(key);
                }
                /// <summary>
                /// Returns the value of RuntimeProperties metadata property.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        // An empty sequence, not null, means this kind declares no runtime
                        // properties, and callers that enumerate it get zero items.
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Returns the value of Children metadata property.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    // This is an iterator, so each enumeration runs the yields again in this
                    // order: three collections from AbstractFlow, then local variables, then input
                    // parameters, output parameters and structures, seven collections in all.
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                        yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                        yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                        yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    }
                }
                /// <summary>
                /// Returns the value of RuntimeKind metadata property.
                /// </summary>
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
                    get {
                        // The numeric constant is cast straight to the enum, so the member it
                        // picks depends on its number and not on a name; changing the literal
                        // changes the reported runtime kind.
                        return (BridaNia.MetaModel.Enumerations.RuntimeKind)10L;
                    }
                }
                /// <summary>
                /// Returns the value of SignatureElementIndex metadata property.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
                    get {
                        // The signature element index is a fixed constant cast to LocalKeyValue,
                        // and every object of this kind shares it.
                        return (BridaNia.ObjectKeys.LocalKeyValue)346;
                    }
                }
                /// <summary>
                /// Returns the value of DocName metadata property.
                ///
                /// This unit's name when used for generating the reference guide.
                /// </summary>
                public override string DocName {
                    get {
                        return "OnApplicationResume";
                    }
                }
                /// <summary>
                /// Returns the value of DocSummary metadata property.
                ///
                /// Use the generated shortened version (True) or the complete description (False) when generating the Reference Guide.
                /// </summary>
                public override bool DocSummary {
                    get {
                        return true;
                    }
                }
                /// <summary>
                /// Returns the value of SoftwareUnitClass metadata property.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        // The unit is classed as an abstract element action signature, even though
                        // the type itself derives from a system client action.
                        return BridaNia.Model.Implementation.SoftwareUnitClass.AbstractElementActionSignature;
                    }
                }
                /// <summary>
                /// Returns the value of Properties metadata property.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Eight pairs are yielded lazily, and each one joins a property descriptor
                        // with the metadata field of the same name on the same base class, so the
                        // descriptor and metadata in a pair always come from one base class.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractSystemClientAction.FolderPropertyDescriptor, NRFlows.AbstractSystemClientAction.FolderPropertyMetadata);
                    }
                }
                /// <summary>
                /// The parameterless constructor does nothing of its own; the generic base is given
                /// this Kind type as its type argument.
                /// </summary>
                public Kind() {
                }
            }
            
            private class OnApplicationResumeScopeCache: NRFlows.AbstractSystemClientAction.AbstractSystemClientActionScopeCache {
                /// <summary>
                /// The base owner field is cast to the concrete type, and the cast throws
                /// InvalidCastException if that field holds any other type. The constructor only
                /// accepts an OnApplicationResume.
                /// </summary>
                private SystemClientActions.OnApplicationResume Owner {
                get {
                    return (SystemClientActions.OnApplicationResume)owner;
                }
                }
                public OnApplicationResumeScopeCache(SystemClientActions.OnApplicationResume owner): base(owner) {
                }
                
                /// <summary>
                /// The override only calls the base, so this cache holds exactly the entries the
                /// base adds. Any entries specific to this event would go after this call, so that
                /// they come after the base entries.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            
            private class OnApplicationResumeScopeEntry: NRFlows.AbstractSystemClientAction.AbstractSystemClientActionScopeEntry {
                /// <summary>
                /// This property reads OwnerObject instead of the owner field that the cache uses,
                /// and it performs the same cast, which throws InvalidCastException on any other
                /// type.
                /// </summary>
                private SystemClientActions.OnApplicationResume Owner {
                get {
                    return (SystemClientActions.OnApplicationResume)OwnerObject;
                }
                }
                /// <summary>
                /// The parent entry, the context object and the owner are handed to the base
                /// unchanged, and this class adds no state of its own.
                /// </summary>
                public OnApplicationResumeScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SystemClientActions.OnApplicationResume owner): base(parent, context, owner) {
                }
            }
        }
    }
}
