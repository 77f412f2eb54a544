/*
 * Editable model object for a switch widget. Each ISwitch and ISwitchSignature member reads or
 * writes Variable, Enabled and Style through SwitchDescriptor's static properties, so the values
 * are not kept in fields here. It also exposes the OnChange handler, extended properties and
 * extended events, and it can create new entries of the last two. The nested Kind builds instances
 * when loading, merging or adding to a parent. Kind rejects any descriptor other than
 * SwitchDescriptor and names ReferenceSwitch.Kind for referenced switches.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using ServiceStudio.Undo;
using static ServiceStudio.Model.NRWebWidgets;
using System;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Mobile.Events;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using IExtendedProperty = BridaNia.Model.IExtendedProperty;

namespace ServiceStudio.Plugin.NRWidgets
{
	internal sealed class Switch : CustomWidget, ISwitch
	{
		#region Instance Meta-Creation
		
		/// <summary>
		/// Creates a switch under a parent with a possibly null key, bound to the SwitchDescriptor
		/// singleton.
		/// </summary>
		[ModelAPIConstructor]
		internal Switch( AbstractObject parent, ObjectKey key, string name  ) :
		       base( parent, key, name, CustomObjectDescriptor<SwitchDescriptor>.Instance )
		{
		}
		
		/// <summary>
		/// Convenience form that passes a null key; Kind.CreateInstanceInParent uses it.
		/// </summary>
		public Switch( AbstractObject parent, string name )
			: this( parent, null, name )
		{
		}
		
		/// <summary>
		/// Key-only constructor for the loader and merge paths; it supplies no parent, name or
		/// descriptor.
		/// </summary>
		Switch( ObjectKey key ) :
			base( key, null )
		{
		}
		
		public Switch( IUndoDeserializer reader ) :
				base( reader ) {}
		#endregion
		#region instance properties
		#region generic properties
		
		/// <summary>
		/// ISwitchSignature and ISwitch both expose Variable, and both getters run the same
		/// descriptor lookup, so they return the same expression.
		/// </summary>
		BridaNia.Model.IExpression ISwitchSignature.Variable
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.VariableProperty.GetExpression( this );
			}
		}
		
		BridaNia.Model.IExpression ISwitch.Variable
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.VariableProperty.GetExpression( this );
			}
		}
		
		void ISwitch.SetVariable( string value )
		{
			// Writes the raw string through the descriptor property; later reads come back through
			// GetExpression.
			SwitchDescriptor.VariableProperty.SetValue( this, value );
		}
		
		BridaNia.Model.IExpression ISwitchSignature.Enabled
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.EnabledProperty.GetExpression( this );
			}
		}
		
		BridaNia.Model.IExpression ISwitch.Enabled
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.EnabledProperty.GetExpression( this );
			}
		}
		
		void ISwitch.SetEnabled( string value )
		{
			SwitchDescriptor.EnabledProperty.SetValue( this, value );
		}

		void ISwitch.SetEnabled( bool value )
		{
			// Bool overload that hands the bool straight to SetValue; how it is stored is left to
			// the property.
			SwitchDescriptor.EnabledProperty.SetValue( this, value );
		}
		
		BridaNia.Model.IExpression ISwitchSignature.Style
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.StyleProperty.GetExpression( this );
			}
		}
		
		BridaNia.Model.IExpression ISwitch.Style
		{
			get
			{
				return (BridaNia.Model.IExpression)SwitchDescriptor.StyleProperty.GetExpression( this );
			}
		}
		
		void ISwitch.SetStyle( string value )
		{
			SwitchDescriptor.StyleProperty.SetValue( this, value );
		}
		
		string ISwitch.Name
		{
			get
			{
				return Name;
			}
			set
			{
				((IModelObjectWithName)this).Name = value;
			}
		}
		
		#endregion
		#region bindable events
		
		
		IBuiltinEvent ISwitch.OnChange
		{
			get
			{
				// Returns the handler bound to the descriptor's OnChange event for this object,
				// cast to IBuiltinEvent.
				return (BridaNia.Model.UI.Mobile.Events.IBuiltinEvent)SwitchDescriptor.OnChangeEvent.GetEventHandler( this );
			}
		}
		
		#endregion
		#region extended propeties
		
		IEnumerable<IExtendedPropertySignature> ISwitchSignature.ExtendedProperties
		{
			get { return ExtendedPropertiesSequence; }
		}
		
		/// <summary>
		/// Both interfaces share one ExtendedPropertiesSequence; ISwitch exposes it as an
		/// ISequence.
		/// </summary>
		ISequence<IExtendedProperty> ISwitch.ExtendedProperties
		{
			get { return ExtendedPropertiesSequence; }
		}

		IExtendedProperty ISwitch.CreateExtendedProperty()
		{
			// Creates an extended property with this switch as its owner and returns it.
			var extendedProperty = new ExtendedProperty(this);
			return extendedProperty;
		}
				
		#endregion
		#region events
		
		ISequence<IEvent> ISwitch.Events { get { return ExtendedEventsSequence; } }
		
		IEvent ISwitch.CreateEvent()
		{
			// Events follow the same pattern: the new ExtendedEvent is built with this switch as
			// its owner.
			var event1 = new ExtendedEvent( this );
			return event1;
		}
		
		#endregion
		#endregion
		
		#region implementing IAbstractObject
		protected override AbstractObjectKind ConcreteKind
		{
			get
			{
				return Kind.Instance;
			}
		}
		#endregion
		
		#region Introduce Kind
		
		public new class Kind : CustomWidget.Kind
		{
			public static readonly Kind Instance = new Kind();
			
			protected override AbstractObject CreateInstanceFromLoader( ObjectKey key )
			{
				return new Switch( key );
			}

			protected override AbstractObject CreateInstanceOnMerge( ObjectKey key )
			{
				return new Switch( key );
		    }

			public override AbstractObject CreateInstanceInParent( AbstractObject parent, string name,
                CustomObjectDescriptor customObjectDescriptor)
			{
				// Passing any descriptor other than the SwitchDescriptor singleton throws
				// InvalidOperationException, so a Switch is never built for another widget's
				// descriptor.
				if(customObjectDescriptor != CustomObjectDescriptor<SwitchDescriptor>.Instance)
					throw new System.InvalidOperationException("Object descriptor is not of the correct type");
				return new Switch( parent, name );
			}

			protected override string ConcreteClassTagName
			{
				get { return @"BridaNia.Plugin.NRWidgets.Switch"; }
			}
			
			public override CustomObjectDescriptor Descriptor
			{
				get { return CustomObjectDescriptor<SwitchDescriptor>.Instance; }
			}

			public override Type ConcreteInterfaceType
			{
				get { return typeof( ISwitch ); }
			}
			
			/// <summary>
			/// Links this editable kind to ReferenceSwitch's kind, which is used for switches from
			/// referenced modules.
			/// </summary>
			public override AbstractObjectKind ReferenceObjectKind
			{
				get { return ReferenceSwitch.Kind.Instance; }
			}
		}
		#endregion
	}
}
