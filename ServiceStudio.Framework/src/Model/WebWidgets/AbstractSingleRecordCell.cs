/*
 * Exposes a single-record table cell through the BridaNia model interfaces. Explicit interface
 * members forward to the cell's own metadata, text resources and translation methods. The base
 * class's cell kind is mapped onto the single-record cell kind.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using WidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
	public abstract partial class AbstractSingleRecordCell : AbstractCellWithColumnAndRowSpan, WidgetInterfaces.IAbstractSingleRecordCell
	{
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
		{
			get
			{
				// A new wrapper is built on each read. Its lambda reads Metadata at the time the
				// sequence is used, so later changes show through. Each item passes through
				// unchanged.
				return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
			}
		}

		T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
		{
			// The cell is passed as the owner of the created metadata object.
			return ModelFactory.Create<T>(this, null, name, managedBy);
		}

		global::System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
		{
			get
			{
				// When the cell has no text resources, the null-conditional yields null. The next
				// line then turns that into an empty sequence, so callers never receive null.
				global::System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
				return resources ?? global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
			}
		}

		void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
		{
			// The interface gives a BridaNia Culture, which is converted to a CultureInfo before
			// it reaches the cell's own translation method.
			CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
		}

		void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}

		public abstract AbstractSingleRecordCellKind AbstractSingleRecordCellKind { get; }

		/// <summary>
		/// Sealed so that subclasses choose their kind only through AbstractSingleRecordCellKind.
		/// The base-class kind is always that same object.
		/// </summary>
		public sealed override AbstractCellWithColumnAndRowSpanKind AbstractCellWithColumnAndRowSpanKind
		{
			get { return AbstractSingleRecordCellKind; }
		}
	}
}
}
