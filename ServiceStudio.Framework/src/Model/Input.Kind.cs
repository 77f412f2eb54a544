/*
 * Describes the Input widget kind to the model. It gives the widget's tag name, display and doc
 * names, icon, help ids, search keywords and software unit classification. It also builds new
 * Input objects, either from an object key (on load or merge) or inside a given parent. Properties
 * lists the descriptor and metadata pairs for the widget's properties, in a fixed order.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Internal.Db;
using ServiceStudio.Serialization;
using BridaNia.Model;
using System.Collections;
using C5;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
    {
		public sealed partial class Input : AbstractInput, BridaNia.Model.UI.Web.Widgets.IInputWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInput, ServiceStudio.PluginAPI.Model.UI.Legacy.IGenericInput
		{
			public sealed partial class Kind : AbstractInputKind<Input.Kind>
			{
				/// <summary>
				/// Icon returns this one static field, so every caller gets the same shared value.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName
				{
					get { return "WebWidgets.Input"; }
				}

				public override string DisplayName
				{
					get { return "Input"; }
				}

				public override Icon Icon
				{
					get { return _icon; }
				}

				/// <summary>
				/// This builds the widget from its object key alone, the same way as
				/// CreateInstanceOnMerge below, so loaded and merged widgets start alike.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new Input(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new Input(key);
				}

				/// <summary>
				/// Unlike the key-based factories, this passes the parent and a null second
				/// argument to a different Input constructor.
				/// </summary>
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new Input(parent, null);
				}

				public override bool CanChangeTagName
				{
					get { return true; }
				}

				/// <summary>
				/// This id is kept apart from HelpId, so the property help and the general help for
				/// this kind can point to different entries.
				/// </summary>
				public override int PropertyHelpId
				{
					get {
						return 4024;
					}
				}

				public override int HelpId
				{
					get
					{
						return 17072;
					}
				}

				public override bool IsSoftwareUnit
				{
					get
					{
						return true;
					}
				}

				public override string DocName
				{
					get
					{
						return "Input";
					}
				}

				public override string Keywords
				{
					get
					{
						// The comma-separated terms let searches for "textarea" or "text area"
						// find this kind, although its display name is only "Input".
						return "textarea, text area";
					}
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						// The flags are combined with a bitwise OR, so a check against either Web
						// or Input matches this kind.
						return BridaNia.Model.Implementation.SoftwareUnitClass.Web | BridaNia.Model.Implementation.SoftwareUnitClass.Input;
					}
				}

				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					// The iterator is lazy, so each enumeration yields the same 18 pairs again in
					// this order; adding, removing or reordering a yield changes what every
					// consumer sees.
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(VariablePropertyDescriptor, VariablePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ParentEditRecordPropertyDescriptor, ParentEditRecordPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MandatoryPropertyDescriptor, MandatoryPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NullValuePropertyDescriptor, NullValuePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxLengthPropertyDescriptor, MaxLengthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WidthPropertyDescriptor, WidthPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HeightPropertyDescriptor, HeightPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(VisiblePropertyDescriptor, VisiblePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EnabledPropertyDescriptor, EnabledPropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PromptPropertyDescriptor, PromptPropertyMetadata);
					}
				}
			}
		}
	}
}
