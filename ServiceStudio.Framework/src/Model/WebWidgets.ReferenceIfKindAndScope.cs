/*
 * Describes the ReferenceIf widget type to the model: a scope cache and scope entry that add
 * nothing beyond their reference-top-level-widget base classes, and a Kind that supplies its tag
 * name, display name, icon, help ids, property and child metadata. The Kind also acts as the
 * factory, building a ReferenceIf either from an object key, when loading or merging, or directly
 * under a parent.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ManagedInterfaces = ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Concurrency;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Scope;
using System.Linq;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		/// <summary>If widget.</summary>
		public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget, WebWidgetInterfaces.IIf
		{
			private class ReferenceIfScopeCache : AbstractReferenceTopLevelWidgetScopeCache
			{
				/// <summary>
				/// Casts the base owner back to ReferenceIf; the constructor only accepts a
				/// ReferenceIf, so the cast holds.
				/// </summary>
				private ReferenceIf Owner { get { return (ReferenceIf)owner; } }

				public ReferenceIfScopeCache(ReferenceIf owner) : base(owner)
				{
				}

				/// <summary>
				/// Adds no entries of its own, so the cache holds only what the base class
				/// registers.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

			private class ReferenceIfScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
			{
				/// <summary>
				/// Casts OwnerObject, which the constructor receives as a ReferenceIf.
				/// </summary>
				private ReferenceIf Owner { get { return (ReferenceIf)OwnerObject; } }

				public ReferenceIfScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceIf owner) : base(parent, context, owner)
				{
				}
			}


			/// <summary>This object's kind.</summary>
			public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
			{
				public override string TagName { get { return "WebWidgets.ReferenceIf"; } }

				public override string DisplayName { get { return "If"; } }

				public override Icon Icon { get { return Kind._icon; } }

				/// <summary>
				/// Loading and merging both build the widget from its key alone, so both paths
				/// yield the same kind of object.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new ReferenceIf(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new ReferenceIf(key);
				}

				/// <summary>
				/// Unlike the key-based factories, this creates a widget attached to the given
				/// parent.
				/// </summary>
				public override WebWidgets.AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
				{
					return new ReferenceIf(parent);
				}

				public override int PropertyHelpId { get { return 4029; } }

				public override int HelpId { get { return 17088; } }

				public override string DocName { get { return "IfWidget"; } }

				public override SoftwareUnitClass SoftwareUnitClass { get { return (SoftwareUnitClass.WebWidgets_ReferenceEditRecord); } }

				/// <summary>
				/// Exposes one editable property, the custom style, pairing the shared descriptor
				/// with its metadata.
				/// </summary>
				public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
					}
				}

				/// <summary>
				/// Returns an empty sequence, not null, so callers can enumerate without a check.
				/// </summary>
				public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// The widget's only child collection is its branches.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return ReferenceIf.BranchesCollectionMetadata;
					}
				}

				/// <summary>
				/// Loaded once when the type initialises and shared by every use of this Kind's
				/// Icon.
				/// </summary>
				private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/If.ico");
			}

		}
	}
}
