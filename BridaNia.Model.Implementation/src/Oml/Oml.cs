/*
 * Loads a packaged model into a header plus a dictionary of named fragments, and writes it back
 * out with a newly computed signature. Loading runs through LoadOml: ReadOml sniffs the stream
 * format, reads the header, checks the version range and feature names and, for the signed format,
 * reads the contents and checks the signature. LoadOml then applies recover mode, re-keys
 * fragments when cloning, and runs the upgrader. Many "Needs…" flags record follow-up work such as
 * rebuilds, reparses, a full save or signature regeneration; other code reads them and clears each
 * one through its matching "…Done" method.
 */
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Zip;
using BridaNia.FrameworkExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Text;

namespace BridaNia.Model.Implementation.Oml
{
    public sealed partial class Oml : IDisposable
    {
        private bool isInconsistent;

        /// <summary>
        /// Fragments keyed by file name; a clone renames entries here, and when a second stream is
        /// loaded into the same instance its fragments are read into this same dictionary.
        /// </summary>
        private readonly Dictionary<string, Fragment> files = new Dictionary<string, Fragment>();

        /// <summary>
        /// A fresh Guid for each instance, so two objects loaded from the same bytes still get
        /// different ids.
        /// </summary>
        public readonly Guid InstanceId = Guid.NewGuid();

        private FileStorageStrategy storageStrategy;
        private OmlHeader header;
        /// <summary>
        /// Product key used to write the contents; set after a successful signed read or by
        /// SetProductData, and cleared when the model is cloned under a new key.
        /// </summary>
        private string productKeyCache;

        public const int MinimumCollectionNameLength = 3;

        private bool needsFullVerify;
        private bool needsFullSave;
        private bool needsExpressionsReparse;
        private bool needsSQLExpressionsReparse;
        private bool needsGlobalNameClashing;
        private bool needsReferersRebuild;
        private bool needsRebindDataRebuild;
        private bool needsCompilationUnitsListRebuild;
        private bool needsLicensedFeaturesListRebuild;
        private bool needsTypeUniqueIdsInvalidation;
        private bool needsTypeConversionRefresh;
        private bool needsSignatureRegeneration;
        /// <summary>
        /// A latch raised when signature regeneration is requested after
        /// SetSignaturesHaveBeenLoaded; nothing in this class lowers it.
        /// </summary>
        private bool needsSignatureRegenerationWasSetAfterLoadingSignatures;
        private bool signaturesHaveBeenLoaded;
        private bool needsExpressionTypesRefresh;
        private Dictionary<ObjectKey, Guid> objectKeyGuids;

        /// <summary>
        /// Creates an empty model with a blank header and no fragments; LoadWithoutUpgrades relies
        /// on ReadOml replacing that header.
        /// </summary>
        public Oml()
        {
            Header = new OmlHeader();
        }

        /// <summary>
        /// Same as the main stream constructor, with skipUpgrade passed as false.
        /// </summary>
        public Oml(Stream stream,
                   bool recoverMode, ObjectKey newKeyForClone, string productKey,
                   IInformationForESpaceUpgrade informationForUpgrader,
                   FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory) : this(stream, recoverMode, newKeyForClone, productKey, false, informationForUpgrader, storageStrategy) { }

        /// <summary>
        /// Main stream constructor; the stream must be seekable because format detection rewinds it
        /// by setting Position.
        /// </summary>
        public Oml(Stream stream,
                   bool recoverMode, ObjectKey newKeyForClone, string productKey,
                   bool skipUpgrade,
                   IInformationForESpaceUpgrade informationForUpgrader, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;
            LoadOml(stream, recoverMode, newKeyForClone, productKey, skipUpgrade, informationForUpgrader);
        }

        public Oml(Stream stream, bool recoverMode, string productKey,
                   IInformationForESpaceUpgrade informationForUpgrader,
                   FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory) : this(stream, recoverMode, null, productKey, informationForUpgrader, storageStrategy) { }

