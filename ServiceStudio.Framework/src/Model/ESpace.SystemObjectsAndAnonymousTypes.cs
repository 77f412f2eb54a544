/*
 * Keeps per-module bookkeeping for an ESpace by passing calls to manager fields for lost
 * translations, compilation units, licensed features, software units and signatures. It also owns
 * the system objects, whose collections become read-only once created, and finds or builds
 * anonymous structures and list types. Every anonymous-structure request is reduced to a sequence
 * of field Specs and hashed to a Guid. Existing structures are then searched for that Guid, and a
 * new structure is built only on a miss. After its fields are added, the new structure is checked
 * once more against the existing ones. Licensed-feature registrations are skipped while an undo or
 * redo is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Signatures;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using LicensedFeatureClass = BridaNia.Model.Implementation.Oml.LicensedFeatureClass;
using SoftwareUnitClass = BridaNia.Model.Implementation.SoftwareUnitClass;
namespace ServiceStudio.Model
{
    /// <summary>
    /// Saves all indexes.
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName,
        IReferer, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget,
        IDraggableObject, IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController,
        IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies,
        IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        /// <summary>
        /// Maps an old name to every distinct new name it was changed to, as filled by
        /// AddNameToList. It has no initializer here, so it must be assigned before AddNameToList
        /// runs.
        /// </summary>
        private Dictionary<string, HashSet<string>> clashedNames;
        /// <summary>
        /// Starts as a writable collection that AddSystemObject appends to. CreateSystemObjects
        /// later replaces it with the result of AsReadOnly, so system objects must be added before
        /// that swap.
        /// </summary>
        private ISSCollection<AbstractObject> _systemObjects = Collections.CreateSSCollection<AbstractObject>();

        #region Properties

        /// <summary>
        /// Passes the rebind manager's grouping of compound keys by reference name straight
        /// through, with no copy or filtering here.
        /// </summary>
        public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> ObjectsByReferenceName
        {
            get
            {
                return rebindManager.ObjectsByReferenceName;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Stores the resource and its default-language value under the parent's full resource
        /// name. RebindLostTranslation can later find the entry only by building that same full
        /// name.
        /// </summary>
        internal void RegisterLostTranslation(AbstractObject parent, TextResource resource, string defaultLangValue)
        {
            lostTranslationsManager.Register(parent.GetFullResourceName(resource.Name), resource, defaultLangValue);
        }

        /// <summary>
        /// Builds the lookup key with GetFullResourceName in the same way as
        /// RegisterLostTranslation, so the parent and short name must match the ones used at
        /// registration.
        /// </summary>
        internal TextResource RebindLostTranslation(AbstractObject parent, string resourceName)
        {
            return lostTranslationsManager.Rebind(parent, parent.GetFullResourceName(resourceName));
        }

        /// <summary>
        /// Compilation units are removed completely, both their referer data and their entry in the
        /// units list. Any other object only drops the referer links between its own owning
        /// compilation unit and the owning unit of each object that refers to it.
        /// </summary>
        internal void UnregisterCompilationUnit(AbstractObject obj)
        {
            if (obj.AbstractObjectKind.IsCompilationUnit)
            {
                referersForCompilerManager.OnDelete(obj);

                compilationUnitsManager.Remove(obj);
            }
            else
            {
                // Each referer removes one link from this object's owning unit to the referer's
                // owning unit. Several referers inside the same unit therefore produce repeated
                // calls with the same pair.
                foreach (AbstractObject referer in obj.Referers)
                {
                    // Remove data relative to the compilation units that aren't compilation units
                    // No need for SetModified(), complete compilation order won't be calculated here
                    referersForCompilerManager.RemoveReferer(obj.OwnerCompilationUnit, referer.OwnerCompilationUnit);
                }
            }
        }

        /// <summary>
        /// Membership is tested by the full compound key, not by object reference.
        /// </summary>
        public bool CompilationUnitsListContains(CompoundKey fullCompoundKey)
        {
            return compilationUnitsManager.Contains(fullCompoundKey);
        }

        /// <summary>
        /// Subscribe the licensed feature.
        /// </summary>
        /// <param name="obj">The object referring the licensed feature.</param>
        internal void RegisterLicensedFeature(AbstractObject obj)
        {
            // The manager is created on the first call to this method or to either of the
            // licensed-feature overloads below that take a feature.
            if (licensedFeaturesManager == null)
                licensedFeaturesManager = new LicensedFeaturesManager(this);
            // Only objects flagged IsLicensedFeature are recorded. Nothing is recorded while
            // UndoManager.InsideUndoOrRedo is true, so replaying history leaves the manager as it
            // is.
            if (obj.IsLicensedFeature && !UndoManager.InsideUndoOrRedo)
                licensedFeaturesManager.Add(obj);
        }

        /// <summary>
        /// Returns the licensed feature dictionary.
        /// </summary>
        public LicensedFeaturesManager GetLicensedFeaturesManager()
        {
            // Returns the field as it is, without the lazy creation that the registering methods
            // perform.
            return licensedFeaturesManager;
        }

        /// <summary>
        /// Register a random licensed feature and its corresponding AbstractObject
        /// </summary>
        /// <param name="feature">The licensed feature being registered</param>
        /// <param name="obj">The AbstractObject being registered</param>
        internal void RegisterLicensedFeature(LicensedFeatureClass feature, AbstractObject obj)
        {
            if (licensedFeaturesManager == null)
                licensedFeaturesManager = new LicensedFeaturesManager(this);
            // Unlike the single-argument overload, this does not check IsLicensedFeature: the
            // caller states the feature explicitly.
            if (!UndoManager.InsideUndoOrRedo)
                licensedFeaturesManager.Add(feature, obj);
        }

        /// <summary>
        /// Unregister a random licensed feature and its corresponding AbstractObject
        /// </summary>
        /// <param name="feature">The licensed feature being unregistered</param>
        /// <param name="obj">The AbstractObject being unregistered</param>
        internal void UnregisterLicensedFeature(LicensedFeatureClass feature, AbstractObject obj)
        {
            if (licensedFeaturesManager == null)
                licensedFeaturesManager = new LicensedFeaturesManager(this);
            // Removal is also skipped during undo or redo, matching the registration rule.
            if (!UndoManager.InsideUndoOrRedo)
                licensedFeaturesManager.Remove(feature, obj);
        }

        /// <summary>
        /// Rebuilds the licensed features being used by the eSpace
        /// </summary>
        internal void RebuildLicensedFeaturesList()
        {
            // Silently clear the dictionary
            DoWithoutTrackingChanges(() =>
            {
                // Clears the manager and refills it from a walk over the eSpace and all of its
                // descendants. This runs inside DoWithoutTrackingChanges, so the individual
                // changes are not tracked, and the single SetModified afterwards marks the whole
                // rebuild at once.
                licensedFeaturesManager.Clear();
                // Register any abstract object inside the eSpace hierarchy with Licensed Feature information.
                this.DoForSelfAndAllChildren(obj =>
                {
                    if (obj.IsLicensedFeature)
                        licensedFeaturesManager.Add(obj);
                });
            });
            // Mark the eSpace as changed
            SetModified();
        }

        /// <summary>
        /// Removes the licensed feature of the object from the eSpace dictionary.
        /// </summary>
        /// <param name="obj">The object to be unsubscribed.</param>
        internal void UnregisterLicensedFeature(AbstractObject obj)
        {
            // Counterpart of RegisterLicensedFeature(obj): it has the same IsLicensedFeature and
            // undo/redo conditions, so only objects that would have been added are removed.
            if (obj.IsLicensedFeature && !UndoManager.InsideUndoOrRedo)
                licensedFeaturesManager.Remove(obj);
        }

        /// <summary>
        /// Counterpart of the compilation-unit branch of UnregisterCompilationUnit. After a load,
        /// each compilation unit is added back to compilationUnitsManager.
        /// </summary>
        internal void OnAfterLoad(AbstractObject obj)
        {
            if (obj.AbstractObjectKind.IsCompilationUnit)
            {
                compilationUnitsManager.Add(obj);
            }
        }

        #endregion

        #region Software Unit Manager
        /// <summary>
        /// Returns a summary of the software units and their types used in this eSpace
        /// </summary>
        public IEnumerable<KeyValuePair<SoftwareUnitClass, int>> GetSoftwareUnitSummary()
        {
            return softwareUnitsManager.GetSUSummary();
        }

        /// <summary>
        /// Returns a string describing the software usage
        /// </summary>
        public String GetSoftwareUnitSummaryAsString()
        {
            // The details list built here is discarded, because the out parameter of the called
            // overload overwrites it, and the non-detailed summary is requested.
            List<string> details = new List<string>();
            return GetSoftwareUnitSummaryAsString(false, out details);
        }

        /// <summary>
        /// Returns a string describing the software and databases usage.
        /// </summary>
        public String GetSoftwareUnitSummaryAsString(bool detailedVersion, out List<string> details)
        {
            // detailedVersion is passed to the software units manager unchanged, and that manager
            // fills the details list.
            return softwareUnitsManager.GetSummaryAsString(detailedVersion, out details);
        }

        /// <summary>
        /// Returns the number of software units being used in this eSpace
        /// </summary>
        public int GetSoftwareUnitCount()
        {
            return softwareUnitsManager.GetCount();
        }

        /// <summary>
        /// Returns a byte buffer that represents the OML version of the Versions fragment.
        /// </summary>
        public byte[] GetVersionsBinary()
        {
            // When the Versions fragment has no bytes yet, its XML writer is opened and closed at
            // once without writing anything. The fragment is then read again, and whatever closing
            // that writer stored is returned.
            var bytes = Oml.GetFragmentBinary("Versions");
            if (bytes.Length == 0)
            {
                var xmlWriter = Oml.GetFragmentXmlWriter("Versions");
                xmlWriter.Close();
                bytes = Oml.GetFragmentBinary("Versions");
            }
            return bytes;
        }
        #endregion

        public Guid GetFullSignatureHash(ITopLevelReferenceableElement referenceableElement)
        {
            return GetSignature(referenceableElement).FullSignatureHash;
        }

        public Guid GetCompatibilitySignature(ITopLevelReferenceableElement referenceableElement)
        {
            // The cast requires the signature to be an ElementSignature. Any other
            // FullElementSignature subtype makes this throw InvalidCastException.
            return ((ElementSignature)GetSignature(referenceableElement)).CompatibilitySignatureHash;
        }

        public FullElementSignature GetSignature(ITopLevelReferenceableElement referenceableElement)
        {
            return signatureManager.GetSignature(referenceableElement);
        }

        /// <summary>
        /// Debug variant that returns the signature together with an XElement, both produced by the
        /// signature manager.
        /// </summary>
        public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceableElement referenceableElement)
        {
            return signatureManager.GetSignatureForDebugPurposes(referenceableElement);
        }

        public Pair<FullElementSignature, XElement> GetSignatureForDebugPurposes(ITopLevelReferenceElement referenceElement)
        {
            return signatureManager.GetSignatureForDebugPurposes(referenceElement);
        }

        /// <summary>
        /// Same pairing as the debug variant above, taken from the signature manager's cached
        /// signature.
        /// </summary>
        public Pair<FullElementSignature, XElement> GetCachedSignatureForDebugPurposes(ITopLevelReferenceableElement referenceableElement)
        {
            return signatureManager.GetCachedSignatureForDebugPurposes(referenceableElement);
        }

        public void RegenerateAllSignatures()
        {
            signatureManager.RegenerateAllSignatures();
        }

        public bool GeneratingSignature
        {
            get { return signatureManager.GeneratingSignature; }
        }

        public bool CollectingReferenceElements
        {
            get { return signatureManager.CollectingReferenceElements; }
        }

        public void RegenerateAllReferenceElementsSignatureHashes()
        {
            signatureManager.RegenerateAllReferenceElementsSignatureHashes();
        }

        public void RegenerateReferenceElementSignatureHash(ITopLevelReferenceElement topLevelReferenceElement)
        {
            signatureManager.RegenerateReferenceElementSignatureHash(topLevelReferenceElement);
        }

        /// <summary>
        /// The reader is cast through object to OmlLoader, so it must really be an OmlLoader. Any
        /// other implementation makes this throw InvalidCastException.
        /// </summary>
        internal static ESpace GetESpaceBeingRead(IObjectAttributeReader objectAttributeReader)
        {
            return ((OmlLoader)(object) objectAttributeReader).OwnerESpace;
        }

        protected override void OnStartingToDelete()
        {
            // Any attempt to delete an eSpace stops here with an exception.
            throw new InvalidOperationException("eSpaces can't be deleted");
        }

        internal ISSCollection<AbstractObject> SystemObjects
        {
            get { return _systemObjects; }
        }

        internal CollectionMetadata AddSystemObject(AbstractObject obj)
        {
            // Precondition: the object's kind must be marked as a system object.
            obj.AbstractObjectKind.IsSystemObject.MustBeTrue();
            SystemObjects.Add(obj);
            // The object is routed to one typed collection, and the metadata of that collection is
            // returned. The SystemStructure test comes first, so a system structure goes to
            // StructureTypes even if it is also an AbstractType. Anything that is neither kind
            // must be an AbstractSystemException, or the cast throws.
            var systemStructure = obj as SystemStructure;
            if (systemStructure != null)
            {
                StructureTypes.Add(systemStructure);
                return StructureTypesCollectionMetadata;
            }
            var type = obj as AbstractType;
            if (type != null)
            {
                BasicTypes.Add(type);
                return BasicTypesCollectionMetadata;
            }
            SystemExceptions.Add((AbstractSystemException) obj);
            return SystemExceptionsCollectionMetadata;
        }

        private void CreateSystemObjects()
        {
            // System objects are created first and system structures second. The collections are
            // made read-only only after both steps, because both add through AddSystemObject.
            ServiceStudio.Model.Signatures.SystemObjects.Create(this);
            CreateSystemStructures();
            _systemObjects = _systemObjects.AsReadOnly();
            _basicTypes = _basicTypes.AsReadOnly();
            _systemExceptions = _systemExceptions.AsReadOnly();
        }

        /// <summary>
        /// Creates the basic structure of this eSpace.
        /// This is equivalent to the _E_Space.Create method in the runtime.
        /// </summary>
        private void CreateInitialObjects(PlatformServerVersion targetPlatform)
        {
            InitialObjects.Create(this, ESpaceType, targetPlatform);
            // Signature hashes of the reference elements are regenerated after the initial objects
            // exist, so that the hashes cover them.
            RegenerateAllReferenceElementsSignatureHashes();
        }

        /// <summary>
        /// Returns a collection of child objects for a specific global key
        /// </summary>
        /// <param name="collectionIndex">The index to use</param>
        /// <returns>A collection of AbstractObjects</returns>
        public override IEnumerable<AbstractObject> GetChildCollectionForGlobalKey(CollectionIndex collectionIndex)
        {
            IEnumerable<AbstractObject> objects = base.GetChildCollectionForGlobalKey(collectionIndex);

            //We need to special case for the Web References. The structures inside a web reference have an GK to eSpace
            if (collectionIndex == CollectionIndex.GKTypes)
            {
                // Concat is lazy, so web reference, custom client and process children are
                // collected again on every enumeration of the result.
                objects = objects.Concat(WebReferences.SelectMany(webReference => webReference.WebReferenceStructures.Cast<AbstractObject>()));
                objects = objects.Concat(CustomClients.SelectMany(customClient => customClient.CustomStructures.Cast<AbstractObject>()));
            }

            //We need to special case for the processes. The entities inside a process have an GK to eSpace
            if (collectionIndex == CollectionIndex.Entities)
            {
                objects = objects.Concat(Processes.SelectMany(process => process.ProcessEntities.Cast<AbstractObject>()));
                objects = objects.Concat(CustomClients.SelectMany(customClient => customClient.CustomEntities.Cast<AbstractObject>()));
            }

            return objects;
        }

        /// <summary>
        /// Gets the list type corresponding to the element type.
        /// </summary>
        /// <param name="elementType">An element type.</param>
        /// <returns>A list type.</returns>
        public ListType GetListType(AbstractType elementType)
        {
            // Reuses an existing list type whose element type has the same Key. On a miss, an
            // anonymous structure passes its ListKey to the new ListType, and any other element
            // type uses the two-argument constructor.
            ListType result = ListTypes.FirstOrDefault(lt => lt.ElementType != null && lt.ElementType.Key == elementType.Key);
            if (result == null)
            {
                var anonStruct = elementType as AnonymousStructure;
                if (anonStruct != null)
                {
                    result = new ListType(this, elementType, anonStruct.ListKey);
                }
                else
                {
                    result = new ListType(this, elementType);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets an anonymous structure by its UniqueId.
        /// </summary>
        /// <param name="anonStructUniqueId">The UniqueId.</param>
        /// <returns>That anonymous structure, otherwise null.</returns>
        private AnonymousStructure TryGetAnonymousStructure(Guid anonStructUniqueId)
        {
            // Skips structures with any attribute that has no AttributeType. SingleOrDefault
            // throws if more than one remaining structure has this UniqueId.
            return AnonymousStructures.SingleOrDefault(
                anonStruct => !anonStruct.Attributes.Any(attr => attr.AttributeType == null) &&
                              anonStruct.UniqueId == anonStructUniqueId);
        }

        /// <summary>
        /// This overload and the ones below all reduce their input to the keyed overloads with null
        /// keys. Tuples become Pairs, Pairs become Triplets with a null PreviousValue, and Triplets
        /// become Specs.
        /// </summary>
        public AnonymousStructure GetAnonymousStructure(IEnumerable<AbstractNamedRecord> records)
        {
            return GetAnonymousStructure(records, key: null, attrKey: null, listKey: null);
        }
        
        public AnonymousStructure GetAnonymousStructure(IEnumerable<(string, AbstractType)> fields)
        {
            return GetAnonymousStructure(fields.Select(pair => Pair.Create(pair.Item1, pair.Item2)));
        }

        public AnonymousStructure GetAnonymousStructure(IEnumerable<Pair<string, AbstractType>> fields)
        {
            return GetAnonymousStructure(fields.Select(f => Triplet.Create(f.First, f.Second, (PreviousValue) null)));
        }

        public AnonymousStructure GetAnonymousStructure(IEnumerable<Triplet<string, AbstractType, PreviousValue>> fields)
        {
            return GetAnonymousStructure(fields, key: null, attrKey: null, listKey: null);
        }

        public AnonymousStructure GetAnonymousStructure(IEnumerable<AnonymousStructureAttribute.Spec> fields)
        {
            return GetAnonymousStructure(fields, key: null, attrKey: null, listKey: null);
        }

        internal AnonymousStructure GetAnonymousStructure(IEnumerable<AbstractNamedRecord> records, 
            ObjectKey key, ObjectKey attrKey, ObjectKey listKey)
        {
            // Duplicate base names get a numeric suffix. For three records whose base name is
            // Name: the first stores count 1 and stays Name, the second raises the count to 2 and
            // becomes Name_2, and the third raises it to 3 and becomes Name_3.
            var fieldNameToCount = new Dictionary<string, int>();
            var fields = new List<Triplet<string, AbstractType, PreviousValue>>();
            foreach (var record in records)
            {
                var fieldName = record.GetBaseNameForCalculatedName(AbstractAttributeKind<AnonymousStructureAttribute.Kind>.Instance);
                int fieldNameCount;
                if (fieldNameToCount.TryGetValue(fieldName, out fieldNameCount))
                {    
                    fieldNameToCount[fieldName] = ++ fieldNameCount;

                    fieldName += '_' + fieldNameCount.ToString();
                }
                else
                {
                    fieldNameToCount[fieldName] = 1;
                }
                // Each record is cast to AbstractType, so every record passed in must be one, or
                // the cast throws.
                fields.Add(Triplet.Create(fieldName, (AbstractType)record, (PreviousValue) null));
            }

            return GetAnonymousStructure(fields, key, attrKey, listKey);
        }
                
        internal AnonymousStructure GetAnonymousStructure(IEnumerable<Triplet<string, AbstractType, PreviousValue>> fields,
            ObjectKey key, ObjectKey attrKey, ObjectKey listKey)
        {
            // Each Triplet is turned into a field Spec by
            // AnonymousStructureAttribute.GetFieldSpec, using this eSpace and the field's name,
            // type and previous value.
            return GetAnonymousStructure(fields.Select(f => AnonymousStructureAttribute.GetFieldSpec(this, f.First, f.Second, f.Third)), key, attrKey, listKey);
        }

        internal AnonymousStructure GetAnonymousStructure(IEnumerable<AnonymousStructureAttribute.Spec> fields, 
            ObjectKey key = null, ObjectKey attrKey = null, ObjectKey listKey = null)
        {
            // First looks for an existing structure by the hash of the requested fields. Only on a
            // miss is a new structure built.
            var anonStruct = FindSimilarAnonymousStructure(fields);
            if (anonStruct == null)
            {
                // The given key and listKey are used only when key is non-null. With a null key,
                // listKey is ignored and the default constructor runs.
                anonStruct = key != null ? new AnonymousStructure(this, key, listKey) : new AnonymousStructure(this);
                CreateAnonymousStructureFields(anonStruct, fields, attrKey);
                // Once its fields exist, the new structure is searched for by its own UniqueId,
                // excluding itself. If an equivalent structure is found, that one is returned
                // instead, and the new one is not removed here.
                AnonymousStructure similarStruct = FindSimilarAnonymousStructure(anonStruct);
                if (similarStruct!= null)
                {
                    anonStruct = similarStruct;
                }
            }

            return anonStruct;
        }

        private void CreateAnonymousStructureFields(AnonymousStructure anonStruct, IEnumerable<AnonymousStructureAttribute.Spec> fields, ObjectKey attrKey)
        {
            foreach (var field in fields)
            {
                // The constructed attribute is not kept. The only effect used is what its
                // constructor does with anonStruct, the field spec and attrKey.
                new AnonymousStructureAttribute(anonStruct, field, attrKey);
            }
        }

        internal ListType FindSimilarListType(ListType listT)
        {
            // Looks for another list type with the same UniqueId, excluding the one passed in.
            return FindSimilarAnonymousTypeIn(ListTypes, listT.UniqueId, lt => lt == listT);
        }

        internal AnonymousStructure FindSimilarAnonymousStructure(params Pair<string, AbstractType>[] fields)
        {
            return FindSimilarAnonymousStructure(fields.Select(f => AnonymousStructureAttribute.GetFieldSpec(this, f.First, f.Second, null)));
        }

        private AnonymousStructure FindSimilarAnonymousStructure(IEnumerable<AnonymousStructureAttribute.Spec> fields)
        {
            // Cast performs only reference conversions, so each Spec must itself be an
            // AnonymousStructureSpec.Field. The spec built from the fields supplies the Guid that
            // is searched for.
            Guid uniqueId = new AnonymousStructureSpec(fields.Cast<AnonymousStructureSpec.Field>()).GetUniqueIdentifier();
            return FindSimilarAnonymousStructure(uniqueId);
        }


        internal AnonymousStructure FindSimilarAnonymousStructure(AnonymousStructure rec)
        {
            // Excludes the structure itself, so only a different structure with the same UniqueId
            // is returned.
            return FindSimilarAnonymousStructure(rec.UniqueId,
                anonStruct => anonStruct == rec);
        }

        private AnonymousStructure FindSimilarAnonymousStructure(Guid uniqueId)
        {
            // Excludes nothing, since the Guid came from field specs and not from an existing
            // structure.
            return FindSimilarAnonymousStructure(uniqueId, anonStruct => false);
        }

        private AnonymousStructure FindSimilarAnonymousStructure(Guid uniqueId,
            Predicate<AnonymousStructure> excludeFromSearch)
        {
            return FindSimilarAnonymousTypeIn(AnonymousStructures, uniqueId, excludeFromSearch);
        }

        private T FindSimilarAnonymousTypeIn<T>(IEnumerable<T> anonTypes, Guid uniqueId, Predicate<T> excludeFromSearch)
            where T : class, IAnonymousType
        {
            // An undefined UniqueId never matches anything, so the search returns null without
            // invalidating or scanning.
            if (uniqueId == AbstractType.UndefinedUniqueId) return null;

            // Runs on every search that passes the undefined-id check, before any UniqueId is
            // compared.
            InvalidateAllTypesUndefinedUniqueIds();

            // Filters over an array snapshot instead of the live collection. It returns the first
            // type that is not excluded, not being replaced, not a zombie and has the same
            // UniqueId, or null if none qualifies.
            return anonTypes.ToArray().FirstOrDefault(
                anonType =>
                    !excludeFromSearch(anonType) &&
                    !anonType.IsBeingReplaced &&
                    anonType.UniqueId == uniqueId &&
                    !anonType.Object.IsZombie);
        }


        /// <summary>
        /// Calls Reparse on every AdvancedQuery found among all the eSpace's children.
        /// </summary>
        public void ReparseAllSQLExpressions()
        {
            ((AbstractObject)this).GetAllChildrenOfType<Nodes.AdvancedQuery>().Apply(
                qry => qry.Reparse());
        }

        #region State modeling
        /// <summary>
        /// Records that oldName was changed to newName, creating the set for oldName on first use.
        /// A rename to the same name is ignored, and repeated new names collapse in the HashSet.
        /// For example, renaming A to B twice and A to C gives the entry A mapped to {B, C}.
        /// </summary>
        private void AddNameToList(string oldName, string newName)
        {
            if (oldName == newName)
            {
                return;
            }

            HashSet<string> nameList;
            if (!clashedNames.TryGetValue(oldName, out nameList))
            {
                nameList = new HashSet<string>();
                clashedNames.Add(oldName, nameList);
            }
            nameList.Add(newName);
        }

        #endregion
        /// <summary>
        /// Exposes the inNameClashAllObjects field as a read-only property.
        /// </summary>
        public bool InNameClashAllObjects { get { return inNameClashAllObjects; } }
    }
}
