/*
 * Decides, during import and copy, whether an object from another module is reached through a
 * local copy (a top-level reference element), and whether that copy is reused, created, hidden or
 * unhidden. On export, the SetAdditionalData overloads attach origin or record data to objects,
 * which the import side reads back through additional-data getters. On import,
 * GetTopLevelReferenceOrReferenceElementOnImport and TryCreateReference first look for an existing
 * copy by global compound key and otherwise clone one through CreateTopLevelReferenceElement and
 * InnerCreateTopLevelReferenceElement. A chosen hidden status travels either as
 * PendingHiddenStatus or as additional data, and RefreshStateAfterImport applies it together with
 * the signature hashes. The NeedsSignature and TopLevelReferenceableDependenciesAreValid families
 * fill caches held on the owning ESpace, computing whole-module results on a cache miss.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

using WebBlock = ServiceStudio.Model.Nodes.WebBlock;
using WebBlockInstance = ServiceStudio.Model.WebWidgets.WebBlockInstance;
using NRWebBlock = ServiceStudio.Model.NRNodes.WebBlock;
using NRWebBlockInstance = ServiceStudio.Model.NRWebWidgets.WebBlockInstance;

namespace ServiceStudio.Import {
  /// <summary>
  /// Stateless extension methods: all memoised results are stored in dictionaries on the ESpace
  /// that owns the element, so the same ESpace instance must be passed for lookups and fills to
  /// agree.
  /// </summary>
  static class ImportExtensions {
    /// <summary>
    /// Returns true at once when self is not bound to any source object (null ReferenceKey or
    /// OriginalKey). Otherwise the child must carry origin data that yields a key, next, for the
    /// child's original. The import is allowed only if no direct reference-element child of self
    /// already has that OriginalKey, so the same original is never imported twice under one parent.
    /// </summary>
    public static bool AllowImportOf(this ITopLevelReferenceElementParent self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter) {
      // If self is a ModuleReference or a BundleReference and the child kind corresponds to a signature exported object, then self can allow the import 
      // if it is not dependent from any other object (it's a reference reserved to module (or bundle) creation).
      // Otherwise, we require that self is referencing a dependency that comes along with the child being imported. 

      // If self is a reference, we use its ReferenceKey property, and if it's a top-level reference element, we use its OriginalKey property
      Reference selfAsModuleReference = self as Reference;
      // A Reference is judged by its ReferenceKey; anything else takes the cast in the else
      // branch, which throws InvalidCastException if self is neither a Reference nor an
      // ITopLevelReferenceElement.
      if (selfAsModuleReference != null) {
        if (selfAsModuleReference.ReferenceKey == null) {
          return true;
        }
      }
      else {
        if (((ITopLevelReferenceElement)self).OriginalKey == null) {
          return true;
        }
      }

      // Without origin data the child cannot be tied to self's dependency, so the import is
      // refused.
      ReferenceOriginAdditionalData referenceOriginAdditionalDataOfChildBeingImported = ReferenceOriginAdditionalData.Get(childAdditionalDataGetter);
      if (referenceOriginAdditionalDataOfChildBeingImported == null) {
        return false;
      }

      // Self's compound key serves as the prefix that the child's source key must start with when
      // its source module is known.
      var selfGlobalCompoundKey = GlobalCompoundKey.Create(((IObject)self).AsAbstractObject);

      ObjectKey next;
      // When the source module key is the unknown-ESpace constant, no prefix check is possible,
      // and the child's own object key becomes next.
      if (referenceOriginAdditionalDataOfChildBeingImported.SourceReferenceKey == Constants.UnknownESpaceKey) {
        next = referenceOriginAdditionalDataOfChildBeingImported.SourceObjectGlobalCompoundKey.GetObjectKey();
      }
		  else {
        // StartsWith also yields next, the key compared below against the OriginalKey of self's
        // existing children; a source key outside self's compound key refuses the import.
        if (!referenceOriginAdditionalDataOfChildBeingImported.SourceObjectGlobalCompoundKey.StartsWith(selfGlobalCompoundKey, out next)) {
          return false;
        }
      }

      // Any existing child with the same OriginalKey means the import would add a duplicate, so it
      // is refused.
      return !((ITopLevelReferenceElementParent)self).AsAbstractObject.GetDirectChildrenOfType<ITopLevelReferenceElement>().Any(
        referenceElement => ((ISignatureVisibleReferenceElement)referenceElement).OriginalKey == next);
    }

    /// <summary>
    /// Records origin data whatever forReference is; the parameter is not read here.
    /// </summary>
    public static void SetAdditionalData(this ITopLevelReferenceElement self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      // Meta-data:
      // If this is a ModuleReference or a BundleReference, then the original object can be one of the objects that exist in the parent (metamodel) module or bundle so we must be able to retrieve it 
      // on-demand (we don't want to eagerly create a copy of it because that copy might end up being discarded by the self-merge code).

      additionalDataSetter(new ReferenceOriginAdditionalData(((IObject)self).AsAbstractObject));
    }

    /// <summary>
    /// DebugExtensions asserts this overload is only reached for a non-reference export; the
    /// Reference itself is recorded as the origin.
    /// </summary>
    public static void SetAdditionalData(this Reference self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      DebugExtensions.MustBeFalse(forReference);
      // Meta-data:
      // We have to register the sourceImportReferenceKey in this ReferenceOriginAdditionalData because, so that, the origin of this Reference (the object this Reference refers to) can be found on demand.

      additionalDataSetter(new ReferenceOriginAdditionalData((AbstractObject)self));
    }

    /// <summary>
    /// Origin data is recorded only for an object exported in its own right (not forReference) that
    /// is public, referenceable and needs a signature; failing any check leaves the setter
    /// uncalled, so no origin data exists for that object.
    /// </summary>
    public static void SetAdditionalData(this ITopLevelReferenceableElement self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      if (forReference) {
        return;
      }
      
      if (!self.Public) {
        return;
      }

      // CanBeReferenced requires the object, its dependencies and every referenceable ancestor to
      // be valid.
      if (!self.CanBeReferenced()) {
        return;
      }

      if (!self.NeedsSignature()) {
        return;
      }

      additionalDataSetter(new ReferenceOriginAdditionalData(self.AsAbstractObject));
    }

    /// <summary>
    /// The module itself is recorded as origin; as with a Reference, the debug assertion rules out
    /// a forReference call.
    /// </summary>
    public static void SetAdditionalData(this ESpace self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      DebugExtensions.MustBeFalse(forReference);
      additionalDataSetter(new ReferenceOriginAdditionalData(self));
    }

    /// <summary>
    /// Custom objects always get CustomObjectAdditionalData, for both reference and non-reference
    /// exports.
    /// </summary>
    public static void SetAdditionalData(this ICustomObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      additionalDataSetter(new CustomObjectAdditionalData(self));
    }


    // Set the Hidden value that was associated with the ModuleReference/BundleReference and the signature hashes
    public static void RefreshStateAfterImport(this ITopLevelReferenceElement self, Func<string, IImportAdditionalData> additionalDataGetter) {
      // Meta-data:
      // This PendingHiddenStatus will kept until now in which we actually set the Hidden member of a ModuleReference/BundleReference.

      if (self.PendingHiddenStatus != null) {
        // A pending status set in memory takes precedence; it is applied to Hidden and cleared, so
        // a later call falls through to the additional-data branch instead.
        self.Hidden = self.PendingHiddenStatus.Value;
        self.PendingHiddenStatus = null;
        DebugExtensions.MustBeFalse(self.AsAbstractObject.IsZombie);
      }
      else {
        // Without an in-memory pending status, the status written as
        // PendingHiddenStatusAdditionalData by InnerCreateTopLevelReferenceElement is applied;
        // when neither exists, Hidden stays as it is.
        PendingHiddenStatusAdditionalData additionalData = PendingHiddenStatusAdditionalData.Get(additionalDataGetter);
        if (additionalData != null) {
          self.Hidden = additionalData.Status;
          DebugExtensions.MustBeFalse(self.AsAbstractObject.IsZombie);
        }
      }

      // Only the hidden status is applied when the owner's Oml is flagged
      // NeedsSignatureRegeneration; the hashes are left as they are.
      if (self.AsAbstractObject.OwnerESpace.Oml.NeedsSignatureRegeneration) {
        return;
      }

      // origin is the object this copy was made from, looked up on demand through the recorded
      // origin data; a null origin leaves the hashes untouched.
      var origin = ReferenceOriginAdditionalData.Get(additionalDataGetter).GetSourceObject();
      if (origin != null) {
        var originAsTopLevelReferenceable = origin as ITopLevelReferenceableElement;
        // When the origin is itself a reference element (a copy of a copy), no signature is
        // computed here, and the hashes must already be set.
        if (originAsTopLevelReferenceable == null) {
          DebugExtensions.MustBe<ITopLevelReferenceElement>(origin);
          DebugExtensions.MustNotBeEqualTo(self.FullSignatureHash, Guid.Empty);
          DebugExtensions.MustNotBeEqualTo(self.CompatibilitySignatureHash, Guid.Empty);
          return;
        }

        // While the origin's module is generating its signature, the hashes are not touched.
        ESpace refererOriginOwnerESpace = originAsTopLevelReferenceable.AsAbstractObject.OwnerESpace;
        if (!refererOriginOwnerESpace.GeneratingSignature) {
          // The origin can be a child of the element self mirrors; in that case the parent is
          // taken instead, and its compound key must equal self's.
          if (!GlobalCompoundKey.Create(originAsTopLevelReferenceable.AsAbstractObject).Equals(GlobalCompoundKey.Create(self.AsAbstractObject))) {
            originAsTopLevelReferenceable = originAsTopLevelReferenceable.AsAbstractObject.GetParent() as ITopLevelReferenceableElement;
            DebugExtensions.MustBeSet(originAsTopLevelReferenceable);
            DebugExtensions.MustBeEqualTo(GlobalCompoundKey.Create(originAsTopLevelReferenceable.AsAbstractObject), GlobalCompoundKey.Create(self.AsAbstractObject));
          }

          // First refresh: both hashes are empty, so both are copied from the origin's signature.
          // Later refreshes: the stored hashes are asserted to equal the freshly computed ones
          // rather than overwritten.
          FullElementSignature newSignature = refererOriginOwnerESpace.GetSignature(originAsTopLevelReferenceable);
          if (self.FullSignatureHash == Guid.Empty && self.CompatibilitySignatureHash == Guid.Empty) {
            self.FullSignatureHash = newSignature.FullSignatureHash;
            self.CompatibilitySignatureHash = newSignature.CompatibilitySignatureHash;
          } else {
            DebugExtensions.MustBeEqualTo(self.FullSignatureHash, newSignature.FullSignatureHash);
            DebugExtensions.MustBeEqualTo(self.CompatibilitySignatureHash, newSignature.CompatibilitySignatureHash);
          }
        }
      }
    }

    /// <summary>
    /// Resolves referedObject to something usable from refererOwnerESpace and hands it to setter.
    /// With testOnly true, it runs every check and returns the same answer, but calls no setter and
    /// changes no hidden state. Order: same module; then an existing copy; then the eligibility
    /// checks; then a new copy created as a direct reference.
    /// </summary>
    public static bool TryCreateReference<Type>(ESpace refererOwnerESpace, Action<Type> setter, Type referedObject, bool testOnly) where Type : class, IObject {
      // Objects of the referer's own module are used as they are, with no copy.
      if (refererOwnerESpace == referedObject.AsAbstractObject.OwnerESpace) {
        if (!testOnly) {
          setter(referedObject);
        }
        return true;
      }

      var referedObjectAsReferenceable = referedObject as ITopLevelReferenceableElement;
      var referedObjectAsReferenceElement = referedObject as ITopLevelReferenceElement;
      // Only top-level referenceable elements and reference elements can be reached across
      // modules; anything else fails.
      if (referedObjectAsReferenceable == null && referedObjectAsReferenceElement == null) {
        return false;
      }

      // An existing copy in the referer's module is found by the original's global compound key.
      AbstractObject copiedObject = GlobalCompoundKey.Create(referedObject.AsAbstractObject).TryGetObject(refererOwnerESpace);
      if (copiedObject != null) {
        if (!testOnly) {
          referedObjectAsReferenceElement = copiedObject as ITopLevelReferenceElement;
          if (referedObjectAsReferenceElement != null) {
            // A pending status is checked before Hidden because RefreshStateAfterImport applies
            // the pending value over Hidden; setting it to false makes the copy visible once the
            // import completes. An already hidden copy is upgraded right away instead.
            if (referedObjectAsReferenceElement.PendingHiddenStatus != null) {
              referedObjectAsReferenceElement.PendingHiddenStatus = false;
            } else if (referedObjectAsReferenceElement.Hidden) {
              UpgradeHiddenReference(referedObjectAsReferenceElement, referedObject.AsAbstractObject, false);
            }
          }
          // The double cast through object is needed because Type is a generic parameter; it
          // throws InvalidCastException if the copy is not a Type.
          setter((Type)(object) copiedObject);
        }
        return true;
      }

      // A new copy of a referenceable needs it to be public, valid and to have valid dependencies;
      // a reference element only needs to be visible.
      if (referedObjectAsReferenceable != null) {
        if (!referedObjectAsReferenceable.Public || !referedObjectAsReferenceable.AsAbstractObject.IsValid || !referedObjectAsReferenceable.TopLevelReferenceableDependenciesAreValid()) {
          return false;
        }
      }
      else if (referedObjectAsReferenceElement.Hidden) {
        return false;
      }

      if (!testOnly) {
        // New copies made here are always direct references, so hidden status follows the rules in
        // CreateTopLevelReferenceElement for directReference true.
        AbstractObject newObject = CreateTopLevelReferenceElement(referedObject.AsAbstractObject, refererOwnerESpace, true);
        setter((Type)(object) newObject.AndCheckNotNull());
      }
      return true;
    }

    public static AbstractObject GetTopLevelReferenceOrReferenceElementOnImport(this IReferer referer, AbstractObjectIdentifier originallyReferedObjectIdentifier, IImporter importer) {
      // Links always refer to the internal name. That is why we ignore this additional step of renaming the reference for link referers

      if (referer is AbstractLink) {
        return null;
      }

      // A web block instance placed inside a placeholder widget is treated as a direct reference
      // even when it sits inside a reference element.
      bool isInsideWebBlockInsideScreenPlaceholder = (referer.AsAbstractObject is IWebBlockInstanceWidget) && referer.AsAbstractObject.IsInside<IPlaceholderWidget>();

      // Direct when the referer is a theme reference, lies outside any reference element, or is
      // the placeholder case above; isEntityIdentifier is always passed as false from here.
      bool directReference = referer is IReferenceTheme || !referer.AsAbstractObject.IsOrIsInside<ITopLevelReferenceElement>() || isInsideWebBlockInsideScreenPlaceholder;
      return GetTopLevelReferenceOrReferenceElementOnImport(referer, originallyReferedObjectIdentifier, directReference, importer, false);
    }

    /// <summary>
    /// Dispatches on the runtime type; any other implementation throws InvalidOperationException.
    /// </summary>
    public static bool CanBeReferenced(this ISignatureVisibleReferenceElement referenceableElement) {
      var topLevelReferenceableElement = referenceableElement as ITopLevelReferenceableElement;
      if (topLevelReferenceableElement != null) {
        return topLevelReferenceableElement.CanBeReferenced();
      }
      var anonType = referenceableElement as IAnonymousType;
      if (anonType != null) {
        return anonType.CanBeReferenced();
      }
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Anonymous types are referenceable without conditions.
    /// </summary>
    public static bool CanBeReferenced(this IAnonymousType anonType) {
      return true;
    }

    /// <summary>
    /// Recurses up the parent chain while parents are referenceable, so an element is rejected if
    /// any referenceable ancestor is invalid or has invalid dependencies; the first
    /// non-referenceable parent ends the walk with true.
    /// </summary>
    public static bool CanBeReferenced(this ITopLevelReferenceableElement topLevelReferenceableElement) {
      DebugExtensions.MustBeFalse(topLevelReferenceableElement.AsAbstractObject.IsMetaObject);

      // Not valid objects cannot be reference from a copied object there will be always a self-merge error in this case
      if (!topLevelReferenceableElement.AsAbstractObject.IsValid || !topLevelReferenceableElement.TopLevelReferenceableDependenciesAreValid()) {
        return false;
      }

      ITopLevelReferenceableElement parentAsReferenceable = topLevelReferenceableElement.AsAbstractObject.GetParent() as ITopLevelReferenceableElement;
      return parentAsReferenceable == null || parentAsReferenceable.CanBeReferenced();
    }

    /// <summary>
    /// Finds the nearest referenceable ancestor-or-self, which must be public and referenceable.
    /// Without one, the nearest reference element ancestor-or-self must exist and not be hidden.
    /// Example: a private action inside a public flow gives false; an object inside a visible
    /// reference element gives true.
    /// </summary>
    public static bool CanBeReferencedDirectly(AbstractObject originallyReferedObject) {
      ITopLevelReferenceableElement referedObjectParentAsReferenceable = originallyReferedObject.FindParentOrSelf<ITopLevelReferenceableElement>();
      if (referedObjectParentAsReferenceable != null) {
        if (!referedObjectParentAsReferenceable.Public || !referedObjectParentAsReferenceable.CanBeReferenced()) {
          return false;
        }
      }
      else if (originallyReferedObject.FindParentOrSelf<ITopLevelReferenceElement>().AndCheckNotNull().Hidden) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns the copy in the referer's module that stands for the object originally referred to,
    /// creating it when the rules allow, or null. A null result leaves the reference unresolved. It
    /// also adjusts the hidden state of an existing copy for direct references.
    /// </summary>
    public static AbstractObject GetTopLevelReferenceOrReferenceElementOnImport(this IReferer referer, AbstractObjectIdentifier originallyReferedObjectIdentifier, bool directReference, IImporter importer, bool isEntityIdentifier) {
      AbstractObject originallyReferedObject = originallyReferedObjectIdentifier.TryGetAbstractObject();
      // An identifier that no longer resolves yields null.
      if (originallyReferedObject == null) {
        return null;
      }

      var globalCompoundKey = GlobalCompoundKey.Create(originallyReferedObject);

      ESpace refererOwnerESpace = referer.AsAbstractObject.OwnerESpace;
      AbstractObject reference = globalCompoundKey.TryGetObject(refererOwnerESpace);
      if (reference != null) {
        // Indirect references reuse an existing copy as it is, even a hidden one; only direct
        // references can change or reject a copy because of its hidden state.
        if (directReference) {
          var referenceAsModuleReference = reference as ITopLevelReferenceElement;
          if (referenceAsModuleReference != null) {
            if (referenceAsModuleReference.PendingHiddenStatus != null) {
              // A pending status is recomputed from the current source: hidden exactly when the
              // original cannot be referenced directly.
              referenceAsModuleReference.PendingHiddenStatus = !CanBeReferencedDirectly(originallyReferedObject);
            }
            else if (referenceAsModuleReference.Hidden) {
              // A hidden copy whose original is still not directly referenceable cannot serve a
              // direct reference.
              if (!CanBeReferencedDirectly(originallyReferedObject)) {
                return null;
              }
              else if (importer != null) {
                // With an importer, unhiding is deferred: the pending status is set to false and
                // the upgrade is registered with the importer. Without one, the copy is upgraded
                // at once.
                referenceAsModuleReference.PendingHiddenStatus = false;
                importer.RegisterUpgradeHiddenReference(referenceAsModuleReference, originallyReferedObject);
              }
              else {
                UpgradeHiddenReference(referenceAsModuleReference, originallyReferedObject, true);
              }
            }
          }
        }

        return reference;
      }

      // An original that is not directly referenceable can only be copied if it supports hidden
      // copies (HiddenWhenIndirectlyReferenced) on its nearest referenceable or reference-element
      // ancestor-or-self; otherwise null.
      bool thisIsAnIndirectReference = !CanBeReferencedDirectly(originallyReferedObject);
      if (thisIsAnIndirectReference) {
        ITopLevelReferenceableElement referedObjectParentAsReferenceable = originallyReferedObject.FindParentOrSelf<ITopLevelReferenceableElement>();
        if (referedObjectParentAsReferenceable != null) {
          if (!referedObjectParentAsReferenceable.HiddenWhenIndirectlyReferenced) {
            return null;
          }
        }
        else if (!originallyReferedObject.FindParentOrSelf<ITopLevelReferenceElement>().AndCheckNotNull().HiddenWhenIndirectlyReferenced) {
          return null;
        }
      }

      bool canCreateReference;
      // Referers inside a reference element may always create copies; elsewhere only the
      // entity-identifier case below may.
      if (referer.AsAbstractObject.IsOrIsInside<IReferenceElement>()) {
        canCreateReference = true;
      } else {

        /* Workaround to create a reference over an entity or a list that is referenced by an entity Identifier 
         * The workaround is not used when pasting
         */
        if ((referer is ListType || referer is AnonymousStructureAttribute) && isEntityIdentifier) {
          // importer is dereferenced here, so callers reaching this case with isEntityIdentifier
          // true must pass a non-null importer.
          canCreateReference = !importer.IsPasteImporter;
        }
        else {
          canCreateReference = false;
        }
      }

      if (!canCreateReference) {
        // Without permission to create, the only case that goes on is an indirect original
        // requested as a direct reference. Example: a private action from module B referenced
        // directly from module A reaches the create call, while the same request from B itself
        // returns null.
        if (!thisIsAnIndirectReference || !directReference) {
          return null;
        }

        // We only allow an indirect reference to be automatically upgraded into a direct reference if the creation is not done by the same module
        if (originallyReferedObject.OwnerESpace.Key == refererOwnerESpace.Key) {
          return null;
        }
      }

      // Copies are created as hidden or visible according to directReference; see
      // CreateTopLevelReferenceElement.
      return CreateTopLevelReferenceElement(originallyReferedObject, refererOwnerESpace, directReference);
    }

    /// <summary>
    /// Chooses the hidden status for a new copy, then clones. A null status means the copy is not
    /// hidden-tracked and gets no pending data. Only originals flagged
    /// HiddenWhenIndirectlyReferenced ever get a non-null status. There are three modes: collecting
    /// reference elements, the hidden-references feature flag, or neither.
    /// </summary>
    private static AbstractObject CreateTopLevelReferenceElement(AbstractObject originallyReferedObject, ESpace refererOwnerESpace, bool directReference) {
      bool? hiddenStatus = null;
      var originallyReferedObjectAsReferenceable = originallyReferedObject as ITopLevelReferenceableElement;
      // While collecting reference elements, a referenceable's copy is hidden exactly when the
      // original is private; reference-element originals stay untracked.
      if (refererOwnerESpace.CollectingReferenceElements) {
        if (originallyReferedObjectAsReferenceable != null && originallyReferedObjectAsReferenceable.HiddenWhenIndirectlyReferenced) {
          hiddenStatus = !originallyReferedObjectAsReferenceable.Public;
        }
      }
      else if (FeaturesProvider.Values.Model_CreateTopLevelReferenceElement_CreatesHiddenReferences) {
        if (originallyReferedObjectAsReferenceable != null) {
          if (originallyReferedObjectAsReferenceable.HiddenWhenIndirectlyReferenced) {
            if (directReference) {
              hiddenStatus = !originallyReferedObjectAsReferenceable.Public;
            }
            else {
              hiddenStatus = true;
            }
          } else {
            // Otherwise, there is no reason to create an hidden reference
          }
        }
        else {
          // Anything that is not a referenceable must be a reference element; the cast throws
          // InvalidCastException otherwise.
          var originallyReferedObjectAsReferenceElement = (ITopLevelReferenceElement) originallyReferedObject;
          if (originallyReferedObjectAsReferenceElement.HiddenWhenIndirectlyReferenced) {
            hiddenStatus = originallyReferedObjectAsReferenceElement.Hidden;
          }
        }
      }
      else { // disable hidden reference mechanism
        // Without the feature, hidden just mirrors indirectness, whether the original is public or
        // not.
        if (originallyReferedObjectAsReferenceable != null) {
          if (originallyReferedObjectAsReferenceable.HiddenWhenIndirectlyReferenced) {
            hiddenStatus = !directReference;
          }
        }
        else {
          var originallyReferedObjectAsReferenceElement = (ITopLevelReferenceElement) originallyReferedObject;
          if (originallyReferedObjectAsReferenceElement.HiddenWhenIndirectlyReferenced) {
            if (directReference) {
              // A direct copy of a reference element is expected to come from a visible one.
              DebugExtensions.MustBeFalse(originallyReferedObjectAsReferenceElement.Hidden);
            }
            hiddenStatus = !directReference;
          }
        }
      }

      return InnerCreateTopLevelReferenceElement(originallyReferedObject, refererOwnerESpace, hiddenStatus);
    }

    /// <summary>
    /// Clones originallyReferedObject into targetESpace, under the deepest compatible parent
    /// already present there, or into the module's references-only import target. It then returns
    /// the object in the target whose compound key matches the original, or null if no copy could
    /// be made.
    /// </summary>
    private static AbstractObject InnerCreateTopLevelReferenceElement(AbstractObject originallyReferedObject, ESpace targetESpace, bool? hiddenStatus) {
      GlobalCompoundKey referedObjectCompoundKey = GlobalCompoundKey.Create(originallyReferedObject);
      AbstractObject copiedReferedObjectParent = referedObjectCompoundKey.GetDeepestCompatibleParent(originallyReferedObject.OwnerESpace, targetESpace);
      IImportTarget importTarget = (copiedReferedObjectParent != null)
                                     ? copiedReferedObjectParent
                                     : targetESpace.GetImportTargetRestrictedToReferences();
      // A reference-element original can only go under a parent able to hold reference elements;
      // any other existing parent makes creation fail with null.
      if (copiedReferedObjectParent != null && !(copiedReferedObjectParent is ITopLevelReferenceElementParent) &&
          (originallyReferedObject is ITopLevelReferenceElement)) {
        return null;
      }
      // Pairs of object key and additional data, passed to TryCloneObject so the data is
      // associated with those objects during the clone.
      var additionalDataToClear = new List<Pair<ObjectKey, IImportAdditionalData>>();
      if (hiddenStatus != null) {
        var originallyReferedObjectAsTopLevelReferenceable = originallyReferedObject as ITopLevelReferenceableElement;
        DebugExtensions.MustBeTrue((originallyReferedObjectAsTopLevelReferenceable != null) ? originallyReferedObjectAsTopLevelReferenceable.HiddenWhenIndirectlyReferenced : ((ITopLevelReferenceElement)originallyReferedObject).HiddenWhenIndirectlyReferenced);
        // The chosen status is attached to the original and, for a parent of referenceables, to
        // each direct child that supports hidden copies, all with the same value.
        additionalDataToClear.Add(Pair.Create(originallyReferedObject.Key, (IImportAdditionalData) new PendingHiddenStatusAdditionalData((bool) hiddenStatus)));
        if (originallyReferedObject is ITopLevelReferenceableElementParent) {
          additionalDataToClear.AddRange(originallyReferedObject.GetDirectChildrenOfType<ITopLevelReferenceableElement>().Where(elem => elem.HiddenWhenIndirectlyReferenced).Select(elem => Pair.Create(elem.AsAbstractObject.Key, (IImportAdditionalData) new PendingHiddenStatusAdditionalData((bool) hiddenStatus)) ));
        }
        // For a hidden copy, origin data is added for a private original (and a private parent
        // that needs a signature) so RefreshStateAfterImport can later compute hashes from the
        // source; the asserts restate the conditions the export-side overload would have required.
        if ((bool) hiddenStatus) {
          if (originallyReferedObject is ITopLevelReferenceableElement originallyReferedObjectAsTopLevelReferenceableElement && originallyReferedObjectAsTopLevelReferenceableElement.Public == false) {
            DebugExtensions.MustBeTrue(originallyReferedObjectAsTopLevelReferenceableElement.NeedsSignature());
            DebugExtensions.MustBeTrue(originallyReferedObjectAsTopLevelReferenceableElement.CanBeReferenced());
            additionalDataToClear.Add(Pair.Create(originallyReferedObject.Key, (IImportAdditionalData) new ReferenceOriginAdditionalData(originallyReferedObject)));

          }

          if (originallyReferedObject.GetParent() is ITopLevelReferenceableElement originallyReferedObjectParentAsTopLevelReferenceableElement && originallyReferedObjectParentAsTopLevelReferenceableElement.Public == false && originallyReferedObjectParentAsTopLevelReferenceableElement.NeedsSignature()) {
            DebugExtensions.MustBeTrue(originallyReferedObjectParentAsTopLevelReferenceableElement.CanBeReferenced());
            additionalDataToClear.Add(Pair.Create(originallyReferedObjectParentAsTopLevelReferenceableElement.AsAbstractObject.Key, (IImportAdditionalData) new ReferenceOriginAdditionalData(originallyReferedObjectParentAsTopLevelReferenceableElement.AsAbstractObject)));
          }
        }
      }

      // A failed clone yields null, and no pending status is set.
      AbstractObject copiedReferedObject = ServiceStudio.Clone.ObjectCloner.TryCloneObject(originallyReferedObject, importTarget, null, additionalDataToClear, null);
      if (copiedReferedObject == null) {
        return null;
      }

      // The lookup by compound key can resolve to the clone itself or to an object inside it, as
      // the later assertion allows.
      AbstractObject inExistingOrCopiedObjectTree = referedObjectCompoundKey.GetObject(targetESpace);
      // Only during a running clone is the in-memory pending status also set, and a status already
      // pending on the copy is kept rather than overwritten.
      if (hiddenStatus != null && ServiceStudio.Clone.ObjectCloner.InsideClone(targetESpace)) {
        // A non-null status implies the original supports hidden copies, so the copy must be a
        // reference element; the cast throws otherwise.
        var inExistingOrCopiedObjectTreeAsReferenceElement = (ITopLevelReferenceElement)inExistingOrCopiedObjectTree;
        if (inExistingOrCopiedObjectTreeAsReferenceElement.PendingHiddenStatus == null) {
          inExistingOrCopiedObjectTreeAsReferenceElement.PendingHiddenStatus = (bool) hiddenStatus;
        }
      }

      DebugExtensions.MustBeSet(inExistingOrCopiedObjectTree);
      DebugExtensions.MustBeTrue(inExistingOrCopiedObjectTree == copiedReferedObject || inExistingOrCopiedObjectTree.IsChildOf(copiedReferedObject));
      return inExistingOrCopiedObjectTree;
    }

    /// <summary>
    /// Creates a copy with an explicitly given hidden status, bypassing the mode rules in the
    /// private overload; a failed creation returns null.
    /// </summary>
    public static ITopLevelReferenceElement CreateTopLevelReferenceElement(this ITopLevelReferenceableElement topLevelReferenceableElement, ESpace targetESpace, bool? hiddenStatus) {
      AbstractObject createReferenceElement = InnerCreateTopLevelReferenceElement(topLevelReferenceableElement.AsAbstractObject, targetESpace, hiddenStatus);
      return (ITopLevelReferenceElement) createReferenceElement;
    }

    /// <summary>
    /// Dispatches on the runtime type; any other implementation throws InvalidOperationException.
    /// </summary>
    public static bool NeedsSignature(this ISignatureVisibleReferenceElement referenceableElement) {
      if (referenceableElement is ITopLevelReferenceableElement topLevelReferenceableElement) {
        return topLevelReferenceableElement.NeedsSignature();
      }
      if (referenceableElement is IAnonymousType anonType) {
        return NeedsSignature(anonType);
      }
      throw new InvalidOperationException();
    }

    /// <summary>
    /// Anonymous types always need a signature.
    /// </summary>
    public static bool NeedsSignature(IAnonymousType type) {
      return true;
    }

    /// <summary>
    /// Order of checks: public, meta object, screen flow, lightweight-expression resources, web
    /// blocks, entities, then false. Cached results are per owning ESpace, and a miss in the
    /// web-block and entity cases computes the answer for every such element of the module at once.
    /// </summary>
    public static bool NeedsSignature(this ITopLevelReferenceableElement referenceableElement) {
      // If this referenceable is public, then its signature is needed to keep the hash on the modules that reference THIS module public signature.
      if (referenceableElement.Public) {
        return true;
      }

      // Meta objects never change their signature, and they aren't in our reference tracking cache at all.
      if (referenceableElement.AsAbstractObject.IsMetaObject) {
        return false;
      }

      // if it is a screen flow we should check it's direct children, so the signature doesn't change when one of the flows, that are public and not referenced, is erased
      if (referenceableElement is AbstractScreenFlow loopScreenFlow) {
        // A screen flow needs a signature only through its children, so it gives false when no
        // child needs one.
        return loopScreenFlow.GetDirectChildrenOfType<ITopLevelReferenceableElement>().Any(refElem => refElem.NeedsSignature());
      }

      ESpace referenceableElementOwnerESpace = referenceableElement.AsAbstractObject.OwnerESpace;

      // Objects referred in lightweight expressions
      if (referenceableElement is IObjectReferredInLightweightExpressions objectToCheck) {
        // Lightweight-expression results are memoised per element in the owner's
        // resourcesThatNeedSignatureCache.
        if (referenceableElementOwnerESpace.resourcesThatNeedSignatureCache.TryGetValue(objectToCheck, out var objectToCheckNeedsSignature)) {
          return objectToCheckNeedsSignature;
        }

        // The second step is to check if one of the references of the objectToCheck is an image that is being used in a WebBlock that needs signature
        if (objectToCheck is Image image) {
          // Referers that are intermediate objects are replaced by their parent; the owners of the
          // resulting widgets count when they are web blocks that need a signature.
          objectToCheckNeedsSignature = image.Referers.Select(r => r is IIntermediateObject ? r.GetParent() : r).OfType<IWidget>().Select(imageWidget => imageWidget.Owner).OfType<IWebBlock>().OfType<ITopLevelReferenceableElement>().Any(webBlock => webBlock.NeedsSignature());
        }

        // The third and final step is to look for themes/stylesheets that are using this object in their usedObjects
        if (!objectToCheckNeedsSignature && !objectToCheck.AsAbstractObject.ReferersOfType<ITheme>().Any(theme => theme.NeedsSignature()) && !referenceableElementOwnerESpace.AllThemes.Where(theme => theme.NeedsSignature()).Select(theme => theme.StyleSheet).Any(styleSheet => styleSheet.GetUsedObjects().Contains(objectToCheck))) {
          objectToCheckNeedsSignature = referenceableElementOwnerESpace.GetAllChildrenOfType<IWebBlock>().Where(webBlock => (webBlock is ITopLevelReferenceableElement tlre) && tlre.NeedsSignature()).Select(webBlock => webBlock.StyleSheet).Any(styleSheet => styleSheet.GetUsedObjects().Contains(objectToCheck));
        }
        else {
          objectToCheckNeedsSignature = true;
        }

        // Cache the result because Lightweight expressions are computationally expensive to calculate
        referenceableElementOwnerESpace.resourcesThatNeedSignatureCache.Add(objectToCheck, objectToCheckNeedsSignature);

        return objectToCheckNeedsSignature;
      }

      // WebBlocks
      if (WebBlockNeedsSignature(referenceableElement, referenceableElementOwnerESpace)) {
        return true;
      }

      // Entities
      if (referenceableElement is AbstractReferenceableEntity entity) {
        // On a miss, entitiesThatNeedSignatureCache is filled for every entity of the module, so
        // the indexer below finds this entity.
        if (referenceableElementOwnerESpace.entitiesThatNeedSignatureCache.TryGetValue(entity, out var entityNeedsSignature)) {
          return entityNeedsSignature;
        }
        CalculateEntitiesThatNeedSignature(entity.OwnerESpace);
        return referenceableElementOwnerESpace.entitiesThatNeedSignatureCache[entity];
      }

      // Default case
      return false;
    }

    /// <summary>
    /// Tries the classic WebBlock types first and the NR types only if that gives false; a
    /// non-block element yields false from both.
    /// </summary>
    private static bool WebBlockNeedsSignature(ITopLevelReferenceableElement referenceableElement, ESpace eSpace) {
      // WebBlocks
      // Using the public WebBlock property, every time it changes, the needsSignature on the WebBlock must be recalculated.

      bool webBlockNeedsSignature = InnerWebBlockNeedsSignature<WebBlock, WebBlockInstance>(referenceableElement, eSpace, wb => wb.Public);

      if (!webBlockNeedsSignature) {
        webBlockNeedsSignature = InnerWebBlockNeedsSignature<NRWebBlock, NRWebBlockInstance>(referenceableElement, eSpace, wb => wb.Public);
      }

      return webBlockNeedsSignature;
    }

    /// <summary>
    /// Returns false for elements not of WebBlockType. On a cache miss, all blocks of that type in
    /// the module are classified before the lookup.
    /// </summary>
    static bool InnerWebBlockNeedsSignature<WebBlockType, WebBlockInstanceType>(ITopLevelReferenceableElement referenceableElement, ESpace eSpace, Func<WebBlockType, bool> isPublic) where WebBlockType : class, IWebBlock where WebBlockInstanceType : class, IWebBlockInstanceWidget {

      if (referenceableElement is WebBlockType blockType) {
        if (eSpace.webBlocksThatNeedSignatureCache.TryGetValue(blockType, out var webBlockNeedsSignature)) {
          return webBlockNeedsSignature;
        }
        CalculateWebBlocksThatNeedSignature<WebBlockType, WebBlockInstanceType>(blockType.OwnerESpace, isPublic);
        return eSpace.webBlocksThatNeedSignatureCache[blockType];
      }
      return false;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the theme is not a top-level referenceable.
    /// </summary>
    public static bool NeedsSignature(this ITheme theme) {
      return ((ITopLevelReferenceableElement)theme).Public;
    }

      /// <summary>
      /// Fixed point over the module's blocks of one type. Seed: public blocks. A private block
      /// joins when a block that already needs a signature contains an instance of it, or a
      /// signature-needing theme refers to it. Passes repeat until one adds nothing. Example:
      /// public A contains B, and B contains C; if C comes before B in the enumeration, C joins
      /// only on a later pass, after B. Every block then gets a cache entry.
      /// </summary>
      private static void CalculateWebBlocksThatNeedSignature<WebBlockType, WebBlockInstanceType>(ESpace ownerEspace, Func<WebBlockType, bool> isPublic) where WebBlockType : class, IWebBlock  where WebBlockInstanceType : class, IWebBlockInstanceWidget  {

      var webBlocksThatNeedSignature = new HashSet<WebBlockType>();
      bool anyWebBlockEnabled;
      do {
        anyWebBlockEnabled = false;
        foreach (WebBlockType webBlock in ownerEspace.GetAllChildrenOfType<WebBlockType>()) {
          if (webBlocksThatNeedSignature.Contains(webBlock)) {
            continue;
          }

          if (isPublic(webBlock)) {
            webBlocksThatNeedSignature.Add(webBlock);
            anyWebBlockEnabled = true;
            continue;
          }

          // The following code enables webBlock if any of it's referers (web blocks where it's used) is enabled, or if a theme that needs signature refers to it
          // We use a fixed point algorithm: we loop until we don't manage to enable any more web block in a loop pass
          bool enableThis = webBlock.AsAbstractObject.ReferersOfType<WebBlockInstanceType>().Select(webBlockInstanceWidget => webBlockInstanceWidget.Owner).OfType<WebBlockType>().Any(refererWebBlock => webBlocksThatNeedSignature.Contains(refererWebBlock))
            || webBlock.AsAbstractObject.ReferersOfType<ITheme>().OfType<ITopLevelReferenceableElement>().Any(theme => theme.NeedsSignature());
          if (enableThis) {
            webBlocksThatNeedSignature.Add(webBlock);
            anyWebBlockEnabled = true;
          }
        }
      } while (anyWebBlockEnabled);

      foreach (WebBlockType webBlock in ownerEspace.GetAllChildrenOfType<WebBlockType>()) {
        // Every block of the type gets an entry, true or false.
        ownerEspace.webBlocksThatNeedSignatureCache.Add(webBlock, webBlocksThatNeedSignature.Contains(webBlock));
      }
    }

    /// <summary>
    /// Builds the entity set for the whole module: public entities, then entities reachable through
    /// their types. Then it adds entities reached from the parameter and attribute types of every
    /// other element that needs a signature, and from signature-relevant expressions in widgets.
    /// The visitedTypes set is shared by all walks, so each type is expanded only once per
    /// calculation.
    /// </summary>
    private static void CalculateEntitiesThatNeedSignature(ESpace ownerEspace) {
      var entitiesThatNeedSignature = new HashSet<AbstractReferenceableEntity>();
      var visitedTypes = new HashSet<AbstractType>();
      var publicEntities = ownerEspace.GetAllChildrenOfType<AbstractReferenceableEntity>().Where(e => e.Public);
      entitiesThatNeedSignature.AddRange(publicEntities); // Public entities are always needed for the signature
      publicEntities.Apply(e => AddRequiredEntitiesInSignature(e, entitiesThatNeedSignature, visitedTypes)); // Entities that are needed by other entities also need the signature

      // Entities that aren't public in a module with a signature
      foreach (ITopLevelReferenceableElement referable in ownerEspace.GetAllChildrenOfType<ITopLevelReferenceableElement>()) {
        // Entities are skipped here because public ones are already covered and private ones are
        // only reachable through types.
        if (!(referable is AbstractReferenceableEntity) && referable.NeedsSignature()) { // No need to double compute the needed entities in the signature
          GetAllParameterAndAttributeTypes(referable).Where(type => type != null).Apply(type => AddRequiredEntitiesInSignature(type, entitiesThatNeedSignature, visitedTypes));
          if (referable is IWidgetOwner widgetOwner) {
            // Dealing with the web initializes and web destroys
            foreach (AbstractWidget referableWebWidgets in ((ITopLevelWidgetParent)widgetOwner).GetChildWidgets()) {
              // Every expression under the element's widgets is checked; only those with a
              // resolved type that IncludeInSignature accepts contribute.
              referableWebWidgets.DoForSelfAndAllChildren(obj => {
                if (obj is AbstractExpression expr) {
                  if (expr.Type?.Type != null && IncludeInSignature(expr)) {
                    AddRequiredEntitiesInSignature(expr.Type.Type, entitiesThatNeedSignature, visitedTypes);
                  }
                }
              });
            }
          }
        }
      }
      
      // Looping entities here will catch all the entities that were not inside the public or the signature referable elements (marking them with NeedsSignature = false)
      foreach (AbstractReferenceableEntity entity in ownerEspace.GetAllChildrenOfType<AbstractReferenceableEntity>()) {
        // Every entity of the module gets an entry, so NeedsSignature can index the cache after
        // this call.
        ownerEspace.entitiesThatNeedSignatureCache.Add(entity, entitiesThatNeedSignature.Contains(entity));
      }
    }

    /// <summary>
    /// Expressions in a custom property of a widget count when that property affects the preview;
    /// any other expression counts unless its property metadata excludes it from the signature.
    /// </summary>
    static bool IncludeInSignature(AbstractExpression expr) {
      CustomProperty customProperty = expr.GetParent() as CustomProperty;
      if (customProperty != null && customProperty.Parent is AbstractWidget) {
        return customProperty.Property.AffectsPreview;
      }
      return !expr.AssociatedProperty.PropertyMetadata.ExcludeFromSignature;
    }

    /// <summary>
    /// Types of direct children that have a type and are user-visible referenceables, plus types of
    /// every typed direct child of each custom event, with no visibility filter on the latter.
    /// Entries can be null, which callers filter or treat as invalid.
    /// </summary>
    private static IEnumerable<AbstractType> GetAllParameterAndAttributeTypes(ITopLevelReferenceableElement topLevelReferenceableElement) {
      return
        topLevelReferenceableElement.AsAbstractObject.GetDirectChildrenOfType<IObjectWithTypeProperty>().Where(objWithTypeProp => objWithTypeProp is IUserVisibleReferenceableElement).Select(objWithTypeProp => objWithTypeProp.Type)
          .Concat(topLevelReferenceableElement.AsAbstractObject.GetDirectChildrenOfType<ICustomEvent>().SelectMany(
            customEvent => customEvent.AsAbstractObject.GetDirectChildrenOfType<IObjectWithTypeProperty>(), (customEvent, objWithTypeProp) => objWithTypeProp.Type));
    }

    /// <summary>
    /// Type walk that adds every entity a type depends on. The visited set both ends cycles and
    /// limits each type to one expansion. An entity identifier adds its entity, then walks the
    /// entity; lists and records add the entity whose singleton structure they are, then walk the
    /// element type or each attribute type. Example: a List of Order Identifier adds Order, then
    /// walks Order's attributes.
    /// </summary>
    private static void AddRequiredEntitiesInSignature(this AbstractType type, HashSet<AbstractReferenceableEntity> requiredEntities, HashSet<AbstractType> visitedTypes) {
      if (!visitedTypes.Add(type)) {
        return;
      }
      var entityIdentifierType = type as EntityIdentifierType;
      if (entityIdentifierType != null) {
        var entity = entityIdentifierType.Parent as AbstractReferenceableEntity;
        if (entity != null) {
          requiredEntities.Add(entity);
          AddRequiredEntitiesInSignature(entity, requiredEntities, visitedTypes);
        }
        return;
      }
      var listType = type as ListType;
      if (listType != null) {
        if (listType.ElementType != null) {
          // If the Element Type is an anonymous structure, and this anonymous structure is the singleton record of an entity/structure
          // then we need to make sure that the entity/structure is part of the signature
          // This happens for example when the list type uses one of the record attributes in the structure
          var anonymousStructure = listType.ElementType as AnonymousStructure;
          if (anonymousStructure != null) {
            if (anonymousStructure.RecordForWhichThisIsTheSingletonAnonymousStructure is AbstractReferenceableEntity entity) {
              requiredEntities.Add(entity);
              AddRequiredEntitiesInSignature(entity, requiredEntities, visitedTypes);
            }
          }
          AddRequiredEntitiesInSignature(listType.ElementType, requiredEntities, visitedTypes);
        }
        return;
      }
      var recordType = type as AbstractRecord;
      if (recordType != null) {
        // the structure of the same type as the record needs to be present as well 
        if (recordType is AnonymousStructure anonymousStructure) {
          if (anonymousStructure.RecordForWhichThisIsTheSingletonAnonymousStructure is AbstractReferenceableEntity entity) {
            requiredEntities.Add(entity);
            AddRequiredEntitiesInSignature(entity, requiredEntities, visitedTypes);
          }
        }
        recordType.GetAttributes().Apply(a => AddRequiredEntitiesInSignature(a.AttributeType, requiredEntities, visitedTypes));
        return;
      }
    }

    /// <summary>
    /// Public entry with the ESpace cache. Screen flows are valid when every child is. Otherwise a
    /// depth-first walk runs on a local copy of the cache, so partial results reach the shared
    /// cache only in the merge below.
    /// </summary>
    public static bool TopLevelReferenceableDependenciesAreValid(this ITopLevelReferenceableElement referenceableElement) {
      if (referenceableElement is AbstractScreenFlow loopScreenFlow) {
        return loopScreenFlow.GetDirectChildrenOfType<ITopLevelReferenceableElement>().All(refElem => refElem.TopLevelReferenceableDependenciesAreValid());
      }
      ESpace ownerESpace = referenceableElement.AsAbstractObject.OwnerESpace;
      HashSet<ITopLevelReferenceableElement> depthFirstStack = new HashSet<ITopLevelReferenceableElement>();
      var depthFirstCache = new Dictionary<ITopLevelReferenceableElement, bool>(ownerESpace.topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache);
      if (ownerESpace.topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache.TryGetValue(referenceableElement, out var finalResult)) {
        return finalResult;
      }
      finalResult = referenceableElement.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache);

      // Compare the content of the local cache with the Espace Level one to enrich it and find any errors
      IEnumerable<KeyValuePair<ITopLevelReferenceableElement, bool>> depthFirstCacheSubset;
      // Inside the walk, an element met again while still on the stack counts as valid. Any false
      // result is combined with All or && up to the root, so a true root means no such assumption
      // failed and every local true is sound. After a false root, only the false entries are safe
      // to keep.
      if (finalResult) {
        // It is cheaper to traverse all the elements if the final result is valid
        depthFirstCacheSubset = depthFirstCache;
      }
      else {
        depthFirstCacheSubset = depthFirstCache.Where(c => c.Value == false);
      }
      foreach (KeyValuePair<ITopLevelReferenceableElement, bool> tlre in depthFirstCacheSubset) {
        if (ownerESpace.topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache.TryGetValue(tlre.Key, out var tlreCachedValue) == false) {
          ownerESpace.topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache.Add(tlre.Key, tlre.Value);
        }
        else {
          // A result already in the shared cache must agree with the newly computed one.
          DebugExtensions.MustBeEqualTo(tlreCachedValue, tlre.Value);
        }
      }
      return finalResult;
    }

    /// <summary>
    /// Each check runs only if the previous ones passed: used non-reference blocks, images,
    /// stylesheet objects, then the parent. Reference blocks of both runtimes are skipped. The
    /// parent is cast to a top-level referenceable and throws InvalidCastException if it is not
    /// one.
    /// </summary>
    static bool WebBlockTopLevelReferenceableDependenciesAreValid(this IWebBlock genericWebBlock, HashSet<ITopLevelReferenceableElement> depthFirstStack, Dictionary<ITopLevelReferenceableElement, bool> depthFirstCache, bool initialDependenciesAreValid) {
      AbstractObject genericWebBlockAsAbsObj = genericWebBlock.AsAbstractObject;
      bool webBlockTLREValid = initialDependenciesAreValid;
      if (webBlockTLREValid) {
        webBlockTLREValid = genericWebBlockAsAbsObj.GetAllChildrenOfType<IWebBlockInstanceWidget>().Select(webBlockInstanceWidget => webBlockInstanceWidget.SourceWebBlock).OfType<IWebBlock>().Where(wb => ((wb is ReferenceWebBlock) == false) && ((wb is ServiceStudio.Model.NewRuntime.ReferenceWebBlock) == false)).All(otherBlock => otherBlock.AsAbstractObject.IsValid && ((ITopLevelReferenceableElement)otherBlock).TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
      }
      if (webBlockTLREValid) {
        webBlockTLREValid = genericWebBlock.GetAllImages().All(image => image.IsValid && image.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
      }
      if (webBlockTLREValid) {
        webBlockTLREValid = genericWebBlock.StyleSheet.GetUsedObjects().OfType<ITopLevelReferenceableElement>().All(obj => obj.AsAbstractObject.IsValid && obj.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
      }
      if (webBlockTLREValid) {
        webBlockTLREValid = genericWebBlockAsAbsObj.GetParent().IsValid && ((ITopLevelReferenceableElement)genericWebBlockAsAbsObj.GetParent()).TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache);
      }
      return webBlockTLREValid;
    }

    /// <summary>
    /// A cached answer is returned first. An element already on the stack returns true, which
    /// breaks cycles; the outer merge only keeps true results once the whole walk succeeds.
    /// </summary>
    private static bool TopLevelReferenceableDependenciesAreValid(this ITopLevelReferenceableElement topLevelReferenceableElement, HashSet<ITopLevelReferenceableElement> depthFirstStack, Dictionary<ITopLevelReferenceableElement, bool> depthFirstCache) {
      if (depthFirstCache.TryGetValue(topLevelReferenceableElement, out var validityAlreadyAttested)) {
        return validityAlreadyAttested;
      }

      if (depthFirstStack.Add(topLevelReferenceableElement) == false) {
        return true;
      }

      bool result;
      try {
        // Every parameter and attribute type must be valid; a null type counts as invalid.
        result = GetAllParameterAndAttributeTypes(topLevelReferenceableElement).All(type => type.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
        if (topLevelReferenceableElement is IWebBlock genericWebBlock) {
          result = genericWebBlock.WebBlockTopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache, result);
        }
        if (result) {
          if (topLevelReferenceableElement is ITheme theme) {
            result = theme.StyleSheet.GetUsedObjects().OfType<ITopLevelReferenceableElement>().All(obj => obj.AsAbstractObject.IsValid);
          }
        }
        if (result) {
          if (topLevelReferenceableElement is IReferer referer) {
            result = referer.ReferedObjects.OfType<ITopLevelReferenceableElement>().All(referedObject => referedObject.AsAbstractObject.IsValid && referedObject.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
          }
        }
        if (result) {
          if (topLevelReferenceableElement is AbstractScreenFlow loopScreenFlow) {
            result = loopScreenFlow.GetDirectChildrenOfType<ITopLevelReferenceableElement>().All(refElem => refElem.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
          }
        }
      } finally {
        // The element leaves the stack even when a check throws, so a failed walk does not leave
        // it marked as in progress.
        depthFirstStack.Remove(topLevelReferenceableElement);
      }

      // Only completed results enter the local cache; the cycle short-cut above never adds one.
      depthFirstCache.Add(topLevelReferenceableElement, result);
      return result;
    }

    /// <summary>
    /// A null type is invalid. System types and types from system structures are valid. Named
    /// records in use must be valid and have valid dependencies. An entity identifier needs a valid
    /// entity. Any other type is valid.
    /// </summary>
    private static bool TopLevelReferenceableDependenciesAreValid(this AbstractType type, HashSet<ITopLevelReferenceableElement> depthFirstStack, Dictionary<ITopLevelReferenceableElement, bool> depthFirstCache) {
      if (type == null) {
        return false;
      }
      if (type.AbstractObjectKind.IsSystemObject || type.FromSystemStructure) {
        return true;
      }

      // When named records are in use, only they decide; the entity-identifier check below is not
      // reached.
      var namedRecords = type.GetNamedRecordsInUse();
      if (!namedRecords.IsEmpty()) {
        return namedRecords.OfType<ITopLevelReferenceableElement>().All(topLevelReferenceableElement => topLevelReferenceableElement.AsAbstractObject.IsValid && topLevelReferenceableElement.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache));
      }

      var entityIdentifierType = type as EntityIdentifierType;
      if (entityIdentifierType != null) {
        AbstractEntity parent = entityIdentifierType.Parent;
        if (!parent.IsValid) {
          return false;
        }
        if (parent is ITopLevelReferenceableElement parentAsReferenceable) {
          return parentAsReferenceable.TopLevelReferenceableDependenciesAreValid(depthFirstStack, depthFirstCache);
        }
      }
      return true;
    }

    /// <summary>
    /// Yields the entity identifier types reachable through list elements and record attributes,
    /// with the visited set stopping recursive structures.
    /// </summary>
    private static IEnumerable<EntityIdentifierType> UnderlyingEntityIdentifiers(this AbstractType type) {
      return InnerUnderlyingEntityIdentifiers(type, new HashSet<AbstractType>());
    }

    private static IEnumerable<EntityIdentifierType> InnerUnderlyingEntityIdentifiers(this AbstractType type, HashSet<AbstractType> visitedTypes) {
      if (!visitedTypes.Add(type)) {
        return Enumerable.Empty<EntityIdentifierType>();
      }
      var entityIdentifierType = type as EntityIdentifierType;
      if (entityIdentifierType != null) {
        return entityIdentifierType.ToEnumerable();
      }
      var listType = type as ListType;
      if (listType != null) {
        return listType.ElementType.InnerUnderlyingEntityIdentifiers(visitedTypes);
      }
      var recordType = type as AbstractRecord;
      if (recordType != null) {
        return recordType.GetAttributes().SelectMany(a => a.AttributeType.InnerUnderlyingEntityIdentifiers(visitedTypes));
      }
      return Enumerable.Empty<EntityIdentifierType>();
    } 

    /// <summary>
    /// Passes the change on to each non-reference block used in this block, and to non-public
    /// images and stylesheet objects, each through its own owning ESpace.
    /// </summary>
    public static void WebBlockOnAfterInvalidateSignature(this IWebBlock genericWebBlock, HashSet<ITopLevelReferenceableElement> invalidatedSignatures) {
      genericWebBlock.AsAbstractObject.GetAllChildrenOfType<IWebBlockInstanceWidget>().Select(webBlockInstance => webBlockInstance.SourceWebBlock).OfType<IWebBlock>().Where(wb => !(wb is IReferenceWebBlock)).Apply(element => element.OwnerESpace.OnTopLevelReferenceableElementChanged((ITopLevelReferenceableElement)element, invalidatedSignatures));
      genericWebBlock.GetAllImages().Where(img => !img.Public).Apply(img => img.OwnerESpace.OnTopLevelReferenceableElementChanged(img, invalidatedSignatures));
      if (genericWebBlock.StyleSheet != null) {
        genericWebBlock.StyleSheet.GetUsedObjects().OfType<ITopLevelReferenceableElement>().Where(obj => obj.Public == false).Apply(obj => obj.OwnerESpace.OnTopLevelReferenceableElementChanged(obj, invalidatedSignatures));
      }
    }

    /// <summary>
    /// The set doubles as a visited set: an element already in it returns at once, which ends
    /// cycles between blocks, themes and entities. Entities reached through parameter and attribute
    /// types are notified, then web block and theme dependencies.
    /// </summary>
    public static void OnAfterInvalidateSignature(this ITopLevelReferenceableElement topLevelReferenceableElement, HashSet<ITopLevelReferenceableElement> invalidatedSignatures) {
      if (invalidatedSignatures.Add(topLevelReferenceableElement) == false) {
        return;
      }

      try {
        GetAllParameterAndAttributeTypes(topLevelReferenceableElement).SelectMany(t => t.UnderlyingEntityIdentifiers()).Select(type => type.Parent).OfType<AbstractReferenceableEntity>().Apply(element => element.OwnerESpace.OnTopLevelReferenceableElementChanged(element, invalidatedSignatures));
        if (topLevelReferenceableElement is IWebBlock genericWebBlock) {
          genericWebBlock.WebBlockOnAfterInvalidateSignature(invalidatedSignatures);
        }
        if (topLevelReferenceableElement is ITheme theme && theme.StyleSheet != null) {
          theme.StyleSheet.GetUsedObjects().OfType<ITopLevelReferenceableElement>().Where(obj => obj.Public == false).Apply(obj => obj.OwnerESpace.OnTopLevelReferenceableElementChanged(obj, invalidatedSignatures));
        }
      } catch {
        // On failure the element is taken out of the set so a retry processes it again, and the
        // exception is rethrown.
        invalidatedSignatures.Remove(topLevelReferenceableElement);
        throw;
      }
    }

    /// <summary>
    /// Records and record list types delegate to their own overloads; other types record nothing.
    /// </summary>
    public static void SetAdditionalData(this AbstractType self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      AbstractRecord selfAsRecord = self as AbstractRecord;
      if (selfAsRecord != null) {
        selfAsRecord.SetAdditionalData(additionalDataSetter, forReference);
        return;
      }
      IRecordListType selfAsRecordListType = self as IRecordListType;
      if (selfAsRecordListType != null) {
        selfAsRecordListType.SetAdditionalData(additionalDataSetter, forReference);
      }
    }

    public static void SetAdditionalData(this AbstractRecord self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      // If self is from a only reference dependency (IBundleDependency or IModuleDependency), then we must mark the referenced record as remote after having ensured it is not hidden.
      // We can only do this if it is from reference dependencies because neither a dependency nor the change module have to reference a record if they don't need it.

      if (forReference) {
        // Only reference exports of a record get RecordObjectReferenceAdditionalData; a
        // non-reference export records nothing here.
        additionalDataSetter(new RecordObjectReferenceAdditionalData(self));
      }
    }

    // If this method returns null, it means that the self merge might fail later
    public static AbstractRecord GetRecordObjectOnImport(CreateReferenceOnImportArgs args, bool directReference, bool isEntityIdentifier) {
      // Origin data is tried first. The object it names is looked up in the referer's module and
      // cast to AbstractRecord, which throws InvalidCastException if the object is not a record.
      ReferenceOriginAdditionalData referenceOriginAdditionalData = ReferenceOriginAdditionalData.Get(args.ReferenceAdditionalDataGetter);
      if (referenceOriginAdditionalData != null) {
        AbstractRecord rv = (AbstractRecord)referenceOriginAdditionalData.SourceObjectGlobalCompoundKey.TryGetObject(args.Referer.AsAbstractObject.OwnerESpace);
        if (rv != null) {
          var rvAsRefElement = rv as ITopLevelReferenceElement;
          if (rvAsRefElement is object && directReference) {
            // A direct reference cannot use a copy that is hidden or about to be hidden, so it
            // falls through to the record data path.
            if (rvAsRefElement.Hidden || (rvAsRefElement.PendingHiddenStatus != null && rvAsRefElement.PendingHiddenStatus.Value)) {
              rv = null;
            } else {
              return rv;
            }
          } else {
            return rv;
          }
        }
      }
      // If the originally referred object is not a record, most likely it is one of the IDataType, and the final type will be created in GetRecordTypeOnImport (or GetRecordListTypeOnImport)
      return RecordObjectReferenceAdditionalData.Get(args.ReferenceAdditionalDataGetter).GetRecord(args.Referer, directReference, args.Importer, isEntityIdentifier);
    }

    public static void SetAdditionalData(this IRecordListType self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      // If self is from a only reference dependency (IBundleDependency or IModuleDependency), then we must mark the referenced Record as remote after having ensured it is not hidden.
      // We can only do this if it is from reference dependencies because neither a dependency nor the change module have to reference a Record if they don't need it.

      if (forReference) {
        // The setter is called twice: once with the element type's origin data when it is a
        // reference element, then with its record data.
        var elementTypeAsTopLevelReferenceable = self.ElementType as ITopLevelReferenceElement;
        if (elementTypeAsTopLevelReferenceable != null) {
          elementTypeAsTopLevelReferenceable.SetAdditionalData(additionalDataSetter, forReference);
        }
        self.ElementType.SetAdditionalData(additionalDataSetter, forReference);
      }
    }
    // If this method returns null, it means that the self merge might fail later
    public static AbstractURLSerializableType GetRecordTypeOnImport(CreateReferenceOnImportArgs args) {
      // Resolved as a direct, non-entity-identifier reference. An entity or structure is replaced
      // by its singleton anonymous structure; null passes through.
      AbstractRecord record = GetRecordObjectOnImport(args, true, false);
      if (record is AbstractNamedRecord entity) {
        return entity.SingletonAnonymousStructure;
      }
      return record;
    }

    // If this method returns null, it means that the self merge might fail later
    public static AbstractSerializableType GetRecordListTypeOnImport(CreateReferenceOnImportArgs args) {
      // Resolved the same way as a direct reference; a null record yields null.
      AbstractRecord record = GetRecordObjectOnImport(args, true, false);
      return record?.Deprecated_RecordListType;
    }

    public static void SetAdditionalData(this EntityIdentifierType self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
      // If self is from a only reference dependency (IBundleDependency or IModuleDependency), then we must mark the entity referenced by this entity identifier as remote after having ensured it is not hidden.
      // We can only do this if it is from reference dependencies because neither a dependency nor the change module have to reference the entity if they don't need it.

      if (forReference) {
        // As for list types: origin data for a parent that is a reference element, then record
        // data for the parent, whose cast to AbstractRecord throws if it is not a record.
        var parentAsTopLevelReferenceable = self.Parent as ITopLevelReferenceElement;
        if (parentAsTopLevelReferenceable != null) {
          parentAsTopLevelReferenceable.SetAdditionalData(additionalDataSetter, forReference);
        }
        ((AbstractRecord)self.Parent).SetAdditionalData(additionalDataSetter, forReference);
      }
    }

    // If this method returns null, it means that the self merge might fail later
    public static EntityIdentifierType GetEntityIdentifierTypeOnImport(CreateReferenceOnImportArgs args) {
      // Resolved as an indirect reference marked as an entity identifier; a record that is not an
      // entity yields null.
      return ((GetRecordObjectOnImport(args, false, true) as AbstractEntity))?.IdentifierType;
    }

    /// <summary>
    /// The caller must ensure that the original is directly referenceable and that no pending
    /// status is set. The element is rebuilt as a direct reference and must be visible afterwards.
    /// </summary>
    public static void UpgradeHiddenReference(ITopLevelReferenceElement hiddenReference, AbstractObject referedObject, bool forImport) {
      DebugExtensions.MustBeTrue(CanBeReferencedDirectly(referedObject));
      DebugExtensions.MustBeFalse(hiddenReference.PendingHiddenStatus.HasValue);
      RefreshReference(hiddenReference, referedObject, forImport, true);
      DebugExtensions.MustBeFalse(hiddenReference.Hidden);
    }


    /// <summary>
    /// Brings a Reference up to date by cloning a fresh copy of referedObject and merging it into
    /// oldConsumer. ReferenceKey is set to ObjectKey.Dummy only while the copy is created and is
    /// restored before the merge. ReplaceAllReferences is then called with oldConsumer, and the
    /// temporary copy is deleted, so only oldConsumer remains.
    /// </summary>
    public static void RefreshReferenceParent(this Reference oldConsumer, Reference referedObject) {
      var oldKey = oldConsumer.ReferenceKey;
      oldConsumer.ReferenceKey = ObjectKey.Dummy;
      var newConsumer = (ITopLevelReferenceElementParent)InnerCreateTopLevelReferenceElement(referedObject, oldConsumer.OwnerESpace, null);
      oldConsumer.ReferenceKey = oldKey;

      using (var oldConsumerMatchTree = new MatchTree(oldConsumer, newConsumer.AsAbstractObject, null, false, null, false)) {
        oldConsumerMatchTree.IsProgrammaticMerge = true;
        oldConsumerMatchTree.TreatMergeAsModification = true;
        // The new copy's root is checked before the programmatic merge runs.
        newConsumer.AsAbstractObject.Match.SetIsChecked(true, false, false);
        oldConsumerMatchTree.Merge();
      }

      newConsumer.AsAbstractObject.ReplaceAllReferences(oldConsumer, false);
      newConsumer.AsAbstractObject.Delete();
    }

    // If forImport is true, -metaDataProvider- is taken into account (that is, the external information that certain objects can give in the context of importing). Otherwise, that information is discarded
    public static void RefreshReference(this ITopLevelReferenceElement oldConsumer, AbstractObject referedObject, bool forImport, bool directReference) {
      string nameToRestore;
      // nameToRestore stays null when the element still carries its original name. Example:
      // "Customer2" with original "Customer" is restored as "Customer2".
      if (oldConsumer.AsAbstractObject.Name == ((IObjectWithWritableOriginalName)oldConsumer).OriginalName) {
        nameToRestore = null;
      }
      else {
        nameToRestore = oldConsumer.AsAbstractObject.Name;
      }
      // OriginalKey is set to ObjectKey.Dummy only while the new copy is created and is restored
      // right after.
      ObjectKey originalKey = ((ISignatureVisibleReferenceElement)oldConsumer).OriginalKey;
      ((ISignatureVisibleReferenceElement)oldConsumer).OriginalKey = ObjectKey.Dummy;
      var newConsumer = (ITopLevelReferenceElement)CreateTopLevelReferenceElement(referedObject, oldConsumer.AsAbstractObject.OwnerESpace, directReference);
      var newConsumerAsModuleReference = newConsumer as ReferenceEntity;
      // For a multitenant entity copy, the tenant identifier setting is carried over from a
      // visible old copy; a hidden old copy's setting is not used.
      if (newConsumerAsModuleReference is object && newConsumerAsModuleReference.EffectiveIsMultitenant == true) {
        ReferenceEntity oldConsumerComparativeType = (ReferenceEntity) oldConsumer;
        if (oldConsumerComparativeType.Hidden == false) {
          newConsumerAsModuleReference.ShowTenantIdentifier = oldConsumerComparativeType.ShowTenantIdentifier;
        }
      }
      ((ISignatureVisibleReferenceElement)oldConsumer).OriginalKey = originalKey;
      ((ISignatureVisibleReferenceElement)newConsumer).OriginalKey = ObjectKey.Dummy;

      // The predicate singles out the Name and OriginalKey properties owned by the new copy. The
      // assertion after the merge checks that the old element's OriginalKey is not
      // ObjectKey.Dummy, and the name is set again afterwards.
      using (MatchTree oldConsumerMatchTree = new MatchTree(oldConsumer.AsAbstractObject, newConsumer.AsAbstractObject, p => {
        if (p.GetOwnerObject(MergeSource.Foreign) == newConsumer) {
          var propertyDescriptor = p.Property;
          if (propertyDescriptor != null && propertyDescriptor.Name.IsOneOf("Name", "OriginalKey")) {
            return true;
          }
        }
        return false;
      }, null, null, false, false)) {
        oldConsumerMatchTree.IsProgrammaticMerge = true;
        oldConsumerMatchTree.TreatMergeAsModification = true;
        newConsumer.AsAbstractObject.Match.SetIsChecked(true, false, true);
        var newConsumerAsReferenceElementParent = newConsumer as ITopLevelReferenceElementParent;
        if (newConsumerAsReferenceElementParent is object) {
          foreach (ITopLevelReferenceElement referenceElement in newConsumerAsReferenceElementParent.AsAbstractObject.GetDirectChildrenOfType<ITopLevelReferenceElement>()) {
            // Children found only on the new copy's side are left unchecked, so they are not added
            // to oldConsumer by the merge.
            if (referenceElement.AsAbstractObject.Match.MatchType == MatchType.InForeignESpaceOnly) {
              referenceElement.AsAbstractObject.Match.SetIsChecked(false, false, true);
            }
          }
        }
        oldConsumerMatchTree.Merge();
      }

      DebugExtensions.MustNotBeEqualTo(((ISignatureVisibleReferenceElement)oldConsumer).OriginalKey, ObjectKey.Dummy);
      // Here forImport is passed on; the temporary copy is then deleted.
      newConsumer.AsAbstractObject.ReplaceAllReferences(oldConsumer.AsAbstractObject, forImport);
      newConsumer.AsAbstractObject.Delete();

      // After the merge the name is set explicitly: either the custom name remembered above or the
      // current OriginalName.
      if (nameToRestore != null) {
        ((IObjectWithWritableName)oldConsumer).SetName(nameToRestore);
      } else {
        ((IObjectWithWritableName)oldConsumer).SetName(((IObjectWithWritableOriginalName)oldConsumer).OriginalName);
      }
    }
  }
}
