/*
 * Defines an abstract aggregate node that holds four things: a client-side flag, an optional
 * start-index expression, at most one DataTable child and a sequence of implicit parameters. Each
 * member is described once per type by static accessor delegates, PropertyMetadata,
 * CollectionMetadata and property descriptors. The constructors, binary serialization, XML
 * load/save, merge and text-resource code all look members up through that metadata. Child changes
 * go through the IParent implementations, which mutate state inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise the added, removed or updated
 * notifications. The IUndoDeserializer constructor reads fields in the order Serialize writes
 * them, so a change to one must be made to the other.
 */
#region Auto-generated classes for AbstractDataSet ----------

namespace ServiceStudio.Model{
	using MetaModel = BridaNia.MetaModel;
	using ModelFeatures = BridaNia.MetaModel.ModelFeatures;
	using CodeAnalysis = System.Diagnostics.CodeAnalysis;
	using ComponentModel = System.ComponentModel;
	using BridaNia.Model.Implementation;
	using BridaNia.ObjectKeys;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ServiceStudio;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.Merge;
	using ServiceStudio.Common;
	using ServiceStudio.Common.FeatureManagement;
	using ServiceStudio.Expressions;
	using ServiceStudio.Commands;
	using ServiceStudio.WeakReferences;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using BridaNia.RuntimeCommon;
	
	
	public static partial class Nodes {
		#pragma warning disable 618
		#pragma warning disable 108
		
		public abstract partial class AbstractDataSet : AbstractQuery, BridaNia.Model.Logic.Aggregates.Full.IFullAggregate, BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate {
			/// <summary>
			/// Built lazily by SpecificPropertyCollection and kept for the type, so every instance
			/// gets the same list object.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			/// <summary>
			/// Filled under a lock on typeof(AbstractDataSet) inside PropertyCollection and then
			/// reused, because it is static.
			/// </summary>
			private static List<IPropertyDescriptor> inheritedProperties;
			/// <summary>
			/// The inherited descriptors followed by the specific ones, reordered by
			/// CustomizePropertiesOrder, built once under the same lock as inheritedProperties.
			/// </summary>
			private static List<IPropertyDescriptor> propertyCollection;
			#region Property metadata
			#region Property backing fields and initialization

			#pragma warning disable 1591
			/// <summary>
			/// Static accessor delegates that read and write the _isClientSide backing field
			/// directly, for code that works from metadata rather than through the property.
			/// </summary>
			public static readonly Func<AbstractDataSet, bool> _isClientSideGetter = 
			    (obj) => obj._isClientSide;
            
			public static readonly Action<AbstractDataSet, bool> _isClientSideSetter = 
			    (obj, val) => obj._isClientSide = val;
			
