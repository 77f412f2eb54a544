/*
 * Defines two tutorial widgets nested in TutorialWidgets: a Text widget that carries a tutorial
 * style, and a ToolTipContainer that holds child widgets plus a ToolTip expression. The generic
 * static metadata methods take a type argument and lazily yield the collection metadata whose
 * elements can be of that type; any type they don't handle goes to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector instead. The nested Kind class
 * describes ToolTipContainer to the model: its tag, display name, icon, properties and child
 * collections. Kind also builds instances, using a key when loading or merging and a parent when
 * creating inside one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation.Enumerations;
using global::BridaNia.RuntimeCommon;
using System.IO;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using BridaNia.ObjectKeys;
using global::BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {

        #region Text
        public sealed partial class Text : AbstractTopLevelWidget, ITextWidget {
            /// <summary>
            /// Property metadata named "Style" for both name arguments, with an empty-string
            /// default; the boolean flags are passed as given.
            /// </summary>
            private static readonly PropertyMetadata StylePropertyMetadata =
                new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Inside these generic methods the type parameter is named Type, so typeof(Type) is
            /// the caller's type argument, not System.Type. As an iterator, the else-branch check
            /// runs only once enumeration starts, not when the method is called.
            /// </summary>
            new public static IEnumerable<CollectionMetadata> DescendantsCollectionMetadata<Type>() {
                // Only IIntermediateObject maps to a collection here, the metadata collection;
                // Text exposes no child widgets.
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                } else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Gives the same answer as DescendantsCollectionMetadata, because Text's only
            /// collection is the metadata one, so direct children and all descendants match.
            /// </summary>
            new public static IEnumerable<CollectionMetadata> ChildrenCollectionMetadata<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                } else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Yields text resources first, then metadata, so callers see the collections in that
            /// order.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsCollectionMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Public field that starts as TutorialStyle.Info until something assigns another
            /// style.
            /// </summary>
            public TutorialStyle _style = TutorialStyle.Info;
        }

        #endregion

        #region ToolTipContainer
        public sealed partial class ToolTipContainer : AbstractContainer {
            public sealed partial class Kind : AbstractContainerKind<Kind> {
                private static readonly Model.Icon _icon;
                /// <summary>
                /// The static constructor loads the icon once, before Kind is first used, and every
                /// Icon getter returns that same instance.
                /// </summary>
                static Kind() {
                    _icon = "ServiceStudio.Framework/Images/ToolTipContainer.ico".ToIcon();
                }
                public override string TagName {
                    get {
                        return "TutorialWidgets.ToolTipContainer";
                    }
                }
                public override string DisplayName {
                    get {
                        return "ToolTip Container";
                    }
                }
                public override global::ServiceStudio.Model.Icon Icon {
                    get {
                        return _icon;
                    }
                }
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }
                /// <summary>
                /// Loader and merge both rebuild the container from an existing ObjectKey, so they
                /// share the same constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ToolTipContainer(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ToolTipContainer(key);
                }
                /// <summary>
                /// Unlike the loader paths, this builds a new container attached to the given
                /// parent, not one restored from a key.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent) {
                    return new ToolTipContainer(parent);
                }
                /// <summary>
                /// Sealed so no subclass can change the default property; it points to the ToolTip
                /// descriptor.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind {
                    get {
                        return ToolTipPropertyDescriptor;
                    }
                }
                public override SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return SoftwareUnitClass.TutorialLetsMeetNetworldDemo;
                    }
                }
                /// <summary>
                /// Yields the custom style pair before the tooltip pair. The casts to the base
                /// PropertyDescriptor type make Pair.Create infer the pair type declared by the
                /// property.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)ToolTipPropertyDescriptor, ToolTipPropertyMetadata);
                    }
                }
                /// <summary>
                /// The container declares no runtime properties, so this returns an empty sequence
                /// rather than null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Lists the metadata collection before the child widgets collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Scope cache for the container; AddEntries only calls the base, so it adds no entries
            /// of its own.
            /// </summary>
            private class ToolTipContainerScopeCache : AbstractContainerScopeCache {
                /// <summary>
                /// Casts the base owner field back to ToolTipContainer; this holds because the
                /// constructor only accepts a ToolTipContainer.
                /// </summary>
                private ToolTipContainer Owner {
                    get {
                        return (ToolTipContainer)owner;
                    }
                }
                public ToolTipContainerScopeCache(ToolTipContainer owner) : base(owner) { }
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            private class ToolTipContainerScopeEntry : AbstractContainerScopeEntry {
                /// <summary>
                /// Casts OwnerObject to ToolTipContainer; the constructor takes a ToolTipContainer
                /// owner, which base stores.
                /// </summary>
                private ToolTipContainer Owner { get { return (ToolTipContainer)this.OwnerObject; } }
                public ToolTipContainerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ToolTipContainer owner)
                    : base(parent, context, owner) { }
            }
            /// <summary>
            /// IIntermediateObject gets both the metadata and the child widgets collections. For
            /// example, DescendantsCollectionMetadata&lt;IIntermediateObject&gt;() yields two
            /// entries.
            /// </summary>
            new public static IEnumerable<CollectionMetadata> DescendantsCollectionMetadata<Type>() {
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractWidget)
                    || typeof(Type) == typeof(IHtmlElementWidget)
                    || typeof(Type) == typeof(IIfWidget)
                    || typeof(Type) == typeof(IInlineExpressionWidget)
                    || typeof(Type) == typeof(IObjectWithChangeTracking)
                    || typeof(Type) == typeof(IObjectWithMetadata)
                    || typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
                    || typeof(Type) == typeof(IWatchable)
                    || typeof(Type) == typeof(IWidget)
                    || typeof(Type) == typeof(HighlightContainer)) {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Covers only direct children, one collection per matching type. Unlike the
            /// descendants version, IIntermediateObject yields only the metadata collection here.
            /// </summary>
            new public static IEnumerable<CollectionMetadata> ChildrenCollectionMetadata<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIfWidget)) {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    // Some branches name ChildWidgetsCollectionMetadata without the
                    // AbstractContainer qualifier, so the name resolves through the class's own
                    // scope and base classes.
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWidget)) {
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(HighlightContainer)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Yields every collection the container owns, in this order: text resources, child
            /// widgets, metadata, tooltip.
            /// </summary>
            public static IEnumerable<CollectionMetadata> CollectionsCollectionMetadata {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ToolTipCollectionMetadata;
                }
            }
            /// <summary>
            /// Stays null until something assigns a ToolTip expression; the property below reads
            /// and writes it with no checks or change notification.
            /// </summary>
            private Expressions.AbstractExpression _toolTip = null;
            public AbstractExpression ToolTip {
                get {
                    return this._toolTip;
                }
                set {
                    this._toolTip = value;
                }
            }
        }
        #endregion
    }
}
