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
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Types {
    public partial interface IAnonymousStructure : BridaNia.Model.Types.IType {
        /// <summary>
        /// Only read-only attribute signatures are exposed here; this interface has no Metadata or
        /// factory members, so attributes can't be added or reordered through it.
        /// </summary>
        IEnumerable<IAttributeSignature> Attributes { get; }
    }

    public partial interface IAttribute : IAttributeSignature {
        /// <summary>
        /// The type argument chooses which IMetadata kind is made; here both name and managedBy are
        /// required, whereas IWidget.CreateMetadata gives managedBy a default of null.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// Hides the get-only DataType of IAttributeSignature and adds a setter, as the members
        /// marked new below do; through an IAttributeSignature reference the value can be read but
        /// not assigned.
        /// </summary>
        ITypeSignature DataType { get; set; }
        new int? Decimals { get; set; }
        /// <summary>
        /// DefaultValue stays get-only and is read as an IExpression; a new default is written as a
        /// string through SetDefaultValue.
        /// </summary>
        new IExpression DefaultValue { get; }
        new string Description { get; set; }
        new bool IsMandatory { get; set; }
        new int? Length { get; set; }
        /// <summary>
        /// Metadata is an ISequence, so entries can be reordered with SetOrderTo, MoveToStart,
        /// MoveToEnd or the sibling moves.
        /// </summary>
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetDefaultValue(string value);
    }

    public partial interface IAttributeSignature : IObjectSignature {
        ITypeSignature DataType { get; }
        /// <summary>
        /// System.Nullable&lt;int&gt; is the same type as the int? of IAttribute, so the members
        /// there replace these with the same type.
        /// </summary>
        System.Nullable<int> Decimals { get; }
        IExpression DefaultValue { get; }
        string Description { get; }
        bool IsMandatory { get; }
        System.Nullable<int> Length { get; }
        string Name { get; }
    }

    public partial interface IBasicType : IType, IObject {
    }

    public partial interface IIdentifierType : IType, IObject {
        IEntitySignature Entity { get; }
    }

    public partial interface IListType : IType, IObject {
        ITypeSignature ElementType { get; }
    }

    public partial interface IRecordType : IRecordTypeSignature, IType {
        /// <summary>
        /// Hides the signature list with concrete attributes; because IEnumerable&lt;T&gt; is
        /// covariant, a sequence of IAttribute can also be returned as the
        /// IEnumerable&lt;IAttributeSignature&gt; of IRecordTypeSignature.
        /// </summary>
        new IEnumerable<IAttribute> Attributes { get; }
    }

    public partial interface IRecordTypeSignature : IObjectSignature {
        IEnumerable<IAttributeSignature> Attributes { get; }
    }

    public partial interface IType : ITypeSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface ITypeSignature : IObjectSignature {
        bool IsDisabled { get; }
    }
}