			/// <summary>
			/// Metadata key for IsClientSide. Serialize, SavePropertyAttributes,
			/// LoadCriticalPropertyAttributes, the merge methods and the descriptor all use this
			/// one instance to identify the property.
			/// </summary>
			public static readonly PropertyMetadata 
			    IsClientSidePropertyMetadata = new PropertyMetadata("IsClientSide", "IsClientSide", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
			#region StartIndex
            
			/// <summary>
			/// Metadata key for StartIndex. The ...AsElement checks on it in the load and save
			/// paths choose between the attribute text form and the child element form.
			/// </summary>
			public static readonly PropertyMetadata 
			    StartIndexPropertyMetadata = new PropertyMetadata("StartIndex", "StartIndex", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			#endregion
			#pragma warning restore 1591
			#endregion
			#region Child collections

			#region Table

			#pragma warning disable 1591
		    /// <summary>
		    /// Direct accessors for the _table field, which holds at most one DataTable child.
		    /// </summary>
		    public static readonly Func<AbstractDataSet, DataTable> _tableGetter = 
		        (obj) => obj._table;
		
		    public static readonly Action<AbstractDataSet, DataTable> _tableSetter = 
		        (obj, val) => obj._table = val;
		
		    /// <summary>
		    /// Collection metadata for the single Table child. It is used by Serialize,
		    /// InnerLoadChildren, SaveChildren and the IParent&lt;DataTable&gt; members, and
		    /// GetChildCollectionMetadataForKind returns it for the DataTable kind.
		    /// </summary>
		    public static readonly CollectionMetadata 
		        TableCollectionMetadata = new CollectionMetadata(CollectionIndex.Table, "Table", false, false, true, true, false, false, false, null, "All", false, typeof(DataTable.Kind), false, false, false, false, false, false, false, false, true, false);
			#pragma warning restore 1591
			#endregion

		    #region ImplicitParameters

			#pragma warning disable 1591
		    /// <summary>
		    /// Direct accessors for the _implicitParameters sequence. Constructors and load code
		    /// keep that sequence non-null.
		    /// </summary>
		    public static readonly Func<AbstractDataSet, ISSSequence<DataSetImplicitParameter>> _implicitParametersGetter = 
		        (obj) => obj._implicitParameters;
		
		    public static readonly Action<AbstractDataSet, ISSSequence<DataSetImplicitParameter>> _implicitParametersSetter = 
		        (obj, val) => obj._implicitParameters = val;
		
		    /// <summary>
		    /// Passed to Collections.CreateSSSequence and Collections.Initialize so that sequences
		    /// made for implicit parameters are bound to this collection.
		    /// </summary>
		    public static readonly CollectionMetadata 
		        ImplicitParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ImplicitParameters, "ImplicitParameters", false, false, true, false, false, false, false, null, "All", false, typeof(DataSetImplicitParameter.Kind), false, false, false, false, false, false, false, false, true, false);
			#pragma warning restore 1591
			#endregion
		    #endregion
			#region Expression collections

		    #region StartIndex
            
			#pragma warning disable 1591
		    /// <summary>
		    /// Accessors for the start-index expression, which is exposed as a one-element child
		    /// collection under CollectionIndex.StartIndex.
		    /// </summary>
		    public static readonly Func<AbstractDataSet, AbstractExpression> _startIndexGetter = 
		        (obj) => obj._startIndex;
		
		    public static readonly Action<AbstractDataSet, AbstractExpression> _startIndexSetter = 
		        (obj, val) => obj._startIndex = val;
		
		    /// <summary>
		    /// Listed first by the Expressions property and returned by GetExpressionCollectionId
		    /// for children bound to StartIndexPropertyDescriptor.
		    /// </summary>
		    public static readonly CollectionMetadata 
		        StartIndexCollectionMetadata = new CollectionMetadata(CollectionIndex.StartIndex, "StartIndex", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
			#pragma warning restore 1591
			#endregion
			#endregion

	        #region IsClientSideProperties
                
		    #region IsClientSide

		    #pragma warning disable 1591, 628
		    /// <summary>
		    /// Descriptor that reads IsClientSide through obj.IsClientSide and resolves its
		    /// metadata to IsClientSidePropertyMetadata. It is the first entry of
		    /// SpecificPropertyCollection.
		    /// </summary>
		    public static readonly BooleanPropertyDescriptor <AbstractDataSet>
		        IsClientSidePropertyDescriptor = 
		        new BooleanPropertyDescriptor <AbstractDataSet>(
		            new PropertyDescriptorInfo(
		                BridaNia.MetaModel.Enumerations.PropertyType.IsClientSide,
		                "IsClientSide", "IsClientSide",
		                (string) null, (string) null, true, false, false, false, false, false, false,
		                obj => false,
                        (ModelFeatures.ModelFeature) null),
		            o => IsClientSidePropertyMetadata, obj => obj.IsClientSide, null
		            );

		    #pragma warning restore 1591, 628
		    #endregion
		    #endregion
		    #region ConstraintOnCreate properties
		    #region StartIndex

		    #pragma warning disable 1591, 628
		    /// <summary>
		    /// StartIndexPropertyMetadata is passed here directly, not through a lambda. Static
		    /// initializers run in textual order, so it must stay declared above this field or it
		    /// would be null at this point. Several methods compare against this descriptor by
		    /// reference to recognise start-index expressions.
		    /// </summary>
		    public static readonly ExpressionPropertyDescriptor <AbstractDataSet>
		        StartIndexPropertyDescriptor = 
		        new ExpressionPropertyDescriptor <AbstractDataSet>(
		            new PropertyDescriptorInfo(
		                BridaNia.MetaModel.Enumerations.PropertyType.AggregateStartIndex,
		                "StartIndex", "Start Index",
		                (string) null, (string) null, false, false, false, true, true, true, false,
		                obj => null,
                        ServiceStudio.ModelFeatures.ModelFeatures.AggregateStartIndex),
		            o => StartIndexPropertyMetadata, obj => obj.StartIndex, null, null, CollectionIndex.StartIndex, StartIndexPropertyMetadata, false );

		    #pragma warning restore 1591, 628
		    #endregion
		    #endregion
			#region Property group opt-in switchs
		    public static bool EnableDetailsInOutput = false;
			#endregion
		    #endregion

			#region  Constructors

            #pragma warning disable 1591
            /// <summary>
            /// Empty static constructor. The static field initializers above still run in
            /// declaration order before first use.
            /// </summary>
            static AbstractDataSet() {
            }
            #pragma warning restore 1591
			
			/// <summary>
			/// Overloads for the three named parent kinds each cast the parent to
			/// IParent&lt;AbstractNode&gt; and forward to the general constructor.
			/// </summary>
			protected AbstractDataSet(AbstractEntity parent, string name, bool isClientSide) : this((IParent<AbstractNode>)parent, name, isClientSide) {}
			protected AbstractDataSet(AbstractFlow parent, string name, bool isClientSide) : this((IParent<AbstractNode>)parent, name, isClientSide) {}
			protected AbstractDataSet(NRNodes.AbstractWebInteractiveContentNode parent, string name, bool isClientSide) : this((IParent<AbstractNode>)parent, name, isClientSide) {}
	        /// <summary>
	        /// Sets _implicitParameters to an empty sequence rather than null, so that IsEmpty,
	        /// ChildCollectionIsEmpty and InitializeCollectionDuringLoad can inspect it before any
	        /// child exists.
	        /// </summary>
	        protected AbstractDataSet(IParent<AbstractNode> parent, string name, bool isClientSide) : base(parent, name) {

				#pragma warning disable 1591
				_implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();
                // IsClientSide is assigned while the write lock is held. The finally block
                // releases the lock even if the setter throws.
                EnterWriteLock();
                try {
	                IsClientSide = isClientSide;
				}
				finally {
	                ExitWriteLock();
	            }
				#pragma warning restore 1591
			}
	
	        /// <summary>
	        /// Key-only construction never assigns IsClientSide, so _isClientSide keeps its default
	        /// until a loader such as LoadCriticalPropertyAttributes sets it.
	        /// </summary>
	        protected AbstractDataSet(ObjectKey key) : base(key) {

				#pragma warning disable 1591
				_implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();
				#pragma warning restore 1591
			}
	
	        /// <summary>
	        /// Same as the named-parent constructor, except the object key is supplied instead of
	        /// being created by the base.
	        /// </summary>
	        protected internal AbstractDataSet(IParent<AbstractNode> parent, ObjectKey key, string name, bool isClientSide) : base(parent, key, name) {

				#pragma warning disable 1591
				_implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();
                EnterWriteLock();
                try {
	                IsClientSide = isClientSide;
				}
				finally {
	                ExitWriteLock();
	            }
				#pragma warning restore 1591
			}
	
	        /// <summary>
	        /// Restores state from an undo stream. It reads the client flag, start index, table and
	        /// implicit parameters, in that order.
	        /// </summary>
	        protected AbstractDataSet(IUndoDeserializer reader) : base(reader) {
	
				#pragma warning disable 1591
				_implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();

				reader.Read(out _isClientSide);
                reader.Read(out _startIndex);

				reader.Read(out _table);
				reader.Read(out _implicitParameters);
                // The reader may return a null sequence. It is replaced with an empty one to keep
                // the non-null rule the other constructors set up.
                if (_implicitParameters == null) {
	                _implicitParameters = Collections.EmptySequence<DataSetImplicitParameter>();
	            }
				#pragma warning restore 1591
			}
			#endregion


			#region Serialization

			#pragma warning disable 1591
			/// <summary>
			/// Base state is written first, then each member only when writer.ShouldSerialize
			/// accepts its metadata. The order of the four checks matches the reads in the
			/// IUndoDeserializer constructor.
			/// </summary>
			public override void Serialize(IBinarySerializer writer) {
				base.Serialize(writer);
				if (writer.ShouldSerialize(IsClientSidePropertyMetadata)) {
					writer.Write(_isClientSide);
				}
				if (writer.ShouldSerialize(StartIndexPropertyMetadata)) {
					writer.Write(_startIndex);
				}
				if (writer.ShouldSerialize(TableCollectionMetadata)) {
					writer.Write(Table);
				}
				if (writer.ShouldSerialize(ImplicitParametersCollectionMetadata)) {
					writer.Write(ImplicitParameters);
				}
			}
	
	        /// <summary>
	        /// The start index is read here only when the loader does not treat it as an element.
	        /// In that case the attribute string is turned into an expression through SetStartIndex
	        /// inside ExecuteDuringLoadOrImport.
	        /// </summary>
	        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
				base.LoadPropertyAttributes(loader);
				// InnerLoadChildren makes the opposite test. When both calls give the same answer,
				// the start index is loaded either as attribute text or as a child element, never
				// both.
				if (!loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
				{
				    ExecuteDuringLoadOrImport(delegate{
						
						SetStartIndex(loader.GetString(StartIndexPropertyMetadata));
					});
				}							}
	
	        /// <summary>
	        /// IsClientSide is loaded here, with no presence check, rather than in
	        /// LoadPropertyAttributes.
	        /// </summary>
	        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
	            base.LoadCriticalPropertyAttributes(loader);
				_isClientSide = loader.GetBoolean(IsClientSidePropertyMetadata);
			}

	
	        /// <summary>
	        /// Mirrors LoadPropertyAttributes. IsClientSide is saved as an attribute when
	        /// ShouldSave allows it, and StartIndex is saved as an attribute only when it is not
	        /// saved as an element.
	        /// </summary>
	        public override void SavePropertyAttributes(IXmlSerializer saver) {
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, IsClientSidePropertyMetadata)) {
					saver.AddAttribute(IsClientSidePropertyMetadata, _isClientSide);
				}
				if (!saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
				{
				    if (saver.ShouldSave(this, StartIndexPropertyMetadata))
                    {
						saver.AddAttribute(StartIndexPropertyMetadata, _startIndex);
					}
				}
			}
	