        public Oml(Stream stream, bool recoverMode,
                   string productKey, bool skipUpgrade,
                   IInformationForESpaceUpgrade informationForUpgrader,
                   FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory) : this(stream, recoverMode, null, productKey, skipUpgrade, informationForUpgrader, storageStrategy) { }

        /// <summary>
        /// Opens the file read-only and closes it once loading ends; recover mode is off and no
        /// clone key is applied.
        /// </summary>
        public Oml(string path, string productKey,
                   IInformationForESpaceUpgrade informationForUpgrader, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;

            using (Stream stream = File.OpenRead(path))
            {
                LoadOml(stream, false, null, productKey, false, informationForUpgrader);
            }
        }

        /// <summary>
        /// Loads the full file first, then the partial file if a path is given, using the same
        /// instance; the second load reassigns Header and runs the recover, clone and upgrade steps
        /// again.
        /// </summary>
        public Oml(string fullOmlPath, string partialOmlPath, string productKey,
                   IInformationForESpaceUpgrade informationForUpgrader, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;

            using (Stream stream = File.OpenRead(fullOmlPath))
            {
                LoadOml(stream, false, null, productKey, false, informationForUpgrader);
            }

            if (!StringUtils.IsEmpty(partialOmlPath))
            {
                using (Stream stream2 = File.OpenRead(partialOmlPath))
                {
                    LoadOml(stream2, false, null, productKey, false, informationForUpgrader);
                }
            }
        }

        /// <summary>
        /// Byte-array form of the two-part load; a null partial array skips the second pass, while
        /// the path overload instead tests for an empty string.
        /// </summary>
        public Oml(byte[] fullOml, byte[] partialOml, string productKey,
                   IInformationForESpaceUpgrade informationForUpgrader, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;

            using (Stream stream = new MemoryStream(fullOml))
            {
                LoadOml(stream, false, null, productKey, false, informationForUpgrader);
            }

            if (partialOml != null)
            {
                using (Stream stream2 = new MemoryStream(partialOml))
                {
                    LoadOml(stream2, false, null, productKey, false, informationForUpgrader);
                }
            }
        }

        /// <summary>
        /// The caller owns both streams and they are not disposed here; a null partial stream gives
        /// a single load.
        /// </summary>
        public Oml(Stream fullOmlStream, Stream partialOmlStream, string productKey, bool skipUpgrade,
                   IInformationForESpaceUpgrade informationForUpgrader, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;
            LoadOml(fullOmlStream, false, null, productKey, skipUpgrade, informationForUpgrader);

            if (partialOmlStream != null)
            {
                LoadOml(partialOmlStream, false, null, productKey, skipUpgrade, informationForUpgrader);
            }
        }

        /// <summary>
        /// Convenience load from one buffer with optional key and upgrade information; when the
        /// upgrade information is null, LoadOml supplies a default instance.
        /// </summary>
        public Oml(byte[] buffer, string productKey = null,
                   IInformationForESpaceUpgrade informationForUpgrader = null, FileStorageStrategy storageStrategy = FileStorageStrategy.InMemory)
        {
            this.storageStrategy = storageStrategy;

            using (Stream stream = new MemoryStream(buffer))
            {
                LoadOml(stream, false, null, productKey, false, informationForUpgrader);
            }
        }

        /// <summary>
        /// Replaced on every ReadOml call; only this class can assign it.
        /// </summary>
        public OmlHeader Header
        {
            get => header;
            private set => header = value;
        }

