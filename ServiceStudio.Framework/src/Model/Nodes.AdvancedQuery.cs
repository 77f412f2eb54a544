/*
 * Models an advanced SQL query node that holds one SQL expression and three child collections:
 * ordered query parameters, ordered output entities or structures, and unordered arguments. Static
 * metadata objects describe each member and tie it to a collection index: 281 for SQL, 99 for
 * parameters, 102 for output structure and 80 for arguments. The binary undo path, the XML
 * attribute and child load/save path, and the child add/remove methods all dispatch on these same
 * metadata objects and indexes. Each collection starts as a shared empty placeholder and is
 * replaced by a real one during load or on the first add. Through the parameter interfaces the
 * query is both the provider of its parameters and the consumer that holds the matching arguments.
 */
#region Auto generated code
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using C5;
using BridaNia.RuntimeCommon;
#nullable enable
namespace ServiceStudio.Model {
public static partial class Nodes {
	/// <summary>
	/// This partial class may be extended by custom code of the platform.
	/// Method-related platform partial implementation will be combined with this class during compilation.
	/// </summary>
	public sealed partial class AdvancedQuery : AbstractQuery , BridaNia.Model.IFlowNode , BridaNia.Model.IFlowNodeSignature , BridaNia.Model.IObjectSignature , BridaNia.Model.IObject , BridaNia.Model.Logic.Nodes.IActionNode , BridaNia.Model.Logic.Nodes.ISQLNode , ServiceStudio.Model.Interfaces.IInputParametersProvider , ServiceStudio.Model.Interfaces.IReferedByName , ServiceStudio.Model.Interfaces.IObject , ServiceStudio.Undo.ITrackableObject , ServiceStudio.Serialization.ISSSerializable , ServiceStudio.WeakReferences.IObjectWithIdentifier , ServiceStudio.Serialization.IXmlSerializable , ServiceStudio.Commands.ICommandTarget , ServiceStudio.Import.IImportTarget , ServiceStudio.CopyPaste.IPasteTarget , ServiceStudio.DragDrop.IDropTarget , ServiceStudio.DragDrop.IDraggableObject , ServiceStudio.PluginAPI.DragDrop.IDraggableType , ServiceStudio.PluginAPI.Commands.ICustomCommandTarget , ServiceStudio.Model.Interfaces.IBreakpointable, global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>, global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>, global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>, global::ServiceStudio.Model.Interfaces.IInputParametersConsumer {

    /// <summary>
    /// Metadata for the SQL property, stored under the name "SQLStatement" with "SELECT " as its
    /// default. It is the key that Serialize, the attribute and child load/save methods and
    /// SQLPropertyDescriptor use to decide whether and how the SQL is written or read.
    /// </summary>
    [global::BridaNia.Internal.Db.ObjectIDAttribute((ushort) 299)]
    public static readonly global::ServiceStudio.Model.PropertyMetadata SQLPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("SQL", "SQLStatement", false, "SELECT ", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

    /// <summary>
    /// Parameters live at collection index 99, are stored under "InputParameters", are shown as
    /// "Parameters" and hold AdvancedQueryParameter kinds. The index must match the case labels in
    /// InitializeCollectionDuringLoad and ChildCollectionIsEmpty and the index passed in
    /// InnerLoadChildren.
    /// </summary>
    [global::BridaNia.Internal.Db.ObjectIDAttribute((ushort) 281)]
    public static readonly global::ServiceStudio.Model.CollectionMetadata QueryParametersCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex) 99, "InputParameters", false, false, true, false, false, false, false, "Parameters", "All", false, typeof(global::ServiceStudio.Model.Variables.AdvancedQueryParameter.Kind), false, false, false, true, false, false, false, false, false, false);

