/*
 * Describes two email widgets to the model layer. EmailContainer tells lookups which of its child
 * collections can hold an element of a requested type. It also lists the collections that are
 * always included. EmailLink.Kind gives the link widget's tag, icon, factory methods, nesting
 * rule, editable properties and child collections. Two conversion classes map the EmailLink kind
 * to the ReferenceEmailLink kind and back. A scope cache subclass adds nothing to its base's
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudioModel = ServiceStudio.Model;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.HtmlModel;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class EmailContainer
		: AbstractContainer, IEmailContainer
		{
			#region MobileUpgradeMetadata

			/// <summary>
			/// The generic parameter is named Type, so inside this method typeof(Type) is the type
			/// argument, not System.Type. Each branch compares it with exact equality, not
			/// assignability, so an unlisted subclass of a listed type falls through to the final
			/// check. As an iterator, none of these tests runs until the caller starts enumerating.
			/// A matching branch yields the EmailContainer collections that can hold that element
			/// type, then yield break ends the sequence.
			/// </summary>
			private static IEnumerable<CollectionMetadata> GetTypesForESpaceElementSelector<Type>()
			{
				#region User Code (GetTypesForESpaceElementSelector)   // Do not remove this comment, you can add code between '#region User Code' and '#endregion'
					#endregion User Code (GetTypesForESpaceElementSelector)

				// A plain AbstractWidget can only be reached through the ChildWidgets list, so
				// that is the one collection yielded.
				if (typeof(Type) == typeof(AbstractWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// Extended properties live in their own collection, so this branch yields
				// ExtendedProperties and not ChildWidgets.
				if (typeof(Type) == typeof(ExtendedProperty)) {

					// retrieve ExtendedProperties collection
					yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				// This name has no WebWidgets.AbstractContainer prefix and is resolved through
				// EmailContainer's own scope. Like the neighbouring branches, it yields a single
				// collection.
				if (typeof(Type) == typeof(IAjaxRefreshTarget)) {
					yield return ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ICompositeWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ICustomEventsConsumer)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ICustomObject)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IHtmlElementWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIfWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInlineExpressionWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputParametersConsumer)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// This branch yields ChildWidgets neither here nor anywhere else. For
				// GetTypesForESpaceElementSelector<IIntermediateObject>(), enumeration gives
				// exactly two entries: the Metadata collection, then ExtendedProperties.
				if (typeof(Type) == typeof(IIntermediateObject)) {

					// IBuiltinWidget does not reference this interface,
					// but AbstractNonReferenceWidget reference it.
					// We just need the overrides on AbstractNonReferenceWidget.
					yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;

					// retrieve ExtendedProperties collection
					yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				// Objects that may contain JavaScript can sit in either place, so this branch
				// yields both collections, ChildWidgets first.
				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;

					// retrieve ExtendedProperties collection
					yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithCalculatedName)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithChangeTracking)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// As with the JavaScript branch, metadata-bearing objects may be widgets or
				// extended properties, so both collections are yielded.
				if (typeof(Type) == typeof(IObjectWithMetadata)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;

					// retrieve ExtendedProperties collection
					yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithTypeProperty)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithWritableName)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IPlaceholderWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IRecordCompositeWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IRecordListCompositeWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferableWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferedByName)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// Referenceable elements may also be found in either collection, so the sequence
				// has two entries here too.
				if (typeof(Type) == typeof(IReferenceableElement)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;

					// retrieve ExtendedProperties collection
					yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferenceParametersConsumer)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IServerPlaceholderWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IValidationWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWatchable)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// The Interfaces. prefix binds this to the IWidget in
				// ServiceStudio.Model.Interfaces rather than any other IWidget visible through the
				// using directives.
				if (typeof(Type) == typeof(Interfaces.IWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWidgetWithVariables)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// From this branch on, the tests name concrete or abstract widget classes, not
				// interfaces. Because the comparison is exact, each one matches only that class
				// itself. Every one of them yields ChildWidgets.
				if (typeof(Type) == typeof(IAbstractTable)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(AbstractSingleRecordTable)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(AbstractSubmitWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(AbstractWebBlockInstance)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Button)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ComboBox)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Container)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(CustomWidget)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(EditRecord)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Image)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(InlineExpression)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Input)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(InputFilename)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Link)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ListBox)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ListRecords)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Placeholder)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ShowRecord)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(TableRecords)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(WebBlockInstance)) {

					// retrieve ChildWidgets collection
					yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;
					yield break;
				}

				// Only reached when no branch matched. The type is handed to a shared check on
				// AbstractObject, and nothing is yielded, so the caller sees an empty sequence
				// unless that call throws.
				AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Takes no type argument and yields five collections unconditionally, in a fixed
			/// order: TextResources, ChildWidgets, ExtendedProperties, Metadata and Display.
			/// TextResources and Display appear only here, never in the type-based selector above.
			/// </summary>
			private static IEnumerable<CollectionMetadata> GetTypesForIncludeCollections()
			{
				#region User Code (GetTypesForIncludeCollections)   // Do not remove this comment, you can add code between '#region User Code' and '#endregion'
				#endregion User Code (GetTypesForIncludeCollections)

				// retrieve TextResources collection
				yield return AbstractObject.TextResourcesCollectionMetadata;

				// retrieve ChildWidgets collection
				yield return WebWidgets.AbstractContainer.ChildWidgetsCollectionMetadata;

				// retrieve ExtendedProperties collection
				yield return WebWidgets.AbstractContainer.ExtendedPropertiesCollectionMetadata;

				// IBuiltinWidget does not reference IIntermediateObject, but AbstractNonReferenceWidget reference it.
				// We just need the overrides on AbstractNonReferenceWidget.
				yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;

				// retrieve Display collection
				yield return WebWidgets.AbstractContainer.DisplayCollectionMetadata;

			}

			#endregion

			#region User Code   // Do not remove this comment, you can add code between '#region User Code' and '#endregion'



			#endregion User Code

		}

		public sealed partial class EmailLink
		: AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailLink
		{
			public sealed partial class Kind : AbstractTopLevelWidgetKind<EmailLink.Kind>, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind
			{
				/// <summary>
				/// Shared by all EmailLink kinds. The static constructor assigns it once and it is
				/// never reassigned in this class.
				/// </summary>
				private static Icon _icon;

				/// <summary>
				/// The runtime runs this before any static member is accessed or any Kind is
				/// created, so the Icon getter returns the loaded value.
				/// </summary>
				static Kind()
				{
					_icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Link.ico");
				}

				public override string TagName
				{
					// This is the serialized tag for this widget kind. DisplayName and DocName
					// both return "Link", which is not this string.
					get { return "WebWidgets.EmailLink"; }
				}

				public override string DisplayName
				{
					get { return "Link"; }
				}

				public override Icon Icon
				{
					get { return _icon; }
				}

				/// <summary>
				/// Used when loading from storage. The widget is built from its key alone, with no
				/// parent.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new EmailLink(key);
				}

				/// <summary>
				/// Merging builds the widget exactly as loading does, from the key alone.
				/// </summary>
				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new EmailLink(key);
				}

				/// <summary>
				/// Creates a new widget attached to the given parent. The second constructor
				/// argument is passed as null.
				/// </summary>
				public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
				{
					return new EmailLink(parent, null);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Both conditions must hold: the base rule must accept the parent kind, and
					// the parent must not be the EmailLink kind itself. The check compares
					// references against the singleton Instance. For example, with parentKind
					// equal to AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance, the result is
					// false whatever the base returns.
					return base.IsAllowedInKind(parentKind) && !ReferenceEquals(parentKind, WebWidgets.AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance);	// Web Widgets can not be nested
				}

				/// <summary>
				/// Always true: this kind reports that it may only be used inside email content.
				/// </summary>
				public override bool OnlyAllowedInEmail
				{
					get { return true; }
				}

				/// <summary>
				/// Fixed help identifiers, returned unchanged on every call.
				/// </summary>
				public override int PropertyHelpId
				{
					get { return 4028; }
				}

				public override int HelpId
				{
					get { return 17079; }
				}

				public override string DocName
				{
				   get
				   {
					   return "Link";
				   }

				}

				/// <summary>
				/// Classifies this widget under the Email software unit class, matching
				/// OnlyAllowedInEmail above.
				/// </summary>
				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get { return BridaNia.Model.Implementation.SoftwareUnitClass.Email; }
				}

				/// <summary>
				/// Yields four property pairs in a fixed order. CustomStyle comes from
				/// AbstractWidget's shared descriptor and metadata. Name, Style and Visible use
				/// EmailLink's own descriptors.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailLink.NamePropertyDescriptor, EmailLink.NamePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailLink.StylePropertyDescriptor, EmailLink.StylePropertyMetadata);
						yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(EmailLink.VisiblePropertyDescriptor, EmailLink.VisiblePropertyMetadata);
					}
				}

				/// <summary>
				/// This kind declares no runtime properties, so callers always get an empty
				/// sequence, never null.
				/// </summary>
				public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Lists the four child collections in order: Metadata, ChildWidgets, OnClick and
				/// ExtendedProperties. Unlike EmailContainer's lists, this one includes OnClick.
				/// </summary>
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
						yield return EmailLink.ChildWidgetsCollectionMetadata;
						yield return EmailLink.OnClickCollectionMetadata;
						yield return EmailLink.ExtendedPropertiesCollectionMetadata;
					}
				}
			}

			/// <summary>
			/// Maps the EmailLink kind to the ReferenceEmailLink kind. Both kinds are given as
			/// singleton Instance values of their kind classes. The base class takes this class as
			/// its own type argument.
			/// </summary>
			public sealed class FromEmailLinkToReferenceEmailLinkConversion
			: FromReferenceableElementToReferenceElementConversion<WebWidgets.EmailLink.FromEmailLinkToReferenceEmailLinkConversion>
			{
				#region MobileUpgradeMetadata

				public override AbstractObjectKind SourceKind
				{
					get { return WebWidgets.AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return WebWidgets.AbstractReferenceTopLevelWidgetKind<ReferenceEmailLink.Kind>.Instance; }
				}

				#endregion
			}

			/// <summary>
			/// Does the reverse of the conversion above, from ReferenceEmailLink to EmailLink. It
			/// derives from AutoRegistryKindConversion instead of the referenceable-element
			/// conversion base.
			/// </summary>
			public sealed class FromReferenceEmailLinkToEmailLinkConversion
			: AutoRegistryKindConversion<WebWidgets.EmailLink.FromReferenceEmailLinkToEmailLinkConversion>
			{
				#region MobileUpgradeMetadata

				public override AbstractObjectKind SourceKind
				{
					get { return WebWidgets.AbstractReferenceTopLevelWidgetKind<ReferenceEmailLink.Kind>.Instance; }
				}

				public override AbstractObjectKind TargetKind
				{
					get { return WebWidgets.AbstractTopLevelWidgetKind<EmailLink.Kind>.Instance; }
				}

				#endregion
			}

			/// <summary>
			/// Scope cache specialised for EmailLink. Its only additions are a typed view of the
			/// owner and an AddEntries override.
			/// </summary>
			private class EmailLinkScopeCache : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
			{
				private WebWidgets.EmailLink Owner
				{
					// The constructor accepts only an EmailLink and passes it to the base, so this
					// cast restores the type that was passed in.
					get { return (WebWidgets.EmailLink) this.owner;	}
				}

				public EmailLinkScopeCache(WebWidgets.EmailLink owner) : base (owner)
				{
				}

				/// <summary>
				/// Adds no entries of its own. It delegates entirely to the top-level widget cache,
				/// so an EmailLink's scope holds exactly what the base adds.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
		}
	}
}
