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

			/// <summary>
			/// Lists what this widget contains: everything the base class yields, then the Type and
			/// MasterEntity objects when they are set. Anything that walks the contents sees the
			/// base contents first.
			/// </summary>
			public override IEnumerable<AbstractObject> Contents
			{
				get
				{
					foreach( AbstractObject o in base.Contents ) yield return o;
					// Null members are skipped, so an unset Type or MasterEntity never appears in
					// the sequence.
					if( Type != null ) yield return Type;
					if( MasterEntity != null ) yield return MasterEntity;
				}
			}

			#endregion Model State Interface

			#endregion Implementation

		} // End of ShowRecord
	}
}
