/*
 * Supplies the per-type metadata for two tutorial widgets, HighlightContainer and Icon, through
 * nested Kind classes that describe each widget type rather than a single instance. Each Kind acts
 * as a factory. The loader and merger overrides build a widget from a supplied ObjectKey, while
 * CreateInstanceInParent builds one attached to a parent. The HighlightContainer Kind also reports
 * its ordered property list, an empty runtime-property list and its two child collections, and
 * names Target as its default property. The Icon Kind names Source as its default property and
 * gives a fixed tag name and display name. The nested scope cache and scope entry classes give
 * typed access to the owning HighlightContainer by casting the base owner reference.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {

        /// <summary>
        /// The HighlightContainer widget is a Container which draws a highlight box around a specific div element
        /// in another web panel in the running application.
        /// </summary>
        public sealed partial class HighlightContainer : AbstractContainer
        {
            #region Kind

            /// <summary>
            /// Represents the type information associated with a HighlightContainer.
            /// </summary>
            public sealed partial class Kind : AbstractContainerKind<Kind>
            {
                /// <summary>
                /// Runs once before the first use of this Kind type, so the icon is loaded from the
                /// image path a single time and shared by every HighlightContainer.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/HighlightContainer.ico");
                }

                #region Loader

                /// <summary>See <see cref="AbstractObject.CreateInstanceFromLoader" /></summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Builds the widget from the key handed in by the loader, not by attaching it
                    // to a parent.
                    return new HighlightContainer(key);
                }

                #endregion
                #region ObjectMerger

                /// <summary>See <see cref="AbstractObject.CreateInstanceOnMerge"/></summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    // Merging uses the same key-based construction as loading, so both paths yield
                    // an instance identified by the incoming key.
                    return new HighlightContainer(key);
                }

                #endregion

                /// <summary>See <see cref="AbstractContainerKind{KindT}.CreateInstanceInParent" /></summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Builds a fresh widget under the given parent, as opposed to the two
                    // key-based factories above.
                    return new HighlightContainer(parent);
                }

                /// <summary>See <see cref="AbstractObject.DefaultPropertyForKind"/></summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    // Target is reported as the default property, so whatever the framework does
                    // with a kind's default property applies to the container's target.
                    get { return HighlightContainer.TargetPropertyDescriptor; }
                }

                /// <summary>See <see cref="AbstractObject.SoftwareUnitClass"/></summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.TutorialWidgetsHighlightContainer;
                    }
                }

                /// <summary>See <see cref="AbstractObject.Properties"/></summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The iterator is re-run on each enumeration. Entries always come back in
                        // this fixed order, CustomStyle first and FolderName last, and each pairs
                        // a descriptor with its metadata; the cast makes every pair share the
                        // PropertyDescriptor type.
                        yield return Pair.Create((PropertyDescriptor)CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TargetPropertyDescriptor, TargetPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)ToolTipPropertyDescriptor, ToolTipPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)LocationPropertyDescriptor, LocationPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)TextPositionPropertyDescriptor, TextPositionPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor)FolderNamePropertyDescriptor, FolderNamePropertyMetadata);
                    }
                }

                /// <summary>See <see cref="AbstractObject.RuntimeProperties"/></summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // An empty sequence rather than null, so callers can enumerate it without
                        // a check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary> See <see cref="AbstractContainerKind{KindT}.Children" /></summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Two collections in this order: the metadata collection defined on
                        // AbstractNonReferenceWidget, then the container's own child widgets.
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                    }
                }
            }

            #endregion

            #region ScopeEntries

            private partial class HighlightContainerScopeCache : AbstractContainerScopeCache
            {
                private new HighlightContainer Owner
                {
                    // Hides the base Owner with a typed view. The cast throws InvalidCastException
                    // if the stored owner is any other type.
                    get { return (HighlightContainer)owner; }
                }

                /// <summary>
                /// Adds no entries of its own beyond those the base container cache adds.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }


            private partial class HighlightContainerScopeEntry : AbstractContainerScopeEntry
            {
                private new HighlightContainer Owner
                {
                    // Same typed view as in the cache, but read from OwnerObject instead of the
                    // owner field.
                    get { return (HighlightContainer)OwnerObject; }
                }
            }

            #endregion

        }



        /// <summary>
        /// The Icon widget displays an icon.
        /// </summary>
        public sealed partial class Icon : AbstractTopLevelWidget, IHtmlElement
        {
            #region Kind

            /// <summary>
            /// Represents the type information associated with a Icon.
            /// </summary>
            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Returned by the Icon property below; being static, one value serves every Icon
                /// widget.
                /// </summary>
                private static readonly Model.Icon _icon;
                #region Loader

                /// <summary>See <see cref="AbstractObject.CreateInstanceFromLoader" /></summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    // Loading and merging both construct the widget from the incoming key.
                    return new Icon(key);
                }

                #endregion
                #region ObjectMerger

                /// <summary>See <see cref="AbstractObject.CreateInstanceOnMerge"/></summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Icon(key);
                }

                #endregion

                /// <summary>See <see cref="AbstractTopLevelWidgetKind{KindT}.TagName" /></summary>
                public override string TagName
                {
                    // Fixed name, the same for every Icon, prefixed with the enclosing
                    // TutorialWidgets class name.
                    get { return "TutorialWidgets.Icon"; }
                }

                /// <summary>See <see cref="AbstractObject.DisplayName" /></summary>
                public override string DisplayName
                {
                    get { return "Icon"; }
                }

                /// <summary>See <see cref="AbstractObject.Icon" /></summary>
                public override global::ServiceStudio.Model.Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>See <see cref="AbstractTopLevelWidgetKind{KindT}.ExcludeFromAutoDoc" /></summary>
                public override bool ExcludeFromAutoDoc
                {
                    // Always true, so Icon widgets are left out of automatic documentation.
                    get { return true; }
                }

                /// <summary>See <see cref="AbstractObject.DefaultPropertyForKind"/></summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind
                {
                    // Fully qualified because inside this Kind the bare name Icon would bind to
                    // the Icon property, whose type is Model.Icon, instead of the widget class
                    // that owns SourcePropertyDescriptor.
                    get { return TutorialWidgets.Icon.SourcePropertyDescriptor; }
                }

                /// <summary>See <see cref="AbstractObject.SoftwareUnitClass"/></summary>
                public override SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return SoftwareUnitClass.TutorialWidgetsIcon;
                    }
                }

                /// <summary>See <see cref="AbstractTopLevelWidgetKind{KindT}.CreateInstanceInParent" /></summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    // Creates a new Icon attached to the given parent, the counterpart of the
                    // key-based factories above.
                    return new Icon(parent);
                }
            }

            #endregion
        }
    }
}
