/*
 * Describes the data cell that sits in a reference table's data rows, and gives it scope helpers.
 * The nested Kind provides its tag and display names, builds new cells for both loading and
 * merging, allows the cell only under the data row kind, and lists one property and two child
 * collections. The scope cache and scope entry classes only cast their owner to this cell type, so
 * the cache's entries are whatever the base cache adds.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model 
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceTableRecords : WebWidgets.AbstractReferenceTable,
			BridaNia.Model.UI.IWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.ITableRecordsWidgetSignature,
			ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecords
		{
		}
		
		public sealed partial class ReferenceTableRecordsDataCell : WebWidgets.AbstractReferenceTableRecordsCell,
			BridaNia.Model.UI.IWidgetSignature,
			BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature,
			ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
			ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataCell
		{
			public sealed partial class Kind : WebWidgets.AbstractReferenceTableRecordsCellKind<WebWidgets.ReferenceTableRecordsDataCell.Kind>
			{
				public override string TagName
				{
					get
					{
						return "WebWidgets.ReferenceTableRecordsDataCell";
					}
				}
				
				public override string DisplayName
				{
					get
					{
						return "Cell";
					}
				}
				
				/// <summary>
				/// Loading and merging both build the cell the same way, from the key alone.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new WebWidgets.ReferenceTableRecordsDataCell(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new WebWidgets.ReferenceTableRecordsDataCell(key);
				}
				
				/// <summary>
				/// The base rule must pass, and the parent must also be the data row kind's shared
				/// Instance. Any other parent kind is rejected, even if the base rule accepts it.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return base.BaseIsAllowedInKind(parentKind) && (parentKind == WebWidgets.AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsDataRow.Kind>.Instance);
				}
				
				public override string DocName
				{
					get
					{
						return "Cell";
					}
				}
				
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceTableRecordsDataCell;
					}
				}
				
				/// <summary>
				/// Yields a single pair, so custom style is the only property this kind declares.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(
							AbstractWidget.CustomStylePropertyDescriptor, 
							AbstractWidget.CustomStylePropertyMetadata);
					}
				}
				
				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// An empty sequence, so this cell declares no runtime properties.
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						// The two collections come from the shared AbstractReferenceCell metadata:
						// child widgets first, then extended properties.
						yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
						yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
					}
				}
			}
			private partial class ReferenceTableRecordsDataCellScopeCache : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeCache
			{
				private WebWidgets.ReferenceTableRecordsDataCell Owner
				{
					get
					{
						// A direct cast: an owner of any other type throws InvalidCastException,
						// and a null owner gives null.
						return ((WebWidgets.ReferenceTableRecordsDataCell)(owner));
					}
				}
				
				protected override void AddEntries()
				{
					// Adds nothing beyond what the base cache adds.
					base.AddEntries();
				}
			}
			private partial class ReferenceTableRecordsDataCellScopeEntry : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeEntry
			{
				private WebWidgets.ReferenceTableRecordsDataCell Owner
				{
					get
					{
						// Same cast as the cache's Owner, applied to OwnerObject.
						return ((WebWidgets.ReferenceTableRecordsDataCell)(OwnerObject));
					}
				}
			}
		}
	}
}
