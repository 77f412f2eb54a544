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

			public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>, IBuiltinWidgetKind, IWidgetKind, IDraggableType
			{
				private static readonly Icon _icon;
				public override string TagName => "WebWidgets.Comment";

				public override string DisplayName => "Comment";

				public override Icon Icon => _icon;

				public override bool IsAdvanced => true;

				/// <summary>
				/// Loading and merging both build the comment from its key, while placing it in the
				/// designer builds it from the parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new Comment(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Comment(key);
				}

				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new Comment(parent);
				}

				public override int PropertyHelpId => 30083;

				public override string DocName => "Comment";

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass =>
					BridaNia.Model.Implementation.SoftwareUnitClass.Comment;
			}

			#endregion
			
			
			#region IWidgetWithDesignMode Implementation
			
			private int _designMode;

			/// <summary>
			/// Only the Rich mode counts as design mode; every other CommentDesignMode value
			/// reports false.
			/// </summary>
			public bool IsInDesignMode => DesignMode == CommentDesignMode.Rich;
			
			#endregion

			#region IExpandableWidget Implementation
			
			private bool _expanded;

			public bool Expanded
			{
				get => _expanded;
				set
				{
					if(_expanded != value)
					{
						_expanded = value;
						// The previous value of a bool is always its negation, so !value is passed
						// as the prior state instead of keeping a copy. The equality guard above
						// makes this hold.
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
