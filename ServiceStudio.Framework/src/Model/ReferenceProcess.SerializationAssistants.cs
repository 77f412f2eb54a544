/*
 * Supplies the hashing, serialization and property plumbing for the process. Hash lookups are
 * dispatched by HashType to ReferenceProcess_Hashes. The scalar properties read their backing
 * field and write through SetPropertyValue, using the metadata that their getter override returns.
 * Flow-signature keys and element action signatures are both built by joining process actions
 * before reference activities, treating a missing collection as empty. MakeIndependent, the
 * name-invariant hooks and the nested additional-properties resolver adapt base-class steps to
 * this type.
 */
using ServiceStudio.ExpressionParser;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Properties;
using ServiceStudio.Undo;
using System;

using System.Collections.Generic;
using System.Linq;


namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess : AbstractObject, Interfaces.IReferedByName, Interfaces.ITopLevelReferenceElement, Interfaces.IProcess
    {
        /// <summary>
        /// Holds a process that the application takes from another module. Every setter goes
        /// through SetPropertyValue with the member's metadata, so each change is recorded there
        /// and not written straight to the field.
        /// </summary>
        /// <summary>
        /// Each read returns a new assistant instance, so callers should not compare these by
        /// reference or expect state kept between reads.
        /// </summary>
        public override ObjectModelSerializationAssistant SerializationAssistantInstance => new();
        /// <summary>
        /// Also creates a new instance on every read, as AdditionalPropertiesResolverInstance below
        /// does.
        /// </summary>
        public override HashModelSerializationAssistant HashModelSerializationAssistantInstance => new();
        public override AbstractAdditionalPropertiesResolver AdditionalPropertiesResolverInstance =>
            new ReferenceProcessAdditionalPropertiesResolver();
        /// <summary>
        /// Delegates to the holder's AdditionalSearchableProperties without building a list here.
        /// </summary>
        public override IList<PropertyMetadata> AdditionalSearchableProperties =>
            ReferenceProcessSearchablePropertiesHolder.AdditionalSearchableProperties;
        /// <summary>
        /// Example: GetHashInfoByType(HashType.Mobile, v) returns
        /// ReferenceProcess_Hashes.GetMobileFlowHash(this, v). hashVersion is passed unchanged to
        /// every helper.
        /// </summary>
        public override HashInfo GetHashInfoByType(HashType hashType, ushort hashVersion)
        {
            HashInfo info;
            switch (hashType)
            {
                // The ESpace structure hash is not computed for this type. The fixed
                // HashNotAvailable value is returned instead.
                case HashType.ESpaceStructure:
                    info = HashInfo.HashNotAvailable;
                    break;
                case HashType.FlowSignature:
                    info = ReferenceProcess_Hashes.GetFlowSignatureHash(this, hashVersion);
                    break;
                case HashType.FullSignature:
                    info = ReferenceProcess_Hashes.GetFullSignatureHash(this, hashVersion);
                    break;
                case HashType.CompatibilitySignature:
                    info = ReferenceProcess_Hashes.GetCompatibilitySignatureHash(this, hashVersion);
                    break;
                case HashType.CompilationInterface:
                    info = ReferenceProcess_Hashes.GetCompilationInterfaceFlowHash(this, hashVersion);
                    break;
                case HashType.CompatibilityInterface:
                    info = ReferenceProcess_Hashes.GetCompatibilityInterfaceFlowHash(this, hashVersion);
                    break;
                case HashType.Mobile:
                    info = ReferenceProcess_Hashes.GetMobileFlowHash(this, hashVersion);
                    break;
                case HashType.Database:
                    info = ReferenceProcess_Hashes.GetDatabaseFlowHash(this, hashVersion);
                    break;
                case HashType.WindowsExecutable:
                    info = ReferenceProcess_Hashes.GetWindowsExecutableFlowHash(this, hashVersion);
                    break;
                case HashType.Extension:
                    info = ReferenceProcess_Hashes.GetExtensionFlowHash(this, hashVersion);
                    break;
                // Any HashType outside the ten handled cases throws NotImplementedException, so a
                // new hash kind needs its own case here.
                default:
                    throw new System.NotImplementedException($"Hash for {hashType} is not yet implemented for ReferenceProcess.");
            }

            return info;
        }

        /// <summary>
        /// The nine listed kinds are accepted, and this override takes no action for them.
        /// ESpaceStructure, which GetHashInfoByType does answer, and every other kind throw
        /// NotImplementedException here.
        /// </summary>
        public override void InvalidateHashes(
          HashType hash)
        {
            switch (hash)
            {
                case HashType.FlowSignature:
                case HashType.FullSignature:
                case HashType.CompatibilitySignature:
                case HashType.CompilationInterface:
                case HashType.CompatibilityInterface:
                case HashType.Mobile:
                case HashType.Database:
                case HashType.WindowsExecutable:
                case HashType.Extension:
                    break;
                default:
                    throw new System.NotImplementedException($"Invalidate {hash} is not yet implemented for ReferenceProcess.");
            }
        }

        protected override PropertyMetadata GetExposeEntityMetadata()
        {
            return ExposeEntityPropertyMetadata;
        }

        protected override PropertyMetadata GetImageMetadata()
        {
            return ImagePropertyMetadata;
        }

        protected override PropertyMetadata GetCreatedByMetadata()
        {
            return CreatedByPropertyMetadata;
        }

        /// <summary>
        /// Returns null, so no creation-date metadata is supplied for this type.
        /// PropertyTransactionsGen likewise has no creation-date setter.
        /// </summary>
        protected override PropertyMetadata GetCreationDateMetadata()
        {
            return null;
        }

        protected override PropertyMetadata GetLastModifiedByMetadata()
        {
            return LastModifiedByPropertyMetadata;
        }

        protected override PropertyMetadata GetLastModifiedDateMetadata()
        {
            return LastModifiedDatePropertyMetadata;
        }

        protected override PropertyMetadata GetLastMergedByMetadata()
        {
            return LastMergedByPropertyMetadata;
        }

        protected override PropertyMetadata GetLastMergedDateMetadata()
        {
            return LastMergedDatePropertyMetadata;
        }

        protected override PropertyMetadata GetOriginalKeyMetadata()
        {
            return OriginalKeyPropertyMetadata;
        }

        protected override PropertyMetadata GetOriginalNameMetadata()
        {
            return OriginalNamePropertyMetadata;
        }

        protected override PropertyMetadata GetFullSignatureHashMetadata()
        {
            return FullSignatureHashPropertyMetadata;
        }

        protected override PropertyMetadata GetCompatibilitySignatureHashMetadata()
        {
            return CompatibilitySignatureHashPropertyMetadata;
        }

        protected override PropertyMetadata GetFolderMetadata()
        {
            return FolderPropertyMetadata;
        }

        public bool ExposeEntity
        {
            get { return this._exposeEntity; }
            // The metadata comes from the getter override rather than the static field directly.
            // Changing GetExposeEntityMetadata therefore changes the metadata the write is
            // reported under.
            set { SetPropertyValue(ref this._exposeEntity, value, this.GetExposeEntityMetadata()); }
        }

        public byte[] Image
        {
            get { return this._image; }
            set { SetPropertyValue(ref this._image, value, this.GetImageMetadata()); }
        }

        public string CreatedBy
        {
            get { return this._createdBy; }
            set { SetPropertyValue(ref this._createdBy, value, this.GetCreatedByMetadata()); }
        }

        public string LastModifiedBy
        {
            get { return this._lastModifiedBy; }
            set { SetPropertyValue(ref this._lastModifiedBy, value, this.GetLastModifiedByMetadata()); }
        }

        public System.DateTime LastModifiedDate
        {
            get { return this._lastModifiedDate; }
            set { SetPropertyValue(ref this._lastModifiedDate, value, this.GetLastModifiedDateMetadata()); }
        }

        public string LastMergedBy
        {
            get { return this._lastMergedBy; }
            set { SetPropertyValue(ref this._lastMergedBy, value, this.GetLastMergedByMetadata()); }
        }

        public System.DateTime LastMergedDate
        {
            get { return this._lastMergedDate; }
            set { SetPropertyValue(ref this._lastMergedDate, value, this.GetLastMergedDateMetadata()); }
        }

        public BridaNia.ObjectKeys.ObjectKey OriginalKey
        {
            get { return this._originalKey; }
            set { SetPropertyValue(ref this._originalKey, value, this.GetOriginalKeyMetadata()); }
        }

        public string OriginalName
        {
            get { return this._originalName; }
            set { SetPropertyValue(ref this._originalName, value, this.GetOriginalNameMetadata()); }
        }

        public System.Guid FullSignatureHash
        {
            get { return this._fullSignatureHash; }
            set { SetPropertyValue(ref this._fullSignatureHash, value, this.GetFullSignatureHashMetadata()); }
        }

        public System.Guid CompatibilitySignatureHash
        {
            get { return this._compatibilitySignatureHash; }
            set { SetPropertyValue(ref this._compatibilitySignatureHash, value, this.GetCompatibilitySignatureHashMetadata()); }
        }

        public AbstractModelFolder Folder
        {
            get { return this._folder; }
            set { SetPropertyValue(ref this._folder, value, this.GetFolderMetadata()); }
        }

        /// <summary>
        /// Process actions are keyed by Key and reference activities by OriginalKey. Actions come
        /// first, then activities, and callers may rely on that order. A null collection is
        /// treated as empty.
        /// </summary>
        public override IEnumerable<BridaNia.ObjectKeys.ObjectKey> RetrieveFlowSignatureKeys()
        {
            // Example: two actions and three activities give five keys, the two Keys followed by
            // the three OriginalKeys. The collections are picked when the method is called, but
            // their contents are read lazily when the result is enumerated.
            return System.Linq.Enumerable.Concat(
              System.Linq.Enumerable.Select(this.ProcessActions ?? System.Linq.Enumerable.Empty<AbstractProcessAction>(), o => o.Key),
              System.Linq.Enumerable.Select(this.ReferenceActivities ?? System.Linq.Enumerable.Empty<AbstractReferenceActivity>(), o => o.OriginalKey));
        }

        public override void MakeIndependent(ImportOptions options)
        {
            // Returns at once when already independent. Repeated calls therefore neither repeat
            // the base step nor visit the parameters again.
            if (this.IsIndependent)
            {
                return;
            }

            base.MakeIndependent(options);

            // After the base step, only the input and output parameters are made independent. This
            // override does not visit process actions or reference activities, and a null sequence
            // is skipped.
            this.InputParameters?.ForEach(o => o.MakeIndependent(options));
            this.OutputParameters?.ForEach(o => o.MakeIndependent(options));
        }

        protected override BridaNia.Internal.Db.List<AbstractElementActionSignature> GetElementActionSignatures(
          BridaNia.Internal.Db.IModelSerializationContext modelSerializationContext)
        {
            // Both collections are typed as AbstractActionSignature, so they can be joined. The
            // runtime list holds actions first, then activities. Example: no actions and two
            // activities give a two-item list.
            IEnumerable<AbstractActionSignature> obj1 =
              this.ProcessActions ?? System.Linq.Enumerable.Empty<AbstractActionSignature>();
            IEnumerable<AbstractActionSignature> obj2 =
              this.ReferenceActivities ?? System.Linq.Enumerable.Empty<AbstractActionSignature>();
            return BridaNia.Internal.Db.RuntimeDataIntegrationUtils.ConvertToRuntimeDataIntegrationList(
              System.Linq.Enumerable.Concat<AbstractActionSignature>(obj1, obj2));
        }

        public override IImportAdditionalData GetImportAdditionalData(string tagName)
        {
            // Returns null for every tagName, so this type supplies no extra import data.
            return null;
        }

        protected override void NameInvariantsRebindOrSetError(Expressions.ParsedExpression expr)
        {
            // Rebinds the expression with a null argument instead of setting an error.
            expr.Rebind(null);
        }

        protected override void NameInvariantsInvalidateHashes(AbstractActionSignature o)
        {
            // Only the compilation interface hash of the given signature is invalidated; other
            // hash kinds are left as they are.
            o.InvalidateHashes(HashType.CompilationInterface);
        }

        protected override void ProcessInputHandlerReplaceRuntimeAttributes(Expressions.ParsedExpression parsedExpr)
        {
            // Delegates runtime expression replacement to the nested resolver's static helper,
            // with this process as context.
            ReferenceProcessAdditionalPropertiesResolver.ReplaceRuntimeExpressions(this, parsedExpr);
        }

        public partial class ReferenceProcessAdditionalPropertiesResolver : AbstractAdditionalPropertiesResolver
        {
            /// <summary>
            /// Fills warning data only for changes about one of the fixed process entity attributes
            /// known to the ProcessInputHandler registry instance. Any other change returns without
            /// effect.
            /// </summary>
            public override void FillAdditionalPropertiesWarningData(
              AbstractObject contextObject,
              BackendPropertyChangedInfo additionalPropertiesChangedInfo)
            {
                // A null info or null Data fails the type pattern, so both return early, as a
                // payload that is not WarningData does.
                if (additionalPropertiesChangedInfo?.Data is not WarningData warningData ||
                      !AutoRegistryType<ProcessInputHandler>.Instance.GetFixedProcessEntityAttributeNames().Contains(
                        warningData.PropertyName))
                {
                    return;
                }

                ProcessInputHandlerFillWarningData(contextObject, warningData);
            }
        }
    }
}
