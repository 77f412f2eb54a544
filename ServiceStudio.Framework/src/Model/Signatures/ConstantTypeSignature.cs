using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;

namespace ServiceStudio.Model.Signatures
{
    /// <summary>
    /// Describes the structure of an AbstractType, while it hasn't been correlated with an ESpace
    /// </summary>
    public partial struct ConstantTypeSignature
    {
        /// <summary>
        /// Maps a signature to the AbstractType it stands for (see GetDefaultTypeResolver and the
        /// ParameterTypeResolver methods of the action signatures).
        /// </summary>
        public delegate AbstractType TypeResolver(ConstantTypeSignature typeSignature);

        /// <summary>
        /// The values are grouped by how DefaultTypeResolver handles them: basic types, entity
        /// identifiers, entity records and lists, then generic placeholders. A new value needs a
        /// matching case there, otherwise resolution throws InvalidOperationException.
        /// </summary>
        public enum SignatureType
        {
            BasicType,
            
            UserId, RoleId, SentEmailId,
            TenantId, ProcessId, ActivityId,
            GroupId, EspaceId, KindId,
            PropertyNameId, InteractionTypeId,
            ServerOperationId, ServerOperationTypeId, ServerOperationStateId, ServerOperationInnerStateId,
            MessageTypeId, WorkspaceElementId,

            ESpaceElementRecord, ESpaceElementRecordList,
            HtmlElementRecord, HtmlElementRecordList,
            AutomationElementRecord, AutomationElementRecordList,
            PropertyRecord, PropertyRecordList,
            ScopeTreeNodeRecord, ESpaceReferenceRecord, InteractionItemRecord,
            MessageRecord, MessageRecordList,
            FindResultRecord, FindResultRecordList,

            Generic,
            GenericRecord, GenericRecordList,
            GenericLongIntegerIdentifier, GenericEntityIdentifier, GenericTextEntityIdentifier,

            /// <summary>
            /// RuntimeId is declared apart from the other identifiers but resolves the same way, to
            /// the identifier of the RuntimeKind entity.
            /// </summary>
            RuntimeId,
        }

        public TypeKind BasicType;
        public SignatureType Type;

        /// <summary>
        /// This is applicable only to represent Generic* types
        /// </summary>
        public int GenericIndex;

        /// <summary>
        /// When the eSpace holds a Service Center reference, the entity is matched by OriginalKey
        /// among the referenced entities. Otherwise it is matched by Key among the eSpace's own
        /// entities. If neither finds it, MetaEntities is tried, and the result is null when that
        /// also misses.
        /// </summary>
        private AbstractEntity GetEntityWithKey(ESpace eSpace, ObjectKey entityKey)
        {
            AbstractObject entity = null;

            // Only the presence of a reference flagged IsServiceCenterReference is checked here;
            // the lookup itself then goes through eSpace.ServiceCenterReference.
            if (eSpace.References.FirstOrDefault(r => r.IsServiceCenterReference) == null)
            {
                entity = eSpace.Entities.FirstOrDefault(ent => ent.Key == entityKey);
            }
            else
            {
                entity = eSpace.ServiceCenterReference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == entityKey);
            }

            if (entity == null)
            {
                eSpace.MetaEntities.TryGetValue(entityKey, out entity);
            }

            // The cast throws if a found object is not an AbstractEntity; a miss returns null, not
            // an exception.
            return (AbstractEntity)entity;
        }

        private EntityIdentifierType GetIdentifierTypeForEntityWithKey(ESpace eSpace, ObjectKey entityKey)
        {
            return GetEntityWithKey(eSpace, entityKey)?.IdentifierType;
        }

        private AnonymousStructure GetRecordTypeForEntityWithKey(ESpace eSpace, ObjectKey entityKey)
        {
            return GetEntityWithKey(eSpace, entityKey)?.SingletonAnonymousStructure;
        }

        private ListType GetRecordListTypeForEntityWithKey(ESpace eSpace, ObjectKey entityKey)
        {
            // The null-conditional stops at the entity only, so an entity whose
            // SingletonAnonymousStructure is null throws here instead of returning null.
            return GetEntityWithKey(eSpace, entityKey)?.SingletonAnonymousStructure.ListType;
        }

