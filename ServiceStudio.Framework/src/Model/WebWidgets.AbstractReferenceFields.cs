using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    #pragma warning disable 1591 // do not report warnings for missing comments

    /// <summary> Reference Widgets </summary>
    public static partial class WebWidgets
    {
        // Moved from AbstractReferenceTopLevelWidgetWithParentEditRecord.ScopeCacheAndScopeEntry.cs: a load hook of this design (partial method with no defining declaration, reading a loader it does not have).
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecord
        {
            /// <summary>
            /// On load, the visible value is read as a string with the visible-property metadata
            /// and handed to SetVisible.
            /// </summary>
            private partial void ApplyLoadParentEditRecord()
            {
                SetVisible(loader.GetString(VisiblePropertyMetadata));
            }
        }

        /// <summary>AbstractReferenceContainer (AbstractReferenceTopLevelWidget)</summary>
        public abstract partial class AbstractReferenceContainer : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractContainer
        {
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected Align _align;
            protected EffectiveWidthType _effectiveWidth;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected EffectiveMarginLeftType _effectiveMarginLeft;
            protected AbstractExpression _display;

            public override object EffectiveMarginLeftDefaultValue
            {
                get
                {
                    return EffectiveMarginLeftType.Auto;
                }
            }

            public static IEnumerable<CollectionMetadata> CollectionMetadatas
            {
                get
                {
                    // Only the Display collection metadata is listed here. Other collections, such
                    // as the child widgets, are not part of this sequence.
                    yield return ReferenceWidgetsMetadataRepository.AbstractReferenceContainer_DisplayCollectionMetadata;
                }
            }

            protected override void AddChild(AbstractObject child)
            {
                if (child is AbstractReferenceTopLevelWidget)
                {
                    // Collections.Initialize is assigned back through the ChildWidgets setter.
                    // This makes sure a sequence tied to this owner and collection metadata exists
                    // before the first Add. Writing to _childWidgets directly would skip undo
                    // tracking and the change notification.
                    ChildWidgets = Collections.Initialize(ChildWidgets, this, ReferenceWidgetsMetadataRepository.AbstractReferenceContainer_ChildWidgetsCollectionMetadata);
                    // AndCheckResult only checks the bool that Add returns. The child is added
                    // whether or not the check passes, so a duplicate or a rejected add is not
                    // stopped here.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ChildWidgets.Add((AbstractReferenceTopLevelWidget) child));
                    // Returning here matters: a child matched by this class must not also reach
                    // base.AddChild, or the base class could handle it a second time.
                    return;
                }
                if (child is ReferenceExtendedProperty)
                {
                    // Extended properties get their own sequence, initialized lazily in the same
                    // way as the child widgets. A container that never gets an extended property
                    // may keep a null sequence.
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ReferenceWidgetsMetadataRepository.AbstractReferenceContainer_ExtendedPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ExtendedProperties.Add((ReferenceExtendedProperty) child));
                    return;
                }
                base.AddChild(child);
            }

            protected override void RemoveChild(AbstractObject child, int indexInParent)
            {
                // The type tests must mirror AddChild. indexInParent is taken to be the child's
                // position within the sequence that AddChild put it in.
                if (child is AbstractReferenceTopLevelWidget)
                {
                    // There is no null check here. Removing a widget child assumes AddChild has
                    // already created ChildWidgets. An index out of range is left to the
                    // sequence's RemoveAt.
                    ChildWidgets.RemoveAt(indexInParent);
                    return;
                }
                if (child is ReferenceExtendedProperty)
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                    return;
                }
                base.RemoveChild(child, indexInParent);
            }

            /// <summary>
            /// The display expression is rebuilt from the loader's stored string before
            /// base.DeserializeComplete runs, so the base step already sees it set. Swapping these
            /// two calls would hand the base an unset Display.
            /// </summary>
            protected override void DeserializeComplete(SSLoader loader, SSLoader.RemapObject remap)
            {
                // The string is read under DisplayPropertyMetadata, and SetDisplay turns it into
                // the expression. This is how expression values come back after loading, since
                // _display itself is an AbstractExpression.
                SetDisplay(loader.GetString(DisplayPropertyMetadata));
                base.DeserializeComplete(loader, remap);
            }
        }

        /// <summary>AbstractReferenceInput (AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation)</summary>
        public abstract partial class AbstractReferenceInput : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractInput
        {
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _width;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginLeft;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginTop;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected EffectiveWidthType _effectiveWidth;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected EffectiveMarginLeftType _effectiveMarginLeft;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected AbstractExpression _mandatory;

            /// <summary>
            /// The new keyword hides the inherited static sequence, so callers get a different list
            /// depending on the static type they use. This one yields the Mandatory metadata first,
            /// then the Visible metadata.
            /// </summary>
            public static new IEnumerable<CollectionMetadata> CollectionMetadatas
            {
                get
                {
                    yield return ReferenceWidgetsMetadataRepository.AbstractReferenceInput_MandatoryCollectionMetadata;
                    yield return ReferenceWidgetsMetadataRepository.AbstractReferenceTopLevelWidgetWithParentEditRecord_VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// This cache adds no entries of its own. AddEntries only calls the base, so the scope
            /// is the same as the parent widget's.
            /// </summary>
                    }
                }

                public AbstractReferenceInputScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceInput owner) : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// The Mandatory expression is rebuilt from its stored string before the base completes
            /// deserialization. This is the same order as Display in the container.
            /// </summary>
            protected override void DeserializeComplete(SSLoader loader, SSLoader.RemapObject remap)
            {
                SetMandatory(loader.GetString(MandatoryPropertyMetadata));
                base.DeserializeComplete(loader, remap);
            }
        }

        /// <summary>AbstractReferenceRow (AbstractReferenceServerWebWidget)</summary>
        public abstract partial class AbstractReferenceRow : AbstractReferenceServerWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractRow
        {
            /// <summary>
            /// The filter is passed by name to the persistence attribute below. It marks extended
            /// properties that come from the system structure.
            /// </summary>
            private static readonly Func<ReferenceExtendedProperty, bool> IsExtendedPropertyFromSystemStructure = x => x.FromSystemStructure;

            /// <summary>
            /// IgnoreFilterMembers with IsExtendedPropertyFromSystemStructure tells modification
            /// tracking to skip extended properties the filter selects. The name in the string must
            /// match the field above.
            /// </summary>
            [PersistPropertyAttribute(PropertyValueModificationTracking.IgnoreFilterMembers, "IsExtendedPropertyFromSystemStructure", Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected ISSSequence<ReferenceExtendedProperty> _extendedProperties;

            protected override void AddChild(AbstractObject child)
            {
                if (child is ReferenceExtendedProperty)
                {
                    // The sequence is created on first use and assigned through the tracked
                    // setter. This is the same pattern as the container's extended properties.
                    ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ReferenceWidgetsMetadataRepository.AbstractReferenceRow_ExtendedPropertiesCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ExtendedProperties.Add((ReferenceExtendedProperty) child));
                    return;
                }
                base.AddChild(child);
            }

            protected override void RemoveChild(AbstractObject child, int indexInParent)
            {
                if (child is ReferenceExtendedProperty)
                {
                    // As in AddChild, only extended properties are handled here and everything
                    // else goes to the base. A null sequence is not checked.
                    ExtendedProperties.RemoveAt(indexInParent);
                    return;
                }
                base.RemoveChild(child, indexInParent);
            }

            /// <summary>
            /// This cache adds no entries of its own; AddEntries only defers to the base.
            /// </summary>
                    }
                }

                public AbstractReferenceRowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceRow owner) : base(parent, context, owner)
                {
                }
            }
        }

        /// <summary>AbstractReferenceSingleRecordCell (AbstractReferenceCellWithColumnAndRowSpan)</summary>
        public abstract partial class AbstractReferenceSingleRecordCell : AbstractReferenceCellWithColumnAndRowSpan, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, IAbstractSingleRecordCell
        {
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected SingleRecordCellType _type;

            /// <summary>
            /// The default Type is Normal.
            /// </summary>
            public override object TypeDefaultValue
            {
                get
                {
                    return SingleRecordCellType.Normal;
                }
            }

            public override PropertyMetadata TypePropertyMetadata
            {
                get
                {
                    return ReferenceWidgetsMetadataRepository.AbstractReferenceSingleRecordCell_TypePropertyMetadata;
                }
            }

            /// <summary>
            /// Like the other widgets, this cache adds no entries of its own.
            /// </summary>
                    }
                }

                public AbstractReferenceSingleRecordCellScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceSingleRecordCell owner) : base(parent, context, owner)
                {
                }
            }
        }
    }

    #pragma warning restore 1591
}
