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
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.UI.Web.Events {
    public partial interface IBuiltinEvent : IObject {
        /// <summary>
        /// Arguments is a read-only IEnumerable. Destination is typed IObjectSignature, whereas
        /// IOnChange, IOnClick and IOnNotify type their Destination as IObject.
        /// </summary>
        IEnumerable<IArgument> Arguments { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// The translation members take the same culture, id and value arguments as those on
        /// IContentSignature and IPreviousScreen.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        IObjectSignature Destination { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ILinkOnClick : IObject {
        /// <summary>
        /// ConfirmationMessage is a getter-only IExpression written through
        /// SetConfirmationMessage(string). Method and Validation are plain enum-typed properties
        /// with setters.
        /// </summary>
        IExpression ConfirmationMessage { get; }
        Method Method { get; set; }
        void SetConfirmationMessage(string value);
        Validation Validation { get; set; }
    }

    public partial interface IOnChange : IObject {
        /// <summary>
        /// Destination accepts any IObject. It is the single member each of IOnChange, IOnClick and
        /// IOnNotify declares.
        /// </summary>
        IObject Destination { get; set; }
    }

    public partial interface IOnClick : IObject {
        IObject Destination { get; set; }
    }

    public partial interface IOnNotify : IObject {
        IObject Destination { get; set; }
    }
}
