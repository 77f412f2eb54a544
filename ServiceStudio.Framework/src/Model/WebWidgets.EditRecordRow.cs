/*
 * Lists what the edit record row's kind exposes: its properties, its one attribute entry and the
 * child collections it owns, each as a private iterator over static metadata. The property and
 * attribute lists match those of the edit record cell. The difference is that name and style come
 * from the single-record row base instead of the cell base. Each sequence is lazy, follows the
 * order of its yield lines and is rebuilt on every enumeration.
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
		public sealed partial class EditRecordRow : AbstractSingleRecordRow
		{
			#region Kind for Class
			
			public sealed partial class Kind : AbstractSingleRecordRowKind<EditRecordRow.Kind>
			{
				/// <summary>
				/// Three pairs: the custom style from the widget base, then the row-level name and
				/// style.
				/// </summary>
				private IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyPairs()
				{
			    	// Only this entry infers its type arguments; the two below name them
			    	// explicitly.
			    	yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.NamePropertyDescriptor, AbstractSingleRecordRow.NamePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordRow.StylePropertyDescriptor, AbstractSingleRecordRow.StylePropertyMetadata);	
				}				

				private IEnumerable<Triplet<string, bool, string>> GetAttributePropertyTriplets()
				{
			    	yield return Triplet.Create("Id", true, "Text");
				}				
				
				/// <summary>
				/// Yields three collections from three owners in turn: widget metadata from the
				/// non-reference widget base, extended properties from the row base, and the cells
				/// collection declared on this row class itself.
				/// </summary>
				private IEnumerable<CollectionMetadata> GetCollectionMetadataCollectionType() 
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractRow.ExtendedPropertiesCollectionMetadata;
					// Cells is the only entry taken from EditRecordRow rather than from a base
					// class.
					yield return EditRecordRow.CellsCollectionMetadata;
				}				
			}
			
			#endregion		
		}
	}
}
