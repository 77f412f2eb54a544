/*
 * Describes a reference combo box in two ways. The Kind lists the child collections the widget
 * reports. The effective width and left margin store their values through the shared SetProperty
 * helper, marked as persistent metadata. Each setter hands SetProperty accessors for the backing
 * field instead of writing the field directly. The widget kind comes from one shared instance.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceComboBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IComboBox
        {
            public sealed partial class Kind : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<Kind>
            {

                /// <summary>
                /// An iterator: each enumeration yields the two metadata objects again, lazily.
                /// Consumers see extended properties first, then the special list.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Collections
                {
                    get
                    {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return SpecialListCollectionMetadata;
                    }
                }
            }

            // moved from ReferenceComboBox.KindScopeAndFields.cs: setters through SetProperty with Entries/MetadataStorageType and the
            // AbstractWidget.Kind/WidgetKindSingleton kind of another design (declared nowhere)
            public Enumerations.EffectiveWidthType EffectiveWidth {
                get { return _effectiveWidth; }
                // The getter reads _effectiveWidth directly. The setter passes SetProperty lambdas
                // that read and write the field on whichever instance they are given. It also
                // passes the persistent storage type, the property name, a getter for the current
                // public value and the property's metadata. The write itself happens inside
                // SetProperty.
                set { SetProperty<ReferenceComboBox, Enumerations.EffectiveWidthType, Model.Entries.EffectiveWidthTypeEntry>(obj => obj._effectiveWidth, (obj, val) => obj._effectiveWidth = val, value, MetadataStorageType.Persistent, "EffectiveWidth", default(System.Guid), () => GetProperty(obj => obj.EffectiveWidth), () => EffectiveWidthPropertyMetadata); }
            }

            public Enumerations.EffectiveMarginLeftType EffectiveMarginLeft {
                get { return _effectiveMarginLeft; }
                // The same SetProperty pattern as EffectiveWidth, keyed to _effectiveMarginLeft,
                // the EffectiveMarginLeftTypeEntry type and EffectiveMarginLeftPropertyMetadata.
                set { SetProperty<ReferenceComboBox, Enumerations.EffectiveMarginLeftType, Model.Entries.EffectiveMarginLeftTypeEntry>(obj => obj._effectiveMarginLeft, (obj, val) => obj._effectiveMarginLeft = val, value, MetadataStorageType.Persistent, "EffectiveMarginLeft", default(System.Guid), () => GetProperty(obj => obj.EffectiveMarginLeft), () => EffectiveMarginLeftPropertyMetadata); }
            }

            public sealed override AbstractWidget.Kind WidgetKind {
                // Every combo box returns the same kind object.
                get { return ReferenceComboBox.WidgetKindSingleton; }
            }
        }
    }
}
