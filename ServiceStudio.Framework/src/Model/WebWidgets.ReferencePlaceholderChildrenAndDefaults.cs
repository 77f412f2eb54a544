/*
 * Lets a reference placeholder own its reference extended properties: removing one and passing on
 * a child's change both go through the ExtendedProperties collection and raise collection-update
 * events. It also maps child kinds to the right child collection and supplies fixed layout
 * defaults.
 */
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Properties;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using Widgets = ServiceStudio.Model.WebWidgets;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IReferencePlaceholder, IParent<ReferenceExtendedProperty>
        {
            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                // The index is taken before removal so that OnAfterChildRemoved can still be told
                // where the child sat once it is gone.
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                // The removal runs inside DoModelChangeAffectingScopeCaches, and only then is the
                // ChildDeleted update raised.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate { ExtendedProperties.RemoveAt(indexInParent); });
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Passes on the original metadata, owner and tracking flag unchanged, so listeners
                // see where the change started, not just that a child changed.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is unused, because every extended property lives in the one
            /// ExtendedProperties collection.
            /// </summary>
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
            {
                return ExtendedProperties;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // The `is` test also matches subclasses of AbstractReferenceTopLevelWidgetKind,
                // while extended properties match only the single Instance; any other kind falls
                // back to the base class.
                if (kind is AbstractReferenceTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                if (kind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance)
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// These defaults are constants: left alignment, parent-filling width and automatic
            /// left margin.
            /// </summary>
            public Align AlignDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.Align.Left; } }

            public EffectiveWidthType EffectiveWidthDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.FillParent; } }

            public EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Auto; } }
        }
    }
}
