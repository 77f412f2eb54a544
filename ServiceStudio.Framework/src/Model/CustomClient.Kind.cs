/*
 * Lists the properties that a CustomClient kind exposes, pairing each property's descriptor with
 * its metadata, both taken from static members on CustomClient. The sequence is built lazily by an
 * iterator, so each enumeration yields the same ten pairs afresh, in a fixed order, and nothing is
 * cached on the kind object.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
    public partial class CustomClient : AbstractObject, IClient, ServiceStudio.PluginAPI.Model.Integration.ICustomClient {
        public partial class Kind : AbstractObjectKind<CustomClient.Kind>, ICustomObjectKind
        {
            /// <summary>
            /// Callers that stop enumerating early never reach the later pairs, and enumerating
            /// twice repeats the work rather than reusing a stored list.
            /// </summary>
            public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    // The yield order is the order consumers see: name, description and image
                    // first.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.NamePropertyDescriptor, CustomClient.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.DescriptionPropertyDescriptor, CustomClient.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.ImagePropertyDescriptor, CustomClient.ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.CustomObjectImplKeyPropertyDescriptor, CustomClient.CustomObjectImplKeyPropertyMetadata);
                    // The created-by, modified and merged properties are grouped after the key,
                    // ahead of the folder.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.CreatedByPropertyDescriptor, CustomClient.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.LastModifiedByPropertyDescriptor, CustomClient.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.LastModifiedDatePropertyDescriptor, CustomClient.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.LastMergedByPropertyDescriptor, CustomClient.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.LastMergedDatePropertyDescriptor, CustomClient.LastMergedDatePropertyMetadata);
                    // Folder is yielded last; a new CustomClient property does not appear in this
                    // list unless a line is added here.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)CustomClient.FolderPropertyDescriptor, CustomClient.FolderPropertyMetadata);
                }
            }
        }
    }
}