    /// <summary>
    /// Output records live at collection index 102, are stored under "OutputStructure", are shown
    /// as "Output Entities / Structures" and hold AdvancedQueryRecord kinds. The same index appears
    /// in the load, initialization and emptiness switches below.
    /// </summary>
    [global::BridaNia.Internal.Db.ObjectIDAttribute((ushort) 282)]
    public static readonly global::ServiceStudio.Model.CollectionMetadata OutputStructureCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex) 102, "OutputStructure", false, false, true, false, false, false, false, "Output Entities / Structures", "All", false, typeof(global::ServiceStudio.Model.AdvancedQueryRecord.Kind), false, false, false, true, false, false, false, false, false, false);

	/// <summary>
	/// Arguments live at collection index 80 and hold Argument kinds. Unlike the two collections
	/// above, they pass null for the display label, and they are backed by an unordered collection
	/// rather than a sequence.
	/// </summary>
	[global::BridaNia.Internal.Db.ObjectIDAttribute((ushort) 266)]
        public static readonly global::ServiceStudio.Model.CollectionMetadata ArgumentsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex) 80, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(global::ServiceStudio.Model.Argument.Kind), false, false, false, false, false, false, false, false, false, false);

    #region Properties

	   /// <summary>
	   /// Returns the backing field as it is. After an undo read the field can be null, so callers
	   /// that walk the expression must allow for that, as ChildCollectionIsEmpty does.
	   /// </summary>
	   public global::ServiceStudio.SQLExpressions.AbstractSQLExpression SQL {
        get { return _sql; }
       } 

	   /// <summary>
	   /// Returns a fixed string rather than a stored value. InitializeDefaultValues and the
	   /// default-value lambda in SQLPropertyDescriptor both read it.
	   /// </summary>
	   public string SQLDefaultValue {
        get { return "SELECT "; }
       }
       /// <summary>
       /// These static delegates read and assign _sql with no other step. They do not go through
       /// SetSQL.
       /// </summary>
       private static global::System.Func<Nodes.AdvancedQuery, ServiceStudio.SQLExpressions.AbstractSQLExpression> _sqlGetter = @obj => { return @obj._sql; };
       private static global::System.Action<Nodes.AdvancedQuery, ServiceStudio.SQLExpressions.AbstractSQLExpression> _sqlSetter = (@obj, @val) => { @obj._sql = @val; };

       /// <summary>
       /// Describes element-form SQL as a child collection at index 281 holding
       /// AbstractSQLExpression kinds. The descriptor below passes the same index, so loading and
       /// saving the SQL as an element uses this slot.
       /// </summary>
       public static readonly global::ServiceStudio.Model.CollectionMetadata SQLCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata((global::BridaNia.Model.Implementation.CollectionIndex) 281, "SQLStatement", false, false, false, true, false, false, false, null, null, false, typeof(global::ServiceStudio.SQLExpressions.AbstractSQLExpressionKind), false, false, false, false, false, false, false, false, false, false);

       /// <summary>
       /// Binds the SQL property for editing. The display label is "Statement", the default comes
       /// from SQLDefaultValue on the cast object, the metadata lambda always returns
       /// SQLPropertyMetadata, and the value getter reads SQL. The descriptor carries index 281,
       /// which InnerLoadChildren, SaveChildren and ChildCollectionIsEmpty read back through
       /// CollectionIndex.
       /// </summary>
       public static readonly global::ServiceStudio.Model.PropertyDescriptors.SQLExpressionPropertyDescriptor SQLPropertyDescriptor = new global::ServiceStudio.Model.PropertyDescriptors.SQLExpressionPropertyDescriptor(
           new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo((global::BridaNia.MetaModel.Enumerations.PropertyType) 43, "SQL", "Statement", (string?) null, (string?) null, false, false, false, true, true, true, false,
               (global::ServiceStudio.Model.Interfaces.IObject @obj) => { return ((Nodes.AdvancedQuery) @obj).SQLDefaultValue; },
               (global::BridaNia.MetaModel.ModelFeatures.ModelFeature?) null),
           (Nodes.AdvancedQuery @o) => { return SQLPropertyMetadata; },
           (Nodes.AdvancedQuery @obj) => { return @obj.SQL; },
           null, null, (global::BridaNia.Model.Implementation.CollectionIndex) 281, SQLPropertyMetadata);


        /// <summary>
        /// Static accessors for the parameters field. The output-structure and arguments pairs
        /// below follow the same pattern, each reading or assigning only its own field.
        /// </summary>
        private static global::System.Func<Nodes.AdvancedQuery, ISSSequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>> _queryParametersGetter = @obj => { return @obj._queryParameters; };
        private static global::System.Action<Nodes.AdvancedQuery, ISSSequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>> _queryParametersSetter = (@obj, @val) => { @obj._queryParameters = @val; };

        private static global::System.Func<Nodes.AdvancedQuery, ISSSequence<AdvancedQueryRecord> > _outputStructureGetter = @obj => { return @obj._outputStructure; };
        private static global::System.Action<Nodes.AdvancedQuery, ISSSequence<AdvancedQueryRecord> > _outputStructureSetter = (@obj, @val) => { @obj._outputStructure = @val; };

        private static global::System.Func<Nodes.AdvancedQuery, ISSCollection<global::ServiceStudio.Model.Argument>> _argumentsGetter = @obj => { return @obj._arguments; };
        private static global::System.Action<Nodes.AdvancedQuery, ISSCollection<global::ServiceStudio.Model.Argument>> _argumentsSetter = (@obj, @val) => { @obj._arguments = @val; };

        /// <summary>
        /// Only the constructors that take a name call this, and they do so under the write lock.
        /// The key-only and undo constructors skip it, so their SQL is whatever is assigned later
        /// or read from the undo stream.
        /// </summary>
        private void InitializeDefaultValues() {

		   // A new query starts with the text "SELECT ", the same value as SQLDefaultValue and the
		   // default in SQLPropertyMetadata. Keep the three in step.
		   SetSQL(SQLDefaultValue);
        

        }

        #endregion Properties

        #region Constructors


	    /* Can only be used when creating a new instance, not when the instance has already been created */
        public AdvancedQuery(global::ServiceStudio.Model.AbstractEntity parent, string name)
            : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractNode>) parent, name) { }

        /// <summary>
        /// Each overload with a typed parent casts that parent to IParent&lt;AbstractNode&gt; and
        /// delegates to the general constructor, so all of them share the same placeholder, default
        /// and OnAfterInit path.
        /// </summary>
        public AdvancedQuery(global::ServiceStudio.Model.AbstractFlow parent, string name)
            : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractNode>) parent, name) { }

        public AdvancedQuery(global::ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent, string name)
            : this((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractNode>) parent, name) { }

        /// <summary>
        /// Base construction runs first with the parent and name. The fields of this class are set
        /// up afterwards, so nothing in the base constructor can see them.
        /// </summary>
        public AdvancedQuery(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractNode> parent, string name)
            : base(parent, name)
        {
            _queryParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>();
            _outputStructure= Collections.EmptySequence<AdvancedQueryRecord>();
            _arguments = Collections.EmptyCollection<global::ServiceStudio.Model.Argument>();
            	// Every constructor starts the count-validity flag as true and the three
            	// collections as shared empty placeholders. Real collections are created lazily,
            	// on first add or during load.
            	isValidQueryForCount = true;
    		
            // Default values and the after-init hook run under the write lock. The finally block
            // releases the lock even if initialization throws.
            EnterWriteLock();
            try {
                InitializeDefaultValues();
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }


        /// <summary>
        /// Key-only constructor. Unlike the parent/name constructors, it does not apply defaults or
        /// call OnAfterInit, and it takes no write lock.
        /// </summary>
        private AdvancedQuery(global::BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            _queryParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>();
            _outputStructure= Collections.EmptySequence<AdvancedQueryRecord>();
            _arguments = Collections.EmptyCollection<global::ServiceStudio.Model.Argument>();
            	isValidQueryForCount = true;
    		
        }

        /// <summary>
        /// Matches the general constructor, except that it passes an explicit object key to the
        /// base instead of letting one be assigned. The placeholders, the count flag, the defaults
        /// and OnAfterInit follow in the same order, under the same lock.
        /// </summary>
        [global::ServiceStudio.Model.ModelAPIConstructorAttribute]
        internal AdvancedQuery(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.AbstractNode> parent, global::BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name)
        {
            _queryParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>();
            _outputStructure= Collections.EmptySequence<AdvancedQueryRecord>();
            _arguments = Collections.EmptyCollection<global::ServiceStudio.Model.Argument>();
            isValidQueryForCount = true;
            EnterWriteLock();
            try {
                InitializeDefaultValues();
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }


        /// <summary>
        /// Rebuilds the query from undo data. Placeholders are assigned first and then overwritten
        /// by the reads. No defaults are applied, OnAfterInit is not called and no write lock is
        /// taken. _sql gets no null fallback, unlike the three collections.
        /// </summary>
        public AdvancedQuery(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            _queryParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>();
            _outputStructure = Collections.EmptySequence<AdvancedQueryRecord>();
            _arguments = Collections.EmptyCollection<global::ServiceStudio.Model.Argument>();
        	isValidQueryForCount = true;

			// Fields are read back in the order Serialize writes them: SQL, parameters, output
			// structure, arguments. Changing the order on either side desynchronizes undo data.
			reader.Read(out _sql);


            // The reader can hand back null for a collection. Each collection falls back to the
            // shared empty placeholder so later code never has to test for null.
            reader.Read(out _queryParameters);
            if(_queryParameters == null) {
                _queryParameters = Collections.EmptySequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>();
            }

            reader.Read(out _outputStructure);
            if(_outputStructure == null) {
                _outputStructure = Collections.EmptySequence<AdvancedQueryRecord>();
            }

            reader.Read(out _arguments);
            if(_arguments == null) {
                _arguments = Collections.EmptyCollection<global::ServiceStudio.Model.Argument>();
            }
        }

        /// <summary>
        /// Each member is written only when the writer asks for its metadata. The order of the
        /// writes must match the undo-deserializing constructor.
        /// </summary>
        public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer) {
            // The base class writes its own members first. The undo constructor reads in the same
            // order through base(reader), so the streams of this class and its base stay aligned.
            base.Serialize(writer);

            if (writer.ShouldSerialize(SQLPropertyMetadata)) {writer.Write(_sql);}

            // Collections are written through their public properties rather than through the
            // backing fields.
            if (writer.ShouldSerialize(QueryParametersCollectionMetadata)) {writer.Write(QueryParameters);}

            if (writer.ShouldSerialize(OutputStructureCollectionMetadata)) {writer.Write(OutputStructure);}

            if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) {writer.Write(Arguments);}
        }
        #endregion Constructors

        #region Property Load/Save
        /// <summary>
        /// Base attributes load first, and then SQL is handled only in the attribute form.
        /// InnerLoadChildren picks up the element form.
        /// </summary>
        public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

           	// The SQL is stored either as an attribute or as a child element. When it is an
           	// attribute, it is read as a string and applied through SetSQL once loading or import
           	// allows it.
           	if(!loader.LoadExpressionOrSQLExpressionAsElement(SQLPropertyMetadata)) {
               // The lambda captures loader, so the string is read from it when the deferred
               // action runs, not when it is registered.
               ExecuteDuringLoadOrImport(() => { SetSQL(loader.GetString(SQLPropertyMetadata)); });
            }
        }

	    /// <summary>
	    /// Base attributes are saved first. Only the SQL attribute belongs to this class, because
	    /// all three collections are saved as child elements.
	    /// </summary>
	    public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
			    
			// This mirrors the loader. SQL is saved as an attribute only when it is not saved as
			// an element. SaveChildren handles the element case.
			if(!saver.SaveExpressionOrSQLExpressionAsElement(SQLPropertyMetadata)) {
				// Even in the attribute form, the SQL is written only when the saver agrees it
				// should be saved for this object. The SQL expression object itself is passed as
				// the value.
				if (saver.ShouldSave(this, SQLPropertyMetadata)) { 
				    saver.AddAttribute(SQLPropertyMetadata,
        				SQL); 
				}
			}
        }

        /// <summary>
        /// Base children load first. The order here is SQL, parameters, output structure,
        /// arguments, the same order SaveChildren writes them.
        /// </summary>
        protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader) {
    	    base.InnerLoadChildren(loader);

           	// Element-form SQL is loaded as children under the SQL descriptor's collection index,
           	// which is 281, the same index used in SQLCollectionMetadata.
           	if(loader.LoadExpressionOrSQLExpressionAsElement(SQLPropertyMetadata)) {
               // The index comes from the descriptor rather than a literal. This keeps it in step
               // with SaveChildren, which passes the same descriptor index.
               loader.LoadChildren(this, SQLPropertyDescriptor.CollectionIndex);
		    }	        
           	if(loader.ShouldLoad(QueryParametersCollectionMetadata)) {
				// Collection indexes 99, 102 and 80 must match the indexes in the QueryParameters,
				// OutputStructure and Arguments metadata declared above.
				loader.LoadChildren(this, (global::BridaNia.Model.Implementation.CollectionIndex) 99);
			}

           	if(loader.ShouldLoad(OutputStructureCollectionMetadata)) {
				loader.LoadChildren(this, (global::BridaNia.Model.Implementation.CollectionIndex) 102);
			}

           	if(loader.ShouldLoad(ArgumentsCollectionMetadata)) {
				loader.LoadChildren(this, (global::BridaNia.Model.Implementation.CollectionIndex) 80);
			}
        }

        /// <summary>
        /// Mirrors InnerLoadChildren: element-form SQL first, then the three collections, each
        /// guarded by its own ShouldSave check.
        /// </summary>
        public override void SaveChildren(global::ServiceStudio.Serialization.IXmlSerializer saver) {
        	base.SaveChildren(saver);

           	if(saver.SaveExpressionOrSQLExpressionAsElement(SQLPropertyMetadata)) {
	  	  		if (saver.ShouldSave(this, SQLPropertyMetadata)) { 
	  	  	  	   saver.SaveChild(SQLPropertyMetadata, SQLPropertyDescriptor.CollectionIndex, SQL);
	  	  		}
		    	}

        	if(saver.ShouldSave(this, QueryParametersCollectionMetadata)) {
				// Parameters and output records are saved in their sequence order. Their position
				// is part of the model, so it is kept as it is.
				saver.SaveChildren(this, QueryParametersCollectionMetadata, QueryParameters, QueryParameters.Count);
			}

        	if(saver.ShouldSave(this, OutputStructureCollectionMetadata)) {
				saver.SaveChildren(this, OutputStructureCollectionMetadata, OutputStructure, OutputStructure.Count);
			}

        	if(saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
			   // Arguments are written sorted by Key, so saved output does not depend on the
			   // internal order of the unordered collection.
			   saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
			}
        }
        #endregion Property Load/Save

        #region Parent

        /// <summary>
        /// Replaces the placeholder collection with a real one sized for the incoming children.
        /// Example: capacity 3 with 2 existing children gives an initial capacity of 5.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
            // Only indexes 99, 102 and 80 are handled here. Any other index, including the SQL
            // index 281, is passed to the base implementation.
            switch(collectionIndex) {
                case (global::BridaNia.Model.Implementation.CollectionIndex) 99: {
                    // The debug checks expect a read-only placeholder here. When the feature flag
                    // is on, a collection whose index may contain system objects is also accepted.
                    if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.IsReadOnly);
					} else {
                		global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                
                    // In the usual case the field still holds the empty placeholder. It is
                    // replaced by a real sequence owned by this query and sized exactly to the
                    // incoming count, so no system items need carrying over.
                    if(_queryParameters.IsEmpty()) {
                        _queryParameters = Collections.CreateSSSequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>(this, QueryParametersCollectionMetadata, new global::System.Nullable<int>(capacity));
                    } else {
                        // A non-empty collection at this point should hold only system-structure
                        // items. They are carried over into the new collection ahead of the loaded
                        // children.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_queryParameters.All(x => x.FromSystemStructure));
                    
                        var children = _queryParameters;
                        _queryParameters = Collections.CreateSSSequence<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>(this, QueryParametersCollectionMetadata, new global::System.Nullable<int>(capacity + children.Count));
                        // The carried-over system items take the first positions in the new
                        // sequence, and any parameters added afterwards follow them. With 2 system
                        // items and capacity 4, the new sequence starts with 2 items and room for
                        // 6.
                        _queryParameters.AddAll(children);
                    }
                    break;
                }

                // Same steps as the parameters case, applied to the output-structure sequence and
                // its metadata.
                case (global::BridaNia.Model.Implementation.CollectionIndex) 102: {
                    if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputStructure.IsReadOnly);
					} else {
                		global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputStructure.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                
                    if(_outputStructure.IsEmpty()) {
                        _outputStructure = Collections.CreateSSSequence<AdvancedQueryRecord>(this, OutputStructureCollectionMetadata, new global::System.Nullable<int>(capacity));
                    } else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputStructure.All(x => x.FromSystemStructure));
                    
                        var children = _outputStructure;
                        _outputStructure = Collections.CreateSSSequence<AdvancedQueryRecord>(this, OutputStructureCollectionMetadata, new global::System.Nullable<int>(capacity + children.Count));
                        _outputStructure.AddAll(children);
                    }
                    break;
                }

                // Same steps again, except that arguments use CreateSSCollection. The result is
                // unordered, which is why RemoveChild for arguments cannot report a position.
                case (global::BridaNia.Model.Implementation.CollectionIndex) 80: {
                    if(!global::ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
						global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
					} else {
                		global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                
                    if(_arguments.IsEmpty()) {
                        _arguments = Collections.CreateSSCollection<global::ServiceStudio.Model.Argument>(this, ArgumentsCollectionMetadata, new global::System.Nullable<int>(capacity));
                    } else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                    
                        var children = _arguments;
                        _arguments = Collections.CreateSSCollection<global::ServiceStudio.Model.Argument>(this, ArgumentsCollectionMetadata, new global::System.Nullable<int>(capacity + children.Count));
                        _arguments.AddAll(children);
                    }
                    break;
                }
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }

        /// <summary>
        /// Indexes 99, 102 and 80 report on the public collection properties. A placeholder and a
        /// real but empty collection both count as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(global::BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            switch(collectionIndex) {
                case (global::BridaNia.Model.Implementation.CollectionIndex) 99: return QueryParameters.IsEmpty();

                case (global::BridaNia.Model.Implementation.CollectionIndex) 102: return OutputStructure.IsEmpty();

                case (global::BridaNia.Model.Implementation.CollectionIndex) 80: return Arguments.IsEmpty();

                // The SQL descriptor index is not a constant case label, so it is checked in the
                // default branch. An absent SQL expression counts as an empty collection.
                default: if(collectionIndex == SQLPropertyDescriptor.CollectionIndex) { return SQL == null; } 
        		 else return base.ChildCollectionIsEmpty(collectionIndex); 
            }
        }

        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>.AddChild(global::ServiceStudio.Model.Variables.AdvancedQueryParameter child, bool isLazyLoading) {
            // The collection is initialized inside the cache-affecting change, because it may
            // still be the shared empty placeholder. Add must succeed, or AndCheckResult reports
            // it.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                QueryParameters = QueryParameters.Initialize(this, QueryParametersCollectionMetadata);
                QueryParameters.Add(child).AndCheckResult();
            });
            // The after-add hook and the ChildCreated notification run outside the cache-affecting
            // change. By the time they run, the child is already in the collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>.RemoveChild(global::ServiceStudio.Model.Variables.AdvancedQueryParameter child) {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position.
            var indexInParent = QueryParameters.IndexOf(child).AndCheckResult();
            
            // Removal always passes false for lazy loading, while AddChild forwards the caller's
            // flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                QueryParameters.RemoveAt(indexInParent);
            });

            // For removal, the update notification goes before OnAfterChildRemoved. Adding uses
            // the reverse order.
            OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // indexInParent still holds the position from before the removal. For example,
            // removing the second of three parameters passes 1, even though that slot now holds
            // the former third parameter.
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a parameter is reported as a ChildUpdated change on this query's
        /// parameter collection. The original metadata, its owner and the tracking flag are passed
        /// through unchanged before the per-child hook runs.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>.OnChildUpdate(global::ServiceStudio.Model.Variables.AdvancedQueryParameter child, ServiceStudio.Model.Metadata originalChangeMetadata, global::ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(QueryParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// The child argument is not inspected. Every AdvancedQueryParameter maps to the parameters
        /// collection, and the next method returns that collection the same way.
        /// </summary>
        global::ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>.GetChildCollectionMetadata(global::ServiceStudio.Model.Variables.AdvancedQueryParameter child) { return QueryParametersCollectionMetadata; }
        ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.Variables.AdvancedQueryParameter> global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Variables.AdvancedQueryParameter>.GetChildCollection(global::ServiceStudio.Model.Variables.AdvancedQueryParameter child) { return QueryParameters; }


        /// <summary>
        /// Same add flow as for parameters. The output-structure sequence may be initialized from
        /// the placeholder, and the add must succeed before the hook and the ChildCreated
        /// notification run.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>.AddChild(AdvancedQueryRecord child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                OutputStructure = OutputStructure.Initialize(this, OutputStructureCollectionMetadata);
                OutputStructure.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(OutputStructureCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>.RemoveChild(AdvancedQueryRecord child) {
            // The position is checked and captured before removal so it can be passed to
            // OnAfterChildRemoved. A record missing from the sequence fails the check.
            var indexInParent = OutputStructure.IndexOf(child).AndCheckResult();
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                OutputStructure.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(OutputStructureCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a record change as a ChildUpdated notification on the output-structure
        /// collection, then runs the per-child hook.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>.OnChildUpdate(AdvancedQueryRecord child, ServiceStudio.Model.Metadata originalChangeMetadata, global::ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(OutputStructureCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Like the parameters pair, these ignore the child and return the output-structure
        /// metadata and collection.
        /// </summary>
        global::ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>.GetChildCollectionMetadata(AdvancedQueryRecord child) { return OutputStructureCollectionMetadata; }
        ServiceStudio.Model.ISSCollection<AdvancedQueryRecord> global::ServiceStudio.Model.Interfaces.IParent<AdvancedQueryRecord>.GetChildCollection(AdvancedQueryRecord child) { return OutputStructure; }


        /// <summary>
        /// The same initialize-then-add sequence, but Initialize may yield an unordered argument
        /// collection rather than a sequence.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.AddChild(global::ServiceStudio.Model.Argument child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                Arguments.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.RemoveChild(global::ServiceStudio.Model.Argument child) {
            // Arguments is an unordered collection, so there is no position to report. -1 is
            // passed to OnAfterChildRemoved.
            int indexInParent = -1;
            
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Removal is by value, not by position. AndCheckResult flags the case where the
                // argument was not in the collection.
                Arguments.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards an argument change as a ChildUpdated notification on the arguments collection,
        /// then runs the per-child hook.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.OnChildUpdate(global::ServiceStudio.Model.Argument child, ServiceStudio.Model.Metadata originalChangeMetadata, global::ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// As with the other child types, these return the arguments metadata and collection
        /// without inspecting the child.
        /// </summary>
        global::ServiceStudio.Model.CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.GetChildCollectionMetadata(global::ServiceStudio.Model.Argument child) { return ArgumentsCollectionMetadata; }
        ServiceStudio.Model.ISSCollection<global::ServiceStudio.Model.Argument> global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Argument>.GetChildCollection(global::ServiceStudio.Model.Argument child) { return Arguments; }


        /// <summary>
        /// Maps a child kind to the collection that holds it. Kinds that do not match fall through
        /// to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
		    // Kinds are compared by reference against each kind's singleton Instance. For example,
		    // the kind of an AdvancedQueryParameter returns QueryParametersCollectionMetadata, and
		    // a kind not listed here falls to the base class.
		    if (kind == Variables.AbstractQueryParameterKind<ServiceStudio.Model.Variables.AdvancedQueryParameter.Kind>.Instance) { return QueryParametersCollectionMetadata; }
            if (kind == AbstractQueryRecordKind< ServiceStudio.Model.AdvancedQueryRecord.Kind>.Instance)  { return OutputStructureCollectionMetadata; }
		    if (kind == ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.Argument.Kind>.Instance) { return ArgumentsCollectionMetadata; }
				return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion Parent
        #region Parameters
    
        /// <summary>
        /// No state is captured before argument synchronization, so the after-hook receives null
        /// and does nothing.
        /// </summary>
        object global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.OnBeforeSynchronizeArguments() { return null; }
        /// <summary>
        /// Empty, so the state object from OnBeforeSynchronizeArguments, which is always null, is
        /// ignored.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }
    
        /// <summary>
        /// Exposes the arguments through the generic argument interface. Cast checks each element
        /// as the sequence is enumerated, not when this getter returns.
        /// </summary>
        IEnumerable<global::ServiceStudio.Model.Interfaces.IArgument<global::ServiceStudio.Model.Interfaces.IInputParameter>> global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.Arguments { get { return Arguments.Cast<global::ServiceStudio.Model.Interfaces.IArgument<global::ServiceStudio.Model.Interfaces.IInputParameter>>(); } }
        /// <summary>
        /// The query is its own parameters provider. Arguments are therefore synchronized against
        /// the QueryParameters of this same object.
        /// </summary>
        global::ServiceStudio.Model.Interfaces.IArgumentParametersProvider<global::ServiceStudio.Model.Interfaces.IInputParameter> global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProvider {
            get { return this; }
        }
        /// <summary>
        /// Parameters come from this same object, so the SQL descriptor is reported as the property
        /// that defines them.
        /// </summary>
        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.ParametersProviderPropertyDescriptor { get { return SQLPropertyDescriptor; } }

        /// <summary>
        /// Always null. The provider is always this object, so no earlier provider value is ever
        /// reported.
        /// </summary>
        PreviousValue global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.PreviousParametersProviderValue { get { return null; } }
        /// <summary>
        /// The new argument is constructed with this query as its parent argument. It is not added
        /// to Arguments here.
        /// </summary>
        global::ServiceStudio.Model.Interfaces.IArgument<global::ServiceStudio.Model.Interfaces.IInputParameter> global::ServiceStudio.Model.Interfaces.IArgumentParametersConsumer<global::ServiceStudio.Model.Interfaces.IInputParameter>.CreateNewArgument() { return new Argument(this); }

        /// <summary>
        /// The non-generic consumer interface also returns this object as its provider, matching
        /// the generic ParametersProvider above.
        /// </summary>
        global::ServiceStudio.Model.Interfaces.IInputParametersProvider global::ServiceStudio.Model.Interfaces.IInputParametersConsumer.ParametersProvider { get { return this; } }



        /// <summary>
        /// Presents the parameter sequence, in its order, as input parameters. The argument side is
        /// synchronized against this list.
        /// </summary>
        IEnumerable<global::ServiceStudio.Model.Interfaces.IInputParameter> global::ServiceStudio.Model.Interfaces.IArgumentParametersProvider<global::ServiceStudio.Model.Interfaces.IInputParameter>.Parameters { get { return QueryParameters.Cast<global::ServiceStudio.Model.Interfaces.IInputParameter>(); } }

        bool global::ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<
                global::ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter {
            // Parameters can be added only when the query is not read-only and the parameter kind
            // may be imported here. The tag lookup always returns null.
            get {return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>.Instance, tagName => null);}
		}

        /// <summary>
        /// This is the same kind instance that MayAddNewParameter checks and that
        /// GetChildCollectionMetadataForKind maps to the parameters collection.
        /// </summary>
        AbstractObjectKind global::ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<
            global::ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind {
            get {return Variables.AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>.Instance;}
        }
		
		global::ServiceStudio.Model.Interfaces.IInputParameter global::ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<
                global::ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type) {
            // Checked again here, so callers that skip MayAddNewParameter still cannot add to a
            // read-only query.
            if (!((global::ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)this).MayAddNewParameter) {
            	// The message refers to read-only status. The same exception is also thrown when
            	// the kind check in MayAddNewParameter fails.
            	throw new InvalidOperationException("Cannot add parameters because the object is readonly");
			}
            

            // The parameter adds itself to this query through its constructor. A type that is not
            // an AbstractDatabaseType becomes a null Type.
            return new Variables.AdvancedQueryParameter(this, name) {Type = type as AbstractDatabaseType};
        }

        #endregion Parameters
        }
    }
    #nullable disable
}
#endregion Auto generated code
