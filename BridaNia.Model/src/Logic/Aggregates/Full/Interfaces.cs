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
using BridaNia.Model.Logic.Aggregates.Database;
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

namespace BridaNia.Model.Logic.Aggregates.Full {
    public partial interface IAddSourceOperation : IOperation {
        /// <summary>
        /// Unlike the other operations, this one holds an IDataSource directly, the kind of value
        /// passed to CreateAddSourceOperation on the aggregate.
        /// </summary>
        ICollection<IAttributeSignature> AttributesInPreview { get; }
        IDataSource Source { get; set; }
    }

    public partial interface IAliasedSource : IObject {
        /// <summary>
        /// Unlike the versions on IJoin and IOperation, T carries no IMetadata constraint here, so
        /// the compiler accepts any type argument.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        /// <summary>
        /// A source in this namespace has no Source property. Its input is another IOperation, so
        /// each source of a combine can be an add-source, combine or group-by operation.
        /// </summary>
        IOperation SourceOperation { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ICombineSourcesOperation : IOperation {
        IEnumerable<ICalculatedAttribute> CalculatedAttributes { get; }
        ICalculatedAttribute CreateCalculatedAttribute(string name = null, IKey key = null);
        IFilter CreateFilter();
        BridaNia.Model.Logic.Aggregates.Full.IJoin CreateJoin();
        ISort CreateSort();
        BridaNia.Model.Logic.Aggregates.Full.IAliasedSource CreateSource(IDataSource dataSource, string name = null);
        /// <summary>
        /// This overload takes no data source, only an optional name and key. Such a source can be
        /// linked to its input through SourceOperation.
        /// </summary>
        BridaNia.Model.Logic.Aggregates.Full.IAliasedSource CreateSource(string name = null, IKey key = null);
        ISequence<IFilter> Filters { get; }
        ISequence<BridaNia.Model.Logic.Aggregates.Full.IJoin> Joins { get; }
        string Name { get; set; }
        ISequence<ISort> Sorts { get; }
        IEnumerable<BridaNia.Model.Logic.Aggregates.Full.IAliasedSource> Sources { get; }
    }

    public partial interface IFullAggregate : IObject, IAggregate {
        /// <summary>
        /// These methods create the operations, and RootOperation picks the one at the top. For
        /// example, a group-by as root has a combine as its SourceOperation, and each of the
        /// combine's sources points to an add-source operation, forming a tree read from the root
        /// down.
        /// </summary>
        IAddSourceOperation CreateAddSourceOperation(IDataSource dataSource);
        ICombineSourcesOperation CreateCombineSourcesOperation();
        IGroupByOperation CreateGroupByOperation();
        /// <summary>
        /// Settable, so replacing it changes which operation the aggregate starts from.
        /// </summary>
        IOperation RootOperation { get; set; }
    }

    public partial interface IGroupByOperation : IOperation {
        /// <summary>
        /// Both attribute collections are IEnumerable, so attributes are added only through the two
        /// Create methods below.
        /// </summary>
        IEnumerable<IAggregateAttribute> AggregateAttributes { get; }
        IAggregateAttribute CreateAggregateAttribute(string name = null, IKey key = null);
        IGroupByAttribute CreateGroupByAttribute(string name = null, IKey key = null);
        IEnumerable<IGroupByAttribute> GroupByAttributes { get; }
        /// <summary>
        /// A group-by reads from this one operation, whereas a combine operation takes several
        /// inputs through Sources.
        /// </summary>
        IOperation SourceOperation { get; set; }
    }

    public partial interface IJoin : IObject {
        /// <summary>
        /// The condition is read as an expression and set as text through SetCondition. By their
        /// types, LeftSource and RightSource accept only sources of this namespace, not those of
        /// the Database one.
        /// </summary>
        IExpression Condition { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        JoinType JoinType { get; set; }
        BridaNia.Model.Logic.Aggregates.Full.IAliasedSource LeftSource { get; set; }
        ISequence<IMetadata> Metadata { get; }
        BridaNia.Model.Logic.Aggregates.Full.IAliasedSource RightSource { get; set; }
        void SetCondition(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IOperation : IObject {
        /// <summary>
        /// Each operation kind in this namespace extends IOperation, so metadata and translations
        /// are handled the same way on add-source, combine and group-by operations.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }
}
