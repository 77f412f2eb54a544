/*
 * Defines the kind of a terminal node that sends file content for download, along with the node's
 * scope bookkeeping. The kind lists seven property pairs and two child collections. The scope
 * cache creates the node's scope entry with the ActionDefinition that Closest finds for the node.
 * That entry exposes the node's output parameter as its scope property.
 */
using System.Diagnostics.CodeAnalysis;

#region System
using System.Collections;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
#endregion

#region BridaNia
using BridaNia.Model;
using BridaNia.Model.Logic;
#endregion

#region ServiceStudio
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CrashAPI;
using ServiceStudio.CopyPaste;

#endregion

namespace ServiceStudio.Model
{

    using ServiceStudio.Model.Interfaces;
    partial class Nodes
    {
        /// <summary>
        /// Represents a node that sends a file to be downloaded.
        /// </summary>
        public sealed partial class Download : AbstractTerminalNode
        {
            /// <summary>
			/// Get the definition of the node kind that corresponds to this type of flow.
			/// </summary>
            public sealed partial class Kind : AbstractTerminalNodeKind<Kind>
            {
                /// <summary>
                /// Position and the disabled flag come first. They are followed by the four
                /// download settings: content, file name, MIME type and whether to save to disk.
                /// </summary>
                protected override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptorsInternal
                {
                    get
                    {
                        yield return Pair.Create(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(ContentPropertyDescriptor, ContentPropertyMetadata);
                        yield return Pair.Create(FilenamePropertyDescriptor, FilenamePropertyMetadata);
                        yield return Pair.Create(MimeTypePropertyDescriptor, MimeTypePropertyMetadata);
                        yield return Pair.Create(SaveToDiskPropertyDescriptor, SaveToDiskPropertyMetadata);
                    }
                }

                /// <summary>
                /// The child collections are the links and the metadata, in that order, produced
                /// afresh on each enumeration.
                /// </summary>
                protected override IEnumerable<CollectionMetadata> CollectionMetadataInternal
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }

			#region Helper Classes
			private partial class DownloadScopeEntry
			{
				#region Construction and Destruction

				#endregion

				#region Properties

				protected override IEnumerable<ScopeEntryProperty> Properties
				{
					get
					{
						// Exposes the output parameter through a scope entry built with this entry
						// as its argument, wrapped as a sequence.
						return OutputParameter.AsScopeEntry(this).AsEnumerable();
					}
				}

				#endregion
			}

			private partial class DownloadScopeCache
			{
				#region Construction and Destruction

				#endregion

				#region ScopeCache

				protected override void InnerCreateEntries()
				{
				    // The cast assumes this cache belongs to a Download node; any other node type
				    // throws InvalidCastException here.
				    Download node = (Download)Node;
				    // Passes null as the first argument and the ActionDefinition returned by
				    // Closest as the second, and stores the result as this cache's entry.
				    ScopeEntry = node.AsScopeEntry(null, node.Closest<ActionDefinition>());
				}

				#endregion
			}

			#endregion
        }
        
    }
}
