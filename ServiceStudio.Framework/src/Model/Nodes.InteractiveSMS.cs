/*
 * Holds the three properties that only an InteractiveSMS node has: a message priority, a delivery
 * report setting and a large account phone, plus the large account's previous value. Each property
 * pairs a backing field with a static PropertyMetadata. The first three also have a static
 * default-value check that compares the current value with the matching default. The nested
 * PropertyAccessors singleton gives framework code typed get and set calls through the properties
 * and straight to the backing fields, plus the defaults and metadata for each property.
 */
namespace ServiceStudio.Model {

	public static partial class Nodes {

		public sealed partial class InteractiveSMS : Nodes.AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestination, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IServerScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithLabeledNavigationLinks, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer
		 {
			#region Priority

			public BridaNia.Model.Implementation.Enumerations.Priority Priority
			{
				get
				{
					return _priority;
				}
				// Writes only when the new value differs, so setting the current value is a no-op;
				// the setter does nothing beyond that assignment.
				set
				{
					if (_priority != value)
					{
						_priority = value;
					}
				}
			}
			
			/// <summary>
			/// Starts at the metadata default, which is empty (string.Empty), so the enum's zero
			/// value; InitializeDefaultValues then sets PriorityDefaultValue on a new node.
			/// </summary>
			private BridaNia.Model.Implementation.Enumerations.Priority _priority = default(BridaNia.Model.Implementation.Enumerations.Priority);

			/// <summary>
			/// Built once at type initialisation and kept in a static field, so the same delegate
			/// wrapping PriorityMetadataIsDefaultValue is reused for every node.
			/// </summary>
			private static InteractiveSMSisDefaultValueFunc PriorityMetadataIsDefaultValueFunc = new InteractiveSMSisDefaultValueFunc(PriorityMetadataIsDefaultValue);
			
			/// <summary>
			/// Shared by every InteractiveSMS node; the other three metadata objects in this file
			/// use the same argument list, and only the name strings differ.
			/// </summary>
			public static readonly PropertyMetadata PriorityPropertyMetadata = new PropertyMetadata("Priority", "Priority", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			/// <summary>
			/// Signature of the default checks: they take any IObject and cast it to
			/// InteractiveSMS, so passing another object type throws InvalidCastException.
			/// </summary>
			private delegate bool InteractiveSMSisDefaultValueFunc(ServiceStudio.Model.Interfaces.IObject obj);
			
			private static bool PriorityMetadataIsDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
				// True when Priority equals PriorityDefaultValue. For example, a node whose
				// priority was changed and then set back to the default counts as default again,
				// since only the current value is compared.
				return (((Nodes.InteractiveSMS)(obj)).Priority) == (((Nodes.InteractiveSMS)(obj)).PriorityDefaultValue);
			}
			
			
			#endregion

			#region DeliveryReport

			public BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReport
			{
				get
				{
					return _deliveryReport;
				}
				set
				{
					// Same equality guard as Priority: an unchanged value leaves the field
					// untouched.
					if (_deliveryReport != value)
					{
						_deliveryReport = value;
					}
				}
			}
			
			private BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance _deliveryReport = default(BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance);

			private static InteractiveSMSisDefaultValueFunc DeliveryReportMetadataIsDefaultValueFunc = new InteractiveSMSisDefaultValueFunc(DeliveryReportMetadataIsDefaultValue);

			public static readonly PropertyMetadata DeliveryReportPropertyMetadata = new PropertyMetadata("DeliveryReport", "DeliveryReport", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			
			private static bool DeliveryReportMetadataIsDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
				// Compares the stored setting with DeliveryReportDefaultValue in the same way as
				// the Priority check.
				return (((Nodes.InteractiveSMS)(obj)).DeliveryReport) == (((Nodes.InteractiveSMS)(obj)).DeliveryReportDefaultValue);
			}
			
			
			#endregion
			
			#region LargeAccount
			
			/// <summary>
			/// Keeps the previous large account value as a separate property with its own metadata;
			/// unlike the other three, it has no static default-value check.
			/// </summary>
			public PreviousValue PreviousLargeAccountValue
			{
				get
				{
					return _previousLargeAccountValue;
				}
				set
				{
					// The != test uses whatever equality PreviousValue defines, and the field is
					// replaced only when that test says the values differ.
					if (_previousLargeAccountValue != value)
					{
						_previousLargeAccountValue = value;
					}
				}
			}
			
			/// <summary>
			/// The metadata DefaultValue is empty, which stands for null here (as in the accessor
			/// below), so a new node has no phone and no subscription.
			/// </summary>
			private Nodes.ApplicationPhone _largeAccount = null;
			private PreviousValue _previousLargeAccountValue = null;

			/// <summary>
			/// Always null, so LargeAccountMetadataIsDefaultValue comes down to comparing
			/// LargeAccount with null.
			/// </summary>
			public Nodes.ApplicationPhone LargeAccountDefaultValue => null;

			private static InteractiveSMSisDefaultValueFunc LargeAccountMetadataIsDefaultValueFunc = new InteractiveSMSisDefaultValueFunc(LargeAccountMetadataIsDefaultValue);

			public static readonly PropertyMetadata LargeAccountPropertyMetadata = new PropertyMetadata("LargeAccount", "LargeAccount", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			
			private static bool LargeAccountMetadataIsDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
				return (((Nodes.InteractiveSMS)(obj)).LargeAccount) == (((Nodes.InteractiveSMS)(obj)).LargeAccountDefaultValue);
			}
			
