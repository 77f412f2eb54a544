/*
 * Implements the IFlow and IUIFlow interface members on WebFlow explicitly, forwarding each to the
 * flow's own property or method. Most are direct pass-throughs. Some adapt types: metadata is
 * wrapped in a sequence, the culture is converted to a CultureInfo, an incoming theme is cast, and
 * missing text resources become an empty sequence. CreateOnExceptionHandler builds a new
 * FlowExceptionHandlingFlow with this flow as its parent.
 */
namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using System;
    using System.Collections.Generic;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model;
    using BridaNia.Model;
    using System.Linq;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.NRNodes;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.PluginAPI.Commands;
    using BridaNia.Communication;
    using System.IO;
    using ServiceStudio.Common;
    using ServiceStudio.Model.NewRuntime;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.API;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile;
    using BridaNia.Model.Enumerations;

    public static partial class NRFlows {

        /// <summary>
        /// Represents a web flow
        /// </summary>
        public sealed partial class WebFlow : AbstractScreenFlow, IMobileFlow, IPassiveTopLevelReferenceableElement, ITopLevelReferenceableElementParent, IWebFlow, ServiceStudio.PluginAPI.Model.UI.IWebFlow {

            string BridaNia.Model.IFlow.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }

            string BridaNia.Model.IFlow.Description { get { return Description; } set { Description = value; } }

            string BridaNia.Model.IFlow.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }

            DateTime BridaNia.Model.IFlow.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }

            string BridaNia.Model.IFlow.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }

            DateTime BridaNia.Model.IFlow.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }

            IEnumerable<string> BridaNia.Model.IFlow.TextResourcesIds { get { return GetTextResourcesIds(); } }

            /// <summary>
            /// Each get creates a new wrapper whose factory lambda re-reads Metadata each time it
            /// is called. The identity conversion c =&gt; c treats each AbstractMetadata as an
            /// IMetadata.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.IFlow.Metadata { get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); } }

            /// <summary>
            /// Returns an empty sequence when TextResources is null or its Resources is null.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.IFlow.TextResources { get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }

            /// <summary>
            /// Delegates to ModelFactory with this flow as the parent, null as the second argument,
            /// and the given name and managedBy.
            /// </summary>
            T BridaNia.Model.IFlow.CreateMetadata<T>(string name, string managedBy) {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlow.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlow.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// The setter passes the incoming theme to TryCast, asking for an AbstractTheme and
            /// naming the property "Theme".
            /// </summary>
            IThemeSignature BridaNia.Model.UI.IUIFlow.Theme { get { return Theme; } set { Theme = this.TryCast<NewRuntime.AbstractTheme>(value, "Theme"); } }

            BridaNia.Model.UI.IOnExceptionAction BridaNia.Model.UI.IUIFlow.OnExceptionHandler { get { return FlowExceptionHandler; } }

            /// <summary>
            /// Uses the WebFlow constructor overload, which casts this flow to the parent interface
            /// and then runs OnAfterInit under the write lock.
            /// </summary>
            BridaNia.Model.UI.IOnExceptionAction BridaNia.Model.UI.IUIFlow.CreateOnExceptionHandler(string name) { return new NRFlows.FlowExceptionHandlingFlow(this, name); }
        }
    }
}
