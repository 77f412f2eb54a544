/*
 * Exposes a data set through the IFlowNode, IAggregate, IDatabaseAggregate and IFullAggregate
 * model API interfaces, mapping each member onto the node's own properties or onto the operation
 * tree held by Table. In that tree, the CombineSources at Table.DetailsRootOperation holds
 * sources, joins, filters, calculated attributes and sorts. A GroupBy found from
 * Table.RootOperation holds group-by and aggregate attributes, and the CombineSources at its local
 * root holds group-by filters, calculated attributes and sorts. Reading members fall back to empty
 * sequences when a part is missing. Creating members throw InvalidOperationException unless the
 * sources or group by they need are present, though some of them build a missing CombineSources or
 * GroupBy first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Types;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
	public static partial class Nodes
	{
		public abstract partial class AbstractDataSet :
			AbstractQuery,
			IAggregate,
			IDatabaseAggregate,
			IFullAggregate,
			Framework.Commands.IObjectCommandTarget
		{
			/// <summary>
			/// The sequence receives a getter instead of a fixed list, so it reflects the Metadata
			/// collection at the time it is read.
			/// </summary>
			ISequence<IMetadata> IFlowNode.Metadata =>
				new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
			/// <summary>
			/// A node without text resources yields an empty sequence rather than null.
			/// </summary>
			IEnumerable<ITextResource> IFlowNode.TextResources =>
				TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
			/// <summary>
			/// The factory creates the metadata with this node as its parent argument and null as
			/// the second argument.
			/// </summary>
			T IFlowNode.CreateMetadata<T>(string name, string managedBy) =>
				ModelFactory.Create<T>(this, null, name, managedBy);
			/// <summary>
			/// The model's Culture enum is converted to a CultureInfo before the node's own
			/// translation method is called.
			/// </summary>
			void IFlowNode.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void IFlowNode.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior) =>
				CreateOrUpdateTranslationBehavior(id, behavior);

			/// <summary>
			/// These IAggregate members forward to the node's properties. Cache is exposed as
			/// CacheInMinutes, and the Name setter goes through SetName.
			/// </summary>
			int? IAggregate.CacheInMinutes { get => Cache; set => Cache = value; }
			string IAggregate.Description { get => Description; set => Description = value; }
			bool IAggregate.IsClientSide => IsClientSide;
			IExpression IAggregate.MaxRecords => MaxRecords;
			void IAggregate.SetMaxRecords(string value) => SetMaxRecords(value);
			string IAggregate.Name { get => Name; set => SetName(value); }
			IExpression IAggregate.StartIndex => StartIndex;
			void IAggregate.SetStartIndex(string value) => SetStartIndex(value);
			IEnumerable<string> IAggregate.TextResourcesIds => GetTextResourcesIds();
			int? IAggregate.Timeout { get => Timeout; set => Timeout = value; }
			ITypeSignature IAggregate.Type => Type;
			ISequence<IMetadata> IAggregate.Metadata =>
				new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
			IEnumerable<ITextResource> IAggregate.TextResources =>
				TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
			T IAggregate.CreateMetadata<T>(string name, string managedBy) =>
				ModelFactory.Create<T>(this, null, name, managedBy);
			void IAggregate.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
				CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
			void IAggregate.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior) =>
				CreateOrUpdateTranslationBehavior(id, behavior);

			/// <summary>
			/// Both views return this same object, so callers can switch between the aggregate
			/// interfaces without creating a wrapper.
			/// </summary>
			IFullAggregate IAggregate.AsFullAggregate => this;
			IDatabaseAggregate IAggregate.AsDatabaseAggregate => this;

			/// <summary>
			/// The getter gives null when Table is null. The setter dereferences Table and casts
			/// the value to ITableOperation, so it needs an existing table and a value of that
			/// type.
			/// </summary>
			IOperation IFullAggregate.RootOperation
			{
				get => (IOperation)Table?.RootOperation;
				set => Table.RootOperation = (Interfaces.ITableOperation)value;
			}
			/// <summary>
			/// When Table is null, a new DataTable(this) is passed to the operation instead. The
			/// same fallback applies to the two creators below.
			/// </summary>
			IAddSourceOperation IFullAggregate.CreateAddSourceOperation(global::BridaNia.Model.Logic.Aggregates.IDataSource dataSource) =>
				new DataSetOperations.AddSource(Table ?? new DataTable(this), (Interfaces.IDataSource)dataSource);
			ICombineSourcesOperation IFullAggregate.CreateCombineSourcesOperation() =>
				new DataSetOperations.CombineSources(Table ?? new DataTable(this));
			IGroupByOperation IFullAggregate.CreateGroupByOperation() =>
				new DataSetOperations.GroupBy(Table ?? new DataTable(this));

			/// <summary>
			/// Returns null when there is no table or when the details root is not a
			/// CombineSources. All detail-level members below depend on this result.
			/// </summary>
			DataSetOperations.CombineSources GetDetailsCombineSources()
			{
				return Table?.DetailsRootOperation as DataSetOperations.CombineSources;
			}
			DataSetOperations.GroupBy GetGroupBy()
			{
				return Table?.RootOperation.TryGetLocalScopeGroupByOperation();
			}
			/// <summary>
			/// Follows the path root, then the group-by found from it, then that group-by's local
			/// root. The result is non-null only if every step exists and the last one is a
			/// CombineSources.
			/// </summary>
			DataSetOperations.CombineSources GetGroupByCombineSources()
			{
				return Table?.RootOperation?.TryGetLocalScopeGroupByOperation()
					?.GetLocalScopeRootOperation() as DataSetOperations.CombineSources;
			}
			/// <summary>
			/// Inserts a GroupBy above the current root. For example, a root CombineSources becomes
			/// the SourceOperation of the new GroupBy, and the GroupBy becomes the root. Table must
			/// be non-null here.
			/// </summary>
			DataSetOperations.GroupBy GetOrCreateGroupBy()
			{
				var groupBy = GetGroupBy();
				if (groupBy == null)
				{
					groupBy = new DataSetOperations.GroupBy(Table) { SourceOperation = Table.RootOperation };
					Table.RootOperation = groupBy;
				}
				return groupBy;
			}

			/// <summary>
			/// Only sources that implement IAliasedSource are returned. Other source kinds are
			/// filtered out by OfType.
			/// </summary>
			IEnumerable<global::BridaNia.Model.Logic.Aggregates.Database.IAliasedSource> IDatabaseAggregate.Sources =>
				GetDetailsCombineSources()?.Sources.OfType<global::BridaNia.Model.Logic.Aggregates.Database.IAliasedSource>() ?? Enumerable.Empty<global::BridaNia.Model.Logic.Aggregates.Database.IAliasedSource>();
			/// <summary>
			/// Builds an AddSource for the data source and ensures a CombineSources exists,
			/// creating one and setting it as Table.RootOperation when absent. It then wraps the
			/// AddSource in a named DataSource. A null name falls back to the data source's own
			/// Name, which requires dataSource to be an AbstractObject.
			/// </summary>
			global::BridaNia.Model.Logic.Aggregates.Database.IAliasedSource IDatabaseAggregate.CreateSource(global::BridaNia.Model.Logic.Aggregates.IDataSource dataSource, string name)
			{
				var addSource = new DataSetOperations.AddSource(Table ?? new DataTable(this), (Interfaces.IDataSource)dataSource);
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null)
				{
					combineSources = new DataSetOperations.CombineSources(Table);
					Table.RootOperation = combineSources;
				}
				return new DataSource(combineSources, name ?? ((AbstractObject)dataSource).Name) { SourceOperation = addSource };
			}
			ISequence<global::BridaNia.Model.Logic.Aggregates.Database.IJoin> IDatabaseAggregate.Joins =>
				new SequenceOfModelObjects<global::BridaNia.Model.Logic.Aggregates.Database.IJoin, JoinCondition>(
					() => GetDetailsCombineSources()?.Joins ?? Enumerable.Empty<JoinCondition>(),
					elem => elem);
			/// <summary>
			/// A join needs at least one source. An empty or missing CombineSources throws rather
			/// than being created here.
			/// </summary>
			global::BridaNia.Model.Logic.Aggregates.Database.IJoin IDatabaseAggregate.CreateJoin()
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a Join to an aggregate without any source");
				return new JoinCondition(combineSources);
			}
			ISequence<IFilter> IDatabaseAggregate.Filters =>
				new SequenceOfModelObjects<IFilter, Filter>(
					() => GetDetailsCombineSources()?.Filters ?? Enumerable.Empty<Filter>(),
					elem => elem);
			IFilter IDatabaseAggregate.CreateFilter(string condition)
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a Filter to an aggregate without any source");
				// After the source check, the filter is added through Table.AddFilter rather than
				// directly on the CombineSources.
				return Table.AddFilter(condition);
			}
			ISequence<IFilter> IDatabaseAggregate.FiltersInGroupBy =>
				new SequenceOfModelObjects<IFilter, Filter>(
					() => GetGroupByCombineSources()?.Filters ?? Enumerable.Empty<Filter>(),
					elem => elem);
			/// <summary>
			/// Unlike the attribute creators below, this does not create a GroupBy. It throws when
			/// none exists.
			/// </summary>
			IFilter IDatabaseAggregate.CreateFilterInGroupBy(string condition)
			{
				if (GetGroupBy() == null)
					throw new InvalidOperationException(
						"It is not possible to add a GroupBy Filter to an aggregate without a group by");
				return Table.AddGroupByFilter(condition);
			}
			IEnumerable<ICalculatedAttribute> IDatabaseAggregate.CalculatedAttributes =>
				GetDetailsCombineSources()?.CalculatedAttributes.OfType<ICalculatedAttribute>() ??
				Enumerable.Empty<ICalculatedAttribute>();
			/// <summary>
			/// Requires sources, then attaches the calculated attribute to the details
			/// CombineSources under the converted object key.
			/// </summary>
			ICalculatedAttribute IDatabaseAggregate.CreateCalculatedAttribute(string name, IKey key)
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a CalculatedAttribute to an aggregate without any source");
				return new CalculatedAttribute(combineSources, AbstractObject.ToObjectKey(key), name);
			}
			IEnumerable<ICalculatedAttribute> IDatabaseAggregate.CalculatedAttributesInGroupBy =>
				GetGroupByCombineSources()?.CalculatedAttributes.OfType<ICalculatedAttribute>() ??
				Enumerable.Empty<ICalculatedAttribute>();
			/// <summary>
			/// The attribute is created through groupBy.AddLocal, whose factory receives the
			/// operation that the new attribute is attached to.
			/// </summary>
			ICalculatedAttribute IDatabaseAggregate.CreateCalculatedAttributeInGroupBy(string name, IKey key)
			{
				var groupBy = GetGroupBy();
				if (groupBy == null)
					throw new InvalidOperationException(
						"It is not possible to add a GroupBy CalculatedAtrribute to an aggregate without a group by");
				return groupBy.AddLocal(op => new CalculatedAttribute(op, AbstractObject.ToObjectKey(key), name));
			}
			ISequence<ISort> IDatabaseAggregate.Sorts =>
				new SequenceOfModelObjects<ISort, AttributeSort>
				(
					() => GetDetailsCombineSources()?.Sorts ?? Enumerable.Empty<AttributeSort>(),
					elem => elem
				);
			/// <summary>
			/// Requires sources, then attaches the new sort to the details CombineSources.
			/// </summary>
			ISort IDatabaseAggregate.CreateSort()
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a Sort to an aggregate without any source");
				return new AttributeSort(combineSources);
			}
			ISequence<ISort> IDatabaseAggregate.SortsInGroupBy =>
				new SequenceOfModelObjects<ISort, AttributeSort>
				(
					() => GetGroupByCombineSources()?.Sorts ?? Enumerable.Empty<AttributeSort>(),
					elem => elem
				);
			/// <summary>
			/// The sort is added inside the group-by's local scope through AddLocal, and a GroupBy
			/// must already exist.
			/// </summary>
			ISort IDatabaseAggregate.CreateSortInGroupBy()
			{
				var groupBy = GetGroupBy();
				if (groupBy == null)
					throw new InvalidOperationException(
						"It is not possible to add a GroupBy Sort to an aggregate without a group by");
				return groupBy.AddLocal(op => new AttributeSort(op));
			}
			IEnumerable<IGroupByAttribute> IDatabaseAggregate.GroupByAttributes =>
				GetGroupBy()?.GroupByAttributes.OfType<IGroupByAttribute>() ?? Enumerable.Empty<IGroupByAttribute>();
			/// <summary>
			/// Besides requiring sources, this creates the GroupBy on first use. Adding the first
			/// group-by or aggregate attribute therefore changes Table.RootOperation.
			/// </summary>
			IGroupByAttribute IDatabaseAggregate.CreateGroupByAttribute(string name, IKey key)
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a GroupByAttribute to an aggregate without any source");
				return new GroupByAttribute(GetOrCreateGroupBy(), AbstractObject.ToObjectKey(key), name);
			}
			IEnumerable<IAggregateAttribute> IDatabaseAggregate.AggregateAttributes =>
				GetGroupBy()?.AggregateAttributes.OfType<IAggregateAttribute>() ??
				Enumerable.Empty<IAggregateAttribute>();
			/// <summary>
			/// Follows the same rule as group-by attributes: it checks for sources, then gets or
			/// creates the GroupBy that owns the attribute.
			/// </summary>
			IAggregateAttribute IDatabaseAggregate.CreateAggregateAttribute(string name, IKey key)
			{
				var combineSources = GetDetailsCombineSources();
				if (combineSources == null || Collections.IsEmpty(combineSources.Sources))
					throw new InvalidOperationException(
						"It is not possible to add a AggregateAttribute to an aggregate without any source");
				return new AggregateAttribute(GetOrCreateGroupBy(), AbstractObject.ToObjectKey(key), name);
			}

			/// <summary>
			/// Appends the table's children after the base children. When there is no table, the
			/// base children are returned unchanged.
			/// </summary>
			internal override IEnumerable<IObjectSignature> DirectV1Children =>
				base.DirectV1Children.Concat(Table?.DirectV1Children ?? Enumerable.Empty<IObjectSignature>());

			public abstract AbstractDataSetKind AbstractDataSetKind { get; }

			/// <summary>
			/// The override is sealed, so derived data sets only supply AbstractDataSetKind, and
			/// the query kind always equals it.
			/// </summary>
			public sealed override AbstractQueryKind AbstractQueryKind => AbstractDataSetKind;
		}
	}
}
