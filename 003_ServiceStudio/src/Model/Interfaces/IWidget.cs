using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Base.Expression;
using ServiceStudio.Base;
using ServiceStudio.Validation;
using ServiceStudio.Model.Format;
using ServiceStudio.Model.Expression;
using ServiceStudio.Generation;
using ServiceStudio.Localization;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model;
using ServiceStudio.ExtensionMethods;
using ServiceStudio.Icons;
using ServiceStudio.Framework.TabControl;
using ServiceStudio.Framework.Validation;
using ServiceStudio.Model.Properties;
using ServiceStudio.Framework.DiffModels;
using ServiceStudio.Localization.ModelTranslation;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors.Generation;

namespace ServiceStudio.Model.Interfaces
{
	/// <summary>
	/// Webblock widget.
	/// </summary>
	public interface IWidget:IContentObject
	{
		/// <summary>
		/// The element that contains this widget.
		/// </summary>
		IWidgetOwner Owner { get; }
		/// <summary>
		/// Returns whether this widget behaves as the given type T, which can be true even when the
		/// widget does not implement T directly.
		/// </summary>
		bool BehavesAs<T>() 
			where T:class;
	}
}
