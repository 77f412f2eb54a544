/*
 * Makes the group-by table operation usable through the BridaNia IOperation interface by mapping
 * each member of that interface onto the model's own members. Metadata is exposed as a sequence
 * converted from the model's metadata list. Text resources are exposed as an empty enumerable when
 * the model has none. Metadata creation and translation calls are forwarded to the model factory
 * and to the translation methods.
 */
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
  public static partial class DataSetOperations
  {
     /// <summary>
     /// A GroupBy operation
     /// </summary>
     public sealed partial class GroupBy: AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation, ITableOperationConsumer, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IReferer
     {
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Logic.Aggregates.Full.IOperation.Metadata {
          get {
            // Gets the list through a delegate rather than taking the collection itself, and casts
            // each AbstractMetadata element to IMetadata.
            return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, (c) => (BridaNia.Model.IMetadata) c);
          }
        }
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Logic.Aggregates.Full.IOperation.TextResources {
          get {
            // If TextResources or its Resources is null, callers get an empty enumerable instead
            // of null.
            var resources = this.TextResources?.Resources;
            return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
          }
        }
        T BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateMetadata<T>(string name, string managedBy) {
                            	// The new metadata object is created with this operation as its
                            	// parent, null as the second factory argument, and the given name
                            	// and managedBy values.
                            	return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
        }
        void BridaNia.Model.Logic.Aggregates.Full.IOperation.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
          // Converts the culture enumeration to a CultureInfo before calling the model's
          // translation method.
          this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }
        void BridaNia.Model.Logic.Aggregates.Full.IOperation.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
          this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
     }
  }
}