			/// <summary>
			/// Metadata only: no default-check delegate exists for this property, and
			/// PropertyAccessors reports its default as null.
			/// </summary>
			public static readonly PropertyMetadata PreviousLargeAccountValuePropertyMetadata = new PropertyMetadata("PreviousLargeAccountValue", "PreviousLargeAccountValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
			#endregion


			/// <summary>
			/// Stateless helper whose members all take the node as an argument, so the single
			/// Instance can serve every node.
			/// </summary>
			[System.Serializable]
			internal sealed class PropertyAccessors {
                public static readonly PropertyAccessors Instance;
                /// <summary>
                /// Creates Instance before the first access to any static member, so Instance is
                /// never null when read.
                /// </summary>
                static PropertyAccessors()
                {
                    Instance = new PropertyAccessors();
                }
                public PropertyAccessors() { }
                internal BridaNia.Model.Implementation.Enumerations.Priority GetPriority(Nodes.InteractiveSMS obj) {
                    return obj.Priority;
                }
                /// <summary>
                /// Goes through the Priority setter, so the equality guard applies;
                /// SetPriorityField further down writes _priority directly instead.
                /// </summary>
                internal void SetPriority(Nodes.InteractiveSMS obj, BridaNia.Model.Implementation.Enumerations.Priority val) {
                    obj.Priority = val;
                }
                internal BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance GetDeliveryReport(Nodes.InteractiveSMS obj) {
                    return obj.DeliveryReport;
                }
                internal void SetDeliveryReport(Nodes.InteractiveSMS obj, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance val) {
                    obj.DeliveryReport = val;
                }
                internal Nodes.ApplicationPhone GetLargeAccount(Nodes.InteractiveSMS obj) {
                    return obj.LargeAccount;
                }
                /// <summary>
                /// Assigns through the LargeAccount property, so whatever that setter does runs;
                /// SetLargeAccountField skips it.
                /// </summary>
                internal void SetLargeAccount(Nodes.InteractiveSMS obj, Nodes.ApplicationPhone val) {
                    obj.LargeAccount = val;
                }
                internal PreviousValue GetPreviousLargeAccountValue(Nodes.InteractiveSMS obj) {
                    return obj.PreviousLargeAccountValue;
                }
                internal void SetPreviousLargeAccountValue(Nodes.InteractiveSMS obj, PreviousValue val) {
                    obj.PreviousLargeAccountValue = val;
                }
                /// <summary>
                /// Boxes the node's own PriorityDefaultValue; the cast through object throws
                /// InvalidCastException when obj is not an InteractiveSMS.
                /// </summary>
                internal object GetPriorityDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
                    return (object)((Nodes.InteractiveSMS)(object)obj).PriorityDefaultValue;
                }
                /// <summary>
                /// The node argument is not read: every node shares the one static metadata object.
                /// </summary>
                internal PropertyMetadata GetPriorityMetadata(Nodes.InteractiveSMS o) {
                    return Nodes.InteractiveSMS.PriorityPropertyMetadata;
                }
                internal object GetDeliveryReportDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
                    return (object)((Nodes.InteractiveSMS)(object)obj).DeliveryReportDefaultValue;
                }
                internal PropertyMetadata GetDeliveryReportMetadata(Nodes.InteractiveSMS o) {
                    return Nodes.InteractiveSMS.DeliveryReportPropertyMetadata;
                }
                /// <summary>
                /// Returns null without reading obj, matching LargeAccountDefaultValue.
                /// </summary>
                internal object GetLargeAccountDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
                    return null;
                }
                internal PropertyMetadata GetLargeAccountMetadata(Nodes.InteractiveSMS o) {
                    return Nodes.InteractiveSMS.LargeAccountPropertyMetadata;
                }
                internal object GetPreviousLargeAccountValueDefaultValue(ServiceStudio.Model.Interfaces.IObject obj) {
                    return null;
                }
                internal PropertyMetadata GetPreviousLargeAccountValueMetadata(Nodes.InteractiveSMS o) {
                    return Nodes.InteractiveSMS.PreviousLargeAccountValuePropertyMetadata;
                }
                /// <summary>
                /// The Field accessors from here on read and write the backing fields directly,
                /// skipping the property getters and setters.
                /// </summary>
                internal BridaNia.Model.Implementation.Enumerations.Priority GetPriorityField(Nodes.InteractiveSMS obj) {
                    return obj._priority;
                }
                internal void SetPriorityField(Nodes.InteractiveSMS obj, BridaNia.Model.Implementation.Enumerations.Priority val) {
                    obj._priority = val;
                }
                internal BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance GetDeliveryReportField(Nodes.InteractiveSMS obj) {
                    return obj._deliveryReport;
                }
                internal void SetDeliveryReportField(Nodes.InteractiveSMS obj, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance val) {
                    obj._deliveryReport = val;
                }
                internal Nodes.ApplicationPhone GetLargeAccountField(Nodes.InteractiveSMS obj) {
                    return obj._largeAccount;
                }
                internal void SetLargeAccountField(Nodes.InteractiveSMS obj, Nodes.ApplicationPhone val) {
                    // Leaves _previousLargeAccountValue as it is; the two fields are set
                    // independently.
                    obj._largeAccount = val;
                }
                internal PreviousValue GetPreviousLargeAccountValueField(Nodes.InteractiveSMS obj) {
                    return obj._previousLargeAccountValue;
                }
                internal void SetPreviousLargeAccountValueField(Nodes.InteractiveSMS obj, PreviousValue val) {
                    obj._previousLargeAccountValue = val;
                }
                /// <summary>
                /// Forwards to the handler's own InvalidateSelfVerifyCache; no state of this
                /// accessor is involved.
                /// </summary>
                internal void InvalidateSelfVerifyCache(CustomEventHandler o) {
                    o.InvalidateSelfVerifyCache();
                }
            }
		}
	}
}