        /// <summary>
        /// Picks a reader by format and turns most failures into InvalidDataException, while the
        /// signature and version exceptions are rethrown unchanged so callers can tell them apart.
        /// </summary>
        private void ReadOml(Stream s, bool recoverMode, string productKey)
        {
            FileFormat fileFormat;

            try
            {
                fileFormat = IdentifyFileFormat(s);
            }
            catch (Exception e)
            {
                throw new InvalidDataException("Architecture file is not a valid BridaNia component/module.", e);
            }

            // This is wrapped on a try as many Exceptions could happen while loading, and we should always throw an InvalidDataException
            try
            {
                switch (fileFormat)
                {
                    case FileFormat.NewZip:
                        // The signed format reads the header, checks the target, reads the
                        // contents and verifies the signature.
                        ReadSignedOml(s, productKey);
                        break;
                    case FileFormat.OldZip:
                    case FileFormat.OldXml:
                        // Old formats take no product key (a debug assertion), and only the header
                        // read and target check happen here, with no signature check.
                        DebugExtensions.MustNotBeSet(productKey);
                        Header = GetOmlHeader(s);
                        PerformCheckOnTarget();
                        break;
                    default:
                        // This exception is thrown inside the try, so the catch-all below wraps it
                        // into InvalidDataException.
                        throw new InvalidOperationException("Invalid value of " + fileFormat);
                }
            }
            catch (InvalidOmlSignature)
            {
                throw;
            }
            catch (UnsupportedOlderVersion)
            {
                throw;
            }
            catch (UnsupportedNewerVersion)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new InvalidDataException("Error while loading architecture in OML", e);
            }
        }

        private void UpdateInformationForPossibleUpgrade(Stream s, bool recoverMode, IInformationForESpaceUpgrade informationForUpgrader)
        {
            // The upgrader runs first; the header version comparisons below come after it.
            OmlUpgrade.PerformUpgrade(this, informationForUpgrader);

            // Do the check that will turn on elementsOrder and compilationUnits list rebuild
            bool anyOldVersion = (Header.CompilationUnitsListVersion != ModelCurrentElementsOrder.Instance.CompilationUnitsListVersion);
            if (anyOldVersion)
            {
                NeedsReferersRebuild = true;
                NeedsCompilationUnitsListRebuild = true;
            }

            // Recover mode always reorders the XML, even when the elements order version already
            // matches, and any reordering requires new signatures.
            if ((Header.ElementsOrderVersion != ModelCurrentElementsOrder.Instance.ElementsOrderVersion) || recoverMode)
            {
                FixXmlOrdering();
                NeedsSignatureRegeneration = true;
            }

            // Check on HashAlgorithmVersion
            if (Header.HashAlgorithmVersion != ModelConstants.HashAlgorithmVersion)
            {
                NeedsFullSave = true;
            }
        }

