/*
 * Describes the On Click event that belongs to a web Button: its kind's tag, display name, icon,
 * how instances are created, where it may sit, which child collections it has and what to create
 * for an empty destination. The kind is consulted when loading, merging or adding objects. The
 * nested scope cache and scope entry extend the generic submit-on-click versions without adding
 * anything of their own.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.Expressions;

using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		public sealed partial class ButtonOnClick : WebWidgetEvents.AbstractSubmitWidgetOnClickEvent
		{
			public new sealed partial class Kind : AbstractSubmitWidgetOnClickEventKind<Kind>
            {
                /// <summary>
                /// Built once in the static constructor and returned by every read of Icon, so the
                /// image file is not reloaded on each access.
                /// </summary>
                private static readonly Icon _icon;
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Button.ico");
                }

                public override string TagName { get { return "WebWidgetEvents.ButtonOnClick"; } }

                public override string DisplayName { get { return "On Click"; } }
                public override Icon Icon { get { return _icon; } }

                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging both build a plain ButtonOnClick around the given key, so
                /// the two paths produce the same object type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) { return new ButtonOnClick(key); }
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) { return new ButtonOnClick(key); }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass, so a parent the base would accept is still rejected
                    // unless it is exactly the Button kind.
                    return BaseIsAllowedInKind(parentKind) && parentKind == WebWidgets.Button.Kind.Instance;
                }
                
                // chosen: the tree holds no value for this (LinkOnClick, software unit 458, has 113; this is unit 460)
                public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)115; } }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.WebWidgetEvents_ButtonOnClick; } }

                /// <summary>
                /// No runtime properties are exposed for this event.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }


				// Children
				public override IEnumerable<CollectionMetadata> Children
				{
					// Yields the metadata collection first and the arguments collection second,
					// and callers enumerate the children in that order.
					get
					{
						yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
						yield return WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
					}
				}

                public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop)
                {
                    // An empty destination gets a new web screen action. Every other property
                    // falls through to the base rule.
                    if (prop == AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor)
                        return Flows.WebScreenAction.Kind.Instance;
                    
                    return base.GetKindToCreateForEmptyProperty(owner, prop);
                }
			}

            private class ButtonOnClickScopeCache : AbstractSubmitWidgetOnClickEvent.AbstractSubmitWidgetOnClickEventScopeCache
            {
                /// <summary>
                /// The cast holds because the only constructor accepts a ButtonOnClick.
                /// </summary>
                private ButtonOnClick Owner { get { return (ButtonOnClick)owner; } }

                public ButtonOnClickScopeCache(ButtonOnClick owner) : base(owner)
                {
                }

                /// <summary>
                /// Only the base entries are added. Button-specific scope entries would be added
                /// after this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ButtonOnClickScopeEntry : AbstractSubmitWidgetOnClickEvent.AbstractSubmitWidgetOnClickEventScopeEntry
            {
                /// <summary>
                /// Same cast as in the cache, resting on the constructor's ButtonOnClick parameter.
                /// </summary>
                private ButtonOnClick Owner { get { return (ButtonOnClick)OwnerObject; } }

                public ButtonOnClickScopeEntry(ScopeEntry parent, AbstractObject context, ButtonOnClick owner) : base(parent, context, owner)
                {
                }
            }
		}
	}
}
