/*
 * Picks the concrete type that stands in for a generic placeholder type, using pairs of concrete
 * and generic types. The public method keeps only the pairs that bind the same generic index as
 * the required type, takes the one ranked highest by TypeComparer, and passes it to a private
 * helper. The helper reshapes that type into a record or a record list, to match the kind the
 * expression needs.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class GenericTypeUtils
    {
        /// <summary>
        /// Reshapes the reference type to the kind that currentExpressionType asks for: a record
        /// for Record, a list for List, and the reference unchanged for any other kind. Example:
        /// the reference is a list of R and the current kind is Record, so R is returned.
        /// </summary>
        private static ExpressionTypeReference GetRequiredExpressionTypeBasedOnConcreteReferenceType(ExpressionTypeReference currentExpressionType, ExpressionTypeReference typeUsedForReference)
        {
            AbstractType valueType = typeUsedForReference.Type as AbstractRecord;

            ListType recordListType;

            if (valueType == null)
            {
                recordListType = typeUsedForReference.Type as ListType;
                if (recordListType != null)
                {
                    valueType = recordListType.ElementType;
                }
            }
            else
            {
                recordListType = ((AbstractRecord)valueType).Deprecated_RecordListType;
            }

            // If no record or list can be derived from the reference, the unknown record or record
            // list type of currentExpressionType's OwnerESpace is returned, not null.
            if (currentExpressionType.UnderlyingType == TypeKind.Record)
            {
                return valueType != null ? new ExpressionTypeReference(valueType) : new ExpressionTypeReference(BasicTypes.GetUnknownRecordType(currentExpressionType.Type.OwnerESpace));
            }

            if (currentExpressionType.UnderlyingType == TypeKind.List)
            {
                return recordListType != null ? new ExpressionTypeReference(recordListType) : new ExpressionTypeReference(BasicTypes.GetUnknownRecordListType(currentExpressionType.Type.OwnerESpace));
            }

            return typeUsedForReference;
        }

        // if a concrete type exists that can be used, this will be returned,
        // otherwise the requiredType is returned as is
        public static ExpressionTypeReference GetRequiredConcreteTypeBasedOnConcretizations(IEnumerable<Pair<ExpressionTypeReference, ExpressionTypeReference>> concreteAndGenericTypes, ExpressionTypeReference requiredType)
        {
            if (requiredType == null || !(requiredType.Type is AbstractGenericType) || concreteAndGenericTypes.IsEmpty())
            {
                return requiredType;
            }

            var concreteTypeIndex = ((AbstractGenericType)requiredType.Type).GenericIndex;

            // Pairs with a missing side, or whose two sides compare equal, are dropped. Distinct
            // stops several pairs with the same concrete type from counting more than once before
            // the descending sort picks the top one.
            var lastConcreteTypeForGenericType = concreteAndGenericTypes
                .Where(concretization => concretization.First != null && concretization.Second != null && concretization.First != concretization.Second)
                .Select(concretization => new {concretization, genericType = concretization.Second.Type as AbstractGenericType})
                .Where(a => a.genericType != null && a.genericType.GenericIndex == concreteTypeIndex)
                .Select(a => a.concretization.First)
                .Distinct()
                .OrderByDescending(typeReference => typeReference.Type, GenericTypeUtils.TypeComparer.Instance)
                .FirstOrDefault();

            if (lastConcreteTypeForGenericType != null)
            {
                var concreteType = GetRequiredExpressionTypeBasedOnConcreteReferenceType(requiredType, lastConcreteTypeForGenericType);
                // A zombie result is refused and requiredType is returned instead. A null result,
                // or one with no Type, is passed back as it is.
                if (concreteType == null || concreteType.Type == null || !concreteType.Type.IsZombie)
                {
                    return concreteType;
                }
            }

            return requiredType;
        }
    }
}
