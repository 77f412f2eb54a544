/*
 * For If branch widgets, GetSubTypesCollections answers which of the branch's own collections can
 * hold objects of a given type, and NestedCollections lists every collection the branch nests. The
 * type lookup compares the type argument against a fixed list and yields one collection per match.
 * Most entries map to the child widgets collection, and one interface maps to the metadata
 * collection inherited from AbstractNonReferenceWidget. Any type not on the list goes to
 * CheckIfTypeIsInTypesForESpaceElementSelector and gets nothing. Image.Kind describes the Image
 * widget kind: its names, icon, help identifiers and default property, its factory methods, and a
 * placement rule that also admits Link parents.
 */
using System.Collections.Generic;
using System.Drawing;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public sealed partial class IfBranch : AbstractServerWebWidget, ITopLevelWebWidgetParent, IIfBranchWidget, IExpandableWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch, ServiceStudio.PluginAPI.Model.UI.IIfBranch, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets
        {
            /// <summary>
            /// Each branch tests typeof(Type) for exact equality, not assignability, so a subclass
            /// or derived interface that is not listed falls through to the final check. A match
            /// yields exactly one collection and stops. For example,
            /// GetSubTypesCollections&lt;WebWidgets.Button&gt;() yields only
            /// ChildWidgetsCollectionMetadata. Because this is an iterator, nothing below runs
            /// until the caller enumerates the result, including the final check.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetSubTypesCollections<Type>()
            {
                // The abstract widget base type is tested first. An exact AbstractWidget argument
                // is answered with the child widgets collection before any interface comparison
                // runs.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // The following interface types are all answered the same way: the child widgets
                // collection is the only collection this branch exposes for them.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // IIntermediateObject is the only case that does not use the child widgets
                // collection. It is answered with the metadata collection taken from
                // AbstractNonReferenceWidget, so GetSubTypesCollections<IIntermediateObject>()
                // yields AbstractNonReferenceWidget.MetadataCollectionMetadata and nothing else.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // From here on the comparisons move from interfaces to concrete and abstract
                // classes in WebWidgets. Each is still an exact type match that yields the child
                // widgets collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Only AbstractSingleRecordTable itself matches here, not a subclass of it.
                // Concrete subclasses such as EditRecord and ShowRecord have their own entries
                // further down.
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // This is the last listed type. Adding a widget type that an If branch should hold
                // means adding another exact-match block above the fallback.
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // This point is reached only when no listed type matched. The type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and the iterator then ends without
                // yielding, so an unknown type produces an empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                yield break;
            }

            /// <summary>
            /// This yields three collections in a fixed order: text resources, child widgets, then
            /// metadata. The text resources collection appears only here and is never returned by
            /// GetSubTypesCollections for any listed type.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> NestedCollections()
            {
                // don't forget to copy changes to AbstractObject.NestedCollections()
                yield return TextResourcesCollectionMetadata;

                // Child widgets and the inherited metadata collection follow the text resources.
                // These are the same two collections that GetSubTypesCollections can hand out.
                yield return ChildWidgetsCollectionMetadata;
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }
        }

        public sealed partial class Image : AbstractTopLevelWidget, IImageWidget
        {
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// The Icon property returns this value. Being static readonly, it can only be
                /// assigned by a static initializer of Kind, and every Image kind shares it.
                /// </summary>
                private static readonly Icon _icon;
                /// <summary>
                /// The tag name uses the WebWidgets-qualified form, while DisplayName and DocName
                /// both use the bare word Image.
                /// </summary>
                public override string TagName { get { return "WebWidgets.Image"; } }
                public override string DisplayName { get { return "Image"; } }
                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// Objects loaded with an existing key become Image instances through the
                /// Image(key) constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Image(key);
                }

                /// <summary>
                /// The merge path builds the object the same way as loading, so a merged Image and
                /// a loaded Image start from the same constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Image(key);
                }

                /// <summary>
                /// A widget created under a parent gets no name. The cast of null to string picks
                /// the Image constructor overload whose second parameter is a string.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new Image(parent, (string)null);
                }

                /// <summary>
                /// An Image is allowed wherever the base kind rule allows it. It is also allowed
                /// directly inside a Link, whose kind is reached through the
                /// AbstractSubmitWidgetKind&lt;Link.Kind&gt;.Instance singleton and compared with
                /// ==. The base rule is evaluated first, so the Link comparison only runs when the
                /// base rule refuses.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.IsAllowedInKind(parentKind) || parentKind == AbstractSubmitWidgetKind<Link.Kind>.Instance;
                }

                /// <summary>
                /// Returning true asks for a newly dropped Image to be opened right after it is
                /// created by drag and drop.
                /// </summary>
                public override bool AutoOpenOnCreateByDrop => true;

                /// <summary>
                /// The property help identifier and the general help identifier are separate fixed
                /// numbers, one for the properties panel and one for the kind itself.
                /// </summary>
                public override int PropertyHelpId => 4044;

                public override int HelpId => 17089;

                public override string DocName => "Image";

                /// <summary>
                /// The same ActualImagePropertyDescriptor serves as both the default property and
                /// the navigation property. Changing one without the other would make them point at
                /// different properties. Sealing these overrides keeps any further derivation from
                /// changing them.
                /// </summary>
                public sealed override PropertyDescriptors.PropertyDescriptor DefaultPropertyForKind => ActualImagePropertyDescriptor;

                public sealed override PropertyDescriptors.PropertyDescriptor NavigationProperty => ActualImagePropertyDescriptor;

                /// <summary>
                /// Image widgets are classified as web UI widgets for software unit purposes.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.WebUIWidget;
            }
        }
    }
}
