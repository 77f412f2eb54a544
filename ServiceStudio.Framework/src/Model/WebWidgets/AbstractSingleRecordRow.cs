/*
 * Exposes a single-record table row through the BridaNia model interfaces. Explicit interface
 * members forward to the row's own metadata, text resources and translation methods. The base row
 * kind is mapped onto the single-record row kind.
 */
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using WidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.MetaModel.Enumerations;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
	public abstract partial class AbstractSingleRecordRow : AbstractRow, WidgetInterfaces.IAbstractSingleRecordRow
	{
		BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
		{
			get
			{
				// A new wrapper is built on each read. Its lambda reads Metadata when the sequence
				// is used, so later changes show through.
				return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
			}
		}

		T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
		{
			// The row is passed as the owner of the created metadata object.
			return ModelFactory.Create<T>(this, null, name, managedBy);
		}

		global::System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
		{
			get
			{
				// A row without text resources yields an empty sequence instead of null.
				global::System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
				return resources ?? global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
			}
		}

		void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
		{
			// Converts the BridaNia Culture to a CultureInfo before calling the row's own
			// translation method.
			CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
		}

		void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
		{
			CreateOrUpdateTranslationBehavior(id, behavior);
		}

		public abstract AbstractSingleRecordRowKind AbstractSingleRecordRowKind { get; }

		/// <summary>
		/// Sealed so that subclasses set their kind only through AbstractSingleRecordRowKind.
		/// </summary>
		public sealed override AbstractRowKind AbstractRowKind
		{
			get { return AbstractSingleRecordRowKind; }
		}
	}
}
}