        private AbstractType GetGenericTypeOfType<TGenericType>(ESpace eSpace, int genericIndex)
            where TGenericType : AbstractGenericType
        {
            // Single throws when no generic type of this kind has the given index, and also when
            // two do. The eSpace's BasicTypes must therefore hold exactly one match per kind and
            // index.
            return eSpace.BasicTypes.OfType<TGenericType>().Single(t => t.GenericIndex == genericIndex);
        }

        /// <summary>
        /// Creates a new BasicType signature for the specified basicType. Be careful with basic types including user defined ids such as Record and RecordList.
        /// You will need the ESpace context, they are best resolved through the constructors taking the SignatureType and GenericIndex
        /// </summary>
        public ConstantTypeSignature(TypeKind basicType)
        {
            BasicType = basicType;
            Type = SignatureType.BasicType;
            GenericIndex = 0;
        }

        /// <summary>
        /// Creates a new SignatureType only for non-generic user identifiers. This includes ids such as UserId, Record, RecordList
        /// </summary>
        public ConstantTypeSignature(SignatureType type)
        {
            // BasicType stays default, so these signatures never hit the untyped-reference branch;
            // that branch applies only when Type is BasicType.
            BasicType = default;
            Type = type;
            GenericIndex = 0;
        }

        /// <summary>
        /// Creates a new SignatureType for generic types. 
        /// </summary>
        public ConstantTypeSignature(SignatureType type, int genericIndex)
        {
            // GenericIndex is read only by the Generic* cases of DefaultTypeResolver; other
            // signature types ignore it.
            BasicType = default;
            Type = type;
            GenericIndex = genericIndex;
        }