	        /// <summary>
	        /// Loads the element form of the start index when element mode is on, then the Table
	        /// and ImplicitParameters children, each gated by ShouldLoad on its metadata.
	        /// </summary>
	        protected override void InnerLoadChildren(IXmlDeserializer loader) {
				base.InnerLoadChildren(loader);
				if (loader.LoadExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata))
				{
					loader.LoadChildren(this, StartIndexPropertyDescriptor.CollectionIndex);
				}
                if (loader.ShouldLoad(TableCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.Table);
				}
                if (loader.ShouldLoad(ImplicitParametersCollectionMetadata)) {
					loader.LoadChildren(this, CollectionIndex.ImplicitParameters);
				}
            }

	
	        /// <summary>
	        /// The start index is written as a child element only when both element mode and
	        /// ShouldSave hold. This is the counterpart of the attribute branch in
	        /// SavePropertyAttributes.
	        /// </summary>
	        public override void SaveChildren(IXmlSerializer saver) {
				base.SaveChildren(saver);
				if (saver.SaveExpressionOrSQLExpressionAsElement(StartIndexPropertyMetadata) && saver.ShouldSave(this, StartIndexPropertyMetadata))
                {
					saver.SaveChild(StartIndexPropertyMetadata, StartIndexPropertyDescriptor.CollectionIndex, StartIndex);
				}
				if (saver.ShouldSave(this, TableCollectionMetadata)) {
					saver.SaveChild(this, TableCollectionMetadata, Table);
				}
				if (saver.ShouldSave(this, ImplicitParametersCollectionMetadata)) {
					// The implicit parameters are passed with their count, so the saver receives
					// both the sequence and its size.
					saver.SaveChildren(this, ImplicitParametersCollectionMetadata, ImplicitParameters, ImplicitParameters.Count);
				}
			}
			#pragma warning restore 1591
			#endregion

			
			#region Event subscription
			#pragma warning disable 1591
		    /// <summary>
		    /// Raises OnPropertyUpdate only for the properties that the wasSet callback reports a
		    /// merge has assigned.
		    /// </summary>
		    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(IsClientSidePropertyMetadata)) {
					OnPropertyUpdate(IsClientSidePropertyMetadata);
				}
				if (wasSet(StartIndexPropertyMetadata)) {
					OnPropertyUpdate(StartIndexPropertyMetadata);
				}
			}
	
	        #pragma warning restore 1591
			#endregion
	        #region Merging methods
	
		    #pragma warning disable 1591
		    /// <summary>
		    /// Copies IsClientSide from the foreign object with SetReason.Merge. If the match says
		    /// to skip it, the metadata is added to skippedProperties instead, for the caller to
		    /// use.
		    /// </summary>
		    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeRegularProperties(skippedProperties);
				var match = (AbstractDataSet)Match.ForeignObject;
				if(Match.SkipProperty(IsClientSidePropertyMetadata)) {
					skippedProperties.Add(IsClientSidePropertyMetadata);
				}
				else {
					SetIsClientSide(match.IsClientSide, SetReason.Merge);
				}
			}
	
	        /// <summary>
	        /// match?.StartIndex guards against a null foreign object when the skip test runs. If
	        /// nothing is skipped, SetExpression copies the foreign expression using
	        /// MatchTree.ForeignToLocal.
	        /// </summary>
	        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
				base.MergeExpressionsAndSQLExpressions(skippedProperties);
				var match = (AbstractDataSet)Match.ForeignObject;
				if(Match.SkipProperty(StartIndexPropertyMetadata, match?.StartIndex)) {
					skippedProperties.Add(StartIndexPropertyMetadata);
				}
				else {
					AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, match.StartIndex, MatchTree.ForeignToLocal);
					// When the foreign side has an expression, the new local expression takes over
					// the foreign expression's Match entry, and that entry's LocalObject is
					// pointed back at it. If the foreign value is null, no relinking happens.
					if(match.StartIndex != null) {
					StartIndex.Match = match.StartIndex.Match;
					StartIndex.Match.LocalObject = StartIndex;
				    }
				}
			}
			#pragma warning restore 1591
			#endregion
	        #region Text Resources
	
			#pragma warning disable 1591
		    /// <summary>
		    /// After the base visit, the start-index expression is visited only when it exists and
		    /// the object kind reports translation resources for the StartIndex property.
		    /// </summary>
		    internal override void ApplyToTextResources(VisitTextResource action) {
				base.ApplyToTextResources(action);
				if (StartIndex != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "StartIndex", this.StartIndex)) {
					StartIndex.ApplyToTextResources(action);
				}
			}
			#pragma warning restore 1591
			#endregion
			
			#region Property list

		    #pragma warning disable 1591
		    /// <summary>
		    /// Order of the specific entries: IsClientSide, StartIndex, then wrappers for Table and
		    /// ImplicitParameters.
		    /// </summary>
		    protected override List<IPropertyDescriptor> SpecificPropertyCollection {
				get {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { IsClientSidePropertyDescriptor, StartIndexPropertyDescriptor,
					            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Table, "Table"),
					            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ImplicitParameters, "ImplicitParameters"),
					};
					}
					return specificProperties;
				}
			}
	        
		    /// <summary>
		    /// The whole build runs under a lock on the type. For example, the six AbstractQuery
		    /// descriptors plus the four specific ones give ten entries before
		    /// CustomizePropertiesOrder runs. Because the cache is static, the first caller builds
		    /// it for every instance.
		    /// </summary>
		    protected override List<IPropertyDescriptor> PropertyCollection {
				get {
				lock (typeof (AbstractDataSet)) { if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor> { Nodes.AbstractQuery.NamePropertyDescriptor, Nodes.AbstractQuery.DescriptionPropertyDescriptor, Nodes.AbstractQuery.TimeoutPropertyDescriptor, Nodes.AbstractQuery.CachePropertyDescriptor, Nodes.AbstractQuery.MaxRecordsPropertyDescriptor, Nodes.AbstractQuery.TestMaxRecordsPropertyDescriptor,					}; }					if (propertyCollection == null) {						propertyCollection = new List<IPropertyDescriptor>();						propertyCollection.AddRange(inheritedProperties);						propertyCollection.AddRange(SpecificPropertyCollection);						CustomizePropertiesOrder(propertyCollection);					}				return propertyCollection; }
				}
			}

            /// <summary>
            /// Records a usage of the AggregateStartIndex feature, against
            /// StartIndexPropertyDescriptor, only when ValueIsSavedInOml is true for _startIndex.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Serialization.BaseXmlSerializer.ValueIsSavedInOml(_startIndex)) { addUsage(ServiceStudio.ModelFeatures.ModelFeatures.AggregateStartIndex, StartIndexPropertyDescriptor);}
            }
		    #pragma warning restore 1591
			#endregion

			#region AbstractDataSet interface	        
	        /// <summary>
	        /// AllowServerEntities and AllowClientEntities are complements, so exactly one of them
	        /// is true for any given IsClientSide value.
	        /// </summary>
	        public bool AllowServerEntities => !IsClientSide;

	        public bool AllowClientEntities => IsClientSide;
	        #endregion

			/// <summary>
			/// Appends the aggregate side to the base text, for example "Orders (Client Aggregate)"
			/// when IsClientSide is true.
			/// </summary>
			public override string ToString() {
					return base.ToString() + (IsClientSide ? " (Client Aggregate)" : " (Server Aggregate)");
			}
			#pragma warning restore 618
			#pragma warning restore 108
		}
	}
}
#endregion // Auto-generated classes for AbstractDataSet

