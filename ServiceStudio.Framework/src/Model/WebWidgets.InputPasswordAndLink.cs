/*
 * Describes two widgets to the model. InputPassword only lists its child collections. Link gets a
 * Kind descriptor, a scope cache and a scope entry, conversions to and from ReferenceLink, and
 * static helpers that attach child widgets and the click event to a Link. Kind holds fixed
 * metadata (tag, display name, icon, help ids, property and child lists) and builds Link instances
 * when loading, merging or inserting into a parent. The relationship helpers change the parent's
 * fields directly: ChildWidgets is set up before an add, and OnClick is checked before it is
 * assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using C5 = global::C5;
using RuntimeCommon = BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	// Empty container class to flatten the below object kinds into the ServiceStudio.Model namespace.
	// We must have empty classes instead of just changing the namespace (without creating a GPF file name prefix),
	// because some of the below classes have the same name as more primitive widgets.
	// Therefore, changing the namespace would cause all the compilation code snippets
	// that use a primitive widget with the same name to break due to name clashes

	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	public static partial class WebWidgets
    {
        public sealed partial class InputPassword : AbstractInput, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IInputPassword, BridaNia.Model.UI.Web.Widgets.IInputPasswordWidget
        {
			    /// <summary>
			    /// Yields the metadata collection first, then the extended properties. The extended
			    /// properties come from AbstractTopLevelWidgetWithParentEditRecordAndValidation
			    /// here, while Link takes them from AbstractTopLevelWidgetWithParentEditRecord.
			    /// </summary>
			    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			    public static IEnumerable<CollectionMetadata> Children
			    {
				    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity", Justification="Auto-generated")]
				    get
				    {
					    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					    yield return AbstractTopLevelWidgetWithParentEditRecordAndValidation.ExtendedPropertiesCollectionMetadata;
				    }
			    }
        }

        public sealed partial class Link : AbstractSubmitWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ILink, BridaNia.Model.UI.Web.Widgets.ILinkWidget
		{
            /// <summary>
            /// Scope cache for a Link. It inherits all its entries from the submit widget cache.
            /// </summary>
            private class LinkScopeCache : AbstractSubmitWidgetScopeCache
			{
				/// <summary>
				/// Hides the base Owner with a typed view. The cast cannot fail for caches built
				/// through the constructor below, since that constructor only accepts a Link.
				/// </summary>
				private new Link Owner { get { return (Link)owner; } }

				public LinkScopeCache(Link owner) : base(owner)
				{
				}

				/// <summary>
				/// Calls only the base method, so a Link adds no scope entries of its own.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}

            private class LinkScopeEntry : AbstractSubmitWidgetScopeEntry
			{
				/// <summary>
				/// Casts OwnerObject to Link. The constructor takes a Link owner, so the cast holds
				/// for entries built through it.
				/// </summary>
				private new Link Owner { get { return (Link)OwnerObject; } }

				public LinkScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Link owner) : base(parent, context, owner)
				{
				}
			}

            public sealed partial class Kind : AbstractSubmitWidgetKind<Link.Kind>
			{
				/// <summary>
				/// Assigned once in the static constructor and shared by every Link kind lookup.
				/// </summary>
				private static readonly Icon _icon;
				public override string TagName { get { return "WebWidgets.Link"; } }
				public override string DisplayName { get { return "Link"; } }
				public override Icon Icon { get { return _icon; } }

				/// <summary>
				/// Loading and merging both rebuild a Link from its object key, with no parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Link(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new Link(key);
				}

				/// <summary>
				/// Creates a Link under the given parent and passes null as the second constructor
				/// argument.
				/// </summary>
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new Link(parent,  null);
				}

				public override int PropertyHelpId { get { return 4028; } }
				public override int HelpId { get { return 17079; } }
				public override bool IsSoftwareUnit { get { return true; } }
				public override string DocName { get { return "Link"; } }

				/// <summary>
				/// Ties the Link to the web screen software unit class, alongside IsSoftwareUnit
				/// returning true.
				/// </summary>
				public override SoftwareUnitClass SoftwareUnitClass
				{
					get { return SoftwareUnitClass.WebScreen; }
				}

				/// <summary>
				/// Yields eight descriptor/metadata pairs, each descriptor paired with its own
				/// metadata, from CustomStyle through IsDefault. Consumers receive them in this
				/// order.
				/// </summary>
				[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
				public override IEnumerable<RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity", Justification="Auto-generated")]
					get
					{
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TitlePropertyDescriptor, TitlePropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ParentEditRecordPropertyDescriptor, ParentEditRecordPropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(StylePropertyDescriptor, StylePropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(VisiblePropertyDescriptor, VisiblePropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EnabledPropertyDescriptor, EnabledPropertyMetadata);
						yield return RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsDefaultPropertyDescriptor, IsDefaultPropertyMetadata);
					}
				}

				/// <summary>
				/// Exposes exactly one runtime property triplet, named "Id".
				/// </summary>
				public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						yield return RuntimeCommon.Triplet.Create<string, bool, string>("Id", true, "Text");
					}
				}

				/// <summary>
				/// Yields the same four collections in the same order as the static Children of
				/// Link below, so a change to one list should be matched in the other.
				/// </summary>
				[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
				public override IEnumerable<CollectionMetadata> Children
				{
					[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity", Justification="Auto-generated")]
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
						yield return ChildWidgetsCollectionMetadata;
						yield return OnClickCollectionMetadata;
					}
				}

            /// <summary>
            /// Runs before any static member of Kind is used, so the Icon getter never sees _icon
            /// unset. The image path is converted once with ToIcon.
            /// </summary>
            static Kind()
			{
				_icon = "ServiceStudio.Framework/Images/Link.ico".ToIcon();
			}

			}

			/// <summary>
			/// Turns a Link into a ReferenceLink, using the kind singletons as source and target.
			/// </summary>
			public sealed class FromLinkToReferenceLinkConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<FromLinkToReferenceLinkConversion>
			{
				public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance; } }
				public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractReferenceSubmitWidgetKind<WebWidgets.ReferenceLink.Kind>.Instance; } }
			}

			/// <summary>
			/// The reverse of the conversion above: turns a ReferenceLink back into a Link.
			/// </summary>
			public sealed class FromReferenceLinkToLinkConversion : ServiceStudio.Import.AutoRegistryKindConversion<FromReferenceLinkToLinkConversion>
			{
				public override AbstractObjectKind SourceKind { get { return WebWidgets.AbstractReferenceSubmitWidgetKind<ReferenceLink.Kind>.Instance; } }
				public override AbstractObjectKind TargetKind { get { return WebWidgets.AbstractSubmitWidgetKind<Link.Kind>.Instance; } }
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			public Link(IParent<WebWidgets.AbstractTopLevelWidget> parent) : this (parent, (string) null) {}

			/// <summary>
			/// Passes the current ChildWidgets through Collections.Initialize and stores the result
			/// before adding, so the add works even on a Link that has no children yet.
			/// </summary>
			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			private static void AddChildUnsafe_relationship(WebWidgets.Link parent, WebWidgets.AbstractTopLevelWidget child)
			{
				parent.ChildWidgets = Collections.Initialize<WebWidgets.AbstractTopLevelWidget>(parent.ChildWidgets, parent, ChildWidgetsCollectionMetadata);
				// The result of Add is checked with AndCheckResult rather than discarded.
				parent.ChildWidgets.Add(child).AndCheckResult();
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			private static void RemoveChildWithParentCheckUnsafe_relationship(WebWidgets.Link parent, int indexInParent)
			{
				parent.ChildWidgets.RemoveAt(indexInParent);
			}

			/// <summary>
			/// OnClick holds a single event, so MustNotBeSet is called on the current value before
			/// the new child replaces it.
			/// </summary>
			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			private static void SetOnClickUnsafe_relationship(WebWidgets.Link parent, WebWidgetEvents.LinkOnClick child)
			{
				parent.OnClick.MustNotBeSet();
				parent.OnClick = child;
			}

			/// <summary>
			/// Static counterpart of Kind.Children, yielding metadata, extended properties, child
			/// widgets and OnClick in that order.
			/// </summary>
			[SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity")]
			public static IEnumerable<CollectionMetadata> Children
			{
				[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity", Justification="Auto-generated")]
				get
				{
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
					yield return ChildWidgetsCollectionMetadata;
					yield return OnClickCollectionMetadata;
				}
			}
		}


	}
}
