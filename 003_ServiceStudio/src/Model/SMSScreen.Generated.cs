using BridaNia.Model;
using BridaNia.C5;
using C5;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Coverage.Tracking;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Debugger.Help;
using ServiceStudio.HelpAuthoring;
using ServiceStudio.Import;
using ServiceStudio.Model.Helpers;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Helpers.Modifications;
using ServiceStudio.Model.Order;
using ServiceStudio.ModifierApplication;
using ServiceStudio.ObjectKeyFields.Evaluator;
using ServiceStudio.ObjectKeys;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Reorganizer;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Commands.Helpers;
using ServiceStudio.Util;
using ServiceStudio.ComponentIdCommand;
using ServiceStudio.Model.Interfaces;
using NRNodes = CardServer.Model.Nodes;
namespace ServiceStudio.Model { 
	public static partial class Nodes {
	
		public sealed partial class SMSScreen: AbstractNonQueueSMSContentNode, ISMSDestinationWithUrl {
			
			#region AbstractKind generation

			/// <summary>
			/// Returns the single shared kind instance for SMSScreen. Kind checks can therefore
			/// compare by reference.
			/// </summary>
			public sealed override AbstractNonQueueSMSContentNodeKind AbstractNonQueueSMSContentNodeKind {
				get { return AbstractNonQueueSMSContentNodeKind<Nodes.SMSScreen.Kind>.Instance; }
			}
			#endregion AbstractKind generation
		}
			
	}
}
