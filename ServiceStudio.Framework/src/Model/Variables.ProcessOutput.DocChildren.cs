/*
 * Lists, in a fixed order, the three collection metadata entries of a process output that serve as
 * its documentation children: text resources, metadata and default value.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ProcessWatcher;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ProcessOutput : AbstractProcessOutput
        {
            /// <summary>
            /// The iterator is lazy, so each enumeration runs the getter again and yields the same
            /// three entries.
            /// </summary>
            public static IEnumerable<CollectionMetadata> DocChildren
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }
        }
    }
}
