/*
 * Defines two custom-object model classes nested in the static partial Variables class: an input
 * and an output parameter for custom actions. Each is paired with a nested Kind that describes the
 * objects of that class. The input Kind lists the properties and child collections it exposes, has
 * no runtime properties or conversions, and asks the parent object which tree tab to use. The
 * input's scope cache and scope entry subclasses only narrow their owner to the concrete type. The
 * output Kind registers itself when constructed, builds its tag name, creates instances when
 * loading or merging, and limits which parent kinds may hold it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.ModelFeatures;
using ObjectKeys = BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.UserSettings;


namespace ServiceStudio.Model {
    public static partial class Variables {

        [PartialSerialization]
        [PartialCommandManager(TargetProperties = true)]
        [ImageResource("<ImageBundle xmlns=\"http://www.bridania.com/imageresources\"><Images><Image Name=\"Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image3Id.svg\" Width=\"24.0\" Height=\"24.0\" X=\"0.0\" Y=\"0.0\" /><Image Name=\"Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image4Id.svg\" Width=\"32.0\" Height=\"32.0\" X=\"0.0\" Y=\"262.0\" /></Images></ImageBundle>", "ServiceStudio.Model.Variables.Variables.VariablesCustomActionInput", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image3Id.svg", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image4Id.svg", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image3Id.svg", false)]
        public partial class CustomActionInput : AbstractSerializableInputParameter, Interfaces.ICustomObject, ICustomActionInput {

            public new partial class Kind : AbstractSerializableInputParameterKind<Kind>, ICustomObjectKind {
                /// <summary>
                /// Yields each property of this kind as a descriptor paired with its metadata, in a
                /// fixed sequence: inherited variable and parameter properties first, then the
                /// custom-object key and the created, modified and merged tracking fields.
                /// </summary>
                public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        // Name is paired with the default name metadata rather than metadata
                        // specific to this kind.
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractVariable.NamePropertyDescriptor, AbstractVariable.NamePropertyMetadataDefault);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.LambdaParameterTypePropertyDescriptor, AbstractInputParameter.LambdaParameterTypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSerializableInputParameter.DescriptionPropertyDescriptor, AbstractSerializableInputParameter.DescriptionPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractSerializableInputParameter.TypePropertyDescriptor, AbstractSerializableInputParameter.TypePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractInputParameter.IsMandatoryPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor,  CreatedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor,  LastModifiedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor,  LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor,  LastMergedByPropertyMetadata);
                        yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor,  LastMergedDatePropertyMetadata);
                    }
                }
                /// <summary>
                /// An input exposes no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { 
                        // Returns an empty sequence rather than null, so callers can enumerate the
                        // result without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// An input owns exactly two child collections: its custom properties and its
                /// metadata.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return CustomPropertiesCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
                public IEnumerable<IKindConversion> ConcreteConversions {
                    get {
                        // The yield break produces an empty, non-null sequence, so the input kind
                        // offers no kind conversions.
                        yield break;
                    }
                }

                /// <summary>
                /// Chooses the tree tab by deferring to the parent's kind, so an input appears
                /// under the same tab as the object that holds it.
                /// </summary>
                public override string GetESpaceTreeTabForObject(AbstractObject obj) {
                    AbstractObject parent = obj.GetParent();
                    // The object must have a parent; a null parent makes this dereference throw.
                    return parent.AbstractObjectKind.GetESpaceTreeTabForObject(parent);
                }
            }
            /// <summary>
            /// Adds nothing beyond the base input-parameter scope cache except an owner typed as
            /// CustomActionInput.
            /// </summary>
            private class CustomActionInputScopeCache : AbstractSerializableInputParameterScopeCache {
                /// <summary>
                /// The cast holds because the only constructor takes a CustomActionInput owner.
                /// </summary>
                private new CustomActionInput Owner { get { return (CustomActionInput)owner; } }

                public CustomActionInputScopeCache(CustomActionInput owner) : base(owner) { }

                /// <summary>
                /// Adds only the base class entries; an input contributes no scope entries of its
                /// own.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private class CustomActionInputScopeEntry : AbstractSerializableInputParameterScopeEntry {
                /// <summary>
                /// Casts OwnerObject to the concrete input, which the constructor's owner parameter
                /// guarantees.
                /// </summary>
                private new CustomActionInput Owner { get { return (CustomActionInput)OwnerObject; } }

                public CustomActionInputScopeEntry(ScopeEntry parent, AbstractObject context, CustomActionInput owner) : base(parent, context, owner) { }
            }
        }

        [PartialSerialization]
        [PartialCommandManager(TargetProperties = true)]
        [ImageResource("<ImageBundle xmlns=\"http://www.bridania.com/imageresources\"><Images><Image Name=\"Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image2Id.svg\" Width=\"24.0\" Height=\"24.0\" X=\"0.0\" Y=\"0.0\" /><Image Name=\"Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image5Id.svg\" Width=\"32.0\" Height=\"32.0\" X=\"0.0\" Y=\"130.0\" /></Images></ImageBundle>", "ServiceStudio.Model.Variables.Variables.VariablesCustomActionOutput", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image2Id.svg", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image5Id.svg", "Custom.Icons.urn.14668f9b_70c6_4b39_9efa_ac58b7025e2a.cg.Image2Id.svg", false)]
        public partial class CustomActionOutput : AbstractSerializableOutputParameter, Interfaces.ICustomObject, ICustomActionOutput {

            public new partial class Kind : AbstractSerializableOutputParameterKind<Kind>, ICustomObjectKind {
                /// <summary>
                /// Each construction of an output kind registers that instance with
                /// CustomObjectExtensions.
                /// </summary>
                public Kind() : base() {
                    CustomObjectExtensions.RegisterKind(this);
                }
                /// <summary>
                /// Null here, which makes MostGeneralCustomObjectKind return this kind unless a
                /// subclass supplies a descriptor.
                /// </summary>
                public virtual CustomObjectDescriptor Descriptor { get { return null; } }
                /// <summary>
                /// Sealed so that every subclass builds its tag from the fixed
                /// "Variables.CustomActionOutput" prefix plus its own ConcreteClassTagName, which
                /// is null at this level.
                /// </summary>
                public sealed override string TagName { get { return BridaNia.Model.Implementation.TagNameExtensions.FormatTagName("Variables.CustomActionOutput", ConcreteClassTagName); } }
                public virtual Type ConcreteInterfaceType { get { return null; } }
                protected virtual string ConcreteClassTagName { get { return null; } }
                public bool IsReferenceObjectKind { get { return false; } }
                /// <summary>
                /// With a descriptor, the descriptor's object type is turned into either a
                /// reference kind or a plain object kind, depending on IsReferenceObjectKind.
                /// </summary>
                public ICustomObjectKind MostGeneralCustomObjectKind { get {
                    ICustomObjectKind baseKind = this;
                    // The null test on baseKind can never fail, because baseKind is this.
                    if (baseKind != null && baseKind.Descriptor != null)
                        return (ICustomObjectKind)(baseKind.IsReferenceObjectKind ? baseKind.Descriptor.GetObjectType().ToReferenceObjectKind() : baseKind.Descriptor.GetObjectType().ToObjectKind());
                
                    // With no descriptor, as in this class, the kind is its own most general kind.
                    return this;
                    } }
                public virtual AbstractObjectKind ReferenceObjectKind { get { return null; } }
                /// <summary>
                /// The display name is a fixed label, not derived from the tag name.
                /// </summary>
                public override string DisplayName { get { return "Output Parameter"; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }
                /// <summary>
                /// Loading builds an instance from the key alone, passing null as the second
                /// constructor argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKeys.ObjectKey key) { return new CustomActionOutput(key, null); }
                /// <summary>
                /// Merging creates the instance exactly as loading does.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKeys.ObjectKey key) { return new CustomActionOutput(key, null); }
                /// <summary>
                /// Both tests must pass: the base check, and a parent that is a custom action kind
                /// or a custom action flow kind. For example, a parent the base check accepts but
                /// that is neither of these kinds gets false.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && (parentKind is CustomAction.Kind || parentKind is Flows.AbstractCustomActionFlowKind);
                }
            }
        }
    }
}
