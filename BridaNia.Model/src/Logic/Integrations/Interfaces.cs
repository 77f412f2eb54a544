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

namespace BridaNia.Model.Logic.Integrations {
    public partial interface IClient : IObject {
        /// <summary>
        /// Both collections are read-only enumerations, and the client declares no Create method
        /// for actions or static entities.
        /// </summary>
        IEnumerable<IConsumedAction> Actions { get; }
        IEnumerable<IStaticEntity> StaticEntities { get; }
    }

    public partial interface IConsumedAction : IObject {
        /// <summary>
        /// Nullable, so having no cache time is distinct from a cache time of zero.
        /// </summary>
        int? CacheInMinutes { get; set; }
        IExtendedProperty CreateExtendedProperty();
        /// <summary>
        /// The parameter types are written fully qualified, so they name the interfaces in
        /// BridaNia.Model whatever the imported namespaces declare.
        /// </summary>
        BridaNia.Model.IInputParameter CreateInputParameter(string name = null, IKey key = null);
        /// <summary>
        /// T has no IMetadata constraint here, unlike the one on IIntegration, so any type argument
        /// compiles.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        BridaNia.Model.IOutputParameter CreateOutputParameter(string name = null, IKey key = null);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<IExtendedProperty> ExtendedProperties { get; }
        ISequence<BridaNia.Model.IInputParameter> InputParameters { get; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// The dates are plain DateTime, not nullable, so each always holds some value, unlike
        /// CacheInMinutes.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        ISequence<BridaNia.Model.IOutputParameter> OutputParameters { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IExposedAction : IObject, BridaNia.Model.Logic.IAction {
        /// <summary>
        /// An exposed action is also a Logic.IAction. This interface adds only extended properties
        /// to it: CreateExtendedProperty makes a new one, and ExtendedProperties holds them.
        /// </summary>
        IExtendedProperty CreateExtendedProperty();
        ISequence<IExtendedProperty> ExtendedProperties { get; }
    }

    public partial interface IIntegration : IObject {
        IEnumerable<IPluginCallback> Callbacks { get; }
        IExtendedProperty CreateExtendedProperty();
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string Description { get; set; }
        ISequence<IExtendedProperty> ExtendedProperties { get; }
        /// <summary>
        /// The icon is held as a raw byte array with both a getter and a setter.
        /// </summary>
        byte[] Icon { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<IStructure> Structures { get; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IPluginCallback : IFlow {
        /// <summary>
        /// A callback is an IFlow, so it carries everything a flow declares, plus extended
        /// properties.
        /// </summary>
        IExtendedProperty CreateExtendedProperty();
        ISequence<IExtendedProperty> ExtendedProperties { get; }
    }

    public partial interface IService : IObject {
        /// <summary>
        /// This is not the IService that IKeyServices extends in Keys.cs. That name is resolved in
        /// BridaNia.Model, which does not import Logic.Integrations. This one lists its exposed
        /// actions only for reading.
        /// </summary>
        IEnumerable<IExposedAction> Actions { get; }
    }
}
