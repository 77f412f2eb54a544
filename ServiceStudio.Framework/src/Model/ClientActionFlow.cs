/*
 * ClientActionFlow is the sealed concrete client action, built on AbstractClientActionFlow and
 * marked as an object with a model folder. Several IFlow members are implemented explicitly here:
 * a fresh SequenceOfModelObjects over Metadata on each access, text resources with an empty
 * fallback, and metadata creation with a null key. Translation calls forward to the model's own
 * methods, with the Culture enum converted to a CultureInfo first.
 */
using System.Linq;
using System.Collections.Generic;
using BridaNia.Model;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.Model.Logic;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using SurrogateHashMap = System.Collections.Generic.Dictionary<string, int>;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        /// <summary>
        /// Represents a client action, triggered from the client side.
        /// </summary>
        public sealed partial class ClientActionFlow : AbstractClientActionFlow, BridaNia.Model.IFlow, Interfaces.IObjectWithModelFolder
        {
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlow.Metadata => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            /// <summary>
            /// A null TextResources yields an empty sequence, so API callers never get null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlow.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy) => API.ModelFactory.Create<T>(this, null, name, managedBy);
            /// <summary>
            /// The culture is converted with the ToCultureInfo extension method before the
            /// CultureInfo overload is called.
            /// </summary>
            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            /// <summary>
            /// Passes the id and behavior straight through to CreateOrUpdateTranslationBehavior,
            /// which creates the entry or updates an existing one.
            /// </summary>
            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
    }
}