        /// <summary>
        /// Order matters: the header must be read before the recover and clone steps, and the
        /// upgrade step runs last because it inspects the header.
        /// </summary>
        private void LoadOml(Stream s, bool recoverMode, ObjectKey newKeyForClone, string productKey, bool skipUpgrade, IInformationForESpaceUpgrade informationForUpgrader)
        {
            ReadOml(s, recoverMode, productKey);

            // A recover flag stored in the header (see ForceRecoverModeOnNextLoad) forces recover
            // mode whatever the caller passed.
            if (Header.NeedsRecover)
            {
                recoverMode = true;
            }

            if (recoverMode)
            {
                // Set everything as dirty so it is fully recovered
                Header.HashAlgorithmVersion = -1;
                // Versions are set to -1 and transient editor state is dropped;
                // HashAlgorithmVersion -1 is later compared with
                // ModelConstants.HashAlgorithmVersion in the upgrade step, which requests a full
                // save whenever the two differ.
                Header.SUVersion = -1;
                Header.ObjectInEdition = null;
                Header.PresenterState = null;
                NeedsReferersRebuild = true;
                NeedsRebindDataRebuild = true;
                NeedsCompilationUnitsListRebuild = true;
                NeedsSignatureRegeneration = true;
                NeedsGlobalNameClashing = true;
                NeedsFullSave = true;
                NeedsFullVerify = true;
                NeedsExpressionsReparse = true;
                SetNeedsExpressionTypesRefresh();
                NeedsSQLExpressionsReparse = true;
                NeedsLicensedFeaturesListRebuild = true;
                Header.MetaObjectsVersion = -1;

                // Cleared once recovery has been requested through the flags above, so the header
                // no longer asks for it.
                Header.NeedsRecover = false;
            }

            // Cloning gives the model a new identity: product data and the cached key are dropped,
            // so SetProductData must be called again before writing a non-open-source product.
            if (newKeyForClone != null)
            {
                ObjectKey oldKey = Header.Key;
                Header.Key = newKeyForClone;

                //Update information about the product
                Header.ProductId = null;
                Header.ProductName = null;
                Header.IsOpenSourceProduct = false;

                productKeyCache = null;

                NeedsFullVerify = true;
                NeedsSignatureRegeneration = true;

                NeedsReferersRebuild = true;

                //Check references to the old key and replace them with the new
                NeedsTypeUniqueIdsInvalidation = true;
                // Renames are collected first and applied afterwards because adding to or removing
                // from the dictionary while enumerating its Keys throws InvalidOperationException.
                List<Pair<string, string>> filesWithUpdatedNames = new List<Pair<string, string>>(); 
                foreach (string key in files.Keys)
                {
                    var objKey = GetFragmentKeyFromFileName(key);
                    if (objKey != null)
                    {
                        bool hasBeenReplaced;
                        ObjectKey newObjKey = objKey.ReplaceKeyReference(oldKey, newKeyForClone, out hasBeenReplaced);

                        if (hasBeenReplaced)
                        {
                            // The new name combines the rewritten key with the friendly name taken
                            // from the old name, e.g. a fragment whose key references oldKey gets
                            // a name built from the key that now references newKeyForClone.
                            filesWithUpdatedNames.Add(Pair.Create(key, GetFileNameFromKey(newObjKey, GetFriendlyNameFromFileName(key))));
                        }
                    }
                }

                foreach (Pair<string, string> keyPair in filesWithUpdatedNames)
                {
                    string oldFileName = keyPair.First;
                    string newFileName = keyPair.Second;
                    var omlFile = files[oldFileName];

                    omlFile.Filename = newFileName;

                    // Add comes before Remove, so a new name that already exists in the dictionary
                    // throws ArgumentException and leaves the old entry in place.
                    files.Add(newFileName, omlFile);
                    files.Remove(oldFileName);
                }
            }

            // With skipUpgrade the version checks in UpdateInformationForPossibleUpgrade are also
            // skipped, so no rebuild or full save flags are set from version mismatches.
            if (!skipUpgrade)
            {
                // The header has to be loaded before calling this method as it runs a set of checks based on the content of the Header
                UpdateInformationForPossibleUpgrade(s, recoverMode, informationForUpgrader ?? new InformationForESpaceUpgrade());
            }

            DebugExtensions.MustBeFalse(isInconsistent);
        }

        /// <summary>
        /// Builds a header from element attributes; the Version constructor and ObjectKey.Parse
        /// throw on missing or malformed values, and Valid is true only for the exact text "true".
        /// </summary>
        private static OmlHeader ReadHeader(XElementReader s)
        {
            var header = new OmlHeader
            {
                LastUpgradeVersion = new Version(s.GetAttribute("LastUpgradeVersion")),
                Version = new Version(s.GetAttribute("Version")),
                Key = ObjectKey.Parse(s.GetAttribute("Key")),
                Valid = s.GetAttribute("Valid") == "true",
                Name = s.GetAttribute("Name"),
                Description = s.GetAttribute("Description")
            };
            // A missing or unparsable LastModifiedUTC never fails the read; the current UTC time
            // is used instead.
            try
            {
                string lastModifiedUTC = s.GetAttribute("LastModifiedUTC");

                if (StringUtils.IsEmpty(lastModifiedUTC))
                {
                    header.LastModifiedUTC = DateTime.Now.ToUniversalTime();
                }
                else
                {
                    // The text must match day/month/year with a 24-hour time exactly, and it is
                    // read as UTC.
                    header.LastModifiedUTC = DateTime.ParseExact(lastModifiedUTC, "dd/MM/yyyy HH:mm:ss", Constants.DateTimeFormatProvider,
                        DateTimeStyles.AssumeUniversal);
                }
            }
            catch (Exception)
            {
                header.LastModifiedUTC = DateTime.Now.ToUniversalTime();
            }
            return header;
        }

