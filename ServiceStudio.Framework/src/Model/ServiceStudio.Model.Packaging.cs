/*
 * Describes two widget types in the model. For a Link, it reports which collections hold items of
 * a requested type, and it lists all of its collections plus a three-entry subset of them. For a
 * ListBox, its Kind gives a fixed tag name, display name, help ids and flags, and builds new
 * ListBox objects when loading, merging or adding one to a parent. A caller picks a type argument
 * for CollectionMetadatasFor, and the type tests run in order until the first exact match yields
 * its entries. The Kind members are only read or called by outside code and keep no state of their
 * own.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using BridaNia.Model.UI.Web.Widgets;

namespace ServiceStudio.Model
{
    #region WebWidgets
    public static partial class WebWidgets
    {
        #region WebWidgets.Link
        public sealed partial class Link:
            BridaNia.Model.UI.Web.Widgets.ILinkWidget
        {
            #region Collection Metadata
            /// <summary>
            /// This is a lazy iterator, so none of these tests run, and neither does the final
            /// check call, until the caller starts enumerating. The type parameter named Type hides
            /// System.Type, so typeof(Type) means the type argument given. Each test is an exact
            /// equality, not an assignability check, so a subclass of Container or another listed
            /// type matches nothing here. For example,
            /// CollectionMetadatasFor&lt;Interfaces.IInputParametersConsumer&gt;() yields
            /// ChildWidgets and then OnClick, and then stops.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> CollectionMetadatasFor<Type>()
            {
                // The first matching branch yields its entries and ends the sequence with yield
                // break, so at most one branch runs and later tests cannot add entries.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                #region Base class methods or PartialProperty implementation
                // The extended properties collection is reached through the base class
                // AbstractTopLevelWidgetWithParentEditRecord rather than through a Link member.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                #endregion

                #region Base interfaces methods implementation
                if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // This branch and some later ones yield two or three entries. The order of the
                // yield statements is the order the caller receives them: child widgets first,
                // then OnClick.
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }
                #endregion

                #region Extended Interface methods implementation
                // Unlike most branches, this one does not yield the child widget collection. It
                // yields the metadata, extended properties and OnClick collections, in that order.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // This is one of the widest matches: three collections of the Link can hold
                // objects of this interface type.
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                #endregion

                #region Type and Type List's property implementation
                // A concrete event type maps only to the OnClick collection. This is the one
                // branch in this group that does not return child widgets.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return OnClickCollectionMetadata;
                    yield break;
                }

                // Each concrete widget class in this group maps to the child widgets collection. A
                // Link nested in a Link is not listed, so CollectionMetadatasFor<Link>() matches
                // no branch.
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                #endregion

                // This is reached only when no type test matched. By then the sequence has yielded
                // nothing, so any effect beyond an empty result comes from this call, and it
                // happens only when the caller enumerates.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// This yields all eight collections of a Link each time it is read, as a fresh
            /// iterator. It includes TextResources and Title, which no branch of
            /// CollectionMetadatasFor ever returns. Five of the entries are held on the base
            /// classes rather than on Link.
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> AllCollectionMetadatas
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return OnClickCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return TitleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }

            /// <summary>
            /// These are the last three entries of AllCollectionMetadatas (Title, Visible and
            /// Enabled), in the same order, so any change to one list likely needs a matching
            /// change to the other.
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> ExpressionCollectionMetadatas
            {
                get
                {
                    yield return TitleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }
            #endregion
        }
        #endregion

        #region WebWidgets.ListBox
        public sealed partial class ListBox
        {
            #region Kind
            public sealed partial class Kind : AbstractTopLevelWidgetWithParentEditRecordAndValidationKind<ListBox.Kind>
            {
                /// <summary>
                /// This is static, so every ListBox kind shares one icon object, and the Icon
                /// property returns it unchanged.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName
                {
                    // The tag name is qualified with the enclosing class name, while DisplayName
                    // and DocName below give other spellings of the same widget.
                    get { return "WebWidgets.ListBox"; }
                }

                public override string DisplayName
                {
                    get { return "List Box"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                public override bool IsAdvanced
                {
                    get { return true; }
                }

                /// <summary>
                /// Loading and merging both build the ListBox from an existing key alone, so the
                /// two creation paths produce the same kind of object.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ListBox(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ListBox(key);
                }

                /// <summary>
                /// The null is cast to string so that the compiler picks the constructor overload
                /// taking a parent and a string. The widget is attached to the given parent rather
                /// than built from a key.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(Interfaces.IParent<AbstractTopLevelWidget> parent)
                {
                    return new ListBox(parent, (string)null);
                }

                /// <summary>
                /// This flag is true, so the kind reports that a ListBox is wrapped in an Ajax
                /// span.
                /// </summary>
                public override bool EnclosedInAjaxSpan
                {
                    get { return true; }
                }

                public override int PropertyHelpId
                {
                    get { return 4041; }
                }

                public override int HelpId
                {
                    get { return 17077; }
                }

                /// <summary>
                /// This is paired with SoftwareUnitClass below, which supplies the specific class
                /// for a kind that reports itself as a software unit.
                /// </summary>
                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get { return "ListBox"; }
                }

                /// <summary>
                /// This override is sealed, so no further subclass can change the default property.
                /// It always points at the source record list descriptor.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    get { return SourceRecordListPropertyDescriptor; }
                }

                /// <summary>
                /// The returned value is specific to ListBox, which matches the TagName and DocName
                /// above.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get { return SoftwareUnitClass.WebWidgets_ListBox; }
                }
            }
            #endregion
        }
        #endregion

    }
    #endregion

}
