/*-------------------------------------------------------------------
        ///   WARNING: GENERATED FILE - DO NOT EDIT!!
        -------------------------------------------------------------------*/
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using Newtonsoft.Json;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
//======================= UserCodeBlockStart:USINGS_TOP - insert custom code here ========================
using System.Reflection;
//======================= UserCodeBlockEnd:USINGS_TOP - insert custom code here ========================

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		/// <summary> <c>sealed</c></summary>
		[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
		#region UserCodeBlockStart:CUSTOM_ATTRIBUTES_CLASS - insert custom attributes here
		#endregion UserCodeBlockEnd:CUSTOM_ATTRIBUTES_CLASS
		public sealed partial class Placeholder : NRWebWidgets.AbstractTopLevelWidget, global::BridaNia.Model.UI.IWidget, global::BridaNia.Model.IObject, global::BridaNia.Model.IObjectSignature, global::BridaNia.Model.UI.IWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, global::BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidget, global::BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature, global::ServiceStudio.Model.Interfaces.IClientPlaceholderWidget, global::ServiceStudio.Model.Interfaces.IPlaceholderWidget, global::ServiceStudio.Model.Interfaces.IArgumentParameter, global::ServiceStudio.Model.Interfaces.IReferedByName, global::ServiceStudio.Model.Interfaces.IObject, global::ServiceStudio.Undo.ITrackableObject, global::ServiceStudio.Serialization.ISSSerializable, global::ServiceStudio.WeakReferences.IObjectWithIdentifier, global::ServiceStudio.Serialization.IXmlSerializable, global::ServiceStudio.Commands.ICommandTarget, global::ServiceStudio.Import.IImportTarget, global::ServiceStudio.CopyPaste.IPasteTarget, global::ServiceStudio.DragDrop.IDropTarget, global::ServiceStudio.DragDrop.IDraggableObject, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, global::ServiceStudio.Model.Interfaces.IHtmlElementWidget, global::ServiceStudio.Model.Interfaces.IWidget, global::ServiceStudio.Model.Interfaces.IContentObject, global::ServiceStudio.Model.HtmlModel.IHtmlElement, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, global::ServiceStudio.Model.Interfaces.IWidgetWithFormatting, global::ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, global::ServiceStudio.Model.Interfaces.IReferenceableElement, global::ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight, global::ServiceStudio.Model.Interfaces.IGridChildWidget, global::ServiceStudio.Model.Interfaces.IObjectWithSizeProperties, global::ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents, global::ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IPlaceholder, global::ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget, global::ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, global::ServiceStudio.Model.Interfaces.IAbstractWebWidget, global::ServiceStudio.Model.Interfaces.IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObjectWithWritableName, global::ServiceStudio.PluginAPI.Model.IReferenceableObject, global::ServiceStudio.PluginAPI.Model.IModelObjectWithName, global::ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget
		{
			public sealed partial class Kind : NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.Placeholder.Kind>, global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind, global::ServiceStudio.PluginAPI.Model.UI.IWidgetKind, global::ServiceStudio.PluginAPI.DragDrop.IDraggableType
			{
				private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Placeholder.ico");

				public override string TagName
				{
					get
					{
						//======================= UserCodeBlockStart:TAGNAME - insert custom code here ========================
						//======================= UserCodeBlockEnd:TAGNAME - insert custom code here ========================
						return "NRWebWidgets.Placeholder";
					}
				}

				public override string DisplayName
				{
					get
					{
						//======================= UserCodeBlockStart:DISPLAYNAME - insert custom code here ========================
						//======================= UserCodeBlockEnd:DISPLAYNAME - insert custom code here ========================
						return "Placeholder";
					}
				}

				public override Icon Icon
				{
					get
					{
						//======================= UserCodeBlockStart:ICON - insert custom code here ========================
						//======================= UserCodeBlockEnd:ICON - insert custom code here ========================
						return global::ServiceStudio.Model.NRWebWidgets.Placeholder.Kind._icon;
					}
				}

				protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					//======================= UserCodeBlockStart:CREATEINSTANCEFROMLOADER - insert custom code here ========================
					//======================= UserCodeBlockEnd:CREATEINSTANCEFROMLOADER - insert custom code here ========================
					return new NRWebWidgets.Placeholder(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
				{
					//======================= UserCodeBlockStart:CREATEINSTANCE - insert custom code here ========================
					//======================= UserCodeBlockEnd:CREATEINSTANCE - insert custom code here ========================
					return new NRWebWidgets.Placeholder(key);
				}

				public override NRWebWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<NRWebWidgets.AbstractTopLevelWidget> parent)
				{
					//======================= UserCodeBlockStart:CREATEINSTANCEINPARENT - insert custom code here ========================
					//======================= UserCodeBlockEnd:CREATEINSTANCEINPARENT - insert custom code here ========================
					return new NRWebWidgets.Placeholder(parent, null);
				}

				public override bool OnlyAllowedInBlocks
				{
					get
					{
						//======================= UserCodeBlockStart:ONLYALLOWEDINBLOCKS - insert custom code here ========================
						//======================= UserCodeBlockEnd:ONLYALLOWEDINBLOCKS - insert custom code here ========================
						return true;
					}
				}

				public override bool MustBeMatchedByKey
				{
					get
					{
						//======================= UserCodeBlockStart:MUSTBEMATCHEDBYKEY - insert custom code here ========================
						//======================= UserCodeBlockEnd:MUSTBEMATCHEDBYKEY - insert custom code here ========================
						return true;
					}
				}

				public override bool IsShownInESpaceTree
				{
					get
					{
						//======================= UserCodeBlockStart:ISSHOWNINESPACETREE - insert custom code here ========================
						//======================= UserCodeBlockEnd:ISSHOWNINESPACETREE - insert custom code here ========================
						return true;
					}
				}

				public override int PropertyHelpId
				{
					get
					{
						//======================= UserCodeBlockStart:PROPERTYHELPID - insert custom code here ========================
						//======================= UserCodeBlockEnd:PROPERTYHELPID - insert custom code here ========================
						return 17142;
					}
				}

				public override int HelpId
				{
					get
					{
						//======================= UserCodeBlockStart:HELPID - insert custom code here ========================
						//======================= UserCodeBlockEnd:HELPID - insert custom code here ========================
						return 17141;
					}
				}

				public override bool IsSoftwareUnit
				{
					get
					{
						//======================= UserCodeBlockStart:ISSOFTWAREUNIT - insert custom code here ========================
						//======================= UserCodeBlockEnd:ISSOFTWAREUNIT - insert custom code here ========================
						return true;
					}
				}

				public override string DocName
				{
					get
					{
						//======================= UserCodeBlockStart:DOCNAME - insert custom code here ========================
						//======================= UserCodeBlockEnd:DOCNAME - insert custom code here ========================
						return "Placeholder";
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						//======================= UserCodeBlockStart:SOFTWAREUNITCLASS - insert custom code here ========================
						//======================= UserCodeBlockEnd:SOFTWAREUNITCLASS - insert custom code here ========================
						return (global::BridaNia.Model.Implementation.SoftwareUnitClass)537;
					}
				}

				public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						//======================= UserCodeBlockStart:PROPERTIES - insert custom code here ========================
						//======================= UserCodeBlockEnd:PROPERTIES - insert custom code here ========================
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.NamePropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.NamePropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.DescriptionPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.DescriptionPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.AlignPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.AlignPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.WidthPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.WidthPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.HeightPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.HeightPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.MarginTopPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.MarginTopPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.MarginLeftPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.MarginLeftPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.StylePropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.StylePropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.EffectiveWidthPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.EffectiveWidthPropertyMetadata);
						yield return global::BridaNia.RuntimeCommon.Pair.Create<global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>((global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)global::ServiceStudio.Model.NRWebWidgets.Placeholder.EffectiveMarginLeftPropertyDescriptor, global::ServiceStudio.Model.NRWebWidgets.Placeholder.EffectiveMarginLeftPropertyMetadata);
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						//======================= UserCodeBlockStart:RUNTIMEPROPERTIES - insert custom code here ========================
						//======================= UserCodeBlockEnd:RUNTIMEPROPERTIES - insert custom code here ========================
						yield return Triplet.Create<string, bool, string>("Id", true, "Text");
					}
				}

				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						//======================= UserCodeBlockStart:CHILDREN - insert custom code here ========================
						//======================= UserCodeBlockEnd:CHILDREN - insert custom code here ========================
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return global::ServiceStudio.Model.NRWebWidgets.Placeholder.ChildWidgetsCollectionMetadata;
						yield return global::ServiceStudio.Model.NRWebWidgets.Placeholder.ExtendedPropertiesCollectionMetadata;
						yield return global::ServiceStudio.Model.NRWebWidgets.Placeholder.ExtendedEventsCollectionMetadata;
					}
				}

				public override bool IsAllowedIn(AbstractObject parent)
				{
					//======================= UserCodeBlockStart:ISALLOWEDIN - insert custom code here ========================
					//======================= UserCodeBlockEnd:ISALLOWEDIN - insert custom code here ========================
					if (!base.IsAllowedIn(parent))
					{
						return false;
					}
					if (parent.IsOrIsInside<global::ServiceStudio.Model.Interfaces.IPlaceholderWidget>())
					{
						return false;
					}
					global::ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget customPlaceholder = parent.FindParentOrSelf<global::ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget>();
					while (customPlaceholder != null)
					{
						if (customPlaceholder.IsIteratorPlaceholder)
						{
							return false;
						}
						customPlaceholder = ((global::ServiceStudio.Model.Interfaces.IObject)customPlaceholder).AsAbstractObject.FindParent<global::ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget>();
					}
					return true;
				}
			}
		}
	}
}
