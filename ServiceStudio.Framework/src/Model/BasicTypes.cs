/*
 * Extension helpers that fetch the eSpace's predefined basic type objects and compute which basic
 * types are compatible with others. Each typed getter asks the eSpace for the type registered
 * under a TypeKind and casts it to the matching class. A mismatch would surface as
 * InvalidCastException. The compatibility helpers build on GetCompatibleBasicTypes, either merging
 * its results for several types or keeping only what they all share.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class BasicTypes
    {
        /// <summary>
        /// Each getter below follows the same pattern, so the cast is the only thing that differs
        /// from one getter to the next.
        /// </summary>
        public static Text GetTextType(this ESpace eSpace)
        {
            return (Text)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Text);
        }

        public static LongInteger GetLongIntegerType(this ESpace eSpace)
        {
            return (LongInteger)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.LongInteger);
        }

        public static Integer GetIntegerType(this ESpace eSpace)
        {
            return (Integer)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Integer);
        }

        public static Boolean GetBooleanType(this ESpace eSpace)
        {
            return (Boolean)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Boolean);
        }

        public static Decimal GetDecimalType(this ESpace eSpace)
        {
            return (Decimal)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Decimal);
        }

        public static BinaryData GetBinaryDataType(this ESpace eSpace)
        {
            return (BinaryData)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.BinaryData);
        }

        public static Object GetObjectType(this ESpace eSpace)
        {
            return (Object)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Object);
        }

        public static Date GetDateType(this ESpace eSpace)
        {
            return (Date)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Date);
        }

        public static DateTime GetDateTimeType(this ESpace eSpace)
        {
            return (DateTime)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.DateTime);
        }

        public static Time GetTimeType(this ESpace eSpace)
        {
            return (Time)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Time);
        }

        public static Currency GetCurrencyType(this ESpace eSpace)
        {
            return (Currency)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Currency);
        }

        public static PhoneNumber GetPhoneNumberType(this ESpace eSpace)
        {
            return (PhoneNumber)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.PhoneNumber);
        }

        public static Email GetEmailType(this ESpace eSpace)
        {
            return (Email)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.Email);
        }

        public static EntityIdentifier GetEntityReferenceType(this ESpace eSpace)
        {
            return (EntityIdentifier)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.EntityReference);
        }

        public static TextEntityIdentifier GetTextEntityReferenceType(this ESpace eSpace)
        {
            return (TextEntityIdentifier)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.TextEntityReference);
        }

        public static LongIntegerEntityIdentifier GetLongIntEntityReferenceType(this ESpace eSpace)
        {
            return (LongIntegerEntityIdentifier)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.LongIntegerEntityReference);
        }

        public static AbstractURLSerializableType GetUnknownListType(this ESpace eSpace)
        {
            return (AbstractURLSerializableType)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.UnknownList);
        }

        public static AbstractURLSerializableType GetUnknownRecordType(this ESpace eSpace)
        {
            return (AbstractURLSerializableType)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.UnknownStructure);
        }

        public static AbstractSerializableType GetUnknownRecordListType(this ESpace eSpace)
        {
            return (AbstractSerializableType)eSpace.GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind.UnknownStructureList);
        }

        public static GenericTypes.RecordListGenericType GetRecordListGenericType(this ESpace eSpace)
        {
            // Single throws unless the eSpace's basic types include exactly one
            // RecordListGenericType.
            return eSpace.BasicTypes.OfType<GenericTypes.RecordListGenericType>().Single();
        }

        public static IEntityReferenceType GetEntityReferenceTypeForBasicType(this ESpace eSpace, AbstractType basicType)
        {
            // Checks the plain, text and long-integer entity reference types in that order. It
            // returns the first whose IdentifierType equals basicType, and null when none matches.
            foreach (IEntityReferenceType eRef in new IEntityReferenceType[] { eSpace.GetEntityReferenceType(), eSpace.GetTextEntityReferenceType(), eSpace.GetLongIntEntityReferenceType() })
            {
                if (eRef.IdentifierType == basicType)
                {
                    return eRef;
                }
            }

            return null;
        }

        public static IEnumerable<AbstractType> GetCompatibleBasicTypes(this AbstractType basicType, bool strictBooleanCompatibility)
        {
            // Precondition: only basic types are accepted here.
            DebugExtensions.MustBeTrue(basicType.AbstractTypeKind.IsBasicType);

            // Under strict Boolean compatibility, a Boolean is compatible only with itself and the
            // owner eSpace's Text type, e.g. Boolean yields [Boolean, Text].
            if (strictBooleanCompatibility && basicType.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.Boolean)
            {
                return new AbstractType[] { basicType, basicType.OwnerESpace.GetTextType() };
            }
            else
            {
                // Generic types are excluded, and a candidate is kept only when ImplicitCasting(t,
                // basicType) returns CastOK. The query is lazy, so it reads the eSpace's
                // BasicTypes when it is enumerated.
                return basicType.OwnerESpace.BasicTypes.Where(t => !(t is AbstractGenericType) && AbstractType.ImplicitCasting(t, basicType) == TypeCastResult.CastOK);
            }
        }

        public static IEnumerable<AbstractType> GetCompatibleTypesUnion(bool strictBooleanCompatibility, params AbstractType[] basicTypes)
        {
            // The params array must be set.
            basicTypes.MustBeSet();

            // A HashSet drops types that more than one input reports, so each compatible type
            // appears once.
            var basicCompatibleTypes = new HashSet<AbstractType>();

            foreach (AbstractType type in basicTypes)
            {
                basicCompatibleTypes.AddRange(type.GetCompatibleBasicTypes(strictBooleanCompatibility));
            }

            return basicCompatibleTypes;
        }

        public static IEnumerable<AbstractType> GetCompatibleTypesIntersection(bool strictBooleanCompatibility, IEnumerable<AbstractType> basicTypes)
        {
            // No input types means no compatible types.
            if (basicTypes.IsEmpty())
            {
                return Enumerable.Empty<AbstractType>();
            }

            var result = new C5.ArrayList<AbstractType>();
            // basicTypes is enumerated again by First and Skip, so it must be a sequence that can
            // be read more than once with the same result.
            result.AddAll(basicTypes.First().GetCompatibleBasicTypes(strictBooleanCompatibility));

            foreach (AbstractType type in basicTypes.Skip(1))
            {
                // Each later type narrows the list to the types it also reports. For example,
                // starting sets {X, Y, Z} and {Y, Z, W} leave {Y, Z}.
                result.RetainAll(type.GetCompatibleBasicTypes(strictBooleanCompatibility));
            }

            return result;
        }
    }
}
