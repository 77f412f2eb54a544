/*
 * Decides whether an element in a newly resolved reference can stand in for the element a consumer
 * module originally referenced. AreReferencesCompatible checks the two parent references and the
 * library scope, then accessibility, and accepts at once when the compatibility signature hashes
 * are equal. Otherwise it dispatches by element kind to a Validate method. Each Validate method
 * compares child lists through ValidateElements, which pairs items by OriginalKey using
 * DiffElements and applies the rules held in one of the static SignatureComparer fields. Typed
 * comparisons go through AreTypedObjectsCompatible to CompareTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using NewRuntime = ServiceStudio.Model.NewRuntime;

[DoNotObfuscate]
internal static class ReferenceCompatibility
{
    /// <summary>
    /// For matched inputs, the comparer rejects a pair whose type differs or whose first side is
    /// optional while the second is mandatory. The second predicate accepts an unmatched input only
    /// when it is optional, and the third accepts any unmatched input.
    /// </summary>
    public static SignatureComparer<ReferenceGenericInputParameter> GenericInputComparer = new SignatureComparer<ReferenceGenericInputParameter>(
        CompareSerializableInputParameters, parameter => !parameter.IsMandatory, parameter => true);

    public static SignatureComparer<ReferenceSerializableInputParameter> SerializableInputComparer = new SignatureComparer<ReferenceSerializableInputParameter>(
        CompareSerializableInputParameters, parameter => !parameter.IsMandatory, parameter => true);

    /// <summary>
    /// Matched custom events are compared by their own input lists. For unmatched events, one
    /// predicate passes only optional events and the other passes none.
    /// </summary>
    public static SignatureComparer<ReferenceWebBlockCustomEvent> CustomEventComparer = new SignatureComparer<ReferenceWebBlockCustomEvent>(
        CompareNewRuntimeBlockCustomEvents, customEvent => !customEvent.IsMandatory, customEvent => false);

    /// <summary>
    /// Both predicates return false, so a custom event's inputs must match key for key. Any input
    /// present on only one side fails the check.
    /// </summary>
    public static SignatureComparer<ReferenceGenericInputParameter> CustomEventInputComparer = new SignatureComparer<ReferenceGenericInputParameter>(
        CompareSerializableInputParameters, parameter => false, parameter => false);

    /// <summary>
    /// For outputs, only the type is compared. The second predicate accepts every unmatched output,
    /// and the third accepts only those marked IsUnused.
    /// </summary>
    public static SignatureComparer<ReferenceGenericOutputParameter> GenericOutputComparer = new SignatureComparer<ReferenceGenericOutputParameter>(
        CompareSerializableOutputParameters, parameter => true, parameter => parameter.IsUnused);

    public static SignatureComparer<ReferenceSerializableOutputParameter> SerializableOutputComparer = new SignatureComparer<ReferenceSerializableOutputParameter>(
        CompareSerializableOutputParameters, parameter => true, parameter => parameter.IsUnused);

    /// <summary>
    /// Matched static records always pass, so only the presence rules decide the outcome.
    /// </summary>
    public static SignatureComparer<ReferenceStaticRecord> StaticRecordComparer = new SignatureComparer<ReferenceStaticRecord>(
        (oldStaticRecord, newStaticRecord) => true, staticRecord => true, staticRecord => staticRecord.IsUnused);

    public static SignatureComparer<ReferenceEntityAttribute> EntityAttributeComparer = new SignatureComparer<ReferenceEntityAttribute>(
        CompareEntityAttributes, attribute => IsOptionalEntityAttribute(attribute), attribute => attribute.IsUnused);

    public static SignatureComparer<ReferenceStructureAttribute> StructureAttributeComparer = new SignatureComparer<ReferenceStructureAttribute>(
        CompareStructureAttributes, attribute => IsStructureAttributeTypeValid(attribute), attribute => attribute.IsUnused);

    /// <summary>
    /// IsStructureAttributeTypeValid uses this to accept an optional structure attribute whose type
    /// is basic or an entity reference.
    /// </summary>
    public static bool IsBasicOrEntityReference(AbstractType type)
    {
        return type.AbstractTypeKind.IsBasicType || type.IsEntityReference();
    }

    /// <summary>
    /// Always false, so a BridaniaModule original reference is always rejected in
    /// AreReferenceTypesCompatible.
    /// </summary>
    public static bool IsIgnoredReference(this Reference reference)
    {
        return false;
    }

    private static bool CanUseMobilePublicScreens(ESpace espace)
    {
        return ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ServiceStudio.ModelFeatures.ModelFeatures.MobilePublicNRScreens, espace);
    }

    /// <summary>
    /// Only web screens, client actions and new-runtime blocks can yield true. In a web consumer,
    /// all three kinds yield true. In a mobile consumer, only screens and blocks with a screen
    /// destination continue past the kind check. There, a reactive or web producer, or a producer
    /// from another app, yields true. For the same app, the result is true only when the mobile
    /// public screens feature is unavailable.
    /// </summary>
    internal static bool IsReferenceAccessible(ESpace espace, ITopLevelReferenceElement element, IApplicationInformationService applicationInformationService)
    {
        if (!(element is NewRuntime.ReferenceWebScreen) && !(element is ReferenceClientAction) && !(element is NewRuntime.ReferenceWebBlock))
        {
            return false;
        }

        // The element must sit under a Reference, because the parent is dereferenced in the next
        // check.
        Reference reference = element.AsAbstractObject.FindParent<Reference>();

        // A reactive consumer referencing a non-reactive module that is not the Service Center
        // reference returns true before any espace-kind test.
        if (espace.IsReactiveEspace && !reference.IsReactiveEspace && !reference.IsServiceCenterReference)
        {
            return true;
        }

        if (espace.IsWebEspace)
        {
            return true;
        }

        // Any consumer that is neither web nor mobile, and did not match the reactive case above,
        // gets false.
        if (!espace.IsMobileEspace)
        {
            return false;
        }

        // Client actions in a mobile consumer end here with false, and so do new-runtime blocks
        // without a screen destination.
        if (!(element is NewRuntime.ReferenceWebScreen))
        {
            NewRuntime.ReferenceWebBlock block = element as NewRuntime.ReferenceWebBlock;
            if (block == null || !block.HasScreenDestination)
            {
                return false;
            }
        }

        if (reference.IsReactiveEspace || reference.IsWebEspace)
        {
            return true;
        }

        if (!applicationInformationService.AreFromSameApp(espace, reference))
        {
            return true;
        }

        return !CanUseMobilePublicScreens(espace);
    }

    /// <summary>
    /// Runs the checks from cheapest to most specific: parent references first, then accessibility,
    /// then the hash shortcut, and finally a per-kind signature comparison. The first failing step
    /// decides the result. The casts of originalElement below assume it has the same kind as
    /// element, and a different kind would throw InvalidCastException.
    /// </summary>
    [DoNotObfuscate]
    internal static bool AreReferencesCompatible(ITopLevelReferenceElement element, ITopLevelReferenceElement originalElement, IApplicationInformationService applicationInformationService)
    {
        Reference elementParent = element.AsAbstractObject.FindParent<Reference>();
        Reference originalElementParent = originalElement.AsAbstractObject.FindParent<Reference>();

        if (!AreReferenceTypesCompatible(elementParent, originalElementParent))
        {
            return false;
        }

        // An original element for which IsReferenceAccessible reports true is rejected before any
        // signature comparison.
        bool result = IsReferenceAccessible(element.OwnerESpace, originalElement, applicationInformationService);

        if (result)
        {
            return false;
        }

        // An image referenced from a web consumer is rejected when its original parent is a
        // new-runtime library. This check runs before the hash shortcut, so equal hashes do not
        // rescue it.
        if (element is ReferenceImage)
        {
            if (element.OwnerESpace.IsWebEspace && originalElementParent.IsNewRuntime && originalElementParent.IsLibraryEspace)
            {
                return false;
            }
        }

        // Equal hashes accept immediately and skip every kind-specific rule below.
        if (originalElement.CompatibilitySignatureHash == element.CompatibilitySignatureHash)
        {
            return true;
        }

        if (element is ReferenceEntity)
        {
            ReferenceEntity entity = (ReferenceEntity) element;
            ReferenceEntity originalEntity = (ReferenceEntity) originalElement;
            return ValidateReferenceEntity(entity, originalEntity);
        }
        else if (element is ReferenceWebFlow || element is NewRuntime.ReferenceWebFlow)
        {
            // Web flows of either runtime pass whenever the earlier parent and accessibility
            // checks passed, whatever their signatures.
            return true; // always valid
        }
        else if (element is ReferenceStructure)
        {
            ReferenceStructure structure1 = (ReferenceStructure) element;
            ReferenceStructure structure2 = (ReferenceStructure) originalElement;
            return ValidateReferenceStructure(structure1, structure2);
        }
        else if (element is AbstractReferenceServerAction)
        {
            AbstractReferenceServerAction action1 = (AbstractReferenceServerAction) element;
            AbstractReferenceServerAction action2 = (AbstractReferenceServerAction) originalElement;
            return ValidateReferenceAction(action1, action2);
        }
        else if (element is ReferenceWebBlock)
        {
            ReferenceWebBlock block = element as ReferenceWebBlock;
            ReferenceWebBlock oldBlock = (ReferenceWebBlock) originalElement;
            return ValidateReferenceWebBlock(block, oldBlock);
        }
        else if (element is NewRuntime.ReferenceWebBlock)
        {
            NewRuntime.ReferenceWebBlock block = element as NewRuntime.ReferenceWebBlock;
            NewRuntime.ReferenceWebBlock oldBlock = (NewRuntime.ReferenceWebBlock) originalElement;
            return ValidateNewRuntimeReferenceWebBlock(block, oldBlock);
        }
        else if (element is ReferenceWebScreen)
        {
            ReferenceWebScreen screen = element as ReferenceWebScreen;
            ReferenceWebScreen originalScreen = (ReferenceWebScreen) originalElement;
            return ValidateReferenceWebScreen(screen, originalScreen);
        }
        else if (element is NewRuntime.ReferenceWebScreen)
        {
            NewRuntime.ReferenceWebScreen screen = element as NewRuntime.ReferenceWebScreen;
            NewRuntime.ReferenceWebScreen originalScreen = (NewRuntime.ReferenceWebScreen) originalElement;
            return ValidateReferenceWebScreenV2(screen, originalScreen, applicationInformationService);
        }
        else if (element is ReferenceServiceAPIMethod)
        {
            ReferenceServiceAPIMethod method = (ReferenceServiceAPIMethod) element;
            ReferenceServiceAPIMethod oldMethod = (ReferenceServiceAPIMethod) originalElement;
            return ValidateReferenceServiceAPIMethod(method, oldMethod);
        }

        // An element whose kind matches none of the branches above, and whose hash differs, is
        // rejected.
        return false;
    }

    /// <summary>
    /// Delegates to the shared screen validation. The application information service does not take
    /// part in the comparison.
    /// </summary>
    private static bool ValidateReferenceWebScreenV2(
        NewRuntime.ReferenceWebScreen screen,
        NewRuntime.ReferenceWebScreen originalScreen,
        IApplicationInformationService applicationInformationService)
    {
        return ValidateReferenceWebScreen(screen, originalScreen);
    }

    /// <summary>
    /// Rejects a pair when the new parent is a BridaniaModule reference. It also rejects the pair
    /// when the owner espace is a library and the original reference lies outside the allowed
    /// library scope.
    /// </summary>
    private static bool AreReferenceTypesCompatible(Reference element, Reference originalElement)
    {
        if (element.ReferenceType == SegmentationKind.BridaniaModule)
        {
            return false;
        }

        if (originalElement.ReferenceType == SegmentationKind.BridaniaModule && !originalElement.IsIgnoredReference())
        {
            return false;
        }

        if (CanReferenceBeUsed(element.OwnerESpace, originalElement))
        {
            return false;
        }

        return true;
    }

    internal static bool CanReferenceBeUsed(ESpace espace, Reference reference)
    {
        // One fixed pair is refused up front: the users library espace consuming the users
        // services reference.
        if (espace.Key == Constants.UsersLibraryEspaceKey && reference.ReferenceKey == Constants.UsersServicesEspaceKey)
        {
            return false;
        }

        return IsReferenceOutsideLibraryScope(espace.ESpaceType, reference.ReferenceType, reference.ReferenceKey, reference.IsExtensionReference);
    }

    /// <summary>
    /// Returns true only when the consumer is a library and the reference is neither a library, the
    /// Service Center espace, nor an extension. For example, a library consuming a non-library,
    /// non-extension module gives excludedReference false and isExtensionReference false, so the
    /// result is true.
    /// </summary>
    internal static bool IsReferenceOutsideLibraryScope(SegmentationKind eSpaceType, SegmentationKind referenceType, ObjectKey referenceKey, bool isExtensionReference)
    {
        if (!SegmentationUtil.IsLibrary(eSpaceType))
        {
            return false;
        }

        bool excludedReference = SegmentationUtil.IsLibrary(referenceType) || referenceKey == Constants.ServiceCenterESpaceKey;
        return (excludedReference || isExtensionReference) == false;
    }

    /// <summary>
    /// The page name and URL structure checks apply only when both screens implement
    /// IWebScreenWithCustomURL. Input parameters are always compared.
    /// </summary>
    private static bool ValidateReferenceWebScreen(IReferenceWebScreen screen, IReferenceWebScreen originalScreen)
    {
        IWebScreenWithCustomURL withCustomUrl = screen as IWebScreenWithCustomURL;
        IWebScreenWithCustomURL originalWithCustomUrl = originalScreen as IWebScreenWithCustomURL;

        if (!ValidateReferenceWebScreenWithCustomUrl(withCustomUrl, originalWithCustomUrl))
        {
            return false;
        }

        if (!ValidateElements<ReferenceSerializableInputParameter>(screen.InputParameters, originalScreen.InputParameters, SerializableInputComparer))
        {
            return false;
        }

        return true;
    }

    private static bool ValidateReferenceWebScreenWithCustomUrl(IWebScreenWithCustomURL screen, IWebScreenWithCustomURL oldScreen)
    {
        // If either screen has no custom URL, the URL rules do not apply and the check passes.
        if (screen == null || oldScreen == null)
        {
            return true;
        }

        if (screen.PageName != oldScreen.PageName)
        {
            return false;
        }

        if (screen.URLStructure != oldScreen.URLStructure)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Old-runtime blocks must keep the same validation behavior and the exact same placeholder
    /// string before their inputs and custom events are compared.
    /// </summary>
    private static bool ValidateReferenceWebBlock(ReferenceWebBlock block, ReferenceWebBlock oldBlock)
    {
        if (block.HasValidationBehavior != oldBlock.HasValidationBehavior)
        {
            return false;
        } 

        if (block.PlaceholdersString != oldBlock.PlaceholdersString)
        {
            return false;
        }

        if (!ValidateElements<ReferenceSerializableInputParameter>(block.InputParameters, oldBlock.InputParameters, SerializableInputComparer))
        {
            return false;
        }

        if (!ValidateElements<ReferenceWebBlockCustomEvent>(block.CustomEvents, oldBlock.CustomEvents, CustomEventComparer))
        {
            return false;
        }

        return true;
    }

    private static bool ValidateNewRuntimeReferenceWebBlock(NewRuntime.ReferenceWebBlock block, NewRuntime.ReferenceWebBlock oldBlock)
    {
        if (!ValidateElements<ReferenceSerializableInputParameter>(block.InputParameters, oldBlock.InputParameters, SerializableInputComparer))
        {
            return false;
        }

        if (!ValidateElements<ReferenceWebBlockCustomEvent>(block.CustomEvents, oldBlock.CustomEvents, CustomEventComparer))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// An action cannot switch between function and non-function. Inputs and outputs are then
    /// compared with the generic parameter comparers.
    /// </summary>
    private static bool ValidateReferenceAction(AbstractReferenceServerAction action1, AbstractReferenceServerAction action2)
    {
        bool isFunction1 = action1.IsFunction;
        bool isFunction2 = action2.IsFunction;

        if (isFunction1 != isFunction2)
        {
            return false;
        }

        if (!ValidateElements<ReferenceGenericInputParameter>(action1.InputParameters, action2.InputParameters, GenericInputComparer))
        {
            return false;
        }

        if (!ValidateElements<ReferenceGenericOutputParameter>(action1.OutputParameters, action2.OutputParameters, GenericOutputComparer))
        {
            return false;
        }

        return true;
    }

    private static bool ValidateReferenceServiceAPIMethod(ReferenceServiceAPIMethod method1, ReferenceServiceAPIMethod method2)
    {
        if (!ValidateElements<ReferenceSerializableInputParameter>(method1.InputParameters, method2.InputParameters, SerializableInputComparer))
        {
            return false;
        }

        if (!ValidateElements<ReferenceSerializableOutputParameter>(method1.OutputParameters, method2.OutputParameters, SerializableOutputComparer))
        {
            return false;
        }

        return true;
    }

    public static bool IsOptionalEntityAttribute(ReferenceEntityAttribute attribute)
    {
        return !attribute.IsMandatory;
    }

    /// <summary>
    /// A null type passes. An optional attribute passes only when its type is basic or an entity
    /// reference, and a mandatory attribute with a type fails.
    /// </summary>
    public static bool IsStructureAttributeTypeValid(ReferenceStructureAttribute attribute)
    {
        if (attribute.Type == null)
        {
            return true;
        }

        if (!attribute.IsMandatory)
        {
            return IsBasicOrEntityReference(attribute.Type);
        }

        return false;
    }

    /// <summary>
    /// A hidden entity is judged only by the underlying type of its identifier, and every other
    /// entity rule below is skipped. A non-hidden entity must match flag by flag, then have a
    /// matching identifier and compatible attributes. Static records are compared only for static
    /// entities.
    /// </summary>
    private static bool ValidateReferenceEntity(ReferenceEntity entity1, ReferenceEntity entity2)
    {
        if (entity1.Hidden)
        {
            if (entity1.IdentifierType != null && entity2.IdentifierType != null)
            {
                return ((AbstractType)entity1.IdentifierType).UnderlyingType.Equals(((AbstractType)entity2.IdentifierType).UnderlyingType);
            }

            // When either identifier type is missing, a telemetry event records both sides, with
            // "not applicable" standing in for a null, and the entity is rejected.
            TelemetryParameters parameters = new TelemetryParameters();

            parameters.Add(ObjectConstants.ElementSourceIdentifierType, entity1.IdentifierType?.ToString() ?? ObjectConstants.ElementNotApplicable);
            parameters.Add(ObjectConstants.ElementTargetIdentifierType, entity2.IdentifierType?.ToString() ?? ObjectConstants.ElementNotApplicable);

            SSTelemetry.SystemEvent.Select(ObjectConstants.ElementMissingIdentifierType, null, null, null, parameters);

            return false;
        }

        // A client entity is accepted only when the first entity's owner espace is mobile.
        if (entity1.IsClientEntity && !entity1.OwnerESpace.IsMobileEspace)
        {
            return false;
        }

        if (entity1.IsMultitenant != entity2.IsMultitenant)
        {
            return false;
        }

        if (entity1.ExposeProcessEvents != entity2.ExposeProcessEvents)
        {
            return false;
        }

        if (entity1.ExposeReadOnly != entity2.ExposeReadOnly)
        {
            return false;
        }

        if (entity1.IsStaticEntity != entity2.IsStaticEntity)
        {
            return false;
        }

        if (entity1.LogicalDatabase != entity2.LogicalDatabase)
        {
            return false;
        }

        if (entity1.SupportsNulls != entity2.SupportsNulls)
        {
            return false;
        }

        // Two null identifiers pass, and a single null fails. Otherwise the identifiers must share
        // the same OriginalKey.
        if (entity1.Identifier == null || entity2.Identifier == null)
        {
            if (entity1.Identifier != entity2.Identifier)
            {
                return false;
            }
        }
        else if (entity1.Identifier.OriginalKey != entity2.Identifier.OriginalKey)
        {
            return false;
        }

        if (entity1.IsRestrictedInQueries != entity2.IsRestrictedInQueries)
        {
            return false;
        }

        if (!ValidateElements<ReferenceEntityAttribute>(entity1.Attributes, entity2.Attributes, EntityAttributeComparer))
        {
            return false;
        }

        // Non-static entities stop here. Static entities also need their records to match under
        // StaticRecordComparer.
        if (!entity1.IsStaticEntity)
        {
            return true;
        }

        return ValidateElements<ReferenceStaticRecord>(entity1.StaticRecords, entity2.StaticRecords, StaticRecordComparer);
    }

    private static bool ValidateReferenceStructure(ReferenceStructure structure1, ReferenceStructure structure2)
    {
        if (!ValidateElements<ReferenceStructureAttribute>(structure1.Attributes, structure2.Attributes, StructureAttributeComparer))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Unpacks a SignatureComparer into the delegate-based overload below.
    /// </summary>
    private static bool ValidateElements<T>(IEnumerable<T> elements, IEnumerable<T> originalElements, SignatureComparer<T> comparer) where T : ISignatureVisibleReferenceElement
    {
        return ValidateElements(elements, originalElements, comparer.Comparer, comparer.IsAddedPredicate, comparer.IsRemovedPredicate);
    }

    /// <summary>
    /// Checks the three groups in a fixed order: unmatched original items, unmatched new items,
    /// then matched pairs. The first failure returns false. Empty input lists produce empty groups,
    /// so the result is true.
    /// </summary>
    private static bool ValidateElements<T>(
        IEnumerable<T> elements,
        IEnumerable<T> originalElements,
        Func<T, T, bool> compare,
        Func<T, bool> elementDeleted,
        Func<T, bool> elementAdded)
        where T : ISignatureVisibleReferenceElement
    {
        DiffElements(elements, originalElements,
            out List<T> deletedElements, out List<T> addedElements, out List<Pair<T, T>> commonElements);

        foreach (T deletedElement in deletedElements)
        {
            if (!elementDeleted(deletedElement))
            {
                return false;
            }
        }

        foreach (T addedElement in addedElements)
        {
            if (!elementAdded(addedElement))
            {
                return false;
            }
        }

        foreach (Pair<T, T> pair in commonElements)
        {
            if (!compare(pair.First, pair.Second))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Matches by OriginalKey in quadratic time. SingleOrDefault throws InvalidOperationException
    /// if two new elements share a key. Two originals with the same key would both pair with the
    /// same new element.
    /// </summary>
    private static void DiffElements<T>(
        IEnumerable<T> elements,
        IEnumerable<T> originalElements,
        out List<T> deletedElements,
        out List<T> addedElements,
        out List<Pair<T, T>> commonElements)
        where T : ISignatureVisibleReferenceElement
    {
        deletedElements = new List<T>();
        addedElements = new List<T>();
        List<Pair<T, T>> commonElementsSingleItems = new List<Pair<T, T>>();

        foreach (T originalElement in originalElements)
        {
            T equalSingle = elements.SingleOrDefault(x => x.OriginalKey == originalElement.OriginalKey);

            if (equalSingle == null)
            {
                deletedElements.Add(originalElement);
                continue;
            }

            commonElementsSingleItems.Add(Pair.Create(equalSingle, originalElement));
        }

        // New elements whose key appears in no matched pair are treated as added. For example,
        // original keys {A,B} and new keys {B,C} give deleted [A], common [(B,B)] and added [C].
        addedElements.AddRange(elements.Where(el => !commonElementsSingleItems.Any(e => e.First.OriginalKey == el.OriginalKey)));
        commonElements = commonElementsSingleItems;
    }

    /// <summary>
    /// The type check is stricter for attributes of static entities, or when the parent is not a
    /// ReferenceEntity. For attributes of other entities, entity-reference types need only the same
    /// underlying type.
    /// </summary>
    private static bool CompareEntityAttributes(IAttribute attribute1, IAttribute attribute2)
    {   
        ReferenceEntity referenceEntity = attribute1.GetParent() as ReferenceEntity;

        bool canAttributeBeReused = referenceEntity == null || referenceEntity.IsStaticEntity;
        if (!AreTypedObjectsCompatible(attribute1, attribute2, canAttributeBeReused))
        {
            return false;
        }

        if (attribute1.Name != attribute2.Name)
        {
            return false;
        }

        // A pair fails when the first attribute is optional and the second is mandatory. The
        // reverse combination passes.
        if (!attribute1.IsMandatory && attribute2.IsMandatory)
        {
            return false;
        }

        return true;
    }

    private static bool CompareStructureAttributes(IAttribute attribute1, IAttribute attribute2)
    {
        if (!AreTypedObjectsCompatible(attribute1, attribute2))
        {
            return false;
        }

        if (!attribute1.IsMandatory)
        {
            if (attribute2.IsMandatory)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same optional/mandatory direction rule as the attribute comparers, followed by a
    /// type check.
    /// </summary>
    private static bool CompareSerializableInputParameters(IInputParameter it1, IInputParameter it2)
    {
        if (!it1.IsMandatory)
        {
            if (it2.IsMandatory)
            {
                return false;
            }
        }

        if (!AreTypedObjectsCompatible(it1, it2))
        {
            return false;
        }

        return true;
    }

    private static bool CompareSerializableOutputParameters(IParameter ot1, IParameter ot2)
    {
        // Output parameters carry their data type, so they are compared as typed objects.
        if (!AreTypedObjectsCompatible((IObjectWithTypeProperty)ot1, (IObjectWithTypeProperty)ot2))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Events are equal when their inputs match exactly under CustomEventInputComparer.
    /// </summary>
    private static bool CompareNewRuntimeBlockCustomEvents(ReferenceWebBlockCustomEvent e1, ReferenceWebBlockCustomEvent e2)
    {
        if (!ValidateElements<ReferenceGenericInputParameter>(e1.InputParameters, e2.InputParameters, CustomEventInputComparer))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Two nulls, or one null, fail. The same instance passes. A Guid.Empty UniqueId on either side
    /// fails. When validateBinaryDataTypes is false and t1 is an entity reference, only the
    /// underlying types are compared, and t2 is not checked for being an entity reference. All
    /// other cases require equal UniqueIds.
    /// </summary>
    private static bool CompareTypes(AbstractType t1, AbstractType t2, bool validateBinaryDataTypes)
    {
        if (t1 == null || t2 == null)
        {
            return false;
        }

        if (t1 == t2)
        {
            return true;
        }

        if (t1.UniqueId == Guid.Empty || t2.UniqueId == Guid.Empty)
        {
            return false;
        }

        if (!validateBinaryDataTypes)
        {
            if (t1.IsEntityReference())
            {
                return t1.UnderlyingType == t2.UnderlyingType;
            }
        }

        return t1.UniqueId == t2.UniqueId;
    }

    /// <summary>
    /// The flag defaults to true, so callers get the strict UniqueId comparison unless they pass
    /// false.
    /// </summary>
    internal static bool AreTypedObjectsCompatible(IObjectWithTypeProperty p1, IObjectWithTypeProperty p2, bool validateBinaryDataTypes = true)
    {
        return CompareTypes(p1.Type, p2.Type, validateBinaryDataTypes);
    }

    /// <summary>
    /// Bundles one pair comparer with two single-item predicates, so the static fields above can
    /// describe each element kind's rules in one place.
    /// </summary>
    public class SignatureComparer<T>
    {
        public Func<T, T, bool> Comparer;
        public Func<T, bool> IsAddedPredicate;
        public Func<T, bool> IsRemovedPredicate;

        public SignatureComparer(Func<T, T, bool> comparer, Func<T, bool> isAddedPredicate, Func<T, bool> isRemovedPredicate)
        {
            this.Comparer = comparer;
            this.IsAddedPredicate = isAddedPredicate;
            this.IsRemovedPredicate = isRemovedPredicate;
        }

        /// <summary>
        /// A null first item is judged by IsAddedPredicate applied to the second, and a null second
        /// item by IsRemovedPredicate applied to the first. Only when both are present does the
        /// pair comparer run.
        /// </summary>
        public bool Compare(T a, T b)
        {
            if (a == null)
            {
                return this.IsAddedPredicate(b);
            }

            if (b == null)
            {
                return this.IsRemovedPredicate(a);
            }

            return this.Comparer(a, b);
        }
    }
}
