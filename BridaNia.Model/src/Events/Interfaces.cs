// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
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
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Events {
    /// <summary>
    /// A plug-in's handler of model events; the model creates every non-abstract implementation it finds
    /// and tells it about each object that is created, deleted, merged, imported or renamed.
    /// </summary>
    public partial interface IModelEventsHandler {
        void CreatedObject(IObject obj);
        void DeletingObject(IObject obj);
        void DeletedObject(IObject obj);
        void MergedObject(IObject obj);
        void FixOnImport(IObject obj);
        void ChangingName(IObject obj);
    }
}
