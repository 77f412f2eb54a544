/*
 * Describes a placeholder widget kind that may sit only inside a custom widget, plus its scope
 * cache and its conversions to and from the reference placeholder kind. The Kind supplies the tag,
 * icon, documentation name, the two editable properties and the two child collections. It builds
 * the same object from a key whether the element is being loaded or merged. Placement is checked
 * twice: IsAllowedInKind tests only the parent's kind, while IsAllowedIn also compares the
 * parent's current placeholders with those its descriptor declares.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.TextResources;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class CustomPlaceholderWidget : AbstractServerWebWidget, ITopLevelWebWidgetParent, ICustomPlaceholderWidget, IAbstractServerWebWidget, ITopLevelWidgetParent, IWidgetThatCanHandleDrop, IWebCustomPlaceholderWidget
		{
			public sealed partial class Kind : AbstractServerWebWidgetKind<Kind>
			{
				/// <summary>
				/// Set once by the static constructor and returned unchanged by Icon, so every use
				/// of this kind shares one icon object.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName
				{
					get { return "WebWidgets.CustomPlaceholderWidget"; }
				}

				public override string DisplayName
				{
					get
					{
						return "CustomPlaceholderWidget";
					}
				}

				public override Icon Icon
				{
					get
					{
						return _icon;
					}
				}

				static Kind()
				{
					_icon = "ServiceStudio.Framework/Images/PlaceholderArgument.ico".ToIcon();
				}

				public override bool ExcludeFromAutoDoc
				{
					get { return true; }
				}

				/// <summary>
				/// Loading and merging both build the widget from the key alone, so a merged
				/// placeholder starts exactly like a loaded one.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					 return new CustomPlaceholderWidget(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					 return new CustomPlaceholderWidget(key);
				}

				/// <summary>
				/// Kind-level check: the base rule must pass, and the parent kind must also be
				/// CustomWidget.Kind, so any other parent kind is refused.
				/// </summary>
				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					return BaseIsAllowedInKind(parentKind) && parentKind is CustomWidget.Kind;
				}

				public override string DocName
				{
					get { return "Placeholder"; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.CUSTOM_PLACEHOLDER_WIDGET; }
				}

				/// <summary>
				/// Yields the custom style pair first and the template name pair second.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(WebWidgets.CustomPlaceholderWidget.TemplateNamePropertyDescriptor, WebWidgets.CustomPlaceholderWidget.TemplateNamePropertyMetadata);
					}
				}

				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					// Returns an empty sequence rather than null, so callers can enumerate it
					// without a null check.
					get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
				}

				/// <summary>
				/// Yields the metadata collection first, then the collection of child widgets.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return WebWidgets.CustomPlaceholderWidget.ChildWidgetsCollectionMetadata;
					}
				}

				/// <summary>
				/// Instance-level check: a parent that is not a CustomWidget is refused even when
				/// the base rule passes.
				/// </summary>
				public override bool IsAllowedIn(AbstractObject parent)
				{
					if (!base.IsAllowedIn(parent))
						return false;
					CustomWidget customWidgetParent = parent as CustomWidget;
					if (customWidgetParent == null)
						return false;
					// A placeholder is accepted while the parent's placeholder count differs from
					// the descriptor's declared count. For example, with two declared and one
					// present it is allowed; with two present it is refused unless the descriptor
					// is a DummyCustomWidgetDescriptor.
					return customWidgetParent.ChildPlaceholders.Count != customWidgetParent.CustomWidgetDescriptor.Placeholders.Count()
						|| customWidgetParent.CustomWidgetDescriptor is DummyCustomWidgetDescriptor;
				}
			}

			/// <summary>
			/// Adds no scope entries of its own. AddEntries only delegates to the base list.
			/// </summary>
			private class CustomPlaceholderWidgetScopeCache : AbstractServerWebWidget.AbstractServerWebWidgetScopeCache
			{
				/// <summary>
				/// Hides the base Owner and casts the stored owner to this widget type; the cast
				/// holds because the constructor accepts only a CustomPlaceholderWidget.
				/// </summary>
				private new CustomPlaceholderWidget Owner
				{
					get { return (CustomPlaceholderWidget)owner; }
				}

				public CustomPlaceholderWidgetScopeCache(CustomPlaceholderWidget owner) : base(owner)
				{
				}

				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class CustomPlaceholderWidgetScopeEntry : AbstractServerWebWidget.AbstractServerWebWidgetScopeEntry
			{
				/// <summary>
				/// Casts OwnerObject the same way, giving typed access to the owning placeholder.
				/// </summary>
				private new CustomPlaceholderWidget Owner
				{
					get { return (CustomPlaceholderWidget)OwnerObject; }
				}

				public CustomPlaceholderWidgetScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, CustomPlaceholderWidget owner) : base(parent, context, owner)
				{
				}
			}


			public sealed partial class FromCustomPlaceholderWidgetToReferenceCustomPlaceholderWidgetConversion : FromReferenceableElementToReferenceElementConversion<FromCustomPlaceholderWidgetToReferenceCustomPlaceholderWidgetConversion>
			{
				/// <summary>
				/// Maps this placeholder kind to the reference placeholder kind.
				/// </summary>
				public override AbstractObjectKind SourceKind
				{
					get { return CustomPlaceholderWidget.Kind.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return ReferenceCustomPlaceholderWidget.Kind.Instance; }
				}
			}
				
			public sealed partial class FromReferenceCustomPlaceholderWidgetToCustomPlaceholderWidgetConversion : AutoRegistryKindConversion<FromReferenceCustomPlaceholderWidgetToCustomPlaceholderWidgetConversion>
			{
				/// <summary>
				/// The reverse mapping, from a reference placeholder back to this kind, registered
				/// through AutoRegistryKindConversion.
				/// </summary>
				public override AbstractObjectKind SourceKind
				{
					get { return ReferenceCustomPlaceholderWidget.Kind.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return CustomPlaceholderWidget.Kind.Instance; }
				}
			}
		}
	}
}
