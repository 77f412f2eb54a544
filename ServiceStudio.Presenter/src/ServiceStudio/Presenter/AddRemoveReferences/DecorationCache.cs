/*
 * Keeps, per server, the last computed decoration of each reference in each local eSpace, so it
 * can be reused while the producer's hash, the reference's last-modifying command and the
 * reference database stay the same. Entries sit in a two-level dictionary keyed by local eSpace
 * key and then reference key, accessed under the base class's lockObject and serialized to JSON
 * with ObjectKey and dictionary converters. UpdateDecorationCache records entries and marks the
 * cache dirty, and TryGetDecorationCache returns a stored decoration only when the stored entry
 * equals the search object. Deserialized data whose version markers differ from the current ones
 * is thrown away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using ServiceStudio.Common;
using Newtonsoft.Json;
using ServiceStudio.Model;
using ServiceStudio.View;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.CrashAPI;
using BridaNia.Communication.Identity.Login;
using BridaNia.Model.DependenciesProviders;
using BridaNia.MetaModel;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    /// <summary>
    /// Has no id or path and is always disabled, so TryGetDecorationCache always misses.
    /// </summary>
    public sealed class DummyDecorationCache : DecorationCache
    {
        public DummyDecorationCache() : base(null, null) { }
        protected override bool IsDisabled => true;
    }

    public class DecorationCache : AbstractPersistentCache<DecorationCache.DecorationCacheObject>
    {
        /// <summary>
        /// Stamped into every cache object; a different value read from disk makes IsOutdated true
        /// and the stored values are discarded.
        /// </summary>
        internal const int CacheVersion = 2;
        /// <summary>
        /// Only entries carrying one of these decorations are stored; any other decoration is
        /// dropped by UpdateDecorationCache.
        /// </summary>
        private static readonly Decoration[] _consideredReferenceDecorations =
        {
            Decoration.None,
            Decoration.Updated,
            Decoration.Deleted
        };
        /// <summary>
        /// Counts successful lookups; incremented under the lock and carried over by Clone.
        /// </summary>
        internal int HitCount;
        /// <summary>
        /// Set by WriteDebugFile; from then on Save writes nothing for this instance.
        /// </summary>
        private bool _updateForDebugMode;
        /// <summary>
        /// Read from the user setting on every check, so toggling the setting takes effect without
        /// rebuilding the cache.
        /// </summary>
        protected override bool IsDisabled => UserSettings.Settings.Instance.DisableDecorationCache;

        public DecorationCache(string cacheId, string path) : base(cacheId, path)
        {
        }

        protected override void OnAfterSave(string alternativePath = null)
        {
            // Grants everyone access to the file just written, which is the alternative path when
            // one was given.
            FileSystemAccessControl.SetFilePermissionsToEveryone(alternativePath ?? path);
        }

        /// <summary>
        /// Writes the current contents to path plus ".cache", then empties the values and marks the
        /// cache dirty because its contents changed; the write goes through the overridden Save, so
        /// it is skipped in debug mode.
        /// </summary>
        internal void SaveAndReset()
        {
            this.Save(path + ".cache");
            cache.Reset();
            isDirty = true;
        }

        protected override void LogException(Exception e)
        {
          Providers.Instance.GetGeneralLogger().LogException(e);
        }

        public override void Save(string alternativePath = null)
        {
            if (!_updateForDebugMode)
                base.Save(alternativePath);
        }

        public bool TryGetDecorationCache(ObjectKey localEspaceKey, ObjectKey ReferenceKey, ReferenceDecorationCache searchObject,
                                          out Decoration decoration)
        {
            decoration = Decoration.None;
            // A disabled cache reports a miss without taking the lock.
            if (IsDisabled)
                return false;
            lock (lockObject)
            {
                // A hit needs both keys present and an Equals match on hash, command and database;
                // the stored decoration is not compared, so an entry with database "A" misses a
                // search for "B" even when hash and command agree.
                if (cache.Values.TryGetValue(localEspaceKey, out var referenceList) && referenceList.TryGetValue(ReferenceKey, out var decorationReference) &&
                    decorationReference.Equals(searchObject))
                {
                    decoration = decorationReference.Decoration;
                    HitCount++;
                    return true;
                }
            }
            return false;
        }

        public void UpdateDecorationCache(ObjectKey localEspaceKey, ObjectKey ReferenceKey, ReferenceDecorationCache entry)
        {
            lock (lockObject)
            {
                // The per-eSpace dictionary is created and stored even when the entry is then
                // rejected by the decoration filter, so an eSpace can end up with an empty list.
                if (!cache.Values.TryGetValue(localEspaceKey, out var referenceList))
                {
                    referenceList = new Dictionary<ObjectKey, ReferenceDecorationCache>();

                    cache.Values[localEspaceKey] = referenceList;
                }

                // A rejected entry leaves any existing entry for that reference untouched and does
                // not set the dirty flag.
                if (entry.Decoration.IsOneOf(_consideredReferenceDecorations))
                {
                    referenceList[ReferenceKey] = entry;
                    isDirty = true;
                }
            }
        }

        public void WriteDebugFile(Func<ObjectKey, string> keyToNameConverter)
        {
            // Overwrites path plus ".debug"; the debug flag is set before writing and stays set
            // for the life of this instance.
            using (var file = new StreamWriter(path + ".debug"))
            {
                _updateForDebugMode = true;
                file.Write(cache.ToString(keyToNameConverter));
            }
        }

        public DecorationCache Clone()
        {
            // The copy gets "_shallowCopy" appended to its id and path; only the outer dictionary
            // is copied, so the clone and the original share the per-eSpace reference
            // dictionaries.
            return new DecorationCache(cacheId + "_shallowCopy", path + "_shallowCopy")
            {
                cache = cache.Clone(),
                HitCount = HitCount,
                _updateForDebugMode = _updateForDebugMode,
                isDirty = isDirty
            };
        }

        protected override IList<JsonConverter> GetConverters()
        {
            // One ObjectKey converter feeds a converter for the inner dictionary, and both feed
            // the converter for the outer dictionary; all three are returned so every nesting
            // level can be read and written.
            var converter = new ServiceStudio.Common.JsonConverters.ObjectKeyConverter();
            var converterListForDepth1 = new List<JsonConverter>
            {
                converter
            };
            var converterForDepth1 = new ServiceStudio.Common.JsonConverters.DictionaryConverter<ObjectKey, ReferenceDecorationCache>(converterListForDepth1);
            var converterListForDepth2 = new List<JsonConverter>
            {
                converter,
                converterForDepth1
            };
            var converterForDepth2 = new ServiceStudio.Common.JsonConverters.DictionaryConverter<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>>(converterListForDepth2);

            return new List<JsonConverter>
            {
                converter,
                converterForDepth1,
                converterForDepth2
            };
        }

        /// <summary>
        /// One cached result: the three values that decide whether it is still valid, plus the
        /// decoration computed for them.
        /// </summary>
        [Serializable]
        public class ReferenceDecorationCache : IEquatable<ReferenceDecorationCache>
        {
            public ReferenceDecorationCache(Guid producerSignatureHash, Guid lastModifiedByCommand, Decoration calculatedDecoration, string referenceDB)
            {
                ProducerSignatureHash = producerSignatureHash;
                LastModifiedByCommand = lastModifiedByCommand;
                Decoration = calculatedDecoration;
                ReferenceDB = referenceDB;
            }

            /// <summary>
            /// Built from server reference info using its signature hash, with decoration None.
            /// </summary>
            public static ReferenceDecorationCache CreateFromReference(ReferenceInfo producer, Reference localReference, string referenceDB)
            {
                return new ReferenceDecorationCache(
                    producer.SignatureHash,
                    localReference.LastModifiedByCommand,
                    Decoration.None,
                    referenceDB);
            }

            /// <summary>
            /// Built from a producer reference using its reference hash and the decoration
            /// supplied.
            /// </summary>
            public static ReferenceDecorationCache CreateFromReference(Reference producer, Reference localReference, Decoration decoration, string referenceDB)
            {
                return new ReferenceDecorationCache(
                    producer.ReferenceHash,
                    localReference.LastModifiedByCommand,
                    decoration,
                    referenceDB);
            }

            /// <summary>
            /// Validity check only: Decoration is ignored, and other must not be null because it is
            /// dereferenced.
            /// </summary>
            public bool Equals(ReferenceDecorationCache other)
            {
                return
                    this.ProducerSignatureHash == other.ProducerSignatureHash &&
                    this.LastModifiedByCommand == other.LastModifiedByCommand &&
                    this.ReferenceDB == other.ReferenceDB;
            }
            [JsonProperty]
            public Guid ProducerSignatureHash { get; internal set; }
            [JsonProperty]
            public Guid LastModifiedByCommand { get; internal set; }
            /// <summary>
            /// Set only through the constructor or by JSON deserialization.
            /// </summary>
            [JsonProperty]
            public Decoration Decoration { get; private set; }
            [JsonProperty]
            public string ReferenceDB { get; internal set; }
        }

        [Serializable]
        public class DecorationCacheObject
        {
            /// <summary>
            /// Compared with CacheVersion by IsOutdated.
            /// </summary>
            internal int UsedVersion;

            /// <summary>
            /// String form of LastUpgradeVersion when the object was created or last reset by
            /// deserialization; compared by IsOutdated.
            /// </summary>
            internal string LUV;
            [JsonProperty]
            public Dictionary<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>> Values { get; internal set; }

            public DecorationCacheObject()
            {
                UsedVersion = CacheVersion;
                LUV = LastUpgradeVersion.Value.ToString();
                Values = new Dictionary<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>>();
            }

            public void Reset()
            {
                // Replaces the values with an empty dictionary; the version markers are kept.
                Values = new Dictionary<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>>();
            }

            /// <summary>
            /// Copies the markers and the outer dictionary; the inner dictionaries are shared with
            /// the original.
            /// </summary>
            public DecorationCacheObject Clone()
            {
                return new DecorationCacheObject()
                {
                    UsedVersion = UsedVersion,
                    LUV = this.LUV,
                    Values = new Dictionary<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>>(Values)
                };
            }

            internal bool IsOutdated()
            {
                // Outdated when the cache version differs, the upgrade version string differs, or
                // no values were read.
                return UsedVersion != CacheVersion || LUV != LastUpgradeVersion.Value.ToString() || Values == null;
            }

            /// <summary>
            /// Runs after deserialization; an outdated object is emptied and stamped with the
            /// current version markers so it is never read with stale data.
            /// </summary>
            [OnDeserialized]
            internal void UpgradeAfterDeserialized(StreamingContext context)
            {
                if (IsOutdated())
                {
                    Values = new Dictionary<ObjectKey, Dictionary<ObjectKey, ReferenceDecorationCache>>();
                    UsedVersion = CacheVersion;
                    LUV = LastUpgradeVersion.Value.ToString();
                }
            }

            /// <summary>
            /// Writes a header with both version markers, then each local eSpace by converted name
            /// and key, followed by one indented line per reference with its decoration, database,
            /// hash and command.
            /// </summary>
            public string ToString(Func<ObjectKey, string> keyToNameConverter)
            {
                var sb = new StringBuilder();
                sb.AppendLine($"LUV:{LUV} USEDVERSION{UsedVersion}..................");
                sb.AppendLine("\nRESULTS FOR LOCAL ESPACES\n");

                foreach (var result in Values)
                {
                    sb.AppendLine();
                    sb.AppendLine($"{keyToNameConverter(result.Key)} {result.Key} ..................");

                    foreach (var result2 in result.Value)
                    {
                        sb.AppendLine($"   {keyToNameConverter(result2.Key)} {result2.Key} -> {result2.Value.Decoration} {result2.Value.ReferenceDB} {result2.Value.ProducerSignatureHash} {result2.Value.LastModifiedByCommand}");
                    }
                }

                return sb.ToString();
            }
        }
    }
}
