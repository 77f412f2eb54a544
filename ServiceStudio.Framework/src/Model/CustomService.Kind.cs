/*
 * Yields the custom service kind's properties, each descriptor paired with its metadata, in a
 * fixed order. The sequence is built lazily, so each descriptor and its metadata are read only
 * when that pair is reached during enumeration.
 */
using BridaNia.RuntimeCommon;
using BridaNia.Model.Logic.Integrations;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Model.Interfaces;
using System.Collections;

namespace ServiceStudio.Model {
    public partial class CustomService : AbstractObject, IIntegration, IService, ICustomService {
        #region Kind

        public partial class Kind : AbstractObjectKind<Kind>, ICustomObjectKind, ServiceStudio.PluginAPI.IDiscoverable {

            /// <summary>
            /// This is an iterator: nothing runs until the result is enumerated, and each new
            /// enumeration starts again from Name. A caller that stops early reads only the pairs
            /// before that point.
            /// </summary>
            public IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetEnumerator() {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomObjectImplKeyPropertyDescriptor, CustomObjectImplKeyPropertyMetadata);
                // The audit properties follow the identifying ones, in this order: creator, last
                // modifier, modified date, last merger, merged date.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                // Folder is the last pair, so a full enumeration yields ten pairs.
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
            }
        }
        #endregion
    }
}
