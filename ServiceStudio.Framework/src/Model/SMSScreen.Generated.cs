/*
 * Ties each screen node to its kind object by overriding the kind accessor; the kind's type
 * argument is the nested Kind class, which defines the screen's tag, display name, icon, property
 * list and child collections.
 */
using BridaNia.Model;
using C5;
using C5;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model { 
	public static partial class Nodes {
	
		public sealed partial class SMSScreen: AbstractNonQueueSMSContentNode, ISMSDestinationWithUrl {
			
			#region AbstractKind generation

			/// <summary>
			/// Returns the single shared kind instance for SMSScreen. Kind checks can therefore
			/// compare by reference.
			/// </summary>
			public sealed override AbstractNonQueueSMSContentNodeKind AbstractNonQueueSMSContentNodeKind {
				// Instance is a static member of the generic class closed over the nested Kind,
				// and C# keeps separate statics for each closed generic type.
				get { return AbstractNonQueueSMSContentNodeKind<Nodes.SMSScreen.Kind>.Instance; }
			}
			#endregion AbstractKind generation
		}
			
	}
}
