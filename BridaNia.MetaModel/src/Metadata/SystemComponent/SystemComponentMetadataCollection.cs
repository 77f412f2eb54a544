/*
 * Builds, through chained calls on one object key, the metadata items that describe a system
 * component and the platform server versions the component applies to. The constructor and the
 * IncludeIn methods maintain the component's own version list. CannotBeReferenced,
 * CannotBePublished and ReferenceableSystemExtension go through AddVersionedMetaData, which
 * creates one item per type and merges later version lists into it using the same MergeVersions
 * rules. LifeTime and ESpaceKey append unversioned items, lookups return the first item of a type,
 * and ContainsPlatformServerVersion checks a given version against that item's own versions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.Metadata.MetadataTypes;
using BridaNia.ObjectKeys;

namespace BridaNia.MetaModel.Metadata.SystemComponent {
    internal class SystemComponentMetadataCollection : IMetadataCollection<ObjectKey>, IPlatformServerVersionMetadata<ObjectKey> {
        /// <summary>
        /// The constructor requires a key, but the public Key setter accepts any value afterwards.
        /// </summary>
        private ObjectKey objectKey;
        /// <summary>
        /// Kept in insertion order, and lookups by type return the first match, so a second
        /// LifeTime or ESpaceKey item is never the one found.
        /// </summary>
        private readonly List<IMetadata<ObjectKey>> metaDataItems;
        /// <summary>
        /// Never empty: it holds either the single value All or one or more specific versions, and
        /// the constructor and merge rules never mix the two.
        /// </summary>
        private List<PlatformServerVersion> platformServerVersionCollection;

        public ObjectKey Key {
            get { return this.objectKey; }
            set { this.objectKey = value; }
        }

        public IEnumerable<IMetadata<ObjectKey>> MetadataItems {
            get { return this.metaDataItems; }
        }


        public IEnumerable<PlatformServerVersion> PlatformServerVersionCollection {
            get { return this.platformServerVersionCollection; }
        }


        /// <summary>
        /// Example, for specific versions A and B: (key) or (key, All, A) gives [All], while (key,
        /// A, A) keeps [A, A] because no duplicates are removed here.
        /// </summary>
        public SystemComponentMetadataCollection(ObjectKey objectKey, params PlatformServerVersion[] version) {
            this.objectKey = objectKey ?? throw new ArgumentNullException(nameof(objectKey));

            this.metaDataItems = new List<IMetadata<ObjectKey>>();

            if (version == null || version.Count() == 0 || version.Any(x => x == PlatformServerVersion.All)) {
                this.platformServerVersionCollection = new List<PlatformServerVersion>() { PlatformServerVersion.All };
            } else {
                this.platformServerVersionCollection = version.ToList();
            }
        }


        /// <summary>
        /// Merges the new versions into the component's list and returns this for chaining.
        /// Example: from [All], including A gives [A]; from [A], including B, B gives [A, B]; from
        /// [A], including All throws.
        /// </summary>
        public SystemComponentMetadataCollection IncludeInPlatformServerVersion(params PlatformServerVersion[] includeInVersions) {
            if (includeInVersions == null) {
                throw new ArgumentNullException(nameof(includeInVersions));
            }

            if (includeInVersions.Length == 0) {
                throw new ArgumentOutOfRangeException("includeInVersions must have a value provided");
            }

            this.platformServerVersionCollection = MergeVersions(includeInVersions, this.platformServerVersionCollection).ToList();
            return this;
        }

        /// <summary>
        /// This is the way to widen back to all versions once specific ones are set, because
        /// MergeVersions refuses to add All onto them.
        /// </summary>
        public SystemComponentMetadataCollection IncludeInAllPlatformServerVersions() {
            this.platformServerVersionCollection = new List<PlatformServerVersion>() { PlatformServerVersion.All };
            return this;
        }


        /// <summary>
        /// Without arguments this applies to all versions, and repeated calls merge into one
        /// CannotReferenceMetadata item instead of adding another.
        /// </summary>
        public SystemComponentMetadataCollection CannotBeReferenced(params PlatformServerVersion[] includeInVersions) {
            ValidateKey();
            AddVersionedMetaData<CannotReferenceMetadata>(ref includeInVersions);
            return this;
        }


        /// <summary>
        /// Same defaulting and merging as CannotBeReferenced, applied to a
        /// CannotBePublishedMetaData item.
        /// </summary>
        public SystemComponentMetadataCollection CannotBePublished(params PlatformServerVersion[] includeInVersions) {
            ValidateKey();
            AddVersionedMetaData<CannotBePublishedMetaData>(ref includeInVersions);
            return this;
        }
        /// <summary>
        /// Appends a new item on every call, with no duplicate check and no version list.
        /// </summary>
        public SystemComponentMetadataCollection LifeTime() {
            ValidateKey();
            this.metaDataItems.Add(new LifeTimeMetadata(Key));
            return this;
        }

        public SystemComponentMetadataCollection ESpaceKey() {
            ValidateKey();
            this.metaDataItems.Add(new ESpaceKeyMetaData(Key));
            return this;
        }

        /// <summary>
        /// Same defaulting and merging as CannotBeReferenced, applied to a
        /// ReferenceableSystemExtensionMetaData item.
        /// </summary>
        public SystemComponentMetadataCollection ReferenceableSystemExtension(params PlatformServerVersion[] includeInVersions) {
            ValidateKey();
            AddVersionedMetaData<ReferenceableSystemExtensionMetaData>(ref includeInVersions);
            return this;
        }

        /// <summary>
        /// Returns the first item of the requested type, or null when there is none for the class
        /// metadata types used here.
        /// </summary>
        public TMetadataItem GetMetadata<TMetadataItem>()
            where TMetadataItem : IMetadata<ObjectKey> {
            return (TMetadataItem)MetadataItems.FirstOrDefault(x => x is TMetadataItem);
        }

        public bool ContainsMetadata<TMetadataItemToFind>()
            where TMetadataItemToFind : IMetadata<ObjectKey> {
            return MetadataItems.Any(x => x is TMetadataItemToFind);
        }


        /// <summary>
        /// Checks the versions stored on the metadata item, not this collection's own list.
        /// Example: after CannotBeReferenced(A), the check for CannotReferenceMetadata is true with
        /// A and false with B; after CannotBeReferenced() it is true for any version.
        /// </summary>
        public bool ContainsPlatformServerVersion<TMetadata>(PlatformServerVersion platformServerVersion)
            where TMetadata : IMetadata<ObjectKey> {
            var isSupported = false;

            // An item type without versions makes this cast yield null, so the answer is false.
            var matadata = GetMetadata<TMetadata>() as ISystemComponentVersionedMetadata;


            if (matadata == null) {
                return false;
            }

            if (matadata.PlatformServerVersionCollection.Contains(PlatformServerVersion.All) ||
                matadata.PlatformServerVersionCollection.Contains(platformServerVersion)) {
                isSupported = true;
            }

            return isSupported;
        }


        /// <summary>
        /// Merge the existent version with the new one. This methodd will not duplicate values and will throw errors
        /// If we are trying to set All and an existing value is already set.
        /// </summary>
        /// <param name="includeInVersionsFrom">Versions that we are adding</param>
        /// <param name="includeInVersionsTo">Versions that already exists</param>
        /// <returns>The unified item</returns>
        private IEnumerable<PlatformServerVersion> MergeVersions(
            IEnumerable<PlatformServerVersion> includeInVersionsFrom,
            IEnumerable<PlatformServerVersion> includeInVersionsTo) {
            // An empty input is reported with ArgumentNullException, the same as a null one.
            if (includeInVersionsFrom == null || includeInVersionsFrom.Count() == 0) {
                throw new ArgumentNullException(nameof(includeInVersionsFrom));
            }

            if (includeInVersionsTo == null || includeInVersionsTo.Count() == 0) {
                throw new ArgumentNullException(nameof(includeInVersionsTo));
            }

            // All may appear in the new versions only when it is the sole entry.
            if (includeInVersionsFrom.Count() > 1 &&
                includeInVersionsFrom.Contains(PlatformServerVersion.All)) {
                throw new ArgumentOutOfRangeException(nameof(includeInVersionsTo));
            }


            // Possible results: adding [All] onto [All] gives [All]; adding specific versions onto
            // [All] gives just those versions; adding specific versions onto specific ones gives
            // the old list followed by the new versions not already in it.
            List<PlatformServerVersion> mergeList = new List<PlatformServerVersion>();

            //if it's being set to ALL and something else is already added throw an error
            if (includeInVersionsFrom.Contains(PlatformServerVersion.All) &&
                !includeInVersionsTo.Contains(PlatformServerVersion.All)) {
                throw new ArgumentOutOfRangeException("PlatformServerVersion.All cannot be added when a version is already set");
            }

            //if we are adding all versions then no need to add more versions.. include all creates one item in the list as PlatformServerVersion.All
            if (includeInVersionsFrom.Contains(PlatformServerVersion.All)) {
                mergeList.Add(PlatformServerVersion.All);
            } else {
                //add the existing list of versions
                if (!includeInVersionsTo.Contains(PlatformServerVersion.All)) {
                    // Duplicates already in the existing list are kept; only the incoming versions
                    // are filtered.
                    mergeList.AddRange(includeInVersionsTo);
                }

                //avoid duplicating items
                var listOfItemsToBeMerged = includeInVersionsFrom.Where(x => mergeList.Contains(x) == false);

                if (listOfItemsToBeMerged.Any()) {
                    // Distinct drops repeats within the new versions, and the filter drops
                    // versions already merged, so [A] merged with [B, A, B] gives [A, B].
                    mergeList.AddRange(listOfItemsToBeMerged.Distinct());
                }
            }


            return mergeList;
        }

        /// <summary>
        /// Applies the collection's merge rules to an existing metadata item's versions.
        /// </summary>
        private IEnumerable<PlatformServerVersion> MergeMetadataVersions(
             IEnumerable<PlatformServerVersion> includeInVersionsFrom,
             IEnumerable<PlatformServerVersion> includeInVersionsTo) {
            return MergeVersions(includeInVersionsFrom, includeInVersionsTo);
        }


        /// <typeparam name="TMetaData">The metadata that is to be added</typeparam>
        /// <param name="includeInVersions">The version(s) of the platform that can use this metadata</param>
        private SystemComponentMetadataCollection AddVersionedMetaData<TMetaData>(ref PlatformServerVersion[] includeInVersions)
            where TMetaData : SystemComponentVersionedMetadata, new() {
            ValidateKey();

            // Null or empty means all versions, so CannotBePublished() with no arguments covers
            // every version.
            if (includeInVersions == null || includeInVersions.Length == 0) {
                includeInVersions = new PlatformServerVersion[] { PlatformServerVersion.All };
            }

            //it's invalid setting multiple values and including all versions
            if (includeInVersions.Count() > 1 &&
                includeInVersions.Contains(PlatformServerVersion.All)) {
                throw new ArgumentOutOfRangeException(nameof(includeInVersions));
            }

            // Example: CannotBePublished(A) then CannotBePublished(B) leaves one item with [A, B],
            // while CannotBePublished(A) then CannotBePublished() throws, because All cannot be
            // merged onto specific versions.
            if (ContainsMetadata<TMetaData>()) {
                //found metadata already merge versions
                this.GetMetadata<TMetaData>().ReplacePlatformServerVersionCollection(MergeMetadataVersions(includeInVersions, this.GetMetadata<TMetaData>().PlatformServerVersionCollection));
            } else {
                //add metadata to platform metadata collection
                var metaData = (TMetaData)Activator.CreateInstance(typeof(TMetaData), new object[] { Key, includeInVersions });
                // Activator creates the item with (Key, versions), so each metadata type used here
                // needs a constructor of that shape besides the parameterless one that new()
                // demands.
                metaDataItems.Add(metaData);
            }


            return this;
        }

        /// <summary>
        /// Runs before any metadata is added and throws NullReferenceException when Key has been
        /// set to null.
        /// </summary>
        private void ValidateKey() {
            if (objectKey == null) {
                throw new NullReferenceException("nameof(Key) is required to be set to add versions");
            }

        }



        /// <summary>
        /// Enumerates the metadata items in insertion order, not the version list.
        /// </summary>
        public IEnumerator<IMetadata<ObjectKey>> GetEnumerator() {
            return this.metaDataItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }


}
