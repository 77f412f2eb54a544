/*
 * Exposes the column-span cell through the IWidget and IWidgetSignature interfaces by forwarding
 * each explicit member to the cell's own members. Metadata is handed out as a sequence view over
 * the cell's Metadata. New metadata is created through ModelFactory with this cell passed as the
 * parent. The translation members adapt their arguments, such as turning a model Culture into a
 * CultureInfo, and then call the class methods that do the work.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using IWidget = BridaNia.Model.UI.IWidget;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan : AbstractCell, IWidget, IWidgetSignature, Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnSpan
        {
            #region IWidget

            /// <summary>
            /// The metadata sequence is rebuilt on every read and reads Metadata through a delegate
            /// each time.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Passes this cell as the first argument, so the created metadata is attached under
            /// the cell.
            /// </summary>
            T IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The name and managedBy values are passed through unchanged.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            #region IWidgetSignature

            /// <summary>
            /// A cell with no text resources yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            /// <summary>
            /// The interface takes a model Culture, while the class method takes a CultureInfo, so
            /// the culture is converted before the call.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Only the method name differs; the id and behavior are forwarded as given.
            /// </summary>
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
        }
    }
}
