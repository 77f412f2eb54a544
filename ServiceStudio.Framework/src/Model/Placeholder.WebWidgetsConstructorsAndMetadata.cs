#if NETCOREAPP
extern alias SSConcurrency;
#endif
using System;
using System.ComponentModel;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using SSConcurrency::BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		
		public sealed partial class Placeholder : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidget, BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature, ServiceStudio.Model.Interfaces.IServerPlaceholderWidget, ServiceStudio.Model.Interfaces.IPlaceholderWidget, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, ServiceStudio.Model.Interfaces.IGridChildWidget, ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IPlaceholder, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IWidgetWithAlignment
		{
			//constructors
			 
			private void InitializeDefaultValues()
			{
				if (this.Align == BridaNia.Model.Implementation.Enumerations.Align.Unknown)
				{ 
					this.Align = this.AlignDefaultValue;
				}
				if (this.Width == null)
				{ 
					this.Width = this.WidthDefaultValue;
				}
				if (this.EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Unknown)
				{ 
					this.EffectiveWidth = this.EffectiveWidthDefaultValue;
				}
				if (this.EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Unknown)
				{ 
					this.EffectiveMarginLeft = this.EffectiveMarginLeftDefaultValue;
				}
			}
						
			public Placeholder(Nodes.AbstractWebContentNode parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.CustomPlaceholderWidget parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.AbstractCell parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.AbstractContainer parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.IfBranch parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.ListRecords parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.Link parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.EmailLink parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.Placeholder parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
			
			 
			public Placeholder(WebWidgets.PlaceholderArgument parent, string name)
			: this((ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
			{
			}
						
			public Placeholder(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, string name)
			: base(parent)
			{
				_childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			
				this.EnterWriteLock();
			
				
				try
				{
					SetName(name);
					
					InitializeDefaultValues();
					
					
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
					
			private void ExtraOnAfterInit()
			{
				// Width property should be set to fill parent, for placeholder widgets  
				this.Width = "(fill parent)"; 
			}

			public override void  OnAfterInit()
			{
				base.OnAfterInit();
				
				InvalidateAllCacheProperties();
				
				InvalidateLayoutCacheProperties();
				GridLayout.OnAfterWidgetInit();
				
				ExtraOnAfterInit();
			}
			
			private Placeholder(BridaNia.ObjectKeys.ObjectKey key)
			: base(key)
			{
				_childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
			}
			
			[ModelAPIConstructorAttribute()]
			internal Placeholder (ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
			: base(parent, key)
			{
				_childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
				_extendedProperties = Collections.EmptySequence<ExtendedProperty>();
						
				this.EnterWriteLock();
						
				
				try
				{
					SetName(name);
					
					
					InitializeDefaultValues();
					
					
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
			
			// Property Metadata
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _nameGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._name;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _nameSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._name = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _descriptionGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._description;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _descriptionSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._description = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.Align> _alignGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._align;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.Align> _alignSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, global::BridaNia.Model.Implementation.Enumerations.Align val) => obj._align = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _styleGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._style;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _styleSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._style = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, bool> _thisOrAncestorIsAjaxRefreshedGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._thisOrAncestorIsAjaxRefreshed;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, bool> _thisOrAncestorIsAjaxRefreshedSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, bool val) => obj._thisOrAncestorIsAjaxRefreshed = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _widthGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._width;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _widthSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._width = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _marginLeftGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._marginLeft;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _marginLeftSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._marginLeft = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _marginTopGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._marginTop;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _marginTopSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._marginTop = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._effectiveWidth;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj._effectiveWidth = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._effectiveMarginLeft;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj._effectiveMarginLeft = val;
			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _heightGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._height;
			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, string> _heightSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, string val) => obj._height = val;
	
    			// Type Metadata
    			public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
    			public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, string.Empty, false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata ThisOrAncestorIsAjaxRefreshedPropertyMetadata = new PropertyMetadata("ThisOrAncestorIsAjaxRefreshed", "", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata ThisOrAncestorIsAjaxRefreshedWasSkippedPropertyMetadata = new PropertyMetadata("ThisOrAncestorIsAjaxRefreshedWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
    			public static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
    			public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
    			public static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
    			public const BridaNia.Model.Implementation.CollectionIndex ChildWidgetsPropertyIndex = (BridaNia.Model.Implementation.CollectionIndex.ChildWidgets);
    			public const BridaNia.Model.Implementation.CollectionIndex ExtendedPropertiesPropertyIndex = (BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
    			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, ISSSequence<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>> _childWidgetsGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._childWidgets;
    			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, ISSSequence<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>> _childWidgetsSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, ISSSequence<global::ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> val) => obj._childWidgets = val;
    			private static readonly global::System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._extendedProperties;
    			private static readonly global::System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, ISSSequence<ExtendedProperty> val) => obj._extendedProperties = val;
    			public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(ChildWidgetsPropertyIndex, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(WebWidgets.AbstractTopLevelWidgetKind), false, true, false, false, false, false, false, false, false, true);
    			public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(ExtendedPropertiesPropertyIndex, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
    			private static readonly System.Func<global::ServiceStudio.Model.WebWidgets.Placeholder, bool> _thisOrAncestorIsAjaxRefreshedValueIsValidGetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj) => obj._thisOrAncestorIsAjaxRefreshedValueIsValid;
    			private static readonly System.Action<global::ServiceStudio.Model.WebWidgets.Placeholder, bool> _thisOrAncestorIsAjaxRefreshedValueIsValidSetter = (global::ServiceStudio.Model.WebWidgets.Placeholder obj, bool val) => obj._thisOrAncestorIsAjaxRefreshedValueIsValid = val;
			
			
    			 
				public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Placeholder> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name,"Name","Name",null,null,false,false,false,true,true,false,false,
						obj => null, null),
					o => NamePropertyMetadata, obj => obj.Name, (obj, val) =>
						obj.SetName(val));
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Placeholder> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Description,"Description","Description",null,null,false,false,false,true,true,true,false,
						obj => null, null),
					o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) =>
						obj.Description = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.Align> AlignPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.Align>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration,"Align","Align",null,null,false,false,false,true,false,false,false,
						obj => ((Placeholder)obj).AlignDefaultValue, null),
					o => AlignPropertyMetadata, obj => obj.Align, (obj, val) =>
						obj.Align = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<Placeholder> StylePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Style,"Style","Style Classes",null,null,false,false,false,true,true,true,false,
						obj => null, null),
					o => StylePropertyMetadata, obj => obj.Style, (obj, val) =>
						obj.Style = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Placeholder> ThisOrAncestorIsAjaxRefreshedPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean,"ThisOrAncestorIsAjaxRefreshed","Is Ajax Refreshed",null,null,true,false,true,true,true,false,false,
						obj => false, null),
					o => ThisOrAncestorIsAjaxRefreshedPropertyMetadata, obj => obj.ThisOrAncestorIsAjaxRefreshed, null);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<Placeholder> WidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.WidthPropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width,"Width","Width",null,null,false,false,false,true,false,true,false,
						obj => null, null),
					o => WidthPropertyMetadata, obj => obj.Width, (obj, val) =>
						obj.Width = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<Placeholder> MarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.HorizontalMarginPropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HorizontalMargin,"MarginLeft","Margin Left",null,null,false,false,false,true,false,true,false,
						obj => null, null),
					o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) =>
						obj.MarginLeft = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<Placeholder> MarginTopPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.VerticalMarginPropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.VerticalMargin,"MarginTop","Margin Top",null,null,false,false,false,true,false,true,false,
						obj => null, null),
					o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) =>
						obj.MarginTop = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration,"EffectiveWidth","EffectiveWidth",null,null,false,false,false,false,false,false,false,
						obj => ((Placeholder)obj).EffectiveWidthDefaultValue, null),
					o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) =>
						obj.EffectiveWidth = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Placeholder, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enumeration,"EffectiveMarginLeft","EffectiveMarginLeft",null,null,false,false,false,false,false,false,false,
						obj => ((Placeholder)obj).EffectiveMarginLeftDefaultValue, null),
					o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) =>
						obj.EffectiveMarginLeft = val);
				 
				public static readonly ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<Placeholder> HeightPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<Placeholder>(
					new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.NonGridSize,"Height","Height",null,null,false,false,false,true,false,true,false,
						obj => null, null),
					o => HeightPropertyMetadata, obj => obj.Height, (obj, val) =>
						obj.Height = val);
			
			
	
	
	}
	}
}
