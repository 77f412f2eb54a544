/*
 * Turns model predictions into value suggestions for both sides of an assignment: the variable
 * being assigned and the value it receives. GetSuggestionsFromPredictions chooses the path from
 * the property in edition, sends one telemetry event about the result and records how long the
 * build took. Variable-side suggestions resolve each predicted key by a depth-first walk over
 * selected scope folders, and the input widget validation rule's suggestions are placed ahead of
 * them. Value-side suggestions dispatch on the predicted value's category to literal,
 * self-increment, built-in function or variable builders; the variable builder can drill into
 * query outputs. Each suggestion carries a description of the form category or category|rule,
 * which ParseDescriptionString splits again for telemetry.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.AI.Model.Suggestions;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Plugin.PropertiesSmartAssistant.Engine.RemoteEngine.Reply;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Settings;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Telemetry;
using ServiceStudio.Plugins.AI.Common.Rules;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Scope;
using ValuePrediction = ServiceStudio.Plugin.PropertiesSmartAssistant.Engine.RemoteEngine.Reply.ValuePrediction;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using C5;
using ServiceStudio.CrashAPI;
using ServiceStudio.Plugins.AI.Common.Telemetry;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Rules;

internal partial class RulesEngine(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, IStatician statician, ITypeCompatibilityValidator typeValidator) : IRulesEngine<Tuple<AbstractObject, PropertyDescriptor, long>,
        Prediction,
        IValueSuggestion<object>>
{
    /// <summary>
    /// Receives one PropertySuggestions event for each build of suggestions that reaches
    /// GetSuggestionsFromPredictions' try block.
    /// </summary>
    protected readonly ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry = telemetry;
    /// <summary>
    /// Collects the latency of each suggestions build, in whole milliseconds.
    /// </summary>
    protected readonly IStatician statician = statician;

    /// <summary>
    /// Gate for variable-side predictions only; value predictions use the separate ValueCutoff in
    /// GetSuggestionsForAssignValue. A confidence exactly equal to the cutoff passes.
    /// </summary>
    public bool IsValidPrediction(Prediction prediction)
    {
        return prediction.Confidence >= Settings.Settings.VariableCutoff;
    }

    /// <summary>
    /// The context holds the object in edition, the property in edition and a long that this method
    /// does not read. Only the Assignment variable and value properties produce suggestions; for
    /// any other property the empty array is still reported to telemetry.
    /// </summary>
    public IEnumerable<IValueSuggestion<object>> GetSuggestionsFromPredictions(Tuple<AbstractObject, PropertyDescriptor, long> context, IEnumerable<Prediction> predictions)
    {
        IValueSuggestion<object>[] suggestions = [];

        // Returning here, before the stopwatch starts, means empty input registers no latency and
        // sends no telemetry.
        if (predictions.IsNullOrEmpty())
            return suggestions;

        Stopwatch stopWatch = Stopwatch.StartNew();
        try
        {
            // The property may arrive wrapped, and the comparisons below need the bare Assignment
            // descriptor. The wrapper itself is still passed on because the value path reads the
            // wrapped Assignment from it.
            PropertyDescriptor unwrappedProperty = context.Item2 is IWrapperPropertyDescriptor wrapper ? wrapper.WrappedProperty : context.Item2;
            if (unwrappedProperty == Assignment.VariablePropertyDescriptor)
            {
                suggestions = GetSuggestionsForAssignVariable(context.Item1, context.Item2, predictions)
                    .ToArray();
            }
            else if (unwrappedProperty == Assignment.ValuePropertyDescriptor)
            {
                suggestions = GetSuggestionsForAssignValue((context.Item1, context.Item2), predictions)
                    .ToArray();
            }

            // Telemetry is sent inside the try block, so its time counts toward the latency
            // registered below.
            SendSuggestionsTelemetry(context.Item1, context.Item2, suggestions);

            return suggestions;
        }
        finally
        {
            // The finally block registers the latency even when building the suggestions or
            // sending telemetry throws.
            stopWatch.Stop();
            // The cast truncates: a build of 12.9 ms is registered as 12.
            statician.RegisterNewSuggestionsBuildLatency((int)stopWatch.Elapsed.TotalMilliseconds);
        }
    }

    // ---- Assign.Variable ----------------------------------------------------------

    private static readonly IEnumerable<string> ScopeTreeFoldersOfInterest = new System.Collections.Generic.HashSet<string> { "Preparation", "Locals", "Screen Data" };
    /// <summary>
    /// Decides type assignability for built-in function results, directly predicted variables and
    /// query list drill-downs.
    /// </summary>
    private readonly ITypeCompatibilityValidator typeValidator = typeValidator;

    /// <summary>
    /// Builds suggestions for the left side of an assignment. Predictions are visited from highest
    /// confidence down, so after the widget validation suggestions the result is ordered by
    /// confidence.
    /// </summary>
    private IEnumerable<IValueSuggestion<ScopeEntry>> GetSuggestionsForAssignVariable(AbstractObject objInEdition, PropertyDescriptor propInEdition, IEnumerable<Prediction> predictions)
    {
        List<(ValueSuggestion<ScopeEntry> suggestion, AbstractObjectKind? valueKind)> suggestions = [];

        foreach (Prediction prediction in predictions.OrderByDescending(p => p.Confidence))
        {
            if (!IsValidPrediction(prediction))
                continue;

            // Errors during the scope search give null, and the prediction is then dropped like
            // any unresolved key.
            ScopeEntry? resolved = SafeGetScopeEntryInSelfOrChildrenByKey(objInEdition, prediction.Variable);
            // Read-only entries can't be assignment targets, so they are skipped here.
            if (resolved is null || resolved.IsReadOnly)
                continue;

            // The owner's kind is stored so the tuple matches the widget rule's output for the
            // Concat below; only the suggestion survives the final projection.
            AbstractObjectKind? ownerKind = resolved.OwnerObject?.AbstractObjectKind;
            // These suggestions get a null description, unlike the value-side ones.
            suggestions.Add((new(
                    resolved.FullDisplayName.ToLabel(prediction.Confidence),
                    resolved,
                    null,
                    prediction.Confidence,
                    resolved.Icon),
                ownerKind));
        }

        // The widget rule casts objInEdition to Assign, and its suggestions always carry
        // confidence 1.0 and come first.
        return TryApplyRuleWidgetValidation(objInEdition)
            .Concat(suggestions)
            .Select(t => t.suggestion);
    }

    // ---- Assign.Value -------------------------------------------------------------
    internal IEnumerable<IValueSuggestion<object>> GetSuggestionsForAssignValue((AbstractObject objInEdition, PropertyDescriptor propInEdition) context, IEnumerable<Prediction> predictions)
    {
        // The wrapper's object must be an Assignment whose Variable is a parsed expression;
        // otherwise there is no left side to match predictions against.
        if (((context.propInEdition as IWrapperPropertyDescriptor)?.WrappedObject as Assignment)?.Variable is not ParsedExpression expression)
            return [];

        // Predictions are keyed by the object at the top of the left-side expression, not by the
        // leaf identifier it ends in.
        AbstractObject? ancestorObject = expression.RootExpressionElement
            .TryGetTopLevelScopeObject()
            ?.AsAbstractObject;
        if (ancestorObject is null)
            return [];

        // Only the first prediction whose key matches that object is used; further matching
        // predictions are ignored.
        Prediction? prediction = predictions.FirstOrDefault(p => IsKeyMatch(ancestorObject, p.Variable));
        if (prediction is null)
            return [];

        // Sorting before DistinctBy keeps the highest-confidence copy of a repeated value: A 0.9,
        // B 0.7, A 0.5 become A 0.9, B 0.7.
        IEnumerable<ValuePrediction> orderedValues = prediction.ValuePredictions
            .OrderByDescending(p => p.Confidence)
            .DistinctBy(p => p.Value);

        // The leaf name is what the Count rule searches for the word Count.
        string? lhsName = expression.RootExpressionElement.TryGetLeafIdentifierName();
        List<IValueSuggestion<object>> suggestions = [];

        foreach (ValuePrediction rhsPredictedValue in orderedValues)
        {
            // Values are sorted descending, so the first one under ValueCutoff ends the loop;
            // every later value is lower or equal.
            if (rhsPredictedValue.Confidence < Settings.Settings.ValueCutoff)
                break;

            // A value may produce zero, one or several suggestions, appended in value confidence
            // order.
            IEnumerable<IValueSuggestion<object>>? ruleOutput = PostProcessPrediction(context, (expression.Type?.Type, lhsName!), prediction, rhsPredictedValue);
            if (!ruleOutput.IsNullOrEmpty())
                suggestions.AddRange(ruleOutput);
        }

        return suggestions;
    }

    // ---- Shared helpers ---------------------------------------------------------
    internal enum RuleType
    {
        /// <summary>
        /// These names are appended after the category in a description, e.g.
        /// Variable|QueryOutputListDrillDownToListProp, so telemetry can tell rule output from
        /// plain predictions.
        /// </summary>
        QueryOutputListDrillDownToCountProp,
        QueryOutputListDrillDownToListProp,
        QueryOutputListDrillDownToCurrentProp,
        QueryOutputListDrillDownToRecordProp,
        /// <summary>
        /// Used by the variable-side widget validation rule, not by the value-side drill-downs
        /// above.
        /// </summary>
        InputWidgetValidation
    }
    /// <summary>
    /// Picks a builder from the predicted value's category; a category without a builder gives no
    /// suggestions.
    /// </summary>
    protected internal IEnumerable<IValueSuggestion<object>> PostProcessPrediction(
        (AbstractObject objInEdition, PropertyDescriptor propInEdition) context,
        (AbstractType lhsType, string lhsName) lhsDefinition,
        Prediction lhsPredictedValue,
        ValuePrediction rhsPredictedValue) => rhsPredictedValue.Category switch
    {
        ValueCategory.SimpleString
            or ValueCategory.SimpleNumber
            or ValueCategory.SimpleBoolean => GetSimpleValueSuggestions(context.objInEdition, lhsDefinition, lhsPredictedValue, rhsPredictedValue),
        ValueCategory.SingleSelfVarIncrement => GetVariableIncrementSuggestions(context.objInEdition, lhsPredictedValue, rhsPredictedValue),
        ValueCategory.BuiltInFunction => GetBuiltInFunctionSuggestions(context.objInEdition, lhsDefinition.lhsType, lhsPredictedValue, rhsPredictedValue),
        ValueCategory.Variable => GetObjectWithKeySuggestions(context.objInEdition, lhsDefinition, lhsPredictedValue, rhsPredictedValue),
        _ => []
    };

    /// <summary>
    /// Suggests a built-in function, inserting its signature as the value, when a function of that
    /// name is found whose type can be assigned to the left side.
    /// </summary>
    private IEnumerable<ValueSuggestion<object>> GetBuiltInFunctionSuggestions(AbstractObject objInEdition, AbstractType lhsType, Prediction? lhsPredictedValue, ValuePrediction rhsPredictedValue)
    {
        if (objInEdition is null || lhsType is null || lhsPredictedValue is null || string.IsNullOrWhiteSpace(rhsPredictedValue?.Value))
        {
            yield break;
        }

        string functionName = rhsPredictedValue.Value;
        // NullIdentifier is mapped to the null function for the left side's kind: Date or DateTime
        // becomes NullDate, Text becomes NullTextIdentifier, and any unlisted kind keeps
        // NullIdentifier.
        if (functionName.Equals("NullIdentifier", StringComparison.InvariantCultureIgnoreCase))
        {
            functionName = lhsType.UnderlyingType switch
            {
                TypeKind.BinaryData => "NullBinary",
                TypeKind.Date or TypeKind.DateTime => "NullDate",
                TypeKind.Structure => "NullObject",
                TypeKind.Email or TypeKind.PhoneNumber or TypeKind.Text => "NullTextIdentifier",
                _ => functionName
            };
        }

        // Only direct children of the object's scope are searched; an error there yields an empty
        // list and so no suggestion.
        BuiltinFunction? function = SafeGetScopeEntriesOfType<BuiltinFunction>(objInEdition)
            .FirstIfSingleOrDefault(se => se.FullName == functionName && typeValidator.CanBeAssignedFrom(lhsType, se.Type));
        if (function is null)
        {
            yield break;
        }

        yield return new ValueSuggestion<object>(function.FullDisplayName.ToLabel(rhsPredictedValue.Confidence, lhsPredictedValue.ValuePredictionsAreVariableCategoryConfidence), function.FunctionScopeEntry.Signature,
            CreateDescriptionString(ValueCategory.BuiltInFunction), rhsPredictedValue.Confidence, function.Icon);
    }

    /// <summary>
    /// Offers the predicted literal itself as the value, but only when its category fits the left
    /// side's type according to IsValidType.
    /// </summary>
    private static IEnumerable<ValueSuggestion<object>> GetSimpleValueSuggestions(AbstractObject objInEdition, (AbstractType lhsType, string lhsName) lhsDefinition, Prediction? lhsPredictedValue, ValuePrediction rhsPredictedValue)
    {
        if (objInEdition is null || lhsDefinition.lhsType is null || lhsPredictedValue is null || string.IsNullOrWhiteSpace(rhsPredictedValue?.Value))
        {
            yield break;
        }

        if (!IsValidType(lhsDefinition.lhsType, rhsPredictedValue.Category))
        {
            yield break;
        }

        yield return new ValueSuggestion<object>(rhsPredictedValue.Value.ToLabel(rhsPredictedValue.Confidence, lhsPredictedValue.ValuePredictionsAreVariableCategoryConfidence), rhsPredictedValue.Value,
            CreateDescriptionString(rhsPredictedValue.Category), rhsPredictedValue.Confidence);
    }

    /// <summary>
    /// Suggests X + 1 only when the predicted value is the same key as the predicted variable,
    /// meaning the variable is incremented by itself.
    /// </summary>
    private static IEnumerable<ValueSuggestion<object>> GetVariableIncrementSuggestions(AbstractObject objInEdition, Prediction? lhsPredictedValue, ValuePrediction rhsPredictedValue)
    {
        if (objInEdition is null || lhsPredictedValue is null || string.IsNullOrWhiteSpace(rhsPredictedValue?.Value) || lhsPredictedValue.Variable != rhsPredictedValue.Value)
        {
            yield break;
        }

        // Resolved from the left-side key, which equals the value here; IsValidType then requires
        // a numeric type.
        ScopeEntry? rhsScopeEntry = SafeGetScopeEntryInSelfOrChildrenByKey(objInEdition, lhsPredictedValue.Variable);
        if (rhsScopeEntry is null || !IsValidType(rhsScopeEntry.Type, rhsPredictedValue.Category))
        {
            yield break;
        }

        // The label is built from FullDisplayName while the inserted value is built from FullName.
        yield return new ValueSuggestion<object>((rhsScopeEntry.FullDisplayName + " + 1").ToLabel(rhsPredictedValue.Confidence, lhsPredictedValue.ValuePredictionsAreVariableCategoryConfidence),
            rhsScopeEntry.FullName + " + 1", CreateDescriptionString(ValueCategory.SingleSelfVarIncrement), rhsPredictedValue.Confidence, rhsScopeEntry.Icon);
    }

    /// <summary>
    /// Resolves a predicted variable for the right side. A type directly assignable to the left
    /// side is suggested as is; otherwise the query rules try to reach a compatible member of it.
    /// </summary>
    private IEnumerable<IValueSuggestion<ScopeEntry>> GetObjectWithKeySuggestions(AbstractObject objInEdition, (AbstractType lhsType, string lhsName) lhsDefinition,
        Prediction? lhsPredictedValue, ValuePrediction rhsPredictedValue)
    {
        if (objInEdition is null || lhsDefinition.lhsType is null || lhsPredictedValue is null || string.IsNullOrWhiteSpace(rhsPredictedValue?.Value))
        {
            return [];
        }

        ScopeEntry? rhsScopeEntry = SafeGetScopeEntryInSelfOrChildrenByKey(objInEdition, rhsPredictedValue.Value);
        if (rhsScopeEntry is null)
        {
            return [];
        }

        if (typeValidator.CanBeAssignedFrom(lhsDefinition.lhsType, rhsScopeEntry.Type))
        {
            return [BuildValueSuggestion(lhsPredictedValue, rhsPredictedValue, rhsScopeEntry)];
        }

        // ToArray runs the rules during this call instead of whenever the caller enumerates the
        // result.
        return RunObjectWithKeyRules(lhsPredictedValue, rhsPredictedValue, rhsScopeEntry, lhsDefinition).ToArray();
    }

    /// <summary>
    /// Rules are tried in list order and the first one with any output wins, so the Count rule
    /// takes precedence over list drill-down. If no rule produces output, the entry itself is
    /// returned as the fallback suggestion.
    /// </summary>
    private IEnumerable<IValueSuggestion<ScopeEntry>> RunObjectWithKeyRules(Prediction? lhsPredictedValue, ValuePrediction rhsPredictedValue, ScopeEntry rhsScopeEntry,
        (AbstractType lhsType, string lhsName) lhsDefinition)
    {
        // Each rule is held as a lambda so it only runs when every earlier rule gave nothing.
        List<Func<IEnumerable<IValueSuggestion<ScopeEntry>>>> rules = [];
        rules.Add(() => TryApplyRuleQueryRecordValuePredictionUsesCountRuntimeProp(lhsPredictedValue, rhsPredictedValue, rhsScopeEntry, lhsDefinition));
        rules.Add(() => TryApplyRuleQueryListValuePredictionDrillDown(lhsPredictedValue, rhsPredictedValue, rhsScopeEntry, lhsDefinition));

        foreach (Func<IEnumerable<IValueSuggestion<ScopeEntry>>>? rule in rules)
        {
            IEnumerable<IValueSuggestion<ScopeEntry>> suggestionsOutput = rule();
            if (!suggestionsOutput.IsNullOrEmpty())
            {
                return suggestionsOutput;
            }
        }

        return BuildValueSuggestion(lhsPredictedValue, rhsPredictedValue, rhsScopeEntry).ToEnumerable();
    }

    /// <summary>
    /// Applies when the value comes from a query output, the left side is a LongInteger and its
    /// name contains Count in any case; the query's Count entry then replaces the predicted value.
    /// </summary>
    private static IEnumerable<IValueSuggestion<ScopeEntry>> TryApplyRuleQueryRecordValuePredictionUsesCountRuntimeProp(
        Prediction? lhsPredictedValue,
        ValuePrediction rhsPredictedValue,
        ScopeEntry rhsScopeEntry,
        (AbstractType lhsType, string lhsName) lhsDefinition)
    {
        if (rhsScopeEntry.OwnerObject is AbstractQuery && lhsDefinition.lhsType is LongInteger && lhsDefinition.lhsName.ContainsIgnoreCase("Count"))
        {
            ScopeEntry? countEntry = rhsScopeEntry.SafeLookup("Count");
            if (countEntry is null)
            {
                yield break;
            }

            yield return BuildValueSuggestion(lhsPredictedValue, rhsPredictedValue, countEntry, RuleType.QueryOutputListDrillDownToCountProp);
        }
    }

    /// <summary>
    /// For a query with a list type, tries the levels in order: the List when the query's list type
    /// is assignable, otherwise List.Current when assignable, preferring an attribute of Current
    /// whose type equals the left side's type over the whole record.
    /// </summary>
    private IEnumerable<IValueSuggestion<ScopeEntry>> TryApplyRuleQueryListValuePredictionDrillDown(
            Prediction? lhsPredictedValue,
            ValuePrediction rhsPredictedValue,
            ScopeEntry rhsScopeEntry,
            (AbstractType lhsType, string lhsName) lhsDefinition)
    {
        if (rhsScopeEntry.OwnerObject is AbstractQuery { ListType: not null } queryObject)
        {
            ScopeEntry? listEntry = rhsScopeEntry.SafeLookup("List");
            if (listEntry is null)
            {
                yield break;
            }

            // Assignability is judged from the query's ListType, not from the List entry's own
            // type.
            if (typeValidator.CanBeAssignedFrom(lhsDefinition.lhsType, queryObject.ListType))
            {
                yield return RuleOutput(listEntry, RuleType.QueryOutputListDrillDownToListProp);
                yield break;
            }

            ScopeEntry? listCurrentEntry = listEntry.SafeLookup("Current");
            if (listCurrentEntry is null)
            {
                yield break;
            }

            if (typeValidator.CanBeAssignedFrom(lhsDefinition.lhsType, listCurrentEntry.Type))
            {
                // The equality comparison selects attributes of the left side's exact type;
                // without such an attribute the whole Current record is suggested.
                ScopeEntry? recordEntry = listCurrentEntry.Children.FirstIfSingleOrDefault(attrEntry => lhsDefinition.lhsType == attrEntry.Type);
                if (recordEntry is not null)
                {
                    yield return RuleOutput(recordEntry, RuleType.QueryOutputListDrillDownToRecordProp);
                }
                else
                {
                    yield return RuleOutput(listCurrentEntry, RuleType.QueryOutputListDrillDownToCurrentProp);
                }

                yield break;
            }
        }
        // Queries without a list type, or without any assignable level, give no output, so
        // RunObjectWithKeyRules moves on to its fallback.
        yield break;

        // Stamps every drill-down result with its rule so the description and label mark it as
        // rule output.
        ValueSuggestion<ScopeEntry> RuleOutput(ScopeEntry valueEntry, RuleType ruleType)
        {
            return BuildValueSuggestion(lhsPredictedValue, rhsPredictedValue, valueEntry, ruleType);
        }
    }

    /// <summary>
    /// Suggests an input widget's Valid and ValidationMessage runtime properties when this Assign
    /// sits on the false branch of an If in a screen action flow and the condition reads the
    /// variable bound to that widget. Each failed step returns the empty list.
    /// </summary>
    private IEnumerable<(ValueSuggestion<ScopeEntry> suggestion, AbstractObjectKind? valueKind)> TryApplyRuleWidgetValidation(AbstractObject objInEdition)
    {
        Assign assignNode = (Assign)objInEdition;
        List<(ValueSuggestion<ScopeEntry> suggestion, AbstractObjectKind? valueKind)> suggestions = [];
        if (assignNode.GetParent() is not AbstractScreenActionFlow)
            return suggestions;

        // The Assign must be the target of the If's FalseLink, so it runs when the condition
        // fails.
        AbstractNode? ifNode = assignNode.InLinks.FirstIfSingleOrDefault(l => l.SourceNode is If { FalseLink: var falseLink} && falseLink == l)?.SourceNode;
        if (ifNode is null)
            return suggestions;

        // Distinct keeps a variable used several times in the condition from producing duplicate
        // variable and widget pairs, which would defeat the single-pair check below.
        IEnumerable<ScopeEntry> usedVariables = ((If)ifNode).Condition.SafeGetUsedVariablesScopeEntries().Distinct();
        if (usedVariables.IsNullOrEmpty())
            return suggestions;

        // Both properties must exist on the widget's kind; each one not yet written nearby becomes
        // a suggestion.
        List<string> validationRuntimeProps = ["Valid", "ValidationMessage"];

        IEnumerable<(AbstractObjectKind? variableKind, AbstractWidget? widget)> varVariableKindWidget = usedVariables
            .SelectMany(entry =>
            {
                AbstractObjectKind? variableKind = entry.OwnerObject?.AbstractObjectKind;
                // Each place that refers to the variable's owner is traced to its enclosing
                // widget; owners without referers contribute nothing.
                var referers = entry.OwnerObject?.Referers?.ToArray();
                if (entry.OwnerObject is null || referers.IsNullOrEmpty())
                {
                    return [];
                }

                // the widget containing this referer, important for the specific widget context, not all widgets of this type
                return referers.Select(referer =>
                {
                    AbstractWidget? widget = referer.FindParent<AbstractWidget>();
                    if (!WidgetContainsRuntimeProps(widget, validationRuntimeProps))
                    {
                        return (null, null);
                    }

                    // A widget counts only when its Variable property resolves to this very scope
                    // entry; widgets that merely mention the variable elsewhere are dropped.
                    var variableScopeEntry = (widget?.GetPropertyValue("Variable") as AbstractExpression)?.SafeGetSingleVariableScopeEntry();

                    return (variableKind, variableScopeEntry == entry ? widget : null);
                }).Where(pair => pair.Item2 is not null);
            });

        // No candidate widget, or several, is treated as ambiguous and gives no suggestion.
        if (!varVariableKindWidget.IsSingle())
            return suggestions;

        (AbstractObjectKind? variableKind, AbstractWidget? widget) = varVariableKindWidget.Single();
        validationRuntimeProps.ForEach(prop =>
        {
            // A property already assigned for this widget in the Assign itself or its previous or
            // next nodes is not offered again.
            if (IsWidgetRuntimePropertyAlreadyWritten(widget, prop, assignNode))
                return;

            // The runtime property is looked up by the path WidgetName.Prop from the Assign's
            // scope; an unresolved path adds nothing.
            ScopeEntry? entry = assignNode.SafeLookup($"{widget.Name}.{prop}");
            if (entry is not null)
                suggestions.Add((new(entry.FullName.ToLabel(1.0f, isRule: true),
                        entry, CreateDescriptionString(ValueCategory.Variable, RuleType.InputWidgetValidation), 1.0f, entry.Parent.Icon),
                    variableKind));
        });

        return suggestions;
    }

    /// <summary>
    /// Whether a predicted value of the given category fits the type it is assigned to: literals
    /// must match the type's kind and a self increment needs a number. Other categories are not
    /// checked here.
    /// </summary>
    private static bool IsValidType(AbstractType? type, ValueCategory category)
    {
        if (type is null)
            return false;
        // E.g. a SimpleNumber value fits Integer, LongInteger, Decimal or Currency but not Text;
        // Variable and BuiltInFunction categories pass here and are checked by the type validator
        // instead.
        return category switch
        {
            ValueCategory.SimpleString => type.UnderlyingType is TypeKind.Text or TypeKind.LongText or TypeKind.Email or TypeKind.PhoneNumber,
            ValueCategory.SimpleBoolean => type.UnderlyingType is TypeKind.Boolean,
            ValueCategory.SimpleNumber or ValueCategory.SingleSelfVarIncrement =>
                type.UnderlyingType is TypeKind.Integer or TypeKind.LongInteger or TypeKind.Decimal or TypeKind.Currency,
            _ => true
        };
    }

    /// <summary>
    /// Whether the widget's kind exposes every one of the given runtime properties (such as Valid
    /// and ValidationMessage of input widgets). Kinds without runtime properties give false.
    /// </summary>
    private static bool WidgetContainsRuntimeProps(AbstractWidget? widget, IEnumerable<string> runtimeProps)
        => widget is not null && Safe.Function(() => runtimeProps.All(prop => widget.AbstractObjectKind.RuntimeProperties.Any(p => p.First == prop)))
            .OnError(_ => false)
            .ExecuteWithSilentErrorHandling("Error in RulesEngine WidgetContainsRuntimeProps", ExceptionType.ServiceStudio);

    private static string CreateDescriptionString(ValueCategory predictionCategory, RuleType? ruleType = null)
    {
        // E.g. Variable with InputWidgetValidation gives Variable|InputWidgetValidation, and
        // SimpleString without a rule gives just SimpleString.
        return $"{predictionCategory}{(ruleType.HasValue ? $"|{ruleType}" : string.Empty)}";
    }

    // The tree structure of ScopeEntries is confusing to navigate in the debugger use breakpoints.
    #region ScopeEntry

    #region Use SafeLookup

    /// <summary>
    /// <para>This method will naively search for any ScopeEntry that matches the key.</para>
    /// </summary>
    private static ScopeEntry? GetScopeEntryInSelfOrChildrenByKey(AbstractObject objectInEdition, string key)
    {
        // Roots are the object's own scope entry followed by the top-level entries of its scope,
        // kept only if they sit in the Preparation, Locals or Screen Data folders.
        ScopeEntry[] rootTracks = ((ScopeEntry[])[
            ..objectInEdition.AsScopeEntry(objectInEdition.Scope, objectInEdition).ToEnumerable(),
            ..objectInEdition.Scope.Children
        ])
            .Where(entry => ScopeTreeFoldersOfInterest.Contains(entry.ScopeTreeFolder)).ToArray();

        // Depth-first search with an explicit stack; the first entry whose owner matches the key
        // is returned, so earlier roots and the most recently pushed children win.
        Stack<ScopeEntry> stack = [];
        System.Collections.Generic.HashSet<ScopeEntry> visited = [];
        foreach (ScopeEntry track in rootTracks)
        {
            stack.Push(track);
            while (!stack.IsEmpty())
            {
                ScopeEntry top = stack.Pop();
                // The key is tested before the visited check, so a revisited entry can still
                // match, but its children are pushed only once.
                if (IsKeyMatch(top.OwnerObject, key))
                {
                    return top;
                }

                if (!visited.Contains(top))
                {
                    visited.Add(top);
                    // Children are copied to an array before pushing so the stack is filled from a
                    // fixed snapshot.
                    foreach (ScopeEntry child in top.Children.ToArray())
                    {
                        stack.Push(child);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Any exception during the walk is turned into null through OnError, which callers treat as an
    /// unresolved key.
    /// </summary>
    private static ScopeEntry? SafeGetScopeEntryInSelfOrChildrenByKey(AbstractObject objInEdition, string key)
    {
        return Safe.Function(() => GetScopeEntryInSelfOrChildrenByKey(objInEdition, key))
               .OnError(_ => null)
               .ExecuteWithSilentErrorHandling(nameof(RulesEngine));
    }

    /// <summary>
    /// Keys are compared as strings; a null owner or a null or whitespace key never matches.
    /// Elements implementing ISignatureVisibleReferenceElement are compared by OriginalKey rather
    /// than Key.
    /// </summary>
    private static bool IsKeyMatch(AbstractObject? ownerObj, string key)
    {
        if (ownerObj is null || string.IsNullOrWhiteSpace(key))
        {
            return false;
        }

        if (ownerObj is ISignatureVisibleReferenceElement ptt)
        {
            return ptt.OriginalKey?.ToString() == key;
        }

        return ownerObj.Key?.ToString() == key;
    }
    #endregion

    /// <summary>
    /// Scans the node and its previous or next nodes for an Assign that already writes the runtime
    /// property of the same widget, matching the property by name.
    /// </summary>
    private static bool IsWidgetRuntimePropertyAlreadyWritten(AbstractWidget? widget, string runtimeProp, AbstractNode context)
    {
        foreach (Assign assignNode in context.GetSelfAndPreviousOrNextNodes().OfType<Assign>().ToArray())
        {
            foreach (Assignment assignment in assignNode.Assignments.ToArray())
            {
                // The owner of the target entry's parent is taken as the widget being written to.
                AbstractObject? widget_ = assignment.Variable?.SafeGetSingleVariableScopeEntry()?.Parent?.OwnerObject;
                if (assignment.Variable?.SafeGetSingleVariableScopeEntry()?.Name == runtimeProp && widget_ == widget)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static IEnumerable<TEntry> GetScopeEntriesOfType<TEntry>(AbstractObject objInEdition) where TEntry : ScopeEntry
    {
        // ToArray forces the enumeration here, so an error surfaces inside the safe wrapper below
        // rather than later in the caller.
        return objInEdition.Scope.Children.OfType<TEntry>().ToArray();
    }

    private static IEnumerable<TEntry> SafeGetScopeEntriesOfType<TEntry>(AbstractObject objInEdition) where TEntry : ScopeEntry
    {
        // On error an empty sequence is returned, so callers simply find no built-in function.
        return Safe.Function(() => GetScopeEntriesOfType<TEntry>(objInEdition))
               .OnError(_ => Enumerable.Empty<TEntry>())
               .ExecuteWithSilentErrorHandling(nameof(RulesEngine));
    }
    #endregion

    /// <summary>
    /// Shared by the direct variable path and the drill-down rules; a rule type marks the label as
    /// rule output and is appended to the description.
    /// </summary>
    public static ValueSuggestion<ScopeEntry> BuildValueSuggestion(Prediction lhsPrediction, ValuePrediction rhsPrediction, ScopeEntry valueEntry,
        RuleType? ruleType = null)
    {
        return new ValueSuggestion<ScopeEntry>(
            valueEntry.FullName.ToLabel(rhsPrediction.Confidence, lhsPrediction.ValuePredictionsAreVariableCategoryConfidence, ruleType.HasValue),
            valueEntry,
            CreateDescriptionString(rhsPrediction.Category, ruleType),
            rhsPrediction.Confidence,
            Assignment.ValuePropertyDescriptor.GetIconForValue(valueEntry));
    }

    private void SendSuggestionsTelemetry(AbstractObject objectInEdition, PropertyDescriptor? propertyInEdition, IEnumerable<IValueSuggestion<object>>? suggestions)
    {
        // Records the flow and object in edition plus, for each suggestion, its text, confidence
        // and the two parts of its description.
        var telemetryParameters = new Telemetry.Telemetry.PropertiesSmartAssistantFunctionalTelemetryParameters
        {
            { "flow", objectInEdition.GetParent().TagName },
            { "flowKey", objectInEdition.GetParent().Key.ToString() },
            { "objectInEditionName", objectInEdition.TagName },
            { "objectInEditionKey", objectInEdition.Key.ToString() },
            { "propertyInEditionName", propertyInEdition?.ToString() },
            {
                "suggestions", suggestions.Select(suggestion =>
                {
                    (string modelKind, string suggestionKind) = ParseDescriptionString(suggestion.Description);
                    return new
                    {
                        suggestion.DisplayText,
                        suggestion.ConfidenceLevel,
                        ModelKind = modelKind,
                        SuggestionKind = suggestionKind
                    };
                }).ToArray()
            }
        };

        // Sent as a Response event named PropertySuggestions.
        telemetry.Event(ServiceStudio.Plugins.AI.Common.Telemetry.Events.Response.ToString(),
            "PropertySuggestions", telemetryParameters);
    }

    /// <summary>
    /// Inverse of CreateDescriptionString: Variable|InputWidgetValidation gives (Variable,
    /// InputWidgetValidation), SimpleString gives (SimpleString, null), and text with two or more
    /// bars gives (null, null).
    /// </summary>
    internal static (string? modelKind, string? suggestionKind) ParseDescriptionString(string fullDescription)
    {
        if (fullDescription.IsNullOrEmpty())
        {
            return (null, null);
        }

        var split = fullDescription.Split('|');
        return split.Length switch
        {
            1 => (split.Single(), null),
            2 => (split.First(), split.Second()),
            _ => (null, null)
        };
    }
}
