/*
 * Reads and writes the pipe-separated header line of a model file, which holds versions, hashes,
 * identity, editing state, product data, feature sets and an optional protection key. The string
 * constructor splits and unescapes the line, then reads each attribute by position. Before later
 * positions are read, it drops or shifts slots according to the saved tool version and attribute
 * count. GetSignableHeaderText builds the same list in the same order, puts the legacy slots back,
 * and can cut the list to the length older readers expect. The feature helpers record which
 * upgrade steps a model already has, and Lock, Unlock and IsAllowed gate module operations on the
 * secret key kept in protectionKey.
 */
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BridaNia.Model.Implementation.Oml {
    public partial class OmlHeader {
        #region fields
        /// <summary>
        /// Separates attributes in the header line. ParseOmlString splits on it before unescaping,
        /// so a literal '|' inside a value has to arrive as SeparatorReplacement.
        /// </summary>
        public const char Separator = '|';
        /// <summary>
        /// SanitizeEncodedAttributeValue restores SeparatorReplacement first and EscapeReplacement
        /// second. With that order, "&amp;amp;sep;" decodes to the literal text "&amp;sep;" and not
        /// to '|', because it holds no "&amp;sep;" until the second replacement runs.
        /// </summary>
        private const string LastChangedBySeparator = "&",
            SeparatorReplacement = "&sep;",
            EscapeReplacement = "&amp;";
        /// <summary>
        /// Separates the items of a list nested inside one attribute. DeserializeStringList splits
        /// on it first and only then turns CommaReplacement back into commas, so escaped commas
        /// stay inside their item.
        /// </summary>
        private const char ListsSeparator = ',';
        private const string CommaReplacement = "&elem;";

        /// <summary>
        /// Read through the LastUpgradeVersion property. The constructors assign this field
        /// directly, which leaves realLastUpgradeVersion untouched.
        /// </summary>
        private System.Version lastUpgradeVersion;
        private System.Version version;
        private int hashAlgorithmVersion;
        private int originalHashAlgorithmVersion;
        private int suVersion;
        private int originalSUVersion;
        private int metaObjectsVersion;
        private Guid compilationUnitsListVersion;
        private Guid elementsOrderVersion;
        /// <summary>
        /// Null after the parameterless constructor. The string constructor always assigns it,
        /// unless an exception is swallowed before that point.
        /// </summary>
        private HashSet<string> luvLyFeatures;
        private HashSet<string> upgraderFeatures;
        private HashSet<string> modelFeaturesForUpgrader;
        private string pluginsVersionHashes;
        /// <summary>
        /// Maps a key to its value and is serialized as "key:value" pairs separated by ';'. Null
        /// after the parameterless constructor, a case the writer handles.
        /// </summary>
        private Dictionary<string, string> pluginsNames;
        private SegmentationKind eSpaceType;
        /// <summary>
        /// Keeps the raw text of an ESpaceType attribute that matched no SegmentationKind. The
        /// writer emits this text in place of ESpaceType, so an unknown value is written back
        /// exactly as it was read.
        /// </summary>
        private string unknownESpaceType;
        private HashSet<ModelFeature> modelFeatures;
        /// <summary>
        /// Null means the module is not locked. Set by Lock or read from attribute 35, and cleared
        /// by Unlock or by Lock with NotProtected.
        /// </summary>
        private BridaNia.Model.Implementation.Crypto.SecretKey protectionKey;
        private HashSet<string> knownPreContinuousDeliveryModelFeatures;
        private PlatformServerVersion platformVersion;
        private bool isSUFree;
        /// <summary>
        /// Null unless attribute 34 was present or the LastUpgradeVersion setter ran. In that case
        /// RealLastUpgradeVersion derives a value from LastUpgradeVersion.
        /// </summary>
        private System.Version realLastUpgradeVersion;
        private bool isTemplatesBundle;
        private Hash directUpgradeFrom;
        private bool needsRecover;
        private ObjectKey key;
        private bool valid;
        private string name;
        private string description;
        private string compilationHash;
        private bool defaultThemeIsMobile;
        private Hash generalHash;
        private Hash contentHash;
        private Hash systemReferenceDefinitionHash;
        private DateTime lastModifiedUTC;
        /// <summary>
        /// Keeps the raw text next to the parsed key, so that text CompoundKey.Parse rejects can
        /// still be written back.
        /// </summary>
        private string objectInEditionText;
        private CompoundKey objectInEdition;
        private string presenterState;
        private string activationCode;
        private string lastChangedBy;
        private string productId;
        private string productName;
        private bool isOpenSourceProduct;
        private string signature;
        /// <summary>
        /// Holds the boolean that old headers stored at slot 20. The reader removes that slot, and
        /// the writer puts the value back at the same position.
        /// </summary>
        private bool legacyOpenFlag;
        /// <summary>
        /// The attribute count after the slot-11 removal and before the slot-20 removal. The writer
        /// compares it with 25 and 33 to rebuild legacy layouts and to decide where the regenerated
        /// header ends.
        /// </summary>
        private readonly int originalAttributeCount;

        #endregion
        #region properties

        /// <summary>
        /// To enable forward compatibility, contains last LUV that affected the model serialization format at the time of saving.
        /// </summary>
        public Version LastUpgradeVersion {
            get { return lastUpgradeVersion; }
            // Setting this also overwrites realLastUpgradeVersion, so RealLastUpgradeVersion
            // returns the same value afterwards.
            set { lastUpgradeVersion = value; realLastUpgradeVersion = value; }
        }

        /// <summary>
        /// Tool version that last saved the model for newer versions to migrate.
        /// </summary>
        public Version Version {
            get { return version; }
            set { version = value; }
        }

        public int HashAlgorithmVersion {
            get { return hashAlgorithmVersion; }
            set { hashAlgorithmVersion = value; }
        }

        public int OriginalHashAlgorithmVersion {
            get { return originalHashAlgorithmVersion; }
            set { originalHashAlgorithmVersion = value; }
        }

        public int SUVersion {
            get { return suVersion; }
            set { suVersion = value; }
        }

        public int OriginalSUVersion {
            get { return originalSUVersion; }
            set { originalSUVersion = value; }
        }

        public int MetaObjectsVersion {
            get { return metaObjectsVersion; }
            set { metaObjectsVersion = value; }
        }

        public Guid CompilationUnitsListVersion {
            get { return compilationUnitsListVersion; }
            set { compilationUnitsListVersion = value; }
        }

        public Guid ElementsOrderVersion {
            get { return elementsOrderVersion; }
            set { elementsOrderVersion = value; }
        }

        public HashSet<string> LuvLyFeatures {
            get { return luvLyFeatures; }
            set { luvLyFeatures = value; }
        }
        public HashSet<string> UpgraderFeatures {
            get { return upgraderFeatures; }
            set { upgraderFeatures = value; }
        }
        public HashSet<string> ModelFeaturesForUpgrader {
            get { return modelFeaturesForUpgrader; }
            set { modelFeaturesForUpgrader = value; }
        }
        public string PluginsVersionHashes {
            get { return pluginsVersionHashes; }
            set { pluginsVersionHashes = value; }
        }
        public Dictionary<string, string> PluginsNames {
            get { return pluginsNames; }
            set { pluginsNames = value; }
        }

        public SegmentationKind ESpaceType {
            get { return eSpaceType; }
            set { eSpaceType = value; }
        }
        public HashSet<ModelFeature> ModelFeatures {
            get { return modelFeatures; }
            set { modelFeatures = value; }
        }
        public HashSet<string> KnownPreContinuousDeliveryModelFeatures {
            get { return knownPreContinuousDeliveryModelFeatures; }
            set { knownPreContinuousDeliveryModelFeatures = value; }
        }
        public PlatformServerVersion PlatformVersion {
            get { return platformVersion; }
            set { platformVersion = value; }
        }
        public bool IsSUFree {
            get { return isSUFree; }
            set { isSUFree = value; }
        }

        public Version RealLastUpgradeVersion {
            get {
                // The fallback applies only when no real value was read or set. For example, a
                // parsed "11.x" LUV without attribute 34 yields
                // ModelConstants.LastUpgradeVersionForO11GA, and a "10.x" LUV is returned as it
                // is.
                if (realLastUpgradeVersion != null)
                    return realLastUpgradeVersion;
                return LastUpgradeVersion.Major == 11 ? ModelConstants.LastUpgradeVersionForO11GA : LastUpgradeVersion;
            }
        }

        public bool IsTemplatesBundle {
            get { return isTemplatesBundle; }
            set { isTemplatesBundle = value; }
        }
        public Hash DirectUpgradeFrom {
            get { return directUpgradeFrom; }
            set { directUpgradeFrom = value; }
        }
        public bool NeedsRecover {
            get { return needsRecover; }
            set { needsRecover = value; }
        }
        public ObjectKey Key {
            get { return key; }
            set { key = value; }
        }
        public bool Valid {
            get { return valid; }
            set { valid = value; }
        }
        public string Name {
            get { return name; }
            set { name = value; }
        }
        public string Description {
            get { return description; }
            set { description = value; }
        }
        public string CompilationHash {
            get { return compilationHash; }
            set { compilationHash = value; }
        }
        public bool DefaultThemeIsMobile {
            get { return defaultThemeIsMobile; }
            set { defaultThemeIsMobile = value; }
        }
        public Hash GeneralHash {
            get { return generalHash; }
            set { generalHash = value; }
        }
        public Hash ContentHash {
            get { return contentHash; }
            private set { contentHash = value; }
        }
        public Hash SystemReferenceDefinitionHash {
            get { return systemReferenceDefinitionHash; }
            set { systemReferenceDefinitionHash = value; }
        }
        public DateTime LastModifiedUTC {
            get { return lastModifiedUTC; }
            set { lastModifiedUTC = value; }
        }

        /// <summary>
        /// The getter prefers serializing the parsed key and falls back to the raw text, or to an
        /// empty string. The setter swallows parse failures, which keeps the text while
        /// objectInEdition keeps its previous value.
        /// </summary>
        private string ObjectInEditionText {
            get {
                if (ObjectInEdition != null)
                    return ObjectInEdition.SerializeToString();
                return objectInEditionText ?? string.Empty;
            }
            set {
                objectInEditionText = value;
                if (BridaNia.RuntimeCommon.StringUtils.IsEmpty(objectInEditionText)) {
                    objectInEdition = null;
                } else {
                    try {
                        objectInEdition = CompoundKey.Parse(objectInEditionText);
                    } catch {
                    }
                }
            }
        }

        public CompoundKey ObjectInEdition {
            get { return objectInEdition; }
            // The raw text is cleared first so that the getter no longer returns old text once a
            // null key is assigned.
            set { ObjectInEditionText = null; objectInEdition = value; }
        }
        public string PresenterState {
            get { return presenterState; }
            set { presenterState = value; }
        }

        /// <summary>
        /// Lazily filtered: the predicate is called again for each feature on every enumeration.
        /// </summary>
        public IEnumerable<ModelFeature> GetUnsupportedFeatures(Predicate<ModelFeature> isAvailable) {
            return this.ModelFeatures.Where(f => !isAvailable(f));
        }

        /// <summary>
        /// Yields the features the tool knows about whose Id is not recorded in this header's known
        /// pre-continuous-delivery set.
        /// </summary>
        public IEnumerable<ModelFeature> GetMissingPreContinuousDeliveryModelFeatures(IEnumerable<ModelFeature> preCDFeaturesKnownToTool) {
            return preCDFeaturesKnownToTool.Where(f => !KnownPreContinuousDeliveryModelFeatures.Contains(f.Id));
        }

        public string ActivationCode {
            get { return activationCode; }
            set { activationCode = value; }
        }
        public string LastChangedBy {
            get { return lastChangedBy; }
            set { lastChangedBy = value; }
        }
        public string ProductId {
            get { return productId; }
            set { productId = value; }
        }
        public string ProductName {
            get { return productName; }
            set { productName = value; }
        }
        public bool IsOpenSourceProduct {
            get { return isOpenSourceProduct; }
            set { isOpenSourceProduct = value; }
        }
        public string Signature {
            get { return signature; }
            internal set { signature = value; }
        }
        private bool LegacyOpenFlag {
            get { return legacyOpenFlag; }
            set { legacyOpenFlag = value; }
        }

        /// <summary>
        /// Sets the fields that the writer and the feature helpers read without null checks.
        /// LuvLyFeatures and PluginsNames stay null, and realLastUpgradeVersion stays null because
        /// the field is assigned directly.
        /// </summary>
        internal OmlHeader() {
            this.lastUpgradeVersion = new System.Version();
            this.Version = new System.Version();
            this.DirectUpgradeFrom = Hash.InvalidHash;
            this.GeneralHash = Hash.InvalidHash;
            this.ContentHash = Hash.InvalidHash;
            this.UpgraderFeatures = new HashSet<string>();
            this.ModelFeatures = new HashSet<ModelFeature>();
            KnownPreContinuousDeliveryModelFeatures = new HashSet<string>();
            this.ModelFeaturesForUpgrader = new HashSet<string>();
        }

        /// <summary>
        /// The split on PredatesContinuousDelivery decides where a feature is written: allowed
        /// features go to slot 33 and disallowed ones to slot 38. Only allowed features affect
        /// LegacyAttributeCount.
        /// </summary>
        internal IEnumerable<ModelFeature> AllowedModelFeatures => this.ModelFeatures.Where(s => !s.PredatesContinuousDelivery);
        internal IEnumerable<ModelFeature> DisallowedModelFeatures => this.ModelFeatures.Where(s => s.PredatesContinuousDelivery);
        /// <summary>
        /// Each value is unescaped after the split, so escaped separators never cause a wrong
        /// split.
        /// </summary>
        internal static List<string> ParseOmlString(string s) {
            return s.Split(Separator).Select(v => OmlHeader.SanitizeEncodedAttributeValue(v)).ToList();
        }

        /// <summary>
        /// Reads the attributes by fixed position. Slots 0 to 9 are required; later slots are read
        /// only when the list is long enough, and the older layouts are normalized on the way.
        /// </summary>
        internal OmlHeader(string s) {
            var listAttr = ParseOmlString(s);

            this.lastUpgradeVersion = new Version(listAttr[0]);
            this.Version = new Version(listAttr[1]);
            // In these two older layouts the slot at 11 is an extra one. Removing it shifts the
            // later attributes down so that their indexes match the current layout.
            if (listAttr.Count == 14  || (listAttr.Count == 13 && Version < new Version(5, 0, 0, 4)))
                listAttr.RemoveAt(11);
            this.originalAttributeCount = listAttr.Count;
            // The value as read is copied to OriginalHashAlgorithmVersion so the writer can
            // reproduce it, even after the check at the end resets HashAlgorithmVersion to -1.
            HashAlgorithmVersion = int.Parse(listAttr[2], Constants.IntegerFormatProvider);
            OriginalHashAlgorithmVersion = this.HashAlgorithmVersion;
            Key = ObjectKey.Parse(listAttr[3]);
            this.ContentHash = OmlAttrParser.GetHash(listAttr[4]);
            Valid = bool.Parse(listAttr[5]);
            Name = listAttr[6];
            Description = listAttr[7];
            // The "O" round-trip format with AssumeUniversal, followed by ToUniversalTime, gives a
            // value whose Kind is Utc.
            LastModifiedUTC = DateTime.ParseExact(listAttr[8], "O", Constants.DateTimeFormatProvider, DateTimeStyles.AssumeUniversal).ToUniversalTime();
            ElementsOrderVersion = Base64.GuidFromBase64(listAttr[9]);
            // Both hashes get defaults before the try block, so they hold InvalidHash when their
            // attributes are missing or parsing fails early.
            DirectUpgradeFrom = Hash.InvalidHash;
            GeneralHash = Hash.InvalidHash;

            try {
                // careful with the order of the parameters...
                if (listAttr.Count > 10) {
                    ObjectInEditionText = listAttr[10];
                    PresenterState = listAttr[11];
                }
                if (listAttr.Count > 12) {
                    CompilationUnitsListVersion = Base64.GuidFromBase64(listAttr[12]);
                }

                if (Version < new Version(5, 0, 0, 60)) {
                    if (listAttr.Count > 16)
                        SUVersion = int.Parse(listAttr[16], Constants.IntegerFormatProvider);
                } else {
                    // Slots 13 and 14 are read without a count check. A shorter header throws here
                    // and is handled by the catch below.
                    SUVersion = int.Parse(listAttr[13], Constants.IntegerFormatProvider);
                    NeedsRecover = bool.Parse(listAttr[14]);
                    if (listAttr.Count > 15 && Version >= new Version(6, 0, 0, 90))
                        Signature = listAttr[15];
                }
                if (listAttr.Count > 16) {
                    MetaObjectsVersion = int.Parse(listAttr[16], Constants.IntegerFormatProvider);
                }
                if (listAttr.Count > 17) {
                    LastChangedBy = listAttr[17];
                }
                if (listAttr.Count > 18) {
                    CompilationHash = listAttr[18];
                }
                if (listAttr.Count > 19) {
                    ActivationCode = listAttr[19];
                }
                // Example: a header from version 6.5 with 25 attributes matches the first clause.
                // Slot 20 becomes LegacyOpenFlag and is removed, so DefaultThemeIsMobile is read
                // from what was slot 21. The writer inserts the flag back at 20.
                bool removeOpenModelFeatureIndex = (listAttr.Count > 20 && Version < new Version(6, 9, 9, 1)) || (listAttr.Count == 25 && Version <= new Version(6, 9, 10, 0));
                if (removeOpenModelFeatureIndex) {
                    LegacyOpenFlag = bool.Parse(listAttr[20]);
                    listAttr.RemoveAt(20);
                }
                if (listAttr.Count > 20) {
                    this.DefaultThemeIsMobile = bool.Parse(listAttr[20]);
                }
                if (listAttr.Count > 21) {
                    ProductId = listAttr[21];
                }
                if (listAttr.Count > 22) {
                    ProductName = listAttr[22];
                }
                if (listAttr.Count > 23) {
                    IsOpenSourceProduct = bool.Parse(listAttr[23]);
                }
                if (listAttr.Count > 24) {
                    DirectUpgradeFrom = OmlAttrParser.GetHash(listAttr[24]);
                }
                if (listAttr.Count > 25) {
                    GeneralHash = OmlAttrParser.GetHash(listAttr[25]);
                }
                if (listAttr.Count > 27) {
                    // Splitting an empty attribute on ';' yields one empty string, which the next
                    // line removes, so the set ends up empty.
                    LuvLyFeatures = new HashSet<string>(listAttr[26].Split(';'));
                    LuvLyFeatures.Remove(""); // Avoid string.Empty for empty features sets
                    UpgraderFeatures = new HashSet<string>(listAttr[27].Split(';'));
                    UpgraderFeatures.Remove(""); // Avoid string.Empty for empty features sets
                } else {
                    // Both sets are always created here, so the feature helpers do not meet a null
                    // after a successful parse.
                    LuvLyFeatures = new HashSet<string>();
                    UpgraderFeatures = new HashSet<string>();
                }
                if (listAttr.Count > 28) {
                    PluginsVersionHashes = listAttr[28];
                }
                if (listAttr.Count > 29) {
                    // Entries without ':' or starting with ':' are skipped. For "a:b:c", only key
                    // "a" with value "b" is kept. A repeated key makes Dictionary.Add throw, and
                    // the catch below handles it.
                    PluginsNames = new Dictionary<string, string>();
                    foreach (string keyvalue in listAttr[29].Split(';')) {
                        if (!string.IsNullOrEmpty(keyvalue) && keyvalue.IndexOf(':') > 0) {
                            PluginsNames.Add(keyvalue.Split(':')[0], keyvalue.Split(':')[1]);
                        }
                    }
                } else {
                    PluginsNames = new Dictionary<string, string>();
                }
                if (listAttr.Count > 30) {
                    SystemReferenceDefinitionHash = OmlAttrParser.GetHash(listAttr[30]);
                }
                if (listAttr.Count > 31) {
                    // Old headers stored a boolean here, and an empty value counts as false.
                    // "True" maps to OpenSegment and "False" to MultitenancySupport.
                    if (bool.TryParse(BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[31]) ? "false" : listAttr[31], out bool previousIsOpenESpaceBool)) // Legacy support (bool instead of enum)
                        ESpaceType = previousIsOpenESpaceBool ? SegmentationKind.OpenSegment : SegmentationKind.MultitenancySupport;
                    else if (this.Version >= new Version(10, 0, 20999, 101) && this.Version <= new Version(10, 0, 30999, 100) && BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(listAttr[31], "DevelopmentOnly"))
                        ESpaceType = SegmentationKind.MultitenancySupport;
                    else {
                        // Enum.TryParse without ignoreCase is case-sensitive. Text it rejects is
                        // kept in unknownESpaceType so that it is written back.
                        if (Enum.TryParse<SegmentationKind>(listAttr[31], out SegmentationKind parsed))
                            ESpaceType = parsed;
                        else {
                            ESpaceType = SegmentationKind.Unknown;
                            this.unknownESpaceType = listAttr[31];
                        }
                    }
                } else {
                    // Headers too short to carry this attribute default to MultitenancySupport.
                    ESpaceType = SegmentationKind.MultitenancySupport;
                }

                // Headers from this version window carry one extra slot here. Removing it makes
                // IsTemplatesBundle and the later attributes line up with the current indexes.
                if (listAttr.Count > 32 && this.Version >= new Version(10, 0, 20999, 101) && this.Version <= new Version(10, 0, 30999, 100)) {
                    listAttr.RemoveAt(32);
                }
                if (listAttr.Count > 32) {
                    IsTemplatesBundle = bool.Parse(listAttr[32]);
                }
                if (listAttr.Count > 33 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[33])) {
                    // Invalid features are tolerated here (throwForInvalidFeatures is false).
                    // Parsing runs lazily inside the HashSet constructor.
                    var loadedFeatures = ModelFeatureList(listAttr[33], false);
                    ModelFeatures = new HashSet<ModelFeature>(loadedFeatures);
                } else {
                    ModelFeatures = new HashSet<ModelFeature>();
                }
                if (listAttr.Count > 34) {
                    this.realLastUpgradeVersion = new Version(listAttr[34]);
                }
                if (listAttr.Count > 35 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[35])) {
                    // The key is read only when the slot is non-empty; otherwise protectionKey
                    // stays null and the module counts as unlocked.
                    protectionKey = BridaNia.Model.Implementation.Crypto.SecretKey.FromBase64String(listAttr[35], DeserializeStringList);
                }
                if (listAttr.Count > 38 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[38])) {
                    // Features from slot 38 are parsed with throwForInvalidFeatures set to true
                    // and are added to the set built from slot 33.
                    var loadedFeatures = ModelFeatureList(listAttr[38], true);
                    ModelFeatures.AddRange(loadedFeatures);
                }
                if (listAttr.Count > 39 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[39])) {
                    KnownPreContinuousDeliveryModelFeatures = new HashSet<string>(DeserializeStringList(listAttr[39]));
                } else {
                    KnownPreContinuousDeliveryModelFeatures = new HashSet<string>();
                }
                if (listAttr.Count > 40 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[40])) {
                    ModelFeaturesForUpgrader = new HashSet<string>(DeserializeStringList(listAttr[40]));
                } else {
                    ModelFeaturesForUpgrader = new HashSet<string>();
                }
                // PlatformVersion is set only when the text parses as a PlatformServerVersion;
                // otherwise it keeps its default value.
                if (listAttr.Count > 41 && 
                    !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[41]) && 
                    Enum.TryParse<PlatformServerVersion>(listAttr[41], out PlatformServerVersion platformVersionOut)) {
                    PlatformVersion = platformVersionOut;
                }
                if (listAttr.Count > 44 && !BridaNia.RuntimeCommon.StringUtils.IsEmpty(listAttr[44])) {
                    IsSUFree = bool.Parse(listAttr[44]);
                }
            } catch {
                // A parse error is rethrown only when the header's LUV is not newer than the
                // current MetaModel LUV. For newer headers the error is swallowed, and fields not
                // yet read keep their defaults.
                if (LastUpgradeVersion <= BridaNia.MetaModel.LastUpgradeVersion.Value)
                    throw;
            }

            // Runs after the try block, so it applies even when later attributes failed. A
            // different elements order marks the hash algorithm as unknown (-1), while
            // OriginalHashAlgorithmVersion keeps the value that was read.
            if (ElementsOrderVersion != ModelCurrentElementsOrder.Instance.ElementsOrderVersion) {
                HashAlgorithmVersion = -1;
            }
        }

        /// <summary>
        /// Splits the list on commas and parses each item lazily. An exception from an invalid
        /// feature therefore surfaces only when the result is enumerated.
        /// </summary>
        internal static IEnumerable<ModelFeature> ModelFeatureList(string s, bool throwForInvalidFeatures) {
            return DeserializeStringList(s).Select(sur => BridaNia.MetaModel.ModelFeatures.ModelFeature.Parse(sur, throwForInvalidFeatures, DeserializeStringList));
        }

        /// <summary>
        /// Returns how many leading attributes a regenerated header keeps, based first on
        /// LastUpgradeVersion and then on the tool Version. The first matching check wins. Example:
        /// LUV 9.5 gives 30, and a LUV of 8.x with Version 7.1 gives 25. Any allowed model feature
        /// forces 34.
        /// </summary>
        private int LegacyAttributeCount() {
            if (LastUpgradeVersion > ModelConstants.LastUpgradeVersionForO11GA || this.AllowedModelFeatures.Any()) {
                return 34;
            }
            else if (LastUpgradeVersion > new Version(10, 0, 30999, 100)) {
                return 33;
            }
            else if (LastUpgradeVersion > new Version(10, 0, 30999, 0)) {
                return 32;
            }
            if (LastUpgradeVersion > new Version(9, 10, 0, 6)) {
                return 31;
            }
            if (LastUpgradeVersion > new Version(9, 0, 0, 1)) {
                return 30;
            }
            if (LastUpgradeVersion > new Version(9, 0, 0, 0)) {
                return 29;
            }
            if (this.Version >= new Version(7, 0, 0, 2))
                return 25;
            if (this.Version >= new Version(6, 9, 9, 1))
                return 24;
            if (this.Version >= new Version(6, 0, 0, 94))
                return 25;
            if (this.Version >= new Version(6, 0, 0, 92))
                return 24;
            if (this.Version >= new Version(6, 0, 0, 91))
                return 23;
            return 22;
        }

        /// <summary>
        /// Elements of these kinds are left out of the content hash.
        /// </summary>
        private static bool IsNonVisualRootKind (string s) { return s == "DevelopmentOnly" || s == "Platform" || s == "Shared"; }

        /// <summary>
        /// Computes the exporting text header
        /// </summary>
        /// <param name="autoRegenerateForSign">Leaves out the signature and the newer attributes</param>
        /// <param name="useOriginalHashAlgorithmVersion">Rewrite header to ressemble the original header</param>
        /// <returns>The computed header for exporting</returns>
        internal string GetSignableHeaderText(bool autoRegenerateForSign, bool useOriginalHashAlgorithmVersion) {
            // Rewriting with the original hash algorithm version is valid only while regenerating
            // for signing.
            if (useOriginalHashAlgorithmVersion)
                DebugExtensions.MustBeTrue(autoRegenerateForSign);
            // The list order is the positional layout the string constructor reads, so an entry
            // may not be moved without changing the reader too.
            var unsortedAttributes = new List<Object> {
                    LUVUtils.ToEffectiveLUV(LastUpgradeVersion, this.ModelFeatures),
                    this.Version.VersionString()};
            unsortedAttributes.Add(useOriginalHashAlgorithmVersion ? OriginalHashAlgorithmVersion : HashAlgorithmVersion);
            unsortedAttributes.Add(Key);
            unsortedAttributes.Add(ContentHash);
            unsortedAttributes.Add(Valid);
            unsortedAttributes.Add(Name);
            unsortedAttributes.Add(Description ?? string.Empty);
            unsortedAttributes.Add(LastModifiedUTC.ToString("O", Constants.DateTimeFormatProvider));
            unsortedAttributes.Add(Base64.ToBase64(ElementsOrderVersion));
            unsortedAttributes.Add(this.ObjectInEditionText);
            unsortedAttributes.Add(PresenterState ?? String.Empty);
            unsortedAttributes.Add(Base64.ToBase64(CompilationUnitsListVersion));
            unsortedAttributes.Add(this.SUVersion);
            unsortedAttributes.Add(this.NeedsRecover);
            // Blanked when regenerating for signing, so the text being signed does not contain a
            // signature.
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : this.Signature);
            unsortedAttributes.Add(this.MetaObjectsVersion);
            unsortedAttributes.Add(LastChangedBy);
            unsortedAttributes.Add(CompilationHash);
            unsortedAttributes.Add(ActivationCode ?? string.Empty);
            unsortedAttributes.Add(this.DefaultThemeIsMobile); // keep order
            unsortedAttributes.Add(ProductId ?? string.Empty);
            unsortedAttributes.Add(ProductName ?? string.Empty);
            unsortedAttributes.Add(IsOpenSourceProduct);
            unsortedAttributes.Add(DirectUpgradeFrom);
            unsortedAttributes.Add(GeneralHash);
            // Sorting with the invariant culture makes the output independent of HashSet order, so
            // equal sets always produce the same text.
            unsortedAttributes.Add(this.LuvLyFeatures == null
                ? string.Empty
                : string.Join(";", LuvLyFeatures.OrderBy(s => s, StringComparer.InvariantCulture)));
            unsortedAttributes.Add(this.UpgraderFeatures == null
                ? string.Empty
                : string.Join(";", this.UpgraderFeatures.OrderBy(s => s, StringComparer.InvariantCulture)));
            unsortedAttributes.Add(this.PluginsVersionHashes ?? string.Empty);
            unsortedAttributes.Add(this.PluginsNames == null
                ? string.Empty
                : string.Join(";", this.PluginsNames.OrderBy(s => s.Key, StringComparer.InvariantCulture).Select(s => s.Key + ":" + s.Value)));
            unsortedAttributes.Add(SystemReferenceDefinitionHash);
            // Unknown segmentation text read from the file is written back as it was.
            unsortedAttributes.Add(this.unknownESpaceType ?? this.ESpaceType.ToString());
            unsortedAttributes.Add(IsTemplatesBundle);
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : OmlHeader.SerializeStringList(this.AllowedModelFeatures.OrderBy(s => s.Id).Select(p => p.SerializeToString(SerializeStringList))));
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : this.RealLastUpgradeVersion.VersionString());
            unsortedAttributes.Add(autoRegenerateForSign || this.protectionKey == null ? string.Empty : this.protectionKey.Serialize(SerializeStringList));
            // These empty entries fill slots 36 and 37, which keeps slot 38 and later aligned with
            // the reader's indexes.
            unsortedAttributes.Add(string.Empty);
            unsortedAttributes.Add(string.Empty); 
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : OmlHeader.SerializeStringList(this.DisallowedModelFeatures.OrderBy(s => s.Id).Select(p => p.SerializeToString(SerializeStringList))));
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : OmlHeader.SerializeStringList(this.KnownPreContinuousDeliveryModelFeatures.OrderBy(s => s)));
            unsortedAttributes.Add(autoRegenerateForSign ? string.Empty : (this.ModelFeaturesForUpgrader == null ? string.Empty : OmlHeader.SerializeStringList(this.ModelFeaturesForUpgrader.OrderBy(s => s, StringComparer.InvariantCulture))));
            unsortedAttributes.Add(this.PlatformVersion); 
            // These empty entries fill slots 42 and 43, so IsSUFree lands at index 44 where the
            // reader expects it.
            unsortedAttributes.Add(string.Empty);
            unsortedAttributes.Add(string.Empty);
            unsortedAttributes.Add(this.IsSUFree); 

            List<Object> attributes;
            bool addOpenModelFeatureIndex = false;
            // Mirrors the reader's removal of slot 20. Example: a header from version 6.5 with
            // originalAttributeCount 25 gets LegacyOpenFlag back at 20, and the regenerated output
            // keeps its original 25 attributes.
            if ((this.Version < new Version(6, 9, 9, 1) || (this.Version <= new Version(6, 9, 10, 0) && this.originalAttributeCount == 25))) {
                unsortedAttributes.Insert(20, this.LegacyOpenFlag);
                addOpenModelFeatureIndex = true;
            }

            // revert for compatibility with tool versions between 10.0.20999.0 and 10.0.30999.0
            if ((this.Version == new Version(10, 0, 30999, 100) && this.ESpaceType == SegmentationKind.MultitenancySupport)) // downgrade to >= 10.0.20999.101 and <= 10.0.30999.100
                unsortedAttributes[31] = "DevelopmentOnly";
            // Puts back the legacy boolean in headers from this version window that originally had
            // 33 attributes; ESpaceType moves to slot 32.
            if (this.Version >= new Version(10, 0, 20999, 101) && this.Version <= new Version(10, 0, 30999, 100) && this.originalAttributeCount == 33) {
                unsortedAttributes.Insert(31, this.ESpaceType == SegmentationKind.OpenSegment);
            }

            // headers exported by v11.GA do not support ModelFeatures
            if (autoRegenerateForSign) {
                // With the open flag re-inserted, the header is cut to its original count;
                // otherwise it is cut to the count from LegacyAttributeCount.
                attributes = unsortedAttributes.Take(addOpenModelFeatureIndex ? this.originalAttributeCount : this.LegacyAttributeCount()).ToList();
            } else {
                attributes = unsortedAttributes;
            }
            // Each value is encoded before joining, so a '|' inside a value cannot split the line
            // when it is read again.
            return string.Join(Separator.ToString(), attributes.Select(s => OmlHeader.EncodeAttributeValue(s)));
        }

        /// <summary>
        /// True when the saving tool was at or after the release version, or when the feature was
        /// recorded explicitly.
        /// </summary>
        public bool HasFeatureSupport(LuvlyFeatures feature, Version releaseVersion) {
            return this.Version >= releaseVersion || this.HasFeatureInformation(feature);
        }

        public bool HasFeatureInformation(LuvlyFeatures feature) {
            return this.LuvLyFeatures.Contains(feature.ToString());
        }

        public void RemoveFeature(UpgraderFeatures feature) {
            this.UpgraderFeatures.Remove(feature.ToString());
        }

        public bool HasFeatureInformation(UpgraderFeatures feature) {
            return this.UpgraderFeatures.Contains(feature.ToString());
        }

        public bool HasFeatureSupport(UpgraderFeatures feature, Version releaseVersion) {
            return this.Version >= releaseVersion || this.UpgraderFeatures.Contains(feature.ToString());
        }
        /// <summary>
        /// Collects the names of both feature enums that are not recorded, ignores obsolete names,
        /// and is true if any remain. Both sets must be non-null.
        /// </summary>
        public bool HasMissingFeatures => !Enum.GetNames(typeof(LuvlyFeatures)).Except(this.LuvLyFeatures)
                .Concat(Enum.GetNames(typeof(UpgraderFeatures)).Except(this.UpgraderFeatures))
                .Except(Enum.GetNames(typeof(ObsoleteFeatures))).IsEmpty();

        /// <summary>
        /// Records the feature as a side effect. For an older header, the first call returns true
        /// and adds the name, and the next call returns false.
        /// </summary>
        public bool NeedsFeatureSupport(LuvlyFeatures feature, Version releaseVersion) {
            string fname = feature.ToString();
            if (this.Version >= releaseVersion || this.LuvLyFeatures.Contains(fname)) {
                return false;
            }

            this.LuvLyFeatures.Add(fname);
            return true;
        }

        public bool NeedsFeatureSupport(UpgraderFeatures feature, Version releaseVersion) {
            string fname = feature.ToString();
            if (this.Version >= releaseVersion || this.UpgraderFeatures.Contains(fname)) {
                return false;
            }

            this.UpgraderFeatures.Add(fname);
            return true;
        }

        /// <summary>
        /// The non-short-circuit &amp; evaluates both operands. The result is true only when the
        /// tool has the feature and the header does not list its Id for the upgrader.
        /// </summary>
        public bool NeedsFeatureSupport(ModelFeature feature, bool isFeatureAvailableInTool) {
            return (!ModelFeaturesForUpgrader.Contains(feature.Id)) & isFeatureAvailableInTool;
        }

        /// <summary>
        /// Returns false when the feature is already recorded and true when it was added.
        /// </summary>
        public bool AddFeatureSupport(UpgraderFeatures feature) {
            string fname = feature.ToString();
            if (this.UpgraderFeatures.Contains(fname)) {
                return false;
            }
            this.UpgraderFeatures.Add(fname);
            return true;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Empty values are returned as they are; other values are decoded in the order described
        /// at the constants.
        /// </summary>
        private static string SanitizeEncodedAttributeValue(string s) {
            if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(s)) {
                s = s.Replace(OmlHeader.SeparatorReplacement, Separator.ToString());
                s = s.Replace(OmlHeader.EscapeReplacement, "&");
            }
            return s;
        }

        private static IEnumerable<string> DeserializeStringList(string s) {
            return s.Split(ListsSeparator).Select(v => v.Replace(CommaReplacement, ListsSeparator.ToString()));
        }
        private static string SerializeStringList(IEnumerable<string> s) { return string.Join(ListsSeparator.ToString(), s.Select(v => v.Replace(ListsSeparator.ToString(), CommaReplacement))); }


        /// <summary>
        /// Builds sorted element keys, each followed by '!', then a separator and the encoded
        /// header fields joined by '|'. The MD5-derived Guid of that text becomes ContentHash.
        /// Because of the sorting, element order does not change the hash, while any listed header
        /// field does.
        /// </summary>
        internal void ComputeContentHash(IEnumerable<Oml.ElementEntry> elements) {
            var buf = new StringBuilder();
            elements.Where(s => !OmlHeader.IsNonVisualRootKind(s.Kind)).Select(s => s.Key).OrderBy(s => s).Apply(s => buf.Append(s.ToString()).Append("!"));
            Object[] objects = { LastUpgradeVersion.VersionString(), Version.VersionString(), HashAlgorithmVersion, Base64.ToBase64(ElementsOrderVersion), Base64.ToBase64(CompilationUnitsListVersion), ActivationCode, ProductId, ProductName, IsOpenSourceProduct };
            buf.Append(Separator).Append(objects.Select(s => OmlHeader.EncodeAttributeValue(s)).StrCat(Separator.ToString()));
            ContentHash = new Hash(MD5GuidHelper.ToGuidUsingDefaultEncoding(buf.ToString()));
        }

        /// <summary>
        /// True when the header was saved at a LUV older than the current MetaModel LUV.
        /// </summary>
        public bool HasLuvUpgrade => this.LastUpgradeVersion < BridaNia.MetaModel.LastUpgradeVersion.Value;

        /// <summary>
        /// An unlocked header accepts any key, because the null-conditional call yields null, which
        /// is not false. A locked one needs the matching key. Passing NotProtected removes
        /// protection; any other value replaces the key and its operations.
        /// </summary>
        public void Lock(string secretKey, BridaNia.MetaModel.Enumerations.ModuleOperations forbiddenOperations = BridaNia.MetaModel.Enumerations.ModuleOperations.LocalArtifacts | BridaNia.MetaModel.Enumerations.ModuleOperations.ServerCode | BridaNia.MetaModel.Enumerations.ModuleOperations.StaticResources) {
            if (protectionKey?.Matches(secretKey) == false)
                throw new InvalidOperationException("Can not lock module with invalid secret key");

            if (forbiddenOperations == ModuleOperations.NotProtected)
                protectionKey = null;
            else
                protectionKey = new BridaNia.Model.Implementation.Crypto.SecretKey(forbiddenOperations, secretKey);
        }
        /// <summary>
        /// A no-op when the module is not locked. The current key or the vendor key removes
        /// protection, and any other key throws.
        /// </summary>
        public void Unlock(string secretKey) {
            if (protectionKey == null)
                return;
            if (protectionKey.Matches(secretKey) || secretKey == BridaNia.Model.Implementation.Crypto.VendorSecretKey.GetKey())
                protectionKey = null;
            else
                throw new InvalidOperationException("Can not un-lock module with invalid secret key");

        }

        /// <summary>
        /// Example: a key protecting only ServerCode allows StaticResources with any key. For
        /// ServerCode it returns false with a null key and true with the matching key. A non-null
        /// wrong key throws before any check.
        /// </summary>
        public bool IsAllowed(BridaNia.MetaModel.Enumerations.ModuleOperations operations, string secretKey = null) {
            if (secretKey != null && protectionKey != null && !protectionKey.Matches(secretKey))
                throw new ArgumentException("Secret key must be null or the same as previous locks");
            return protectionKey == null ? true : (protectionKey.ProtectedOperations & operations) == 0 ? true : secretKey == null ? false : protectionKey.Matches(secretKey);
        }

        /// <summary>
        /// True only when a key protects at least one operation and matches the vendor key.
        /// </summary>
        public bool IsProtectedByBridaNia =>
            protectionKey != null && protectionKey.ProtectedOperations != BridaNia.MetaModel.Enumerations.ModuleOperations.NotProtected && protectionKey.Matches(BridaNia.Model.Implementation.Crypto.VendorSecretKey.GetKey());

        public bool NeedsProtectedModuleModelFeature => protectionKey != null;

        /// <summary>
        /// An unlocked header counts as valid; otherwise the key's own IsValid decides.
        /// </summary>
        public bool IsValid => protectionKey == null || protectionKey.IsValid;
        /// <summary>
        /// True only when every header feature appears in the supported set and LUVUtils considers
        /// the LUV equal to the current one.
        /// </summary>
        public bool CanSkipUpgradesForForge(IEnumerable<ModelFeature> supportedModelFeatures) {
            var upgraded = ModelFeatures.IsSubsetOf(supportedModelFeatures);
            return LUVUtils.IsEqualToLUV(LastUpgradeVersion) && upgraded;
        }
        #endregion
    }
}
