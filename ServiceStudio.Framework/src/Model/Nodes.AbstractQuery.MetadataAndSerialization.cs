namespace ServiceStudio.Model {
	using System;
	using ServiceStudio.Serialization;
	using ServiceStudio.Commands;
	using ServiceStudio.DragDrop;
	using ServiceStudio.CopyPaste;
	using BridaNia.ObjectKeys;
	using BridaNia.Model.Implementation.Keys;
	using BridaNia.Telemetry;
	using BridaNia.FrameworkExtensions;
	using RAD = BridaNia.RuntimeCommon;
	using ServiceStudio.Undo;

	#pragma warning disable 108,114

	/*GENERATED_NAMESPACE_METADATA_BEGIN*/
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("bridania.generators.nodes", "12")]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code")]
	/*GENERATED_NAMESPACE_METADATA_END*/
	public /*GENERATED_PUBLIC_MODIFIER*/ static partial class Nodes {
		/*GENERATED_CLASS_MODIFIERS_BEGIN*/
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("bridania.generators.nodes", "12")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Generated code")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1516:ElementsMustBeSeparatedByBlankLine", Justification = "Oreally OML interaction")]
		public /*GENERATED_PUBLIC_MODIFIER*/ abstract partial class AbstractQuery : AbstractNode, /* FLOW INTERFACES BEGIN */global::BridaNia.Model.IFlowNode, /* FLOW INTERFACES END*/ ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, /* REQUIRED INTERFACES BEGIN */ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IQueryInstanceProvider, ServiceStudio.Model.Interfaces.IRefreshQueryTarget, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IObjectWithLicensedCache, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.ITestableObject, ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithProfilerMetrics /* REQUIRED INTERFACES END*/ {
        // Every concrete query must implement these three members, because this class gives them
        // no body. A query with no arguments, entities or parameters still has to return something
        // from each.
        public abstract global::ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.Argument> GetArguments();
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractEntity> EntitiesUsedInQuery { get; }
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.Interfaces.IQueryParameter> GetQueryParameters();
			/*GENERATED_CLASS_MODIFIERS_END*/

			// STATIC PROPERTY GETTER EVALUATORS ///////////////////////////////////////
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _nameGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._name; };
			// The static getters and setters read and write the backing fields directly, skipping
			// any logic in the public properties. The cast through object only converts the node
			// type and changes no value.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _nameSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._name = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _descriptionGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._description; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _descriptionSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._description = val; };
			// Timeout, cache and test max records are int?, so null (no value) and 0 are different
			// states. These raw accessors pass either one through unchanged.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _timeoutGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._timeout; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _timeoutSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._timeout = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _cacheGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._cache; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _cacheSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._cache = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _testMaxRecordsGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._testMaxRecords; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/> _testMaxRecordsSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/int?/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._testMaxRecords = val; };
			// Writing _type through this setter leaves _typeValueIsValid as it was. Code restoring
			// one of the pair should restore the other.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/AbstractType/*PROPERTY_TYPE_END*/> _typeGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._type; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/AbstractType/*PROPERTY_TYPE_END*/> _typeSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/AbstractType/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._type = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _createdByGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._createdBy; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _createdBySetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._createdBy = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _lastModifiedByGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastModifiedBy; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _lastModifiedBySetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastModifiedBy = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/> _lastModifiedDateGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastModifiedDate; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/> _lastModifiedDateSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastModifiedDate = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _lastMergedByGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastMergedBy; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/> _lastMergedBySetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/string/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastMergedBy = val; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/> _lastMergedDateGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastMergedDate; };
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/> _lastMergedDateSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/global::System.DateTime/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._lastMergedDate = val; };

			// PROPERTIES METADATA /////////////////////////////////////////////////////
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ true, /* IS LIST OF */ false, /* IDENTIFIER */ false, /* ADDITIONAL MAP */ null);
			// Description, Timeout, Cache, MaxRecords and Type all set the first flag after the
			// default value. Name does not.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, true, false, false, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ false, /* ADDITIONAL MAP */ null);
			// Timeout and MaxRecords metadata match apart from their names. A flag change meant
			// for both must be made in both places.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ TimeoutPropertyMetadata = new PropertyMetadata("Timeout", "Timeout", false, "", true, false, false, false, false, false, false, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ false, /* ADDITIONAL MAP */ null);
			// Internal name "Cache", stored name "CacheInMinutes". The value is a count of
			// minutes.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ CachePropertyMetadata = new PropertyMetadata("Cache", "CacheInMinutes", true, "", true, false, false, false, false, false, true, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ false, /* ADDITIONAL MAP */ null);
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ MaxRecordsPropertyMetadata = new PropertyMetadata("MaxRecords", "MaxRecords", false, "", true, false, false, false, false, false, false, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ false, /* ADDITIONAL MAP */ null);
			// The default is given here as the text "100". The descriptor default lambda uses
			// TestMaxRecordsDefaultValue instead, so the two must agree.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ TestMaxRecordsPropertyMetadata = new PropertyMetadata("TestMaxRecords", "", false, "100", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ true, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			// Type is the only entry here that sets the first four flags after the default value.
			// Like TestMaxRecords, it passes an empty display name.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ TypePropertyMetadata = new PropertyMetadata("Type", "", false, "", true, true, true, true, false, true, false, false, false, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			// TypeWasSkipped passes null as its display name, not "". It is the only entry whose
			// last flag before the READABLE marker is true.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ TypeWasSkippedPropertyMetadata = new PropertyMetadata("TypeWasSkipped", null, false, "", false, false, false, false, true, false, true, false, true, true, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ true, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			// CreatedBy passes false as its third argument, while the four Last entries pass true.
			// Their flags are otherwise the same.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);
			// All five audit entries are marked IDENTIFIER, as are Type, TypeWasSkipped and
			// TestMaxRecords. Name, Description, Timeout, Cache and MaxRecords are not.
			public /*GENERATED_PROPERTY_METADATA_MODIFIERS_BEGIN*/ static readonly PropertyMetadata /*GENERATED_PROPERTY_METADATA_MODIFIERS_END*/ LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true, false, true, false, true, false, /*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_BEGIN*//*GENERATED_PROPERTY_METADATA_VALIDATION_RANGES_END*/ /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IDENTIFIER */ true, /* ADDITIONAL MAP */ null);

			// PROPERTIES METADATA END /////////////////////////////////////////////////
			/*GENERATED_PROPERTIES_COLLECTION_METADATA*/
			// STATIC COLLECTION GETTER EVALUATORS ///////////////////////////////////
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, ISSSequence<AbstractMetadata>> _metadataGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._metadata; };
			// Direct accessors for the metadata collection field. They apply no null check, so a
			// null passed here breaks the never-null rule kept by the constructors.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, ISSSequence<AbstractMetadata>> _metadataSetter = (Nodes.AbstractQuery obj, ISSSequence<AbstractMetadata> val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._metadata = val; };


			// STATIC COLLECTION METADATA LIST ///////////////////////////////////////
			public /*GENERATED_COLLECTION_METADATA_MODIFIERS_BEGIN*/ static readonly CollectionMetadata /*GENERATED_COLLECTION_METADATA_MODIFIERS_END*/ MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ true, /* IS SQL TYPE */ false, /* IS OBJECT TYPE */ false, /* IS SELECT VIEW TYPE */ false, /* SIMPLIFIED EXTERNAL COLLECTION */ false, null, /* REGISTRY KEY */ "All", /* VALIDATE MANDATORY */ false, /* KIND TYPE */ typeof(AbstractMetadataKind), /* ABSTRACT KIND */ false,  /* INTERP ONLY */ true, /* INLINED */ false, /* IS DYNAMIC SQL ENTITY */ false, /* IS TRACKED ENTITY*/ true, /* IS WHERE CLAUSE ENTITY LIST */ false, /* SERVER IMPLEMENTATION BEHAVIOR */ false,  /* OUTPUT ANY */ false, /* LIST IS DEVELOPER DEFINED */ false, false);
			// Accessors for the max-records expression, which is held as an expression object
			// rather than an integer.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, ServiceStudio.Expressions.AbstractExpression> _maxRecordsGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._maxRecords; };
			// The MaxRecords descriptor gets null as its setter. The writes to max records shown
			// here therefore go through this raw setter or through the descriptor's SetValue in
			// ExtraOnAfterInit.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, ServiceStudio.Expressions.AbstractExpression> _maxRecordsSetter = (Nodes.AbstractQuery obj, ServiceStudio.Expressions.AbstractExpression val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._maxRecords = val; };


			// STATIC COLLECTION METADATA LIST ///////////////////////////////////////
			public /*GENERATED_COLLECTION_METADATA_MODIFIERS_BEGIN*/ static readonly CollectionMetadata /*GENERATED_COLLECTION_METADATA_MODIFIERS_END*/ MaxRecordsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.MaxRecords, /* PUSH NODE IN CLIENT */"MaxRecords", /* READABLE */ false, /* WRITABLE */ false, /* IS LIST OF */ false, /* IS SQL TYPE */ true, /* IS OBJECT TYPE */ false, /* IS SELECT VIEW TYPE */ false, /* SIMPLIFIED EXTERNAL COLLECTION */ false, null, /* REGISTRY KEY */ null, /* VALIDATE MANDATORY */ false, /* KIND TYPE */ typeof(ServiceStudio.Expressions.AbstractExpressionKind), /* ABSTRACT KIND */ false,  /* INTERP ONLY */ false, /* INLINED */ false, /* IS DYNAMIC SQL ENTITY */ false, /* IS TRACKED ENTITY*/ false, /* IS WHERE CLAUSE ENTITY LIST */ false, /* SERVER IMPLEMENTATION BEHAVIOR */ false,  /* OUTPUT ANY */ false, /* LIST IS DEVELOPER DEFINED */ false, false);
			/*GENERATED_ATTRIBUTES_BEGIN*/
			private /*GENERATED_NODE_MODIFIERS_BEGIN*/ bool _typeValueIsValid; /*GENERATED_NODE_MODIFIERS_END*/
			// Direct access to the flag that records whether the current type value is valid. It
			// is persisted only in undo data.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Func<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/bool/*PROPERTY_TYPE_END*/> _typeValueIsValidGetter = (Nodes.AbstractQuery obj) => { return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._typeValueIsValid; };
			// Serialize writes this flag inside the Type block. Whether it is saved therefore
			// depends on TypePropertyMetadata as well as on ForUndo.
			private static /*GENERATED_NODE_MODIFIERS_BEGIN*/ readonly global::System.Action<Nodes.AbstractQuery, /*PROPERTY_TYPE_BEGIN*/bool/*PROPERTY_TYPE_END*/> _typeValueIsValidSetter = (Nodes.AbstractQuery obj, /*PROPERTY_TYPE_BEGIN*/bool/*PROPERTY_TYPE_END*/ val) => { ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_NODE_MODIFIERS_END*/)(object)obj)._typeValueIsValid = val; };
			/*GENERATED_ATTRIBUTES_END*/

		#region /* PROPERTIES */ //

			/*GENERATED_PROPERTY_DESCRIPTORS_BEGIN*/
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.NamePropertyDescriptor<Nodes.AbstractQuery> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Name, /* PROPERTY INTERNAL NAME */ "Name", /* PROPERTY EXTERNAL NAME */ "Name", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ true, /* IS FLOW PUBLIC */ false, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return NamePropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.Name; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, string val) => { obj.SetName(val); }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			// The Name descriptor writes through SetName. The other descriptors write through
			// their public properties.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.AbstractQuery> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Description, /* PROPERTY INTERNAL NAME */ "Description", /* PROPERTY EXTERNAL NAME */ "Description", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ true, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return DescriptionPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.Description; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, string val) => { obj.Description = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			// Timeout's default-value lambda returns null, so it reports no default, unlike
			// TestMaxRecords.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery> TimeoutPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Numeric, /* PROPERTY INTERNAL NAME */ "Timeout", /* PROPERTY EXTERNAL NAME */ "Timeout", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ true, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return TimeoutPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.Timeout; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, int? val) => { obj.Timeout = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			// The spaced label "Cache in Minutes" is separate from the stored name
			// "CacheInMinutes" in the metadata. Renaming one leaves the other unchanged.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery> CachePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Numeric, /* PROPERTY INTERNAL NAME */ "Cache", /* PROPERTY EXTERNAL NAME */ "Cache in Minutes", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ true, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return CachePropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.Cache; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, int? val) => { obj.Cache = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			// Max records is an expression property tied to the NodeMaxRecords collection index,
			// unlike the plain nullable integer properties around it.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly ExpressionPropertyDescriptor<Nodes.AbstractQuery> MaxRecordsPropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Expression, /* PROPERTY INTERNAL NAME */ "MaxRecords", /* PROPERTY EXTERNAL NAME */ "Max. Records", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ true, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return MaxRecordsPropertyMetadata;}), /* GETTER */ (Nodes.AbstractQuery obj) => { return obj.MaxRecords; }, /* SETTER */ null/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/, null, BridaNia.Model.Implementation.CollectionIndex.MaxRecords, MaxRecordsPropertyMetadata, /* APPEND DUMMY METHOD */ false);

			// The default-value lambda returns TestMaxRecordsDefaultValue from the node instance,
			// so each query can supply its own default.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery> TestMaxRecordsPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NullableIntegerPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.Numeric, /* PROPERTY INTERNAL NAME */ "TestMaxRecords", /* PROPERTY EXTERNAL NAME */ "Test Max. Records", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ true, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ true, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return ((global::ServiceStudio.Model.Nodes.AbstractQuery/*GENERATED_PROPERTY_ATTRIBUTES_END*/)(object)obj).TestMaxRecordsDefaultValue;}, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return TestMaxRecordsPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.TestMaxRecords; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, int? val) => { obj.TestMaxRecords = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			// Type is the only descriptor here marked both WRITABLE and GENERATE PROPERTY.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.ModelObjectPropertyDescriptor<Nodes.AbstractQuery, AbstractType> TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<Nodes.AbstractQuery, AbstractType>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, /* PROPERTY INTERNAL NAME */ "Type", /* PROPERTY EXTERNAL NAME */ "Type", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ true, /* READABLE */ false, /* GENERATE PROPERTY */ true, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return TypePropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.Type; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, AbstractType val) => { obj.Type = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);

			// Only the string descriptors take the trailing IS METADATA argument, and all three
			// pass false.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery> CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, /* PROPERTY INTERNAL NAME */ "CreatedBy", /* PROPERTY EXTERNAL NAME */ "Created By", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return CreatedByPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.CreatedBy; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, string val) => { obj.CreatedBy = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*/, /* IS METADATA */ false/*GENERATED_PROPERTY_FILTER_END*/);
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery> LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, /* PROPERTY INTERNAL NAME */ "LastModifiedBy", /* PROPERTY EXTERNAL NAME */ "Last Modified By", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return LastModifiedByPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.LastModifiedBy; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, string val) => { obj.LastModifiedBy = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*/, /* IS METADATA */ false/*GENERATED_PROPERTY_FILTER_END*/);
			// The date descriptors report default(DateTime) as their default value, not null,
			// because DateTime is a value type.
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractQuery> LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, /* PROPERTY INTERNAL NAME */ "LastModifiedDate", /* PROPERTY EXTERNAL NAME */ "Last Modified Date", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return default(global::System.DateTime);}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return LastModifiedDatePropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.LastModifiedDate; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, global::System.DateTime val) => { obj.LastModifiedDate = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery> LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, /* PROPERTY INTERNAL NAME */ "LastMergedBy", /* PROPERTY EXTERNAL NAME */ "Last Merged By", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return null;}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return LastMergedByPropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.LastMergedBy; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, string val) => { obj.LastMergedBy = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*/, /* IS METADATA */ false/*GENERATED_PROPERTY_FILTER_END*/);
			public /*GENERATED_PROPERTY_MODIFIERS_BEGIN*/ static /*GENERATED_PROPERTY_MODIFIERS_END*/ readonly PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractQuery> LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractQuery>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* PROPERTY TYPE */BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, /* PROPERTY INTERNAL NAME */ "LastMergedDate", /* PROPERTY EXTERNAL NAME */ "Last Merged Date", /* PROPERTY VALIDATION STATUS */ null, /* PROPERTY VALIDATION MESSAGE */ null, /* WRITABLE */ false, /* READABLE */ false, /* GENERATE PROPERTY */ false, /* COMPONENT EXPORT*/ false, /* IS ON INTERFACE */ false, /* IS FLOW PUBLIC */ true, /* IS ACTION EXPORT */ false,/* GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ (ServiceStudio.Model.Interfaces.IObject obj) => {return default(global::System.DateTime);}/*GENERATED_PROPERTY_ATTRIBUTES_END*/, /*GENERATED_PROPERTY_ATTRIBUTES_BEGIN*/ /* MODEL FEATURE */ null/*GENERATED_PROPERTY_ATTRIBUTES_END*/), new Func<Nodes.AbstractQuery, PropertyMetadata>(o => {return LastMergedDatePropertyMetadata;}), /* PROPERTY GETTER EVALUATOR */ (Nodes.AbstractQuery obj) => { return obj.LastMergedDate; }, /* PROPERTY SETTER EVALUATOR */ (Nodes.AbstractQuery obj, global::System.DateTime val) => { obj.LastMergedDate = val; }/*GENERATED_PROPERTY_FILTER_BEGIN*//*GENERATED_PROPERTY_FILTER_END*/);

			// Fills TestMaxRecords only when it has no value, so a value already present is never
			// overwritten. A null becomes TestMaxRecordsDefaultValue; an explicit 0 or 500 stays
			// as it is.
			private void InitializeDefaultValues() {
				if (!TestMaxRecords.HasValue) {
					// The default goes through the TestMaxRecords property, not the
					// _testMaxRecords field, so any logic in that property's setter also runs
					// here.
					TestMaxRecords = TestMaxRecordsDefaultValue;
				}
			}

			// Base user state is initialised first, then TestMaxRecords is defaulted with the same
			// no-value check used by InitializeDefaultValues.
			protected override void InitializeUserState() {
				// The base call comes first, so whatever the base class sets is already in place
				// when TestMaxRecords is checked.
				base.InitializeUserState();
				// Same rule as InitializeDefaultValues: only a missing value is replaced, never an
				// existing one.
				if (!TestMaxRecords.HasValue) {
					// Whichever of this method and InitializeDefaultValues runs second finds a
					// value and leaves it alone. Running both costs only the check.
					TestMaxRecords = TestMaxRecordsDefaultValue;
				}

				/*GENERATED_USER_INIT_STATE*/
			}

		#endregion // PROPERTIES //

		#region /* OTHER METHODS */

			/*GENERATED_INIT_METHODS_BEGIN*/
			protected AbstractQuery(AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {
			}

			// Typed overloads only cast the parent to IParent<AbstractNode> and forward to the
			// common constructor, so all initialisation lives in one place.
			protected AbstractQuery(AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {
			}

			// This cast is checked at run time. A parent object that does not implement
			// IParent<AbstractNode> throws InvalidCastException here and never reaches the common
			// constructor.
			protected AbstractQuery(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name) {
			}

			// Common constructor behind the typed-parent overloads. _metadata is set before
			// anything else so the collection is never null, even if SetName or the default
			// initialisation reads it.
			protected AbstractQuery(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name) : base(parent) {
				_metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();

				// Name and defaults are applied under the node's write lock. The try/finally
				// ensures the lock is released even if SetName throws.
				EnterWriteLock();
				// EnterWriteLock is called before the try. If taking the lock throws, the finally
				// does not run, so ExitWriteLock is never called for a lock that was never held.
				try {
					/*GENERATED_SYNTHESIZED_PROPERTIES_INIT_BEGIN*/
					SetName(name);
					/*GENERATED_SYNTHESIZED_PROPERTIES_INIT_END*/

					InitializeDefaultValues();
				}
				finally {
					// Runs on both normal and exceptional exit. Skipping it would leave the node
					// write-locked.
					ExitWriteLock();
				}

				/*GENERATED_INIT_STATE*/
			}

			/*GENERATED_INIT_METHODS_END*/

			/*EXTRA_ONAFTERINIT_METHOD_BEGIN*/
			private void ExtraOnAfterInit() {
				((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)MaxRecordsPropertyDescriptor).SetValue(this, MaxRecordsDefaultValue);
			}
			/*EXTRA_ONAFTERINIT_METHOD_END*/

			/*GENERATED_BASE_QUERY_ONAFTERINIT_BEGIN*/
			public override void OnAfterInit() {
				// Base initialisation runs first, then cached properties are invalidated, and only
				// after that is the extra step applied. This keeps the extra step from working
				// against cached values computed before initialisation finished.
				base.OnAfterInit();
				// Clears cached values, so anything read after this point is recomputed from the
				// now-initialised state.
				InvalidateAllCacheProperties();
				/*GENERATED_BASE_QUERY_ONAFTERINIT_END*/

				ExtraOnAfterInit();
				/*GENERATED_ONAFTERINIT_STATE*/
			}

			/*GENERATED_BASE_QUERY_DESERIALIZATIONCONSTR_BEGIN*/
			protected AbstractQuery(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
				// Only the collection is initialised here. Name, defaults and the other fields are
				// left unset, so they must be filled by whatever reads the node afterwards.
				_metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();

				/*GENERATED_DESERIALIZATION_STATE*/
			}

			// Constructor used when the object key is already known. It still applies the name and
			// defaults under the write lock, unlike the key-only constructor below, which leaves
			// fields for a later read to fill.
			protected internal AbstractQuery(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
				_metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();

				// Same locking pattern as the common constructor. Name and defaults are set
				// together so no reader sees a half-initialised node.
				EnterWriteLock();
				// As in the common constructor, the lock is taken outside the try, so a failed
				// EnterWriteLock never reaches ExitWriteLock.
				try {
					/*GENERATED_SYNTHESIZED_PROPERTIES_INIT_BEGIN*/
					SetName(name);
					/*GENERATED_SYNTHESIZED_PROPERTIES_INIT_END*/

					InitializeDefaultValues();
				}
				finally {
					// Always releases the lock taken above, whether or not initialisation throws.
					ExitWriteLock();
				}

				/*GENERATED_DESERIALIZATION_STATE*/
			}
			/*GENERATED_BASE_QUERY_DESERIALIZATIONCONSTR_END*/

			/*GENERATED_BASE_QUERY_UINTDESERIALIZATIONCONSTR_BEGIN*/
			protected AbstractQuery(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
				_metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();

				// Fields are read back in the exact order Serialize writes them: name,
				// description, timeout, cache, max records, test max records, type, type validity
				// flag, change-tracking fields, then metadata. Reordering either side shifts every
				// later value into the wrong field.
				reader.Read(out _name);
				// _name is read straight into the field. Rebuilding from undo data therefore does
				// not go through SetName or its rename path.
				reader.Read(out _description);
				reader.Read(out _timeout);
				reader.Read(out _cache);
				// MaxRecords and Type are written as ISSSerializable objects, so they are read
				// back with an explicit type argument rather than as primitive values.
				reader.Read<ServiceStudio.Expressions.AbstractExpression>(out _maxRecords);
				reader.Read(out _testMaxRecords);
				reader.Read<AbstractType>(out _type);
				// Serialize writes this flag only when writer.ForUndo is set, directly after
				// _type. That is why it is read here and nowhere else.
				reader.Read(out _typeValueIsValid);
				// The audit fields come back exactly as stored. Nothing here sets LastModifiedBy
				// or LastModifiedDate to reflect the undo itself.
				reader.Read(out _createdBy);
				reader.Read(out _lastModifiedBy);
				reader.Read(out _lastModifiedDate);
				reader.Read(out _lastMergedBy);
				reader.Read(out _lastMergedDate);
				// The metadata collection is written last by Serialize, so it is read last here.
				reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);

				// A stored empty or missing collection can come back as null. It is replaced with
				// the empty sequence to keep the rule that _metadata is never null.
				if (_metadata == null) {
					_metadata = global::ServiceStudio.Model.Collections.EmptySequence<AbstractMetadata>();
				}

				/*GENERATED_UINT_DESERIALIZATION_STATE*/
			}

			/*GENERATED_BASE_QUERY_UINTDESERIALIZATIONCONSTR_END*/

			/*GENERATED_BASE_QUERY_SERIALIZE_BEGIN*/
			public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
				// Base class fields are written before this class's fields. The undo deserializer
				// relies on the same order, calling the base constructor before reading its own
				// fields.
				base.Serialize(writer);
				/*GENERATED_BASE_QUERY_SERIALIZE_END*/

				if (writer.ShouldSerialize(NamePropertyMetadata)) {
					// Each field is written only when the writer accepts that property's metadata.
					// The write order below must match the read order in the undo deserialization
					// constructor.
					writer.Write(_name);
				}

				// Every block here depends on ShouldSerialize, while the undo constructor reads
				// every field without any check. Undo data stays readable only if the writer
				// accepts each of these properties.
				if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
					writer.Write(_description);
				}

				if (writer.ShouldSerialize(TimeoutPropertyMetadata)) {
					writer.Write(_timeout);
				}

				if (writer.ShouldSerialize(CachePropertyMetadata)) {
					writer.Write(_cache);
				}

				// Casting to ISSSerializable also succeeds for null, so a missing expression
				// reaches Write as null rather than failing at the cast.
				if (writer.ShouldSerialize(MaxRecordsPropertyMetadata)) {
					// Expression fields are written through ISSSerializable rather than as
					// primitive values.
					writer.Write((ServiceStudio.Serialization.ISSSerializable)_maxRecords);
				}

				if (writer.ShouldSerialize(TestMaxRecordsPropertyMetadata)) {
					// TestMaxRecords is written between MaxRecords and Type. The reader expects
					// exactly this position.
					writer.Write(_testMaxRecords);
				}

				if (writer.ShouldSerialize(TypePropertyMetadata)) {
					// The type object is written first and the validity flag after it. The flag is
					// written only for undo, which is why it appears nowhere else in the output.
					writer.Write((ServiceStudio.Serialization.ISSSerializable)_type);
					// This check sits inside the Type block, so the flag is written only when Type
					// passes ShouldSerialize and the writer is for undo. Output that is not for
					// undo carries _type without the flag.
					if (writer.ForUndo) {
						writer.Write(_typeValueIsValid);
					}
				}

				if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
					writer.Write(_createdBy);
				}

				if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
					writer.Write(_lastModifiedBy);
				}

				if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
					writer.Write(_lastModifiedDate);
				}

				if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
					writer.Write(_lastMergedBy);
				}

				if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
					writer.Write(_lastMergedDate);
				}

				// Saving goes through the Metadata property, so any logic in its getter runs here.
				// The undo constructor, in contrast, fills the _metadata field directly.
				if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
					// The collection is written through the Metadata property, not the _metadata
					// field. It is the last item and pairs with the final read in the undo
					// constructor.
					writer.Write<AbstractMetadata>(Metadata);
				}

				/*GENERATED_USER_SERIALIZE_STATE*/
			}

			/*GENERATED_DESERIALIZE_END*/
		#endregion /* OTHER METHODS */
		}
	}
	#pragma warning restore 108,114
}
