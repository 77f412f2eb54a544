/*
 * Builds edited copies of anonymous record types, and lists of them, from a path of attribute
 * display names. Add and delete first locate the record at the path and build a replacement record
 * from its attributes through the provider. They then hand that record to UpdateAttribute, which
 * walks the path again from the root and rebuilds each enclosing record and list around it. Rename
 * uses the same walk, carrying a name instead of a type. Each public method returns a root type
 * for the caller to store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Model;
using ICompoundDataTypeProvider = ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider;

namespace ServiceStudio.Presenter.CompoundDataTypes
{
    public class CompoundDataTypeService : ICompoundDataTypeService
    {
        /// <summary>
        /// Kind of the basic type given to every attribute that AddAttribute creates; that type's
        /// Name also becomes the new attribute's name.
        /// </summary>
        const TypeKind basicTypeKind = TypeKind.Text;

        private readonly ICompoundDataTypeProvider dataTypeProvider;

        public CompoundDataTypeService(ICompoundDataTypeProvider dataTypeProvider)
        {
            this.dataTypeProvider = dataTypeProvider;
        }

        /// <summary>
        /// Appends a Text attribute to the record found at the path and returns the rebuilt root.
        /// An empty path targets the root itself, so UpdateAttribute returns the new record
        /// directly. Whether the new record is wrapped in a list follows the root, not the target.
        /// </summary>
        public AbstractType AddAttribute(AbstractType rootType, string[] pathToTargetType)
        {
            AbstractType targetType = GetTargetType(rootType, pathToTargetType);

            AbstractType newAttributeType = AddAttributeInternal(rootType, targetType);

            return UpdateAttribute(rootType, pathToTargetType, newAttributeType);
        }

        /// <summary>
        /// Removes the attribute named by the last path segment from its parent record and rebuilds
        /// the root. For the path ["Order","Total"], the parent path is ["Order"], Total is
        /// filtered out of Order's attributes, and the new Order record is placed back under the
        /// root. A null or empty path returns null.
        /// </summary>
        public AbstractType DeleteAttribute(AbstractType rootType, string[] pathToTargetType)
        {
            if (pathToTargetType.IsNullOrEmpty())
            {
                return null;
            }

            string targetName = pathToTargetType.Last();
            var parentPathToAttributeType = pathToTargetType.Take(pathToTargetType.Count() - 1).ToArray();
            AbstractType parentType = GetTargetType(rootType, parentPathToAttributeType);
            AbstractType newAttributeType = DeleteAttributeInternal(rootType, parentType, targetName);

            return UpdateAttribute(rootType, parentPathToAttributeType, newAttributeType);
        }

        /// <summary>
        /// An empty path means the replacement is the root itself, so it is returned as is.
        /// </summary>
        public AbstractType UpdateAttribute(AbstractType rootType, string[] pathToTargetType, AbstractType newAttributeType)
        {
            if (pathToTargetType.IsNullOrEmpty())
            {
                return newAttributeType;
            }

            return UpdateAttributeInternal(rootType, pathToTargetType, newAttributeType, null);
        }

        /// <summary>
        /// Renames the attribute at the path, and may also change its type when
        /// GetTargetTypeWithName derives one from the new name. An empty path names no attribute,
        /// so the root comes back unchanged.
        /// </summary>
        public AbstractType UpdateAttribute(AbstractType rootType, string[] pathToTargetType, string newAttributeName)
        {
            if (pathToTargetType.IsNullOrEmpty())
            {
                return rootType;
            }

            return UpdateAttributeInternal(rootType, pathToTargetType, null, newAttributeName);
        }
        /// <summary>
        /// Rebuilds currentType with the change applied at the path; callers here set either
        /// newAttributeType or newAttributeName and pass null for the other. Types other than
        /// anonymous records and lists pass through unchanged, so a path that reaches into them
        /// changes nothing.
        /// </summary>
        AbstractType UpdateAttributeInternal(AbstractType currentType, string[] pathToTargetType, AbstractType newAttributeType, string newAttributeName)
        {
            if (DataTypeHelper.IsAnonymousRecord(currentType))
            {
                return UpdateAnonymousRecord(currentType, pathToTargetType, null, newAttributeType, newAttributeName);
            }

            if (DataTypeHelper.IsList(currentType))
            {
                var recordList = (ListType)currentType;
                if (DataTypeHelper.IsAnonymousRecord(recordList.ElementType))
                {
                    // The list's PreviousElementTypeValue is carried onto every attribute of the
                    // rebuilt record, which is then wrapped back into a list.
                    var modifiedStructure = UpdateAnonymousRecord(currentType, pathToTargetType, recordList.PreviousElementTypeValue, newAttributeType, newAttributeName);
                    return dataTypeProvider.GetListType(modifiedStructure);
                }

                // Lists of non-record elements get a list of the same element type; the path is
                // not followed into them.
                return dataTypeProvider.GetListType(recordList.ElementType);
            }

            return currentType;
        }

        /// <summary>
        /// Matches the first path segment against attribute display names; every other attribute is
        /// copied as is, and each attribute gets attributePreviousType. On the last segment the new
        /// name and type replace the old ones; otherwise the matched attribute's type is rebuilt
        /// recursively with the rest of the path. Renaming ["Customer","Name"] to FullName recurses
        /// into Customer's type and turns Name into FullName there.
        /// </summary>
        AbstractType UpdateAnonymousRecord(AbstractType recordType, string[] pathToTargetType, PreviousValue attributePreviousType, AbstractType newAttributeType, string newAttributeName)
        {
            var traversedPath = pathToTargetType.First();
            var continuationPath = pathToTargetType.Skip(1).ToArray();
            var updatedAttributes = recordType
                .GetElementAttributes()
                .Select(attribute => (attribute.DisplayName, attribute.AttributeType))
                .Select(
                    attribute =>
                    {
                        if (attribute.DisplayName == traversedPath)
                        {
                            if (continuationPath.IsNullOrEmpty())
                            {
                                var name = newAttributeName ?? attribute.DisplayName;
                                // Type priority is an explicit new type, then a type inferred from
                                // the new name, then the current type. For a rename
                                // newAttributeType is null, so the new name can change the type.
                                var type = newAttributeType
                                    ?? GetTargetTypeWithName(recordType, pathToTargetType, newAttributeName)
                                    ?? attribute.AttributeType;
                                return Triplet.Create(name, type, attributePreviousType);
                            }
                            else
                            {
                                var innerType = UpdateAttributeInternal(attribute.AttributeType, continuationPath, newAttributeType, newAttributeName);
                                return Triplet.Create(attribute.DisplayName, innerType, attributePreviousType);
                            }
                        }
                        return Triplet.Create(attribute.DisplayName, attribute.AttributeType, attributePreviousType);
                    });

            return dataTypeProvider.GetAnonymousStructure(updatedAttributes.ToArray());
        }

        /// <summary>
        /// Copies the target record's attributes with no previous value and appends one attribute
        /// of the basic Text type. The list wrap depends on currentType, which AddAttribute passes
        /// as the root.
        /// </summary>
        AbstractType AddAttributeInternal(AbstractType currentType, AbstractType targetType)
        {
            List<Triplet<string, AbstractType, PreviousValue>> newAttributes =
                targetType.GetElementAttributes()
                .Select(attribute => (attribute.DisplayName, attribute.AttributeType))
                .Select(attribute => Triplet.Create(attribute.DisplayName, attribute.AttributeType, default(PreviousValue)))
                .ToList();

            AbstractType basicType = dataTypeProvider.GetBasicTypeForUnderlyingType(basicTypeKind);
            var newAttribute = Triplet.Create(basicType.Name, basicType, default(PreviousValue));

            newAttributes.Add(newAttribute);

            if (DataTypeHelper.IsList(currentType))
            {
                return dataTypeProvider.GetListType(dataTypeProvider.GetAnonymousStructure(newAttributes));
            }

            return dataTypeProvider.GetAnonymousStructure(newAttributes);
        }

        AbstractType DeleteAttributeInternal(AbstractType currentRecord, AbstractType targetType, string targetName)
        {
            // Every attribute whose display name equals targetName is dropped; the others keep
            // their previous type value.
            var newAttributes = targetType
                .GetElementAttributes()
                .Select(attribute => (attribute.DisplayName, attribute.AttributeType, attribute.AttributePreviousType))
                .Where(attribute => attribute.DisplayName != targetName)
                .Select(attribute => Triplet.Create(attribute.DisplayName, attribute.AttributeType, attribute.AttributePreviousType));

            // As in AddAttributeInternal, wrapping follows the root passed in, not the parent
            // record.
            if (DataTypeHelper.IsList(currentRecord))
            {
                return dataTypeProvider.GetListType(dataTypeProvider.GetAnonymousStructure(newAttributes));
            }

            return dataTypeProvider.GetAnonymousStructure(newAttributes);
        }

        /// <summary>
        /// Follows the path one display name at a time, moving into each found attribute's
        /// TypeForScope; an empty path returns parentType itself.
        /// </summary>
        AbstractType GetTargetType(AbstractType parentType, string[] pathToTargetType)
        {
            if (pathToTargetType.IsNullOrEmpty())
            {
                return parentType;
            }

            var attribute = GetTargetAttribute(parentType, pathToTargetType);
            return GetTargetType(attribute.TypeForScope, pathToTargetType.Skip(1).ToArray());
        }

        AbstractAttribute GetTargetAttribute(AbstractType parentType, string[] pathToTargetType)
        {
            if (pathToTargetType.IsNullOrEmpty())
            {
                return null;
            }

            var currentName = pathToTargetType.First();
            // Only the first segment is looked up, among parentType's element attributes; deeper
            // segments are handled by the callers' recursion.
            return parentType.GetElementAttributes().FirstIfSingleOrDefault(attr => attr.DisplayName == currentName);
        }

        AbstractType GetTargetTypeWithName(AbstractType parentType, string[] pathToTargetType, string newAttributeName)
        {
            // Without a new name there is nothing to infer, so UpdateAnonymousRecord falls back to
            // the existing type.
            if (newAttributeName.IsNullOrEmpty())
            {
                return null;
            }

            // A type is only inferred for an AnonymousStructureAttribute, from its old and new
            // names, and passes through FilterValidType. Otherwise the null result keeps the
            // current type.
            var attribute = GetTargetAttribute(parentType, pathToTargetType) as AnonymousStructureAttribute;
            return attribute?.FilterValidType(attribute.GetTypeBasedOnName<AbstractSerializableType>(attribute.Name, newAttributeName));
        }
    }
}
