/*
 * Flattens the metrics gathered during a merge into a single TelemetryMergeOperation event object.
 * The one public entry point reads an IMergeMetricsContext once and copies its timings, flags,
 * counters and per-element difference and conflict details into telemetry types. Enum-valued
 * fields are stored either as byte codes or as their ToString names. Two private helpers handle
 * the repeated pieces: the info for each of the local, foreign and base versions, and the
 * per-property text conflicts. The helpers read nothing but their argument, so the calls can
 * happen in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Telemetry.Events;

namespace ServiceStudio.Presenter.Commands
{

    /// <summary>
    /// Stateless mapper; every call builds a fresh event graph from the context passed in and keeps
    /// nothing between calls.
    /// </summary>
    public static class TelemetryHelper
    {

        /// <summary>
        /// Builds the whole event in one object initializer, so each context property it touches is
        /// read once, at the moment of the call. Element differences are copied two levels deep:
        /// each top-level element with its properties, then each child element with its own
        /// properties. The children are created as TelemetryMergeElement without a Children value,
        /// so anything below the first level of children is not carried over.
        /// </summary>
        internal static TelemetryMergeOperation CreateMergeOperation(IMergeMetricsContext mergeMetricsContext)
        {
            // Each entry's Counter is copied into Count. For example, an entry with Element
            // "Action" and Counter 3 becomes a TelemetryESpaceElement with Count 3.
            var elementsKindCounter = new List<TelemetryESpaceElement>();
            elementsKindCounter.AddRange(mergeMetricsContext.ElementsKindCounter.Select(element => new TelemetryESpaceElement
            {
                Element = element.Element,
                Count = element.Counter
            }));

            // Kind, Result, Type and MergeAfterOpenedFrom are cast to byte, which keeps only the
            // numeric value. The per-element and per-property action and difference fields are
            // sent as their ToString names instead. The property-mapping block appears twice with
            // the same fields, once for top-level elements and once for children, so a change to
            // one should be mirrored in the other. ElementConflictInfos is assigned a Select
            // without ToList, so its items are produced from m.ElementsInfo only when that
            // sequence is later enumerated. The three version-info slots go through the helper, so
            // none of them is left null even when the context lacks that version.
            var mergeOperation = new TelemetryMergeOperation
            {
                Id = mergeMetricsContext.Id,
                StartTime = mergeMetricsContext.MergeStartTime,
                Duration = mergeMetricsContext.MergeDuration,
                Kind = (byte)mergeMetricsContext.MergeKind,
                Result = (byte)mergeMetricsContext.MergeFinalState,
                Type = (byte)mergeMetricsContext.MergeType,
                ApplyMergeDuration = mergeMetricsContext.MergeApplyDuration,
                BuildMatchTreeDuration = mergeMetricsContext.BuildMatchTreeDuration,
                MergeEditorDisplayedDuration = mergeMetricsContext.MergeEditorDisplayedDuration,
                ErrorMessage = mergeMetricsContext.ErrorMessage,
                ESpaceName = mergeMetricsContext.ESpaceName,
                ElementsKindCounter = elementsKindCounter,
                ElementsWithDifferences = mergeMetricsContext.ElementPropertyWithDifference.Select(e => new TelemetryMergeUnitElement
                {
                    Key = e.Key,
                    ParentKey = e.ParentKey,
                    DisplayName = e.DisplayName,
                    Type = e.Type,
                    VisibleDifferences = e.VisibleDifferences.ToString(),
                    SuggestedAction = e.SuggestedAction.ToString(),
                    SelectedAction = e.SelectedAction.ToString(),
                    Properties = e.PropertyWithDifferences.Values.Select(p => new TelemetryMergeProperty
                    {
                        Type = p.Type.ToString(),
                        Differences = p.Differences.ToString(),
                        SuggestedAction = p.SuggestedAction.ToString(),
                        SelectedAction = p.SelectedAction.ToString(),
                        Property = p.Property,
                        IsVisibleDifference = p.IsVisibleDifference,
                        IsText = p.IsText,
                        HasChanged = p.HasChanged,
                        IsPristine = p.IsPristine,
                        TextConflicts = TelemetryMergeText(p.TextConflicts?.Values),
                    }).ToList(),
                    Children = e.ChildrenWithDifferences.Values.Select(c => new TelemetryMergeElement
                    {
                        Key = c.Key,
                        ParentKey = c.ParentKey,
                        DisplayName = c.DisplayName,
                        Type = c.Type,
                        VisibleDifferences = c.VisibleDifferences.ToString(),
                        SuggestedAction = c.SuggestedAction.ToString(),
                        SelectedAction = c.SelectedAction.ToString(),
                        Properties = c.PropertyWithDifferences.Values.Select(p => new TelemetryMergeProperty
                        {
                            Type = p.Type.ToString(),
                            Differences = p.Differences.ToString(),
                            SuggestedAction = p.SuggestedAction.ToString(),
                            SelectedAction = p.SelectedAction.ToString(),
                            Property = p.Property,
                            IsVisibleDifference = p.IsVisibleDifference,
                            IsText = p.IsText,
                            HasChanged = p.HasChanged,
                            IsPristine = p.IsPristine,
                            TextConflicts = TelemetryMergeText(p.TextConflicts?.Values),
                        }).ToList(),
                    }).ToList(),
                }).ToList(),
                RecoverPreviousMerge = mergeMetricsContext.RecoverPreviousMerge,
                IsFrom1CP = mergeMetricsContext.IsFrom1CP,
                TryAutomaticMerge = mergeMetricsContext.TryAutomaticMerge,
                MergeAfterOpenedFrom = (byte)mergeMetricsContext.MergeAfterOpenedFrom,
                EnabledFeatures = mergeMetricsContext.EnabledFeatures,
                GoToConflictModalDisplayCount = mergeMetricsContext.GoToConflictModalDisplayCount,
                GoToConflictModalAcceptCount = mergeMetricsContext.GoToConflictModalAcceptCount,
                GoToConflictModalSolvedWithLocalCount = mergeMetricsContext.GoToConflictModalSolvedWithLocalCount,
                GoToConflictModalCancelCount = mergeMetricsContext.GoToConflictModalCancelCount,
                MergeUnitElementsWithConflicts = mergeMetricsContext.MergeUnitElementsWithConflict.Select(m => new TelemetryMergeUnitConflicts
                {
                    Element = m.Element,
                    StartedInConflict = m.StartedInConflict,
                    Conflicts = m.Conflicts,
                    TextualConflicts = m.TextualConflicts,
                    RemovedAndChangedConflicts = m.RemovedAndChangedConflicts,
                    CollectionOrderConflicts = m.CollectionOrderConflicts,
                    ExtraConflicts = m.ExtraConflicts,
                    UnknownConflicts = m.UnknownConflicts,
                    ElementConflictInfos = m.ElementsInfo.Select(info => new TelemetryElementConflictInfo
                    {
                        ConflictType = info.ConflictType.ToString(),
                        PropertyName = info.PropertyName,
                        PropertyPairTypeName = info.PropertyPairTypeName,
                        IsActualObjectProperty = info.IsActualObjectProperty,
                        PropertyDifference = info.PropertyDifference.ToString(),
                        ObjectKey = info.ObjectKey,
                        ObjectDifference = info.ObjectDifference.ToString(),
                        ObjectTypeName = info.ObjectTypeName,
                        ObjectDisplayName = info.ObjectDisplayName,
                        ParentKey = info.ParentKey,
                        ParentObjectTypeName = info.ParentTypeName,
                        ParentDisplayName = info.ParentDisplayName,
                        ParentDifference = info.ParentDifference.ToString(),
                        Custom = info.Custom,
                        IsMatchWithSameKey = info.IsMatchWithSameKey,
                        MatchType = info.MatchType.ToString()
                    })
                }).ToList(),
                LocalESpaceInfo = TelemetryMergeESpaceInfo(mergeMetricsContext.LocalESpaceInfo),
                ForeignESpaceInfo = TelemetryMergeESpaceInfo(mergeMetricsContext.ForeignESpaceInfo),
                BaseESpaceInfo = TelemetryMergeESpaceInfo(mergeMetricsContext.BaseESpaceInfo)
            };
            // The caller owns the returned object; no reference to it is kept here.
            return mergeOperation;
        }

        /// <summary>
        /// A null eSpaceInfo still yields an object: GeneralHash, UploadServer and UploadUser are
        /// null, LoadedRevision is 0, UploadDateTime is default(DateTime) and IsPublished is false.
        /// This lets a missing version be sent as an empty record rather than a missing field.
        /// </summary>
        private static TelemetryMergeESpaceInfo TelemetryMergeESpaceInfo(IESpaceInfo? eSpaceInfo)
        {
            // ToUniversalTime converts a Local or Unspecified time from the machine's local zone
            // to UTC, while a Utc value is left unchanged. It runs only when eSpaceInfo is
            // present; otherwise the null-coalescing falls through to default.
            var telemetryInfo = new TelemetryMergeESpaceInfo
            {
                GeneralHash = eSpaceInfo?.GeneralHash,
                LoadedRevision = eSpaceInfo?.LoadedRevision ?? 0,
                UploadDateTime = eSpaceInfo?.UploadDateTime.ToUniversalTime() ?? default,
                UploadServer = eSpaceInfo?.UploadServer,
                UploadUser = eSpaceInfo?.UploadUser,
                IsPublished = eSpaceInfo?.IsPublished ?? false,
            };
            return telemetryInfo;
        }

        /// <summary>
        /// Callers pass p.TextConflicts?.Values, so a property with no conflict map reaches this
        /// method as null.
        /// </summary>
        private static List<TelemetryMergeText> TelemetryMergeText(IEnumerable<TextConflict>? textConflicts)
        {
            // Null maps to null rather than an empty list, so the event can tell "no map" apart
            // from an empty map; an empty input gives an empty list.
            if (textConflicts == null)
            {
                return null;
            }

            // Each conflict's line range and status flags are copied one-to-one, and ToList
            // materialises the result so it no longer depends on the source collection being
            // enumerated later.
            return textConflicts.Select(conflict => new TelemetryMergeText
            {
                StartLine = conflict.StartLine,
                EndLine = conflict.EndLine,
                IsEdited = conflict.IsEdited,
                IsChecked = conflict.IsChecked,
                IsImported = conflict.IsImported,
                IsResolved = conflict.IsResolved
            }).ToList();
        }
    }
}
