using System;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractType
    {
        /// <summary>
        /// The basic kind of value this type stands for (Integer, Text, Identifier, Record, List, ...).
        /// </summary>
        public abstract TypeKind UnderlyingType { get; }

        /// <summary>
        /// The id of a type whose identity can not be worked out yet (unresolved references, zombies).
        /// </summary>
        public static readonly Guid UndefinedUniqueId = Guid.Empty;

        /// <summary>
        /// The id of a type whose definition is invalid (an anonymous structure without attributes).
        /// </summary>
        public static readonly Guid InvalidUniqueId = new Guid(0xFFFFFFFF, 0xFFFF, 0xFFFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);

        /// <summary>
        /// The kinds of single values (no records, lists or binary data), such as a list sort takes.
        /// </summary>
        public static readonly TypeKind[] ScalarTypeKinds = {
            TypeKind.Text, TypeKind.Integer, TypeKind.LongInteger, TypeKind.Decimal, TypeKind.Currency, TypeKind.Boolean,
            TypeKind.Date, TypeKind.Time, TypeKind.DateTime, TypeKind.PhoneNumber, TypeKind.Email,
            TypeKind.Identifier, TypeKind.TextIdentifier, TypeKind.LongIntegerIdentifier
        };

        /// <summary>
        /// Whether an element of the given kind that has this type may hold a default value: only basic
        /// types whose values are written as literals (binary data and objects have none).
        /// </summary>
        public virtual bool CanHaveDefaultValue(AbstractObjectKind ownerKind)
        {
            if (!AbstractTypeKind.IsBasicType)
                return false;
            var kind = UnderlyingType;
            return kind != TypeKind.BinaryData && kind != TypeKind.Binary && kind != TypeKind.Object;
        }
    }
}
