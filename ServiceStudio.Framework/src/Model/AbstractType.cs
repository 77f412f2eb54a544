/*
 * Defines the shared base for model types: it decides whether one type converts implicitly to
 * another, gives default values, and adjusts referring expressions when a type changes between a
 * named record and its singleton anonymous structure. Two cached properties, UniqueId and
 * IsDisabled, are computed on demand. Each has a validity flag that invalidation clears and that
 * RefreshCacheProperties checks before recomputing. The flags and values travel through undo
 * serialization, XML save and load, and merge. PluginNoneType is a placeholder returned to the
 * plugin API when a type has no list element type.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Action = System.Action;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Cryptography.Insecure;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.Model.Types;
using BridaNia.Model;
using BridaNia.MetaModel;

using ServiceStudio;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using TypeKind = BridaNia.RuntimeCommon.TypeKind;
using IType = ServiceStudio.Model.Interfaces.IType;

using ServiceStudio.Commands;

#endregion

namespace ServiceStudio.Model
{
    public abstract partial class AbstractType : AbstractObject, ITypeSignature, IType, ServiceStudio.PluginAPI.Model.IType, IReferedByName
    {
        /// <summary>
        /// Static getter and setter delegates, one pair per backing field, let
        /// Operations.CreateChangeField read and restore a field without a new closure on each
        /// change.
        /// </summary>
        private static readonly Func<AbstractType, bool> _isDisabledGetter = obj => obj._isDisabled;
        private static readonly Func<AbstractType, bool> _isDisabledValueIsValidGetter = obj => obj._isDisabledValueIsValid;
        private static readonly Func<AbstractType, Guid> _uniqueIdGetter = obj => obj._uniqueId;
        private static readonly Func<AbstractType, bool> _uniqueIdValueIsValidGetter = obj => obj._uniqueIdValueIsValid;
        private static readonly Action<AbstractType, bool> _isDisabledSetter = (obj, val) => obj._isDisabled = val;
        private static readonly Action<AbstractType, bool> _isDisabledValueIsValidSetter = (obj, val) => obj._isDisabledValueIsValid = val;
        private static readonly Action<AbstractType, Guid> _uniqueIdSetter = (obj, val) => obj._uniqueId = val;
        private static readonly Action<AbstractType, bool> _uniqueIdValueIsValidSetter = (obj, val) => obj._uniqueIdValueIsValid = val;
        public static readonly PropertyMetadata IsDisabledPropertyMetadata = new PropertyMetadata("IsDisabled", "", false, string.Empty, false, false, false, false, true, false, false, false, true, false, false, false, false, true, null); // chosen: the tree holds no value for this (flags of the cached AbstractTestCase.TransitiveClosureCompilationHash)
        public static readonly PropertyMetadata UniqueIdPropertyMetadata = new PropertyMetadata("UniqueId", "", false, string.Empty, false, false, false, false, true, false, false, false, true, false, false, false, false, true, null); // chosen: the tree holds no value for this (flags of the cached AbstractTestCase.TransitiveClosureCompilationHash)
        /// <summary>
        /// Written to the XML as true when the matching value is not saved, so that on load the
        /// cached value is marked invalid and computed again.
        /// </summary>
        internal static readonly PropertyMetadata UniqueIdWasSkippedPropertyMetadata = new PropertyMetadata("UniqueIdWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
        internal static readonly PropertyMetadata IsDisabledWasSkippedPropertyMetadata = new PropertyMetadata("IsDisabledWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
        public static readonly BooleanPropertyDescriptor<AbstractType> IsDisabledPropertyDescriptor = new BooleanPropertyDescriptor<AbstractType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "IsDisabled", "Is Disabled", null, null, true, false, true, false, false, false, false, obj => false, null), o => IsDisabledPropertyMetadata, obj => obj.IsDisabled, null); // chosen: the tree holds no value for this (form of the cached AbstractClientExceptionHandlingFlow.IsAsync)
        public static readonly PropertyDescriptor<AbstractType, Guid> UniqueIdPropertyDescriptor = new PropertyDescriptor<AbstractType, Guid>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "UniqueId", "UniqueId", null, null, true, false, true, false, false, false, false, obj => default(Guid), null), o => UniqueIdPropertyMetadata, obj => obj.UniqueId, null); // chosen: the tree holds no value for this (form of the cached AbstractTestCase.TransitiveClosureCompilationHash)
        /// <summary>
        /// Backing field of the cached UniqueId. It only holds a current value while
        /// _uniqueIdValueIsValid is true.
        /// </summary>
        private Guid _uniqueId;
        private bool _isDisabled;
        /// <summary>
        /// Validity flags for the two cached values. False means the next refresh recomputes the
        /// value.
        /// </summary>
        private bool _uniqueIdValueIsValid;
        private bool _isDisabledValueIsValid;
        /// <summary>
        /// Per-instance cache of the full descriptor list, built on first access of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by every instance. PropertyCollection builds them lazily under a
        /// lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        bool ITypeSignature.IsDisabled => IsDisabled;

        #region IType

        /// <summary>
        /// Lets code that holds the interface get back the concrete model object without a cast.
        /// </summary>
        AbstractType IType.AsAbstractType { get { return this; } }

        /// <summary>
        /// Follows IdentifierType through chained entity references until it reaches a type that is
        /// not a reference. loopDetect holds the keys of reference types already seen. For A -&gt;
        /// B -&gt; A, A is added, then B, and reaching A again returns null instead of recursing
        /// forever.
        /// </summary>
        private static AbstractType GetFinalType(AbstractType type, HashSet<ObjectKey> loopDetect)
        {
            IEntityReferenceType entityRef = type as IEntityReferenceType;
            if (entityRef == null)
                return type;

            if (loopDetect.Contains(type.Key))
                return null;
            loopDetect.Add(type.Key);

            return GetFinalType(entityRef.IdentifierType, loopDetect);
        }

        /// <summary>
        /// Resolves an entity reference type to the type of its identifier, following chained references.
        /// Returns null when the references form a loop.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static AbstractType GetFinalType(AbstractType type)
        {
            // A fresh set on each call, so separate resolutions never share loop state.
            return GetFinalType(type, new HashSet<ObjectKey>());
        }

        public static TypeCastResult ImplicitCasting(
            ExpressionTypeReference requiredType,
            ExpressionTypeReference sourceType)
        {
            // Uses the strict rules for expressions, not the lenient test-value rules.
            return ImplicitCasting(requiredType, sourceType, false);
        }

        /// <summary>
        /// Returns an enum that describes the cast issues when converting from one type to another. It directly implements the 4.2 section of ES Specification.
        ///
        /// There are two occasions:
        /// For test value (tests): in this case, we want a more lenient typing check. An identifier accepts a value of its underlying basic type
        /// (Integer, Long Integer or Text).
        /// For normal uses (online expressions), we need to be rigid so we don't casting overflows in backend functions. Examples: If the source type is a long integer
        /// and the required type is an integer, this function will return truncation warning because this loses valuable data.
        /// </summary>
        /// <param name="requiredType"></param>
        /// <param name="sourceType"></param>
        /// <param name="forTestValue"></param>
        /// <returns></returns>
        public static TypeCastResult ImplicitCasting(ExpressionTypeReference requiredType, ExpressionTypeReference sourceType, bool forTestValue)
        {
            // In the lenient test-value mode, an identifier accepts its own basic underlying kind,
            // checked before the general table. Identifier from Integer returns CastOK here even
            // though the table below might reject it.
            if (forTestValue && requiredType != null && sourceType != null)
            {
                if (requiredType.UnderlyingType == TypeKind.Identifier && sourceType.UnderlyingType == TypeKind.Integer
                    || requiredType.UnderlyingType == TypeKind.TextIdentifier && sourceType.UnderlyingType == TypeKind.Text
                    || requiredType.UnderlyingType == TypeKind.LongIntegerIdentifier && sourceType.UnderlyingType == TypeKind.LongInteger)
                    return TypeCastResult.CastOK;
            }

            // GetUnderlyingType takes the reference itself, so a null reference still yields a
            // kind to look up in the table.
            TypeKind finalRequiredTypeUnderlyingType = ExpressionTypeReference.GetUnderlyingType(requiredType);
            TypeKind finalSourceTypeUnderlyingType = ExpressionTypeReference.GetUnderlyingType(sourceType);

            // ValidImplicitCasts maps each required kind to the source kinds it accepts. Any pair
            // missing from that table is an error, and no later check runs.
            if (!FrameworkConstants.ValidImplicitCasts[finalRequiredTypeUnderlyingType].Contains(finalSourceTypeUnderlyingType))
                return TypeCastResult.CastError;

            // Narrowing from Long Integer to Integer is allowed but can lose data, so it gives a
            // warning and not OK.
            if (finalRequiredTypeUnderlyingType == TypeKind.Integer && finalSourceTypeUnderlyingType == TypeKind.LongInteger)
                return TypeCastResult.CastWarning;

            // From here the checks depend on which model types are involved, not only on their
            // underlying kinds.
            IEntityReferenceType requiredEntityRefType = requiredType == null ? null : requiredType.Type as IEntityReferenceType;
            if (requiredEntityRefType != null)
            {
                // Both sides are entity references. The result depends on the referenced entities,
                // not just on the identifier kind.
                if (sourceType != null && sourceType.Type is IEntityReferenceType)
                {
                    // When either entity is unknown, the references are compatible as long as both or neither use text identifiers.
                    if (requiredEntityRefType.EntityKey == null || ((IEntityReferenceType)sourceType.Type).EntityKey == null)
                    {
                        // Example: both sides are Identifier, or both are TextIdentifier, so the
                        // result is CastOK. If only one side is TextIdentifier, the code falls
                        // through to the stricter comparison below.
                        if ((finalRequiredTypeUnderlyingType == TypeKind.TextIdentifier) == (finalSourceTypeUnderlyingType == TypeKind.TextIdentifier))
                            return TypeCastResult.CastOK;
                    }

                    // Both the underlying kind and the entity compatibility must match for OK. Any
                    // other mismatch between two references is only a warning.
                    if (finalRequiredTypeUnderlyingType == finalSourceTypeUnderlyingType &&
                        requiredEntityRefType.CanReceiveAssignmentFromWithoutWarning((IEntityReferenceType)sourceType.Type))
                    {
                        return TypeCastResult.CastOK;
                    }
                    else
                    {
                        return TypeCastResult.CastWarning;
                    }
                }

                // Widening a plain Identifier into a Long Integer identifier reference loses
                // nothing, so it is accepted without warning.
                if (finalRequiredTypeUnderlyingType == TypeKind.LongIntegerIdentifier &&
                    finalSourceTypeUnderlyingType == TypeKind.Identifier)
                {
                    return TypeCastResult.CastOK;
                }

                // Any other source, such as a plain Integer passed where an entity reference is
                // required, passed the table but gets a warning.
                return TypeCastResult.CastWarning;
            }

            // Two different record types are accepted only through the source record's own
            // declared implicit cast. Otherwise the result is CastInvalidRecords, not a plain
            // error.
            AbstractRecord requiredRecord = requiredType.GetTypeAsSpecificType<AbstractRecord>();
            AbstractRecord sourceRecord = sourceType.GetTypeAsSpecificType<AbstractRecord>();
            if (requiredRecord != null && sourceRecord != null && requiredRecord != sourceRecord)
            {
                if (sourceRecord.HasImplicitCastTo(requiredRecord))
                    return TypeCastResult.CastOK;
                else
                    return TypeCastResult.CastInvalidRecords;
            }

            IRecordListType requiredRecordList = requiredType.GetTypeAsSpecificType<IRecordListType>();
            IRecordListType sourceRecordList = sourceType.GetTypeAsSpecificType<IRecordListType>();
            // Record lists conflict only when the required list names an element type that differs
            // from the source's. A required list with a null element type accepts any source list.
            if (requiredRecordList != null && sourceRecordList != null && requiredRecordList.ElementType != null && requiredRecordList.ElementType != sourceRecordList.ElementType)
                return TypeCastResult.CastInvalidRecords;

            return TypeCastResult.CastOK;
        }

        public static TypeCastResult ImplicitCasting(
            AbstractType requiredType,
            ExpressionTypeReference sourceType)
        {
            // These overloads wrap model types in ExpressionTypeReference, keeping null as null,
            // and delegate to the strict rules.
            return ImplicitCasting(requiredType == null ? null : new ExpressionTypeReference(requiredType), sourceType);
        }

        public static TypeCastResult ImplicitCasting(
            AbstractType requiredType,
            AbstractType sourceType)
        {
            return ImplicitCasting(requiredType, sourceType == null ? null : new ExpressionTypeReference(sourceType));
        }

        public static TypeCastResult ImplicitCasting(
            ESpace ownerEspace,
            BridaNia.RuntimeCommon.TypeKind requiredUnderlyingType,
            ExpressionTypeReference sourceType)
        {
            // Only basic kinds can be mapped to an eSpace type. The owner eSpace supplies the
            // concrete basic type for the kind.
            Debug.Assert(requiredUnderlyingType.IsBasicType());

            return ImplicitCasting(ownerEspace.GetBasicTypeForUnderlyingType(requiredUnderlyingType), sourceType);
        }

        /// <summary>
        /// Returns true if types are identical or sourceType has a cast to the target type.
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static bool HasImplicitCastTo(AbstractType sourceType, AbstractType targetType, TypeCompatibility compatibilityCriteria)
        {
            // Without AllowImplicitCasts this returns false even for identical types. IsSubtypeOf
            // checks identity first for that reason.
            if (!compatibilityCriteria.HasFlag(TypeCompatibility.AllowImplicitCasts))
                return false;

            // The argument order is swapped on purpose: ImplicitCasting takes the required
            // (target) type first.
            TypeCastResult _ = ImplicitCasting(targetType, sourceType);
            // A warning counts as compatible only when the caller also sets AllowWarnings.
            return _ == TypeCastResult.CastOK
                || (_ == TypeCastResult.CastWarning && compatibilityCriteria.HasFlag(TypeCompatibility.AllowWarnings));
        }

        /// <summary>
        /// Returns true if this type is identical o is a subtype of the other type.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool IsSubtypeOf(AbstractType other, TypeCompatibility compatibilityCriteria = TypeCompatibility.Strict)
        {
            // Reference equality short-circuits, so a type is always its own subtype whatever the
            // compatibility flags.
            if (this == other)
                return true;
            if (HasImplicitCastTo(this, other, compatibilityCriteria))
                return true;
            return false;
        }

        /// <summary>
        /// No-op hook. Subclasses override it to refresh scope caches of objects that refer to
        /// them.
        /// </summary>
        public virtual void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        { }

        /// <summary>
        /// Types that contain no record reference return themselves unchanged. Subclasses override
        /// this to substitute records.
        /// </summary>
        public virtual AbstractType GetTypeWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            return this;
        }

        public object GetDefaultValue()
        {
            // Gives runtime default values keyed on the underlying kind. Kinds not listed fall
            // through to the generic check below.
            switch (UnderlyingType)
            {
                case TypeKind.Text:
                case TypeKind.PhoneNumber:
                case TypeKind.Email:
                    return string.Empty;

                case TypeKind.Integer:
                case TypeKind.LongInteger:
                    // Both Integer and Long Integer return a boxed int 0, not a long.
                    return 0;

                case TypeKind.Decimal:
                case TypeKind.Currency:
                    return 0M;

                case TypeKind.Boolean:
                    return false;

                case TypeKind.LongIntegerIdentifier:
                case TypeKind.Identifier:
                    // Identifier kinds use the runtime's null-identifier values, not 0 or an empty
                    // string.
                    return BridaNia.RuntimeCommon.ScriptableBuiltInFunction.NullIdentifier();

                case TypeKind.TextIdentifier:
                    return BridaNia.RuntimeCommon.ScriptableBuiltInFunction.NullTextIdentifier();

                case TypeKind.Date:
                case TypeKind.DateTime:
                case TypeKind.Time:
                    return BridaNia.RuntimeCommon.ScriptableBuiltInFunction.NullDate();

                case TypeKind.BinaryData:
                    return BridaNia.RuntimeCommon.EmptyArray<byte>.Instance;

                case TypeKind.Object:
                    return null;

                case TypeKind.Record:
                case TypeKind.RecordList:
                    return null;
            }

            // Generic types have no fixed kind listed above, so they default to null instead of
            // throwing.
            if (this is AbstractGenericType) return null;

            // Any other kind has no default defined, and the caller gets
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        public string GetDefaultValueAsString()
        {
            // Kinds listed here need an expression literal or built-in call, because ToString of
            // the runtime default would not be valid expression text. Example: Text gives the
            // two-character string "", not an empty string.
            switch (UnderlyingType)
            {
                case TypeKind.Text:
                case TypeKind.PhoneNumber:
                case TypeKind.Email:
                    return "\"\"";

                case TypeKind.LongIntegerIdentifier:
                case TypeKind.Identifier:
                    return "NullIdentifier()";

                case TypeKind.TextIdentifier:
                    return "NullTextIdentifier()";

                case TypeKind.Date:
                case TypeKind.DateTime:
                case TypeKind.Time:
                    return "NullDate()";

                case TypeKind.BinaryData:
                    return "NullBinary()";
            }

            // Other kinds use ToString of GetDefaultValue: Integer gives "0" and Boolean gives
            // "False". Record and Object give null, and a kind GetDefaultValue rejects still
            // throws.
            object o = GetDefaultValue();
            return o == null ? null : o.ToString();
        }

        public static bool IsAnonymousType(string tagName)
        {
            // A tag name counts as anonymous only if it is in the fixed ModelConstants set.
            return ModelConstants.AnonymousTypesTags.Contains(tagName);
        }

        protected virtual Guid CalculateUniqueId()
        {
            // Basic and generic types get an id derived from their key alone, so every eSpace
            // produces the same value for them.
            if (AbstractTypeKind.IsBasicType || this is AbstractGenericType)
                return AnonymousStructureSpec.GetUniqueIdentifierForBasicType(Key);

            ITopLevelReferenceElement asTopLevelRef = this as ITopLevelReferenceElement;
            if (asTopLevelRef != null)
            {
                // A top-level reference with no original key, or only the dummy key, has no stable
                // identity yet. UndefinedUniqueId marks the id as not yet known, and
                // InvalidateUniqueIdIfUndefined can later force a recompute.
                if (asTopLevelRef.OriginalKey == null || asTopLevelRef.OriginalKey == ObjectKey.Dummy)
                    return UndefinedUniqueId;
            }

            // For keys that need a parent to be unique, the parent's original key must be known
            // too, otherwise the id would not be stable.
            if (Key.NeedsParent)
            {
                IUserVisibleReferenceElement parentUserVisibleRef = GetParent() as IUserVisibleReferenceElement;
                if (parentUserVisibleRef != null && parentUserVisibleRef.OriginalKey == null)
                    return UndefinedUniqueId;
            }

            // The normal case hashes the database form of the global object key into a Guid, so
            // the same global key always gives the same id.
            return BridaNia.RuntimeCommon.Cryptography.Insecure.MD5GuidHelper.ToGuidUsingDefaultEncoding(GetGlobalObjectKey().DatabaseValue());
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // The base refresh runs first, so the state the notifications below see is already
            // refreshed.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(UniqueIdPropertyMetadata))
            {
                // When we have a user visible element with a dummy original key, the unique type is calculated using the
                // parents original key. This could lead to the scenario where the type is marked as valid,
                // but the element referencing it is not. To overcome this problem we invalidate unique id on all
                // top level elements referencing this type, so they are properly validated.

                Referers.Apply(r =>
                {
                    // Each referer is mapped to its nearest top-level referenceable element, or
                    // itself, which is the unit the eSpace revalidates.
                    var topLevelRef = r.FindParentOrSelf<ITopLevelReferenceableElement>();
                    if (topLevelRef != null)
                    {
                        // A new visited set per referer means notifications for different referers
                        // do not suppress each other.
                        var alreadyVisited = new HashSet<ITopLevelReferenceableElement>();
                        OwnerESpace.OnTopLevelReferenceableElementChanged(topLevelRef, alreadyVisited);
                    }
                });
            }
        }

        internal void InvalidateUniqueIdIfUndefined()
        {
            // Only an already computed id equal to UndefinedUniqueId is dropped. An invalid id, or
            // a real one, is left as it is.
            if (UniqueIdValueIsValid && _uniqueId == AbstractType.UndefinedUniqueId)
                InvalidateUniqueId();
        }

        /// <summary>
        /// Write-only access for subclasses to the private validity flag, which keeps the
        /// invalidation notification in its setter.
        /// </summary>
        protected bool UniqueIdIsValid
        {
            set
            {
                UniqueIdValueIsValid = value;
            }
        }

        /// <summary>
        /// Returns deferred expression fixes for the caller to run, or null when there are none.
        /// The attribute rename below is applied right away, before the fixes are built.
        /// </summary>
        internal static IEnumerable<Action> HandleTypeChange(AbstractObject obj, AbstractType oldType, AbstractType newType)
        {
            if (oldType == null || newType == null)
                return null;

            HandleAnonymousStructureAttributeRename(obj, oldType, newType);
            return HandleNamedAndAnonymousTypeChange(obj, oldType, newType);
        }

        /// <summary>
        /// List types are unwrapped to their element records, so changing a list of a structure is
        /// handled like changing the structure itself.
        /// </summary>
        private static IEnumerable<Action> HandleNamedAndAnonymousTypeChange(AbstractObject obj, AbstractType oldType, AbstractType newType)
        {
            AbstractRecord oldElementType;
            AbstractRecord newElementType;
            if (oldType is ListType && newType is ListType)
            {
                oldElementType = ((ListType)oldType).ElementType as AbstractRecord;
                newElementType = ((ListType)newType).ElementType as AbstractRecord;
            }
            else
            {
                oldElementType = oldType as AbstractRecord;
                newElementType = newType as AbstractRecord;
            }

            if (oldElementType == null || newElementType == null)
                return null;

            // Only a switch between a named record and that record's own singleton anonymous
            // structure is handled. Any other pair of records returns null.
            if (oldElementType is AnonymousStructure &&
                newElementType is AbstractNamedRecord &&
                ((AbstractNamedRecord)newElementType).SingletonAnonymousStructure == oldElementType)
            {
                return HandleSingletonAnonymousStructureToNamedRecordChange(obj, (AbstractNamedRecord)newElementType);
            }
            else if (oldElementType is AbstractNamedRecord &&
                newElementType is AnonymousStructure &&
                ((AbstractNamedRecord)oldElementType).SingletonAnonymousStructure == newElementType)
            {
                return HandleNamedRecordToSingletonAnonymousStructureChange(obj, (AbstractNamedRecord)oldElementType);
            }

            return null;
        }

        /// <summary>
        /// For each referring expression, removes the singleton field step from attribute paths, so
        /// the expressions now reach the attributes directly on the named record.
        /// </summary>
        private static IEnumerable<Action> HandleSingletonAnonymousStructureToNamedRecordChange(AbstractObject obj, AbstractNamedRecord namedRecord)
        {
            // User changed an anonymous structure to a named record.
            // Fix in advance the expressions that refer to the structure so that the user doesn't see the structure casting errors
            List<Action> updateExprActions = null;

            // The singleton field is read before the change, so its locations can still be found
            // in the old expression text.
            AnonymousStructureAttribute origSingletonAnonymousStructField = namedRecord.SingletonAnonymousStructureField;
            // Distinct stops an expression that is listed several times among referers from
            // producing duplicate actions.
            foreach (ParsedExpression expr in obj.Referers.OfType<ParsedExpression>().Distinct())
            {
                string exprText = expr.GetText();
                string exprTextWithFix = exprText;

                // Edits go from the last location to the first, so removing text never shifts the
                // start of a location not yet processed.
                IEnumerable<TextSelection> locs = expr.GetReferedObjectLocations(origSingletonAnonymousStructField, obj).OrderByDescending(l => l.SelectionStart);
                // Cuts out the field reference together with the character just before it. For
                // example, "V.F.A", where F is the field at index 2, becomes "V.A".
                foreach (TextSelection loc in locs)
                    exprTextWithFix = exprTextWithFix.Substring(0, loc.SelectionStart - 1) + exprTextWithFix.Substring(loc.SelectionStart + loc.SelectionLength);

                // An action is queued only when the text changed. The list stays null when no
                // expression needs fixing.
                if (exprTextWithFix != exprText)
                {
                    if (updateExprActions == null)
                        updateExprActions = new List<Action>();
                    // The closure captures the fixed text and the expression. Nothing changes
                    // until the caller invokes it, and then it registers the expression with
                    // UndoManager as healed.
                    updateExprActions.Add(() =>
                    {
                        AbstractExpression.SetExpression(expr.GetParent(), expr.AssociatedProperty, exprTextWithFix);
                        UndoManager.RegisterHealedObject(expr);
                    });
                }
            }

            return updateExprActions;
        }

        /// <summary>
        /// The reverse of the change above. Each reference to one of the named record's attributes
        /// gets the singleton field name put in front of it.
        /// </summary>
        private static IEnumerable<Action> HandleNamedRecordToSingletonAnonymousStructureChange(AbstractObject obj, AbstractNamedRecord namedRecord)
        {
            // User changed an named record to a anonymous structures.
            // Fix in advance the expressions that refer to the attributes of that structure so that the user doesn't see the record attribute no defined errors errors
            List<Action> updateExprActions = null;

            foreach (ParsedExpression expr in obj.Referers.OfType<ParsedExpression>().Distinct())
            {
                string exprText = expr.GetText();
                string exprTextWithFix = exprText;

                // Collects the locations of every attribute of the record across the expression,
                // sorted from last to first so inserts do not shift the start of earlier
                // locations.
                IEnumerable<TextSelection> locs = namedRecord.GetAttributes().SelectMany(attr => expr.GetReferedObjectLocations(attr, obj)).OrderByDescending(l => l.SelectionStart);

                // Inserts "Field." at the attribute's start. For example, "Rec.Name" with Name at
                // index 4 becomes "Rec.Field.Name".
                foreach (TextSelection loc in locs)
                    exprTextWithFix = exprTextWithFix.Substring(0, loc.SelectionStart) + namedRecord.SingletonAnonymousStructureField.Name + "." + exprTextWithFix.Substring(loc.SelectionStart);

                if (exprTextWithFix != exprText)
                {
                    if (updateExprActions == null)
                        updateExprActions = new List<Action>();
                    updateExprActions.Add(() =>
                    {
                        AbstractExpression.SetExpression(expr.GetParent(), expr.AssociatedProperty, exprTextWithFix);
                        UndoManager.RegisterHealedObject(expr);
                    });
                }
            }

            return updateExprActions;
        }

        /// <summary>
        /// Detects a single renamed attribute between two versions of an anonymous structure and
        /// rebinds expressions that referenced the old attribute to the new one.
        /// </summary>
        private static void HandleAnonymousStructureAttributeRename(AbstractObject obj, AbstractType oldType, AbstractType newType)
        {
            AnonymousStructure oldStructure;
            AnonymousStructure newStructure;
            if (oldType is ListType && newType is ListType)
            {
                oldStructure = ((ListType)oldType).ElementType as AnonymousStructure;
                newStructure = ((ListType)newType).ElementType as AnonymousStructure;
            }
            else
            {
                oldStructure = oldType as AnonymousStructure;
                newStructure = newType as AnonymousStructure;
            }

            // A rename keeps the number of attributes the same. Different counts mean attributes
            // were added or removed, so nothing is rebound.
            if (oldStructure == null || newStructure == null || oldStructure.Attributes.Count != newStructure.Attributes.Count)
                return;

            // We will find the two most similar attributes between the structures. We know for sure there is at least
            // one renamed attribute which has the same name, this is:
            // Structure1: attr1, attr2, attr3
            //      unchanged ------------^
            // Structure2: attr1, attr2, attr4

            var attributesAOldStructure = oldStructure.Attributes;
            var attributesFromNewStructure = newStructure.Attributes;

            // The old attribute is the one whose name is missing from the new structure. If the
            // helper returns no attribute, nothing is rebound.
            var newAttrsNames = attributesFromNewStructure.Select(a => a.Name).LegacyToHashSet();
            var attrFromOldStruct = attributesAOldStructure.FirstIfSingleOrDefault(a => !newAttrsNames.Contains(a.Name));

            if (attrFromOldStruct == null)
                return;

            // Likewise, the new attribute is the one whose name is missing from the old structure.
            // Both must be found to treat the change as a rename.
            var oldAttrsNames = attributesAOldStructure.Select(a => a.Name).LegacyToHashSet();
            var attrFromNewStruct = attributesFromNewStructure.FirstIfSingleOrDefault(a => !oldAttrsNames.Contains(a.Name));

            if (attrFromNewStruct == null)
                return;

            // Handles all the occurrences of the exprReferencingAttribute (legacy imports don't have this,
            // but when the structure is updated manually, using the update from server button, or when the user changes the structure in the
            // non legacy UI, this event will be triggered, and those legacy expr will have a reference to the attribute,
            // however since it will not be found in the new structure version it will be lost.
            // So the goal here is to search for exprs that refer the attribute that no longer exists in the structure and tries to replace it by the attr of the structure
            // we found using the first algo.
            foreach (var expr in obj.Referers.OfType<ParsedExpression>().ToArray())
                expr.ReplaceReferencesWithoutRebind(attrFromOldStruct, attrFromNewStruct, obj);
        }

        #endregion

        #region IDraggableType Members

        BridaNia.Model.Plugins.TypeKind ServiceStudio.PluginAPI.Model.IType.TypeKind
        {
            // Maps the model kind to the plugin API's kind enumeration.
            get { return UnderlyingType.AsPlugInTypeKind(); }
        }

        ServiceStudio.PluginAPI.Model.IType ServiceStudio.PluginAPI.Model.IType.ListElementType
        {
            get
            {
                // Returns PluginNoneType.Instance instead of null for a non-list, or a list with
                // no element type, so plugin code can keep querying without null checks.
                return (this is ListType && ((ListType)this).ElementType != null)
                    ? ((ListType)this).ElementType
                    : PluginNoneType.Instance;

            }
        }
        #endregion IDraggableType Members

        #region IExpressible consts

        /// <summary>
        /// Defaults to the real underlying kind. Subclasses can show a different kind in the
        /// properties presenter.
        /// </summary>
        public virtual TypeKind UnderlyingTypeForPropertiesPresenter
        {
            get
            {
                return UnderlyingType;
            }
        }

        public virtual string ShortDisplayName
        {
            get
            {
                return DisplayName;
            }
        }

        internal virtual string TypeNameForConversionBuiltInFunction
        {
            // Converts the type name with FixName(false) for use in conversion built-in function
            // names.
            get { return Name.FixName(false); }
        }

        #endregion


        #region Validation

        /// <summary>
        /// No-op by default. Subclasses that need to check their definition override it.
        /// </summary>
        public virtual void ValidateTypeDefinition(global::ServiceStudio.Model.Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
        { }
        #endregion

        internal override bool ShouldSaveCompilationHash
        {
            // Only anonymous types store their compilation hash.
            get { return this is IAnonymousType; }
        }

        private bool CalculateIsDisabled()
        {
            // The cache lives in the eSpace's auxiliary command state under DisabledTypesCacheId,
            // so all types in the eSpace share results for as long as that state is kept.
            var ignoredTypes = OwnerESpace.GetOrCreateAuxCommandState<Dictionary<IType, bool>>(ESpace.DisabledTypesCacheId);
            return ShouldIgnoreType(this, ignoredTypes);
        }

        /// <summary>
        /// A type is ignored when it is null or unknown, or when it contains such a type. Each
        /// answer is stored in ignoredTypes so each type is evaluated once per cache.
        /// </summary>
        private bool ShouldIgnoreType(IType t, Dictionary<IType, bool> ignoredTypes)
        {
            // A missing type, such as a list without an element type, counts as ignored.
            if (t == null)
                return true;

            bool res;
            if (ignoredTypes.TryGetValue(t, out res))
            {
                return res;
            }

            if (t is BasicTypes.UnknownRecord || t is BasicTypes.UnknownList || t is BasicTypes.UnknownRecordList)
            {
                res = true;
            }
            else if (t is ListType)
            {
                // A list takes the answer of its element type. Example: a list of UnknownRecord
                // gives true.
                res = ShouldIgnoreType(((ListType)t).ElementType, ignoredTypes);
            }
            else if (t is AnonymousStructure)
            {
                // A structure is ignored as soon as any attribute type is ignored, checked
                // recursively.
                res = ((AnonymousStructure)t).Attributes.Any(attr => ShouldIgnoreType(attr.Type, ignoredTypes));
            }
            else
            {
                res = false;
            }

            // Stores the answer for both outcomes, so later queries for false types are answered
            // from the cache as well.
            ignoredTypes[t] = res;
            return res;
        }

        public abstract AbstractTypeKind AbstractTypeKind { get; }

        /// <summary>
        /// Sealed, so every type reports its object kind through AbstractTypeKind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractTypeKind; }
        }

        #region Cached properties

        /// <summary>
        /// Writes the cached id only when it changes. Under the write lock, CreateChangeField is
        /// given the field's getter and setter before the write, and listeners hear of the change
        /// through OnPropertyUpdate. The reason parameter is not used here.
        /// </summary>
        private void SetUniqueId(Guid value, SetReason reason)
        {
            if (_uniqueId == value)
                return;

            EnterWriteLock();
            try
            {
                Operations.CreateChangeField<AbstractType, Guid>(this, _uniqueIdGetter, _uniqueIdSetter, UniqueIdPropertyDescriptor.PropertyCSharpType);
                _uniqueId = value;
                OnPropertyUpdate(UniqueIdPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same pattern as SetUniqueId, for the IsDisabled flag.
        /// </summary>
        private void SetIsDisabled(bool value, SetReason reason)
        {
            if (_isDisabled == value)
                return;

            EnterWriteLock();
            try
            {
                Operations.CreateChangeField<AbstractType, bool>(this, _isDisabledGetter, _isDisabledSetter, IsDisabledPropertyDescriptor.PropertyCSharpType);
                _isDisabled = value;
                OnPropertyUpdate(IsDisabledPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public Guid UniqueId
        {
            get
            {
                // The refresh is attempted only when the eSpace allows it and the shared lock on
                // the Command type can be taken without waiting. Otherwise the last stored value
                // is returned, which may be stale.
                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        // The lock is released only on the branch where TryEnter succeeded.
                        Monitor.Exit(typeof(Command));
                    }
                }
                return _uniqueId;
            }
            protected set
            {
                // Goes through SetUniqueId, so assigning an equal value makes no change record and
                // no notification.
                SetUniqueId(value, SetReason.PropertyChanged);
            }
        }

        public bool IsDisabled
        {
            get
            {
                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        Monitor.Exit(typeof(Command));
                    }
                }
                return _isDisabled;
            }
            protected set
            {
                SetIsDisabled(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Always true for types.
        /// </summary>
        public override bool SkipValidation
        {
            get { return true; }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance: the base descriptors followed by UniqueId and
                // IsDisabled.
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[] { UniqueIdPropertyDescriptor, IsDisabledPropertyDescriptor }).ToArray();
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // The two names handled here are checked before the base lookup.
            if (name == UniqueIdPropertyDescriptor.Name)
                return UniqueIdPropertyDescriptor;
            if (name == IsDisabledPropertyDescriptor.Name)
                return IsDisabledPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        protected AbstractType(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        public override void OnAfterInit()
        {
            // Invalidating after init means the first read of UniqueId or IsDisabled computes a
            // real value, not the defaults.
            base.OnAfterInit();
            InvalidateAllCacheProperties();
        }

        protected AbstractType(ObjectKey key) : base(key)
        { }

        protected internal AbstractType(AbstractObject parent, ObjectKey key) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractType(IUndoDeserializer reader) : base(reader)
        {
            // Reads the four fields in the order Serialize writes them for undo: id, its validity,
            // disabled flag, its validity.
            reader.Read(out _uniqueId);
            reader.Read(out _uniqueIdValueIsValid);
            reader.Read(out _isDisabled);
            reader.Read(out _isDisabledValueIsValid);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Validity flags are written only for undo. Ordinary serialization stores only the
            // values.
            if (writer.ShouldSerialize(UniqueIdPropertyMetadata))
            {
                writer.Write(_uniqueId);
                if (writer.ForUndo)
                    writer.Write(_uniqueIdValueIsValid);
            }
            if (writer.ShouldSerialize(IsDisabledPropertyMetadata))
            {
                writer.Write(_isDisabled);
                if (writer.ForUndo)
                    writer.Write(_isDisabledValueIsValid);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // A property saved with its WasSkipped marker loads with its validity flag false, so
            // the value is recomputed on the next refresh.
            _uniqueId = loader.GetGuid(UniqueIdPropertyMetadata);
            _uniqueIdValueIsValid = !loader.GetBoolean(UniqueIdWasSkippedPropertyMetadata);
            _isDisabled = loader.GetBoolean(IsDisabledPropertyMetadata);
            _isDisabledValueIsValid = !loader.GetBoolean(IsDisabledWasSkippedPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Saves either the value or a true WasSkipped marker, never both, which
            // LoadPropertyAttributes turns back into a validity flag.
            if (saver.ShouldSave(this, UniqueIdPropertyMetadata))
                saver.AddAttribute(UniqueIdPropertyMetadata, _uniqueId);
            else
                saver.AddAttribute(UniqueIdWasSkippedPropertyMetadata, true);

            if (saver.ShouldSave(this, IsDisabledPropertyMetadata))
                saver.AddAttribute(IsDisabledPropertyMetadata, _isDisabled);
            else
                saver.AddAttribute(IsDisabledWasSkippedPropertyMetadata, true);
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, raises property updates only for properties the merge actually set.
            if (wasSet(UniqueIdPropertyMetadata))
                OnPropertyUpdate(UniqueIdPropertyMetadata);
            if (wasSet(IsDisabledPropertyMetadata))
                OnPropertyUpdate(IsDisabledPropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Match.ForeignObject is the other side of the merge. Its values are read through the
            // public getters, which may refresh that object's cache first.
            var foreign = (AbstractType)Match.ForeignObject;

            // Skipped properties are recorded for the caller instead of being copied.
            if (Match.SkipProperty(UniqueIdPropertyMetadata))
                skippedProperties.Add(UniqueIdPropertyMetadata);
            else
                SetUniqueId(foreign.UniqueId, SetReason.Merge);

            if (Match.SkipProperty(IsDisabledPropertyMetadata))
                skippedProperties.Add(IsDisabledPropertyMetadata);
            else
                SetIsDisabled(foreign.IsDisabled, SetReason.Merge);
        }

        /// <summary>
        /// Setting the flag to false notifies the eSpace on every call, even when the flag is
        /// already false. The change is recorded and stored only when the value really differs.
        /// </summary>
        private bool UniqueIdValueIsValid
        {
            get { return _uniqueIdValueIsValid; }
            set
            {
                if (!value)
                    OwnerESpace.OnCachePropertyInvalidation(this);
                if (value != _uniqueIdValueIsValid)
                {
                    Operations.CreateChangeField<AbstractType, bool>(this, _uniqueIdValueIsValidGetter, _uniqueIdValueIsValidSetter, typeof(bool));
                    _uniqueIdValueIsValid = value;
                }
            }
        }

        private void AfterInvalidateUniqueId()
        {
            // Types that depend on this id are anonymous structures whose attributes use this
            // type, and list types that refer to it. Their ids are invalidated as well.
            var dependentTypes = this.ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Cast<AbstractType>()
                .Concat(this.ReferersOfType<ListType>().Cast<AbstractType>())
                .Distinct();

            foreach (AbstractType dependentType in dependentTypes)
                dependentType.InvalidateUniqueId();
        }

        internal void InvalidateUniqueId()
        {
            // The flag is cleared before the dependents are invalidated, so this type is already
            // marked invalid when they are processed.
            UniqueIdValueIsValid = false;
            AfterInvalidateUniqueId();
        }

        private bool IsDisabledValueIsValid
        {
            get { return _isDisabledValueIsValid; }
            set
            {
                if (!value)
                    OwnerESpace.OnCachePropertyInvalidation(this);
                if (value != _isDisabledValueIsValid)
                {
                    Operations.CreateChangeField<AbstractType, bool>(this, _isDisabledValueIsValidGetter, _isDisabledValueIsValidSetter, typeof(bool));
                    _isDisabledValueIsValid = value;
                }
            }
        }

        internal void InvalidateIsDisabled()
        {
            IsDisabledValueIsValid = false;
        }

        /// <summary>
        /// Clears both caches after the base caches. Nothing is recomputed until the next refresh.
        /// </summary>
        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();
            InvalidateUniqueId();
            InvalidateIsDisabled();
        }

        internal override bool HasInvalidCacheProperties
        {
            // True if any cached value, in the base or here, needs recomputing.
            get { return base.HasInvalidCacheProperties || !UniqueIdValueIsValid || !IsDisabledValueIsValid; }
        }

        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();
            // The flag is set to true before the calculation. A read of the same property during
            // the calculation then sees a valid flag and does not start the refresh again.
            if (!UniqueIdValueIsValid)
            {
                UniqueIdValueIsValid = true;
                UniqueId = CalculateUniqueId();
            }
            if (!IsDisabledValueIsValid)
            {
                IsDisabledValueIsValid = true;
                IsDisabled = CalculateIsDisabled();
            }
        }

        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // Sets the backing fields directly, bypassing the setters, so no change is recorded
            // and the eSpace is not notified.
            _uniqueIdValueIsValid = true;
            _isDisabledValueIsValid = true;
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported and merged objects may carry values computed elsewhere, so their caches are
            // invalidated before the base refresh.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                InvalidateAllCacheProperties();
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The lazy static list holds the two properties this class declares.
                // PropertyCollection reads it inside its own lock.
                if (specificProperties == null)
                    specificProperties = new List<IPropertyDescriptor> { UniqueIdPropertyDescriptor, IsDisabledPropertyDescriptor };
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractType))
                {
                    // Stays empty here. The full collection is inherited items, then specific
                    // ones, then reordered by CustomizePropertiesOrder.
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            // Each filter keeps only referers whose type, or element type, is this one. Those
            // referers then drop their compilation-interface hash, because it depends on this
            // type's interface.
            this.ReferersOfType<Variables.AbstractGenericInputParameter>().Where(p => p.Type == this)
                .Apply(p => p.InvalidateHashes(HashType.CompilationInterface));
            this.ReferersOfType<Variables.AbstractGenericOutputParameter>().Where(p => p.Type == this)
                .Apply(p => p.InvalidateHashes(HashType.CompilationInterface));
            this.ReferersOfType<AnonymousStructureAttribute>().Where(attr => attr.Type == this)
                .Apply(attr => attr.InvalidateHashes(HashType.CompilationInterface));
            this.ReferersOfType<ListType>().Where(list => list.ElementType == this)
                .Apply(list => list.InvalidateHashes(HashType.CompilationInterface));
        }

        #endregion

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal class PluginNoneType : ServiceStudio.PluginAPI.Model.IType
        {
            #region Not supported methods

            IEnumerable<IObjectSignature> IObjectSignature.Children { get { throw new InvalidOperationException(); } }
            IEnumerable<T> IObjectSignature.GetAllDescendantsOfType<T>() { throw new InvalidOperationException(); }
            IGlobalKey IObjectSignature.GlobalKey { get { throw new InvalidOperationException(); } }
            IKey IObjectSignature.ObjectKey { get { throw new InvalidOperationException(); } }
            IObjectSignature IObjectSignature.Parent { get { throw new InvalidOperationException(); } }
            IESpace IObjectSignature.GetESpace() { throw new InvalidOperationException(); }
            /// <summary>
            /// GetInterface returns null and IsValid returns true instead of throwing, so generic
            /// checks can pass over this placeholder.
            /// </summary>
            Type IObjectSignature.GetInterface() { return null; }
            bool IObjectSignature.IsValid { get { return true; } }
            IEnumerable<IValidationMessage> IObjectSignature.GetValidationMessages(bool includeMessagesFromDescendants) { throw new InvalidOperationException(); }
            String IObjectSignature.Digest { get { throw new InvalidOperationException(); } }
            bool IObjectSignature.WasDeleted { get { throw new InvalidOperationException(); } }

            #endregion

            #region Supported methods

            private PluginNoneType() { }

            /// <summary>
            /// The single shared instance. The constructor is private, so no other instance can be
            /// made.
            /// </summary>
            public static PluginNoneType Instance = new PluginNoneType();

            #region IDraggableType Members

            public IStructureType ReferedStructure
            {
                get { return null; }
            }

            public bool IsAnonymousStructure
            {
                get { return false; }
            }

            public ServiceStudio.PluginAPI.Model.IType ListElementType
            {
                // Returns itself, so chained element-type queries on the placeholder never reach
                // null.
                get { return Instance; }
            }


            #endregion

            #endregion

            /// <summary>
            /// The only kind this placeholder reports is None.
            /// </summary>
            public BridaNia.Model.Plugins.TypeKind TypeKind { get { return BridaNia.Model.Plugins.TypeKind.None; } }

            public string Key { get { throw new InvalidOperationException(); } }

            public string Name { get { throw new InvalidOperationException(); } }

            public void Delete()
            {
                throw new InvalidOperationException();
            }

            public IModelObject GetParent()
            {
                throw new InvalidOperationException();
            }

            public IEspace GetOwnerEspace()
            {
                throw new InvalidOperationException();
            }

            public object GetPropertyValue(string propertyName)
            {
                throw new InvalidOperationException();
            }

            public void SetPropertyValue(string propertyName, object value)
            {
                throw new InvalidOperationException();
            }

            public bool IsInside<T>()
                where T : IModelObject
            {
                // These containment checks return false, since the placeholder has no parent.
                return false;
            }

            public bool IsOrIsInside<T>()
                where T : IModelObject
            {
                return false;
            }

            public bool IsOrIsInsideObjectWithDescriptor<T>()
                where T : ICustomObjectDescriptor
            {
                return false;
            }

            public bool IsInsideObjectWithDescriptor<T>()
                where T : ICustomObjectDescriptor
            {
                return false;
            }

            public void ForceValidate()
            {
                throw new InvalidOperationException();
            }
        }
        #region Scope

        /// <summary>
        /// Scope cache for types, which adds no entries beyond the base object's.
        /// </summary>
        protected class AbstractTypeScopeCache : AbstractObjectScopeCache
        {
            AbstractType Owner { get { return (AbstractType)owner; } }

            public AbstractTypeScopeCache(AbstractType owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for a type. Owner casts the base owner object back to AbstractType.
        /// </summary>
        protected class AbstractTypeScopeEntry : AbstractObjectScopeEntry
        {
            AbstractType Owner { get { return (AbstractType)OwnerObject; } }

            public AbstractTypeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractType owner) : base(parent, context, owner) { }
        }

        #endregion
    }
}
