/*
 * Combines a list of suggested values with the predefined values of an assignment's Variable or
 * Value field into one ordered list. BuildSuggestions splits the predefined values around their
 * actions and groups both lists by the kind from ClassifyValue. It then merges each suggested kind
 * with the predefined values of the same kind. The Variable group is then reordered or expanded,
 * depending on which field is being edited. Excluded scope entries are removed next, and the
 * variable list is narrowed by the assigned variable's name. Finally the leading and trailing
 * actions are put back around the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.AI.Model.Suggestions;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Scope;

internal static class AssignmentSuggestions
{
    /// <summary>
    /// Created once and shared by every call; only ExpandAssignableValue uses it.
    /// </summary>
    static readonly ITypeCompatibilityValidator typeCompatibilityValidator = new TypeCompatibilityValidator();
    /// <summary>
    /// Used as the grouping key in BuildSuggestions. Groups keep the order in which their kind
    /// first appears, not the order of this enum.
    /// </summary>
    internal enum SuggestionKind
    {
        Other,
        Action,
        Variable,
        Function,
        Constant
    }
    /// <summary>
    /// Checks run in a fixed order: action, then scope entry, then a string that parses as an
    /// expression. A string that parses to a CallFunction counts as Function, and any other parsed
    /// string counts as Constant. Strings that fail to parse, and all other objects, fall to Other.
    /// </summary>
    public static SuggestionKind ClassifyValue(PropertyDescriptor.PredefinedValue value)
    {
        if (value.IsAction)
        {
            return SuggestionKind.Action;
        }
        if (value.Object is ScopeEntry entry)
        {
            if (entry.IsConstant)
            {
                return SuggestionKind.Constant;
            }
            if (!entry.IsFunction)
            {
                return SuggestionKind.Variable;
            }
            return SuggestionKind.Function;
        }
        // Needed only as the out argument of TryParse; its contents are not read.
        ExpressionErrorData errorData = default;
        if (value.Object is string expression &&
            ExpressionParser.TryParse(expression, out errorData, () => null, null, false) is { } parsed)
        {
            if (parsed is CallFunction)
            {
                return SuggestionKind.Function;
            }
            return SuggestionKind.Constant;
        }
        return SuggestionKind.Other;
    }
    /// <summary>
    /// With no suggestions, predefinedValues is returned as given, even when it is null. Otherwise
    /// the result is the leading actions, then the grouped and filtered values, then the trailing
    /// actions.
    /// </summary>
    public static IEnumerable<PropertyDescriptor.PredefinedValue> BuildSuggestions(IEnumerable<PropertyDescriptor.PredefinedValue> suggestions, IEnumerable<PropertyDescriptor.PredefinedValue> predefinedValues, AbstractObject obj, AssignmentWrapperPropertyDescriptor property)
    {
        if (suggestions.IsNullOrEmpty())
        {
            return predefinedValues;
        }
        if (predefinedValues == null)
        {
            predefinedValues = Enumerable.Empty<PropertyDescriptor.PredefinedValue>();
        }
        var (leadingActions, trailingActions, otherValues) = SplitByActions(predefinedValues);
        // The kind of each suggestion decides its group, so every Variable suggestion holds a
        // ScopeEntry; the casts further down rely on this.
        var suggestionGroups = suggestions.GroupBy(ClassifyValue);
        var predefinedGroups = otherValues.GroupBy(ClassifyValue);
        var groups = new List<(SuggestionKind, List<PropertyDescriptor.PredefinedValue>)>();
        foreach (var group in suggestionGroups)
        {
            IEnumerable<PropertyDescriptor.PredefinedValue> values;
            Predicate<PropertyDescriptor.PredefinedValue> shouldExpand;
            // GroupBy keys are unique, so SingleOrDefault finds at most one predefined group of
            // the same kind.
            if (predefinedGroups.SingleOrDefault(other => other.Key == group.Key) is { } matchingGroup)
            {
                values = MergeWithPredefinedValues(group.Key, group.ToArray(), matchingGroup.ToArray(), out var unmatchedSuggestions);
                // Only suggestions that have no equal predefined value may later be expanded into
                // members.
                shouldExpand = unmatchedSuggestions.Contains;
            }
            else
            {
                values = group;
                // No predefined value shares this kind, so every suggestion in the group may be
                // expanded.
                shouldExpand = _ => true;
            }
            // Editing the Variable field puts siblings of the previous assignment's variable
            // first. Editing the Value field expands entries whose type does not fit into their
            // members.
            if (group.Key == SuggestionKind.Variable)
            {
                if (property.WrappedProperty == Assignment.VariablePropertyDescriptor)
                {
                    values = OrderBySiblingsOfPreviousVariable(values, obj);
                }
                else if (property.WrappedProperty == Assignment.ValuePropertyDescriptor)
                {
                    values = ExpandAssignableValues(values, obj, property, shouldExpand);
                }
            }
            groups.Add((group.Key, values.ToList()));
        }
        // Predefined kinds that no suggestion shares are appended unchanged, after all
        // suggestion-driven groups.
        foreach (var group in predefinedGroups)
        {
            if (!suggestionGroups.Any(other => other.Key == group.Key))
            {
                groups.Add((group.Key, group.ToList()));
            }
        }
        var filteredGroups = FilterExcludedEntries(obj, property, groups);
        // Null when there were no variable suggestions; the fallback below then gives an empty
        // set.
        var variableEntries = suggestionGroups.SingleOrDefault(group => group.Key == SuggestionKind.Variable)?.Select(value => (ScopeEntry)value.Object);
        var suggestedVariables = variableEntries ?? Enumerable.Empty<ScopeEntry>();
        var suggestedVariableSet = new HashSet<ScopeEntry>(suggestedVariables);
        // GetAssignedVariableName yields a name only when the Value field is edited, so the name
        // filter does nothing for the Variable field.
        var filtered = FilterByAssignedName(GetAssignedVariableName(property), filteredGroups, suggestedVariableSet);
        return leadingActions.Concat(filtered).Concat(trailingActions);
    }
    /// <summary>
    /// Returns the leaf identifier of the assignment's left-hand side, but only for the Value
    /// field. It returns null for other fields, for a missing wrapped object, and for a variable
    /// that is not a ParsedExpression.
    /// </summary>
    public static string GetAssignedVariableName(AssignmentWrapperPropertyDescriptor property)
    {
        var wrappedProperty = property.WrappedProperty;
        var valueProperty = Assignment.ValuePropertyDescriptor;
        if (wrappedProperty == valueProperty)
        {
            var assignment = property.WrappedObject;
            AbstractExpression variable = null;
            if (assignment != null)
            {
                variable = assignment.Variable;
            }
            var parsed = variable as ParsedExpression;
            if (parsed != null)
            {
                return ((AbstractExpression)parsed).RootExpressionElement.TryGetLeafIdentifierName();
            }
        }
        return null;
    }
    /// <summary>
    /// Actions before the first non-action value are leading; every later action is trailing, even
    /// between other values. Example: [A1, V1, A2, V2, A3] gives leading [A1], others [V1, V2] and
    /// trailing [A2, A3].
    /// </summary>
    static (IEnumerable<PropertyDescriptor.PredefinedValue>, IEnumerable<PropertyDescriptor.PredefinedValue>, IEnumerable<PropertyDescriptor.PredefinedValue>) SplitByActions(IEnumerable<PropertyDescriptor.PredefinedValue> values)
    {
        if (values.IsEmpty())
        {
            return (Enumerable.Empty<PropertyDescriptor.PredefinedValue>(), Enumerable.Empty<PropertyDescriptor.PredefinedValue>(), Enumerable.Empty<PropertyDescriptor.PredefinedValue>());
        }
        var leadingActions = new List<PropertyDescriptor.PredefinedValue>();
        var trailingActions = new List<PropertyDescriptor.PredefinedValue>();
        var otherValues = new List<PropertyDescriptor.PredefinedValue>();
        var beforeOtherValues = true;
        foreach (var item in values)
        {
            var value = item;
            if (!value.IsAction)
            {
                otherValues.Add(value);
                beforeOtherValues = false;
            }
            else if (beforeOtherValues)
            {
                leadingActions.Add(value);
            }
            else
            {
                trailingActions.Add(value);
            }
        }
        return (leadingActions, trailingActions, otherValues);
    }
    /// <summary>
    /// Drops scope entries that the property excludes and keeps values that are not scope entries.
    /// A group emptied by this is removed, and group order is preserved.
    /// </summary>
    static List<(SuggestionKind, List<PropertyDescriptor.PredefinedValue>)> FilterExcludedEntries(AbstractObject obj, PropertyDescriptor property, List<(SuggestionKind, List<PropertyDescriptor.PredefinedValue>)> groups)
    {
        var excludedEntries = property.GetEntriesExcludedFromPredefinedValues(obj);
        var result = new List<(SuggestionKind, List<PropertyDescriptor.PredefinedValue>)>();
        foreach (var (kind, values) in groups)
        {
            var kept = new List<PropertyDescriptor.PredefinedValue>();
            foreach (var value in values)
            {
                ScopeEntry entry = value.Object as ScopeEntry;
                if (entry != null && excludedEntries.Contains(entry))
                {
                    continue;
                }
                kept.Add(value);
            }
            if (!kept.IsEmpty())
            {
                result.Add((kind, kept));
            }
        }
        return result;
    }
    /// <summary>
    /// Filtering applies only when there are more than five variables and a non-empty name. A
    /// suggested variable, or a descendant of one, is kept outright when neither list neighbour
    /// shares its parent; otherwise it must match the name. If nothing is kept, all groups are
    /// returned unfiltered.
    /// </summary>
    static IEnumerable<PropertyDescriptor.PredefinedValue> FilterByAssignedName(string assignedName, List<(SuggestionKind, List<PropertyDescriptor.PredefinedValue>)> groups, ISet<ScopeEntry> suggestedVariables)
    {
        var collected = new List<PropertyDescriptor.PredefinedValue>();
        // Without a Variable group this yields the default tuple, whose null list fails the
        // pattern below.
        var variables = groups.SingleOrDefault(
            group => group.Item1 == SuggestionKind.Variable).Item2;
        if (variables is { Count: > 5 } && !assignedName.IsNullOrEmpty())
        {
            for (var index = 0; index < variables.Count; index++)
            {
                var value = variables[index];
                var entry = (ScopeEntry)value.Object;
                if (IsWithinEntries(entry, suggestedVariables))
                {
                    if (HasSiblingNeighbour(variables, index, entry))
                    {
                        if (PropertyDescriptor.IsSuggestionNameFilterMatch(
                                assignedName, entry))
                        {
                            collected.Add(value);
                        }
                    }
                    else
                    {
                        collected.Add(value);
                    }
                }
                else if (PropertyDescriptor.IsSuggestionNameFilterMatch(
                             assignedName, entry))
                {
                    collected.Add(value);
                }
            }
            if (!collected.IsEmpty())
            {
                // The filtered variables replace the Variable group in place, so the group order
                // is kept.
                return groups.SelectMany(group => group.Item1 != SuggestionKind.Variable ? group.Item2 : collected);
            }
        }
        return groups.SelectMany(group => group.Item2);
    }
    /// <summary>
    /// Compares only the entries directly before and after index in the list. Top-level entries,
    /// whose parent is the ScopeEntryRoot, never count as having a sibling neighbour.
    /// </summary>
    static bool HasSiblingNeighbour(List<PropertyDescriptor.PredefinedValue> values, int index, ScopeEntry entry)
    {
        if (entry.Parent is ScopeEntryRoot)
        {
            return false;
        }
        if (index > 0 && ((ScopeEntry)values[index - 1].Object).Parent == entry.Parent)
        {
            return true;
        }
        if (index < values.Count - 1 && ((ScopeEntry)values[index + 1].Object).Parent == entry.Parent)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True when the entry is in the set or is a child of any member of it.
    /// </summary>
    static bool IsWithinEntries(ScopeEntry entry, ISet<ScopeEntry> entries)
    {
        if (entries.Contains(entry))
        {
            return true;
        }
        return entries.Any(other => entry.IsChildOf(other));
    }
    /// <summary>
    /// Kinds other than Variable come back as all suggestions followed by the predefined values not
    /// already suggested. For variables, members of a suggested entry are nested under it, and the
    /// result is grouped by top-level scope ancestor.
    /// </summary>
    /// <summary>
    /// Splits the values, in their order, into those that satisfy the predicate (First) and the
    /// others (Second), as the model collections' Partition does.
    /// </summary>
    static Pair<IEnumerable<T>, IEnumerable<T>> Partition<T>(this IEnumerable<T> values, Func<T, bool> predicate)
    {
        // The values are copied into lists, so the predicate runs once per value and later
        // enumeration does not run it again.
        var matching = new List<T>();
        var others = new List<T>();
        foreach (T value in values)
        {
            (predicate(value) ? matching : others).Add(value);
        }
        return Pair.Create<IEnumerable<T>, IEnumerable<T>>(matching, others);
    }

    /// <summary>
    /// Values are compared with PredefinedValueComparer. For kinds other than Variable, the result
    /// is the suggestions followed by the unmatched predefined values, and unmatchedSuggestions
    /// stays empty.
    /// </summary>
    static IEnumerable<PropertyDescriptor.PredefinedValue> MergeWithPredefinedValues(SuggestionKind kind, IEnumerable<PropertyDescriptor.PredefinedValue> suggestions, IEnumerable<PropertyDescriptor.PredefinedValue> predefinedValues, out ISet<PropertyDescriptor.PredefinedValue> unmatchedSuggestions)
    {
        var suggestionSet = new HashSet<PropertyDescriptor.PredefinedValue>(suggestions, new PredefinedValueComparer());
        var partition = predefinedValues.Partition(suggestionSet.Contains);
        var matched = partition.First;
        var unmatched = partition.Second;
        if (kind != SuggestionKind.Variable)
        {
            unmatchedSuggestions = new HashSet<PropertyDescriptor.PredefinedValue>();
            return suggestions.Concat(unmatched);
        }
        // Suggestions that have no equal predefined value; these are the only ones
        // BuildSuggestions may expand.
        unmatchedSuggestions = new HashSet<PropertyDescriptor.PredefinedValue>(suggestions, new PredefinedValueComparer());
        unmatchedSuggestions.ExceptWith(matched);
        var merged = new List<(PropertyDescriptor.PredefinedValue, ICollection<PropertyDescriptor.PredefinedValue>)>();
        // One slot per suggestion, in order, so an index from IndexOf over suggestions addresses
        // the same slot in merged.
        foreach (var suggestion in suggestions)
        {
            merged.Add((suggestion, null));
        }
        foreach (var value in unmatched)
        {
            var entry = (ScopeEntry)value.Object;
            var suggestedEntries = suggestionSet.Select(suggestion => (ScopeEntry)suggestion.Object);
            // A predefined entry that is a parent of a suggested entry is skipped entirely.
            if (!HasChildAmong(suggestedEntries, entry))
            {
                // The entry is nested under the first suggestion it is a child of, with its
                // ExtraInfo merged with that suggestion's; if none, it is appended at the end.
                var index = suggestions.IndexOf(suggestion => entry.IsChildOf((ScopeEntry)suggestion.Object));
                if (index >= 0)
                {
                    var (parent, children) = merged[index];
                    children ??= new LinkedList<PropertyDescriptor.PredefinedValue>();
                    children.Add(MergePredefinedValues(value, parent, true));
                    merged[index] = (parent, children);
                }
                else
                {
                    merged.Add((value, null));
                }
            }
        }
        // A slot that gained children yields only those children, so the suggestion itself is
        // replaced by them. GroupBy then brings values with the same top-level scope ancestor
        // together, in the order each ancestor first appears.
        return merged.SelectMany(item => item.Item2 ?? item.Item1.ToEnumerable()).GroupBy(
            value => ModelExtensions.GetScopeEntryAncestor((ScopeEntry)value.Object)).SelectMany(group => group);
    }
    /// <summary>
    /// Stable reordering: values sharing the previous variable's parent come first, and each part
    /// keeps its original order. Without a previous variable the order is left unchanged.
    /// </summary>
    static IEnumerable<PropertyDescriptor.PredefinedValue> OrderBySiblingsOfPreviousVariable(IEnumerable<PropertyDescriptor.PredefinedValue> values, AbstractObject obj)
    {
        var previousVariable = FindPreviousVariable(obj);
        if (previousVariable != null)
        {
            var partition = values.Partition(value => previousVariable.Parent == ((ScopeEntry)value.Object).Parent);
            return partition.First.Concat(partition.Second);
        }
        return values;
    }
    /// <summary>
    /// Only an Assignment is expanded, against the types its Value field requires with subtyping
    /// allowed. Any other object returns the values unchanged.
    /// </summary>
    static IEnumerable<PropertyDescriptor.PredefinedValue> ExpandAssignableValues(IEnumerable<PropertyDescriptor.PredefinedValue> values, AbstractObject obj, AssignmentWrapperPropertyDescriptor property, Predicate<PropertyDescriptor.PredefinedValue> shouldExpand)
    {
        if (obj is Assignment assignment)
        {
            var requiredTypes = assignment.GetRequiredExpressionTypes(Assignment.ValuePropertyDescriptor).AllowingSubtypingConversions();
            return values.SelectMany(
                value =>
                shouldExpand(value) ? ExpandAssignableValue(value, requiredTypes, obj, property) : value.ToEnumerable());
        }
        return values;
    }
    /// <summary>
    /// An entry without children is never a parent, so the search over entries is skipped.
    /// </summary>
    static bool HasChildAmong(IEnumerable<ScopeEntry> entries, ScopeEntry parent)
    {
        if (parent.Children.IsNullOrEmpty())
        {
            return false;
        }
        return entries.Any(entry => entry.IsChildOf(parent));
    }
    /// <summary>
    /// For an Assign node, the previous assignment is its last one. For an Assignment, it is the
    /// assignment just before it in its parent, and the first assignment has none. Any exception is
    /// swallowed and gives null.
    /// </summary>
    static ScopeEntry FindPreviousVariable(AbstractObject obj) => Safe.Function<ScopeEntry>(() =>
    {
        Assignment previous = null;
        if (obj is Assign assign)
        {
            if (assign.Assignments.Count >= 1)
            {
                previous = ((C5.IList<Assignment>)assign.Assignments).Last;
            }
        }
        if (obj is Assignment assignment)
        {
            var index = OrderingExtensions.GetIndexInParentSequence(assignment);
            if (index > 0)
            {
                previous = assignment.Parent.Assignments[index - 1];
            }
        }
        if (previous == null)
        {
            return null;
        }
        return ScopeUtils.TryGetSingleVariableScopeEntry(previous.Variable);
    }).OnError(exception => null).ExecuteWithSilentErrorHandling(StringResources.LookupString(198744), ExceptionType.Silent, null, null);
    /// <summary>
    /// Every field comes from value except ExtraInfo, which merges both values' extra information.
    /// </summary>
    public static PropertyDescriptor.PredefinedValue MergePredefinedValues(PropertyDescriptor.PredefinedValue value, PropertyDescriptor.PredefinedValue other, bool preferFirst) => new(value.StringRepresentation, value.Icon, value.Object, value.IsRealValue, value.CustomLook, value.IsAction, ServiceStudio.Common.CollectionExtensions.Merge(value.ExtraInfo, other.ExtraInfo));
    /// <summary>
    /// A value is kept as it is when it is not a scope entry, when any type is allowed, or when the
    /// entry's type can be assigned to the single required type. Otherwise it is replaced by the
    /// suggestions that GetSuggestionsForEntry builds from that entry, carrying over its ExtraInfo.
    /// </summary>
    static IEnumerable<PropertyDescriptor.PredefinedValue> ExpandAssignableValue(PropertyDescriptor.PredefinedValue value, RequiredTypes requiredTypes, AbstractObject obj, AssignmentWrapperPropertyDescriptor property)
    {
        ScopeEntry entry = value.Object as ScopeEntry;
        if (entry == null)
        {
            return value.ToEnumerable();
        }
        if (requiredTypes.AllowsAnyType)
        {
            return value.ToEnumerable();
        }
        if (typeCompatibilityValidator.CanBeAssignedFrom(requiredTypes.SingleType?.Type, entry.Type, false))
        {
            return value.ToEnumerable();
        }
        return PropertyDescriptor.GetSuggestionsForEntry(entry, obj, property, requiredTypes, true, value.ExtraInfo);
    }
}
