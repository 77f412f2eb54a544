/*
 * Adds explicit interface members to the If widget that expose its metadata, text resources and
 * translations through the BridaNia widget interfaces, by delegating to existing members.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region Web Blocks

        public sealed partial class If :
            AbstractTopLevelWidget,
            BridaNia.Model.UI.Web.Widgets.IIfWidget,
            Interfaces.WebWidgetInterfaces.IIf                                 

        {
            /// <summary>
            /// Wraps the Metadata collection in a sequence view; the identity selector passes each
            /// element through unchanged.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata =>
            new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) =>
                ModelFactory.Create<T>(this, null, name, managedBy);

            #region IWidgetSignature Members

            /// <summary>
            /// A null TextResources yields an empty sequence instead of null.
            /// </summary>
            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// Converts the culture to CultureInfo, then delegates to the existing translation
            /// method.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            #endregion
        }

        #endregion //Web Blocks
    }
}
