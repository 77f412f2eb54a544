/*
 * Describes an email link widget to the model framework through the nested Kind, and supplies two
 * scope helpers bound to it. Kind gives the widget's tag, display name, icon, help ids,
 * documentation name, property list and child collections. It builds new ReferenceEmailLink
 * objects when a model is loaded, merged or edited under a parent. It also marks the widget as
 * email-only. The scope cache and scope entry only narrow their owner to ReferenceEmailLink and
 * leave all other work to their base classes.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEmailLink : AbstractReferenceTopLevelWidget, WebWidgetInterfaces.IEmailLink
        {
            /// <summary>
            /// Holds the fixed metadata and the factory methods for ReferenceEmailLink; the generic
            /// argument ties the base's per-kind members to this class.
            /// </summary>
            public sealed class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Loaded once for the type and returned by every read of Icon.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Link.ico");

                public override string TagName
                {
                    get { return "WebWidgets.ReferenceEmailLink"; }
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
                /// Loading and merging both build the object from an existing key, while
                /// CreateInstanceInParent builds it from a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceEmailLink(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceEmailLink(key);
                }

                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferenceEmailLink(parent);
                }

                /// <summary>
                /// Adds one rule to the base check: a parent whose kind equals Instance is refused,
                /// even when the base rules would allow it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.IsAllowedInKind(parentKind) && parentKind != Instance;
                }

                /// <summary>
                /// Together with SoftwareUnitClass.Email, limits the widget to email content.
                /// </summary>
                public override bool OnlyAllowedInEmail
                {
                    get
                    {
                        return true;
                    }
                }

                public override int PropertyHelpId
                {
                    get
                    {
                        return 4028;
                    }
                }

                public override int HelpId
                {
                    get
                    {
                        return 17079;
                    }
                }

                public override string DocName
                {
                    get
                    {
                        return "Link";
                    }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.Email;
                    }
                }

                /// <summary>
                /// Exposes only the custom style property, yielded lazily with its metadata.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                /// <summary>
                /// Declares no runtime properties, so callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Child widgets come first, then extended properties, so the link can hold other
                /// widgets.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }
            }

            private class ReferenceEmailLinkScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner back to the concrete type; this holds because the
                /// constructor only accepts a ReferenceEmailLink.
                /// </summary>
                private ReferenceEmailLink Owner { get { return (ReferenceEmailLink)owner; } }

                public ReferenceEmailLinkScopeCache(ReferenceEmailLink owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds no entries of its own, so the scope matches that of any top-level reference
                /// widget.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ReferenceEmailLinkScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// The cast assumes OwnerObject is the ReferenceEmailLink passed to the
                /// constructor.
                /// </summary>
                private ReferenceEmailLink Owner { get { return (ReferenceEmailLink)OwnerObject; } }

                public ReferenceEmailLinkScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEmailLink owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
