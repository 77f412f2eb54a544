using System.Collections.Generic;
using System.Text.RegularExpressions;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.TraditionalToReactive;

internal static partial class MigrationConstants
{
    /// <summary>
    /// Lightweight description of a structure in a reference module. Every field is nullable, so a
    /// partly filled instance is possible and readers must check each field before use.
    /// </summary>
    internal class SimpleStructureReference
    {
        internal string? Name;
        internal ObjectKey? Key;
        /// <summary>
        /// Key of the module that holds the structure, as distinct from the structure's own key.
        /// </summary>
        internal ObjectKey? ReferenceModuleKey;
        /// <summary>
        /// Tuple equality means an entry is a duplicate only when both name and key match. Two
        /// attributes with the same name but different keys are both kept.
        /// </summary>
        internal HashSet<(string Name, ObjectKey Key)>? Attributes;
    }

    /// <summary>
    /// Lightweight description of a static entity in a reference module, with the same
    /// nullable-field rule as the structure reference.
    /// </summary>
    internal class SimpleStaticEntityReference
    {
        internal string? Name;
        internal ObjectKey? Key;
        internal ObjectKey? ReferenceModuleKey;
        /// <summary>
        /// Name and key of the entity's identifier are stored apart from the records, so either may
        /// be set without the other.
        /// </summary>
        internal string? IdentifierName;
        internal ObjectKey? IdentifierKey;
        /// <summary>
        /// As with structure attributes, a record is dropped as a duplicate only when both name and
        /// key repeat. This collection is null when no records were gathered, not an empty set.
        /// </summary>
        internal HashSet<(string Name, ObjectKey Key)>? StaticRecords;
    }

    /// <summary>
    /// A single Block flow entry found in a reference module, pairing a
    /// flow with the block it belongs to.
    /// </summary>
    internal sealed record OUIFlowEntry(
        ObjectKey ReferenceModuleKey,
        string FlowName,
        ObjectKey FlowKey,
        string BlockName,
        ObjectKey BlockKey);

    /// <summary>
    /// Per-widget migration spec: how to translate one Traditional widget
    /// into one Reactive widget.
    /// </summary>
    internal sealed class WidgetFieldMappings
    {
        /// <summary>Simple 1:1 parameter renames.</summary>
        internal IReadOnlyList<(string From, string To)> Renames { get; init; }

        /// <summary>
        /// Parameters carried over from source to target with the same name.
        /// </summary>
        internal IReadOnlyList<string> Passthroughs { get; init; }

        /// <summary>
        /// Source widget parameters that are only carried over when their value
        /// differs from the target's default.
        /// Each entry: (sourceParamName, targetPropertyName).
        /// </summary>
        internal IReadOnlyList<(string From, string To)> OptionalConfigs { get; init; }

        /// <summary>
        /// Record translations, keyed by name, each listing
        /// (SourceParam, RecordName) pairs.
        /// </summary>
        internal IReadOnlyDictionary<string, IReadOnlyList<(string SourceParam, string RecordName)>>? RecordTranslations { get; init; }

        /// <summary>
        /// Maps a source value to the matching static entity record name
        /// on the Reactive side.
        /// </summary>
        internal IReadOnlyDictionary<string, string>? EntityRenames { get; init; }

        /// <summary>
        /// Two-parameter mapping whose value pair selects one entity record.
        /// </summary>
        internal AnimatePairSpec? PairMapping { get; init; }

        /// <summary>
        /// Maps a source parameter name to the matching placeholder variable name.
        /// </summary>
        internal IReadOnlyList<(string SourceParam, string PlaceholderVar)> PlaceholderRenames { get; init; }

        /// <summary>
        /// Child widgets to create inside placeholders of the target block.
        /// </summary>
        internal IReadOnlyList<MigrationConstants.PlaceholderChildWidgetMapping> PlaceholderChildWidgets { get; init; }
    }

    /// <summary>
    /// Boolean source parameter that selects one of two records of a static entity
    /// for the target parameter.
    /// </summary>
    /// <param name="FromParam">Source-widget Boolean parameter name.</param>
    /// <param name="ToParam">Target parameter name.</param>
    /// <param name="EntityKey">Static entity key.</param>
    /// <param name="TrueRecord">Record name to use when the source param is "true".</param>
    /// <param name="FalseRecord">Record name to use when the source param is "false" (or absent).</param>
    /// <param name="FallbackEntityName">Optional entity name to fall back on.</param>
    internal sealed record BooleanToEntityMapping(
        string FromParam,
        string ToParam,
        ObjectKey EntityKey,
        string TrueRecord,
        string FalseRecord,
        string? FallbackEntityName = null);

    /// <summary>
    /// Two-parameter record lookup: the pair of source values selects one
    /// record for the target parameter.
    /// </summary>
    internal sealed record AnimatePairSpec(
        string Param1,
        string Param2,
        string TargetParam,
        IReadOnlyDictionary<string, string> PairToRecord);

    /// <summary>
    /// One child widget to create inside a placeholder of the target block.
    /// </summary>
    /// <param name="SourceRecordParam">
    ///   Name of the source record parameter whose attributes feed the child widget.
    /// </param>
    /// <param name="TargetBlockKey">
    ///   Key of the block that declares the target placeholder.
    /// </param>
    /// <param name="TargetPlaceholderName">
    ///   Name of the placeholder on the target block.
    /// </param>
    /// <param name="Fields">
    ///   Field copies applied to the child widget.
    /// </param>
    /// <param name="ParentFields">
    ///   (SourceAttr, ParentProperty) pairs applied to the parent widget.
    /// </param>
    internal sealed record PlaceholderChildWidgetMapping(
        string SourceRecordParam,
        ObjectKey TargetBlockKey,
        string TargetPlaceholderName,
        IReadOnlyList<PlaceholderChildFieldMapping> Fields,
        IReadOnlyList<(string SourceAttr, string ParentProperty)>? ParentFields = null);

    /// <summary>
    /// Single (From -> ToParam) field copy on a placeholder child widget.
    /// </summary>
    /// <param name="ToRecordField">
    ///   When non-null, the record field the value is written to.
    /// </param>
    internal sealed record PlaceholderChildFieldMapping(
        string From,
        string ToParam,
        string? ToRecordField = null);

    /// <summary>
    /// Matches a generated note anywhere in a longer text, since the pattern is not anchored. Group
    /// 1 captures the source name (letters, digits or underscores only) and group 2 the identifier
    /// in 8-4-4-4-12 hex form, upper or lower case. Being static and compiled, it is built once and
    /// shared by all callers.
    /// </summary>
    internal static readonly Regex GeneratedHistoricalMigrationId = new(
        @"Converted from (\w+) \(([0-9a-fA-F]{8}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{4}\-[0-9a-fA-F]{12})\). Remove this line when all consumers are converted.",
        RegexOptions.Compiled);
}
