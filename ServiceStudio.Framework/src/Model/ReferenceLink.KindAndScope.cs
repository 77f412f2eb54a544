/*
 * Describes the reference Link widget kind to the model and declares the field that holds a link's
 * child widgets. The nested Kind supplies the tag name, display name, icon, help identifiers and
 * documentation name, and it builds ReferenceLink instances from an object key when loading or
 * merging, or from a parent when one is inserted. Its property list carries only the custom style,
 * and its child collections are the extended properties and the child widgets. The scope cache and
 * scope entry subclasses add nothing beyond their submit-widget bases except an Owner property
 * typed to ReferenceLink.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C5;
using BridaNia.Communication;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class ReferenceLink : AbstractReferenceSubmitWidget, ILink {
            public sealed partial class Kind : AbstractReferenceSubmitWidgetKind<Kind> {
                /// <summary>
                /// Loaded once in the static constructor and returned by every Icon call.
                /// </summary>
                private static readonly Icon _icon;
                static Kind() {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Link.ico");
                }

                public override string TagName {
                    get { return "WebWidgets.ReferenceLink"; }
                }
                
                public override string DisplayName {
                    get { return "Link"; }
                }

                public override Icon Icon {
                    get { return _icon; }
                }

                /// <summary>
                /// The loader and merge paths both wrap an existing object key;
                /// CreateInstanceInParent instead builds a new link under the given parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceLink(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceLink(key);
                }

                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent) {
                    return new ReferenceLink(parent);
                }

                public override int PropertyHelpId {
                    get { return 4028; }
                }

                public override int HelpId {
                    get { return 17079; }
                }
                
                public override bool IsSoftwareUnit {
                    get { return true; }
                }

                public override string DocName {
                    get { return "Link"; }
                }

                public override SoftwareUnitClass SoftwareUnitClass {
                    get { return SoftwareUnitClass.WebWidgets_ReferenceLink; }
                }

                /// <summary>
                /// Unlike the input widgets, a link exposes no width or margin properties here; the
                /// custom style pair is the only one yielded.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Two collections are yielded, in this order: the extended properties shared with
                /// other top-level widgets through the parent-edit-record base, then
                /// ChildWidgetsCollectionMetadata for the widgets nested inside the link.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }

            private class ReferenceLinkScopeCache : AbstractReferenceSubmitWidgetScopeCache {
                /// <summary>
                /// Typed view of the base owner; the constructor accepts only a ReferenceLink, so
                /// the cast matches what the base was given.
                /// </summary>
                private new ReferenceLink Owner {
                    get {
                        return (ReferenceLink) owner;
                    }
                }

                public ReferenceLinkScopeCache(ReferenceLink owner) : base(owner) {}

                /// <summary>
                /// Adds no entries beyond those of the submit-widget base cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class ReferenceLinkScopeEntry : AbstractReferenceSubmitWidgetScopeEntry {
                /// <summary>
                /// Reads OwnerObject and casts it; an owner that is not a ReferenceLink would raise
                /// InvalidCastException here.
                /// </summary>
                private new ReferenceLink Owner {
                    get {
                        return (ReferenceLink) OwnerObject;
                    }
                }

                public ReferenceLinkScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceLink owner) : base(parent, context, owner) {}
            }
            
            #region Child Objects

            #region Child widgets

            /// <summary>
            /// Child sequence; every constructor (ReferenceLink.cs) starts it as an empty sequence.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets;

            #endregion

            #endregion
        }
    }
}
