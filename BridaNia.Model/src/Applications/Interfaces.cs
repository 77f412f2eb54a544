// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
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
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Applications {
    public partial interface IModule : IDisposable {
        /// <summary>
        /// Key is typed as IKey here, while IModuleSignature exposes ModuleKey as a plain string.
        /// </summary>
        IKey Key { get; }
        string ActivationCode { get; }
        /// <summary>
        /// Name can be set through IModule, while Key and ActivationCode are read-only.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Both Save overloads take the same history flag. This one returns a byte array, and the
        /// next one takes a path and returns nothing.
        /// </summary>
        byte[] Save(bool addEntryToVersionHistory);
        void Save(string path, bool addEntryToVersionHistory);
    }

    public partial interface IModuleSignature : IObjectSignature {
        string ModuleKey { get; }
        string Name { get; }
        BridaNia.MetaModel.Enumerations.ModuleKind ModuleKind { get; }
        string Description { get; }
        /// <summary>
        /// Two members carry signature data, a Guid and a byte array, and nothing here ties one to
        /// the other.
        /// </summary>
        Guid SignatureHash { get; }
        byte[] SignatureBinary { get; }
        BridaNia.RuntimeCommon.JQueryVersion JQueryVersion { get; }
        byte[] Icon { get; }
        /// <summary>
        /// ModuleKind and ModuleType use the fully qualified BridaNia.MetaModel.Enumerations types,
        /// so ModuleType is not the SegmentationKind enum of BridaNia.Model.Plugins.
        /// </summary>
        BridaNia.MetaModel.Enumerations.SegmentationKind ModuleType { get; }
        string ExtensibilityConfigurations { get; }
        string ApplicationKey { get; }
        string DatabaseName { get; }
    }
}
