/*
 * Describes the list box reference widget. The nested Kind supplies fixed metadata: its tag,
 * display and documentation names, icon, help ids, property list and child collections. Kind also
 * builds new list box instances for loading, merging or placement under a parent. The scope cache
 * and scope entry classes narrow their owner to a ReferenceListBox but add no entries or behaviour
 * beyond their base classes.
 */
using System.Collections.Generic;
namespace ServiceStudio.Model;

using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using Interfaces;
using BridaNia.Model.Implementation.Enumerations;

public static partial class WebWidgets
{
	
	public sealed partial class ReferenceListBox : 
			AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, 
			Interfaces.WebWidgetInterfaces.IListBox
	{
		
		public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
		{
			/// <summary>
			/// The icon is shared by every instance and set once in the static constructor. The
			/// runtime runs that constructor before the first use of Kind, so the Icon getter never
			/// sees the field unset.
			/// </summary>
			private static readonly Icon _icon;
			public override string TagName
			{
				get
				{
					return "WebWidgets.ReferenceListBox";
				}
			}
			
			public override string DisplayName
			{
				get
				{
					return "List Box";
				}
			}
			
			public override Icon Icon
			{
				get
				{
					return _icon;
				}
			}
			
			/// <summary>
			/// Loading and merging both build the widget from its object key alone, while placement
			/// under a parent goes through the parent-taking constructor instead.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new ReferenceListBox(key);
			}

			protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new ReferenceListBox(key);
			}
	
			static Kind()
			{
				_icon = "ServiceStudio.Framework/Images/ListBox.ico".ToIcon();
			}
			
			public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
			{
				return new ReferenceListBox(parent);
			}
			
			/// <summary>
			/// Every list box reports true here; no instance state is consulted.
			/// </summary>
			public override bool EnclosedInAjaxSpan
			{
				get
				{
					return true;
				}
			}
			
			public override int PropertyHelpId 
			{
				get
				{
					return 4041;	
				}
			}
			public override int HelpId 
			{
				get
				{
					return 17077;	
				}
			}
			
			/// <summary>
			/// Together with SoftwareUnitClass below, this marks every list box as a software unit
			/// of the web class.
			/// </summary>
			public override bool IsSoftwareUnit 
			{
				get
				{
					return true;
				}
			}
			
			public override string DocName 
			{
				get
				{
					return "ListBox";		
				}
			}

			public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
			{
				get
				{
					return BridaNia.Model.Implementation.SoftwareUnitClass.Web;
				}
			}

			/// <summary>
			/// Yields seven descriptor and metadata pairs lazily in a fixed order. The custom style
			/// pair from AbstractWidget comes first. Then come width, left and top margin,
			/// effective width, effective left margin and height, all from ReferenceListBox. Each
			/// enumeration starts again from the first pair.
			/// </summary>
			public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties 
			{
				get 
				{
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.WidthPropertyDescriptor, ReferenceListBox.WidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.MarginLeftPropertyDescriptor, ReferenceListBox.MarginLeftPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.MarginTopPropertyDescriptor, ReferenceListBox.MarginTopPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.EffectiveWidthPropertyDescriptor, ReferenceListBox.EffectiveWidthPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.EffectiveMarginLeftPropertyDescriptor, ReferenceListBox.EffectiveMarginLeftPropertyMetadata);
					yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceListBox.HeightPropertyDescriptor, ReferenceListBox.HeightPropertyMetadata);
				}
			}
			
			public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties 
			{
				get 
				{
					// A list box has no runtime properties. An empty sequence is returned rather
					// than null, so callers can enumerate it without a check.
					return global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
				}
			}
			
			public override IEnumerable<CollectionMetadata> Children
			{
				get 
				{
					// The only child collection of a list box is the extended properties
					// collection, and its metadata is taken from the
					// AbstractReferenceTopLevelWidgetWithParentEditRecord base.
					yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
				}
			}
		};
		
		private class ReferenceListBoxScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache
		{
			/// <summary>
			/// Hides the base Owner with a typed version. The constructor only accepts a
			/// ReferenceListBox and passes it to the base, which is what this cast relies on.
			/// </summary>
			new private ReferenceListBox Owner
			{
				get
				{
					return (ReferenceListBox) owner;
				}
			}
			
			public ReferenceListBoxScopeCache (ReferenceListBox owner) : base (owner)
			{
			}
			
			protected override void AddEntries()
			{
				// Only the base class entries are added; the list box contributes none of its own.
				base.AddEntries();
				
			}
		}
		
		private class ReferenceListBoxScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
		{
			/// <summary>
			/// Uses the same typed narrowing as the scope cache, cast from OwnerObject; the cast
			/// depends on the constructor taking a ReferenceListBox owner.
			/// </summary>
			new private ReferenceListBox Owner => (ReferenceListBox)OwnerObject;

			public ReferenceListBoxScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceListBox owner) : base(parent, context, owner)
			{
			}
		}
	}
}