namespace ServiceStudio.Model {
#pragma warning disable 618

    using BridaNia.Model.Implementation;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using System.Linq;


    public static partial class Nodes
        {
			
			abstract partial class AbstractDataSet : IParent<DataSetImplicitParameter>, IParent<DataTable> {
	            /// <summary>
	            /// A null value means there is no start index. ChildCollectionIsEmpty,
	            /// TryGetChildCollection and ApplyToTextResources all rely on that.
	            /// </summary>
	            private AbstractExpression _startIndex;
			    #region Parenting
			    #pragma warning disable 1591
			    
	            /// <summary>
	            /// Table accepts only the DataTable kind instance and ImplicitParameters only the
	            /// DataSetImplicitParameter kind instance. In every case
	            /// childKind.IsAllowedIn(this) must also pass.
	            /// </summary>
	            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
	            {					
					switch(collectionIndex) {
                        case CollectionIndex.Table:
                            return (childKind == AbstractDataTableKind<DataTable.Kind>.Instance && childKind.IsAllowedIn(this));
                        case CollectionIndex.ImplicitParameters:
                            return (childKind == ServiceStudio.Model.AbstractObjectKind<DataSetImplicitParameter.Kind>.Instance && childKind.IsAllowedIn(this));
	
					    default:
						    // The start-index check sits in default because the descriptor's
						    // CollectionIndex is read from a field, and a field value cannot be a
						    // case label. The slot accepts any AbstractExpressionKind.
						    if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
							    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
						    }
						    return base.AcceptsKindInCollection(collectionIndex, childKind);
					}
	            }
	
