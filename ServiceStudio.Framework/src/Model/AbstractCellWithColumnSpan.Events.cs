/*
 * Adds the column span to the merge and refresh hooks. Each override calls the base version first
 * and then acts on ColumnSpan only when its metadata is reported as set. The row-span subclass
 * then layers its own RowSpan handling on top of these.
 */
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractCellWithColumnSpan
        {
            #region CallEventsForMergedProperties, InnerRefreshState

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // The update event is raised only when the merge set ColumnSpan.
                if (wasSet(ColumnSpanPropertyMetadata))
                {
                    this.OnPropertyUpdate(ColumnSpanPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast assumes the matched foreign object is also a cell with a column span.
                var other = (AbstractCellWithColumnSpan)Match.ForeignObject;

                // A skipped ColumnSpan is added to the caller's set, and the method returns before
                // copying.
                if (Match.SkipProperty(ColumnSpanPropertyMetadata))
                {
                    skippedProperties.Add(ColumnSpanPropertyMetadata);
                    return;
                }

                // The foreign object's ColumnSpan is applied with SetReason.Merge, so the change
                // is marked as coming from a merge.
                this.SetColumnSpan(other.ColumnSpan, SetReason.Merge);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(ColumnSpanPropertyMetadata))
                {
                    // This cell's preview generation is raised, then that of the objects that
                    // refer to it. Unrelated property changes leave both unchanged.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            #endregion
        }
    }
}
