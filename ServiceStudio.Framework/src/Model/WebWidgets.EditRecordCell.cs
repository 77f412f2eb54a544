/*
 * Declares what the edit record cell's kind exposes to the model, using two private iterators: one
 * yields property descriptor–metadata pairs and the other yields attribute triplets. Every entry
 * comes from a static field or a literal. Each sequence is produced lazily in the order of its
 * yield lines and rebuilt on every enumeration.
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
		public sealed partial class EditRecordCell : AbstractSingleRecordCell
		{
			#region Kind for Class
			
			public sealed partial class Kind : AbstractSingleRecordCellKind<EditRecordCell.Kind>
			{
				/// <summary>
				/// Yields three pairs. The custom style shared by all widgets comes first, then the
				/// name and style declared on the single-record cell base. Nothing is cached, so
				/// each enumeration creates the pairs again from the same static fields.
				/// </summary>
				private IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyPairs()
				{
			    	// Type arguments are inferred here, so the arguments' static types must yield
			    	// a pair assignable to the iterator's element type. The next two lines state
			    	// the types explicitly instead.
			    	yield return BridaNia.RuntimeCommon.Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordCell.NamePropertyDescriptor, AbstractSingleRecordCell.NamePropertyMetadata);	
			    	yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractSingleRecordCell.StylePropertyDescriptor, AbstractSingleRecordCell.StylePropertyMetadata);	
				}				

				private IEnumerable<Triplet<string, bool, string>> GetAttributePropertyTriplets()
				{
			    	// Yields exactly one triplet, for the attribute named "Id", with the flag and
			    	// string exactly as written.
			    	yield return Triplet.Create("Id", true, "Text");
				}				
			}
			
			#endregion
		}
	}
}
