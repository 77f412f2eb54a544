/*
 * Maps the cell's own members onto the widget and widget-signature interfaces through explicit
 * implementations. Metadata and text resources are read from the cell, and metadata creation and
 * translation writes are passed on to the cell's own methods.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using IWidget = BridaNia.Model.UI.IWidget;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnAndRowSpan : AbstractCellWithColumnSpan, IWidget, IWidgetSignature, Interfaces.WebWidgetInterfaces.IAbstractCellWithColumnAndRowSpan
        {
            #region IWidget

            /// <summary>
            /// A new wrapper is built on each access, and it reads Metadata through the lambda, so
            /// it reflects the current metadata rather than a snapshot. The identity lambda treats
            /// each AbstractMetadata as an IMetadata.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);

            T IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created with this cell as its first argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            #endregion

            #region IWidgetSignature

            /// <summary>
            /// When TextResources is null, callers get an empty sequence instead of null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The interface's Culture is turned into a CultureInfo before it is handed on.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
        }
    }
}
