/*
 * Describes the email container's kind through three private iterators: the child collections it
 * holds, the properties it exposes and its single attribute entry. Every entry is a static field
 * on a base class or a literal, so this kind declares no metadata of its own. It differs from its
 * base only in which inherited entries it lists and in their order. Each sequence is lazy, yields
 * entries in the order written and is rebuilt on every enumeration.
 */
using System.Collections;
using System.Collections.Generic;

using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class EmailContainer : AbstractContainer
		{
			#region Kind for Class
			
			public sealed partial class Kind : AbstractContainerKind<EmailContainer.Kind>
			{
				/// <summary>
				/// Yields three collections: metadata from the non-reference widget base, then the
				/// container's child widgets and extended properties.
				/// </summary>
				private IEnumerable<CollectionMetadata> GetCollectionMetadataCollectionType() 
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractContainer.ChildWidgetsCollectionMetadata;
					yield return AbstractContainer.ExtendedPropertiesCollectionMetadata;
				}
				/// <summary>
				/// Yields eleven pairs: the widget-wide custom style first, then ten container
				/// properties covering name, width and height, two margins, alignment, style,
				/// display and two effective values.
				/// </summary>
				private IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyPairs()
				{
			    	// Only this entry infers its type arguments; the ten below name them, fixing
			    	// each as Pair<PropertyDescriptor, PropertyMetadata>.
			    	yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.NamePropertyDescriptor, AbstractContainer.NamePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.WidthPropertyDescriptor, AbstractContainer.WidthPropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.HeightPropertyDescriptor, AbstractContainer.HeightPropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.MarginLeftPropertyDescriptor, AbstractContainer.MarginLeftPropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.MarginTopPropertyDescriptor, AbstractContainer.MarginTopPropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.AlignPropertyDescriptor, AbstractContainer.AlignPropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.StylePropertyDescriptor, AbstractContainer.StylePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.DisplayPropertyDescriptor, AbstractContainer.DisplayPropertyMetadata);
			    	// The two effective-value entries come after the plain width and margin-left
			    	// entries, so both forms appear in the list. What sets them apart is defined
			    	// on the container base, not here.
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.EffectiveWidthPropertyDescriptor, AbstractContainer.EffectiveWidthPropertyMetadata);
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractContainer.EffectiveMarginLeftPropertyDescriptor, AbstractContainer.EffectiveMarginLeftPropertyMetadata);	
				}

				/// <summary>
				/// One attribute triplet for "Id", with the same flag and string as the edit record
				/// cell and row.
				/// </summary>
				private IEnumerable<Triplet<string, bool, string>> GetAttributePropertyTriplets()
				{
			    	yield return Triplet.Create("Id", true, "Text");
				}				
			}
			
			#endregion
		}
	}
}