        /// <summary>
        /// Resolves a ConstantTypeSignature to an AbstractType relative to the target ESpace
        /// This is the default logic for resolving types. It assumes entities like User, Role only exist on UserManagement, Role on Users, ...
        /// If you have any custom constraints or know for sure that the entity exists, you might be better off calling the resolve method with a custom TypeResolver instaed
        /// </summary>
        /// <param name="eSpace"></param>
        /// <returns></returns>
        public AbstractType DefaultTypeResolver(ESpace eSpace)
        {
            switch (Type)
            {
                case SignatureType.BasicType:
                    // A default TypeKind means an untyped object reference, which has no
                    // AbstractType, so callers must accept null here.
                    if (BasicType == default)
                    {
                        // Basic untyped ObjectReference
                        return null;
                    }
                    return eSpace.GetBasicTypeForUnderlyingType(BasicType);

                // Every identifier, record and list case returns null when the entity cannot be
                // found in the eSpace, so callers must handle null as well as a type.
                case SignatureType.TenantId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Tenant);
                case SignatureType.UserId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.User);
                case SignatureType.ActivityId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Activity);
                case SignatureType.ProcessId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Process);
                case SignatureType.RoleId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Role);
                case SignatureType.SentEmailId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.SentEmail);
                case SignatureType.GroupId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Group);
                case SignatureType.EspaceId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Espace);
                case SignatureType.RuntimeId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.RuntimeKind);
                case SignatureType.KindId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.Kind);
                case SignatureType.PropertyNameId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.PropertyName);
                case SignatureType.InteractionTypeId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.InteractionType);
                case SignatureType.ServerOperationId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.ServerOperation);
                case SignatureType.ServerOperationTypeId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.ServerOperationType);
                case SignatureType.ServerOperationStateId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.ServerOperationState);
                case SignatureType.ServerOperationInnerStateId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.ServerOperationInnerState);
                case SignatureType.MessageTypeId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.MessageType);
                case SignatureType.WorkspaceElementId: return GetIdentifierTypeForEntityWithKey(eSpace, FixedKeys.WorkspaceElement);

                case SignatureType.ESpaceElementRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.ESpaceElement);
                case SignatureType.ESpaceElementRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.ESpaceElement);
                case SignatureType.HtmlElementRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.HtmlElement);
                case SignatureType.HtmlElementRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.HtmlElement);
                case SignatureType.AutomationElementRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.AutomationElement);
                case SignatureType.AutomationElementRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.AutomationElement);
                case SignatureType.InteractionItemRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.InteractionItem);
                case SignatureType.PropertyRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.Property);
                case SignatureType.PropertyRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.Property);
                case SignatureType.ScopeTreeNodeRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.ScopeTreeNode);
                case SignatureType.ESpaceReferenceRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.ESpaceReference);
                case SignatureType.MessageRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.Message);
                case SignatureType.MessageRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.Message);
                case SignatureType.FindResultRecord: return GetRecordTypeForEntityWithKey(eSpace, FixedKeys.FindResult);
                case SignatureType.FindResultRecordList: return GetRecordListTypeForEntityWithKey(eSpace, FixedKeys.FindResult);

                case SignatureType.Generic: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.GenericType>(eSpace, GenericIndex);
                case SignatureType.GenericRecord: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.RecordGenericType>(eSpace, GenericIndex);
                case SignatureType.GenericRecordList: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.RecordListGenericType>(eSpace, GenericIndex);
                case SignatureType.GenericLongIntegerIdentifier: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.LongIntegerEntityIdentifierGenericType>(eSpace, GenericIndex);
                case SignatureType.GenericEntityIdentifier: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.EntityIdentifierGenericType>(eSpace, GenericIndex);
                case SignatureType.GenericTextEntityIdentifier: return GetGenericTypeOfType<global::ServiceStudio.Model.GenericTypes.TextEntityIdentifierGenericType>(eSpace, GenericIndex);
                // Reached only by a SignatureType value with no case above, such as a newly added
                // member or an out-of-range cast integer.
                default:
                    throw new InvalidOperationException("There's a case missing in this switch.");
            }
        }

        /// <summary>
        /// Gets the default type resolver for the given ESpace
        /// </summary>
        /// <param name="eSpace"></param>
        /// <returns></returns>
        public static TypeResolver GetDefaultTypeResolver(ESpace eSpace)
        {
            // The returned delegate captures eSpace, so every signature it resolves is resolved
            // against that same eSpace.
            return typeSignature => typeSignature.DefaultTypeResolver(eSpace);
        }

        /// <summary>
        /// Resolves a given typeSignature using the provided resolver
        /// </summary>
        public static AbstractType Resolve(ConstantTypeSignature typeSignature, TypeResolver resolver)
        {
            return resolver(typeSignature);
        }

        /// <summary>
        /// Resolves a basicType using the provided resolver
        /// </summary>
        public static AbstractType Resolve(TypeKind basicType, TypeResolver resolver)
        {
            // Goes through the TypeKind constructor, so it builds a BasicType signature with
            // GenericIndex 0.
            return Resolve(new ConstantTypeSignature(basicType), resolver);
        }

        /// <summary>
        /// Resolves a non-generic typeSignature using the provided resolver
        /// </summary>
        public static AbstractType Resolve(SignatureType type, TypeResolver resolver)
        {
            // GenericIndex is fixed at 0 here, so for Generic* types this overload always looks up
            // index 0.
            return Resolve(new ConstantTypeSignature(type), resolver);
        }

        /// <summary>
        /// Resolves a signature using the default resolve method for the target ESpace with known limitation in type resolution, such as entities depending on other modules
        /// </summary>
        public static AbstractType Resolve(ConstantTypeSignature typeSignature, ESpace eSpace)
        {
            return Resolve(typeSignature, GetDefaultTypeResolver(eSpace));
        }

        /// <summary>
        /// Resolves a basicType using the default resolve method for the target ESpace with known limitation in type resolution, such as entities depending on other modules
        /// </summary>
        public static AbstractType Resolve(TypeKind basicType, ESpace eSpace)
        {
            return Resolve(new ConstantTypeSignature(basicType), GetDefaultTypeResolver(eSpace));
        }

        /// <summary>
        /// Resolves a non-generic typeSignature using the default resolve method for the target ESpace with known limitation in type resolution, such as entities depending on other modules
        /// </summary>
        public static AbstractType Resolve(SignatureType type, ESpace eSpace)
        {
            return Resolve(new ConstantTypeSignature(type), GetDefaultTypeResolver(eSpace));
        }

        /// <summary>
        /// Resolves a typeSignature using the default resolve method for the target ESpace with known limitation in type resolution, such as entities depending on other modules
        /// </summary>
        public static AbstractType Resolve(SignatureType type, int genericIndex, ESpace eSpace)
        {
            return Resolve(new ConstantTypeSignature(type, genericIndex), GetDefaultTypeResolver(eSpace));
        }
    }
}
