/*
 * Presents a row cell from a referenced module as a read-only model object. Each IRowCellSignature
 * member reads its value either from RowCellDescriptor's static properties or from the widget's
 * one placeholder. The nested Kind is the factory that the loader and merge paths call to build
 * instances from an object key. Kind also ties these instances to RowCellDescriptor and the
 * MobileTableRecords model feature. ConcreteKind returns that singleton, so every instance reports
 * the same kind.
 */
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Model.UI;
using ServiceStudio.Undo;

namespace ServiceStudio.Plugin.NRWidgets
{		
	internal sealed class ReferenceRowCell : ReferenceCustomWidget, IRowCellSignature
	{
		/// <summary>
		/// Private key-only constructor, called by Kind when loading or merging; it passes null as
		/// the second base argument.
		/// </summary>
		ReferenceRowCell( ObjectKey key ) :
			base( key, null )
		{
		}
		
		/// <summary>
		/// Rebuilds an instance from undo data through the base class.
		/// </summary>
		public ReferenceRowCell( IUndoDeserializer reader ) :
				base( reader ) {}
				
		#region instance properties
		#region generic properties
		
		BridaNia.Model.IExpression IRowCellSignature.Style
		{
			get
			{
				// The descriptor's static StyleProperty resolves the value stored for this object,
				// and the result is cast to IExpression.
				return (BridaNia.Model.IExpression)RowCellDescriptor.StyleProperty.GetExpression( this );
			}
		}
		
		/// <summary>
		/// Single() throws unless there is exactly one placeholder. RowCellDescriptor declares only
		/// the content placeholder, so this returns that placeholder's content.
		/// </summary>
		private BridaNia.Model.UI.Mobile.IContentSignature GetContent()
		{
			return (BridaNia.Model.UI.Mobile.IContent) ((ICustomWidget)this).Placeholders.Single();
		}
		
		IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> IRowCellSignature.Widgets
		{
			get
			{
				// These are the widgets inside the content placeholder, not direct children of the
				// cell.
				return GetContent().Widgets;
			}
		}
		
		IEnumerable<BridaNia.Model.IExtendedPropertySignature> IRowCellSignature.ExtendedProperties
		{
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
			public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature
			{
				get
				{
					return ModelFeatures.MobileTableRecords;
				}
			}
			
			/// <summary>
			/// The loader and merge paths build the same bare object from the key; neither supplies
			/// a parent or a name.
			/// </summary>
			protected override AbstractObject CreateInstanceFromLoader( ObjectKey key )
			{
				return new ReferenceRowCell( key );
			}

			protected override AbstractObject CreateInstanceOnMerge( ObjectKey key )
			{
				return new ReferenceRowCell( key );
			}

			protected override string ConcreteClassTagName
			{
				// Class tag for this kind, using the same BridaNia.Plugin.NRWidgets prefix as the
				// other kinds here.
				get { return @"BridaNia.Plugin.NRWidgets.ReferenceRowCell"; }
			}
			
			public override CustomObjectDescriptor Descriptor
			{
				get { return CustomObjectDescriptor<RowCellDescriptor>.Instance; }
			}
		}
		#endregion
		
	}
}
