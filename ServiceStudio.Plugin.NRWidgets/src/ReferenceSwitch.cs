/*
 * Read-only model object for a switch from a referenced module. Its ISwitchSignature members read
 * Variable, Enabled and Style through SwitchDescriptor's static properties, and it exposes the
 * base extended-property sequence. Unlike Switch, it offers no setters, events or creation
 * methods. The nested Kind builds instances from an object key during load or merge and ties them
 * to SwitchDescriptor. Switch.Kind names this Kind as its reference kind.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.NRWidgets
{		
	internal sealed class ReferenceSwitch : ReferenceCustomWidget, ISwitchSignature
	{
		#region reference Meta-Creation
		/// <summary>
		/// Private key-only constructor used by Kind; it passes null as the second base argument.
		/// </summary>
		ReferenceSwitch( ObjectKey key ) :
			base( key, null )
		{
		}
		
		public ReferenceSwitch( IUndoDeserializer reader ) :
				base( reader ) {}
		#endregion
		#region instance properties
		#region generic properties
		
		BridaNia.Model.IExpression ISwitchSignature.Variable
		{
			get
			{
			    // Each getter asks the descriptor property to resolve the value stored for this
			    // object. This is the same lookup that Switch uses for its ISwitchSignature
			    // members.
			    return (BridaNia.Model.IExpression)SwitchDescriptor.VariableProperty.GetExpression( this );
			}
		}
		
		BridaNia.Model.IExpression ISwitchSignature.Enabled
		{
			get
			{
			    return (BridaNia.Model.IExpression)SwitchDescriptor.EnabledProperty.GetExpression( this );
			}
		}
		
		BridaNia.Model.IExpression ISwitchSignature.Style
		{
			get
			{
			    return (BridaNia.Model.IExpression)SwitchDescriptor.StyleProperty.GetExpression( this );
			}
		}
		
		#endregion
		#region extended propeties
		
		IEnumerable<IExtendedPropertySignature> ISwitchSignature.ExtendedProperties
		{
			// Extended properties come straight from the base class's sequence.
			get { return ExtendedPropertiesSequence; }
		}
		
		#endregion
		#endregion
		
		protected override AbstractObjectKind ConcreteKind
		{
			get
			{
				return Kind.Instance;
			}
		}
		
		#region Introduce Kind
		
		public new class Kind : ReferenceCustomWidget.Kind
		{
			public static readonly Kind Instance = new Kind();
			
			/// <summary>
			/// The loader and merge paths both create a bare instance from the key alone.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader( ObjectKey key )
			{
				return new ReferenceSwitch( key );
			}

			protected override AbstractObject CreateInstanceOnMerge( ObjectKey key )
			{
				return new ReferenceSwitch( key );
			}

			protected override string ConcreteClassTagName
			{
				get { return @"BridaNia.Plugin.NRWidgets.ReferenceSwitch"; }
			}
			
			public override CustomObjectDescriptor Descriptor
			{
				get { return CustomObjectDescriptor<SwitchDescriptor>.Instance; }
			}
		}
		#endregion
		
	}
}
