/*
 * Exposes the ListRecords widget through plugin-facing interfaces by forwarding each member to the
 * widget's own model members. Metadata and text resources are wrapped or defaulted, translation
 * calls convert their arguments, and design mode is cast between the two DesignMode enumerations.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Communication.Rest;
    using BridaNia.FrameworkExtensions;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Verify;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive;

    public static partial class WebWidgets
    {
        public sealed partial class ListRecords : AbstractTopLevelWidget, IListRecords, IListRecordsWidget
        {
            #region IWidget

            /// <summary>
            /// The sequence reads this.Metadata through a delegate and returns each item unchanged
            /// as IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

            /// <summary>
            /// New metadata is created through ModelFactory with this widget as its owner.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

            #endregion IWidget

            #region IWidgetSignature

            /// <summary>
            /// Returns an empty sequence when the widget has no text resources or their Resources
            /// list is null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // The plugin Culture is converted to a CultureInfo before the translation is
                // stored.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion IWidgetSignature

            #region IListRecordsWidget

            /// <summary>
            /// Design mode is converted between the two enumerations by casting, so it relies on
            /// their members sharing the same underlying values.
            /// </summary>
            DesignMode IListRecordsWidget.DesignMode { get => (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; set => this.DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value; }
            BridaNia.Model.IExpression IListRecordsWidget.EmptyMessage => this.EmptyMessage;
            void IListRecordsWidget.SetEmptyMessage(string value) => SetEmptyMessage(value);
            string IListRecordsWidget.EmptyMessageStyle { get => EmptyMessageStyle; set => EmptyMessageStyle = value; }
            BridaNia.Model.IExpression IListRecordsWidget.LineCount => this.LineCount;

            #endregion IListRecordsWidget
        }
    }
}
