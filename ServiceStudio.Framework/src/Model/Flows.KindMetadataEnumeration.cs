/*
 * Lists, for the Kind of four flow types, the metadata each kind exposes: the collections a flow
 * owns and its properties, each paired with its metadata. Each override is an iterator that yields
 * static descriptor and metadata fields declared on the flow class or one of its bases. Every
 * enumeration therefore rebuilds the same sequence, in the same order, and the overrides keep no
 * state of their own. The Pair type comes from the imported runtime namespace. Each property pair
 * couples a descriptor with the metadata of the same name from the same class, so a new property
 * needs both fields added in one yield.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
  public static partial class Flows {
    public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, ServiceStudio.Model.Interfaces.IObjectWithDescription {
      public sealed partial class Kind : AbstractContentNodeActionFlowKind<Kind> {
        /// <summary>
        /// Yields the inherited flow and action-flow properties first, then the Description pair
        /// declared on OnSubmitAction itself, seven pairs in all. The explicit type arguments on
        /// Pair.Create set each pair to the element type the method declares, whatever static types
        /// the two fields have.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> EnumeratePropertyMetadataPairs() {
          // UserReadOnlySessionsInScreens from AbstractFlow is the first pair in every property
          // list in this file, ahead of the created, modified and merged properties.
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
          // Description is read from OnSubmitAction rather than a base class, and it is the only
          // pair in this list not taken from AbstractFlow or AbstractActionFlow.
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(OnSubmitAction.DescriptionPropertyDescriptor, OnSubmitAction.DescriptionPropertyMetadata);
        }
      }
    }

    public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow {
      public sealed partial class Kind : AbstractSMSPreparationFlowKind<Kind> {
        /// <summary>
        /// Yields the three collections declared on AbstractFlow, in a fixed order. No collection
        /// declared on QueueSMSPreparation or its SMS preparation base is added here.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> EnumerateCollectionMetadata() {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.MetadataCollectionMetadata;
        }

        /// <summary>
        /// Yields the same six pairs, in the same order, as the first six of OnSubmitAction's list,
        /// without a Description pair. The created, modified and merged properties here come from
        /// AbstractActionFlow.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> EnumeratePropertyMetadataPairs() {
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
        }
      }
    }

    public sealed partial class SMSFlow : AbstractServerScreenFlow {
      public sealed partial class Kind : AbstractServerScreenFlowKind<Kind> {
        /// <summary>
        /// Yields the same three AbstractFlow collections, in the same order, as
        /// QueueSMSPreparation's Kind.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> EnumerateCollectionMetadata() {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.MetadataCollectionMetadata;
        }

        /// <summary>
        /// Apart from the first pair, which comes from AbstractFlow, every property here is taken
        /// from AbstractScreenFlow rather than AbstractActionFlow. Name and Description come before
        /// the created, modified and merged fields, giving nine pairs in all.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> EnumeratePropertyMetadataPairs() {
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
          // Name and Description sit directly after the first pair, ahead of CreatedBy. Unlike
          // OnSubmitAction's list, Description here comes from AbstractScreenFlow and is not the
          // last pair.
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.NamePropertyDescriptor, AbstractScreenFlow.NamePropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.DescriptionPropertyDescriptor, AbstractScreenFlow.DescriptionPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.CreatedByPropertyDescriptor, AbstractScreenFlow.CreatedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.LastModifiedByPropertyDescriptor, AbstractScreenFlow.LastModifiedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.LastModifiedDatePropertyDescriptor, AbstractScreenFlow.LastModifiedDatePropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.LastMergedByPropertyDescriptor, AbstractScreenFlow.LastMergedByPropertyMetadata);
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.LastMergedDatePropertyDescriptor, AbstractScreenFlow.LastMergedDatePropertyMetadata);
          // Folder comes last, so it is the final pair met by any code that walks this sequence in
          // order.
          yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractScreenFlow.FolderPropertyDescriptor, AbstractScreenFlow.FolderPropertyMetadata);
        }
      }
    }

    public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ServiceStudio.Model.Interfaces.ISMSDestination {
      public sealed partial class Kind : AbstractScreenActionFlowKind<Kind> {
        /// <summary>
        /// Yields the same three AbstractFlow collections first, then two more, for five in all. No
        /// property pairs are listed for this kind in this file.
        /// </summary>
        public override global::System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> EnumerateCollectionMetadata() {
          yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
          yield return AbstractFlow.MetadataCollectionMetadata;
          // The local variables collection is declared on AbstractScreenActionFlow, the base of
          // SMSScreenAction, while the input parameters collection on the next line is declared on
          // SMSScreenAction itself.
          yield return AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
          yield return SMSScreenAction.InputParametersCollectionMetadata;
        }
      }
    }
  }
}
