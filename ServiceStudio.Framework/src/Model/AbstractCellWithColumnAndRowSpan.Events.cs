/*
 * Adds the row span to the merge and refresh hooks. Each override runs the base version first,
 * which covers the column span and other inherited properties, and then acts on RowSpan only when
 * its metadata is reported as set.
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
        public abstract partial class AbstractCellWithColumnAndRowSpan
        {
            #region CallEventsForMergedProperties, InnerRefreshState

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // Raises the update event only when the merge set RowSpan, so unchanged properties
                // fire nothing.
                if (wasSet(RowSpanPropertyMetadata))
                {
                    this.OnPropertyUpdate(RowSpanPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast assumes the matched foreign object is also a cell with column and row
                // span.
                var other = (AbstractCellWithColumnAndRowSpan)Match.ForeignObject;

                // A skipped RowSpan is recorded for the caller and the method leaves without
                // copying it.
                if (Match.SkipProperty(RowSpanPropertyMetadata))
                {
                    skippedProperties.Add(RowSpanPropertyMetadata);
                    return;
                }

                // The copy goes through SetRowSpan, so it takes the write lock and records the
                // change. Nothing happens when the foreign value equals the current one, for
                // example 2 and 2, or null and null.
                this.SetRowSpan(other.RowSpan, SetReason.Merge);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(RowSpanPropertyMetadata))
                {
                    // The cell's own preview generation is raised first, then that of the objects
                    // referring to it.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            #endregion
        }
    }
}
