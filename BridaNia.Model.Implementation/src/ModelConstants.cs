/*
 * Holds model-wide constants and lookup tables keyed by element tag names and collection indexes.
 * The two lookup methods answer whether a child collection of a given parent tag is a sequence or
 * a singleton by checking a private set of (tag, index) pairs. The public dictionaries and sets
 * start empty here, and `readonly` fixes only their references, so their contents can still
 * change.
 */
using System;
using System.Runtime.CompilerServices;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation
{
    public static partial class ModelConstants
    {
        internal static readonly System.Version ModelVersion;
        /// <summary>
        /// These read `ModelCurrentElementsOrder.Instance` on every access rather than caching a
        /// value, so callers always see whatever that instance currently reports.
        /// </summary>
        public static System.Guid CurrentElementsOrderVersion => ModelCurrentElementsOrder.Instance.ElementsOrderVersion;
        public static System.Guid CurrentCompilationUnitsListVersion => ModelCurrentElementsOrder.Instance.CompilationUnitsListVersion;

        public static readonly System.Version LastUpgradeVersionForO11GA;

        /// <summary>
        /// This is the version of the jQuery library that eSpace builder bundles by default.
        /// </summary>
        public static readonly JQueryVersion BridaNiaInternalJQueryVersion;
    
        public static readonly System.Version OldestSupportedLastUpgradeVersion;

        public static readonly int HashAlgorithmVersion;

        public static readonly int SUVersion;

        public static readonly int MetaObjectsVersion;    

        /// <summary>
        /// The result is true only if this exact (parent tag, index) pair is in
        /// `sequenceChildCollections`; a matching index under a different tag gives false.
        /// </summary>
        public static bool IsSequenceChildCollection(string parentTagName, CollectionIndex index)
        {
            return sequenceChildCollections.Contains(Pair.Create<string, CollectionIndex> (parentTagName, index));
        }

        /// <summary>
        /// This is an extension method on the tag string. `TextResources` counts as a singleton for
        /// every tag, and the `||` returns before the set is consulted, so it is true even when
        /// `singletonChildCollections` is empty.
        /// </summary>
        public static bool IsSingletonChildCollection(this string objectTagName, CollectionIndex collectionIndex){
            return collectionIndex == CollectionIndex.TextResources || singletonChildCollections.Contains (new Pair<string,CollectionIndex> (objectTagName,collectionIndex));
        }

        #region Assertions

        /// <summary>
        /// The trailing space is part of the prefix, so text that holds only the word without the
        /// space does not match.
        /// </summary>
        public const string Assertion_Preffix = "#assert ";
        
        #endregion

        public const string Tenant_Id_Attribute_Name = "Tenant_Id";
        public const string ProcessEntity_ProcessId_Attribute_Name = "Process_Id";
        public const string ProcessEntity_Label_Attribute_Name = "Label";
        public const string ProcessEntity_IsSuspended_Attribute_Name = "Is_Suspended";
        public const string ProcessEntity_Created_Attribute_Name = "Created";
        public const string WebReferenceBoxingStructureNamespace = "_SS_boxing_structures";
        public const string WebObjectBoxingStructureValueFieldName = "Value";
        public const string WebReferenceChoiceStructureNamespace = "_SS_choice_structures";

        /// <summary>
        /// A .NET custom format: four-digit year, then two-digit month and day joined by hyphens.
        /// </summary>
        public const string DefaultDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// The unit is seconds, so code that expects milliseconds must multiply by 1000.
        /// </summary>
        public const int DefaultESpaceTimeoutInSeconds = 10;

        public static readonly System.Collections.Generic.Dictionary<CollectionIndex, bool> IsCacheable =
            new System.Collections.Generic.Dictionary<CollectionIndex, bool>();

        private static readonly System.Collections.Generic.HashSet<Pair<string, CollectionIndex>> sequenceChildCollections = new System.Collections.Generic.HashSet<Pair<string, CollectionIndex>>();

        public static readonly System.Collections.Generic.Dictionary<CollectionIndex, bool> IncludeInCompatibilitySignature =
            new System.Collections.Generic.Dictionary<CollectionIndex, bool>();

        public static System.Collections.Generic.HashSet<string> AnonymousTypesTags = new System.Collections.Generic.HashSet<string>();

        /// <summary>
        /// Keys are pairs of two strings, and each maps to one string; adding the same pair again
        /// with `Add` throws.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<Pair<string, string>, string> OriginalPropertyNames =
            new System.Collections.Generic.Dictionary<Pair<string, string>, string>();

        public static readonly System.Collections.Generic.HashSet<Pair<string, string>> ReferencePropertyNames = new System.Collections.Generic.HashSet<Pair<string, string>>();

        private static readonly System.Collections.Generic.HashSet<Pair<string, CollectionIndex>> singletonChildCollections = new System.Collections.Generic.HashSet<Pair<string, CollectionIndex>>();

        public static readonly System.Collections.Generic.HashSet<string> AbstractNamedRecords = new System.Collections.Generic.HashSet<string>();
    }
}
