#region Header

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.PluginAPI.Commands;

#endregion

namespace ServiceStudio.Model
{
	public static partial class SMSWidgets
	{

		[ValidateContainment(true)]
		public sealed partial class ShowRecord : AbstractTopLevelWidget, IRecordCompositeWidget
		{
			#region Implementation

			#region Model State Interface


			#endregion Model State Interface

			#endregion Implementation

		} // End of ShowRecord
	}
}
