/*
 * Describes a placeholder widget with its own child widgets and a template name. It can iterate,
 * and IteratedListProperty gives the record list property it iterates over.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebCustomPlaceholderWidget:IWidget
	{
		System.Collections.Generic.IEnumerable<ServiceStudio.Model.AbstractWidget> ChildWidgets { get; }
		bool IsIteratorPlaceholder { get; }
		RecordListProperty IteratedListProperty { get; }
		string TemplateName { get; }
	}
}
