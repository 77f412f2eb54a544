/*
 * Gives the recursive visitor one virtual OnEnter and OnExit hook for each of many model types:
 * attributes, records, entities, structures, attribute values, views, indexes, references, roles
 * and more. Each hook only passes its argument up to the hook for a more general type. The cast in
 * each body makes C# choose that more general overload at compile time. The climbs here end at the
 * hooks for AbstractObject, AbstractURLSerializableType, AbstractQueryParameter or
 * AbstractActionSignature. A subclass overrides the hook at the level it cares about and receives
 * every object whose chain passes through that level, unless a more specific override handles the
 * object first. OnEnter hands back the VisitorResult from the top of its chain unchanged, and each
 * OnExit climbs the same chain as the OnEnter for its type.
 */
using static global::ServiceStudio.Model.Variables;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public abstract partial class RecursiveVisitor
    {
        /// <summary>
        /// Overload resolution is static, so the cast is what selects the AbstractQueryParameter
        /// hook; without it this call would bind to this same method and recurse until the stack
        /// overflows. DebuggerNonUserCode marks these forwarders as non-user code, so with Just My
        /// Code enabled a debugger steps over them.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AdvancedQueryParameter obj)
        {
            return OnEnter((AbstractQueryParameter)obj);
        }

        /// <summary>
        /// OnExit follows the same route as the matching OnEnter but returns nothing, so an
        /// override at any level sees matching enter and exit calls for the same objects.
        /// </summary>
        [DebuggerNonUserCode] public virtual void OnExit(AdvancedQueryParameter obj)
        {
            OnExit((AbstractQueryParameter)obj);
        }

        /// <summary>
        /// This goes straight to the AbstractObject hook, not through AbstractQueryParameter, so a
        /// visitor overriding the query-parameter hooks does not see these objects.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(DataSetImplicitParameter obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(DataSetImplicitParameter obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// This is the meeting point for entity, structure, meta-entity and anonymous-structure
        /// attributes. Overriding it catches all of them, unless a more specific override stops the
        /// chain earlier.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractAttribute obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractAttribute obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Entity, custom-entity and reference-entity attributes pass through here. Meta-entity
        /// attributes do not.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractEntityAttribute obj)
        {
            return OnEnter((AbstractAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractEntityAttribute obj)
        {
            OnExit((AbstractAttribute)obj);
        }

        /// <summary>
        /// Worked trace: an EntityAttribute reaches AbstractObject after three forwards, going
        /// EntityAttribute to AbstractEntityAttribute to AbstractAttribute to AbstractObject. Each
        /// override along that path can change the returned VisitorResult.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(EntityAttribute obj)
        {
            return OnEnter((AbstractEntityAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(EntityAttribute obj)
        {
            OnExit((AbstractEntityAttribute)obj);
        }

        /// <summary>
        /// This skips the AbstractEntityAttribute level and goes directly to AbstractAttribute, so
        /// an override of the AbstractEntityAttribute hooks never receives a MetaEntityAttribute.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(MetaEntityAttribute obj)
        {
            return OnEnter((AbstractAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(MetaEntityAttribute obj)
        {
            OnExit((AbstractAttribute)obj);
        }

        /// <summary>
        /// This shares the AbstractEntityAttribute route with EntityAttribute and
        /// ReferenceEntityAttribute.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomEntityAttribute obj)
        {
            return OnEnter((AbstractEntityAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomEntityAttribute obj)
        {
            OnExit((AbstractEntityAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceEntityAttribute obj)
        {
            return OnEnter((AbstractEntityAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceEntityAttribute obj)
        {
            OnExit((AbstractEntityAttribute)obj);
        }

        /// <summary>
        /// This collects every structure-attribute kind below it, including system-action,
        /// referenceable and reference structure attributes, before reaching AbstractAttribute.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractStructureAttribute obj)
        {
            return OnEnter((AbstractAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractStructureAttribute obj)
        {
            OnExit((AbstractAttribute)obj);
        }

        /// <summary>
        /// This bypasses the referenceable level and forwards directly to
        /// AbstractStructureAttribute.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SystemActionStructureAttribute obj)
        {
            return OnEnter((AbstractStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SystemActionStructureAttribute obj)
        {
            OnExit((AbstractStructureAttribute)obj);
        }

        /// <summary>
        /// This is the common step for StructureAttribute, WebReferenceStructureAttribute and
        /// CustomStructureAttribute only. System-action and reference structure attributes do not
        /// pass here.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableStructureAttribute obj)
        {
            return OnEnter((AbstractStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableStructureAttribute obj)
        {
            OnExit((AbstractStructureAttribute)obj);
        }

        /// <summary>
        /// Worked trace: a StructureAttribute climbs four steps:
        /// AbstractReferenceableStructureAttribute, then AbstractStructureAttribute, then
        /// AbstractAttribute, then AbstractObject.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(StructureAttribute obj)
        {
            return OnEnter((AbstractReferenceableStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(StructureAttribute obj)
        {
            OnExit((AbstractReferenceableStructureAttribute)obj);
        }

        /// <summary>
        /// This takes the same referenceable route as StructureAttribute and
        /// CustomStructureAttribute. The attribute sits on its own line here, but the behaviour is
        /// identical to the others.
        /// </summary>
        [DebuggerNonUserCode]
        public virtual VisitorResult OnEnter(WebReferenceStructureAttribute obj)
        {
            return OnEnter((AbstractReferenceableStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebReferenceStructureAttribute obj)
        {
            OnExit((AbstractReferenceableStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomStructureAttribute obj)
        {
            return OnEnter((AbstractReferenceableStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomStructureAttribute obj)
        {
            OnExit((AbstractReferenceableStructureAttribute)obj);
        }

        /// <summary>
        /// This forwards to AbstractStructureAttribute and skips the referenceable level. An
        /// override of the AbstractReferenceableStructureAttribute hooks therefore does not see
        /// reference structure attributes.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceStructureAttribute obj)
        {
            return OnEnter((AbstractStructureAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceStructureAttribute obj)
        {
            OnExit((AbstractStructureAttribute)obj);
        }

        /// <summary>
        /// Records end their climb at the AbstractURLSerializableType hook rather than
        /// AbstractObject. Overriding that hook covers all named records, entities, structures and
        /// anonymous structures that pass through here.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractRecord obj)
        {
            return OnEnter((AbstractURLSerializableType)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractRecord obj)
        {
            OnExit((AbstractURLSerializableType)obj);
        }

        /// <summary>
        /// Entities and structures both arrive here, so one override at this level observes both
        /// families.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractNamedRecord obj)
        {
            return OnEnter((AbstractRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractNamedRecord obj)
        {
            OnExit((AbstractRecord)obj);
        }

        /// <summary>
        /// An anonymous structure goes straight to AbstractRecord, so an override at the
        /// AbstractNamedRecord level does not receive it.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AnonymousStructure obj)
        {
            return OnEnter((AbstractRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AnonymousStructure obj)
        {
            OnExit((AbstractRecord)obj);
        }

        /// <summary>
        /// An attribute of an anonymous structure joins the general attribute chain directly,
        /// without a structure-attribute level in between.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AnonymousStructureAttribute obj)
        {
            return OnEnter((AbstractAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AnonymousStructureAttribute obj)
        {
            OnExit((AbstractAttribute)obj);
        }

        /// <summary>
        /// Every entity kind below reaches AbstractNamedRecord through this hook, whichever branch
        /// it takes to get here.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractEntity obj)
        {
            return OnEnter((AbstractNamedRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractEntity obj)
        {
            OnExit((AbstractNamedRecord)obj);
        }

        /// <summary>
        /// Only CustomEntity and the entities that come through AbstractCoreEntity pass here. Meta
        /// and reference entities go directly to AbstractEntity.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableEntity obj)
        {
            return OnEnter((AbstractEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableEntity obj)
        {
            OnExit((AbstractEntity)obj);
        }

        /// <summary>
        /// Entity and SyntheticEntity share this step, so overriding it affects both without
        /// touching CustomEntity.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractCoreEntity obj)
        {
            return OnEnter((AbstractReferenceableEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractCoreEntity obj)
        {
            OnExit((AbstractReferenceableEntity)obj);
        }

        /// <summary>
        /// This skips AbstractCoreEntity and joins the chain at AbstractReferenceableEntity.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomEntity obj)
        {
            return OnEnter((AbstractReferenceableEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomEntity obj)
        {
            OnExit((AbstractReferenceableEntity)obj);
        }

        /// <summary>
        /// Worked trace: an Entity passes through AbstractCoreEntity, AbstractReferenceableEntity,
        /// AbstractEntity, AbstractNamedRecord and AbstractRecord before reaching
        /// AbstractURLSerializableType, which is six forwards.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(Entity obj)
        {
            return OnEnter((AbstractCoreEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(Entity obj)
        {
            OnExit((AbstractCoreEntity)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SyntheticEntity obj)
        {
            return OnEnter((AbstractCoreEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SyntheticEntity obj)
        {
            OnExit((AbstractCoreEntity)obj);
        }

        /// <summary>
        /// This bypasses the referenceable and core levels and lands directly on AbstractEntity.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(MetaEntity obj)
        {
            return OnEnter((AbstractEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(MetaEntity obj)
        {
            OnExit((AbstractEntity)obj);
        }

        /// <summary>
        /// Like MetaEntity, this goes directly to AbstractEntity, so an AbstractReferenceableEntity
        /// override does not see reference entities.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceEntity obj)
        {
            return OnEnter((AbstractEntity)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceEntity obj)
        {
            OnExit((AbstractEntity)obj);
        }

        /// <summary>
        /// Predefined records forward to AbstractObject, not AbstractRecord, so overriding the
        /// record hooks does not reach static or sample records.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractPredefinedRecord obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractPredefinedRecord obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// This is the hub for all static-record kinds, both referenceable and meta or reference
        /// ones.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractStaticRecord obj)
        {
            return OnEnter((AbstractPredefinedRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractStaticRecord obj)
        {
            OnExit((AbstractPredefinedRecord)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractSampleRecord obj)
        {
            return OnEnter((AbstractPredefinedRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractSampleRecord obj)
        {
            OnExit((AbstractPredefinedRecord)obj);
        }

        /// <summary>
        /// Only StaticRecord and CustomStaticRecord pass through this level.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableStaticRecord obj)
        {
            return OnEnter((AbstractStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableStaticRecord obj)
        {
            OnExit((AbstractStaticRecord)obj);
        }

        /// <summary>
        /// Worked trace: a StaticRecord reaches AbstractObject in four forwards:
        /// AbstractReferenceableStaticRecord, AbstractStaticRecord, AbstractPredefinedRecord,
        /// AbstractObject.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(StaticRecord obj)
        {
            return OnEnter((AbstractReferenceableStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(StaticRecord obj)
        {
            OnExit((AbstractReferenceableStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomStaticRecord obj)
        {
            return OnEnter((AbstractReferenceableStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomStaticRecord obj)
        {
            OnExit((AbstractReferenceableStaticRecord)obj);
        }

        /// <summary>
        /// This skips the referenceable level and forwards directly to AbstractStaticRecord.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(MetaStaticRecord obj)
        {
            return OnEnter((AbstractStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(MetaStaticRecord obj)
        {
            OnExit((AbstractStaticRecord)obj);
        }

        /// <summary>
        /// This also goes directly to AbstractStaticRecord, alongside MetaStaticRecord.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceStaticRecord obj)
        {
            return OnEnter((AbstractStaticRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceStaticRecord obj)
        {
            OnExit((AbstractStaticRecord)obj);
        }

        /// <summary>
        /// Sample records have no referenceable level; both kinds meet at AbstractSampleRecord,
        /// then AbstractPredefinedRecord.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SampleRecord obj)
        {
            return OnEnter((AbstractSampleRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SampleRecord obj)
        {
            OnExit((AbstractSampleRecord)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceSampleRecord obj)
        {
            return OnEnter((AbstractSampleRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceSampleRecord obj)
        {
            OnExit((AbstractSampleRecord)obj);
        }

        /// <summary>
        /// This sits outside every family in this class and forwards directly to the AbstractObject
        /// hook.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(EventFilter obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(EventFilter obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Static-record and sample-record attribute values both meet here before reaching
        /// AbstractObject. This chain never passes through the AbstractAttribute hooks.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractAttributeValue obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractAttributeValue obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// All four static-record attribute-value kinds below pass through here, including meta and
        /// reference ones.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractStaticRecordAttributeValue obj)
        {
            return OnEnter((AbstractAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractStaticRecordAttributeValue obj)
        {
            OnExit((AbstractAttributeValue)obj);
        }

        /// <summary>
        /// Both sample-record attribute-value kinds share this step.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractSampleRecordAttributeValue obj)
        {
            return OnEnter((AbstractAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractSampleRecordAttributeValue obj)
        {
            OnExit((AbstractAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(StaticRecordAttributeValue obj)
        {
            return OnEnter((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(StaticRecordAttributeValue obj)
        {
            OnExit((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomStaticRecordAttributeValue obj)
        {
            return OnEnter((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomStaticRecordAttributeValue obj)
        {
            OnExit((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(MetaStaticRecordAttributeValue obj)
        {
            return OnEnter((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(MetaStaticRecordAttributeValue obj)
        {
            OnExit((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceStaticRecordAttributeValue obj)
        {
            return OnEnter((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceStaticRecordAttributeValue obj)
        {
            OnExit((AbstractStaticRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SampleRecordAttributeValue obj)
        {
            return OnEnter((AbstractSampleRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SampleRecordAttributeValue obj)
        {
            OnExit((AbstractSampleRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceSampleRecordAttributeValue obj)
        {
            return OnEnter((AbstractSampleRecordAttributeValue)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceSampleRecordAttributeValue obj)
        {
            OnExit((AbstractSampleRecordAttributeValue)obj);
        }

        /// <summary>
        /// Database views climb to AbstractObject, not to any record hook.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractDatabaseView obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractDatabaseView obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Only DataSetView passes through this referenceable level.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableDatabaseView obj)
        {
            return OnEnter((AbstractDatabaseView)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableDatabaseView obj)
        {
            OnExit((AbstractDatabaseView)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(DataSetView obj)
        {
            return OnEnter((AbstractReferenceableDatabaseView)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(DataSetView obj)
        {
            OnExit((AbstractReferenceableDatabaseView)obj);
        }

        /// <summary>
        /// This skips AbstractReferenceableDatabaseView and forwards directly to
        /// AbstractDatabaseView.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceDatabaseView obj)
        {
            return OnEnter((AbstractDatabaseView)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceDatabaseView obj)
        {
            OnExit((AbstractDatabaseView)obj);
        }

        /// <summary>
        /// Structures join entities at AbstractNamedRecord, so every structure also reaches the
        /// AbstractRecord and AbstractURLSerializableType hooks.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractStructure obj)
        {
            return OnEnter((AbstractNamedRecord)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractStructure obj)
        {
            OnExit((AbstractNamedRecord)obj);
        }

        /// <summary>
        /// System structures forward directly to AbstractStructure, without the referenceable
        /// level.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SystemStructure obj)
        {
            return OnEnter((AbstractStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SystemStructure obj)
        {
            OnExit((AbstractStructure)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SystemActionStructure obj)
        {
            return OnEnter((AbstractStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SystemActionStructure obj)
        {
            OnExit((AbstractStructure)obj);
        }

        /// <summary>
        /// Only Structure, WebReferenceStructure and CustomStructure pass through this level.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractReferenceableStructure obj)
        {
            return OnEnter((AbstractStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractReferenceableStructure obj)
        {
            OnExit((AbstractStructure)obj);
        }

        /// <summary>
        /// Worked trace: a Structure climbs through AbstractReferenceableStructure,
        /// AbstractStructure, AbstractNamedRecord and AbstractRecord before reaching
        /// AbstractURLSerializableType.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(Structure obj)
        {
            return OnEnter((AbstractReferenceableStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(Structure obj)
        {
            OnExit((AbstractReferenceableStructure)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebReferenceStructure obj)
        {
            return OnEnter((AbstractReferenceableStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebReferenceStructure obj)
        {
            OnExit((AbstractReferenceableStructure)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomStructure obj)
        {
            return OnEnter((AbstractReferenceableStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomStructure obj)
        {
            OnExit((AbstractReferenceableStructure)obj);
        }

        /// <summary>
        /// This goes directly to AbstractStructure, skipping the referenceable level as
        /// ReferenceStructureAttribute does for attributes.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceStructure obj)
        {
            return OnEnter((AbstractStructure)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceStructure obj)
        {
            OnExit((AbstractStructure)obj);
        }

        /// <summary>
        /// Indexes form their own short chain ending at AbstractObject.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractEntityIndex obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractEntityIndex obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(EntityIndex obj)
        {
            return OnEnter((AbstractEntityIndex)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(EntityIndex obj)
        {
            OnExit((AbstractEntityIndex)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceEntityIndex obj)
        {
            return OnEnter((AbstractEntityIndex)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceEntityIndex obj)
        {
            OnExit((AbstractEntityIndex)obj);
        }

        /// <summary>
        /// Index attributes go to AbstractObject, not to AbstractEntityIndex and not to
        /// AbstractAttribute, so neither of those overrides sees them.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractEntityIndexAttribute obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractEntityIndexAttribute obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(EntityIndexAttribute obj)
        {
            return OnEnter((AbstractEntityIndexAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(EntityIndexAttribute obj)
        {
            OnExit((AbstractEntityIndexAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceEntityIndexAttribute obj)
        {
            return OnEnter((AbstractEntityIndexAttribute)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceEntityIndexAttribute obj)
        {
            OnExit((AbstractEntityIndexAttribute)obj);
        }

        /// <summary>
        /// The reference-related and web-service types from here on each forward directly to
        /// AbstractObject, with no shared intermediate hook.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceExtensionContent obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceExtensionContent obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(Reference obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(Reference obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebReference obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebReference obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractWebReferenceExternalData obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractWebReferenceExternalData obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Imports and external schemas meet at AbstractWebReferenceExternalData before reaching
        /// AbstractObject.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebReferenceImport obj)
        {
            return OnEnter((AbstractWebReferenceExternalData)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebReferenceImport obj)
        {
            OnExit((AbstractWebReferenceExternalData)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebReferenceExternalSchema obj)
        {
            return OnEnter((AbstractWebReferenceExternalData)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebReferenceExternalSchema obj)
        {
            OnExit((AbstractWebReferenceExternalData)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(WebService obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(WebService obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomProperty obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomProperty obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// This forwards to AbstractObject, not to the CustomProperty hook, so overriding
        /// CustomProperty does not cover it.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceCustomProperty obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceCustomProperty obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomClient obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomClient obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomService obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomService obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// This is the only hook here that climbs into the action-signature chain rather than an
        /// object, record or query-parameter chain.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(CustomAction obj)
        {
            return OnEnter((AbstractActionSignature)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(CustomAction obj)
        {
            OnExit((AbstractActionSignature)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(Timer obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(Timer obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Role, SystemRole and ReferenceRole all pass through here, so one override handles every
        /// role kind.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractRole obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractRole obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(Role obj)
        {
            return OnEnter((AbstractRole)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(Role obj)
        {
            OnExit((AbstractRole)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(SystemRole obj)
        {
            return OnEnter((AbstractRole)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(SystemRole obj)
        {
            OnExit((AbstractRole)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceRole obj)
        {
            return OnEnter((AbstractRole)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceRole obj)
        {
            OnExit((AbstractRole)obj);
        }

        /// <summary>
        /// Both sentinel kinds forward independently to AbstractObject; they share no intermediate
        /// hook.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ESpaceSentinel obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ESpaceSentinel obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(ReferenceSentinel obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(ReferenceSentinel obj)
        {
            OnExit((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(PreviousScreen obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(PreviousScreen obj)
        {
            OnExit((AbstractObject)obj);
        }

        /// <summary>
        /// Like the other single-level types, this forwards directly to AbstractObject, so the
        /// AbstractObject override is the only general hook that receives it.
        /// </summary>
        [DebuggerNonUserCode] public virtual VisitorResult OnEnter(AbstractException obj)
        {
            return OnEnter((AbstractObject)obj);
        }

        [DebuggerNonUserCode] public virtual void OnExit(AbstractException obj)
        {
            OnExit((AbstractObject)obj);
        }
    }
}
