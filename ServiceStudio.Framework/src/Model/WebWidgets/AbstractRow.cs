/*
 * Supplies the extended-property names a row widget offers as suggestions: the suggestions shared
 * by all widgets, followed by any registered for the kind key used below.
 */
using System.Collections.Generic;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using WidgetInterfaces = ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
	public abstract partial class AbstractRow : AbstractServerWebWidget
	{
		public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
		{
			// The kind-specific lookup falls back to an empty array, so a kind with no entry
			// yields only the common suggestions. Common names always come first in the sequence.
			return PropertyDescriptor.WidgetCommonExtendedPropertiesSuggestions.Concat(
				PropertyDescriptor.WidgetExtendedPropertiesSuggestionsByKind.GetValueOrDefault(AbstractRowKind<TableRow.Kind>.Instance, EmptyArray<string>.Instance));
		}
	}
}
}
