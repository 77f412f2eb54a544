/*
 * Declares the properties that the Comment widget's kind exposes, as descriptor and metadata
 * pairs; the HighlightContainer kind adds nothing to what AbstractContainerKind gives it. The
 * Comment list starts with the custom style property shared from AbstractWidget, then lists the
 * Comment widget's own descriptors. Each descriptor is paired with its matching metadata field of
 * the same prefix.
 */
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets
    {
        public sealed partial class Comment : AbstractTopLevelWidget, ICommentWidget
        {
            #region Kind

            public sealed partial class Kind : AbstractTopLevelWidgetKind<Kind>
            {
                /// <summary>
                /// Built as an iterator, so no list is stored: each enumeration runs the getter
                /// again and yields the nine pairs lazily, in the order written.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get{
                        // The custom style pair comes from AbstractWidget rather than Comment, and
                        // is yielded first, ahead of the Comment-specific properties.
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
// From here on every pair joins a Comment descriptor to the Comment metadata field with the same
// prefix; a new property needs both fields and a line here.
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.TextPropertyDescriptor, TutorialWidgets.Comment.TextPropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.IsReminderPropertyDescriptor, TutorialWidgets.Comment.IsReminderPropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.DesignModePropertyDescriptor, TutorialWidgets.Comment.DesignModePropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.CreatedByPropertyDescriptor, TutorialWidgets.Comment.CreatedByPropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.LastModifiedByPropertyDescriptor, TutorialWidgets.Comment.LastModifiedByPropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.LastModifiedDatePropertyDescriptor, TutorialWidgets.Comment.LastModifiedDatePropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.LastMergedByPropertyDescriptor, TutorialWidgets.Comment.LastMergedByPropertyMetadata);
yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(TutorialWidgets.Comment.LastMergedDatePropertyDescriptor, TutorialWidgets.Comment.LastMergedDatePropertyMetadata);

                    }
                }
            }

            #endregion
        }

        public sealed partial class HighlightContainer : AbstractContainer
        {
            public sealed partial class Kind : AbstractContainerKind<Kind>
            {
            }
        }
    }
}
