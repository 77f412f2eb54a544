/*
 * Describes two tutorial widget types, an inline expression and a link, through nested Kind
 * classes, and gives each a scope cache and a scope entry. Each Kind loads its icon once in a
 * static constructor and reports metadata as sequences: editable properties as descriptor and
 * metadata pairs, an always empty set of runtime properties, and one child collection. Link's Kind
 * also builds Link instances, either from an object key or inside a given parent. The scope cache
 * and entry classes add only a typed view of their owner and otherwise defer to their base
 * classes.
 */
namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class InlineExpression : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IInlineExpressionWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.INonReferenceInlineExpressionWidget
        {
            public sealed partial class Kind : TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.InlineExpression.Kind>
            {
                /// <summary>
                /// The parameterless constructor does no work of its own; the icon is static and
                /// shared by every instance.
                /// </summary>
                public Kind()
                {
                }
                /// <summary>
                /// Runs once before the Kind type is first used, so the icon resource is converted
                /// a single time rather than once per Kind instance.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Expression.ico".ToIcon();
                    return;
                }
                /// <summary>
                /// Yields four pairs in a fixed order: custom style, value, style and example. The
                /// iterator is lazy, so each enumeration creates the pairs afresh, and the order
                /// seen by callers is the order of these lines.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.InlineExpression.ValuePropertyDescriptor, TutorialWidgets.InlineExpression.ValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.InlineExpression.StylePropertyDescriptor, TutorialWidgets.InlineExpression.StylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.InlineExpression.ExamplePropertyDescriptor, TutorialWidgets.InlineExpression.ExamplePropertyMetadata);
                        yield break;
                    }
                }
                /// <summary>
                /// An empty sequence, not null, so callers can enumerate it without a null check.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// Yields exactly one collection, the shared metadata collection declared on
                /// AbstractNonReferenceWidget, so this widget exposes no widget-specific child
                /// collections.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// The scope cache for InlineExpression; it adds nothing to the entries its base class
            /// builds.
            /// </summary>
            private class InlineExpressionScopeCache : TutorialWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                /// <summary>
                /// Casts the base owner field to the concrete type; the cast throws
                /// InvalidCastException if the stored owner is of another type.
                /// </summary>
                private TutorialWidgets.InlineExpression Owner
                {
                    get
                    {
                        return (TutorialWidgets.InlineExpression)this.owner;
                    }
                }
                public InlineExpressionScopeCache(TutorialWidgets.InlineExpression owner)
                    : base(owner)
                {
                    return;
                }
                /// <summary>
                /// Calling the base method keeps all inherited entries; new entries for this widget
                /// would be added after this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                    return;
                }
            }
            /// <summary>
            /// The scope entry for InlineExpression, passing parent, context and owner straight to
            /// the base class.
            /// </summary>
            private class InlineExpressionScopeEntry : TutorialWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                /// <summary>
                /// Same typed cast as in the cache, but over OwnerObject; a wrong type throws
                /// InvalidCastException.
                /// </summary>
                private TutorialWidgets.InlineExpression Owner
                {
                    get
                    {
                        return (TutorialWidgets.InlineExpression)this.OwnerObject;
                    }
                }
                public InlineExpressionScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, TutorialWidgets.InlineExpression owner)
                    : base(parent, context, owner)
                {
                    return;
                }
            }
        }
        public sealed partial class Link : TutorialWidgets.AbstractLink
        {
            public sealed partial class Kind : TutorialWidgets.AbstractLinkKind<TutorialWidgets.Link.Kind>
            {
                /// <summary>
                /// Set only by the static constructor and returned by Icon, so all Link kinds share
                /// one icon object.
                /// </summary>
                private static readonly Model.Icon _icon;
                public Kind()
                {
                }
                /// <summary>
                /// Runs once before Link.Kind is first used, so the icon is built a single time.
                /// </summary>
                static Kind()
                {
                    _icon = "ServiceStudio.Framework/Images/Link.ico".ToIcon();
                    return;
                }
                /// <summary>
                /// A fixed tag string that includes the TutorialWidgets prefix.
                /// </summary>
                public override string TagName
                {
                    get
                    {
                        return "TutorialWidgets.Link";
                    }
                }
                public override string DisplayName
                {
                    get
                    {
                        return "Link";
                    }
                }
                public override ServiceStudio.Model.Icon Icon
                {
                    get
                    {
                        return TutorialWidgets.Link.Kind._icon;
                    }
                }
                /// <summary>
                /// Always true, so this kind reports that it is excluded from automatic
                /// documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc
                {
                    get
                    {
                        return true;
                    }
                }
                /// <summary>
                /// Builds a Link from its object key alone; no parent is given here.
                /// </summary>
                protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.Link(key);
                }
                /// <summary>
                /// Identical to the loader path: a merge also creates the Link from its key.
                /// </summary>
                protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.Link(key);
                }
                /// <summary>
                /// Unlike the key-based factories, this builds the Link inside the given parent,
                /// typed as AbstractTopLevelWidget for the caller.
                /// </summary>
                public override TutorialWidgets.AbstractTopLevelWidget CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent)
                {
                    return new TutorialWidgets.Link(parent);
                }
                /// <summary>
                /// A fixed enum value tied to this widget kind.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.TutorialWidgets_Link;
                    }
                }
                /// <summary>
                /// Yields three pairs in order: custom style, value and URL. The value descriptor
                /// comes from AbstractLink, so it is shared with other link kinds, while the URL
                /// descriptor belongs to Link itself.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.AbstractLink.ValuePropertyDescriptor, TutorialWidgets.AbstractLink.ValuePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Link.URLPropertyDescriptor, TutorialWidgets.Link.URLPropertyMetadata);
                        yield break;
                    }
                }
                /// <summary>
                /// Always empty, so a Link declares no runtime properties; callers receive an empty
                /// sequence rather than null.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                /// <summary>
                /// As with InlineExpression, the only child collection is the shared metadata
                /// collection.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// The scope cache for Link; it keeps its base class behaviour unchanged.
            /// </summary>
            private class LinkScopeCache : TutorialWidgets.AbstractLink.AbstractLinkScopeCache
            {
                /// <summary>
                /// Typed view of the owner field; an owner of another type makes the cast throw
                /// InvalidCastException.
                /// </summary>
                private TutorialWidgets.Link Owner
                {
                    get
                    {
                        return (TutorialWidgets.Link)this.owner;
                    }
                }
                public LinkScopeCache(TutorialWidgets.Link owner)
                    : base(owner)
                {
                    return;
                }
                /// <summary>
                /// Delegates entirely to the base class, so the scope holds only the inherited link
                /// entries.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                    return;
                }
            }
            /// <summary>
            /// The scope entry for Link, reading its owner through OwnerObject.
            /// </summary>
            private class LinkScopeEntry : TutorialWidgets.AbstractLink.AbstractLinkScopeEntry
            {
                private TutorialWidgets.Link Owner
                {
                    get
                    {
                        return (TutorialWidgets.Link)this.OwnerObject;
                    }
                }
                /// <summary>
                /// All three arguments go unchanged to the base constructor; this class stores
                /// nothing itself.
                /// </summary>
                public LinkScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, TutorialWidgets.Link owner)
                    : base(parent, context, owner)
                {
                    return;
                }
            }
        }
    }
}
