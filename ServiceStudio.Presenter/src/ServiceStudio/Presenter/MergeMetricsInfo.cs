/*
 * Defines the fixed display text for the merge screens and three plain data carriers that the
 * merge presenter fills in and passes around through Framework interfaces. ElementConflictInfo
 * records one conflict: the object, property and parent involved, plus optional free-form
 * key/value details. ElementWithDifferences holds an element's identity, its suggested and
 * selected merge actions, and its differing properties. MergeESpaceInfo carries hash, revision and
 * upload metadata. The only logic here is dictionary storage.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Merge;

namespace ServiceStudio.Presenter;

public class MergeMessagesResources
{
    public const string MissingEditorDisplayName = "--";
    public const string MergedVersionTag = "Merged version";
    /// <summary>
    /// The {1} slot sits directly after "conflict", so it takes a plural suffix: 3 and "s" give "3
    /// conflicts", while 1 and "" give "1 conflict".
    /// </summary>
    public const string NumberOfConflictsTag = "{0} conflict{1}";
    public const string LocalVersionTag = "Your changes";
    public const string ForeignVersionTag = "The other version";
    public const string BackButtonDefaultContent = "DONE & BACK";
    public const string BackButtonReadOnlyContent = "BACK";
    public const string PlaceholderForMovedObjectDisplayName = "(moved)";

    public const string FooterActionMerge = "Merge";
    public const string FooterActionMergeAndPublish = "Merge and publish";
    public const string FooterActionClose = "Close";
    public const string FooterActionCancel = "Cancel";
    public const string FooterActionBack = "Back";
    public const string FooterActionDoneAndBack = "Done and back";

    public const string TagCreated = "Created";
    public const string TagDeleted = "Deleted";
    public const string TagModified = "Modified";
    public const string TagImported = "Imported";
    public const string TagConflict = "Conflict ({0})";

    public const string Culprit = "by {0}";
    public const string Unknown = "unknown";

    /// <summary>
    /// The caller supplies the verb, the count and the suffix, so "are", 2 and "s" produce
    /// "Heads-up! There are still 2 conflicts to resolve".
    /// </summary>
    public const string NumberOfConflictsMessage = "Heads-up! There {0} still {1} conflict{2} to resolve";
}

public class ElementConflictInfo : IElementConflictInfo
{
    /// <summary>
    /// Custom only exposes this dictionary as a read-only sequence, so AddCustomInfo is the only
    /// way to add entries.
    /// </summary>
    private readonly Dictionary<string, string> custom = new();

    public ElementConflictInfo(ConflictType conflictType) =>
        ConflictType = conflictType;

    public ConflictType ConflictType { get; }

    public IEnumerable<KeyValuePair<string, string>> Custom => custom;

    public string? PropertyName { get; set; }
    public string? PropertyPairTypeName { get; set; }
    public bool IsActualObjectProperty { get; set; }
    public DifferenceType PropertyDifference { get; set; }

    /// <summary>
    /// The null! initializers start these non-nullable strings as null, so reading them before the
    /// creator assigns them yields null.
    /// </summary>
    public string ObjectKey { get; set; } = null!;
    public string ObjectTypeName { get; set; } = null!;
    public string? ObjectDisplayName { get; set; }
    public DifferenceType ObjectDifference { get; set; }

    public MatchType MatchType { get; set; }
    public bool IsMatchWithSameKey { get; set; }

    public string? ParentKey { get; set; }
    public string? ParentTypeName { get; set; }
    public string? ParentDisplayName { get; set; }
    public DifferenceType ParentDifference { get; set; }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a key that is already present and
    /// ArgumentNullException on a null key, so each key can be added once.
    /// </summary>
    public void AddCustomInfo(string key, string value) => custom.Add(key, value);
}

public class ElementWithDifferences : IMergeElementWithDifferences, IMergeElementWithProperties
{
    public string Key { get; set; } = null!;
    public string DisplayName { get; set; } = null!;
    public string Type { get; set; } = null!;
    public string? ParentKey { get; set; }
    public DifferenceType VisibleDifferences { get; set; }

    public MergeAction SuggestedAction { get; set; }
    public MergeAction SelectedAction { get; set; }

    public Dictionary<PropertyPair, IPropertyWithDifferences> PropertyWithDifferences => propertyWithDifferences;
    /// <summary>
    /// The dictionary is created once and the property has no setter, so callers must add or remove
    /// entries on this same instance.
    /// </summary>
    private readonly Dictionary<PropertyPair, IPropertyWithDifferences> propertyWithDifferences = new();
}

public class MergeESpaceInfo : IESpaceInfo
{
    public string GeneralHash { get; set; } = null!;
    public int LoadedRevision { get; set; }
    public DateTime UploadDateTime { get; set; }
    public string UploadServer { get; set; } = null!;
    public string UploadUser { get; set; } = null!;
    public bool IsPublished { get; set; }
}
