/*
 * Describes the comment widget kind through two iterator properties: one yields the collection
 * metadata it has, the other yields its property descriptors paired with their metadata. Both
 * yield fixed sequences in a set order and take nothing from the base kind.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IBuiltinWidgetKind = ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class Comment : AbstractTopLevelWidget, ICommentWidget, IWidgetWithEditableText, WebWidgetInterfaces.IComment
        {
            public sealed new partial class Kind : AbstractTopLevelWidgetKind<Kind>, IBuiltinWidgetKind
            {
                /// <summary>
                /// Yields exactly one entry, the metadata collection shared from
                /// AbstractNonReferenceWidget.
                /// </summary>
                protected internal override IEnumerable<CollectionMetadata> CollectionMetadatas
                {
                    get
                    {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield break;
                    }
                }

                /// <summary>
                /// Nine pairs come out in this order, covering style, text, the reminder flag,
                /// design mode and the created, modified and merged authorship and date fields.
                /// </summary>
                protected internal override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
                    PropertyDescriptors
                {
                    get
                    {
                        // Each argument is cast to its base type so that Pair.Create infers
                        // Pair<PropertyDescriptor, PropertyMetadata>, matching the declared
                        // element type; without the casts the inferred type could follow more
                        // specific static types of the fields.
                        yield return Pair.Create((PropertyDescriptor) CustomStylePropertyDescriptor, (PropertyMetadata) CustomStylePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) TextPropertyDescriptor, (PropertyMetadata) TextPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) IsReminderPropertyDescriptor, (PropertyMetadata) IsReminderPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) DesignModePropertyDescriptor, (PropertyMetadata) DesignModePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) CreatedByPropertyDescriptor, (PropertyMetadata) CreatedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) LastModifiedByPropertyDescriptor, (PropertyMetadata) LastModifiedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) LastModifiedDatePropertyDescriptor,
                            (PropertyMetadata) LastModifiedDatePropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) LastMergedByPropertyDescriptor, (PropertyMetadata) LastMergedByPropertyMetadata);
                        yield return Pair.Create((PropertyDescriptor) LastMergedDatePropertyDescriptor, (PropertyMetadata) LastMergedDatePropertyMetadata);
                        yield break;
                    }
                }
            }
        }
    }
}