				/// <summary>
				/// The single-valued children, Table and StartIndex, are wrapped by
				/// Collections.ToSSSequence. skipUnloadedObjects is only passed on to the base.
				/// </summary>
				protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {					
					switch(collectionIndex) {
                        case CollectionIndex.Table:
                            return Collections.ToSSSequence(_table);
                        case CollectionIndex.ImplicitParameters:
                            return _implicitParameters;
	
					    default:
						    if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
							    return Collections.ToSSSequence(StartIndex);
						    }
						    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
					}
	            }
				
				/// <summary>
				/// Prepares the implicit-parameter sequence before loaded items are added. An empty
				/// sequence is replaced by a new one with the requested capacity. Otherwise the
				/// existing items are kept at the front; for example, 2 existing items and capacity
				/// 5 give a new sequence sized 7 that starts with those 2.
				/// </summary>
				internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
				    switch (collectionIndex) {

				        case CollectionIndex.ImplicitParameters:
                            // Debug check: before loading, the sequence must be read-only. When
                            // CollectionsContainingSystemObjectAreNotReadOnly is set, it also
                            // passes if MayContainSystemObjects is true for this collection.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _implicitParameters.IsReadOnly : _implicitParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                            if (Collections.IsEmpty(_implicitParameters))
                            {
                                _implicitParameters = Collections.CreateSSSequence<DataSetImplicitParameter>(this, ImplicitParametersCollectionMetadata, capacity);
                            }
                            else 
                            {
                                // Any items already present are expected to come from the system
                                // structure. This is checked only in debug.
                                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_implicitParameters.All(x => x.FromSystemStructure));
                                var cachedItems = _implicitParameters;
                                _implicitParameters = Collections.CreateSSSequence<DataSetImplicitParameter>(this, ImplicitParametersCollectionMetadata, capacity + cachedItems.Count);
                                _implicitParameters.AddAll(cachedItems);
                            }
                            break;

