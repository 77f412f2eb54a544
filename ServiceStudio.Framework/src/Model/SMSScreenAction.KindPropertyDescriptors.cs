using System.Collections.Generic;
using System.Linq;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model {
	public static partial class Flows {
		/// <summary>
		/// Represents a SMS screen action flow in BridaNia
		/// </summary>
		/// <summary>
		/// Registers SMSScreenAction as a designer element whose root name defaults to
		/// "SendSMS_Action"; the same root name is used by the element selector below, so the two
		/// lists have to change together.
		/// </summary>
		[ServiceComponentToBeRenamed(Name = SMSScreenActionMetadata.Name,
		    Supertype = AbstractScreenActionFlowMetadata.Name,
		    Interfaces = new Type[] { typeof(ISMSDestination) },
		    Category = typeof(ActionsCategory),
		    HasPropertiesEditor = typeof(SMSScreenAction),
		    DefaultRootNames = new string[] {"SendSMS_Action"}
		   )]
		[ESpaceElementSelector(Category = "Actions", RootNames = new string[] { "SendSMS_Action" })]
		[CanBePrimaryKey(Yes = true)]
		public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ISMSDestination {

			/// <summary>
			/// Kind of a SMS screen action flow node
			/// </summary>
			new public sealed partial class Kind : AbstractScreenActionFlowKind<Kind> {

				/// <summary>
				/// Describes SMS screen action flow properties which can be assigned.
				/// </summary>
				/// <remarks>
				/// Includes all properties from <see cref="AbstractScreenActionFlow.GetAssignablePropertyDescriptors"/>
				/// plus all properties from <see cref="AbstractFlow.GetAssignablePropertyDescriptors"/>
				/// </remarks>
				/// <value>Enumerable of assignable property descriptors.</value>
				protected override IEnumerable<global::BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> PropertyDescriptors {
					// The getter is an iterator, so the three base sources are read again on every
					// enumeration and nothing is cached. Items come in a fixed order, AbstractFlow
					// first, then AbstractActionFlow, then AbstractScreenActionFlow; nothing here
					// removes a descriptor that two sources both yield.
					get {
						//ADD properties from AbstractFlow
						foreach(var item in AbstractFlow.GetAssignablePropertyDescriptors())
							yield return item;
						//ADD properties from AbstractActionFlow
						foreach(var item in Flows.AbstractActionFlow.GetAssignablePropertyDescriptors())
							yield return item;
						//ADD properties from AbstractScreenActionFlow
						foreach(var item in Flows.AbstractScreenActionFlow.GetAssignablePropertyDescriptors())
							yield return item;
					}
				}
			}
		}
	}
}
