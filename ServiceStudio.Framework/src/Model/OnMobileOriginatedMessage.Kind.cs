#region

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantOverridenMember

// Suppress compiler Warning (CS0108) about hiding the base class inherited member
#pragma warning disable 108
#pragma warning disable 1591
#pragma warning disable 436

#endregion

namespace ServiceStudio.Model {

  public static partial class SystemActions {

    public sealed partial class OnMobileOriginatedMessage: global::ServiceStudio.Model.Flows.AbstractSystemServerAction {

      public sealed partial class Kind:  global::ServiceStudio.Model.Flows.AbstractSystemServerActionKind< global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage.Kind>  {

        /// <summary>
        /// Returns the same constant for every instance of this kind: the enclosing class name and
        /// the action name joined by a dot, with no spaces.
        /// </summary>
        public override string TagName {
          get => "SystemActions.OnMobileOriginatedMessage";
        }

        /// <summary>
        /// The readable, space-separated form of the action name. It is independent of TagName, so
        /// renaming one does not change the other.
        /// </summary>
        public override string DisplayName {
          get =>"On Mobile Originated Message";
        }

        /// <summary>
        /// Builds a new OnMobileOriginatedMessage around the key it is given, passing the key on
        /// unchanged. The merge factory below does exactly the same, so objects created by loading
        /// and by merging are of the same type and differ only in which of the two overrides
        /// produced them.
        /// </summary>
        protected override global::ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key) => new global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage(key);

        protected override global::ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key) => new global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage(key);

        /// <summary>
        /// Paired with SoftwareUnitClass below: this kind reports extension logic here and a server
        /// action extension there. Changing one without the other leaves the two classifications
        /// out of step.
        /// </summary>
        public override global::BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
          get => global::BridaNia.MetaModel.Enumerations.RuntimeKind.ExtensionLogic;
        }

        /// <summary>
        /// The integer literal is cast straight to LocalKeyValue, so every instance of this kind
        /// reports the same index and no value is computed at run time.
        /// </summary>
        public override global::BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex {
          get => (BridaNia.ObjectKeys.LocalKeyValue)341;
        }

        /// <summary>
        /// A fixed help identifier shared by all instances of this kind.
        /// </summary>
        public override int HelpId {
          get => 17170;
        }

        public override string DocName {
          get => "OnMobileOriginatedMessage";
        }

        /// <summary>
        /// Always true. There is no condition, so the summary flag cannot differ between instances.
        /// </summary>
        public override bool DocSummary {
          get => true;
        }

        public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
          get => global::BridaNia.Model.Implementation.SoftwareUnitClass.ServerActionExtension;
        }

        /// <summary>
        /// A lazy iterator that yields eight descriptor and metadata pairs in a fixed order, and
        /// every new enumeration starts again from the first pair. Each pair takes its descriptor
        /// and its metadata from the same ancestor class, so a property added here must come with
        /// its matching metadata. Callers see the properties in the order of these yields.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
          get {
            // Each descriptor is cast to PropertyDescriptor so that all pairs share one type
            // argument, whichever ancestor declares the field.
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractSystemAction.DescriptionPropertyMetadata);
            yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyDescriptor, global::ServiceStudio.Model.Flows.AbstractSystemServerAction.FolderPropertyMetadata);
          }
        }

        /// <summary>
        /// Always yields an empty sequence rather than null, so callers can enumerate it without a
        /// null check even though this kind declares no runtime properties.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string /*propName*/,bool /*equalsPropName*/,string /*textPropValue*/>> RuntimeProperties {
          get {
            return global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
          }
        }

        /// <summary>
        /// Yields seven child collections in a fixed order, lazily, like Properties. They come from
        /// the flow, standalone action flow and system action ancestors; no collection is declared
        /// by this kind itself.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
          get {
            // The first two entries together cover tree nodes: those shown in the eSpace tree and
            // those not shown.
            yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
            yield return AbstractFlow.MetadataCollectionMetadata;
            yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
            // Input parameters, output parameters and structures all come from
            // AbstractSystemAction, so these three entries follow that class's metadata.
            yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
            yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
            yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
          }
        }

      }

    }

  }

}