        /// <summary>
        /// Only ReadOml runs, so no recover, clone or upgrade steps happen and no Needs… flags are
        /// set by version checks.
        /// </summary>
        [Obsolete]
        public static Oml LoadWithoutUpgrades(byte[] omlContent, string productKey)
        {
            Oml oml = new Oml();
            using (Stream stream = new MemoryStream(omlContent))
            {
                oml.ReadOml(stream, false, productKey);
            }
            return oml;
        }

        /// <summary>
        /// The filter returns true for fragments to leave out and gets each fragment's Filename and
        /// Index; a null filter writes every fragment.
        /// </summary>
        public void WriteTo(Stream outputStream, FileFilter filesToSkip)
        {
            if (filesToSkip == null)
            {
                WriteTo(outputStream, files.Values);
            }
            else
            {
                List<Fragment> filesToWrite = new List<Fragment>();
                foreach (Fragment omlFile in files.Values)
                {
                    if (!filesToSkip(omlFile.Filename, omlFile.Index))
                    {
                        filesToWrite.Add(omlFile);
                    }
                }
                WriteTo(outputStream, filesToWrite);
            }
        }

        public byte[] GetBytes()
        {
            return GetBytes(null);
        }

        /// <summary>
        /// Writes into a MemoryStream and returns its full contents; a null filter keeps every
        /// fragment.
        /// </summary>
        public byte[] GetBytes(FileFilter filesToSkip)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                WriteTo(stream, filesToSkip);
                return stream.ToArray();
            }
        }
        
        public void WriteTo(Stream outputStream)
        {
            WriteTo(outputStream, files.Values);
        }

        private String GenerateFileUIDsSignature(IEnumerable<Fragment> filesToSave, bool isSigningOml)
        {
            //Signature still needs to check the version to remain compatible with older models
            if (Header.Version < new Version(6, 0, 0, 90))
                return null;

            // Writing passes (true, false) and verifying passes (true, true), so the two sides
            // hash different header text on purpose, selected by isSigningOml.
            var header = Header.GetSignableHeaderText(true, !isSigningOml);
            // Sorting with the invariant culture gives a fixed order, e.g. names "b" and "a"
            // become "a\r\nb".
            var lines = filesToSave.Select(file => file.Filename).OrderBy(x => x, StringComparer.InvariantCulture);
            var hashedText = ComputeHash(header + lines.StrCat("\r\n"));

            return hashedText;
        }

        /// <summary>
        /// Writes the three signature bytes, then the header text, then the contents through
        /// WriteContents.
        /// </summary>
        private void WriteTo(Stream s, ICollection<Fragment> filesToSave)
        {
            if (!Header.IsOpenSourceProduct)
            {
                // Debug check that for a non-open-source product the cached key and the product id
                // are either both set or both empty.
                DebugExtensions.MustBeEqualTo(StringUtils.IsEmpty(productKeyCache), StringUtils.IsEmpty(Header.ProductId));
            }

            // Cleared before writing begins, so it is already false even if a later write step
            // throws.
            NeedsFullSave = false;
            s.Write(Signature, 0, 3);
            Header.UpdateFilesInfo(filesToSave);

            // Computed after UpdateFilesInfo, so the header reflects exactly the set being saved,
            // and assigned before the header text is written.
            Header.Signature = GenerateFileUIDsSignature(filesToSave, true);
            BridaNia.RuntimeCommon.StreamUtils.WriteString(s, Header.GetSignableHeaderText(false, false));

            // Open-source products pass string.Empty in place of the cached product key.
            WriteContents(true, Header.IsOpenSourceProduct ? string.Empty : productKeyCache, s, stream => WriteFiles(stream, filesToSave));
        }

        public string GetProductKeyCache() => productKeyCache;

        /// <summary>
        /// Throws InvalidOmlSignature when the hash does not match or the header is not marked
        /// valid; the product key is cached only after both checks pass.
        /// </summary>
        private void ReadSignedOml(Stream s, string productKey)
        {
            Header = GetOmlHeader(s);

            PerformCheckOnTarget();

            if (!Header.IsOpenSourceProduct)
            {
                DebugExtensions.MustBeEqualTo(StringUtils.IsEmpty(productKey), StringUtils.IsEmpty(Header.ProductId));
            }

            // When fragments already exist from an earlier load, only those reported during this
            // read are collected and verified against this header's signature.
            bool hasContents = !files.IsEmpty();
            HashSet<Fragment> savedFiles = hasContents ? new HashSet<Fragment>() : null;
            ReadContents(true, Header.IsOpenSourceProduct ? string.Empty : productKey, s, stream => ReadFiles(stream, file =>
            {
                if (hasContents)
                {
                    savedFiles.Add(file);
                }
            }));

            string oldSignature = Header.Signature;
            // On a first load the whole dictionary is verified instead.
            var omlFiles = hasContents ? savedFiles.AsEnumerable() : files.Values;

            if (!VerifySignature(oldSignature, omlFiles))
            {
                throw new InvalidOmlSignature(Header);
            }
            else
            {
                if (!Header.IsValid)
                {
                    throw new InvalidOmlSignature(Header);
                }
            }

            productKeyCache = productKey;
        }

        /// <summary>
        /// Debug check that product id and name are given together; a non-empty product id also
        /// clears the activation code.
        /// </summary>
        public void SetProductData(string productId, string productName, string productKey, bool isOpenSource)
        {
            DebugExtensions.MustBeEqualTo(StringUtils.IsEmpty(productId), StringUtils.IsEmpty(productName));

            Header.ProductId = productId;
            Header.ProductName = productName;
            Header.IsOpenSourceProduct = isOpenSource;
            productKeyCache = productKey;

            if (!StringUtils.IsEmpty(productId))
            {
                Header.ActivationCode = string.Empty;
            }
        }

        private bool VerifySignature(string oldSignature, IEnumerable<Fragment> savedFiles)
        {
            return GenerateFileUIDsSignature(savedFiles, false) == oldSignature;
        }

        /// <summary>
        /// Rejects headers older than the oldest supported version or newer than LUVUtils accepts,
        /// then rejects any feature name that is in neither LuvlyFeatures nor ObsoleteFeatures.
        /// </summary>
        private void PerformCheckOnTarget()
        {
            if (Header.LastUpgradeVersion < ModelConstants.OldestSupportedLastUpgradeVersion)
            {
                throw new UnsupportedOlderVersion(Header.Name, Header.LastUpgradeVersion.ToString());
            }

            if (LUVUtils.IsHigherThanLUV(Header.LastUpgradeVersion))
            {
                throw new UnsupportedNewerVersion(Header.Name, Header.LastUpgradeVersion.ToString());
            }

            // Features that are all known give an empty list; an unknown name such as "FeatureX"
            // ends up in the message as "<Version>: FeatureX.".
            List<string> tsExceptions = Header.LuvLyFeatures
                .Except(Enum.GetNames(typeof(LuvlyFeatures)))
                .Except(Enum.GetNames(typeof(ObsoleteFeatures))).ToList();

            if (!tsExceptions.IsEmpty())
            {
                throw new UnsupportedNewerVersion(Header.Name, Header.Version + ": " + tsExceptions.StrCat(", ") + ".");
            }
        }


        /// <summary>
        /// Disposes every fragment from a snapshot of the dictionary, then empties it.
        /// </summary>
        public void Dispose()
        {
            foreach (var omlFile in files.ToList())
            {
                omlFile.Value.Dispose();
            }
            files.Clear();
        }

        // Manage changes
        public bool NeedsFullVerify
        {
            get => needsFullVerify;
            internal set => needsFullVerify = value;
        }
        public bool NeedsFullSave
        {
            get => needsFullSave;
            internal set => needsFullSave = value;
        }
        public bool NeedsExpressionsReparse
        {
            get => needsExpressionsReparse;
            internal set => needsExpressionsReparse = value;
        }
        public bool NeedsExpressionTypesRefresh
        {
            get => needsExpressionTypesRefresh;
            private set => needsExpressionTypesRefresh = value;
        }
        public bool NeedsSQLExpressionsReparse
        {
            get => needsSQLExpressionsReparse;
            internal set => needsSQLExpressionsReparse = value;
        }
        public bool NeedsGlobalNameClashing
        {
            get => needsGlobalNameClashing;
            internal set => needsGlobalNameClashing = value;
        }
        public bool NeedsReferersRebuild
        {
            get => needsReferersRebuild;
            internal set => needsReferersRebuild = value;
        }
        public bool NeedsRebindDataRebuild
        {
            get => needsRebindDataRebuild;
            internal set => needsRebindDataRebuild = value;
        }
        public bool NeedsCompilationUnitsListRebuild
        {
            get => needsCompilationUnitsListRebuild;
            internal set => needsCompilationUnitsListRebuild = value;
        }
        public bool NeedsLicensedFeaturesListRebuild
        {
            get => needsLicensedFeaturesListRebuild;
            internal set => needsLicensedFeaturesListRebuild = value;
        }
        public bool NeedsTypeUniqueIdsInvalidation
        {
            get => needsTypeUniqueIdsInvalidation;
            internal set => needsTypeUniqueIdsInvalidation = value;
        }
        public bool NeedsTypeConversionRefresh
        {
            get => needsTypeConversionRefresh;
            internal set => needsTypeConversionRefresh = value;
        }
        public bool NeedsSignatureRegeneration
        {
            get => needsSignatureRegeneration;
            internal set
            {
                // Setting false never lowers the latch; only a true value after
                // SetSignaturesHaveBeenLoaded raises it.
                if (signaturesHaveBeenLoaded && value)
                {
                    NeedsSignatureRegenerationWasSetAfterLoadingSignatures = true;
                }
                needsSignatureRegeneration = value;
            }
        }
        public bool NeedsSignatureRegenerationWasSetAfterLoadingSignatures
        {
            get => needsSignatureRegenerationWasSetAfterLoadingSignatures;
            private set => needsSignatureRegenerationWasSetAfterLoadingSignatures = value;
        }

        public void SetSignaturesHaveBeenLoaded()
        {
            signaturesHaveBeenLoaded = true;
        }

        public void SetNeedsFullVerify() => NeedsFullVerify = true;

        public void SetNeedsSignatureRegeneration() => NeedsSignatureRegeneration = true;

        public void SetNeedsGlobalNameClashing() => NeedsGlobalNameClashing = true;

        public void SetErrorOccurredDuringReferersLoad() => NeedsReferersRebuild = true;

        public void SetErrorOccurredDuringRebindDataLoad() => NeedsRebindDataRebuild = true;

        public void SetErrorOccurredDuringCompilationUnitsListLoad() => NeedsCompilationUnitsListRebuild = true;

        public void SetErrorOccurredDuringLicensedFeaturesListLoad() => NeedsLicensedFeaturesListRebuild = true;

        public void SetNeedsTypeUniqueIdsInvalidation() => NeedsTypeUniqueIdsInvalidation = true;

        public void SetNeedsTypeConversionRefresh() => NeedsTypeConversionRefresh = true;

        public void FullVerifyDone() => NeedsFullVerify = false;

        /// <summary>
        /// A type refresh always implies a reparse, so both flags are raised together and
        /// ExpressionsReparseDone clears both.
        /// </summary>
        public void SetNeedsExpressionTypesRefresh()
        {
            NeedsExpressionTypesRefresh = true;
            NeedsExpressionsReparse = true;
        }

        public void ExpressionsReparseDone()
        {
            NeedsExpressionsReparse = false;
            NeedsExpressionTypesRefresh = false;
        }

        public void SQLExpressionsReparseDone() => NeedsSQLExpressionsReparse = false;

        public void SignatureRegenerationDone() => NeedsSignatureRegeneration = false;

        public void GlobalNameClashingDone() => NeedsGlobalNameClashing = false;

        public void ReferersRebuildDone() => NeedsReferersRebuild = false;

        public void RebindDataRebuildDone() => NeedsRebindDataRebuild = false;

        public void CompilationUnitsListRebuildDone() => NeedsCompilationUnitsListRebuild = false;

        public void LicensedFeaturesListRebuildDone() => NeedsLicensedFeaturesListRebuild = false;

        public void TypeUniqueIdsInvalidationDone() => NeedsTypeUniqueIdsInvalidation = false;

        public void TypeConversionRefreshDone() => NeedsTypeConversionRefresh = false;

        /// <summary>
        /// Stored in the header, so the request survives a save and forces recover mode in LoadOml
        /// on the next load.
        /// </summary>
        public void ForceRecoverModeOnNextLoad() => Header.NeedsRecover = true;

        public void ResetForceRecoverModeOnNextLoad() => Header.NeedsRecover = false;

        #region checkOml
        private const char FriendlyNameSeparator = '#';
        private const int UCS2_BOM_LENGTH = 5;
        private const int MAX_WRITE_BUFFER = 512000;


        private const string ESPACE_ENTRY = "eSpaceFragment";
        private const string ESPACE_HEADER = "eSpace.header";
        private const string FILE_GUID_TXT = "eSpace.filesGuids.txt";
        private const string FILE_OML_TXT = ".fi";

        /// <summary>
        /// Reorders children and creates auto-created children using the current elements order
        /// definition.
        /// </summary>
        public static void FixElementsOrder(XElement root, bool isSignature)
        {
            OmlModelExtensions.EnsureChildrenOrderAndAutoCreatedChildrenExist(ModelCurrentElementsOrder.Instance, root, isSignature, null);
        }

        /// <summary>
        /// Checks for the signed format first, then tells old XML from old zip by the first five
        /// bytes; the stream is left at position 0 either way.
        /// </summary>
        private static FileFormat IdentifyFileFormat(Stream s)
        {
            if (IsValidOml(s))
                return FileFormat.NewZip;

            try
            {
                byte[] bom = new byte[UCS2_BOM_LENGTH];
                s.Read(bom, 0, UCS2_BOM_LENGTH); // if it doesn't read then it is not XML

                // A short read leaves zero bytes in the buffer, so the text cannot match and the
                // stream is treated as the old zip format.
                if (Encoding.UTF8.GetString(bom) == "<?xml")
                {
                    return FileFormat.OldXml;
                }
                else
                {
                    return FileFormat.OldZip;
                }
            }
            finally
            {
                s.Position = 0;
            }
        }

        /// <summary>
        /// Returns true only if the first Signature.Length bytes match Signature; it always rewinds
        /// to position 0, even when an exception is thrown.
        /// </summary>
        public static bool IsValidOml(Stream inputStream)
        {
            try
            {
                var inputArray = new byte[Signature.Length];

                if (inputStream.Read(inputArray, 0, Signature.Length) == Signature.Length)
                {
                    return IsValidOml(inputArray);
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                inputStream.Position = 0;
            }
        }

        /// <summary>
        /// Accepts longer arrays and compares only the leading bytes; a shorter array gives false.
        /// </summary>
        public static bool IsValidOml(byte[] inputArray)
        {
            if (inputArray.Length < Signature.Length)
            {
                return false;
            }

            for (int i = 0; i < Signature.Length; i++)
            {
                if (inputArray[i] != Signature[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps the bytes in a MemoryStream and reads the header with the stream overload.
        /// </summary>
        public static OmlHeader GetOmlHeader(byte[] oml)
        {
            using (Stream s = new MemoryStream(oml))
            {
                return GetOmlHeader(s);
            }
        }
        #endregion
    }
}
