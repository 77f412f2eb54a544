/*
 * Models the dataset an entity uses for its view data. All public parent-typed constructors funnel
 * into the `IParent<AbstractNode>` overload, which runs `OnAfterInit` under the object's write
 * lock; the key-only and undo-deserializer constructors skip that step. `GetForEntity` reuses or
 * creates the dataset and makes sure it has a table sourced from the entity with all attributes
 * visible. It then resets the name and may add a descending sort on an auto-number identifier. The
 * type-to-collection methods and `ChildCollections` describe where children can live, and the
 * boolean overrides keep the dataset out of diffs, signatures, merge units and name-clash checks.
 */
namespace ServiceStudio.Model
{
public static partial class Nodes
{
	public sealed partial class ViewEntityDataDataSet : Nodes.AbstractDataSet
	{
		/// <summary>
		/// This dataset is always left out of V1 children.
		/// </summary>
		protected override bool ExcludeFromV1Children
		{
			get
			{
				return true;
			}
		}

		static ViewEntityDataDataSet()
		{
		}

		/// <summary>
		/// The three typed overloads only cast the parent and delegate, so each of them ends up in
		/// the locked initialization below.
		/// </summary>
		public ViewEntityDataDataSet(AbstractEntity parent, string name, bool isClientSide)
			: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name, isClientSide)
		{
		}
        
		public ViewEntityDataDataSet(AbstractFlow parent, string name, bool isClientSide)
			: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name, isClientSide)
		{
		}
        
