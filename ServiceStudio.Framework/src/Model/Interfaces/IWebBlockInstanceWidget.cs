/*
 * Describes a widget that uses a web block. It names the source block and its property descriptor,
 * lists arguments, reports a design mode and pairs block placeholders with arguments.
 */
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWebBlockInstanceWidget:IWidget, IPlaceholdersConsumer
	{
		IWebBlock SourceWebBlock { get; }
		PropertyDescriptor SourceWebBlockPropertyDescriptor { get; }
		IEnumerable<IArgumentWithoutParameter> InputArguments { get; }
		BridaNia.Model.Implementation.Enumerations.DesignMode GetDesignMode();
		/// <summary>
		/// Takes a placeholder from the source block, of the same type as IWebBlock.Placeholders,
		/// and returns this instance's argument widget for it.
		/// </summary>
		IPlaceholderArgumentWidget GetCorrespondingPlaceholderArgument(IPlaceholderWidget widget);
		void SynchronizeArguments();
	}
}
