// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
using BridaNia.Model.Events;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Logic.Aggregates.Database {
    public partial interface IAliasedSource : IObject {
        /// <summary>
        /// Only the attributes in preview are exposed as a mutable ICollection. Source takes an
        /// IDataSource, the same type that CreateSource on the aggregate receives.
        /// </summary>
        ICollection<IAttributeSignature> AttributesInPreview { get; }
        string Name { get; set; }
        IDataSource Source { get; set; }
    }

    public partial interface IDatabaseAggregate : IObject, IAggregate {
        /// <summary>
        /// Attributes are exposed only as IEnumerable, so from this interface the only way to add
        /// one is the matching Create method below. The optional name and key can both be left out.
        /// </summary>
        IEnumerable<IAggregateAttribute> AggregateAttributes { get; }
        IEnumerable<ICalculatedAttribute> CalculatedAttributes { get; }
        /// <summary>
        /// This collection is kept apart from CalculatedAttributes. Calculated attributes, filters
        /// and sorts each come in two collections, a plain one and an InGroupBy one, and each
        /// collection has its own Create method.
        /// </summary>
        IEnumerable<ICalculatedAttribute> CalculatedAttributesInGroupBy { get; }
        IAggregateAttribute CreateAggregateAttribute(string name = null, IKey key = null);
        ICalculatedAttribute CreateCalculatedAttribute(string name = null, IKey key = null);
        ICalculatedAttribute CreateCalculatedAttributeInGroupBy(string name = null, IKey key = null);
        /// <summary>
        /// The condition is passed as text. Filters made here belong with Filters, and
        /// CreateFilterInGroupBy is the separate method paired with FiltersInGroupBy.
        /// </summary>
        IFilter CreateFilter(string condition);
        IFilter CreateFilterInGroupBy(string condition);
        IGroupByAttribute CreateGroupByAttribute(string name = null, IKey key = null);
        /// <summary>
        /// Written fully qualified because Logic.Aggregates.Full is also imported and declares an
        /// IJoin and an IAliasedSource of its own, with different members.
        /// </summary>
        BridaNia.Model.Logic.Aggregates.Database.IJoin CreateJoin();
        ISort CreateSort();
        ISort CreateSortInGroupBy();
        BridaNia.Model.Logic.Aggregates.Database.IAliasedSource CreateSource(IDataSource dataSource, string name = null);
        ISequence<IFilter> Filters { get; }
        ISequence<IFilter> FiltersInGroupBy { get; }
        IEnumerable<IGroupByAttribute> GroupByAttributes { get; }
        ISequence<BridaNia.Model.Logic.Aggregates.Database.IJoin> Joins { get; }
        ISequence<ISort> Sorts { get; }
        ISequence<ISort> SortsInGroupBy { get; }
        IEnumerable<BridaNia.Model.Logic.Aggregates.Database.IAliasedSource> Sources { get; }
    }

    public partial interface IJoin : IObject {
        /// <summary>
        /// The condition can only be read here, as an expression. It is written as text through
        /// SetCondition.
        /// </summary>
        IExpression Condition { get; }
        JoinType JoinType { get; set; }
        BridaNia.Model.Logic.Aggregates.Database.IAliasedSource LeftSource { get; set; }
        BridaNia.Model.Logic.Aggregates.Database.IAliasedSource RightSource { get; set; }
        void SetCondition(string value);
    }
}
