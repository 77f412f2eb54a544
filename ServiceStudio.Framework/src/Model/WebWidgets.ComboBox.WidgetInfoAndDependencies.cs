/*
 * Supplies the combo box widget's fixed traits and its dependency gathering. It reports an input
 * widget that is never read-only, takes no child widgets or expressions, and builds its data type
 * from the dataType field. Dependencies come from walking six source fields, skipping nulls, and
 * running each through DynamicEditRecordDependencies inside a tracking scope opened on that
 * element. A location check reports an error when the widget sits outside a screen, unless its
 * parent is a dummy container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using SRModel = ServiceStudio.Model.HtmlModel;
using BasicWidgetInterfaces = ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ObjectSignature = BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature;
using ObjectWithIdentifier = ServiceStudio.WeakReferences.IObjectWithIdentifier;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.ServerCommunications;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model {

	public static partial class WebWidgets {
		
		public sealed partial class ComboBox
		{
			partial void InitPartialInConstructor()
			{
				
			}

			public bool IsReadOnly => false;

			public Kind ComboBoxKind => Kind.Instance;

			public override bool IsInputWidget()
			{
				return true;
			}

			protected override string GetAdministratorCategory()
			{
				return Kind.Instance.DisplayName;
			}

			public override TypeReference GetDataType()
			{
				// A new TypeReference is built from the stored dataType on each call.
				return new TypeReference(dataType);
			}

			public override bool AcceptsExpressions(IExpressionParent parent) => false;

			public override bool CanHaveChildWidgets() => false;
			
			#region Event Binding Implementation
			
			protected override string GetCustomEventItemName(string id)
			{
				// The custom event item name is the id unchanged, so "OnChange" yields "OnChange".
				return id;
			}

			#endregion
			private IEnumerable<AbstractObject> GetElementDependencies(AbstractObject element,
					Func<ServiceStudio.Model.Interfaces.IIntermediateObject, bool> hasDestinationProperty,
					Func<ServiceStudio.Model.Interfaces.IIntermediateObject, IPropertyWithDynamicEditRecord> destinationProperty)
			{
				// The Collect call runs as the callback of this element's tracking scope, and
				// whatever it returns is passed back as is.
				return element.OpenTrackingScope(() => DynamicEditRecordDependencies.Collect(element, hasDestinationProperty, destinationProperty));
			}

#pragma warning disable REFS016
			protected IEnumerable<AbstractObject> GetSourceAttributeDependencies(
				Func<ServiceStudio.Model.Interfaces.IIntermediateObject, bool> hasDestinationProperty,
				Func<ServiceStudio.Model.Interfaces.IIntermediateObject, IPropertyWithDynamicEditRecord> destinationProperty)
			{
				// The six fields are visited in this fixed order and results are yielded lazily,
				// so nothing is collected until the caller enumerates.
				foreach(var element in new[]
				{
					_sourceAttributeParent,
					_sourceAttribute,
					_sourceAttributeRecord,
					_sourceIdentifierAttributeRecord, 
					_sourceIdentifierAttributeParent, 
					_sourceIdentifierAttribute
				})
				{
					// Unset fields are null and are skipped rather than handed to the tracking
					// scope.
					if(element != null)
					{
						foreach(var item in GetElementDependencies(element, hasDestinationProperty, destinationProperty))
						{
							yield return item;
						}
					}
				}
			}
		
			/// <summary>
			/// Restricts dependencies to intermediate objects that are ISource, reading each one's
			/// DestinationProperty.
			/// </summary>
			protected IEnumerable<AbstractObject> GetSourceDependencies() =>
				GetSourceAttributeDependencies(x => x is ISource,
					x => ((ISource) x).DestinationProperty);

#pragma warning restore REFS016

			private void ValidateLocation()
			{
				// An error is added only for the Outside location with a parent that is not a
				// dummy container; other locations pass unchecked.
				if(Location == StructureLocation.Outside)
				{
					if(!AbstractWebScreen.IsDummyContainer(Parent))
					{
						AddError(new ScreenError(this, String.Format(ServerStudioMessages.WebWidget_NotInsideScreen,
							"ComboBox")));
					}
				}
			}
		}
	}

}
