/*
 * Small helpers for unwrapping list types and for reading and setting the type and JSON name of
 * structure attributes. The setters cast the attribute to AbstractStructureAttribute and the
 * looked-up type to AbstractSerializableType, so an attribute or type of another kind throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.JSONStructures
{
    public static class StructureHelperExtensions
    {
        /// <summary>
        /// Returns the element type of a list, and null for any other type, including null input.
        /// </summary>
        internal static AbstractType GetListElementType(this AbstractType type)
        {
            ListType listType = type as ListType;
            if (listType != null)
            {
                return listType.ElementType;
            }
            return null;
        }

        /// <summary>
        /// Like GetListElementType, but a type that is not a list is returned unchanged.
        /// </summary>
        internal static AbstractType GetListElementTypeOrSelf(this AbstractType type)
        {
            ListType listType = type as ListType;
            if (listType != null)
            {
                return listType.ElementType;
            }
            return type;
        }

        internal static TypeKind GetUnderlyingTypeKind(this AbstractType type)
        {
            return type.UnderlyingType;
        }

        /// <summary>
        /// For ListRecord this builds a list of the basic type for elementTypeKind in the
        /// attribute's eSpace; every other kind uses the basic type for typeKind and ignores
        /// elementTypeKind.
        /// </summary>
        internal static void SetAttributeType(this StructureAttribute attribute, TypeKind typeKind, TypeKind elementTypeKind)
        {
            ESpace eSpace = attribute.OwnerESpace;
            switch (typeKind)
            {
                case TypeKind.ListRecord:
                    ((AbstractStructureAttribute)attribute).Type = (AbstractSerializableType)eSpace.GetListType(eSpace.GetBasicTypeForUnderlyingType(elementTypeKind));
                    break;
                default:
                    ((AbstractStructureAttribute)attribute).Type = (AbstractSerializableType)attribute.OwnerESpace.GetBasicTypeForUnderlyingType(typeKind);
                    break;
            }
        }

        /// <summary>
        /// ListRecord wraps dataType in a list type and Structure uses dataType directly; any other
        /// kind ignores dataType and uses the basic type for typeKind.
        /// </summary>
        internal static void SetAttributeDataType(this StructureAttribute attribute, TypeKind typeKind, AbstractType dataType)
        {
            ESpace eSpace = attribute.OwnerESpace;
            switch (typeKind)
            {
                case TypeKind.ListRecord:
                    ((AbstractStructureAttribute)attribute).Type = (AbstractSerializableType)eSpace.GetListType(dataType);
                    break;
                case TypeKind.Structure:
                    ((AbstractStructureAttribute)attribute).Type = (AbstractSerializableType)dataType;
                    break;
                default:
                    ((AbstractStructureAttribute)attribute).Type = (AbstractSerializableType)attribute.OwnerESpace.GetBasicTypeForUnderlyingType(typeKind);
                    break;
            }
        }

        internal static string GetNameInJson(this AbstractStructureAttribute attribute)
        {
            return attribute.NameInJSON;
        }

        internal static void SetNameInJson(this StructureAttribute attribute, string nameInJson)
        {
            ((AbstractStructureAttribute)attribute).NameInJSON = nameInJson;
        }

        internal static IEnumerable<StructureAttribute> GetAttributes(this Structure structure)
        {
            return structure.Attributes;
        }
    }
}