		public ViewEntityDataDataSet(NRNodes.AbstractWebInteractiveContentNode parent, string name, bool isClientSide)
			: this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent, name, isClientSide)
		{
		}

		public sealed override Nodes.AbstractDataSetKind AbstractDataSetKind
		{
			get
			{
				return Nodes.AbstractDataSetKind<Nodes.ViewEntityDataDataSet.Kind>.Instance;
			}
		}

		public ViewEntityDataDataSet(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name, bool isClientSide)
			: base(parent, name, isClientSide)
		{
			// `OnAfterInit` runs while holding the write lock, and the `finally` releases the lock
			// even if initialization throws.
			this.EnterWriteLock();
			try 
			{
				this.OnAfterInit();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// Unlike the parent-based constructors, this one does not run `OnAfterInit`.
		/// </summary>
		private ViewEntityDataDataSet(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
		{
		}


		[ModelAPIConstructorAttribute()]
		internal ViewEntityDataDataSet(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name, bool isClientSide)
			: base(parent, key, name, isClientSide)
		{
			this.EnterWriteLock();
			try 
			{
				this.OnAfterInit();
			}
			finally
			{
				this.ExitWriteLock();
			}
		}

		/// <summary>
		/// The deserializing constructor also leaves out `OnAfterInit`.
		/// </summary>
		public ViewEntityDataDataSet(ServiceStudio.Undo.IUndoDeserializer reader)
			: base(reader)
		{
		}

		/// <summary>
		/// Double dispatch: the visitor's overload for this exact type is chosen.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override void Accept(Visitor visitor)
		{
			visitor.Visit(this);
		}
        
		[System.Diagnostics.DebuggerNonUserCode()]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
		{
			return visitor.OnEnter(this);
		}
        
		[System.Diagnostics.DebuggerNonUserCode()]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}

		/// <summary>
		/// Types are matched by exact equality, not assignability, and each matched type yields its
		/// collections and stops. For example, `Filter` yields only the table collection, while
		/// `IIntermediateObject` yields four.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		{
			if(typeof(Type) == typeof(AttributeReference))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(AttributeSort))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(DataSetOperations.AddSource))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(DataSource))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(Filter))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
			{
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(JoinCondition))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			// Reached only when no branch matched; the enumeration then ends without yielding any
			// collection.
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
		        
		/// <summary>
		/// A narrower map than the one above: `IIntermediateObject` yields only the query metadata
		/// collection here. Types such as `Filter` or `AttributeSort` yield nothing.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		{
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			{
				yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
			{
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield break;
			}
			
			if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
			{
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield break;
			}
			
			AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
		}
        
		/// <summary>
		/// Seven collections, always enumerated in this fixed order.
		/// </summary>
		public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
		{
			get
			{
				yield return AbstractObject.TextResourcesCollectionMetadata;
				yield return Nodes.AbstractDataSet.TableCollectionMetadata;
				yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
				yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
				yield return AbstractNode.LinksCollectionMetadata;
				yield return Nodes.AbstractDataSet.StartIndexCollectionMetadata;
				yield return Nodes.AbstractQuery.MaxRecordsCollectionMetadata;
			}
		}
		
		/// <summary>
		/// The dataset is never excluded from scope, whatever the context or the property being
		/// edited.
		/// </summary>
		protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
		{
			return false;
		}
        
		public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
		{
			return new Nodes.ViewEntityDataDataSet.ViewEntityDataDataSetScopeEntry(parent, context, this);
		}
		        
		protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new Nodes.ViewEntityDataDataSet.ViewEntityDataDataSetScopeCache(this);
		}

		/// <summary>
		/// The client-side flag is taken from the parent's `IsInsideClientSide`, so `parent` must
		/// not be null.
		/// </summary>
		public ViewEntityDataDataSet(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name)
			: this(parent, name, parent.AsAbstractObject.IsInsideClientSide)
		{
		}
		
		/// <summary>
		/// `entity.ViewData` is cast directly, so a view data object of another type throws. When
		/// it is null, a new dataset is created with the entity as its parent and the entity's
		/// name.
		/// </summary>
		public static Nodes.ViewEntityDataDataSet GetForEntity(AbstractEntity entity)
		{
			Nodes.ViewEntityDataDataSet viewTableData = (Nodes.ViewEntityDataDataSet)(entity.ViewData);

			if (viewTableData == null)
			{
				viewTableData = new Nodes.ViewEntityDataDataSet(entity, entity.Name);
			}

			// Only a dataset without a table gets one, built over the entity with every attribute
			// visible; an existing table is left as it is.
			if (viewTableData.Table == null)
			{
				DataTable table = new DataTable(viewTableData);
				table.AddSource(entity);
				table.MakeAllAttributesVisible();
			}

			// The name is reset to the kind's default on every call, including for a reused
			// dataset.
			viewTableData.SetName(viewTableData.AbstractObjectKind.GetDefaultName(viewTableData));

            // Runs on every call; `TryAddOrderByDescId` itself declines when any sort already
            // exists.
            viewTableData.TryAddDefaultOrderBy();

            return viewTableData;
		}

        /// <summary>
        /// Does nothing when no master entity is found. Otherwise it passes that entity's
        /// add-source operation from the table.
        /// </summary>
        public void TryAddDefaultOrderBy()
        {
			AbstractEntity entity = this.GetMasterEntity();
			if (entity != null)
				this.TryAddOrderByDescId(Table.GetAddSourceOperation(entity));
        }

		/// <summary>
		/// A sort is added only when all of these hold: the source is an entity, its identifier is
		/// auto-number `Yes`, its final type is integer or long, and the root operation has no
		/// sorts. A root that is not `CombineSources` counts as having no sort. Example: an entity
		/// with an auto-number long identifier and no sorts gets one descending sort on its
		/// alias-prefixed identifier.
		/// </summary>
		private void TryAddOrderByDescId(DataSetOperations.AddSource sourceOp)
		{
			AbstractEntity entity = sourceOp.Source as AbstractEntity;
			AbstractEntityAttribute identifier = entity?.GetIdentifier() as AbstractEntityAttribute;

			bool autoNumber = identifier != null && identifier.IsAutoNumber == BridaNia.Model.Implementation.Enumerations.AutoNumber.Yes;
			bool hasAnyOrderBy
				= Table.RootOperation is DataSetOperations.CombineSources combinedSources
				&& !(combinedSources.Sorts).IsEmpty(); // If the user already defined an order, don't do anything.

			if (entity != null && autoNumber && !hasAnyOrderBy && AbstractType.GetFinalType(identifier.AttributeType).IsIntegerOrLong())
			{
				sourceOp.AddLocal(op =>
				{
					string idSourceFullAttributeName = Table.PrefixWithAlias(sourceOp, entity.GetIdentifier().Name);
					// After the order-by is added, `Sort` is set to `Descending` explicitly.
					AttributeSort sort = op.AddOrderBy(idSourceFullAttributeName, false);
					sort.Sort = BridaNia.Model.Implementation.Enumerations.Sort.Descending;
					return sort;
				});
			}
		}

		/// <summary>
		/// Ignored for diffs, not read-only, not a merge unit, excluded from both signatures and
		/// skipped in name-clash checks.
		/// </summary>
		internal override  bool IgnoreForDiff
		{
			get	
			{
				return true;
			}
		}

		public override  bool IsReadOnly
		{
			get	
			{
				return false;
			}
		}
        
		public override  bool IsMergeUnit
		{
			get	
			{
				return false;
			}
		}
		
		public override  bool ExcludeFromSignature
		{
			get	
			{
				return true;
			}
		}
		
		public override  bool ExcludeFromCompatibilitySignature
		{
			get	
			{
				return true;
			}
		}
		
		public override bool SkipNameClashing
		{
			get	
			{
				return true;
			}
		}
	}
}
}
