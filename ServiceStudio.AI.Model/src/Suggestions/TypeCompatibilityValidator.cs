using BridaNia.Model.Types;
using ServiceStudio.Model;
using ServiceStudio.Expressions;

namespace ServiceStudio.AI.Model.Suggestions {
    /// <summary>
    /// Decides whether a value of one type may be assigned to another, used by suggestions.
    /// Anything other than AbstractType on either side is never assignable.
    /// </summary>
    public class TypeCompatibilityValidator : ITypeCompatibilityValidator {
        private const TypeCompatibility StrictCompatibility = (TypeCompatibility)4;
        private const TypeCompatibility LenientCompatibility = (TypeCompatibility)15;

        public bool CanBeAssignedFrom(ITypeSignature requiredType, ITypeSignature sourceType, bool strict = false) {
            if (!(requiredType is AbstractType requiredAbstractType && sourceType is AbstractType sourceAbstractType))
                return false;

            // The flag values are fixed casts of TypeCompatibility; strict mode passes a narrower
            // set than lenient mode.
            TypeCompatibility flags = strict ? StrictCompatibility : LenientCompatibility;

            // If the types are the same then it's ok.
            if (new RequiredTypes(new AbstractType[] { requiredAbstractType }).Matches(new ExpressionTypeReference(sourceAbstractType), flags))
                return true;

            // If the types are not the same but we don't allow implicit cast then it's not ok.
            if (strict)
                return false;

            // Otherwise it depends on whether the source type has an implicit cast to the destination.
            return AbstractType.HasImplicitCastTo(sourceAbstractType, requiredAbstractType, flags);
        }
    }
}
