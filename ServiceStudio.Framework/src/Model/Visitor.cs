#pragma warning disable 1591

using System.Collections.Generic;
using C5;
using ServiceStudio.Model;
using static ServiceStudio.Model.SMSWidgets;
using static ServiceStudio.Model.TutorialWidgets;
using static ServiceStudio.Model.WebWidgets;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.SystemActions;
using ServiceStudio.Expressions;
using ServiceStudio.JavascriptExpressions;
using ServiceStudio.LightweightExpressions;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.ScriptFlows;
using static ServiceStudio.Model.ScriptNodes;
using static ServiceStudio.Model.GenericTypes;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.RoleActions;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using static ServiceStudio.Model.TimerActions;
using BridaNia.ObjectKeys;
using ServiceStudio.SQLExpressions;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.ActivityElementActions;
using static ServiceStudio.Model.ProcessActions;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model
{
	/// <summary>
	/// Base for double-dispatch walks over the model. Each overload upcasts its argument and calls
	/// the overload for the parent kind, so every call climbs the chain until it reaches
	/// Visit(AbstractObject). A subclass overrides only the levels it cares about. Overriding a
	/// parent kind also catches every child kind that is not overridden itself.
	/// </summary>
	public abstract class Visitor
	{
		/// <summary>
		/// End of every forwarding chain, and it does nothing. A visitor that overrides only this
		/// method sees every element once, whatever its concrete kind. There is no null check
		/// anywhere in the chain, so a null argument simply reaches this point.
		/// </summary>
		public virtual void Visit(AbstractObject obj) { }
		/// <summary>
		/// The cast is resolved at compile time, so it fixes which overload runs next no matter
		/// what the runtime type is. If it named the method's own parameter type, the method would
		/// call itself until the stack overflows. The cast must name a real base class of the
		/// parameter type, or the code does not compile.
		/// </summary>
		public virtual void Visit(TextResources obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// The overload that starts a chain is picked from the argument's compile-time type at the
		/// call site. Passing a JavaScript element through a variable typed AbstractObject
		/// therefore runs only Visit(AbstractObject) and never reaches this overload.
		/// </summary>
		public virtual void Visit(JavaScript obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// JavaScript, InteractionScript and RichJavaScript each forward straight to AbstractObject
		/// with no shared script level. A visitor that wants all three must override each overload,
		/// or catch them at Visit(AbstractObject) and test the runtime type there.
		/// </summary>
		public virtual void Visit(InteractionScript obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(RichJavaScript obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(EspaceConfigurations obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// All four style sheet kinds, reference or not, meet at this level, so one override here
		/// covers them. The reference style sheet image and resource overloads that follow do not
		/// pass through it.
		/// </summary>
		public virtual void Visit(AbstractStyleSheet obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(WebStyleSheet obj) { Visit((AbstractStyleSheet) obj); }
		public virtual void Visit(InvisibleWebStyleSheet obj) { Visit((AbstractStyleSheet) obj); }
		public virtual void Visit(ReferenceWebStyleSheet obj) { Visit((AbstractStyleSheet) obj); }
		public virtual void Visit(ReferenceInvisibleWebStyleSheet obj) { Visit((AbstractStyleSheet) obj); }
		public virtual void Visit(ReferenceStyleSheetImage obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceStyleSheetResource obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ESpace obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(InitialMetadata obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// ModelFolder and ReferenceModelFolder meet at this level. TestCaseFolder does not: it
		/// forwards straight to AbstractObject, so an override of Visit(AbstractModelFolder) misses
		/// it.
		/// </summary>
		public virtual void Visit(AbstractModelFolder obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// An override of Visit(ModelFolder) that calls base.Visit(obj) passes on to
		/// Visit(AbstractModelFolder) and then to Visit(AbstractObject). Overrides at both levels
		/// then run for the same folder, the more specific one first.
		/// </summary>
		public virtual void Visit(ModelFolder obj) { Visit((AbstractModelFolder) obj); }
		public virtual void Visit(ReferenceModelFolder obj) { Visit((AbstractModelFolder) obj); }
		public virtual void Visit(TestCaseFolder obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Custom events forward to the action-signature chain, not straight to AbstractObject. A
		/// visitor that overrides Visit(AbstractActionSignature) therefore also receives web block
		/// custom events unless a more specific overload is overridden.
		/// </summary>
		public virtual void Visit(AbstractCustomEvent obj) { Visit((AbstractActionSignature) obj); }
		/// <summary>
		/// Worked route for a WebBlockCustomEvent with nothing overridden: WebBlockCustomEvent,
		/// AbstractCustomEvent, AbstractActionSignature, AbstractObject, which is four calls in
		/// all. ReferenceWebBlockCustomEvent takes the same route from its second step.
		/// </summary>
		public virtual void Visit(WebBlockCustomEvent obj) { Visit((AbstractCustomEvent) obj); }
		public virtual void Visit(ReferenceWebBlockCustomEvent obj) { Visit((AbstractCustomEvent) obj); }
		/// <summary>
		/// Every Variables overload in this block ends here before AbstractObject. The global,
		/// global client, scoped and query branches split just below it. An override at this level
		/// is therefore the lowest one that sees session, site and client variables together with
		/// parameters and locals.
		/// </summary>
		public virtual void Visit(AbstractVariable obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// The Variables. qualifier picks the type in the Variables namespace. Same-named types in
		/// other namespaces would bind to a different overload.
		/// </summary>
		public virtual void Visit(Variables.AbstractScopedVariable obj) { Visit((AbstractVariable) obj); }
		/// <summary>
		/// Site properties and session variables meet at this level. Client variables use the
		/// sibling AbstractGlobalClientVariable level instead, so an override of this overload
		/// alone does not see them. Both levels lead straight to AbstractVariable.
		/// </summary>
		public virtual void Visit(Variables.AbstractGlobalVariable obj) { Visit((AbstractVariable) obj); }
		public virtual void Visit(Variables.AbstractGlobalClientVariable obj) { Visit((AbstractVariable) obj); }
		/// <summary>
		/// Variables without storage sit under scoped variables. Reference parameters and runtime
		/// properties therefore reach Visit(AbstractScopedVariable) before Visit(AbstractVariable).
		/// </summary>
		public virtual void Visit(Variables.AbstractVariableWithoutStorage obj) { Visit((Variables.AbstractScopedVariable) obj); }
		/// <summary>
		/// Worked route for a ReferenceParameter with no overrides: ReferenceParameter,
		/// AbstractReferenceParameter, AbstractVariableWithoutStorage, AbstractScopedVariable,
		/// AbstractVariable, AbstractObject, which is six calls. ReferenceReferenceParameter
		/// follows the same path from the second step.
		/// </summary>
		public virtual void Visit(Variables.AbstractReferenceParameter obj) { Visit((Variables.AbstractVariableWithoutStorage) obj); }
		public virtual void Visit(Variables.ReferenceParameter obj) { Visit((Variables.AbstractReferenceParameter) obj); }
		public virtual void Visit(Variables.ReferenceReferenceParameter obj) { Visit((Variables.AbstractReferenceParameter) obj); }
		/// <summary>
		/// Custom and valid runtime properties, in both plain and reference forms, meet here before
		/// joining reference parameters at the without-storage level. An override of this overload
		/// catches all four concrete kinds but no reference parameter.
		/// </summary>
		public virtual void Visit(Variables.AbstractNonBuiltinRuntimeProperty obj) { Visit((Variables.AbstractVariableWithoutStorage) obj); }
		public virtual void Visit(Variables.AbstractCustomRuntimeProperty obj) { Visit((Variables.AbstractNonBuiltinRuntimeProperty) obj); }
		public virtual void Visit(Variables.CustomRuntimeProperty obj) { Visit((Variables.AbstractCustomRuntimeProperty) obj); }
		public virtual void Visit(Variables.ReferenceCustomRuntimeProperty obj) { Visit((Variables.AbstractCustomRuntimeProperty) obj); }
		public virtual void Visit(Variables.AbstractValidRuntimeProperty obj) { Visit((Variables.AbstractNonBuiltinRuntimeProperty) obj); }
		public virtual void Visit(Variables.ValidRuntimeProperty obj) { Visit((Variables.AbstractValidRuntimeProperty) obj); }
		public virtual void Visit(Variables.ReferenceValidRuntimeProperty obj) { Visit((Variables.AbstractValidRuntimeProperty) obj); }
		/// <summary>
		/// Inputs, outputs and local variables pass through this level. Reference parameters and
		/// runtime properties take the without-storage branch instead. An override here therefore
		/// separates the default-value branch from the storage-less kinds, although both still meet
		/// at AbstractScopedVariable.
		/// </summary>
		public virtual void Visit(Variables.AbstractScopedVariableWithDefaultValue obj) { Visit((Variables.AbstractScopedVariable) obj); }
		/// <summary>
		/// Serializable, generic, synthetic, URL-serializable, constant DB and JS inputs meet here.
		/// Process inputs also arrive, by way of the constant DB level. Each then climbs through
		/// the default-value, scoped and variable levels.
		/// </summary>
		public virtual void Visit(Variables.AbstractInputParameter obj) { Visit((Variables.AbstractScopedVariableWithDefaultValue) obj); }
		public virtual void Visit(Variables.AbstractSerializableInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		public virtual void Visit(Variables.AbstractGenericInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		/// <summary>
		/// Synthetic inputs have no abstract level of their own. They join the input chain
		/// directly, beside the JS inputs.
		/// </summary>
		public virtual void Visit(Variables.SyntheticInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		/// <summary>
		/// Outputs meet here from the generic, activity, process, serializable and JS branches.
		/// Custom action outputs arrive through the serializable branch and script task outputs
		/// through the generic one. Unlike process inputs, no output kind passes through a constant
		/// DB level.
		/// </summary>
		public virtual void Visit(Variables.AbstractOutputParameter obj) { Visit((Variables.AbstractScopedVariableWithDefaultValue) obj); }
		public virtual void Visit(Variables.AbstractGenericOutputParameter obj) { Visit((Variables.AbstractOutputParameter) obj); }
		/// <summary>
		/// Query parameters skip the scoped-variable levels and go straight to
		/// Visit(AbstractVariable). Overriding Visit(AbstractScopedVariable) does not see them.
		/// </summary>
		public virtual void Visit(Variables.AbstractQueryParameter obj) { Visit((AbstractVariable) obj); }
		/// <summary>
		/// JS inputs and JS outputs join the general input and output levels directly, and no level
		/// groups just the two. Catching both needs two overrides, or one at
		/// AbstractScopedVariableWithDefaultValue, which also receives every other input, output
		/// and local variable.
		/// </summary>
		public virtual void Visit(Variables.JSInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		public virtual void Visit(Variables.JSOutputParameter obj) { Visit((Variables.AbstractOutputParameter) obj); }
		public virtual void Visit(Variables.SiteProperty obj) { Visit((Variables.AbstractGlobalVariable) obj); }
		public virtual void Visit(Variables.SessionVariable obj) { Visit((Variables.AbstractGlobalVariable) obj); }
		public virtual void Visit(Variables.ClientVariable obj) { Visit((Variables.AbstractGlobalClientVariable) obj); }
		/// <summary>
		/// Plain, reference and web reference generic inputs all share
		/// AbstractGenericInputParameter. The generic output overloads mirror this with
		/// AbstractGenericOutputParameter.
		/// </summary>
		public virtual void Visit(Variables.GenericInputParameter obj) { Visit((Variables.AbstractGenericInputParameter) obj); }
		public virtual void Visit(Variables.ReferenceGenericInputParameter obj) { Visit((Variables.AbstractGenericInputParameter) obj); }
		public virtual void Visit(Variables.WebReferenceGenericInputParameter obj) { Visit((Variables.AbstractGenericInputParameter) obj); }
		/// <summary>
		/// Custom action inputs have no custom level and climb through the serializable input
		/// level. Their route is CustomActionInput, AbstractSerializableInputParameter,
		/// AbstractInputParameter, AbstractScopedVariableWithDefaultValue, AbstractScopedVariable,
		/// AbstractVariable, AbstractObject, which is seven calls.
		/// </summary>
		public virtual void Visit(Variables.CustomActionInput obj) { Visit((Variables.AbstractSerializableInputParameter) obj); }
		public virtual void Visit(Variables.GenericOutputParameter obj) { Visit((Variables.AbstractGenericOutputParameter) obj); }
		public virtual void Visit(Variables.ReferenceGenericOutputParameter obj) { Visit((Variables.AbstractGenericOutputParameter) obj); }
		public virtual void Visit(Variables.WebReferenceGenericOutputParameter obj) { Visit((Variables.AbstractGenericOutputParameter) obj); }
		/// <summary>
		/// Custom action outputs join the serializable output chain at its abstract level. From
		/// there they climb through the output-parameter and scoped-variable levels, like
		/// SerializableOutputParameter does.
		/// </summary>
		public virtual void Visit(Variables.CustomActionOutput obj) { Visit((Variables.AbstractSerializableOutputParameter) obj); }
		public virtual void Visit(Variables.SerializableInputParameter obj) { Visit((Variables.AbstractSerializableInputParameter) obj); }
		public virtual void Visit(Variables.ReferenceSerializableInputParameter obj) { Visit((Variables.AbstractSerializableInputParameter) obj); }
		/// <summary>
		/// The URL-serializable input level does not pass through
		/// AbstractSerializableInputParameter. An override of the serializable input level
		/// therefore misses URLSerializableInputParameter.
		/// </summary>
		public virtual void Visit(Variables.AbstractURLSerializableInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		public virtual void Visit(Variables.URLSerializableInputParameter obj) { Visit((Variables.AbstractURLSerializableInputParameter) obj); }
		public virtual void Visit(Variables.AbstractConstantDBInputParameter obj) { Visit((Variables.AbstractInputParameter) obj); }
		/// <summary>
		/// A plain ConstantDBInputParameter and every process input share
		/// AbstractConstantDBInputParameter, so an override there receives both. To act on process
		/// inputs alone, override Visit(AbstractProcessInput) instead.
		/// </summary>
		public virtual void Visit(Variables.ConstantDBInputParameter obj) { Visit((Variables.AbstractConstantDBInputParameter) obj); }
		/// <summary>
		/// Activity outputs, plain or reference, share one level that leads to
		/// AbstractOutputParameter. They do not pass through the process output level.
		/// </summary>
		public virtual void Visit(Variables.AbstractActivityOutput obj) { Visit((Variables.AbstractOutputParameter) obj); }
		public virtual void Visit(Variables.ActivityOutput obj) { Visit((Variables.AbstractActivityOutput) obj); }
		public virtual void Visit(Variables.ReferenceActivityOutput obj) { Visit((Variables.AbstractActivityOutput) obj); }
		/// <summary>
		/// Process inputs go through the constant-DB input level before the general input-parameter
		/// level. The full route is AbstractProcessInput, then AbstractConstantDBInputParameter,
		/// then AbstractInputParameter, then AbstractScopedVariableWithDefaultValue, and so on up
		/// to AbstractObject.
		/// </summary>
		public virtual void Visit(Variables.AbstractProcessInput obj) { Visit((Variables.AbstractConstantDBInputParameter) obj); }
		public virtual void Visit(Variables.ProcessInput obj) { Visit((Variables.AbstractProcessInput) obj); }
		public virtual void Visit(Variables.ReferenceProcessInput obj) { Visit((Variables.AbstractProcessInput) obj); }
		/// <summary>
		/// Process outputs, unlike process inputs, have no constant DB step. After their own
		/// abstract level they go straight to AbstractOutputParameter.
		/// </summary>
		public virtual void Visit(Variables.AbstractProcessOutput obj) { Visit((Variables.AbstractOutputParameter) obj); }
		public virtual void Visit(Variables.ProcessOutput obj) { Visit((Variables.AbstractProcessOutput) obj); }
		public virtual void Visit(Variables.ReferenceProcessOutput obj) { Visit((Variables.AbstractProcessOutput) obj); }
		public virtual void Visit(Variables.AbstractSerializableOutputParameter obj) { Visit((Variables.AbstractOutputParameter) obj); }
		public virtual void Visit(Variables.SerializableOutputParameter obj) { Visit((Variables.AbstractSerializableOutputParameter) obj); }
		public virtual void Visit(Variables.ReferenceSerializableOutputParameter obj) { Visit((Variables.AbstractSerializableOutputParameter) obj); }
		/// <summary>
		/// Local variables have no abstract level and join at
		/// AbstractScopedVariableWithDefaultValue. They are seen there alongside every input and
		/// output, but not at the input or output levels.
		/// </summary>
		public virtual void Visit(Variables.LocalVariable obj) { Visit((Variables.AbstractScopedVariableWithDefaultValue) obj); }
		/// <summary>
		/// Simple and advanced query parameters share AbstractQueryParameter. It is the only level
		/// below AbstractVariable that catches both of them.
		/// </summary>
		public virtual void Visit(Variables.SimpleQueryParameter obj) { Visit((Variables.AbstractQueryParameter) obj); }
		public virtual void Visit(Variables.AdvancedQueryParameter obj) { Visit((Variables.AbstractQueryParameter) obj); }
		/// <summary>
		/// This and the many AbstractObject forwarders below have no intermediate level. Only an
		/// override of the exact overload, or of Visit(AbstractObject), sees them.
		/// </summary>
		public virtual void Visit(DataSetImplicitParameter obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Entity, meta entity, structure and anonymous structure attributes all end here before
		/// AbstractObject. RecordLiteralField, AttributeReference and the data set attributes such
		/// as CalculatedAttribute forward straight to AbstractObject and do not reach this level.
		/// </summary>
		public virtual void Visit(AbstractAttribute obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractEntityAttribute obj) { Visit((AbstractAttribute) obj); }
		/// <summary>
		/// Worked route for an EntityAttribute: EntityAttribute, AbstractEntityAttribute,
		/// AbstractAttribute, AbstractObject. CustomEntityAttribute and ReferenceEntityAttribute
		/// take the same three steps up.
		/// </summary>
		public virtual void Visit(EntityAttribute obj) { Visit((AbstractEntityAttribute) obj); }
		/// <summary>
		/// Meta entity attributes bypass the entity-attribute level and go straight to the
		/// attribute level.
		/// </summary>
		public virtual void Visit(MetaEntityAttribute obj) { Visit((AbstractAttribute) obj); }
		public virtual void Visit(CustomEntityAttribute obj) { Visit((AbstractEntityAttribute) obj); }
		public virtual void Visit(ReferenceEntityAttribute obj) { Visit((AbstractEntityAttribute) obj); }
		public virtual void Visit(AbstractStructureAttribute obj) { Visit((AbstractAttribute) obj); }
		/// <summary>
		/// System action structure attributes join the structure attribute level directly, as
		/// reference structure attributes do, so they miss the referenceable level.
		/// </summary>
		public virtual void Visit(SystemActionStructureAttribute obj) { Visit((AbstractStructureAttribute) obj); }
		public virtual void Visit(AbstractReferenceableStructureAttribute obj) { Visit((AbstractStructureAttribute) obj); }
		/// <summary>
		/// Structure, web reference and custom structure attributes meet at
		/// AbstractReferenceableStructureAttribute. From there they go on to
		/// AbstractStructureAttribute, AbstractAttribute and AbstractObject.
		/// </summary>
		public virtual void Visit(StructureAttribute obj) { Visit((AbstractReferenceableStructureAttribute) obj); }
		public virtual void Visit(WebReferenceStructureAttribute obj) { Visit((AbstractReferenceableStructureAttribute) obj); }
		public virtual void Visit(CustomStructureAttribute obj) { Visit((AbstractReferenceableStructureAttribute) obj); }
		/// <summary>
		/// Reference structure attributes skip the referenceable level that structure, web
		/// reference and custom structure attributes share.
		/// </summary>
		public virtual void Visit(ReferenceStructureAttribute obj) { Visit((AbstractStructureAttribute) obj); }
		/// <summary>
		/// Records join the type chain. Entities and structures climb through AbstractNamedRecord
		/// and AbstractRecord into AbstractURLSerializableType, AbstractSerializableType and
		/// AbstractType. A visitor overriding Visit(AbstractType) therefore also receives every
		/// entity and structure that is not handled lower down.
		/// </summary>
		public virtual void Visit(AbstractRecord obj) { Visit((AbstractURLSerializableType) obj); }
		/// <summary>
		/// Entities and structures pass through AbstractNamedRecord, while anonymous structures
		/// join at AbstractRecord and skip it. Worked route for a Structure: Structure,
		/// AbstractReferenceableStructure, AbstractStructure, AbstractNamedRecord, AbstractRecord,
		/// AbstractURLSerializableType, AbstractSerializableType, AbstractType, AbstractObject,
		/// which is nine calls.
		/// </summary>
		public virtual void Visit(AbstractNamedRecord obj) { Visit((AbstractRecord) obj); }
		public virtual void Visit(AnonymousStructure obj) { Visit((AbstractRecord) obj); }
		/// <summary>
		/// An AnonymousStructure enters the record and type chain, but its attribute goes to the
		/// attribute level. The two are therefore caught by different overrides.
		/// </summary>
		public virtual void Visit(AnonymousStructureAttribute obj) { Visit((AbstractAttribute) obj); }
		public virtual void Visit(AbstractEntity obj) { Visit((AbstractNamedRecord) obj); }
		/// <summary>
		/// Among the entity overloads, Entity, SyntheticEntity and CustomEntity forward through
		/// this level. MetaEntity and ReferenceEntity do not, so an override here does not see
		/// them.
		/// </summary>
		public virtual void Visit(AbstractReferenceableEntity obj) { Visit((AbstractEntity) obj); }
		/// <summary>
		/// Core entities such as Entity and SyntheticEntity add one level above the referenceable
		/// one. CustomEntity skips that level.
		/// </summary>
		public virtual void Visit(AbstractCoreEntity obj) { Visit((AbstractReferenceableEntity) obj); }
		public virtual void Visit(CustomEntity obj) { Visit((AbstractReferenceableEntity) obj); }
		/// <summary>
		/// Worked route for an Entity with nothing overridden: Entity, AbstractCoreEntity,
		/// AbstractReferenceableEntity, AbstractEntity, AbstractNamedRecord, AbstractRecord,
		/// AbstractURLSerializableType, AbstractSerializableType, AbstractType, AbstractObject,
		/// which is ten calls. A ReferenceEntity reaches AbstractEntity at its second call, where
		/// an Entity reaches it at its fourth.
		/// </summary>
		public virtual void Visit(Entity obj) { Visit((AbstractCoreEntity) obj); }
		public virtual void Visit(SyntheticEntity obj) { Visit((AbstractCoreEntity) obj); }
		/// <summary>
		/// Meta and reference entities skip the referenceable level and go straight to
		/// Visit(AbstractEntity).
		/// </summary>
		public virtual void Visit(MetaEntity obj) { Visit((AbstractEntity) obj); }
		public virtual void Visit(ReferenceEntity obj) { Visit((AbstractEntity) obj); }
		/// <summary>
		/// Predefined records are not records in this hierarchy. They forward to AbstractObject,
		/// not to the record or type chain.
		/// </summary>
		public virtual void Visit(AbstractPredefinedRecord obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Plain, custom, meta and reference static records all meet at this level. Plain and
		/// custom records also pass through AbstractReferenceableStaticRecord on the way. Sample
		/// records use the sibling AbstractSampleRecord level, and both levels end at
		/// AbstractPredefinedRecord.
		/// </summary>
		public virtual void Visit(AbstractStaticRecord obj) { Visit((AbstractPredefinedRecord) obj); }
		public virtual void Visit(AbstractSampleRecord obj) { Visit((AbstractPredefinedRecord) obj); }
		public virtual void Visit(AbstractReferenceableStaticRecord obj) { Visit((AbstractStaticRecord) obj); }
		public virtual void Visit(StaticRecord obj) { Visit((AbstractReferenceableStaticRecord) obj); }
		public virtual void Visit(CustomStaticRecord obj) { Visit((AbstractReferenceableStaticRecord) obj); }
		public virtual void Visit(MetaStaticRecord obj) { Visit((AbstractStaticRecord) obj); }
		public virtual void Visit(ReferenceStaticRecord obj) { Visit((AbstractStaticRecord) obj); }
		public virtual void Visit(SampleRecord obj) { Visit((AbstractSampleRecord) obj); }
		public virtual void Visit(ReferenceSampleRecord obj) { Visit((AbstractSampleRecord) obj); }
		public virtual void Visit(EventFilter obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Static record values, sample record values and, through AbstractExternalAttributeValue,
		/// test and expected record values all meet at this level.
		/// </summary>
		public virtual void Visit(AbstractAttributeValue obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractStaticRecordAttributeValue obj) { Visit((AbstractAttributeValue) obj); }
		public virtual void Visit(AbstractSampleRecordAttributeValue obj) { Visit((AbstractAttributeValue) obj); }
		/// <summary>
		/// Static record values have no referenceable step. Plain, custom, meta and reference
		/// values all forward directly to AbstractStaticRecordAttributeValue, even though the
		/// static records themselves split into two routes.
		/// </summary>
		public virtual void Visit(StaticRecordAttributeValue obj) { Visit((AbstractStaticRecordAttributeValue) obj); }
		public virtual void Visit(CustomStaticRecordAttributeValue obj) { Visit((AbstractStaticRecordAttributeValue) obj); }
		public virtual void Visit(MetaStaticRecordAttributeValue obj) { Visit((AbstractStaticRecordAttributeValue) obj); }
		public virtual void Visit(ReferenceStaticRecordAttributeValue obj) { Visit((AbstractStaticRecordAttributeValue) obj); }
		public virtual void Visit(SampleRecordAttributeValue obj) { Visit((AbstractSampleRecordAttributeValue) obj); }
		public virtual void Visit(ReferenceSampleRecordAttributeValue obj) { Visit((AbstractSampleRecordAttributeValue) obj); }
		/// <summary>
		/// DataSetView passes through AbstractReferenceableDatabaseView, while
		/// ReferenceDatabaseView goes straight to AbstractDatabaseView. This is the same
		/// referenceable split that entities and structures use.
		/// </summary>
		public virtual void Visit(AbstractDatabaseView obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractReferenceableDatabaseView obj) { Visit((AbstractDatabaseView) obj); }
		public virtual void Visit(DataSetView obj) { Visit((AbstractReferenceableDatabaseView) obj); }
		public virtual void Visit(ReferenceDatabaseView obj) { Visit((AbstractDatabaseView) obj); }
		public virtual void Visit(AbstractStructure obj) { Visit((AbstractNamedRecord) obj); }
		public virtual void Visit(SystemStructure obj) { Visit((AbstractStructure) obj); }
		public virtual void Visit(SystemActionStructure obj) { Visit((AbstractStructure) obj); }
		public virtual void Visit(AbstractReferenceableStructure obj) { Visit((AbstractStructure) obj); }
		public virtual void Visit(Structure obj) { Visit((AbstractReferenceableStructure) obj); }
		public virtual void Visit(WebReferenceStructure obj) { Visit((AbstractReferenceableStructure) obj); }
		public virtual void Visit(CustomStructure obj) { Visit((AbstractReferenceableStructure) obj); }
		/// <summary>
		/// Reference structures skip the referenceable level, in the same way reference entities
		/// do.
		/// </summary>
		public virtual void Visit(ReferenceStructure obj) { Visit((AbstractStructure) obj); }
		/// <summary>
		/// Indexes and index attributes form two separate chains, and each ends at AbstractObject.
		/// An override of the index level does not receive index attributes.
		/// </summary>
		public virtual void Visit(AbstractEntityIndex obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(EntityIndex obj) { Visit((AbstractEntityIndex) obj); }
		public virtual void Visit(ReferenceEntityIndex obj) { Visit((AbstractEntityIndex) obj); }
		public virtual void Visit(AbstractEntityIndexAttribute obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(EntityIndexAttribute obj) { Visit((AbstractEntityIndexAttribute) obj); }
		public virtual void Visit(ReferenceEntityIndexAttribute obj) { Visit((AbstractEntityIndexAttribute) obj); }
		public virtual void Visit(ReferenceExtensionContent obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Reference, WebReference and WebService forward to AbstractObject with no shared level.
		/// Web reference imports and external schemas first meet at
		/// AbstractWebReferenceExternalData.
		/// </summary>
		public virtual void Visit(Reference obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(WebReference obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractWebReferenceExternalData obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(WebReferenceImport obj) { Visit((AbstractWebReferenceExternalData) obj); }
		public virtual void Visit(WebReferenceExternalSchema obj) { Visit((AbstractWebReferenceExternalData) obj); }
		public virtual void Visit(WebService obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// CustomProperty and ReferenceCustomProperty have no common level, unlike most plain and
		/// reference pairs here. Each needs its own override, or a check at Visit(AbstractObject).
		/// </summary>
		public virtual void Visit(CustomProperty obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceCustomProperty obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(CustomClient obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(CustomService obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Custom actions, unlike the custom clients and services before them, join the
		/// action-signature chain. An override of Visit(AbstractActionSignature) therefore receives
		/// them too.
		/// </summary>
		public virtual void Visit(CustomAction obj) { Visit((AbstractActionSignature) obj); }
		/// <summary>
		/// Timer goes straight to AbstractObject, while the WakeTimer action goes through the
		/// action-signature chain. The two are therefore seen by different overrides.
		/// </summary>
		public virtual void Visit(Timer obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Role, SystemRole and ReferenceRole meet at this level. RoleException is routed through
		/// AbstractException instead, and role actions such as GrantRole through the
		/// action-signature chain.
		/// </summary>
		public virtual void Visit(AbstractRole obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Role obj) { Visit((AbstractRole)obj); }
		public virtual void Visit(SystemRole obj) { Visit((AbstractRole)obj); }
		public virtual void Visit(ReferenceRole obj) { Visit((AbstractRole)obj); }
		/// <summary>
		/// ESpaceSentinel and ReferenceSentinel have no shared level. Both go to AbstractObject
		/// directly.
		/// </summary>
		public virtual void Visit(ESpaceSentinel obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceSentinel obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(PreviousScreen obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// User, role and both system exception kinds end at this level. SystemException and
		/// UserRaisableSystemException first pass through AbstractSystemException, so that level
		/// separates the two system kinds from user and role exceptions.
		/// </summary>
		public virtual void Visit(AbstractException obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractSystemException obj) { Visit((AbstractException)obj); }
		public virtual void Visit(SystemException obj) { Visit((AbstractSystemException)obj); }
		public virtual void Visit(UserRaisableSystemException obj) { Visit((AbstractSystemException)obj); }
		public virtual void Visit(UserException obj) { Visit((AbstractException)obj); }
		public virtual void Visit(RoleException obj) { Visit((AbstractException)obj); }
		/// <summary>
		/// Query records, query conditions and query order items form separate chains. An override
		/// of AbstractQueryRecord sees neither QueryCondition nor any AbstractQueryOrderItem.
		/// </summary>
		public virtual void Visit(AbstractQueryRecord obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(SimpleQueryRecord obj) { Visit((AbstractQueryRecord)obj); }
		public virtual void Visit(AdvancedQueryRecord obj) { Visit((AbstractQueryRecord)obj); }
		public virtual void Visit(QueryCondition obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractQueryOrderItem obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(QueryOrderByAttribute obj) { Visit((AbstractQueryOrderItem)obj); }
		public virtual void Visit(QueryOrderByParameter obj) { Visit((AbstractQueryOrderItem)obj); }
		public virtual void Visit(AbstractDataTable obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(DataTable obj) { Visit((AbstractDataTable) obj); }
		public virtual void Visit(AttributeReference obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// The three data set operations meet at this level, qualified with DataSetOperations so
		/// that they bind to that namespace's types. GroupBy here is an operation, distinct from
		/// GroupByAttribute. DataSource, JoinCondition, Filter, AttributeSort and the data set
		/// attributes that follow each go straight to AbstractObject.
		/// </summary>
		public virtual void Visit(AbstractTableOperation obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(DataSetOperations.AddSource obj) { Visit((AbstractTableOperation) obj); }
		public virtual void Visit(DataSetOperations.CombineSources obj) { Visit((AbstractTableOperation) obj); }
		public virtual void Visit(DataSetOperations.GroupBy obj) { Visit((AbstractTableOperation) obj); }
		public virtual void Visit(DataSource obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(JoinCondition obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Filter obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AttributeSort obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(CalculatedAttribute obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(GroupByAttribute obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AggregateAttribute obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(DetailsAttribute obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Image and ReferenceImage meet at this level. Localized images use the separate
		/// AbstractLocalizedImage chain, so an override here does not see them.
		/// </summary>
		public virtual void Visit(AbstractImage obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Image obj) { Visit((AbstractImage) obj); }
		public virtual void Visit(ReferenceImage obj) { Visit((AbstractImage) obj); }
		public virtual void Visit(Locale obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractLocalizedImage obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(LocalizedImage obj) { Visit((AbstractLocalizedImage) obj); }
		public virtual void Visit(ReferenceLocalizedImage obj) { Visit((AbstractLocalizedImage) obj); }
		public virtual void Visit(AbstractResource obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Resource obj) { Visit((AbstractResource) obj); }
		public virtual void Visit(ReferenceResource obj) { Visit((AbstractResource) obj); }
		/// <summary>
		/// Script dependencies and scripts form two chains, each with a plain and a reference kind.
		/// Neither kind reaches the other chain's abstract level.
		/// </summary>
		public virtual void Visit(AbstractScriptDependency obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ScriptDependency obj) { Visit((AbstractScriptDependency) obj); }
		public virtual void Visit(ReferenceScriptDependency obj) { Visit((AbstractScriptDependency) obj); }
		public virtual void Visit(AbstractScript obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Script obj) { Visit((AbstractScript) obj); }
		public virtual void Visit(ReferenceScript obj) { Visit((AbstractScript) obj); }
		/// <summary>
		/// SMS patterns and their tokens each go straight to AbstractObject. An override for
		/// patterns does not receive tokens.
		/// </summary>
		public virtual void Visit(SMSPattern obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(SMSPatternToken obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Flows: the screen flows and the action flows split below AbstractFlow. Only the action
		/// side passes through AbstractFlowWithScope.
		/// </summary>
		public virtual void Visit(AbstractFlow obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Action flows, processes and script action flows all meet at this level. Screen flows and
		/// entity diagrams pass it by and reach AbstractFlow directly.
		/// </summary>
		public virtual void Visit(Flows.AbstractFlowWithScope obj) { Visit((AbstractFlow) obj); }
		/// <summary>
		/// Two branches meet here. Content-node action flows cover preparations, submit actions and
		/// screen actions. Standalone action flows cover user actions, service methods, callbacks,
		/// system actions, test flows and others.
		/// </summary>
		public virtual void Visit(Flows.AbstractActionFlow obj) { Visit((Flows.AbstractFlowWithScope) obj); }
		public virtual void Visit(Flows.AbstractScreenFlow obj) { Visit((AbstractFlow) obj); }
		public virtual void Visit(Flows.AbstractServerScreenFlow obj) { Visit((Flows.AbstractScreenFlow) obj); }
		public virtual void Visit(Flows.AbstractContentNodeActionFlow obj) { Visit((Flows.AbstractActionFlow) obj); }
		public virtual void Visit(Flows.AbstractStandaloneActionFlow obj) { Visit((Flows.AbstractActionFlow) obj); }
		/// <summary>
		/// SMS preparations and screen preparations both pass through this level. Worked route for
		/// WebPreparation: WebPreparation, AbstractScreenPreparationFlow, AbstractPreparationFlow,
		/// AbstractContentNodeActionFlow, AbstractActionFlow, AbstractFlowWithScope, AbstractFlow,
		/// AbstractObject, which is eight calls.
		/// </summary>
		public virtual void Visit(Flows.AbstractPreparationFlow obj) { Visit((Flows.AbstractContentNodeActionFlow) obj); }
		/// <summary>
		/// OnSubmitAction has no abstract level. It joins the content-node action flows directly,
		/// beside preparations and screen actions.
		/// </summary>
		public virtual void Visit(Flows.OnSubmitAction obj) { Visit((Flows.AbstractContentNodeActionFlow) obj); }
		public virtual void Visit(Flows.AbstractScreenActionFlow obj) { Visit((Flows.AbstractContentNodeActionFlow) obj); }
		/// <summary>
		/// The server and client exception-handling branches both meet here. This is the lowest
		/// override that sees ServerFlowExceptionHandlingFlow and FlowExceptionHandlingFlow
		/// together. The reference exception-handling flows are not routed to this level.
		/// </summary>
		public virtual void Visit(Flows.AbstractExceptionHandlingFlow obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.AbstractSMSPreparationFlow obj) { Visit((Flows.AbstractPreparationFlow) obj); }
		public virtual void Visit(Flows.AbstractServerExceptionHandlingFlow obj) { Visit((Flows.AbstractExceptionHandlingFlow) obj); }
		public virtual void Visit(Flows.ServerFlowExceptionHandlingFlow obj) { Visit((Flows.AbstractServerExceptionHandlingFlow) obj); }
		public virtual void Visit(Flows.NonQueueSMSPreparation obj) { Visit((Flows.AbstractSMSPreparationFlow) obj); }
		public virtual void Visit(Flows.QueueSMSPreparation obj) { Visit((Flows.AbstractSMSPreparationFlow) obj); }
		public virtual void Visit(Flows.AbstractScreenPreparationFlow obj) { Visit((Flows.AbstractPreparationFlow) obj); }
		public virtual void Visit(Flows.EmailPreparation obj) { Visit((Flows.AbstractScreenPreparationFlow) obj); }
		public virtual void Visit(Flows.WebPreparation obj) { Visit((Flows.AbstractScreenPreparationFlow) obj); }
		/// <summary>
		/// Worked route for a WebScreenAction: WebScreenAction, AbstractScreenActionFlow,
		/// AbstractContentNodeActionFlow, AbstractActionFlow, AbstractFlowWithScope, AbstractFlow,
		/// AbstractObject, which is seven calls. SMSScreenAction follows the same path from the
		/// second step.
		/// </summary>
		public virtual void Visit(Flows.WebScreenAction obj) { Visit((Flows.AbstractScreenActionFlow) obj); }
		public virtual void Visit(Flows.SMSScreenAction obj) { Visit((Flows.AbstractScreenActionFlow) obj); }
		public virtual void Visit(Flows.AbstractUserAction obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.UserAction obj) { Visit((Flows.AbstractUserAction) obj); }
		/// <summary>
		/// Web service methods, service API methods and custom action flows each reach
		/// AbstractStandaloneActionFlow without a level that any two of them share.
		/// </summary>
		public virtual void Visit(Flows.WebServiceMethod obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.AbstractServiceAPIMethod obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.ServiceAPIMethod obj) { Visit((Flows.AbstractServiceAPIMethod) obj); }
		/// <summary>
		/// Custom action flows and custom callback flows meet at this level. The CustomAction
		/// signature is a separate kind, routed through the action-signature chain rather than the
		/// flow chain.
		/// </summary>
		public virtual void Visit(Flows.AbstractCustomActionFlow obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.CustomActionFlow obj) { Visit((Flows.AbstractCustomActionFlow) obj); }
		public virtual void Visit(Flows.CustomCallbackFlow obj) { Visit((Flows.AbstractCustomActionFlow) obj); }
		/// <summary>
		/// Flows.WebFlow and SMSFlow share AbstractServerScreenFlow, then AbstractScreenFlow and
		/// AbstractFlow. They never pass through AbstractFlowWithScope.
		/// </summary>
		public virtual void Visit(Flows.WebFlow obj) { Visit((Flows.AbstractServerScreenFlow) obj); }
		public virtual void Visit(Flows.SMSFlow obj) { Visit((Flows.AbstractServerScreenFlow) obj); }
		/// <summary>
		/// The full name keeps this overload apart from any other type named Process in the
		/// imported namespaces. Processes climb to AbstractFlowWithScope and do not go through the
		/// action-flow chain.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Flows.Process obj) { Visit((Flows.AbstractFlowWithScope) obj); }
		/// <summary>
		/// The six process callbacks, from OnProcessStart to OnActivitySkip, meet here and then
		/// join the standalone action flows. They are not routed through the activity-action level
		/// that OnOpen to OnSkip use.
		/// </summary>
		public virtual void Visit(Flows.AbstractProcessCallback obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.OnProcessStart obj) { Visit((Flows.AbstractProcessCallback) obj); }
		public virtual void Visit(Flows.OnActivityOpen obj) { Visit((Flows.AbstractProcessCallback) obj); }
		public virtual void Visit(Flows.OnActivityReady obj) { Visit((Flows.AbstractProcessCallback) obj); }
		public virtual void Visit(Flows.OnActivityStart obj) { Visit((Flows.AbstractProcessCallback) obj); }
		public virtual void Visit(Flows.OnActivityClose obj) { Visit((Flows.AbstractProcessCallback) obj); }
		public virtual void Visit(Flows.OnActivitySkip obj) { Visit((Flows.AbstractProcessCallback) obj); }
		/// <summary>
		/// Activity callbacks and activity node actions both pass through this level. OnOpen to
		/// OnSkip come through AbstractActivityCallback, and the flow-level Activity and Decision
		/// come through AbstractActivityNodeAction.
		/// </summary>
		public virtual void Visit(Flows.AbstractActivityAction obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.AbstractActivityCallback obj) { Visit((Flows.AbstractActivityAction) obj); }
		public virtual void Visit(Flows.OnOpen obj) { Visit((Flows.AbstractActivityCallback) obj); }
		public virtual void Visit(Flows.OnReady obj) { Visit((Flows.AbstractActivityCallback) obj); }
		public virtual void Visit(Flows.OnStart obj) { Visit((Flows.AbstractActivityCallback) obj); }
		public virtual void Visit(Flows.OnClose obj) { Visit((Flows.AbstractActivityCallback) obj); }
		public virtual void Visit(Flows.OnSkip obj) { Visit((Flows.AbstractActivityCallback) obj); }
		public virtual void Visit(Flows.AbstractActivityNodeAction obj) { Visit((Flows.AbstractActivityAction) obj); }
		/// <summary>
		/// The full name is needed because Activity and Decision also exist in ProcessNodes. These
		/// are the flow kinds, and the process-node kinds are handled further down.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Flows.Activity obj) { Visit((Flows.AbstractActivityNodeAction) obj); }
		public virtual void Visit(ServiceStudio.Model.Flows.Decision obj) { Visit((Flows.AbstractActivityNodeAction) obj); }
		/// <summary>
		/// Server and client system actions meet at this level. Worked route for OnSessionStart:
		/// OnSessionStart, AbstractSystemServerAction, AbstractSystemAction,
		/// AbstractStandaloneActionFlow, AbstractActionFlow, AbstractFlowWithScope, AbstractFlow,
		/// AbstractObject, which is eight calls.
		/// </summary>
		public virtual void Visit(Flows.AbstractSystemAction obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(Flows.AbstractSystemServerAction obj) { Visit((Flows.AbstractSystemAction) obj); }
		/// <summary>
		/// Client action flows are standalone action flows like server user actions, but they do
		/// not pass through AbstractUserAction. An override of that level therefore does not see
		/// ClientActionFlow.
		/// </summary>
		public virtual void Visit(NRFlows.AbstractClientActionFlow obj) { Visit((Flows.AbstractStandaloneActionFlow) obj); }
		public virtual void Visit(NRFlows.ClientActionFlow obj) { Visit((NRFlows.AbstractClientActionFlow) obj); }
		/// <summary>
		/// Client and server screen actions from NRFlows join the classic screen-action chain. An
		/// override of Flows.AbstractScreenActionFlow therefore covers both families.
		/// </summary>
		public virtual void Visit(NRFlows.AbstractClientScreenActionFlow obj) { Visit((Flows.AbstractScreenActionFlow) obj); }
		public virtual void Visit(NRFlows.ClientScreenActionFlow obj) { Visit((NRFlows.AbstractClientScreenActionFlow) obj); }
		/// <summary>
		/// Data screen action flows pass through this NRFlows server level before the shared
		/// screen-action level. An override of the client screen-action level does not see them.
		/// </summary>
		public virtual void Visit(NRFlows.AbstractServerScreenActionFlow obj) { Visit((Flows.AbstractScreenActionFlow) obj); }
		public virtual void Visit(NRFlows.DataScreenActionFlow obj) { Visit((NRFlows.AbstractServerScreenActionFlow) obj); }
		/// <summary>
		/// Client exception handlers join the shared exception-handling level. They do not pass
		/// through the server exception-handling branch.
		/// </summary>
		public virtual void Visit(NRFlows.AbstractClientExceptionHandlingFlow obj) { Visit((Flows.AbstractExceptionHandlingFlow) obj); }
		public virtual void Visit(NRFlows.FlowExceptionHandlingFlow obj) { Visit((NRFlows.AbstractClientExceptionHandlingFlow) obj); }
		/// <summary>
		/// This NRFlows web flow skips AbstractServerScreenFlow, which the Flows web flow passes
		/// through.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRFlows.WebFlow obj) { Visit((Flows.AbstractScreenFlow) obj); }
		/// <summary>
		/// Client system actions reach the same AbstractSystemAction level as server ones, but
		/// through this level rather than AbstractSystemServerAction. OnApplicationReady and
		/// OnApplicationResume use it.
		/// </summary>
		public virtual void Visit(NRFlows.AbstractSystemClientAction obj) { Visit((Flows.AbstractSystemAction) obj); }
		/// <summary>
		/// Reference processes and reference web flows are not flows here. They forward straight to
		/// AbstractObject.
		/// </summary>
		public virtual void Visit(ReferenceProcess obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceWebFlow obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// The five server system actions, from OnDeliveryReport to OnMobileTerminatedMessage, all
		/// forward to AbstractSystemServerAction with no level of their own.
		/// </summary>
		public virtual void Visit(SystemActions.OnDeliveryReport obj) { Visit((Flows.AbstractSystemServerAction) obj); }
		public virtual void Visit(SystemActions.OnSessionStart obj) { Visit((Flows.AbstractSystemServerAction) obj); }
		public virtual void Visit(SystemActions.OnBeginWebRequest obj) { Visit((Flows.AbstractSystemServerAction) obj); }
		public virtual void Visit(SystemActions.OnMobileOriginatedMessage obj) { Visit((Flows.AbstractSystemServerAction) obj); }
		public virtual void Visit(SystemActions.OnMobileTerminatedMessage obj) { Visit((Flows.AbstractSystemServerAction) obj); }
		public virtual void Visit(ServiceStudio.Model.SystemClientActions.OnApplicationReady obj) { Visit((NRFlows.AbstractSystemClientAction) obj); }
		public virtual void Visit(ServiceStudio.Model.SystemClientActions.OnApplicationResume obj) { Visit((NRFlows.AbstractSystemClientAction) obj); }
		/// <summary>
		/// Action signatures: element actions such as role, timer, entity, process and activity
		/// actions share one intermediate level. Reference actions and the other signatures below
		/// do not pass through it.
		/// </summary>
		public virtual void Visit(AbstractActionSignature obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Worked route for CreateEntity: CreateEntity, AbstractCreateEntity, AbstractEntityAction,
		/// AbstractElementActionSignature, AbstractActionSignature, AbstractObject, which is six
		/// calls. GetEntity reaches AbstractEntityAction one call sooner, because it has no create
		/// step.
		/// </summary>
		public virtual void Visit(AbstractElementActionSignature obj) { Visit((AbstractActionSignature) obj); }
		public virtual void Visit(AbstractRoleAction obj) { Visit((AbstractElementActionSignature) obj); }
		public virtual void Visit(RoleActions.RevokeRole obj) { Visit((AbstractRoleAction)obj); }
		public virtual void Visit(RoleActions.GrantRole obj) { Visit((AbstractRoleAction)obj); }
		public virtual void Visit(RoleActions.CheckRole obj) { Visit((AbstractRoleAction)obj); }
		/// <summary>
		/// WakeTimer is the one timer action overload here. It passes through AbstractTimerAction
		/// before reaching the shared element-action level.
		/// </summary>
		public virtual void Visit(AbstractTimerAction obj) { Visit((AbstractElementActionSignature) obj); }
		public virtual void Visit(TimerActions.WakeTimer obj) { Visit((AbstractTimerAction) obj); }
		public virtual void Visit(AbstractEntityAction obj) { Visit((AbstractElementActionSignature) obj); }
		public virtual void Visit(EntityActions.AbstractCreateEntity obj) { Visit((AbstractEntityAction) obj); }
		public virtual void Visit(EntityActions.CreateEntity obj) { Visit((EntityActions.AbstractCreateEntity) obj); }
		public virtual void Visit(EntityActions.CreateOrUpdateEntity obj) { Visit((EntityActions.AbstractCreateEntity) obj); }
		public virtual void Visit(EntityActions.CreateOrUpdateAllEntity obj) { Visit((EntityActions.AbstractCreateEntity) obj); }
		/// <summary>
		/// Update, get, get-for-update, delete and delete-all forward straight to
		/// AbstractEntityAction. Only the create variants pass through AbstractCreateEntity.
		/// </summary>
		public virtual void Visit(EntityActions.UpdateEntity obj) { Visit((AbstractEntityAction) obj); }
		public virtual void Visit(EntityActions.GetEntity obj) { Visit((AbstractEntityAction) obj); }
		public virtual void Visit(EntityActions.GetEntityForUpdate obj) { Visit((AbstractEntityAction) obj); }
		public virtual void Visit(EntityActions.DeleteEntity obj) { Visit((AbstractEntityAction) obj); }
		public virtual void Visit(EntityActions.DeleteAllEntity obj) { Visit((AbstractEntityAction) obj); }
		/// <summary>
		/// LaunchProcess goes through this level. The process flow itself and the process nodes use
		/// the flow and node chains instead, so an override here sees neither of them.
		/// </summary>
		public virtual void Visit(AbstractProcessAction obj) { Visit((AbstractElementActionSignature) obj); }
		public virtual void Visit(ProcessActions.LaunchProcess obj) { Visit((AbstractProcessAction) obj); }
		/// <summary>
		/// StartActivity and CloseActivity meet at this level. As action signatures, they never
		/// reach the flow-level Activity overload or the process-node Activity overload.
		/// </summary>
		public virtual void Visit(AbstractActivityElementAction obj) { Visit((AbstractElementActionSignature) obj); }
		public virtual void Visit(ActivityElementActions.StartActivity obj) { Visit((AbstractActivityElementAction) obj); }
		public virtual void Visit(ActivityElementActions.CloseActivity obj) { Visit((AbstractActivityElementAction) obj); }
		/// <summary>
		/// Reference server actions and reference client actions split just below this level.
		/// ReferenceServiceAPIMethod and WebReferenceMethod are also action signatures, but they
		/// reach AbstractActionSignature without passing here.
		/// </summary>
		public virtual void Visit(AbstractReferenceAction obj) { Visit((AbstractActionSignature) obj); }
		/// <summary>
		/// Reference service API methods skip the reference-action level.
		/// </summary>
		public virtual void Visit(ReferenceServiceAPIMethod obj) { Visit((AbstractActionSignature) obj); }
		public virtual void Visit(AbstractReferenceServerAction obj) { Visit((AbstractReferenceAction) obj); }
		/// <summary>
		/// Worked route for ReferenceAction: ReferenceAction, AbstractReferenceServerAction,
		/// AbstractReferenceAction, AbstractActionSignature, AbstractObject, which is five calls.
		/// ReferenceClientAction takes the same number of calls through the client level.
		/// </summary>
		public virtual void Visit(ReferenceAction obj) { Visit((AbstractReferenceServerAction) obj); }
		public virtual void Visit(AbstractReferenceClientAction obj) { Visit((AbstractReferenceAction) obj); }
		public virtual void Visit(ReferenceClientAction obj) { Visit((AbstractReferenceClientAction) obj); }
		public virtual void Visit(WebReferenceMethod obj) { Visit((AbstractActionSignature) obj); }
		/// <summary>
		/// Expression overloads use full names because each expression family lives in its own
		/// namespace. SQL, JavaScript and lightweight expressions do not share the Expressions
		/// base, so overriding Visit(Expressions.AbstractExpression) does not see them.
		/// </summary>
		public virtual void Visit(ServiceStudio.Expressions.AbstractExpression obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Parsed and not parsed expressions share AbstractExpression, so an override there handles
		/// both states. To act on only one state, override that state's own overload.
		/// </summary>
		public virtual void Visit(ServiceStudio.Expressions.ParsedExpression obj) { Visit((ServiceStudio.Expressions.AbstractExpression) obj); }
		public virtual void Visit(ServiceStudio.Expressions.NotParsedExpression obj) { Visit((ServiceStudio.Expressions.AbstractExpression) obj); }
		/// <summary>
		/// Record and list literal expressions meet at this level before AbstractExpression.
		/// ReferenceExpression goes to AbstractExpression directly and is not seen by an override
		/// here.
		/// </summary>
		public virtual void Visit(ServiceStudio.Expressions.AbstractObjectExpression obj) { Visit((ServiceStudio.Expressions.AbstractExpression) obj); }
		public virtual void Visit(ServiceStudio.Expressions.RecordLiteralExpression obj) { Visit((ServiceStudio.Expressions.AbstractObjectExpression) obj); }
		/// <summary>
		/// Record literal fields and list literal items are not expressions in this chain.
		/// </summary>
		public virtual void Visit(RecordLiteralField obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.Expressions.ListLiteralExpression obj) { Visit((ServiceStudio.Expressions.AbstractObjectExpression) obj); }
		public virtual void Visit(ListLiteralItem obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.Expressions.ReferenceExpression obj) { Visit((ServiceStudio.Expressions.AbstractExpression) obj); }
		/// <summary>
		/// SQL expressions have their own parsed and not-fully-parsed split under
		/// AbstractSQLExpression. It mirrors the Expressions split but does not join it.
		/// </summary>
		public virtual void Visit(ServiceStudio.SQLExpressions.AbstractSQLExpression obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.SQLExpressions.ParsedSQLExpression obj) { Visit((ServiceStudio.SQLExpressions.AbstractSQLExpression) obj); }
		public virtual void Visit(ServiceStudio.SQLExpressions.NotFullyParsedSQLExpression obj) {Visit((ServiceStudio.SQLExpressions.AbstractSQLExpression) obj); }
		/// <summary>
		/// JavaScript expressions have no abstract level and go to AbstractObject directly. The
		/// lightweight family, by contrast, passes through AbstractLightweightExpression first.
		/// </summary>
		public virtual void Visit(ServiceStudio.JavascriptExpressions.JavascriptExpression obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.LightweightExpressions.AbstractLightweightExpression obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.LightweightExpressions.LightweightExpression obj) { Visit((ServiceStudio.LightweightExpressions.AbstractLightweightExpression) obj); }
		/// <summary>
		/// Assignments, arguments, type conversions, attribute mappings with their targets and
		/// sources, reference arguments, custom event handlers and switch conditions each go
		/// straight to AbstractObject. No two of them share a level, so catching several needs one
		/// override per kind.
		/// </summary>
		public virtual void Visit(Assignment obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Argument obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(TypeConversion obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AttributeMapping obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AttributeMappingTarget obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AttributeMappingSource obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceArgument obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceParameterArgument obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(CustomEventHandler obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(SwitchCondition obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Extended properties, plain or reference, meet at this level. ExtendedEvent and
		/// Permission go straight to AbstractObject.
		/// </summary>
		public virtual void Visit(AbstractExtendedProperty obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ExtendedProperty obj) { Visit((AbstractExtendedProperty) obj); }
		public virtual void Visit(ReferenceExtendedProperty obj) { Visit((AbstractExtendedProperty) obj); }
		public virtual void Visit(ExtendedEvent obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Permission obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Links: Otherwise and Condition share the switch-link level. All other link kinds forward
		/// directly to AbstractLink.
		/// </summary>
		public virtual void Visit(AbstractLink obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// This dependency sits between the link overloads but is not a link, and it forwards to
		/// AbstractObject.
		/// </summary>
		public virtual void Visit(ViewDataSourceDependency obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Sequence, Navigation, Named, Comment, True, False and Cycle each reach AbstractLink in
		/// one step. Links.Comment is distinct from Nodes.Comment and from the widget Comment
		/// types, which have their own overloads and chains.
		/// </summary>
		public virtual void Visit(Links.Sequence obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.Navigation obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.Named obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.Comment obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.True obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.False obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.Cycle obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.AbstractSwitchLink obj) { Visit((AbstractLink) obj); }
		public virtual void Visit(Links.Otherwise obj) { Visit((Links.AbstractSwitchLink) obj); }
		public virtual void Visit(Links.Condition obj) { Visit((Links.AbstractSwitchLink) obj); }
		/// <summary>
		/// Node overloads spell out full names because Nodes, NRNodes and ProcessNodes reuse names
		/// such as Start, End, WebScreen and SendEmail. Each name must bind to the right namespace.
		/// </summary>
		public virtual void Visit(AbstractNode obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Web and SMS destinations, both Download kinds, End, Outcome, UpdateScreen and RaiseError
		/// all meet at this level. Nodes.Start is not routed through it.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractTerminalNode obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// GoToWebDestination and GoToSMSDestination meet at this level and then go straight to
		/// AbstractNode.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// Destination nodes are terminal nodes, so they reach Visit(AbstractTerminalNode) as well.
		/// Go-to nodes are not.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractDestinationNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		/// <summary>
		/// Web content, SMS content and ScriptNodes.Task meet at this Nodes level. Worked route for
		/// Nodes.WebScreen: WebScreen, AbstractWebInteractiveContentNode, AbstractWebContentNode,
		/// AbstractContentNode, AbstractNode, AbstractObject, which is six calls.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractContentNode obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractWebContentNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractWebContentNode) obj); }
		/// <summary>
		/// SMS content splits into non-queue kinds, SMSScreen and InteractiveSMS, and queue kinds,
		/// QueueSMS and QueueBulkSMS. QueueInteractiveSMS is not among them and goes straight to
		/// AbstractNode.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractSMSContentNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractNonQueueSMSContentNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractSMSContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractQueueSMSContentNode obj) { Visit((ServiceStudio.Model.Nodes.AbstractSMSContentNode) obj); }
		/// <summary>
		/// Simple and advanced queries and every data set meet at this level. Worked route for
		/// NRNodes.WebScreenDataSet: WebScreenDataSet, Nodes.AbstractDataSet, Nodes.AbstractQuery,
		/// AbstractNode, AbstractObject, which is five calls.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractQuery obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.SimpleQuery obj) { Visit((ServiceStudio.Model.Nodes.AbstractQuery) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AdvancedQuery obj) { Visit((ServiceStudio.Model.Nodes.AbstractQuery) obj); }
		/// <summary>
		/// Data sets are queries here, so an override of Visit(AbstractQuery) also receives every
		/// data set kind.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractDataSet obj) { Visit((ServiceStudio.Model.Nodes.AbstractQuery) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.DataSet obj) { Visit((ServiceStudio.Model.Nodes.AbstractDataSet) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ViewEntityDataDataSet obj) { Visit((ServiceStudio.Model.Nodes.AbstractDataSet) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ApplicationPhone obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.WebEntry obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.GoToWebDestination obj) { Visit((ServiceStudio.Model.Nodes.AbstractGoToDestinationNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.GoToSMSDestination obj) { Visit((ServiceStudio.Model.Nodes.AbstractGoToDestinationNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.WebDestination obj) { Visit((ServiceStudio.Model.Nodes.AbstractDestinationNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.SMSDestination obj) { Visit((ServiceStudio.Model.Nodes.AbstractDestinationNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.Download obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.WebExternalSite obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// Nodes.Start goes to AbstractNode, while ProcessNodes.Start goes through
		/// AbstractProcessActivity. Both end at AbstractNode, so an override there sees both.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.Start obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.End obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.Outcome obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.UpdateScreen obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		/// <summary>
		/// Server action calls and, through NRNodes.ExecuteClientAction, client action calls meet
		/// at this level. ExecuteScriptAction, ExecuteTutorialBlock and ExecuteProcess are not
		/// routed here.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.AbstractExecuteAction obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ExecuteAction obj) { Visit((ServiceStudio.Model.Nodes.AbstractExecuteAction) obj); }
		/// <summary>
		/// Nodes.SendEmail and NRNodes.SendEmail both go straight to AbstractNode with no shared
		/// level. ProcessNodes.SendEmailActivity goes through the process activity levels instead.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.SendEmail obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AttachEmailContent obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.If obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.Switch obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ForEach obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.Assign obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.QueueInteractiveSMS obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.RaiseError obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ErrorHandler obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.AjaxRefresh obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.RefreshQuery obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// RecordListToExcel forwards to AbstractNode. RecordListToExcelAttribute is a separate
		/// kind routed straight to AbstractObject, so a node override does not see it.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.RecordListToExcel obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.ExcelToRecordList obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.JSONSerialize obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.JSONDeserialize obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.Comment obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.WaitForMessage obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// Nodes.WebScreen and Nodes.WebBlock share AbstractWebInteractiveContentNode. EmailScreen
		/// joins one step higher, at AbstractWebContentNode, so an override of the interactive
		/// level misses email screens.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.WebScreen obj) { Visit((ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.EmailScreen obj) { Visit((ServiceStudio.Model.Nodes.AbstractWebContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.WebBlock obj) { Visit((ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.SMSScreen obj) { Visit((Nodes.AbstractNonQueueSMSContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.InteractiveSMS obj) { Visit((Nodes.AbstractNonQueueSMSContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.QueueSMS obj) { Visit((Nodes.AbstractQueueSMSContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Nodes.QueueBulkSMS obj) { Visit((Nodes.AbstractQueueSMSContentNode) obj); }
		/// <summary>
		/// Client action calls share the execute-action level with server calls.
		/// </summary>
		public virtual void Visit(NRNodes.ExecuteClientAction obj) { Visit((Nodes.AbstractExecuteAction) obj); }
		/// <summary>
		/// This chain is separate from the content node chain of the Nodes namespace. NR screens,
		/// blocks and email screens never reach Nodes.AbstractContentNode.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRNodes.AbstractContentNode obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// JavascriptNode, FeedbackMessage and TriggerEvent have no shared level and join
		/// AbstractNode directly.
		/// </summary>
		public virtual void Visit(NRNodes.JavascriptNode obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(NRNodes.FeedbackMessage obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(NRNodes.TriggerEvent obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// The NRNodes web content levels repeat the Nodes shape: screens and blocks go through the
		/// interactive level, and email screens join one step higher. Worked route for
		/// NRNodes.WebScreen: WebScreen, then the NRNodes AbstractWebInteractiveContentNode,
		/// AbstractWebContentNode and AbstractContentNode, then AbstractNode and AbstractObject.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRNodes.AbstractWebContentNode obj) { Visit((ServiceStudio.Model.NRNodes.AbstractContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode obj) { Visit((ServiceStudio.Model.NRNodes.AbstractWebContentNode) obj); }
		public virtual void Visit(NRNodes.WebScreen obj) { Visit((ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode) obj); }
		public virtual void Visit(NRNodes.WebBlock obj) { Visit((ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode) obj); }
		public virtual void Visit(NRNodes.EmailScreen obj) { Visit((ServiceStudio.Model.NRNodes.AbstractWebContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.NRNodes.SendEmail obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// NRNodes.WebExternalSite and Nodes.WebExternalSite are separate overloads. Both go
		/// directly to AbstractNode.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRNodes.WebExternalSite obj) { Visit(( AbstractNode)obj); }
		/// <summary>
		/// The NR screen data set joins the Nodes data-set chain. It is therefore also seen as a
		/// query.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRNodes.WebScreenDataSet obj) { Visit((ServiceStudio.Model.Nodes.AbstractDataSet) obj); }
		/// <summary>
		/// The NR download joins the Nodes terminal-node chain.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRNodes.Download obj) { Visit((ServiceStudio.Model.Nodes.AbstractTerminalNode) obj); }
		public virtual void Visit(RecordListToExcelAttribute obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Process nodes: Start and End forward to AbstractProcessActivity. Named activities add
		/// one more level.
		/// </summary>
		public virtual void Visit(ProcessNodes.AbstractProcessActivity obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// Activity, Decision, HumanActivity, WaitActivity, ExecuteProcess, ConditionalStart and
		/// SendEmailActivity from ProcessNodes meet at this level. Worked route for HumanActivity:
		/// HumanActivity, AbstractNamedProcessActivity, AbstractProcessActivity, AbstractNode,
		/// AbstractObject, which is five calls.
		/// </summary>
		public virtual void Visit(ProcessNodes.AbstractNamedProcessActivity obj) { Visit((ProcessNodes.AbstractProcessActivity) obj); }
		public virtual void Visit(ServiceStudio.Model.ProcessNodes.Start obj) { Visit((ProcessNodes.AbstractProcessActivity) obj); }
		public virtual void Visit(ServiceStudio.Model.ProcessNodes.End obj) { Visit((ProcessNodes.AbstractProcessActivity) obj); }
		public virtual void Visit(ServiceStudio.Model.ProcessNodes.Activity obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.Decision obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.HumanActivity obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.WaitActivity obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.ExecuteProcess obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.ConditionalStart obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		public virtual void Visit(ProcessNodes.SendEmailActivity obj) { Visit((ProcessNodes.AbstractNamedProcessActivity) obj); }
		/// <summary>
		/// Reference human, wait and conditional start activities are not routed as nodes. They
		/// meet here and go to AbstractObject, so overrides of the node levels never see them.
		/// </summary>
		public virtual void Visit(AbstractReferenceActivity obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceHumanActivity obj) { Visit((AbstractReferenceActivity) obj); }
		public virtual void Visit(ReferenceWaitActivity obj) { Visit((AbstractReferenceActivity) obj); }
		public virtual void Visit(ReferenceConditionalStart obj) { Visit((AbstractReferenceActivity) obj); }
		/// <summary>
		/// The ReferenceWebScreen above and the NewRuntime one are separate types with separate
		/// overloads. Both forward to AbstractObject.
		/// </summary>
		public virtual void Visit(ReferenceWebScreen obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.Model.NewRuntime.ReferenceWebScreen obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// This level gathers both ReferenceFlowExceptionHandlingFlow types, the one in this
		/// namespace and the NewRuntime one. It does not join the exception-handling flow chain.
		/// </summary>
		public virtual void Visit(AbstractReferenceFlowExceptionHandlingFlow obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceFlowExceptionHandlingFlow obj) { Visit((AbstractReferenceFlowExceptionHandlingFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.NewRuntime.ReferenceFlowExceptionHandlingFlow obj) { Visit((AbstractReferenceFlowExceptionHandlingFlow) obj); }
		/// <summary>
		/// Both reference web block types meet at this level. The two ReferenceWebScreen overloads,
		/// by contrast, share no level.
		/// </summary>
		public virtual void Visit(AbstractReferenceWebBlock obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ReferenceWebBlock obj) { Visit((AbstractReferenceWebBlock) obj); }
		public virtual void Visit(ServiceStudio.Model.NewRuntime.ReferenceWebBlock obj) { Visit((AbstractReferenceWebBlock) obj); }
		/// <summary>
		/// Classic widget events climb through the builtin event level. On-click events of submit
		/// widgets do not pass through the ajax levels.
		/// </summary>
		public virtual void Visit(AbstractBuiltinWebWidgetEvent obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// LinkOnClick, EmailLinkOnClick and ButtonOnClick meet at this level. EmailLinkOnClick is
		/// grouped with the submit on-click events even though the EmailLink widget is not routed
		/// through the submit widget level.
		/// </summary>
		public virtual void Visit(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent obj) { Visit((AbstractBuiltinWebWidgetEvent) obj); }
		/// <summary>
		/// OnChange, ContainerOnClick, OnNotify and the classic EventHandler all meet at this
		/// level. The first three also pass through AbstractBuiltinAjaxEvent on the way.
		/// </summary>
		public virtual void Visit(WebWidgetEvents.AbstractAjaxEvent obj) { Visit((AbstractBuiltinWebWidgetEvent) obj); }
		public virtual void Visit(WebWidgetEvents.AbstractBuiltinAjaxEvent obj) { Visit((WebWidgetEvents.AbstractAjaxEvent) obj); }
		public virtual void Visit(WebWidgetEvents.OnChange obj) { Visit((WebWidgetEvents.AbstractBuiltinAjaxEvent) obj); }
		public virtual void Visit(WebWidgetEvents.ContainerOnClick obj) { Visit((WebWidgetEvents.AbstractBuiltinAjaxEvent) obj); }
		public virtual void Visit(WebWidgetEvents.OnNotify obj) { Visit((WebWidgetEvents.AbstractBuiltinAjaxEvent) obj); }
		/// <summary>
		/// Event handlers are ajax events but not builtin ajax events.
		/// </summary>
		public virtual void Visit(WebWidgetEvents.EventHandler obj) { Visit((WebWidgetEvents.AbstractAjaxEvent) obj); }
		public virtual void Visit(WebWidgetEvents.LinkOnClick obj) { Visit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent) obj); }
		public virtual void Visit(WebWidgetEvents.EmailLinkOnClick obj) { Visit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent) obj); }
		public virtual void Visit(WebWidgetEvents.ButtonOnClick obj) { Visit((WebWidgetEvents.AbstractSubmitWidgetOnClickEvent) obj); }
		/// <summary>
		/// Lifecycle events, OnAfterFetch and the NRWebWidgetEvents EventHandler all end at this
		/// level. None of them is routed to AbstractBuiltinWebWidgetEvent, so classic widget event
		/// overrides are not reached from these overloads.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NREvents.AbstractClientSideEvent obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.Model.NREvents.AbstractLifecycleEvent obj) { Visit((ServiceStudio.Model.NREvents.AbstractClientSideEvent) obj); }
		/// <summary>
		/// OnAfterFetch is a client-side event but not a lifecycle event. An override of
		/// Visit(AbstractLifecycleEvent) does not see it.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NREvents.OnAfterFetch obj) { Visit((ServiceStudio.Model.NREvents.AbstractClientSideEvent) obj); }
		/// <summary>
		/// OnInitialize, OnReady, OnRender, OnParametersChanged and OnDestroy all go through
		/// AbstractLifecycleEvent. The full name on this OnReady keeps it apart from the
		/// Flows.OnReady activity callback.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NREvents.OnInitialize obj) { Visit((ServiceStudio.Model.NREvents.AbstractLifecycleEvent) obj); }
		public virtual void Visit(ServiceStudio.Model.NREvents.OnReady obj) { Visit((ServiceStudio.Model.NREvents.AbstractLifecycleEvent) obj); }
		public virtual void Visit(ServiceStudio.Model.NREvents.OnRender obj) { Visit((ServiceStudio.Model.NREvents.AbstractLifecycleEvent) obj); }
		public virtual void Visit(ServiceStudio.Model.NREvents.OnParametersChanged obj) { Visit((ServiceStudio.Model.NREvents.AbstractLifecycleEvent) obj); }
		public virtual void Visit(ServiceStudio.Model.NREvents.OnDestroy obj) { Visit((ServiceStudio.Model.NREvents.AbstractLifecycleEvent) obj); }
		/// <summary>
		/// The NR widget event handler forwards to the client-side event chain, not to the classic
		/// widget event chain.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRWebWidgetEvents.EventHandler obj) { Visit((ServiceStudio.Model.NREvents.AbstractClientSideEvent) obj); }
		/// <summary>
		/// Widgets: reference and non-reference widgets split directly below AbstractWidget. SMS
		/// and tutorial widgets are non-reference but not referenceable, so they never reach
		/// Visit(AbstractReferenceableWidget).
		/// </summary>
		public virtual void Visit(AbstractWidget obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Each reference widget overload climbs to this level. Worked route for
		/// WebWidgets.ReferenceButton: ReferenceButton, AbstractReferenceSubmitWidget,
		/// AbstractReferenceTopLevelWidgetWithParentEditRecord, AbstractReferenceTopLevelWidget,
		/// AbstractReferenceServerWebWidget, AbstractReferenceWebWidget, AbstractReferenceWidget,
		/// AbstractWidget, AbstractObject, which is nine calls.
		/// </summary>
		public virtual void Visit(AbstractReferenceWidget obj) { Visit((AbstractWidget) obj); }
		/// <summary>
		/// Web, SMS and tutorial widgets meet at this level, the web ones by way of
		/// AbstractReferenceableWidget. Worked route for WebWidgets.Button: Button,
		/// AbstractSubmitWidget, AbstractTopLevelWidgetWithParentEditRecord,
		/// AbstractTopLevelWidget, AbstractServerWebWidget, AbstractWebWidget,
		/// AbstractReferenceableWidget, AbstractNonReferenceWidget, AbstractWidget, AbstractObject,
		/// which is ten calls.
		/// </summary>
		public virtual void Visit(AbstractNonReferenceWidget obj) { Visit((AbstractWidget) obj); }
		public virtual void Visit(AbstractReferenceableWidget obj) { Visit((AbstractNonReferenceWidget) obj); }
		public virtual void Visit(AbstractWebWidget obj) { Visit((AbstractReferenceableWidget) obj); }
		public virtual void Visit(AbstractServerWebWidget obj) { Visit((AbstractWebWidget) obj); }
		/// <summary>
		/// NR widgets have fewer levels. Top-level NR widgets reach AbstractNRWebWidget through the
		/// NRWebWidgets AbstractTopLevelWidget, while placeholder arguments, if branches and custom
		/// placeholders go to it directly.
		/// </summary>
		public virtual void Visit(AbstractNRWebWidget obj) { Visit((AbstractWebWidget) obj); }
		/// <summary>
		/// Server and NR web widgets split below AbstractWebWidget, so overrides for one family
		/// never catch the other.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget obj) { Visit((AbstractServerWebWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget obj) { Visit((AbstractServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.CustomWidget obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// Widgets with a parent edit record split three ways. Button and Link are submit widgets.
		/// Inputs, check boxes, combo boxes and list boxes pass through the validation level. Radio
		/// buttons and file inputs take neither extra level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractInput obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(WebWidgets.AbstractSubmitWidget obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(WebWidgets.AbstractTable obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractSingleRecordTable obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTable) obj); }
		/// <summary>
		/// Rows and cells reach AbstractServerWebWidget without passing AbstractTopLevelWidget,
		/// while the tables that hold them do pass it. An override of the top-level level therefore
		/// sees a table but not its rows or cells.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractRow obj) { Visit((AbstractServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractTableRecordsRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractRow) obj); }
		public virtual void Visit(WebWidgets.AbstractSingleRecordRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractCell obj) { Visit((AbstractServerWebWidget) obj); }
		/// <summary>
		/// Table records cells stop at the column-span level, while single record cells and
		/// TableCell also pass through the column-and-row-span level. Worked route for
		/// EditRecordCell: EditRecordCell, AbstractSingleRecordCell,
		/// AbstractCellWithColumnAndRowSpan, AbstractCellWithColumnSpan, AbstractCell,
		/// AbstractServerWebWidget, then the shared web widget levels.
		/// </summary>
		public virtual void Visit(WebWidgets.AbstractCellWithColumnSpan obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractCell) obj); }
		public virtual void Visit(WebWidgets.AbstractTableRecordsCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan) obj); }
		public virtual void Visit(WebWidgets.AbstractCellWithColumnAndRowSpan obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractCellWithColumnSpan) obj); }
		public virtual void Visit(WebWidgets.AbstractSingleRecordCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Text obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Comment obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// Container and EmailContainer meet at this level before the top-level widget level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractContainer obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Container obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractContainer) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.EmailContainer obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractContainer) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.InlineExpression obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.If obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// If branches, placeholder arguments, rows and cells are not top-level widgets. They
		/// forward to the family base widget level directly.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.IfBranch obj) { Visit((AbstractServerWebWidget) obj); }
		/// <summary>
		/// EditRecord and ShowRecord share AbstractSingleRecordTable, then AbstractTable, where
		/// TableRecords and the plain Table also arrive. ListRecords skips the table levels and
		/// goes straight to the top-level widget level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.EditRecord obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.EditRecordRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.EditRecordCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordCell) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ShowRecord obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ShowRecordRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ShowRecordCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSingleRecordCell) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRecords obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTable) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRecordsHeaderRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTableRecordsRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRecordsDataRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTableRecordsRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRecordsHeaderCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTableRecordsCell) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRecordsDataCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTableRecordsCell) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ListRecords obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// Input and InputPassword share AbstractInput. CheckBox, ComboBox and ListBox join one
		/// level higher, at the validation level, so an override of AbstractInput does not see
		/// them.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Input obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractInput) obj); }
		public virtual void Visit(WebWidgets.InputPassword obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractInput) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.CheckBox obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.RadioButton obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ComboBox obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.ListBox obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.InputFilename obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Button obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSubmitWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Link obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractSubmitWidget) obj); }
		/// <summary>
		/// Email links are not submit widgets, unlike Button and Link.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.EmailLink obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Image obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Placeholder obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.PlaceholderArgument obj) { Visit((AbstractServerWebWidget) obj); }
		/// <summary>
		/// Web block instances and email web block instances meet at this level. The NR
		/// WebBlockInstance goes to the NR top-level widget level instead and is not seen by this
		/// override.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.EmailWebBlockInstance obj) { Visit((WebWidgets.AbstractWebBlockInstance) obj); }
		public virtual void Visit(WebWidgets.WebBlockInstance obj) { Visit((WebWidgets.AbstractWebBlockInstance) obj); }
		/// <summary>
		/// The generic table, row and cell join the same abstract levels as the record table
		/// widgets.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.WebWidgets.Table obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractTable) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableRow obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractRow) obj); }
		public virtual void Visit(ServiceStudio.Model.WebWidgets.TableCell obj) { Visit((ServiceStudio.Model.WebWidgets.AbstractCellWithColumnAndRowSpan) obj); }
		/// <summary>
		/// Placeholder, CustomWidget, Text and WebBlockInstance from NRWebWidgets meet at this
		/// level. These names repeat the WebWidgets ones, so the qualified names decide which
		/// overload each type binds to.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget obj) { Visit((AbstractNRWebWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.CustomPlaceholderWidget obj) { Visit((AbstractNRWebWidget) obj); }
		public virtual void Visit(NRWebWidgets.Placeholder obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.PlaceholderArgument obj) { Visit((AbstractNRWebWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.CustomWidget obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.Text obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.WebBlockInstance obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.If obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.IfBranch obj) { Visit((AbstractNRWebWidget) obj); }
		/// <summary>
		/// SMS widgets join at the non-reference level, below AbstractWidget.
		/// </summary>
		public virtual void Visit(AbstractSMSWidget obj) { Visit((AbstractNonReferenceWidget) obj); }
		/// <summary>
		/// Worked route for SMSWidgets.Paragraph: Paragraph, AbstractTopLevelWidget,
		/// AbstractSMSWidget, AbstractNonReferenceWidget, AbstractWidget, AbstractObject, which is
		/// six calls. The SMS IfBranch skips the top-level step.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget obj) { Visit((AbstractSMSWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.Text obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.Paragraph obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.InlineExpression obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.If obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.IfBranch obj) { Visit((AbstractSMSWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.ShowRecord obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.SMSWidgets.ListRecords obj) { Visit((ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// Special list entries, plain or reference, meet at this level and then reach
		/// AbstractObject. They are not on the type chain.
		/// </summary>
		public virtual void Visit(AbstractSpecialListEntry obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(SpecialListEntry obj) { Visit((AbstractSpecialListEntry) obj); }
		public virtual void Visit(ReferenceSpecialListEntry obj) { Visit((AbstractSpecialListEntry) obj); }
		/// <summary>
		/// Types, records, unknown records and lists, basic types and generic types all end at this
		/// level. Worked route for BasicTypes.Text: Text, AbstractConstantDBType,
		/// AbstractDatabaseType, AbstractURLSerializableType, AbstractSerializableType,
		/// AbstractType, AbstractObject, which is seven calls.
		/// </summary>
		public virtual void Visit(AbstractType obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(AbstractSerializableType obj) { Visit((AbstractType) obj); }
		public virtual void Visit(AbstractURLSerializableType obj) { Visit((AbstractSerializableType) obj); }
		/// <summary>
		/// Constant DB types and BinaryData meet at this level. Records join the type chain one
		/// level higher, at AbstractURLSerializableType, so an override here sees no entity or
		/// structure.
		/// </summary>
		public virtual void Visit(AbstractDatabaseType obj) { Visit((AbstractURLSerializableType) obj); }
		public virtual void Visit(AbstractConstantDBType obj) { Visit((AbstractDatabaseType) obj); }
		/// <summary>
		/// List types are serializable but not URL serializable.
		/// </summary>
		public virtual void Visit(ListType obj) { Visit((AbstractSerializableType) obj); }
		/// <summary>
		/// Text also names widget types in the SMS, web, NR and tutorial widget namespaces imported
		/// by the using static directives. The full name pins this overload to BasicTypes.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Text obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Integer obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Decimal obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.LongInteger obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Boolean obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.DateTime obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Date obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Time obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.PhoneNumber obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Email obj) { Visit((AbstractConstantDBType) obj); }
		/// <summary>
		/// Binary data is a database type but not a constant DB type.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.BasicTypes.BinaryData obj) { Visit((AbstractDatabaseType) obj); }
		/// <summary>
		/// Object forwards straight to AbstractType and is not serializable.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Object obj) { Visit((AbstractType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.Currency obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.LongIntegerEntityIdentifier obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.EntityIdentifier obj) { Visit((AbstractConstantDBType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.TextEntityIdentifier obj) { Visit((AbstractConstantDBType) obj); }
		/// <summary>
		/// Unknown records and unknown lists are URL serializable. The unknown record list is only
		/// serializable.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.BasicTypes.UnknownRecord obj) { Visit((AbstractURLSerializableType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.UnknownList obj) { Visit((AbstractURLSerializableType) obj); }
		public virtual void Visit(ServiceStudio.Model.BasicTypes.UnknownRecordList obj) { Visit((AbstractSerializableType) obj); }
		/// <summary>
		/// EntityIdentifierType is routed like the basic identifier types, to
		/// AbstractConstantDBType. The generic identifier types use AbstractGenericType instead.
		/// </summary>
		public virtual void Visit(EntityIdentifierType obj) { Visit((AbstractConstantDBType) obj); }
		/// <summary>
		/// Generic types reach AbstractType directly and skip the serializable levels. Overrides of
		/// Visit(AbstractSerializableType) never see them.
		/// </summary>
		public virtual void Visit(AbstractGenericType obj) { Visit((AbstractType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.GenericType obj) { Visit((AbstractGenericType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.RecordGenericType obj) { Visit((AbstractGenericType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.RecordListGenericType obj) { Visit((AbstractGenericType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.LongIntegerEntityIdentifierGenericType obj) { Visit((AbstractGenericType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.EntityIdentifierGenericType obj) { Visit((AbstractGenericType) obj); }
		public virtual void Visit(ServiceStudio.Model.GenericTypes.TextEntityIdentifierGenericType obj) { Visit((AbstractGenericType) obj); }
		/// <summary>
		/// Entity diagrams, diagram entities and relationships reuse the flow, node and link
		/// levels. Flow, node or link overrides also receive them.
		/// </summary>
		public virtual void Visit(Flows.EntityDiagram obj) { Visit((AbstractFlow) obj); }
		/// <summary>
		/// DiagramEntity reaches AbstractNode, whereas Entity reaches AbstractType. A visitor
		/// written at the type level does not receive diagram entities, and a node visitor does not
		/// receive entities.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Nodes.DiagramEntity obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.Links.Relationship obj) { Visit((AbstractLink) obj); }
		/// <summary>
		/// Script task outputs are routed as variables: ScriptTaskOutputParameter,
		/// AbstractGenericOutputParameter, AbstractOutputParameter,
		/// AbstractScopedVariableWithDefaultValue, AbstractScopedVariable, AbstractVariable,
		/// AbstractObject.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.Variables.ScriptTaskOutputParameter obj) { Visit((Variables.AbstractGenericOutputParameter) obj); }
		/// <summary>
		/// Script action flows, including tutorials, climb through AbstractFlowWithScope but not
		/// through AbstractActionFlow.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow obj) { Visit((ServiceStudio.Model.Flows.AbstractFlowWithScope) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.UserScriptAction obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.TaskPreparation obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow) obj); }
		/// <summary>
		/// Tutorials and tutorial blocks meet at this level. Worked route for ContextualTutorial:
		/// ContextualTutorial, AbstractTutorial, AbstractTaskFlow, AbstractScriptActionFlow,
		/// AbstractFlowWithScope, AbstractFlow, AbstractObject, which is seven calls.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.AbstractTaskFlow obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.AbstractTutorial obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTaskFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.TutorialBlock obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTaskFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.Tutorial obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTutorial) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.ContextualTutorial obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTutorial) obj); }
		/// <summary>
		/// TaskValidations and AppliesTo meet at this level, beside the task flows under
		/// AbstractScriptActionFlow.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.AbstractTaskValidations obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.TaskValidations obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTaskValidations) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptFlows.AppliesTo obj) { Visit((ServiceStudio.Model.ScriptFlows.AbstractTaskValidations) obj); }
		/// <summary>
		/// ScriptActionCallback goes to AbstractObject and is not on the flow chain.
		/// BuiltinScriptAction goes through the action-signature chain instead. Script-related
		/// kinds therefore end up under several unrelated levels.
		/// </summary>
		public virtual void Visit(ScriptActionCallback obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// Script nodes other than Task and the pointer kinds go to AbstractNode in one step.
		/// Pointer and DragDropPointer first meet at AbstractPointer, and ClearPointers does not
		/// pass through that level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.ExecuteScriptAction obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.Validate obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.AbstractPointer obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.Pointer obj) { Visit((ServiceStudio.Model.ScriptNodes.AbstractPointer) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.DragDropPointer obj) { Visit((ServiceStudio.Model.ScriptNodes.AbstractPointer) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.ClearPointers obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// Tasks reuse the Nodes content-node level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.Task obj) { Visit((ServiceStudio.Model.Nodes.AbstractContentNode) obj); }
		public virtual void Visit(ServiceStudio.Model.ScriptNodes.ExecuteTutorialBlock obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(BuiltinScriptAction obj) { Visit((AbstractActionSignature) obj); }
		/// <summary>
		/// Tutorial widgets join at the non-reference level, like SMS widgets.
		/// </summary>
		public virtual void Visit(AbstractTutorialWidget obj) { Visit((AbstractNonReferenceWidget) obj); }
		/// <summary>
		/// IfBranch, SubTask and ListItem skip this level and go to AbstractTutorialWidget
		/// directly, as the SMS IfBranch does. The other tutorial widgets here, including the links
		/// and containers, pass through it.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget obj) { Visit((AbstractTutorialWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.Text obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.InlineExpression obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.If obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.IfBranch obj) { Visit((AbstractTutorialWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.SubTasksContainer obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.SubTask obj) { Visit((AbstractTutorialWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.List obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.ListItem obj) { Visit((AbstractTutorialWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.AbstractContainer obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.ToolTipContainer obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractContainer) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.HighlightContainer obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractContainer) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.Icon obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.Comment obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// PDFLink, Link and TutorialLink meet at this level. This AbstractLink is a tutorial
		/// widget level, separate from the model AbstractLink that diagram links and relationships
		/// reach.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.AbstractLink obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.PDFLink obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractLink) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.Link obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractLink) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.TutorialLink obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractLink) obj); }
		public virtual void Visit(ServiceStudio.Model.TutorialWidgets.Image obj) { Visit((ServiceStudio.Model.TutorialWidgets.AbstractTopLevelWidget) obj); }
		/// <summary>
		/// Theme values and themes form separate chains. An override of either level does not see
		/// the other's kinds.
		/// </summary>
		public virtual void Visit(AbstractThemeValues obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ThemeValues obj) { Visit((AbstractThemeValues) obj); }
		public virtual void Visit(ReferenceThemeValues obj) { Visit((AbstractThemeValues) obj); }
		public virtual void Visit(AbstractTheme obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(Theme obj) { Visit((AbstractTheme) obj); }
		public virtual void Visit(ReferenceTheme obj) { Visit((AbstractTheme) obj); }
		/// <summary>
		/// Test and expected record attribute values meet at this level and then join the shared
		/// attribute value level.
		/// </summary>
		public virtual void Visit(AbstractExternalAttributeValue obj) { Visit((AbstractAttributeValue) obj); }
		public virtual void Visit(TestAttributeValue obj) { Visit((AbstractExternalAttributeValue) obj); }
		/// <summary>
		/// Expected records are predefined records, like static and sample records.
		/// </summary>
		public virtual void Visit(ExpectedRecord obj) { Visit((AbstractPredefinedRecord) obj); }
		public virtual void Visit(ExpectedRecordAttributeValue obj) { Visit((AbstractExternalAttributeValue) obj); }
		/// <summary>
		/// Test flows are standalone action flows. An override of that level also receives test
		/// cases, setup, teardown and stubs.
		/// </summary>
		public virtual void Visit(TestFlows.AbstractTestFlow obj) { Visit((ServiceStudio.Model.Flows.AbstractStandaloneActionFlow) obj); }
		/// <summary>
		/// Worked route for TestCaseInsideFolder: TestCaseInsideFolder, AbstractTestCase,
		/// AbstractTestFlow, AbstractStandaloneActionFlow, AbstractActionFlow,
		/// AbstractFlowWithScope, AbstractFlow, AbstractObject, which is eight calls.
		/// TestCaseFolder does not join this chain.
		/// </summary>
		public virtual void Visit(TestFlows.AbstractTestCase obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestFlow) obj); }
		public virtual void Visit(TestFlows.TestCase obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestCase) obj); }
		public virtual void Visit(TestFlows.TestCaseInsideFolder obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestCase) obj); }
		public virtual void Visit(TestFlows.Setup obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestFlow) obj); }
		public virtual void Visit(TestFlows.TearDown obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestFlow) obj); }
		public virtual void Visit(TestFlows.TestStub obj) { Visit((ServiceStudio.Model.TestFlows.AbstractTestFlow) obj); }
		/// <summary>
		/// Assert and DataAssert meet at this level. ExecuteQuery goes to AbstractNode directly and
		/// is not routed through AbstractQuery.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.TestNodes.AbstractAssert obj) { Visit((AbstractNode) obj); }
		public virtual void Visit(ServiceStudio.Model.TestNodes.Assert obj) { Visit((ServiceStudio.Model.TestNodes.AbstractAssert) obj); }
		public virtual void Visit(ServiceStudio.Model.TestNodes.DataAssert obj) { Visit((ServiceStudio.Model.TestNodes.AbstractAssert) obj); }
		public virtual void Visit(ServiceStudio.Model.TestNodes.ExecuteQuery obj) { Visit((AbstractNode) obj); }
		/// <summary>
		/// The NewRuntime themes have their own chain, apart from AbstractTheme above.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NewRuntime.AbstractTheme obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(ServiceStudio.Model.NewRuntime.Theme obj) { Visit((ServiceStudio.Model.NewRuntime.AbstractTheme) obj); }
		public virtual void Visit(ServiceStudio.Model.NewRuntime.ReferenceTheme obj) { Visit((ServiceStudio.Model.NewRuntime.AbstractTheme) obj); }
		/// <summary>
		/// The NewRuntime ReferenceWebFlow and the ReferenceWebFlow in this namespace both go to
		/// AbstractObject with no shared level.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NewRuntime.ReferenceWebFlow obj) { Visit((AbstractObject) obj); }
		/// <summary>
		/// The five metadata kinds, binary, text, boolean, numeric and date-time, meet at this
		/// level. InitialMetadata does not and goes to AbstractObject directly.
		/// </summary>
		public virtual void Visit(AbstractMetadata obj) { Visit((AbstractObject) obj); }
		public virtual void Visit(BinaryMetadata obj) { Visit((AbstractMetadata) obj); }
		public virtual void Visit(TextMetadata obj) { Visit((AbstractMetadata) obj); }
		public virtual void Visit(BooleanMetadata obj) { Visit((AbstractMetadata) obj); }
		public virtual void Visit(NumericMetadata obj) { Visit((AbstractMetadata) obj); }
		public virtual void Visit(DateTimeMetadata obj) { Visit((AbstractMetadata) obj); }
		/// <summary>
		/// Reference widgets mirror the non-reference web widget tree on the reference side. Its
		/// overloads mirror the forwarding targets of their non-reference counterparts, one for
		/// one.
		/// </summary>
		public virtual void Visit(AbstractReferenceWebWidget obj) { Visit((AbstractReferenceWidget) obj); }
		/// <summary>
		/// Reference rows, cells, if branches, placeholder arguments and custom placeholders reach
		/// this level without the reference top-level step, as their non-reference counterparts do.
		/// </summary>
		public virtual void Visit(AbstractReferenceServerWebWidget obj) { Visit((AbstractReferenceWebWidget) obj); }
		public virtual void Visit(AbstractReferenceNRWebWidget obj) { Visit((AbstractReferenceWebWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTopLevelWidget obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceCustomPlaceholderWidget obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceCustomWidget obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceInput obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceSubmitWidget obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTable obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceSingleRecordTable obj) { Visit((WebWidgets.AbstractReferenceTable) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceRow obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTableRecordsRow obj) { Visit((WebWidgets.AbstractReferenceRow) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceSingleRecordRow obj) { Visit((WebWidgets.AbstractReferenceRow) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceCell obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceCellWithColumnSpan obj) { Visit((WebWidgets.AbstractReferenceCell) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceTableRecordsCell obj) { Visit((WebWidgets.AbstractReferenceCellWithColumnSpan) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceCellWithColumnAndRowSpan obj) { Visit((WebWidgets.AbstractReferenceCellWithColumnSpan) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceSingleRecordCell obj) { Visit((WebWidgets.AbstractReferenceCellWithColumnAndRowSpan) obj); }
		public virtual void Visit(WebWidgets.ReferenceText obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceContainer obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceContainer obj) { Visit((WebWidgets.AbstractReferenceContainer) obj); }
		public virtual void Visit(WebWidgets.ReferenceEmailContainer obj) { Visit((WebWidgets.AbstractReferenceContainer) obj); }
		public virtual void Visit(WebWidgets.ReferenceInlineExpression obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceIf obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceIfBranch obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceEditRecord obj) { Visit((WebWidgets.AbstractReferenceSingleRecordTable) obj); }
		public virtual void Visit(WebWidgets.ReferenceEditRecordRow obj) { Visit((WebWidgets.AbstractReferenceSingleRecordRow) obj); }
		public virtual void Visit(WebWidgets.ReferenceEditRecordCell obj) { Visit((WebWidgets.AbstractReferenceSingleRecordCell) obj); }
		public virtual void Visit(WebWidgets.ReferenceShowRecord obj) { Visit((WebWidgets.AbstractReferenceSingleRecordTable) obj); }
		public virtual void Visit(WebWidgets.ReferenceShowRecordRow obj) { Visit((WebWidgets.AbstractReferenceSingleRecordRow) obj); }
		public virtual void Visit(WebWidgets.ReferenceShowRecordCell obj) { Visit((WebWidgets.AbstractReferenceSingleRecordCell) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRecords obj) { Visit((WebWidgets.AbstractReferenceTable) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRecordsHeaderRow obj) { Visit((WebWidgets.AbstractReferenceTableRecordsRow) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRecordsDataRow obj) { Visit((WebWidgets.AbstractReferenceTableRecordsRow) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRecordsHeaderCell obj) { Visit((WebWidgets.AbstractReferenceTableRecordsCell) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRecordsDataCell obj) { Visit((WebWidgets.AbstractReferenceTableRecordsCell) obj); }
		public virtual void Visit(WebWidgets.ReferenceListRecords obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceInput obj) { Visit((WebWidgets.AbstractReferenceInput) obj); }
		public virtual void Visit(WebWidgets.ReferenceInputPassword obj) { Visit((WebWidgets.AbstractReferenceInput) obj); }
		public virtual void Visit(WebWidgets.ReferenceCheckBox obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(WebWidgets.ReferenceRadioButton obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(WebWidgets.ReferenceComboBox obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(WebWidgets.ReferenceListBox obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation) obj); }
		public virtual void Visit(WebWidgets.ReferenceInputFilename obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord) obj); }
		public virtual void Visit(WebWidgets.ReferenceButton obj) { Visit((WebWidgets.AbstractReferenceSubmitWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceLink obj) { Visit((WebWidgets.AbstractReferenceSubmitWidget) obj); }
		/// <summary>
		/// ReferenceEmailLink, like EmailLink, goes to the top-level level and not through the
		/// reference submit widget level.
		/// </summary>
		public virtual void Visit(WebWidgets.ReferenceEmailLink obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceImage obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferencePlaceholder obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferencePlaceholderArgument obj) { Visit((AbstractReferenceServerWebWidget) obj); }
		public virtual void Visit(WebWidgets.AbstractReferenceWebBlockInstance obj) { Visit((WebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(WebWidgets.ReferenceEmailWebBlockInstance obj) { Visit((WebWidgets.AbstractReferenceWebBlockInstance) obj); }
		public virtual void Visit(WebWidgets.ReferenceWebBlockInstance obj) { Visit((WebWidgets.AbstractReferenceWebBlockInstance) obj); }
		public virtual void Visit(WebWidgets.ReferenceTable obj) { Visit((WebWidgets.AbstractReferenceTable) obj); }
		public virtual void Visit(WebWidgets.ReferenceTableRow obj) { Visit((WebWidgets.AbstractReferenceRow) obj); }
		/// <summary>
		/// ReferenceTableCell joins the reference column-and-row-span level, the same place
		/// TableCell joins on the non-reference side.
		/// </summary>
		public virtual void Visit(WebWidgets.ReferenceTableCell obj) { Visit((WebWidgets.AbstractReferenceCellWithColumnAndRowSpan) obj); }
		/// <summary>
		/// NR reference widgets split from server reference widgets below
		/// AbstractReferenceWebWidget.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget obj) { Visit((AbstractReferenceNRWebWidget) obj); }
		/// <summary>
		/// The NR reference placeholder argument, if branch and custom placeholder skip the NR
		/// reference top-level level, just as their non-reference NR counterparts skip the NR
		/// top-level level.
		/// </summary>
		public virtual void Visit(NRWebWidgets.ReferenceCustomPlaceholderWidget obj) { Visit((AbstractReferenceNRWebWidget) obj); }
		public virtual void Visit(NRWebWidgets.ReferencePlaceholder obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(NRWebWidgets.ReferencePlaceholderArgument obj) { Visit((AbstractReferenceNRWebWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget) obj); }
		/// <summary>
		/// Worked route for NRWebWidgets.ReferenceText: ReferenceText,
		/// AbstractReferenceTopLevelWidget, AbstractReferenceNRWebWidget,
		/// AbstractReferenceWebWidget, AbstractReferenceWidget, AbstractWidget, AbstractObject,
		/// which is seven calls.
		/// </summary>
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.ReferenceText obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.ReferenceWebBlockInstance obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.ReferenceIf obj) { Visit((ServiceStudio.Model.NRWebWidgets.AbstractReferenceTopLevelWidget) obj); }
		public virtual void Visit(ServiceStudio.Model.NRWebWidgets.ReferenceIfBranch obj) { Visit((AbstractReferenceNRWebWidget) obj); }
    }
}
