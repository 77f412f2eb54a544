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
using BridaNia.Model.Logic.Aggregates.Database;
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

namespace BridaNia.Model.Logic.Aggregates {
    public partial interface IAggregate : IFlowNode {
        /// <summary>
        /// Both views return types that themselves extend IAggregate, so a caller can move from the
        /// general aggregate to either specific form and back.
        /// </summary>
        IDatabaseAggregate AsDatabaseAggregate { get; }
        IFullAggregate AsFullAggregate { get; }
        /// <summary>
        /// Nullable, so the model can hold no cache time at all, which differs from zero minutes.
        /// Timeout below is nullable the same way.
        /// </summary>
        int? CacheInMinutes { get; set; }
        /// <summary>
        /// Declared with new, so this member hides one of the same signature inherited through
        /// IFlowNode. Code typed as IAggregate reaches this one, and an explicit implementation
        /// must supply both separately. The same holds for the other members marked new here.
        /// </summary>
        new T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        new void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string Description { get; set; }
        /// <summary>
        /// Only a getter is declared, so this interface gives no way to change the value.
        /// </summary>
        bool IsClientSide { get; }
        /// <summary>
        /// MaxRecords and StartIndex are read as expressions but written only as text, through
        /// SetMaxRecords and SetStartIndex, for example SetMaxRecords("50").
        /// </summary>
        IExpression MaxRecords { get; }
        new ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetMaxRecords(string value);
        void SetStartIndex(string value);
        new void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IExpression StartIndex { get; }
        new IEnumerable<ITextResource> TextResources { get; }
        new IEnumerable<string> TextResourcesIds { get; }
        int? Timeout { get; set; }
        ITypeSignature Type { get; }
    }

    public partial interface IAggregateAttribute : IObject {
        /// <summary>
        /// Attribute is read as an expression but set as text through SetAttribute. DataType has no
        /// setter, so this interface cannot assign it directly.
        /// </summary>
        AggregationType AggregationType { get; set; }
        IExpression Attribute { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ITypeSignature DataType { get; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetAttribute(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ICalculatedAttribute : IObject {
        /// <summary>
        /// Follows the aggregate attribute's pattern, with Value in place of Attribute: it is read
        /// as an expression and written as text through SetValue. DataType is again read-only.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ITypeSignature DataType { get; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        void SetValue(string value);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        IExpression Value { get; }
    }

    public partial interface IDataSource : IObject {
    }

    public partial interface IFilter : IObject {
        /// <summary>
        /// The condition text goes in through SetCondition and comes back out of Condition as an
        /// expression.
        /// </summary>
        IExpression Condition { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetCondition(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IGroupByAttribute : IObject {
        /// <summary>
        /// Attribute has the same split: it is read as an expression and written as text through
        /// SetAttribute.
        /// </summary>
        IExpression Attribute { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetAttribute(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ISort : IObject {
        IExpression Attribute { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// The sorted attribute is set as text through SetAttribute and the direction through
        /// SortDirection. IsDynamic is a separate flag with both a getter and a setter.
        /// </summary>
        bool IsDynamic { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetAttribute(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        Sort SortDirection { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }
}
