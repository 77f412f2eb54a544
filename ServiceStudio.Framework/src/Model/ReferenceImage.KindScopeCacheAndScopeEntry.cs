/*
 * Describes the image reference widget to the model: its tag, icon, help ids, exposed layout
 * properties and extended-properties child collection. Instances come from a loader key, a merge
 * key or a parent container. Placement is allowed wherever the top-level widget base allows it,
 * and also directly under a link. The scope cache and scope entry add no lookups of their own.
 * They only give typed access to the owning image and defer everything else to their top-level
 * widget bases.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;

using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using BridaNia.Model.UI.Web.Widgets;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceImage
        {
            #region Kind

            public sealed partial class Kind : AbstractReferenceTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// A field initializer, so the icon is loaded once, when the class is first
                /// initialized, and shared by all Kind instances.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Image.ico");

                #region Overriden Methods and Properties

                public override string TagName
                {
                    get { return "WebWidgets.ReferenceImage"; }
                }

                public override string DisplayName
                {
                    get { return "Image"; }
                }

                public override Icon Icon
                {
                    get { return _icon; }
                }

                /// <summary>
                /// Loading and merging both build the image from its ObjectKey alone.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ReferenceImage(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ReferenceImage(key);
                }

                /// <summary>
                /// The third creation path builds the image inside a given parent container rather
                /// than from a key. It returns the image as an AbstractReferenceTopLevelWidget.
                /// </summary>
                public override AbstractReferenceTopLevelWidget CreateInstanceInParent(IParent<AbstractReferenceTopLevelWidget> parent)
                {
                    return new ReferenceImage(parent);
                }

                
                /// <summary>
                /// An OR, unlike the If branch kind's AND. The base rule alone is enough, and a
                /// ReferenceLink parent is accepted even when the base rule refuses it. For
                /// example, a link parent whose kind fails base.IsAllowedInKind still returns true.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return base.IsAllowedInKind(parentKind)
                        || parentKind == ReferenceLink.Kind.Instance;
                }

                /// <summary>
                /// A dropped image opens as soon as it is created.
                /// </summary>
                public override bool AutoOpenOnCreateByDrop => true;

                public override int PropertyHelpId => 4044;
                public override int HelpId => 17089;
                public override string DocName => "Image";

                /// <summary>
                /// Images get their own software unit class, Image.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.Image;

                /// <summary>
                /// Five properties, yielded in a fixed order: custom style, left and top margins,
                /// then the effective width and effective left margin.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginLeftPropertyDescriptor, MarginLeftPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MarginTopPropertyDescriptor, MarginTopPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveWidthPropertyDescriptor, EffectiveWidthPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EffectiveMarginLeftPropertyDescriptor, EffectiveMarginLeftPropertyMetadata);
                    }
                }

                /// <summary>
                /// An image has no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

                /// <summary>
                /// The only child collection is the extended properties collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                    }
                }

                #endregion
            }

            #endregion

            #region ReferenceImageScopeCache

            /// <summary>
            /// The scope cache keeps the top-level widget behaviour and casts the stored owner back
            /// to ReferenceImage. The constructor accepts only an image.
            /// </summary>
            private class ReferenceImageScopeCache : AbstractReferenceTopLevelWidgetScopeCache
            {
                private ReferenceImage Owner => (ReferenceImage)owner;

                public ReferenceImageScopeCache(ReferenceImage owner) : base(owner) { }

                /// <summary>
                /// Adds only the base entries. An image contributes no scope entries of its own.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion

            #region ReferenceImageScopeEntry

            /// <summary>
            /// The scope entry adds nothing but a typed Owner that casts OwnerObject back to
            /// ReferenceImage.
            /// </summary>
            private class ReferenceImageScopeEntry : AbstractReferenceTopLevelWidgetScopeEntry
            {
                private ReferenceImage Owner => (ReferenceImage)OwnerObject;

                public ReferenceImageScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceImage owner) : base(parent, context, owner) { }
            }

            #endregion
        }
    }
}
