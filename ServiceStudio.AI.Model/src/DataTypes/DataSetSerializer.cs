/*
 * Converts a database aggregate into a flat DataSetDefinition whose members carry Json.NET key
 * names, so the aggregate can be written as JSON and compared structurally. The public Serialize
 * reads each part of the aggregate (sources, joins, filters, calculated, grouped and aggregated
 * attributes, sorts and their group-by counterparts) and passes each item to a private Serialize
 * overload picked by parameter type. Expressions become their source text through the expression
 * extension. Platform enums are mapped by name onto the nested enums, and unlisted values throw.
 * The nested record classes override Equals so two definitions can be compared element by element.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.AI.Model.DataTypes
{
    /// <summary>
    /// Holds no fields; all conversion work is done by the static overloads below.
    /// </summary>
    public class DataSetSerializer : IDataSetSerializer
    {
        /// <summary>
        /// Every array is built eagerly with ToArray, so on return no array member of the result is
        /// null. Each array keeps the aggregate's order, which matters because
        /// DataSetDefinition.Equals compares arrays in sequence. The cast to AbstractDataSet throws
        /// InvalidCastException for any other implementation, while a null Table passes null to the
        /// sources overload and yields an empty Sources array.
        /// </summary>
        public DataSetDefinition Serialize(IDatabaseAggregate dataSet)
        {
            // A null or unloaded MaxRecords expression becomes an empty string, not null, through
            // the expression extension, so two unset limits still compare equal.
            return new DataSetDefinition
            {
                Name = dataSet.Name,
                MaxRecords = dataSet.MaxRecords.Serialize(),
                Sources = Serialize(((AbstractDataSet)dataSet).Table?.DetailsRootOperation).ToArray(),
                Joins = dataSet.Joins.Select(j => Serialize(j)).ToArray(),
                Filters = dataSet.Filters.Select(f => f.Condition.Serialize()).ToArray(),
                CalculatedAttributes = dataSet.CalculatedAttributes.Select(ca => Serialize(ca)).ToArray(),
                GroupedAttributes = dataSet.GroupByAttributes.Select(ga => Serialize(ga)).ToArray(),
                OrderBys = dataSet.Sorts.Select(s => Serialize(s)).ToArray(),
                AggregatedAttributes = dataSet.AggregateAttributes.Select(a => Serialize(a)).ToArray(),
                GroupFilters = dataSet.FiltersInGroupBy.Select(fg => fg.Condition.Serialize()).ToArray(),
                GroupOrderBys = dataSet.SortsInGroupBy.Select(sg => Serialize(sg)).ToArray(),
                GroupCalculatedAttributes = dataSet.CalculatedAttributesInGroupBy.Select(ca => Serialize(ca)).ToArray()
            };
        }

        /// <summary>
        /// A missing left or right source gives a null alias instead of throwing, and a null
        /// Condition goes through the expression extension and becomes an empty string.
        /// </summary>
        private static Join Serialize(IJoin join)
        {
            return new Join
            {
                ConditionExpression = join.Condition.Serialize(),
                LeftSourceAlias = join.LeftSource?.Name,
                RightSourceAlias = join.RightSource?.Name,
                Type = Serialize(join.JoinType)
            };
        }

        /// <summary>
        /// IsDynamic is copied as is; the direction goes through the Sort overload, which throws
        /// for anything other than ascending or descending.
        /// </summary>
        private static OrderBy Serialize(ISort sort)
        {
            return new OrderBy
            {
                AttributeExpression = sort.Attribute.Serialize(),
                Direction = Serialize(sort.SortDirection),
                IsDynamic = sort.IsDynamic
            };
        }

        private static CalculatedAttribute Serialize(ICalculatedAttribute calculatedAttribute)
        {
            return new CalculatedAttribute
            {
                Alias = calculatedAttribute.Name,
                AttributeExpression = calculatedAttribute.Value.Serialize()
            };
        }

        private static GroupedAttribute Serialize(IGroupByAttribute groupByAttribute)
        {
            return new GroupedAttribute
            {
                AttributeExpression = groupByAttribute.Attribute.Serialize(),
                Alias = groupByAttribute.Name
            };
        }

        /// <summary>
        /// The aggregation type is mapped by name, so Count stays Count; an unlisted platform value
        /// throws InvalidOperationException.
        /// </summary>
        private static AggregatedAttribute Serialize(IAggregateAttribute aggregateAttribute)
        {
            return new AggregatedAttribute
            {
                Alias = aggregateAttribute.Name,
                AttributeExpression = aggregateAttribute.Attribute.Serialize(),
                Type = Serialize(aggregateAttribute.AggregationType)
            };
        }

        /// <summary>
        /// Returns a lazy sequence that the caller materializes with ToArray. A single AddSource
        /// yields one source with no alias. For CombineSources, entries without a SourceOperation
        /// are dropped, and an alias is set only when the entry's name differs from its entity's
        /// name: an entry named Cust2 over entity Customer gives alias Cust2, and an entry named
        /// Customer over Customer gives a null alias. Any other root, including null, yields no
        /// sources.
        /// </summary>
        private static IEnumerable<Source> Serialize(ITableOperation root)
        {
            return root switch
            {
                AddSource addSource => new Source { EntityName = addSource.Name }.ToEnumerable(),
                CombineSources combineSources => combineSources.Sources.Where(ds => ds.SourceOperation != null)
                    .Select(ds => new Source
                    {
                        EntityName = ds.SourceOperation.Object.Name,
                        Alias = ds.Name != ds.SourceOperation.Object.Name ? ds.Name : null
                    }),
                _ => Enumerable.Empty<Source>()
            };
        }

        /// <summary>
        /// Maps each platform join type to the nested member of the same name, whose name then
        /// reaches the JSON through StringEnumConverter; values outside the five listed throw.
        /// </summary>
        private static JoinType Serialize(BridaNia.Model.Enumerations.JoinType joinType)
        {
            return joinType switch
            {
                BridaNia.Model.Enumerations.JoinType.Full => JoinType.Full,
                BridaNia.Model.Enumerations.JoinType.Inner => JoinType.Inner,
                BridaNia.Model.Enumerations.JoinType.Left => JoinType.Left,
                BridaNia.Model.Enumerations.JoinType.Right => JoinType.Right,
                BridaNia.Model.Enumerations.JoinType.None => JoinType.None,
                _ => throw new InvalidOperationException($"Missing case in switch: {joinType}")
            };
        }

        /// <summary>
        /// Same by-name mapping for aggregation types; values outside the six listed throw.
        /// </summary>
        private static AggregationType Serialize(BridaNia.Model.Enumerations.AggregationType aggType)
        {
            return aggType switch
            {
                BridaNia.Model.Enumerations.AggregationType.Count => AggregationType.Count,
                BridaNia.Model.Enumerations.AggregationType.Min => AggregationType.Min, 
                BridaNia.Model.Enumerations.AggregationType.Max => AggregationType.Max,
                BridaNia.Model.Enumerations.AggregationType.Avg => AggregationType.Avg,
                BridaNia.Model.Enumerations.AggregationType.Sum => AggregationType.Sum,
                BridaNia.Model.Enumerations.AggregationType.None => AggregationType.None,
                _ => throw new InvalidOperationException($"Missing case in switch: {aggType}")
            };
        }

        /// <summary>
        /// The nested direction enum has no None member, so only Ascending and Descending map and
        /// any other Sort value throws.
        /// </summary>
        private static OrderByDirection Serialize(Sort sortDirection)
        {
            return sortDirection switch
            {
                Sort.Ascending => OrderByDirection.Asc,
                Sort.Descending => OrderByDirection.Desc,
                _ => throw new InvalidOperationException($"Missing case in switch: {sortDirection}")
            };
        }

        /// <summary>
        /// Shape of a serialized aggregate. The JsonProperty strings are the JSON keys, so renaming
        /// a C# property leaves the JSON unchanged, but editing an attribute string changes the
        /// format.
        /// </summary>
        [Serializable]
        public class DataSetDefinition
        {
            [JsonProperty("name")] public string Name { get; set; }

            /// <summary>
            /// The record limit is written under the key top, holding the limit expression's text.
            /// </summary>
            [JsonProperty("top")] public string MaxRecords { get; set; }
            [JsonProperty("sources")] public Source[] Sources { get; set; }
            [JsonProperty("joins")] public Join[] Joins { get; set; }
            [JsonProperty("filters")] public string[] Filters { get; set; }
            [JsonProperty("calculatedAttributes")] public CalculatedAttribute[] CalculatedAttributes { get; set; }
            [JsonProperty("orderBys")] public OrderBy[] OrderBys { get; set; }
            [JsonProperty("groupedAttributes")] public GroupedAttribute[] GroupedAttributes { get; set; }
            [JsonProperty("groupCalculatedAttributes")] public CalculatedAttribute[] GroupCalculatedAttributes { get; set; }
            [JsonProperty("groupFilters")] public string[] GroupFilters { get; set; }
            [JsonProperty("aggregatedAttributes")] public AggregatedAttribute[] AggregatedAttributes { get; set; }
            [JsonProperty("groupOrderBys")] public OrderBy[] GroupOrderBys { get; set; }

            /// <summary>
            /// Full comparison, in which names and record limits must match as well.
            /// </summary>
            public override bool Equals(object obj) => obj is DataSetDefinition def && Equals(def, false, false);

            /// <summary>
            /// Scalars are compared as strings and each array with SequenceEqual, which needs equal
            /// lengths and pairwise Equals in order, so a reordered filter list counts as
            /// different. The two flags let definitions that differ only in name or record limit
            /// compare equal. Neither side may hold a null array, since SequenceEqual throws
            /// ArgumentNullException on null, and other must not be null.
            /// </summary>
            public bool Equals(
                DataSetDefinition other,
                bool        ignoreName       = false,
                bool        ignoreMaxRecords = false) =>
                    (ignoreName || Name == other.Name)
                 && (ignoreMaxRecords || MaxRecords == other.MaxRecords)
                 && Sources.SequenceEqual(other.Sources)
                 && Joins.SequenceEqual(other.Joins)
                 && Filters.SequenceEqual(other.Filters)
                 && CalculatedAttributes.SequenceEqual(other.CalculatedAttributes)
                 && OrderBys.SequenceEqual(other.OrderBys)
                 && GroupedAttributes.SequenceEqual(other.GroupedAttributes)
                 && GroupCalculatedAttributes.SequenceEqual(other.GroupCalculatedAttributes)
                 && GroupFilters.SequenceEqual(other.GroupFilters)
                 && AggregatedAttributes.SequenceEqual(other.AggregatedAttributes)
                 && GroupOrderBys.SequenceEqual(other.GroupOrderBys);

            public override int GetHashCode() =>
                (Name, MaxRecords, Sources, Joins, Filters,
                 CalculatedAttributes, OrderBys,
                 (GroupedAttributes, GroupCalculatedAttributes, GroupFilters, AggregatedAttributes, GroupOrderBys))
               .GetHashCode();
        }

        [Serializable]
        public class Source
        {
            [JsonProperty("source")] public string EntityName { get; set; }
            [JsonProperty("alias")] public string Alias { get; set; }

            /// <summary>
            /// A null alias and an empty alias count as the same, so a source with no alias matches
            /// one whose alias was read back as an empty string.
            /// </summary>
            public override bool Equals(object obj) =>
                obj is Source src
             && EntityName == src.EntityName
             && (Alias ?? "") == (src.Alias ?? "");

            public override int GetHashCode() =>
                (EntityName, Alias).GetHashCode();
        }

        [Serializable]
        public class Join
        {
            /// <summary>
            /// The left and right aliases are written as sourceAlias1 and sourceAlias2.
            /// </summary>
            [JsonProperty("sourceAlias1")] public string LeftSourceAlias { get; set; }
            [JsonProperty("sourceAlias2")] public string RightSourceAlias { get; set; }
            [JsonProperty("expression")] public string ConditionExpression { get; set; }
            /// <summary>
            /// StringEnumConverter writes the member name, such as Inner, instead of its number, so
            /// reordering the enum leaves the JSON unchanged.
            /// </summary>
            [JsonProperty("type")]
            [JsonConverter(typeof(StringEnumConverter))]
            public JoinType Type { get; set; }

            public override bool Equals(object obj) =>
                obj is Join join
             && LeftSourceAlias == join.LeftSourceAlias
             && RightSourceAlias == join.RightSourceAlias
             && ConditionExpression == join.ConditionExpression
             && Type == join.Type;

            public override int GetHashCode() =>
                (LeftSourceAlias, RightSourceAlias, ConditionExpression, Type).GetHashCode();
        }

        [Serializable]
        public class CalculatedAttribute
        {
            [JsonProperty("attribute")] public string AttributeExpression { get; set; }
            [JsonProperty("alias")] public string Alias { get; set; }

            public override bool Equals(object obj) =>
                obj is CalculatedAttribute attr
             && AttributeExpression == attr.AttributeExpression
             && Alias == attr.Alias;

            public override int GetHashCode() =>
                (AttributeExpression, Alias).GetHashCode();
        }

        [Serializable]
        public class OrderBy
        {
            [JsonProperty("attribute")] public string AttributeExpression { get; set; }
            [JsonProperty("direction")]
            [JsonConverter(typeof(StringEnumConverter))]
            public OrderByDirection Direction { get; set; }
            /// <summary>
            /// Declared as a public field, not a property; Json.NET still reads and writes it under
            /// isDynamic because of the attribute.
            /// </summary>
            [JsonProperty("isDynamic")] public bool IsDynamic;

            public override bool Equals(object obj) =>
                obj is OrderBy serialized
             && AttributeExpression == serialized.AttributeExpression
             && Direction == serialized.Direction
             && IsDynamic == serialized.IsDynamic;

            public override int GetHashCode() =>
                (AttributeExpression, Direction, IsDynamic).GetHashCode();
        }

        [Serializable]
        public class AggregatedAttribute
        {
            [JsonProperty("attribute")] public string AttributeExpression { get; set; }
            [JsonProperty("type")]
            [JsonConverter(typeof(StringEnumConverter))]
            public AggregationType Type { get; set; }
            [JsonProperty("alias")] public string Alias { get; set; }

            public override bool Equals(object obj) =>
                obj is AggregatedAttribute serialized
             && AttributeExpression == serialized.AttributeExpression
             && Type == serialized.Type
             && Alias == serialized.Alias;

            public override int GetHashCode() =>
                (AttributeExpression, Type, Alias).GetHashCode();
        }

        [Serializable]
        public class GroupedAttribute
        {
            [JsonProperty("attribute")] public string AttributeExpression { get; set; }
            [JsonProperty("alias")] public string Alias { get; set; }

            public override bool Equals(object obj) =>
                obj is GroupedAttribute serialized
             && AttributeExpression == serialized.AttributeExpression
             && Alias == serialized.Alias;

            public override int GetHashCode() =>
                (AttributeExpression, Alias).GetHashCode();
        }

        /// <summary>
        /// These names are what the JSON carries, and each must have a case in the aggregation
        /// mapping switch.
        /// </summary>
        public enum AggregationType
        {
            Count,
            Min,
            Max,
            Avg,
            Sum,
            None
        }

        /// <summary>
        /// Names reach the JSON as text, and each must have a case in the join mapping switch.
        /// </summary>
        public enum JoinType
        {
            Inner,
            Left,
            Right,
            Full,
            None
        }

        /// <summary>
        /// Only two directions exist, so sorts map to Asc or Desc and nothing else.
        /// </summary>
        public enum OrderByDirection
        {
            Asc,
            Desc
        }
    }
}
