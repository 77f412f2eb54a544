/*
 * Gives the comment widget its design mode and expand state. Design mode counts as on only for the
 * Rich mode, and the expanded flag lives in a private field that raises a view-state change notice
 * when it actually flips.
 */
using System.Drawing;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using SRModel = ServiceStudio.Model.HtmlModel;
using BasicWidgetInterfaces = ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ObjectSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;
using ObjectWithIdentifier = ServiceStudio.WeakReferences.IObjectWithIdentifier;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.DragDrop;
using ServiceStudio.ServerCommunications;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		
		public sealed partial class Comment
		{
			#region Static members


			#endregion
			
			
			#region IWidgetWithDesignMode Implementation
			

			public bool IsInDesignMode => DesignMode == CommentDesignMode.Rich;
			
			#endregion

			#region IExpandableWidget Implementation
			
			private bool _expanded;

			public bool Expanded
			{
				get => _expanded;
				set
				{
					// Assigning the current value does nothing, so redundant writes raise no
					// change notice.
					if(_expanded != value)
					{
						_expanded = value;
						// The second argument is the negation of the new value: true when
						// collapsing, false when expanding.
						ObjectChanged(PropertyTag.ViewState, !value);
					}
				}
			}

			#endregion

			#region IWidgetWithEditableText Implementation

			#endregion
		}
	}
}
