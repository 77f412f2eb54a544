/*
 * Describes server flow exception handlers to the meta-model. The nested Kind overrides two
 * iterator hooks inherited through AbstractServerExceptionHandlingFlowKind. The collection list is
 * the same four entries the activity callbacks use. The property list starts with the same six
 * core pairs and then adds name, description and a public flag. As with the other kinds, nothing
 * runs until a caller enumerates a hook, and each pass reads the shared static fields anew.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel;
using System.IO;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class ServerFlowExceptionHandlingFlow
            : ServiceStudio.Model.Flows.AbstractServerExceptionHandlingFlow
        {
            public new sealed partial class Kind
                : ServiceStudio.Model.Flows.AbstractServerExceptionHandlingFlowKind<ServiceStudio.Model.Flows.ServerFlowExceptionHandlingFlow.Kind>
            {
                /// <summary>
                /// Yields three AbstractFlow collections followed by local variables from
                /// AbstractStandaloneActionFlow, giving exactly four entries, none specific to
                /// exception handling.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> GetCollectionsMetadata()
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                
                /// <summary>
                /// Each element pairs a descriptor, cast up to PropertyDescriptor so Pair.Create
                /// infers the declared element type, with the metadata field for the same property.
                /// Nine pairs are yielded in all.
                /// </summary>
                protected override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> GetCorePropertyDescriptors()
                {
                    // The first pair is from AbstractFlow and the next five from
                    // AbstractActionFlow, giving the same six entries the activity callback kinds
                    // list.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    // After the merge-date pair, the list switches to properties specific to
                    // exception handling flows.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, ServiceStudio.Model.Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    // Name and description are taken from AbstractExceptionHandlingFlow rather
                    // than the action flow base.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractExceptionHandlingFlow.NamePropertyDescriptor, AbstractExceptionHandlingFlow.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractExceptionHandlingFlow.DescriptionPropertyDescriptor, AbstractExceptionHandlingFlow.DescriptionPropertyMetadata);
                    // PublicPropertyDescriptor and PublicPropertyMetadata are unqualified, so C#
                    // resolves them through Kind, its base classes or the enclosing classes.
                    // Moving this class or renaming a member in those scopes can change which
                    // field these names bind to.
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)PublicPropertyDescriptor, PublicPropertyMetadata);
                }
            }
        }
    }
}
