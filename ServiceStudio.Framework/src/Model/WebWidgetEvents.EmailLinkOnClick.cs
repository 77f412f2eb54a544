/*
 * Models the builtin On Click event of the Email Link widget, built on the submit-widget on-click
 * base. Its nested Kind supplies the link icon, tag and display names, a parent check that admits
 * only EmailLink, Destination as the sole property, and Metadata and Arguments child collections.
 * The scope cache and entry subclasses add no entries and only recover a typed owner.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	partial class WebWidgetEvents
	{
		public sealed partial class EmailLinkOnClick : AbstractSubmitWidgetOnClickEvent, IBuiltinEvent
		{
			public sealed partial class Kind : AbstractSubmitWidgetOnClickEventKind<Kind>
			{
				/// <summary>
				/// Static, so the icon is loaded once when the type initializes and every Icon read
				/// returns that same instance.
				/// </summary>
				private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Link.ico");

				public override string TagName { get { return "WebWidgetEvents.EmailLinkOnClick"; } }

				public override string DisplayName { get { return "On Click"; } }

				public override Icon Icon { get { return _icon; } }

				public override bool ExcludeFromAutoDoc { get { return true; } }

				/// <summary>
				/// Loading and merging both create a plain EmailLinkOnClick from the key.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
				{
					return new EmailLinkOnClick(key);
				}

				protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
				{
					return new EmailLinkOnClick(key);
				}

				public override bool IsAllowedInKind(AbstractObjectKind parentKind)
				{
					// Only the EmailLink kind singleton passes, and the base check must also
					// succeed.
					return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, WebWidgets.EmailLink.Kind.Instance);
				}

				public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)WebWidgetEvents.AbstractAjaxEvent.SignatureIndex.DESTINATION; } }

				public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgetEvents_EmailLinkOnClick; } }

				public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						// Destination is the only property pair yielded.
						yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
					}
				}

				public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						// No runtime properties are declared.
						return Enumerable.Empty<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
					}
				}
				
				public override IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return ServiceStudio.Model.AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
						// Arguments metadata comes from the submit-widget on-click base rather
						// than from the AJAX event base.
						yield return WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
					}
				}
			}

			private class EmailLinkOnClickScopeCache : AbstractSubmitWidgetOnClickEventScopeCache
			{
				private EmailLinkOnClick Owner => (EmailLinkOnClick)this.owner;

				public EmailLinkOnClickScopeCache(EmailLinkOnClick owner)
					: base(owner) { }

				protected override void AddEntries()
				{
					// Defers entirely to the submit-widget on-click scope.
					base.AddEntries();
				}
			}

			private class EmailLinkOnClickScopeEntry : AbstractSubmitWidgetOnClickEventScopeEntry
			{
				/// <summary>
				/// The cast is valid because the constructor accepts only an EmailLinkOnClick
				/// owner.
				/// </summary>
				private EmailLinkOnClick Owner => (EmailLinkOnClick)this.OwnerObject;

				public EmailLinkOnClickScopeEntry(ScopeEntry parent, AbstractObject context, EmailLinkOnClick owner)
					: base(parent, context, owner) { }
			}
		}
	}
}
