using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using BridaNia.MetaModel.CompoundKeys;
using static ServiceStudio.Model.AnonymousStructure;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using ServiceStudio.Presenter;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;

namespace ServiceStudio.Import
{
    /// <summary>
    /// Loads the critical data of a newly created object (its parent and critical attributes)
    /// before its references and children are loaded.
    /// </summary>
    public delegate void LoadCriticalData(AbstractObject obj, AbstractObject parent, Func<string, IImportAdditionalData> sourceAdditionalData, IKindConversion conversionUsed);

    [CLSCompliant(false)]
    [SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
    [SuppressMessage("ReSharper", "RedundantToStringCall")]
    [SuppressMessage("ReSharper", "InvertIf")]
    [SuppressMessage("ReSharper", "PropertyCanBeMadeInitOnly.Local")]
    sealed partial class Importer : IImporter
    {
        private HashSet<Pair<ITopLevelReferenceElement, AbstractObject>> hiddenReferencesToUpgrade;
        private readonly IDictionary<AbstractObject, AbstractObject> originalObjects = new Dictionary<AbstractObject, AbstractObject>();
        private readonly IDictionary<ObjectKey, ObjectKey> oldKeysToNewKeys = new Dictionary<ObjectKey, ObjectKey>();
        private readonly IDictionary<ObjectKey, ObjectKey> newKeysToOldKeys = new Dictionary<ObjectKey, ObjectKey>();
        private readonly ISSCollection<AbstractObject> importedObjects = ServiceStudio.Model.Collections.CreateSSSequence<AbstractObject>();
        private readonly IDictionary<AbstractObject, IKindConversion> conversionsUsed = new Dictionary<AbstractObject, IKindConversion>();
        private readonly List<AbstractObject> rootImportedObjects = new List<AbstractObject>();
        private readonly HashSet<ObjectKey> objectsNotAllowedOnParent = new HashSet<ObjectKey>();
        private readonly IDictionary<CollectionIndex, CollectionIndex> collectionIndexMappings = new Dictionary<CollectionIndex, CollectionIndex>();
        private readonly bool isPasteImporter;
        private readonly bool fixCopyPasteLocalKeyOnConversion = FeaturesProvider.Values.FixCopyPasteLocalKeyOnConversion;
        private readonly IDictionary<AbstractObject, IList<IReferer>> references = new Dictionary<AbstractObject, IList<IReferer>>();

        public bool IsPasteImporter => isPasteImporter;

        public Importer(bool isPasteImporter = false)
        {
            this.isPasteImporter = isPasteImporter;
        }

        public bool SourceObjectIsAllowedOnTarget(ObjectKey oldKey)
        {
            return !objectsNotAllowedOnParent.Contains(oldKey);
        }

        public CollectionIndex CurrentTargetCollectionIndex { get; private set; }

        // First method to be called when importing a new object
        public AbstractObject? ImportInitialObject(ObjectKey oldKeyOfCurrentObject,
            Func<string, IImportAdditionalData> sourceAdditionalData,
            AbstractObjectKind sourceKind,
            IImportTarget target,
            IKindConversion conversionToUse,
            LoadCriticalData loadCriticalData,
            Action<AbstractObject> loadCriticalReferences,
            Action<IKindConversion?, AbstractObject> loadChildren)
        {
            // These kinds must be added to the enterprise space rather than to the target
            if (sourceKind.IsOneOf(AbstractRecordKind<AnonymousStructure.Kind>.Instance, AbstractSerializableTypeKind<ListType.Kind>.Instance))
            {
                // the target must point to the enterprise space in this case
                target = target.Object.OwnerESpace;
                conversionToUse = null;
            }
            else if (conversionToUse == null)
            {
                // A conversion must be applied here... try finding the first possible one
                if (!target.CanImportKindWithoutConversion(sourceKind, sourceAdditionalData))
                {
                    conversionToUse = KindConversion.GetAllowedConversions(target, sourceKind, sourceAdditionalData).FirstOrDefault();
                    if (conversionToUse == null)
                    {
                        // no conversion found... won't be able to import
                        objectsNotAllowedOnParent.Add(oldKeyOfCurrentObject).AndCheckResult();
                        return null;
                    }
                }
            }

            // Sets the collection index for the root. Children use it for key generation unless
            // SafeExecuteInOtherTargetCollection swaps it for a while.
            CurrentTargetCollectionIndex = target.Object.GetChildCollectionMetadataForKind(conversionToUse == null ? sourceKind : conversionToUse.TargetKind).Index;

            return ImportObject(oldKeyOfCurrentObject,
                               sourceAdditionalData,
                               sourceKind,
                               target,
                               conversionToUse,
                               loadCriticalData,
                               loadCriticalReferences,
                               loadChildren,
                               true);
        }

        // First method to be called when importing a children. Second method to be called when importing any object
        public AbstractObject? ImportObject(ObjectKey oldKeyOfCurrentObject,
                                            Func<string, IImportAdditionalData> sourceAdditionalData,
                                            AbstractObjectKind sourceKind,
                                            IImportTarget target,
                                            LoadCriticalData loadCriticalData,
                                            Action<AbstractObject> loadCriticalReferences,
                                            Action<IKindConversion? /*How the current object was converted */,
                                            AbstractObject /* new imported object to be filled with data */> loadChildren)
        {

            // A refused child is remembered so SourceObjectIsAllowedOnTarget can report it. A
            // later successful import of the same key clears that mark.
            if (!target.CanImportKind(sourceKind, sourceAdditionalData, out var conversionToUse))
            {
                oldKeyOfCurrentObject.MustBeSet();

                objectsNotAllowedOnParent.Add(oldKeyOfCurrentObject).AndCheckResult();
                return null;
            }

            objectsNotAllowedOnParent.Remove(oldKeyOfCurrentObject);

            return ImportObject(oldKeyOfCurrentObject,
                                sourceAdditionalData,
                                sourceKind,
                                target,
                                conversionToUse,
                                loadCriticalData,
                                loadCriticalReferences,
                                loadChildren,
                                false);
        }

        private AbstractObject? ImportObject(ObjectKey oldKeyOfCurrentObject,
                                             Func<string, IImportAdditionalData> sourceAdditionalData,
                                             AbstractObjectKind sourceKind,
                                             IImportTarget target,
                                             IKindConversion? conversionToUse,
                                             LoadCriticalData loadCriticalData,
                                             Action<AbstractObject> loadCriticalReferences,
                                             Action<IKindConversion? /*How the current object was converted */,
                                             AbstractObject /* new imported object to be filled with data */> loadChildren,
                                             bool isRootOfImport)
        {
            // Each source key may be imported at most once during the life of this importer. A
            // second attempt throws, because the two key maps would otherwise hold conflicting
            // entries.
            if (oldKeyOfCurrentObject != null && oldKeysToNewKeys.ContainsKey(oldKeyOfCurrentObject))
            {
                throw new InvalidOperationException("Trying to recreate the same object during the import.");
            }

            // Checks that the chosen path is still valid for the target: either no conversion is
            // needed, or the given conversion is one of the allowed ones.
            if (conversionToUse == null)
            {
                target.CanImportKindWithoutConversion(sourceKind, sourceAdditionalData).MustBeTrue();
            }
            else
            {
                KindConversion.GetAllowedConversions(target, sourceKind, sourceAdditionalData).Contains(conversionToUse).MustBeTrue();
            }

            AbstractObject newObject;
            ObjectKey newKey;
            if (conversionToUse == null)
            {
                // A local, non-root child keeps its local part as its new key, so keys stay stable
                // relative to its new parent. Roots and non-local keys always receive newly
                // generated keys.
                if (oldKeyOfCurrentObject != null && oldKeyOfCurrentObject.IsLocal && !isRootOfImport)
                {
                    // If the parent was itself converted, a collection-index key is translated
                    // through that conversion's index mappings. An index that has no mapping keeps
                    // its own value.
                    if (sourceKind.UsesCollectionIndexAsKeyInside(target.Object, CurrentTargetCollectionIndex))
                    {
                        // No conversion to use, but the element to be imported has an associated collection index
                        var conversionUsed = GetConversionUsed(target.Object);
                        if (conversionUsed != null)
                        {
                            // Age of collection index mappings for this case
                            var mappingsDictionary = conversionUsed
                                .GetCollectionIndexMappings()
                                .ToDictionary(pair => pair.First, pair => pair.Second);

                            // This cast assumes that a local key of a kind keyed by collection
                            // index holds a collection index in its local part.
                            var convertedCollectionIndex = (CollectionIndex)oldKeyOfCurrentObject.LocalPart;
                            convertedCollectionIndex = mappingsDictionary.GetValueOrDefault(convertedCollectionIndex, convertedCollectionIndex);

                            newKey = convertedCollectionIndex.ToObjectKey();
                        }
                        else
                        {
                            //base Mapping case where key is not changed
                            newKey = oldKeyOfCurrentObject.LocalPart.ToObjectKey();
                        }
                    }
                    else
                    {
                        //base Mapping case where key is not changed
                        newKey = oldKeyOfCurrentObject.LocalPart.ToObjectKey();
                    }
                }
                else
                {
                    //Root of paste or import
                    newKey = GenerateKeyForNewObject(sourceKind, target.Object, CurrentTargetCollectionIndex, sourceAdditionalData);
                }

                newObject = sourceKind.CreateInstanceFromLoader(target.Object.OwnerESpace, newKey);
            }
            else
            {
                // When the feature flag is on, the root of an import never keeps its old fixed
                // local key and always gets a new one. With the flag off, the root can keep its
                // key as well. In both cases a key is kept only if the converted kind does not key
                // children by collection index and the old local part is one of the fixed local
                // keys.
                if ((fixCopyPasteLocalKeyOnConversion ?
                     (oldKeyOfCurrentObject.IsLocal && !isRootOfImport) : oldKeyOfCurrentObject.IsLocal) &&
                    !conversionToUse.TargetKind.UsesCollectionIndexAsKeyInside(target.Object, CurrentTargetCollectionIndex) &&
                    FixedKeys.FixedLocalKeys.Contains(oldKeyOfCurrentObject.LocalPart))
                {

                    // When using a conversion, the oldKeyOfCurrentObject is very important, since the source kind is not the
                    // same to the prupose of the object itself (e.g., the oldKeyOfCurrentObject is a WEB_BLOCK, but the conversion used
                    // is creating a WEB_PLACEHOLDER).

                    // The conversion target kind doesn't use collection indexes as key and the source key is a fixed key: keep it
                    newKey = oldKeyOfCurrentObject.LocalPart.ToObjectKey();
                }
                else
                {
                    newKey = GenerateKeyForNewObject(conversionToUse.TargetKind, target.Object, CurrentTargetCollectionIndex, sourceAdditionalData);
                }

                AbstractObjectKind destination = conversionToUse.TargetKind;
                // A custom target chooses the concrete child kind itself. The first possible child
                // kind for the converted kind is used.
                if (destination is ICustomObjectKind && target.Object is ICustomObject)
                {
                    destination = ((ICustomObject)target.Object).GetPossibleChildrenKinds(destination).First();
                }

                newObject = destination.CreateInstanceFromLoader(target.Object.OwnerESpace, newKey);
            }

            // The new object stays out of scope until its next state refresh, which happens in the
            // final import phase.
            newObject.RemoveFromScopeUntilNextRefreshState();
            // Keys that need a parent are tied to the target only after the object exists, and
            // before critical data is loaded.
            if (newKey.NeedsParent)
            {
                newKey.Parent = target.Object.Key;
            }

            // object sequence is undefined when object is created

            loadCriticalData.Invoke(newObject, target.Object, sourceAdditionalData, conversionToUse);

            // discard object if it returns true
            if (DiscardObject(newObject))
            {
                newObject.Delete();
                return null;
            }

            // Some data change is invalidating cache of the VerifyMessages implementation. Therefore, we have to clear it when we're done loading data.
            // The most problematic case was SimpleWidget's missing kind fix (read more about it in AR0003324479).
            newObject.InvalidateSelfVerifyCache();

            // A null old key creates an object with no key mapping. TryGetOriginalKey and
            // TryGetNewKey will then return null for it.
            if (oldKeyOfCurrentObject != null)
            {
                oldKeysToNewKeys.Add(oldKeyOfCurrentObject, newKey);
                newKeysToOldKeys.Add(newKey, oldKeyOfCurrentObject);
            }

            importedObjects.Add(newObject);
            if (isRootOfImport)
            {
                rootImportedObjects.Add(newObject);
            }

            // Now load all the critical references
            loadCriticalReferences.Invoke(newObject);

            // Update the KindConversion cache
            if (conversionToUse != null)
            {
                // This is recorded before the children load, because a child's key mapping looks
                // up its parent's conversion through GetConversionUsed.
                conversionsUsed.Add(newObject, conversionToUse);
            }

            // Now load each child!
            if (conversionToUse == null || !conversionToUse.SkipChildren)
            {
                loadChildren.Invoke(conversionToUse, newObject);
            }

            return newObject;
        }

        private static bool DiscardObject(AbstractObject obj)
        {
            if (obj is CustomProperty customProp)
            {
                // Discard unknown Port!
                if (customProp.IsUnknown)
                {
                    // Unknowns only happen when the loaded used a additional data id that... is not known!
                    return true;
                }
            }

            return false;
        }

        private ObjectKey GenerateKeyForNewObject(AbstractObjectKind targetKind, AbstractObject targetParent, CollectionIndex collectionIndex, Func<string, IImportAdditionalData> sourceAdditionalData)
        {
            // A key supplied as additional data overrides key generation, so callers can fix the
            // new key ahead of time.
            var importedObjectNewKeyAdditionalData = (ImportedObjectNewKeyAdditionalData)sourceAdditionalData("ImportedObjectNewKey");
            if (importedObjectNewKeyAdditionalData != null)
            {
                return importedObjectNewKeyAdditionalData.NewKey;
            }

            // The key is generated for the current collection index, not for the collectionIndex
            // parameter. Inside SafeExecuteInOtherTargetCollection the two are the same.
            return targetKind.NewKey(targetParent, CurrentTargetCollectionIndex);
        }

        /// <summary>
        /// The previous collection index is restored even if the action throws, so nested imports
        /// cannot leave it changed.
        /// </summary>
        public AbstractObject? SafeExecuteInOtherTargetCollection(CollectionIndex collectionIndex, Func<AbstractObject?> action)
        {
            var bakup = CurrentTargetCollectionIndex;
            try
            {
                CurrentTargetCollectionIndex = collectionIndex;
                return action();
            }
            finally
            {
                CurrentTargetCollectionIndex = bakup;
            }
        }

        public ObjectKey? TryGetOriginalKey(ObjectKey newKey)
        {
            return newKeysToOldKeys.GetValueOrDefault(newKey);
        }

        public ObjectKey? TryGetNewKey(ObjectKey originalKey)
        {
            return oldKeysToNewKeys.GetValueOrDefault(originalKey);
        }

        public IKindConversion? GetConversionUsed(AbstractObject newObj)
        {
            IKindConversion? conversion = conversionsUsed.GetValueOrDefault(newObj);
            return conversion;
        }

        public AbstractObject? TryGetImportedObject(ObjectKey newKey)
        {
            return importedObjects.GetValueOrDefault(newKey);
        }

        public IEnumerable<AbstractObject> RootImportedObjects => rootImportedObjects;
        public IEnumerable<AbstractObject> ImportedObjects => importedObjects;

        public IPresenter TargetPresenter { get; internal set; }

        public void AcknowledgeImportedExpression(AbstractExpression expr)
        {
            importedObjects.Add(expr);
        }

        public void AddReference(IReferer referer, AbstractObject reference)
        {
            // Several referers to the same object are grouped in a single list. The referer itself
            // is attached through the referenced object's load-or-import execution.
            if (references.TryGetValue(reference, out IList<IReferer> refs))
            {
                refs.Add(referer);
            }
            else
            {
                references.Add(reference, (referer as IReferer).ToEnumerable().ToList());
            }
            reference.ExecuteDuringLoadOrImport(() =>
            {
                reference.AddReferer(referer);
            });
        }

        public AbstractObject? CreateReference(IReferer referer, AbstractObjectKind originallyReferedObjectKind, AbstractObjectIdentifier originallyReferedObjectIdentifier, Func<string, IImportAdditionalData> referenceAdditionalDataGetter)
        {
            // If ObjectIdentifier is SystemCompoundKey, create refer to SystemObject
            if (originallyReferedObjectIdentifier.CompoundKey is SystemCompoundKey systemCompoundKey)
            {
                return ((IObject)referer).AsAbstractObject.OwnerESpace.SystemObjects[systemCompoundKey.Key];
            }
            // Normal code path, 99% of the references that we create go through this point
            var refObj = originallyReferedObjectKind.CreateReferenceOnImport(new CreateReferenceOnImportArgs(referer, originallyReferedObjectIdentifier, referenceAdditionalDataGetter, this));

            // A created reference must belong to the referer's enterprise space.
            refObj?.OwnerESpace.MustBe(((IObject)referer).AsAbstractObject.OwnerESpace);

            return refObj;
        }

        /// <summary>
        /// This must run after all objects have been imported, and before FinalizeImportPart2.
        /// </summary>
        public void FinalizeImportPart1()
        {
            // To be executed after the importer finished importing all the objects
            importedObjects.Apply(obj =>
            {
                // Acknowledge the newly imported ABOs after they've been loaded
                if (obj.IsLoaded)
                {
                    obj.AcknowledgeNewTopLevelReferenceableElementIfNeeded();
                }
            });
        }

        public void FinalizeImportPart2(IImportTarget target, IImportAdditionalDataGetter importAdditionalDataGetter)
        {
            // To be executed after the importer finished importing all the objects
            IEnumerable<AbstractObject> loadedObjects() => importedObjects.Where(obj => obj.IsLoaded);

            loadedObjects().Apply(obj =>
            {
                obj.SetChangeTracking(true);

                // With this feature on, the parent acknowledges its new child through its own
                // during-import execution. This covers children whose parent lies outside the
                // hidden object enterprise space. With it off, the acknowledgement runs at once.
                if (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter)
                {
                    // When the loaded object is within the hidden object ESpace, the ESpace is acknowledging new children and will execute
                    // the acknowledgement during LoadDuringImport.
                    // But if obj.GetParent() is in another place, we need to execute the acknowledgement during the import using:
                    obj.GetParent().ExecuteDuringImport(() => obj.GetParent().AcknowledgeNewChild(obj, true));
                }
                else
                {
                    obj.GetParent().AcknowledgeNewChild(obj, true);
                }
            });

            // ENTERPRISE: So ENTERPRISE can react when the object takes part of the project (should be invoked after AcknowledgeNewChild)
            foreach (var reference in references)
            {
                if (reference.Key.IsLoaded)
                {
                    foreach (var referer in reference.Value)
                    {
                        reference.Key.OnAfterRefererAdded(referer);
                    }
                }
            }

            // Licensed features are registered only after the referers have been notified, and
            // before the fix-up and refresh steps.
            loadedObjects().Apply(obj => obj.OwnerESpace.RegisterLicensedFeature(obj));

            loadedObjects().Apply(obj => obj.FixOnImport(this, target));

            void callOnAfterImport(AbstractObject obj)
            {
                // Refresh the kind of the ABO
                if (obj.IsLoaded)
                {
                    IKindConversion? conversionUsed = GetConversionUsed(obj);
                    Func<string, IImportAdditionalData> originalAdditionalDataGetter = importAdditionalDataGetter[TryGetOriginalKey(obj.Key)];
                    // A conversion made only for preview has a perceived kind that differs from
                    // its real target kind. In that case the pending hidden status tag is reported
                    // as absent, so it is not set from the source during the state refresh.
                    if (conversionUsed is not null
                        //We need to keep the pending for verification attribute when converting for preview to migrate the value of the attribute
                        //This is because web widgets use this attribute (and its List version) to verify if they are visible on the UI after being dragged
                        //from a functionality other than showcase, like the New Web Interface Screen for example.
                        //Note: The && condition (that all AbstractKinds are the same) was removed because of AR0003268871 -
                        //even if the AbstractKinds are the same, it is still preview conversion and we need to migrate the state from the pendingHiddenStatus attribute
                        && conversionUsed.TargetKind != conversionUsed.PerceivedTargetKind)
                    {
                        // The getter is copied to a second local because the lambda below
                        // reassigns the first variable. If the lambda used the first variable, it
                        // would call itself.
                        Func<string, IImportAdditionalData> originalAdditionalDataGetter2 = originalAdditionalDataGetter; //We need to refactor the getter because a variable can't be referenced from within a lambda expression
                        originalAdditionalDataGetter = (tagName) => tagName == "PendingHiddenStatus" ?
                                     null : /*Skip setting the pendingHiddenStatus, it will be undefined afterwards but it will be set to its original value*/
                                     originalAdditionalDataGetter2(tagName);
                    }
                    obj.RefreshState(ServiceStudio.Model.RefreshReason.ImportedObject, (_) => true, originalAdditionalDataGetter);
                }
            }

            // ***** ABOs that implement ITopLevelReferenceElement and/or ITopLevelReferenceElementParent are handled separately (also proper cases for Widgets and Action Signatures):
            List<AbstractObject> comboBoxWidgets = new List<AbstractObject>();
            List<AbstractObject> topLevelReferenceElementParents = new List<AbstractObject>();
            List<AbstractObject> topLevelReferenceElements = new List<AbstractObject>();
            List<AbstractObject> actionSignatures = new List<AbstractObject>(); //There is an issue in MQ where we use signatures to create actions during OnAfterImport. This is a proper fix for the ensuing bug
            List<AbstractObject> expressions = new List<AbstractObject>(); //Expressions might reference ITopLevelReferenceElement, we need them to be called AFTER the ITopLevelReferenceElements are OnAfterImport'd
            List<AbstractObject> recordListToExcelAttrs = new List<AbstractObject>();

            // retrieve them from the collection of loaded objects
            importedObjects.Apply(obj =>
            {
                if (obj is ITopLevelReferenceElementParent)
                {
                    topLevelReferenceElementParents.Add(obj);
                }
                else if (obj is ITopLevelReferenceableElement)
                {
                    topLevelReferenceElements.Add(obj);
                }
                else if (obj is AbstractExpression)
                {
                    expressions.Add(obj);
                }
                else if (obj is AbstractElementActionSignature)
                {
                    actionSignatures.Add(obj);
                }
                else if (obj is RecordListToExcelAttribute)
                {
                    recordListToExcelAttrs.Add(obj);
                }
                else if (obj is ComboBox)
                {
                    comboBoxWidgets.Add(obj);
                }
                else
                {
                    callOnAfterImport(obj);
                }
            });

            comboBoxWidgets.Apply(callOnAfterImport);

            // Elements that others may refer to go before their parents, then signatures, then
            // expressions. Expressions may name these elements, so moving the expressions pass
            // earlier would let them resolve against elements that have not finished their own
            // after-import step.
            topLevelReferenceElements.Apply(callOnAfterImport);
            topLevelReferenceElementParents.Apply(callOnAfterImport);
            actionSignatures.Apply(callOnAfterImport); //These need to go first cause widgets can be dependent on them to 'complete' themselves (inner widgets complement widgets w/ script blocks, like list, barcode, etc) and during their import cycle they use signature names to make sure they're the first in the tree.
            expressions.Apply(callOnAfterImport); // Get processed after ITopLevelReferenceElement's to ensure they are in the correct state when processing the expressions
            recordListToExcelAttrs.Apply(callOnAfterImport);
            // ***** //

            // Do a full cycle of events for each iteration
            int nEvents;
            do
            {
                // Repeats whole passes until a pass reports zero name-change events, because
                // handling one rename can trigger further renames in other by-name references. The
                // loop only ends once no imported, non-zombie object produces an event; a pair of
                // objects that keep renaming each other would never end it.
                nEvents = importedObjects
                    .OfType<IReferedByName>()
                    .Where(obj => !obj.AsAbstractObject.IsZombie)
                    .Select(obj => obj.AsAbstractObject.OwnerESpace.OnReferedByNameNameChange(obj))
                    .Sum();
            } while (nEvents != 0);
        }

        public void RegisterUpgradeHiddenReference(ITopLevelReferenceElement existingRef, AbstractObject originallyReferedObject)
        {
            hiddenReferencesToUpgrade ??= new HashSet<Pair<ITopLevelReferenceElement, AbstractObject>>();
            hiddenReferencesToUpgrade.Add(Pair.Create(existingRef, originallyReferedObject));
        }

        public void UpgradeHiddenReferences()
        {
            // If no hidden reference was registered, there is nothing to upgrade.
            if (hiddenReferencesToUpgrade == null)
            {
                return;
            }

            foreach(var pair in hiddenReferencesToUpgrade)
            {
                // Each registered reference must still be pending as not hidden. Its pending
                // status is cleared before the upgrade runs.
                pair.First.PendingHiddenStatus.HasValue.MustBeTrue();
                pair.First.PendingHiddenStatus!.Value.MustBeEqualTo(false);
                pair.First.PendingHiddenStatus = null;
                pair.First.UpgradeHiddenReference(pair.Second, true);
            }
        }
    }
}
