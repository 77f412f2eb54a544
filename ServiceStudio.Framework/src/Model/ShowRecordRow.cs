/*
 * Exposes a ShowRecord row through the BridaNia widget and row interfaces by implementing those
 * interfaces explicitly. Each collection member wraps or filters one of the row's own collections
 * (Metadata, Cells, ExtendedProperties, TextResources) instead of copying it. Each create or
 * translation member forwards to the row's own factory, constructor or translation method,
 * converting keys and cultures on the way.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.UI.Web;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.HtmlModel;
    using C5;

	public static partial class WebWidgets
	{

        /// <summary>
        /// Class representing a ShowRecord Row.
        /// </summary>
        public sealed partial class ShowRecordRow : AbstractSingleRecordRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IShowRecordRow, BridaNia.Model.UI.Web.Widgets.IRowWidget, ServiceStudio.Model.Interfaces.IParent<ShowRecordCell>
        {

            /// <summary>
            /// The metadata of this row.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // The wrapper receives a delegate to the Metadata collection, not the
                    // collection itself. The identity projection types each AbstractMetadata
                    // element as IMetadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, metadata => metadata);
                }
            }

            /// <summary>
            /// Creates a new metadata object for this row.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Builds the metadata through ModelFactory with this row as owner and null as the
                // second argument; managedBy travels inside an object array passed after the name.
                return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            /// <summary>
            /// The text resources of this row.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // Either TextResources or its Resources may be null, and both cases collapse
                    // to an empty sequence, so callers can enumerate the result without a null
                    // check.
                    IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The BridaNia Culture enumeration value becomes a CultureInfo before the call
                // reaches the row's own CreateOrUpdateTranslation overload.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Forwards the id and behavior unchanged to the row's own translation behavior
                // method.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// The cells of this row.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.UI.Web.Widgets.ICellWidget> BridaNia.Model.UI.Web.Widgets.IRowWidget.Cells
            {
                get
                {
                    // Same wrapping as Metadata: a delegate to Cells, with each ShowRecordCell
                    // exposed as ICellWidget.
                    return new SequenceOfModelObjects<BridaNia.Model.UI.Web.Widgets.ICellWidget, ShowRecordCell>(() => Cells, cell => cell);
                }
            }

            /// <summary>
            /// The extended properties of this row.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> BridaNia.Model.UI.Web.Widgets.IRowWidget.ExtendedProperties
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, property => property);
                }
            }

            /// <summary>
            /// Creates a new cell for this row.
            /// </summary>
            /// 
            /// <param name="name">
            /// The name of the new cell.
            /// </param>
            /// <param name="key">
            /// The key that the new object should have.
            /// </param>
            /// 
            /// <returns>
            /// The new cell.
            /// </returns>
            BridaNia.Model.UI.Web.Widgets.ICellWidget BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateCell(string name, BridaNia.Model.IKey key)
            {
                // ToObjectKey converts the interface key to an ObjectKey, and the cell is built
                // with this row as its parent and the caller's name.
                return new ShowRecordCell(this, ToObjectKey(key), name);
            }

            /// <summary>
            /// Creates a new extended property for this row.
            /// </summary>
            BridaNia.Model.IExtendedProperty BridaNia.Model.UI.Web.Widgets.IRowWidget.CreateExtendedProperty()
            {
                // The upcast to AbstractRow only decides which ExtendedProperty constructor
                // overload is chosen.
                return new ExtendedProperty((AbstractRow)this);
            }

            IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells
            {
                get
                {
                    // OfType both filters and casts, so a cell that does not implement
                    // ICellWidgetSignature is skipped. The query is lazy and reads Cells again on
                    // every enumeration.
                    return Cells.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>();
                }
            }

            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties
            {
                get
                {
                    // Same lazy filtering as the Cells member, applied to the row's extended
                    // properties.
                    return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
                }
            }

		}

	}
}