				        default:
						    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
						    break;
					}
				}
	
				/// <summary>
				/// The single-valued children count as empty when null. ImplicitParameters is empty
				/// when Collections.IsEmpty reports so.
				/// </summary>
				public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
					switch(collectionIndex) {

                        case CollectionIndex.Table:
                            return Table == null;
                        case CollectionIndex.ImplicitParameters:
                            return Collections.IsEmpty(ImplicitParameters);
	
					    default:
						    if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
							    return StartIndex == null;
						    }
						    return base.ChildCollectionIsEmpty(collectionIndex);
					}
				}
				
				#region Child type: DataTable

                #region IParent<DataTable> implementation
                /// <summary>
                /// Asserts that no table is set yet, then assigns it inside the scope-cache
                /// wrapper. The child-added and collection-update notifications fire afterwards, in
                /// that order.
                /// </summary>
                void IParent<DataTable>.AddChild(DataTable child, bool isLazyLoading) {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Table);
                        Table = child;
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(TableCollectionMetadata, UpdateReason.ChildCreated);
                }
				
                /// <summary>
                /// indexInParent stays -1 because the table is not stored at a position. The
                /// collection update is raised before OnAfterChildRemoved, the reverse of the order
                /// used in AddChild.
                /// </summary>
                void IParent<DataTable>.RemoveChild(DataTable child) {
                    var indexInParent = -1;
                    OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>  {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Table);
                        Table = null;
                    });
                    OnCollectionUpdate(TableCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }
                
				// Called when the child object is changed
                void IParent<DataTable>.OnChildUpdate(DataTable child, Metadata originalChangeMetadata,
                                                                AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    // Passes on the metadata and owner of the original change so the collection
                    // update carries where the change came from.
                    OnCollectionUpdate(TableCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                /// <summary>
                /// Returns TableCollectionMetadata whatever child is passed.
                /// </summary>
                CollectionMetadata IParent<DataTable>.GetChildCollectionMetadata(DataTable child) {
                    return TableCollectionMetadata;
                }
                /// <summary>
                /// Returns a one-element or empty sequence built from the current Table, not the
                /// child argument.
                /// </summary>
                ISSCollection<DataTable> IParent<DataTable>.GetChildCollection(DataTable child) {
                    return Collections.ToSSSequence(Table);
                }

                #endregion
				#endregion

				#region Child type: DataSetImplicitParameter

                #region IParent<DataSetImplicitParameter> implementation
                void IParent<DataSetImplicitParameter>.AddChild(DataSetImplicitParameter child, bool isLazyLoading) {
                    OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                        // Initialize swaps the empty placeholder for a real sequence bound to this
                        // parent before Add runs. AndCheckResult checks the result of Add.
                        ImplicitParameters = Collections.Initialize(ImplicitParameters, this, ImplicitParametersCollectionMetadata);
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ImplicitParameters.Add(child));
                    });
                    OnAfterChildAdded(child);
                    OnCollectionUpdate(ImplicitParametersCollectionMetadata, UpdateReason.ChildCreated);
                }
				
                void IParent<DataSetImplicitParameter>.RemoveChild(DataSetImplicitParameter child) {
                    // The position is found before removal and later passed to
                    // OnAfterChildRemoved. For example, removing the second of three parameters
                    // reports index 1.
                    var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ImplicitParameters.IndexOf(child));
                    OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>  {
                        ImplicitParameters.RemoveAt(indexInParent);
                    });
                    OnCollectionUpdate(ImplicitParametersCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }
                
				// Called when the child object is changed
                void IParent<DataSetImplicitParameter>.OnChildUpdate(DataSetImplicitParameter child, Metadata originalChangeMetadata,
                                                                AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
                {
                    OnCollectionUpdate(ImplicitParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                    OnAfterChildUpdated(child);
                }

                CollectionMetadata IParent<DataSetImplicitParameter>.GetChildCollectionMetadata(DataSetImplicitParameter child) {
                    return ImplicitParametersCollectionMetadata;
                }
                ISSCollection<DataSetImplicitParameter> IParent<DataSetImplicitParameter>.GetChildCollection(DataSetImplicitParameter child) {
                    return ImplicitParameters;
                }

                #endregion
				#endregion


				/// <summary>
				/// Maps the DataTable and DataSetImplicitParameter kind instances to their
				/// collections. Every other kind is handled by the base.
				/// </summary>
				public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
				    if (kind == AbstractDataTableKind<DataTable.Kind>.Instance) {
                        return TableCollectionMetadata;
                    }
                    if (kind == ServiceStudio.Model.AbstractObjectKind<DataSetImplicitParameter.Kind>.Instance) {
                        return ImplicitParametersCollectionMetadata;
                    }
                    return base.GetChildCollectionMetadataForKind(kind);
				}

				#region Children expressions

                #region StartIndex

				public AbstractExpression StartIndex => _startIndex;

	            /// <summary>
	            /// Builds or replaces the start-index expression from text through
	            /// AbstractExpression.SetExpression, using StartIndexPropertyDescriptor.
	            /// </summary>
	            public void SetStartIndex(string value) => 
                    AbstractExpression.SetExpression(this, StartIndexPropertyDescriptor, value);
                    
                /// <summary>
                /// Yields StartIndex first, then the inherited MaxRecords collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Expressions {
		            get {
			        yield return StartIndexCollectionMetadata;
			        yield return MaxRecordsCollectionMetadata;
		            }
	            }

                public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
                {
                    // Start-index requests are matched by the descriptor's collection index. All
                    // other indexes go to the base.
                    if (expressionIndex == StartIndexPropertyDescriptor.CollectionIndex) { return StartIndex; }
                    return base.GetExpression(expressionIndex);
                }
    
                /// <summary>
                /// Matches the start-index child by descriptor reference and asserts the slot is
                /// empty before storing it with SetReason.PropertyChanged. Only this branch calls
                /// OnAfterChildAdded here.
                /// </summary>
                protected override void AddExpression(AbstractExpression child) {
                    if (child.AssociatedProperty.AsPropertyDescriptor == StartIndexPropertyDescriptor) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(StartIndex);
                        SetStartIndex(child, SetReason.PropertyChanged);
                        OnAfterChildAdded(child);
                    }
                    else { base.AddExpression(child); }
                }

                /// <summary>
                /// Asserts a start index exists, then clears it by setting null with
                /// SetReason.PropertyChanged. Other expressions go to the base.
                /// </summary>
                protected override void RemoveExpression(AbstractExpression child) {
                    if (child.AssociatedProperty.AsPropertyDescriptor == StartIndexPropertyDescriptor) {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(StartIndex);
                        SetStartIndex((AbstractExpression) null, SetReason.PropertyChanged);
                    }
                    else { base.RemoveExpression(child); }
                }
                
                /// <summary>
                /// Start-index children map to StartIndexCollectionMetadata. All others are
                /// resolved by the base.
                /// </summary>
                protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                    if (child.AssociatedProperty.AsPropertyDescriptor == StartIndexPropertyDescriptor) {
                        return StartIndexCollectionMetadata;
                    }
                    return base.GetExpressionCollectionId(child);
                }
                
                /// <summary>
                /// The start-index expression must have Integer type, resolved against the owning
                /// OwnerESpace.
                /// </summary>
                public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
                    if (exprProperty.AsPropertyDescriptor == StartIndexPropertyDescriptor) {
                        return new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Integer);
                    }
                    return base.GetRequiredExpressionTypes(exprProperty);
                }
                #endregion


                #endregion
				
	            #pragma warning restore 1591
				#endregion
	        }

	    #pragma warning restore 618
    }
}
