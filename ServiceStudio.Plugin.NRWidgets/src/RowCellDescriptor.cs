/*
 * Describes the row cell widget to the plugin framework: its properties, its placeholders, how it
 * renders, and which model class and interface it maps to. It exposes one Style property and one
 * content placeholder, and it keeps the widget out of the tools list. Copy-paste is delegated to
 * AbstractCell, and so is deleting an IRowCell. Constructing the descriptor registers it with the
 * UI widget factory as the IRowCellWidgetDescriptor implementation.
 */
using ServiceStudio.PluginAPI.Descriptors;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using NRWidgetsResources;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

namespace ServiceStudio.Plugin.NRWidgets
{
	/// <summary>
	/// NameIsOptional lets a cell exist without a name, and IsShownInTools = false keeps it out of
	/// the tools list.
	/// </summary>
	[CustomObject( "{e907942d-ff32-f7ab-d641-997f3c1c655e}" )]
	[CustomServiceStudioObject(
	 	DisplayName = "Row Cell",
		Description = "Row cell of a table records.",
		IsShownInTools = false,
		Icon = "Cell.ico",
		NameIsOptional = true
	)]
	internal sealed class RowCellDescriptor :
		CustomWidgetDescriptor<RowCellDescriptor>, IRowCellWidgetDescriptor
	{
		#region UI Mapping:
		
		#region Properties
				
		/// <summary>
		/// Style is the only base property, and it is yielded afresh each time the sequence is
		/// enumerated.
		/// </summary>
		protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
		{
			yield return StyleProperty;
		}

		public sealed override void OnPropertyUpdate( ICustomObject obj, Property property, object value, UpdateReason reason )
		{
			// Updates that arrive before the object is initialized are ignored.
			if( !obj.IsInitialized )
				return;
			IRowCell actionObj = (IRowCell) obj;
		}
		
		public sealed override void ValidateProperty( ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator )
		{
			IRowCell actionObj = (IRowCell) obj;
		}
		
		/// <summary>
		/// Only one placeholder is yielded; ReferenceRowCell.GetContent depends on this when it
		/// calls Single().
		/// </summary>
		public sealed override IEnumerable<Placeholder> Placeholders
		{
			get
			{
				yield return ContentPlaceholder;
			}
		}
		
		/// <summary>
		/// A static property shared by all row cells; ReferenceRowCell reads the Style value
		/// through this field.
		/// </summary>
		public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the table header. Separate multiple values with spaces.", "", true, true);
		
		/// <summary>
		/// The placeholder named "content"; the Content property returns this same static instance.
		/// </summary>
		internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "");
		
		public override IEnumerable<RuntimeProperty> RuntimeProperties
		{
			get
			{
				return base.RuntimeProperties;
			}
		}
		
		public override IEnumerable<Event> Events
		{
	      get
	      {
	        return base.Events;
	      }
	    }
		
		/// <summary>
		/// Row cells have no validation properties and no width or left/top margin, but they are
		/// allowed in emails.
		/// </summary>
		public override bool HasValidationProperties { get { return false; } }
		public override bool IsValidationAggregator { get { return false; } }

		public override bool SupportsWidth { get { return false; } }
		public override bool SupportsMarginLeft { get { return false; } }	
		public override bool SupportsMarginTop { get { return false; } }
		public override bool IsAllowedInEmails { get { return true; } }

		#endregion
		
		#region Rendering Definition:
				
		/// <summary>
		/// Adds nothing beyond binding the abstract rendering definition to IRowCellSignature and
		/// to this owner.
		/// </summary>
		class RenderingDefinition : AbstractCustomWidgetDescriptor<RowCellDescriptor>.AbstractRenderingDefinition<IRowCellSignature>
		{
			public RenderingDefinition( RowCellDescriptor owner ) : base( owner ){}
		}
		
		/// <summary>
		/// Builds a new rendering definition on every call.
		/// </summary>
		protected override IWidgetRenderingDefinition CreateRenderingDefinition()
		{
			return new RenderingDefinition( this );
		}
		#endregion
					
		/// <summary>
		/// Typed wrapper that casts the cell and forwards to the ICustomObject overload.
		/// </summary>
		string GetHelpUrl( IRowCell obj )
		{
			return GetHelpUrl( (ICustomObject) obj );
		}
		
		string GetHelpUrlForProperties( IRowCell obj, string propertyName )
		{
			return GetHelpUrlForProperties( (ICustomObject) obj, propertyName );
		}
		#endregion
		
		#region IDescriptor Methods
		
		/// <summary>
		/// ConcreteInterfaceType and ConcreteClassType name IRowCell and RowCell as the model types
		/// behind this descriptor.
		/// </summary>
		public override Type ConcreteInterfaceType
		{
			get { return typeof( IRowCell); }
		}
		
		public override Type ConcreteClassType
		{
			get { return typeof( RowCell ); }
		}
		
		/// <summary>
		/// The tree tab is read from RowCell's kind, so both report the same tab.
		/// </summary>
		public override string GetESpaceTab()
		{
			return RowCell.Kind.Instance.ESpaceTreeTab;
		}

        public ServiceStudio.PluginAPI.Descriptors.Placeholder Content
        {
            get { return ContentPlaceholder; }
        }

		/// <summary>
		/// The copy-paste rule is shared with other cells through AbstractCell.
		/// </summary>
		public override bool AllowsCopyPaste()
		{
			return AbstractCell.AllowsCopyPaste();
		}
		
		public override void OnDelete( ICustomObject obj )
		{
            // Row cells get AbstractCell's delete handling; any other object falls back to the
            // base behavior.
            if (obj is IRowCell)
                AbstractCell.OnDelete(obj);
            else
                base.OnDelete(obj);
        }

		public RowCellDescriptor()
		{
			// Registers this instance with the widget factory every time a descriptor is
			// constructed.
			ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IRowCellWidgetDescriptor>(this);
		}
		#endregion
	}
}
