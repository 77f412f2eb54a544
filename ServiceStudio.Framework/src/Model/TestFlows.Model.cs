#pragma warning disable 612,618
#pragma warning disable 109

using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

using BridaNia.Model;

namespace ServiceStudio.Model {
	/// <summary>
	/// Static container whose nested classes are the model element types of this module; it holds
	/// no state of its own, so members are reached through the nested types.
	/// </summary>
	public static partial class TestFlows {
		/// <summary>
		/// The number passed to ModelObject identifies this element type to the metamodel, so
		/// changing it would stop existing models from resolving to this class. Being sealed,
		/// TestCase cannot be extended, and it implements IObjectWithModelFolder so instances can
		/// be placed in model folders.
		/// </summary>
		[ModelObject(
			15798,
			typeof(IObjectWithModelFolder))]
		public sealed partial class TestCase : AbstractTestCase, IObjectWithModelFolder {
			#region Model Properties
			#endregion

			#region Model Relations
			#endregion

			#region Model Functionalities
			#endregion

			#region Model Translations
			#endregion

			#region Model Extensions
			#endregion

			#region Model Defaults
			#endregion

			#region Model Fields
			#endregion
		}

		#region Intrinsic Functions
		#endregion
	}
}
