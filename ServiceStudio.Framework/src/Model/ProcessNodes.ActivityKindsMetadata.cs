/*
 * Supplies static metadata tables for three process node kinds (start, send-email and wait) as
 * lazily yielded sequences of collection metadata, property descriptor/metadata pairs and
 * parameter triplets. Each nested Kind class declares its tables with `new`, hiding any same-named
 * static member of its generic base kind, so these tables are reached through the derived Kind
 * type name. Every property list begins with the same eight node and activity entries from
 * AbstractNode and AbstractProcessActivity. Named activities then add description and label, and
 * each kind ends with its own properties. Consumers see entries in the order yielded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.UserSettings;
using ServiceStudio.Telemetry;

using BridaNia.RuntimeCommon;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using ServiceStudio.ProcessWatcher;
using BridaNia.Model.Processes;
using BridaNia.Model.UI;

namespace ServiceStudio.Model {
	public static partial class ProcessNodes {
		//
		// ProcessNodes.Start
		//
		public sealed partial class Start : AbstractProcessActivity, BridaNia.Model.Processes.Nodes.IStartNode {
			public sealed partial class Kind : AbstractProcessActivityKind<Kind> {
				/// <summary>
				/// Start kind's collection table holds node links plus activity metadata, with no
				/// start-specific collection. Static members are not virtual, so this replaces a
				/// base member only when looked up through Start.Kind; a lookup made through the
				/// base kind type still reaches the base member.
				/// </summary>
				public static new IEnumerable<CollectionMetadata> CollectionsMetadata {
					get {
						// Iterator getter: each enumeration runs the body again from the top, so
						// nothing is cached, and a consumer that enumerates twice gets the same
						// references in the same order.
						yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractProcessActivity.MetadataCollectionMetadata;
					}
				}

				/// <summary>
				/// Start's property table is exactly the eight shared entries and has no
				/// start-specific property. The entries are X and Y position, the disabled flag,
				/// and the created-by, last-modified-by/date and last-merged-by/date audit fields.
				/// </summary>
				public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesMetadata {
					get {
						// The cast to PropertyDescriptor makes Pair.Create infer
						// PropertyDescriptor as its first type argument. Each pair then matches
						// the declared element type rather than the concrete descriptor type.
						yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);
					}
				}
			}
		}

		//
		// ProcessNodes.SendEmailActivity
		//
		public sealed partial class SendEmailActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.ISendEmailNode {
			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
				/// <summary>
				/// The send-email kind declares no collection table here, only properties and
				/// parameters. Its property list has the eight shared entries, then the two
				/// named-activity entries, then seven of its own, for seventeen in all.
				/// </summary>
				public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesMetadata {
					get {
						yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);

						// These entries are shared by named activities. WaitActivity.Kind repeats
						// the same two in the same position, so any change to the named-activity
						// set has to be made in both lists.
						yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);

							// Send-email specific entries follow: Name, From, To, CC, BCC,
							// StoreContent and EmailScreen. Each is taken from SendEmailActivity's
							// own static descriptor and metadata fields.
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.NamePropertyDescriptor, SendEmailActivity.NamePropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.FromPropertyDescriptor, SendEmailActivity.FromPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.ToPropertyDescriptor, SendEmailActivity.ToPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.CCPropertyDescriptor, SendEmailActivity.CCPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.BCCPropertyDescriptor, SendEmailActivity.BCCPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.StoreContentPropertyDescriptor, SendEmailActivity.StoreContentPropertyMetadata);
							yield return Pair.Create((PropertyDescriptor)SendEmailActivity.EmailScreenPropertyDescriptor, SendEmailActivity.EmailScreenPropertyMetadata);
					}
				}

				/// <summary>
				/// The parameter table holds a single triplet: the string "ActivityId", the flag
				/// true and an empty string. Like the other tables, it is declared with new, so it
				/// is found through SendEmailActivity.Kind.
				/// </summary>
				public static new IEnumerable<Triplet<string, bool, string>> ParametersMetadata {
					get {
						yield return Triplet.Create("ActivityId", true, "");
					}
				}
			}
		}

		//
		// ProcessNodes.WaitActivity
		//
		public sealed partial class WaitActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IWaitNode {
			public sealed partial class Kind : AbstractNamedProcessActivityKind<Kind> {
				/// <summary>
				/// Wait kind's collection table starts with the two collections Start also yields.
				/// Four wait-specific ones follow (output parameters, callbacks, actions and event
				/// filters), for six in all.
				/// </summary>
				public static new IEnumerable<CollectionMetadata> CollectionsMetadata {
					get {
						yield return AbstractNode.LinksCollectionMetadata;
						yield return AbstractProcessActivity.MetadataCollectionMetadata;
						yield return WaitActivity.ActivityOutputParametersCollectionMetadata;
						yield return WaitActivity.ActivityCallbacksCollectionMetadata;
						yield return WaitActivity.ActivityActionsCollectionMetadata;
						yield return WaitActivity.EventFiltersCollectionMetadata;
					}
				}

				/// <summary>
				/// Wait property table: eight shared entries, two named-activity entries, then ten
				/// wait-specific entries, twenty in all. The shared prefix must stay in step with
				/// the Start and SendEmailActivity lists if the common set changes.
				/// </summary>
				public static new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> PropertiesMetadata {
					get {
						yield return Pair.Create((PropertyDescriptor)AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.CreatedByPropertyDescriptor, AbstractProcessActivity.CreatedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedByPropertyDescriptor, AbstractProcessActivity.LastModifiedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastModifiedDatePropertyDescriptor, AbstractProcessActivity.LastModifiedDatePropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedByPropertyDescriptor, AbstractProcessActivity.LastMergedByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractProcessActivity.LastMergedDatePropertyDescriptor, AbstractProcessActivity.LastMergedDatePropertyMetadata);

						yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.DescriptionPropertyDescriptor, AbstractNamedProcessActivity.DescriptionPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)AbstractNamedProcessActivity.LabelPropertyDescriptor, AbstractNamedProcessActivity.LabelPropertyMetadata);

						// Read write properties from WaitActivity
						yield return Pair.Create((PropertyDescriptor)WaitActivity.AllowedAgeOptionsPropertyDescriptor, WaitActivity.AllowedAgeOptionsPropertyMetadata);
						// These entries cover the public flag and three blocking settings:
						// blockable-by, blocking strategy and custom blocking attribute.
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityPublicPropertyDescriptor, WaitActivity.ActivityPublicPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityBlockableByPropertyDescriptor, WaitActivity.ActivityBlockableByPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityBlockingStrategyPropertyDescriptor, WaitActivity.ActivityBlockingStrategyPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityCustomBlockingAttributePropertyDescriptor, WaitActivity.ActivityCustomBlockingAttributePropertyMetadata);
						// Retry settings pair a maximum count with a delay given as separate units
						// and value entries. The timeout below is split the same way, so each
						// units entry sits directly before its value entry.
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityMaxRetriesPropertyDescriptor, WaitActivity.ActivityMaxRetriesPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityRetryDelayUnitsPropertyDescriptor, WaitActivity.ActivityRetryDelayUnitsPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityRetryDelayValuePropertyDescriptor, WaitActivity.ActivityRetryDelayValuePropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityTimeoutUnitsPropertyDescriptor, WaitActivity.ActivityTimeoutUnitsPropertyMetadata);
						yield return Pair.Create((PropertyDescriptor)WaitActivity.ActivityTimeoutValuePropertyDescriptor, WaitActivity.ActivityTimeoutValuePropertyMetadata);
					}
				}
			}
		}
	}
}
