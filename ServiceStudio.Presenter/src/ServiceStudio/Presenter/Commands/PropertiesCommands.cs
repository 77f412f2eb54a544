/*
 * Property-change commands for the presenter. The public ChangeProperty overloads send one or many
 * object/descriptor pairs into ExecuteChangeProperty, which does the work inside Command.Execute
 * along with the caller's commandRepeatId. Telemetry is built before execution, from the value
 * being requested and the current object state. After execution its HasErrors and ExpressionType
 * fields are refreshed and the record is sent. Both telemetry steps are wrapped in Safe ...
 * ExecuteWithSilentErrorHandling and kept apart from the edit itself. Helpers also map text change
 * kinds to command descriptions and decide when a keystroke starts a new commandRepeatId.
 */
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Stateless entry points; every method works only on its arguments and on the model, presenter
    /// and telemetry services they reach.
    /// </summary>
    public static class PropertiesCommands
    {
        /// <summary>
        /// Single-object change with no text-edit context: passes TextChangeType.None, so the
        /// command description comes from the descriptor, and no afterCommit callback.
        /// </summary>
        public static CommandResult ChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value,
            Guid commandRepeatId, IPresenter presenter
        )
        {
            return ChangeProperty(obj, prop, value, commandRepeatId, presenter, TextChangeType.None, null);
        }

        /// <summary>
        /// Multi-object variant of the overload above, with the same None text change type and no
        /// callback.
        /// </summary>
        public static CommandResult ChangeProperty(
            IEnumerable<Pair<AbstractObject, PropertyDescriptor>> objAndProps, object value,
            Guid commandRepeatId, IPresenter presenter
        )
        {
            return ChangeProperty(objAndProps, value, commandRepeatId, presenter, TextChangeType.None, null);
        }

        /// <summary>
        /// True only when obj is an Argument whose Value is a ParsedExpression containing at least
        /// one record or list literal element. Any other object, or a non-parsed value, gives
        /// false. The result is sent under the IsMultipleSelection telemetry key.
        /// </summary>
        static bool hasRecordLiteralOrListLiteralValue(AbstractObject obj)
        {
            var property = obj as ServiceStudio.Model.Argument;
            if (property?.Value is ParsedExpression parsedExpression)
            {
                return parsedExpression.ExpressionElements.Any(expressionElement =>
                    expressionElement is RecordLiteralElement || expressionElement is ListLiteralElement);
            }

            return false;
        }

        /// <summary>
        /// Builds the ValueText sent to telemetry. Strings are used as is, and expressions
        /// contribute their text. Any other value returns its interpolated form straight away, so
        /// null becomes an empty string and the password check is skipped. Otherwise a Password
        /// extended property is masked. If the flag is still false, only the length is sent, e.g.
        /// "hello" on a non-read-only property gives "encodedLength:(5)". The full text is sent
        /// only for read-only properties or expressions accepted by hasRecordLiteralOrListLiteral.
        /// </summary>
        static string changeMultipleObjectsPropValue(AbstractObject obj, PropertyDescriptor prop, object value)
        {
            string propValue = null;
            // The flag starts true for read-only descriptors, and an expression can only turn it
            // on, never off.
            bool hasRecordLiteral = prop.PropertyType == PropertyType.ReadOnly;

            string stringValue = value as string;
            if (stringValue != null)
            {
                propValue = stringValue;
            }
            else if (value is AbstractExpression expr)
            {
                hasRecordLiteral |= hasRecordLiteralOrListLiteral(expr);
                propValue = expr.GetText();
            }

            if (propValue is null)
            {
                return $"{value}";
            }
            if (obj is ExtendedProperty objExtendedProperty && objExtendedProperty.AttributeName == "Password")
            {
                return "*************";
            }
            else if (!hasRecordLiteral)
            {
                return "encodedLength:(" + (propValue).Length + ")";
            }
            return propValue;
        }

        /// <summary>
        /// Returns true when the expression's root is an IdentifierPart and no part along its
        /// CompoundIdentifier.Rest chain has an indexer. A root that is not an identifier, or any
        /// indexed part, gives false.
        /// </summary>
        static bool hasRecordLiteralOrListLiteral(AbstractExpression expr)
        {
            var rootExpr = expr.RootExpressionElement as IdentifierPart;
            if (rootExpr == null)
            {
                return false;
            }
            // Walks the compound identifier one part at a time. The cast yields null for a
            // non-compound part, which ends the loop.
            for (IdentifierPart part = rootExpr; part != null; part = (part as CompoundIdentifier)?.Rest)
            {
                if (part.Indexer != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns the descriptor's last fetched suggestion list into a telemetry array and reports,
        /// through cachedIndex, where the new value sits in that raw list. It returns null when
        /// nothing was fetched, leaving cachedIndex at -1.
        /// </summary>
        static string[] getFetchedPredefinedValues(AbstractObject obj, PropertyDescriptor prop, object value,
            out int cachedIndex
        )
        {
            cachedIndex = -1;
            var cachedList = prop.GetLastFetchedPredefinedValues(obj);
            if (cachedList is null)
            {
                return null;
            }

            // The value is compared in the same string form the descriptor shows, falling back to
            // plain interpolation if that fails.
            string propertyValue = getPropertyStringTelemetryRepresentation(obj, prop, value);
            List<string> result = new List<string>();
            using (IEnumerator<ValueTuple<bool, string>> enumerator = cachedList.GetEnumerator())
            {
                // index counts every raw entry, headers and null items included, so cachedIndex is
                // a position in the unfiltered list and not in result.
                int index = 0;
                string currentCategory = null;
                int categoryItemIndex = 0;
                bool isCategory = false;
                bool hasNext = enumerator.MoveNext();
                while (hasNext)
                {
                    ValueTuple<bool, string> currentValue = enumerator.Current;
                    // Item1 marks a category header. Items under the suggestions category are
                    // listed one by one, while items under any other category are only counted and
                    // later summarised. Entries before the first header are listed individually,
                    // since isCategory starts false.
                    if (currentValue.Item1)
                    {
                        currentCategory = currentValue.Item2;
                        categoryItemIndex = 0;
                        if (currentValue.Item2 == PropertyDescriptor.SuggestionsCategory.StringRepresentation)
                        {
                            isCategory = false;
                        }
                        else
                        {
                            isCategory = true;
                        }
                    }
                    else
                    {
                        string actualValue = currentValue.Item2;
                        if (actualValue is not null)
                        {
                            // Only non-null items count toward a category's size.
                            categoryItemIndex++;
                            // The match ignores case, and if several items match, the last one
                            // wins. Example: [suggestions header, "a", "b", header "X", "c", "d"]
                            // with value "C" gives cachedIndex 4.
                            if (actualValue.Equals(propertyValue, StringComparison.OrdinalIgnoreCase))
                            {
                                cachedIndex = index;
                            }
                            if (!isCategory)
                            {
                                result.Add(actualValue);
                            }
                        }
                    }

                    // The look-ahead happens before the summary check. A collapsed category is
                    // closed when the next entry is a header or the list ends, so the example
                    // above yields "a", "b" and one summary line for X with count 2. A category
                    // header with no items still produces a summary with count 0.
                    hasNext = enumerator.MoveNext();
                    if (isCategory && (!hasNext || enumerator.Current.Item1))
                    {
                        result.Add($"{WhatsAppMessageEditorStrings.WhatsAppReplyButtonsCategory} {currentCategory}, {categoryItemIndex} {WhatsAppMessageEditorStrings.WhatsAppReplyButtonsElements}");
                    }

                    index++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Any exception from GetStringRepresentation is swallowed and the interpolated value is
        /// used instead, so a null value yields an empty string.
        /// </summary>
        static string getPropertyStringTelemetryRepresentation(IObject obj,
            PropertyDescriptor pr,
            object value)
        {
            string propertyValue;
            try //avoid exceptions when getting the predefined value string representation
            {
                propertyValue = pr.GetStringRepresentation(obj, value, true);
            }
            catch
            {
                propertyValue = $"{value}";
            }

            return propertyValue;
        }

        /// <summary>
        /// Returns false for a null object, an unloaded object or a null descriptor. Otherwise it
        /// returns true when none of the descriptor's visible verification messages for the object
        /// is an error. The result is stored in the HasErrors field.
        /// </summary>
        static bool GetIsBoundaryChange(AbstractObject obj, PropertyDescriptor prop)
        {
            if (obj is null || !obj.IsLoaded || prop is null)
            {
                return false;
            }

            return !prop.GetVisibleAssociatedVerifyMessages(obj).Any(message => message.IsError);
        }


        /// <summary>
        /// A null location name becomes an empty string, so the Flow parameter is never null.
        /// </summary>
        static string getFlow(IPresenter presenter) => presenter.LocationNameForTelemetry ?? string.Empty;

        /// <summary>
        /// Captures the single-object telemetry before the change is applied. ExpressionType starts
        /// empty and HasErrors reflects the state before the change; callers overwrite both after
        /// the command runs. ExtraInfo is filled only when the new value supports telemetry
        /// proxies.
        /// </summary>
        static PropertyChangeTelemetry GetTelemetryData(AbstractObject obj, PropertyDescriptor pr, object value,
            IPresenter presenter)
        {
            // The Id is the object's telemetry id with a "?p=" suffix appended.
            var identifier = $"{obj.IdForTelemetry}?p=";
            int cachedCategoricalSuggestionsIndex;
            PropertyChangeTelemetry telemetryData = new PropertyChangeTelemetry
            {
                Id = identifier,
                DisplayName = pr.GetDisplayName(obj),
                PropertyName = pr.Name,
                PropertyTypeName = pr.GetType().Name,
                OwnerKey = GetOwnerKeyTelemetry(obj),
                ValueText = changeMultipleObjectsPropValue(obj, pr, value),
                ExpressionType = string.Empty,
                PredefinedValues = getFetchedPredefinedValues(obj, pr, value, out cachedCategoricalSuggestionsIndex),
                PredefinedValueCount = cachedCategoricalSuggestionsIndex,
                HasErrors = GetIsBoundaryChange(obj, pr),
                FullPath = PresenterExtensions.FullPath(obj, false, true),
                Location = getFlow(presenter),
                ExtraInfo = value is IObjectWithProxyForTelemetry valueAsObject ? PresenterExtensions.GetExtraObjectTelemetryInfo(valueAsObject) : null
            };
            return telemetryData;
        }

        /// <summary>
        /// Uses the owning eSpace key by default. Inside a web block instance that has a source web
        /// block, the source block is examined instead. If the examined object is a reference
        /// element, the key of its enclosing Reference is used.
        /// </summary>
        static string GetOwnerKeyTelemetry(AbstractObject obj)
        {
            string ownerKey = obj.OwnerESpace.Key.ToString();
            AbstractObject sourceObj = obj;
            IWebBlockInstanceWidget webBlockInstance = obj.FindParentOrSelf<IWebBlockInstanceWidget>();
            if (webBlockInstance != null && webBlockInstance.SourceWebBlock != null)
            {
                sourceObj = webBlockInstance.SourceWebBlock.AsAbstractObject;
            }

            if (sourceObj is IReferenceElement)
            {
                ownerKey = sourceObj.FindParent<Reference>().Key.ToString();
            }

            return ownerKey;
        }

        /// <summary>
        /// Classifies a new value for telemetry. Anything that is not a ParsedExpression gives
        /// null. A single element or a plain variable is Simple, and any binary operation makes it
        /// Complex. Otherwise it is Complex only when variable references, built-in calls and user
        /// function calls add up to more than one. Example: one variable reference plus one
        /// built-in call gives 2, so Complex.
        /// </summary>
        static string GetPropertyValueTypeTelemetry(object value)
        {
            string propertyValueType;

            switch (value)
            {
                case ParsedExpression parsedExpression:
                {
                    if (parsedExpression.ExpressionElements.Count() == 1 || parsedExpression.IsAVariable)
                    {
                        propertyValueType = PropertyChangeTelemetry.SimpleExpressionType;
                    }
                    else if (parsedExpression.ExpressionElements.Any(
                                 expressionElement => expressionElement is BinaryOperation))
                    {
                        propertyValueType = PropertyChangeTelemetry.ComplexExpressionType;
                    }
                    else
                    {
                        int propertyValueCount = parsedExpression.ExpressionElements.Count(
                            expressionElement => ModelExtensions.TryGetReferedVariable(expressionElement) != null);

                        int builtInPropertyValueCount = parsedExpression.ExpressionElements.Count(expressionElement =>
                            ModelExtensions.TryGetBuiltinFunctionCall(expressionElement) != null);

                        int userDefinedPropertyValueCount = parsedExpression.ExpressionElements.Count(
                            expressionElement => ModelExtensions.TryGetUDFCall(expressionElement) != null);

                        if (propertyValueCount + builtInPropertyValueCount + userDefinedPropertyValueCount > 1)
                        {
                            propertyValueType = PropertyChangeTelemetry.ComplexExpressionType;
                        }
                        else
                        {
                            propertyValueType = PropertyChangeTelemetry.SimpleExpressionType;
                        }
                    }

                    break;
                }
                default:
                    propertyValueType = null;
                    break;
            }

            return propertyValueType;
        }


        /// <summary>
        /// Applies one value to every pair inside a single Command.Execute. The first pair supplies
        /// the recorder entry and the description when there is a single pair or a text change.
        /// Later pairs are still changed and notified, but the returned result is the one computed
        /// for the last pair.
        /// </summary>
        static CommandResult ExecuteChangeProperty(
            IEnumerable<Pair<AbstractObject, PropertyDescriptor>> objsAndProps, object value,
            Guid commandRepeatId, IPresenter presenter, TextChangeType textChangeType, Action afterCommit
        )
        {
            // Logs each unloaded object before the assertion below fails, giving diagnostics even
            // where the debug check is not enforced.
            bool EnsureObjectLoaded(Pair<AbstractObject, PropertyDescriptor> pair)
            {
                if (!pair.First.IsLoaded)
                {
                    bool isESpaceOpen = ESpaceInstances.GetESpaceByInstanceId(pair.First.OwnerESpace.InstanceId) != null;
                    string loadState = isESpaceOpen && !pair.First.IsLoaded ? "unloaded" : "n/a";
                    presenter.TopLevelPresenter.GetGeneralLogger().LogOperation("Change property on unloaded object",
                        $"Object not loaded. Id: {pair.First.Id}, Name: {pair.First.Name}, IsLoaded: {pair.First.IsLoaded}, State: {loadState}, ESpace found: {isESpaceOpen}.");
                }
                return pair.First.IsLoaded;
            }

            // All stops at the first unloaded pair, so at most one unloaded object is logged per
            // call.
            BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(objsAndProps.All(EnsureObjectLoaded));

            AbstractObject singleObj = objsAndProps.First().First;
            PropertyDescriptor singleProp = objsAndProps.First().Second;

            // Text-edit changes use the keystroke description. Otherwise a single pair uses the
            // descriptor's change name and several pairs use the first object's name with its
            // kind.
            string description = (textChangeType == TextChangeType.None)
                ? (objsAndProps.IsSingle()
                    ? singleProp.GetChangeCommandDisplayName(singleObj, value)
                    : PropertiesExtensions.GetDisplayNameWithKind(singleObj))
                : GetTextEditCommandDescription(textChangeType);

            return Command.Execute(presenter.GetPresenterContext(), description, () =>
                {
                    // Only the first object and descriptor are recorded, even for multi-object
                    // changes.
                    if (Runtime.Instance.Recorder.IsActive)
                    {
                        Runtime.Instance.Recorder.RecordChangeProperty(singleObj, singleProp, presenter, value);
                    }
                    // selectionResult is declared outside the loop, so a caret selection produced
                    // for one pair is kept for later pairs unless replaced.
                    CommandResult selectionResult = null;
                    CommandResult commandResult = null;

                    foreach (var pair in objsAndProps)
                    {
                        var obj = pair.First;
                        var prop = pair.Second;

                        // If the value being changed is not a primitive (e.g.: expression), TextSelection is unused since the expression editor controls it
                        // However, if the value being changed is the text of a variable, an expression or a literal, TextSelection matters
                        var editorPresenter = presenter as AbstractEditorPresenter;
                        TextSelection textSelection = editorPresenter?.TextSelection;
                        if (editorPresenter != null)
                        {
                            // Quote handling applies only to string input typed in an editor
                            // presenter whose effective descriptor is an expression descriptor.
                            if (value is string textValue)
                            {
                                PropertyDescriptor desc = prop;
                                AbstractObject descObj = obj;
                                // For wrapper descriptors, the wrapped descriptor and object
                                // decide the expression rules. The wrapped object is made concrete
                                // first if it is missing or unloaded, and AndCheckNotNull asserts
                                // that this produced one.
                                if (prop is IWrapperPropertyDescriptor wrapper)
                                {
                                    desc = wrapper.WrappedProperty;
                                    if (wrapper.WrappedObject is null || !wrapper.WrappedObject.IsLoaded)
                                    {
                                        wrapper.MakeConcrete();
                                    }
                                    descObj = wrapper.WrappedObject.AndCheckNotNull();
                                }

                                // Test-value descriptors are swapped for the object's own test
                                // value descriptor, so the expression check sees the real
                                // descriptor.
                                if (prop is TestValueGenericPropertyDescriptor)
                                {
                                    desc = ((IObjectWithTestValue)obj).TestValuePropertyDescriptor; // let's get the descriptor for the test value
                                }

                                if (desc is IExpressionPropertyDescriptor exprDesc)
                                {
                                    // The current text is read through the original descriptor and
                                    // object, not through the unwrapped ones.
                                    AbstractExpression expr = (AbstractExpression)prop.GetValue(obj);
                                    string currentValue = expr is null ? string.Empty : expr.GetText();

                                    // A single typed character, when the current text is not
                                    // exactly two characters long, may be auto-paired.
                                    if ((textValue.Length == 1) && (currentValue.Length != 2))
                                    {
                                        // Typing a lone quote produces an empty quoted pair with
                                        // the caret placed between the two quotes.
                                        if (textValue == "\"")
                                        {
                                            textValue += "\"";
                                            selectionResult = CommandResult.Select(obj, prop, new TextSelection(1, 0));
                                        }
                                        else if (exprDesc.IsLiteralExpression)
                                        {
                                            // In a literal expression that requires text, a typed
                                            // character is wrapped in quotes, e.g. a becomes "a",
                                            // and the caret is placed after the character, before
                                            // the closing quote. Descriptors that allow any type
                                            // are left alone.
                                            var exprDescRequiredTypes = descObj.GetRequiredExpressionTypes(exprDesc);
                                            if (!exprDescRequiredTypes.AllowsAnyType &&
                                                exprDescRequiredTypes.Matches(TypeKind.TextIdentifier))
                                            {
                                                textValue = "\"" + textValue + "\"";
                                                selectionResult = CommandResult.Select(obj, prop, new TextSelection(2, 0));
                                            }
                                        }
                                    }
                                    else if ((textValue.Length > 2) && textValue.EndsWith("\"\"") &&
                                             (textValue.RightCut(2).CountOccurrences("\"") == 1))
                                    {
                                        // Longer text ending in two quotes, with exactly one quote
                                        // left after RightCut(2), is shortened by RightCut(1), but
                                        // only when the selection ends before the end of the text.
                                        if (textSelection != null)
                                        {
                                            int textEndSelection = textSelection.SelectionStart + textSelection.SelectionLength;
                                            if (textValue.Length > textEndSelection)
                                            {
                                                textValue = textValue.RightCut(1);
                                            }
                                        }
                                    }
                                    else if (!textValue.IsEmpty() && !currentValue.Contains("\""))
                                    {
                                        // When the current text has no quotes and the user added
                                        // one at either end, a closing quote is appended, e.g. abc
                                        // to abc" becomes abc"", and abc to "abc becomes "abc".
                                        if ((textValue == (currentValue + "\"")) || (textValue == ("\"" + currentValue)))
                                        {
                                            textValue += "\"";
                                        }
                                    }
                                    // The adjusted text replaces the captured value, so later
                                    // pairs and the telemetry step that follows see the adjusted
                                    // text.
                                    value = textValue;
                                }
                            }
                        }
                        try
                        {
                            if (obj.IsLoaded)
                            {
                                // Unloaded objects are skipped and their pair's result is null.
                                // They still get a property-change notification below.
                                CommandResult setValueCommandResult = prop.SetValue(obj, value);
                                int caretAdjust = 0;
                                if (textSelection != null
                                    && prop.GetValue(obj) is string actualValue
                                    && value is string requestValue)
                                {
                                    // If the descriptor stored a string of different length than
                                    // requested, the caret start shifts by the difference, clamped
                                    // at 0. Example: request length 4, stored length 6, start 3
                                    // gives start 5 with the same selection length. This replaces
                                    // any selection chosen by the quote handling.
                                    if ((caretAdjust = actualValue.Length - requestValue.Length) != 0)
                                    {
                                        selectionResult = CommandResult.Select(obj, prop,
                                                new TextSelection(Math.Max(textSelection.SelectionStart + caretAdjust, 0),
                                                    textSelection.SelectionLength));
                                    }
                                }

                                // The callback runs once per changed pair, after its value is set.
                                afterCommit?.Invoke();
                                // Changing a style sheet forces every widget selected in the
                                // properties panel to refresh its view.
                                if (obj is AbstractStyleSheet)
                                {
                                    presenter.Aggregator().PropertiesPresenter.SelectedObjects.OfType<AbstractWidget>()
                                        .Apply(widget => widget.ForceViewRefresh());
                                }
                                // Precedence: caret selection, then the descriptor's own result,
                                // then re-selecting the property for query parameter type changes,
                                // otherwise null.
                                commandResult = selectionResult ?? setValueCommandResult ??
                                    ((prop == AbstractQueryParameter.TypePropertyDescriptor)
                                        ? CommandResult.Select(obj, prop)
                                        : null);
                            }
                            else
                            {
                                commandResult = null;
                            }
                        }
                        catch
                        {
                            // Any failure during the set is logged with the editor's caret state
                            // and rethrown unchanged, so Command.Execute still sees the exception.
                            if (presenter is ILanguageEditorPresenter languageEditorPresenter)
                            {
                                presenter.TopLevelPresenter.GetGeneralLogger().LogOperation($"invalid caret position", languageEditorPresenter.TextSelection.ToString());
                            }
                            throw;
                        }

                        var objToNotify = obj;
                        // Custom properties notify their parent object instead of themselves.
                        if (objToNotify is CustomProperty customProperty)
                        {
                            objToNotify = customProperty.Parent.AsAbstractObject;
                        }
                        objToNotify.NotifyPropertyChange(prop);
                    }

                    return commandResult;
                }, commandRepeatId, false, false
            );
        }

        /// <summary>
        /// Main multi-pair entry point. Telemetry is built from the first pair before execution,
        /// the change runs, and then the telemetry is updated and sent for either a single or a
        /// multiple edit. Only the first pair's object and descriptor are checked after the change.
        /// </summary>
        public static CommandResult ChangeProperty(
            IEnumerable<Pair<AbstractObject, PropertyDescriptor>> objsAndProps, object value,
            Guid commandRepeatId, IPresenter presenter, TextChangeType textChangeType, Action afterCommit
        )
        {
            bool isSingleEdition = objsAndProps.IsSingle();
            AbstractObject obj = objsAndProps.First().First;
            PropertyDescriptor singleProp = objsAndProps.First().Second;

            PropertyChangeTelemetry telemetryData =
                Safe.Function(() =>
                    {
                        if (isSingleEdition)
                        {
                            return GetTelemetryData(obj, singleProp, value, presenter);
                        }

                        return GetMultipleSelectionTelemetryData(objsAndProps, value, presenter);
                    })
                    .ExecuteWithSilentErrorHandling("PropertiesCommands.ChangeProperty");

            CommandResult result = ExecuteChangeProperty(objsAndProps, value, commandRepeatId, presenter,
                textChangeType, afterCommit);

            Safe.Action(() =>
                {
                    telemetryData.HasErrors = GetIsBoundaryChange(obj, singleProp);
                    // ExpressionType classifies the stored value read back after the change, not
                    // the requested value.
                    telemetryData.ExpressionType = GetPropertyValueTypeTelemetry(singleProp.GetValue(obj));

                    if (isSingleEdition)
                    {
                        RecordPropertyChangedTelemetry(obj, telemetryData);
                        // For If nodes, a string value equal to true or false, ignoring case, also
                        // sends a general telemetry event.
                        if (obj is If)
                        {
                            var booleanvalue = value as string;
                            if ((booleanvalue != null) &&
                                    CollectionsExtensions.IsOneOf(booleanvalue.ToLower(), "true", "false"))
                            {
                                SSTelemetry.Command.General("true_false value selected", "", "", "", "");
                            }
                        }
                    }
                    else
                    {
                        RecordMultiplePropertiesChangedTelemetry(obj, telemetryData);
                    }
                })
                .ExecuteWithSilentErrorHandling("PropertiesCommands.ChangeProperty");
            return result;
        }

        /// <summary>
        /// Telemetry for a multi-object edit. The Id joins every object's telemetry id prefixed
        /// with "Before:", separated by backticks. Names, value text and suggestions come from the
        /// first pair only. PropertyName and PropertyTypeName hold the first object's name and
        /// runtime type rather than the descriptor's. OwnerKey, FullPath and ExtraInfo are not set.
        /// </summary>
        static PropertyChangeTelemetry GetMultipleSelectionTelemetryData(IEnumerable<Pair<AbstractObject, PropertyDescriptor>> objsAndProps, object value
            , IPresenter presenter)
        {
            AbstractObject sampleObj = objsAndProps.First().First;
            PropertyDescriptor sampleProp = objsAndProps.First().Second;
            var identifier = CollectionsExtensions.StrCat(objsAndProps.Select(one => "Before:" + one.First.IdForTelemetry), "`");
            int cachedCategoricalSuggestionsIndex;
            PropertyChangeTelemetry telemetryData = new PropertyChangeTelemetry
            {
                Id = identifier,
                DisplayName = sampleProp.GetDisplayName(sampleObj),
                ValueText = changeMultipleObjectsPropValue(sampleObj, sampleProp, value),
                ExpressionType = string.Empty,
                PredefinedValues = getFetchedPredefinedValues(sampleObj, sampleProp, value, out cachedCategoricalSuggestionsIndex),
                PredefinedValueCount = cachedCategoricalSuggestionsIndex,
                HasErrors = GetIsBoundaryChange(sampleObj, sampleProp),
                PropertyName = sampleObj.Name,
                PropertyTypeName = sampleObj.GetType().Name,
                Location = getFlow(presenter)
            };

            return telemetryData;
        }

        /// <summary>
        /// Single-object entry point following the same sequence: collect telemetry, execute, then
        /// update HasErrors and ExpressionType after the change and send.
        /// </summary>
        public static CommandResult ChangeProperty(AbstractObject obj, PropertyDescriptor prop, object value,
            Guid commandRepeatId, IPresenter presenter, TextChangeType textChangeType, Action afterCommit
        )
        {
            PropertyChangeTelemetry telemetryContext = Safe.Function(() => GetTelemetryData(obj, prop, value, presenter))
                .ExecuteWithSilentErrorHandling("PropertiesCommands.ChangeProperty");

            CommandResult commandResult = ExecuteChangeProperty(Pair.Create(obj, prop).ToEnumerable(), value
                , commandRepeatId, presenter, textChangeType, afterCommit);

            Safe.Action(() =>
                {
                    telemetryContext.HasErrors = GetIsBoundaryChange(obj, prop);
                    telemetryContext.ExpressionType = GetPropertyValueTypeTelemetry(prop.GetValue(obj));
                    RecordPropertyChangedTelemetry(obj, telemetryContext);
                })
                .ExecuteWithSilentErrorHandling("PropertiesCommands.ChangeProperty");

            return commandResult;
        }

        /// <summary>
        /// Sends a single-object change event. The parameter keys are filled as written, e.g.
        /// OwnerKey under PropertyValueType and the matched suggestion index under
        /// CachedCategoricalSuggestionsIndex. DestinationESpaceType is null when the object has no
        /// owning eSpace.
        /// </summary>
        static void RecordPropertyChangedTelemetry(AbstractObject obj, PropertyChangeTelemetry telemetryData)
        {
            string operation = $"Changed property {telemetryData.Id} to {telemetryData.DisplayName}";
            string propName = telemetryData.Id;
            string propDisplayName = telemetryData.DisplayName;
            string propInternalName = telemetryData.PropertyName;
            string descriptorType = telemetryData.PropertyTypeName;
            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add(TelemetryStrings.PropertyValueType, telemetryData.OwnerKey);
            parameters.Add(TelemetryStrings.PropertyValue, telemetryData.ValueText);
            parameters.Add(TelemetryStrings.ProcessedPropertyValue, telemetryData.ExpressionType);
            parameters.Add(TelemetryStrings.PredefinedValues, telemetryData.PredefinedValues);
            parameters.Add(TelemetryStrings.CachedCategoricalSuggestionsIndex,
                telemetryData.PredefinedValueCount);
            parameters.Add(TelemetryStrings.IsBoundaryChange, telemetryData.HasErrors);
            parameters.Add(TelemetryStrings.EspacePath, telemetryData.FullPath);
            parameters.Add(TelemetryStrings.Flow, telemetryData.Location);
            parameters.Add(TelemetryStrings.IsMultipleSelection, hasRecordLiteralOrListLiteralValue(obj));
            parameters.Add(TelemetryStrings.DestinationESpaceType, obj.OwnerESpace?.ESpaceType.ToString());
            parameters.Add(TelemetryStrings.ExtraInfo, telemetryData.ExtraInfo);

            SSTelemetry.Command.ChangeProperty(operation, propName, propDisplayName,
                propInternalName, descriptorType, parameters);
        }

        /// <summary>
        /// Sends change telemetry without executing a command. Unlike ChangeProperty, this call is
        /// not wrapped in silent error handling, so any exception reaches the caller. HasErrors and
        /// ExpressionType keep the values computed before any change.
        /// </summary>
        internal static void TrackPropertyChange(AbstractObject obj, PropertyDescriptor prop, object value, IPresenter presenter)
        {
            PropertyChangeTelemetry telemetryData = GetTelemetryData(obj, prop, value, presenter);
            RecordPropertyChangedTelemetry(obj, telemetryData);
        }

        /// <summary>
        /// Sends the multi-object event with fewer parameters than the single-object event: no
        /// owner key, path, destination type or extra info.
        /// </summary>
        static void RecordMultiplePropertiesChangedTelemetry(AbstractObject obj, PropertyChangeTelemetry telemetryData)
        {
            string operation = "Changed the property " + telemetryData.Id + " for multiple objects" + telemetryData.DisplayName;

            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add(TelemetryStrings.Flow, telemetryData.Location);
            parameters.Add(TelemetryStrings.IsMultipleSelection, hasRecordLiteralOrListLiteralValue(obj));
            parameters.Add(TelemetryStrings.PropertyValue, telemetryData.ValueText);
            parameters.Add(TelemetryStrings.ProcessedPropertyValue, telemetryData.ExpressionType);
            parameters.Add(TelemetryStrings.PredefinedValues, telemetryData.PredefinedValues);
            parameters.Add(TelemetryStrings.CachedCategoricalSuggestionsIndex, telemetryData.PredefinedValueCount);
            parameters.Add(TelemetryStrings.IsBoundaryChange, telemetryData.HasErrors);

            SSTelemetry.Command.ChangeMultipleObjectsProperty(operation, telemetryData.Id, telemetryData.DisplayName, telemetryData.PropertyName, telemetryData.PropertyTypeName, parameters);
        }

        /// <summary>
        /// Sets a record-type property inside one command. No selected records gives null, one
        /// record is used directly, and several records are combined through the owning eSpace's
        /// anonymous structure.
        /// </summary>
        public static void ChangeRecordTypeProperty(IPresenter presenter, AbstractObject obj,
            PropertyDescriptor prop
            , IEnumerable<AbstractNamedRecord> selectedRecords, Guid commandRepeatId
        )
        {
            Command.Execute(presenter.GetPresenterContext(), prop.GetChangeCommandDisplayName(obj, null)
                , () =>
                {
                    AbstractRecord result = selectedRecords.IsEmpty()
                        ? (AbstractRecord)null
                        : selectedRecords.IsSingle()
                            ? selectedRecords.Single()
                            : obj.OwnerESpace.GetAnonymousStructure(selectedRecords);

                    // The value is written only when it actually changes. AndCheckNull asserts
                    // that SetValue returned no command result.
                    if (prop.GetValue(obj) != result)
                    {
                        prop.SetValue(obj, result).AndCheckNull();
                    }
                }, commandRepeatId
            );
        }

        /// <summary>
        /// Maps each text change kind to its command description. None is asserted against and,
        /// like any unlisted value, reaches the default case and throws InvalidOperationException.
        /// </summary>
        public static string GetTextEditCommandDescription(TextChangeType textChangeType)
        {
            BridaNia.RuntimeCommon.DebugExtensions.MustNotBeEqualTo(textChangeType, TextChangeType.None);
            switch (textChangeType)
            {
                case TextChangeType.Insert:
                case TextChangeType.DeleteBackward:
                case TextChangeType.DeleteForward:
                case TextChangeType.DeleteByCut:
                    return CommonsCommands.CommonsStrings.EditTextCommandAlterText;
                case TextChangeType.SelectionMoveUp:
                case TextChangeType.SelectionMoveDown:
                case TextChangeType.SelectionMoveLeft:
                case TextChangeType.SelectionMoveRight:
                    return CommonsCommands.CommonsStrings.EditTextCommandAlterTextSelection;
                case TextChangeType.SelectionMoveWordLeft:
                case TextChangeType.SelectionMoveWordRight:
                case TextChangeType.SelectionMoveUpPage:
                    return CommonsCommands.CommonsStrings.EditTextCommandAlterPositionWholeText;
                case TextChangeType.SelectionMoveLineStart:
                case TextChangeType.SelectionMoveLineEnd:
                case TextChangeType.SelectionMoveFirstLine:
                case TextChangeType.SelectionMoveLastLine:
                    return CommonsCommands.CommonsStrings.EditTextCommandMoveSelectionLineStart;
                case TextChangeType.InsertFromPaste:
                case TextChangeType.PasteWithStylesApplied:
                case TextChangeType.PasteWithoutStylesApplied:
                case TextChangeType.ExpressionEditorSetText:
                    return CommonsCommands.CommonsStrings.EditTextCommandPasteText;
                case TextChangeType.DeleteWord:
                    return CommonsCommands.CommonsStrings.EditTextCommandDeleteWord;
                case TextChangeType.Replace:
                    return CommonsCommands.CommonsStrings.EditTextCommandReplaceAllText;
                case TextChangeType.SelectAll:
                    return CommonsCommands.CommonsStrings.EditTextCommandSelectAll;
                default:
                    throw new InvalidOperationException($"{CommonsCommands.CommonsStrings.EditTextCommandTextChangeType} {textChangeType.ToString()}");
            }
        }

        /// <summary>
        /// Decides whether a keystroke continues the current commandRepeatId or starts a new one,
        /// and records a normalised previous kind in previousTextChangeType. An empty id always
        /// gets a fresh one. The caller must pass the same ref variables across keystrokes for the
        /// grouping to work.
        /// </summary>
        public static void HandleTextSplitting(TextChangeType textChangeType, ref TextChangeType previousTextChangeType,
            ref Guid commandRepeatId)
        {
            BridaNia.RuntimeCommon.DebugExtensions.MustNotBeEqualTo<TextChangeType>(textChangeType, TextChangeType.None);
            switch (textChangeType)
            {
                case TextChangeType.SelectionMoveUp:
                case TextChangeType.SelectionMoveDown:
                case TextChangeType.SelectionMoveLeft:
                case TextChangeType.SelectionMoveRight:
                case TextChangeType.SelectionMoveWordLeft:
                case TextChangeType.SelectionMoveWordRight:
                case TextChangeType.ExpressionEditorSetText:
                case TextChangeType.SelectionMoveUpPage:
                    // Any earlier kind other than None starts a new id, so consecutive caret moves
                    // never share one. The previous kind is stored as SelectionMoveUp for the
                    // whole group.
                    if ((previousTextChangeType != TextChangeType.None) || (commandRepeatId == Guid.Empty))
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    previousTextChangeType = TextChangeType.SelectionMoveUp;
                    break;
                case TextChangeType.DeleteBackward:
                case TextChangeType.DeleteForward:
                case TextChangeType.DeleteByCut:
                case TextChangeType.PasteWithStylesApplied:
                case TextChangeType.PasteWithoutStylesApplied:
                case TextChangeType.InsertFromPaste:
                    // Deletions and pastes always start a new id after any earlier kind, but are
                    // stored as Insert. Example: Insert (id A), DeleteBackward (new id B), Insert
                    // (keeps B).
                    if ((previousTextChangeType != TextChangeType.None) || (commandRepeatId == Guid.Empty))
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    previousTextChangeType = TextChangeType.Insert;
                    break;
                case TextChangeType.SelectionMoveLastLine:
                    if ((previousTextChangeType != TextChangeType.None) || (commandRepeatId == Guid.Empty))
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    // Moving to the last line is stored as a line-end move, and moving to the
                    // first line as a line-start move, so a following line-end or line-start
                    // keystroke respectively keeps the same id.
                    previousTextChangeType = TextChangeType.SelectionMoveLineEnd;
                    break;
                case TextChangeType.SelectionMoveFirstLine:
                    if ((previousTextChangeType != TextChangeType.None) || (commandRepeatId == Guid.Empty))
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    previousTextChangeType = TextChangeType.SelectionMoveLineStart;
                    break;
                case TextChangeType.Insert:
                case TextChangeType.SelectionMoveLineEnd:
                case TextChangeType.Replace:
                case TextChangeType.DeleteWord:
                case TextChangeType.SelectionMoveLineStart:
                    // These kinds keep the current id only while the same kind repeats, or when
                    // there was no previous kind and an id already exists.
                    if (((previousTextChangeType != TextChangeType.None) && (previousTextChangeType != textChangeType))
                        || commandRepeatId == Guid.Empty)
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    previousTextChangeType = textChangeType;
                    break;
                case TextChangeType.SelectAll:
                    // Select-all starts a new id after any earlier kind, or when no id exists yet.
                    if (previousTextChangeType != TextChangeType.None)
                    {
                        commandRepeatId = Guid.NewGuid();
                    }
                    else if (commandRepeatId == Guid.Empty)
                    {
                        commandRepeatId = Guid.NewGuid();
                    }

                    previousTextChangeType = TextChangeType.SelectAll;
                    break;
                // None and every kind not listed throw.
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Mutable telemetry record filled before a change and partly overwritten after it.
        /// </summary>
        private class PropertyChangeTelemetry
        {
            /// <summary>
            /// Values placed in ExpressionType by GetPropertyValueTypeTelemetry.
            /// </summary>
            internal const string SimpleExpressionType = "Simple";
            internal const string ComplexExpressionType = "Complex";

            internal string Id { get; set; }
            internal string DisplayName { get; set; }
            internal string PropertyName { get; set; }
            internal string PropertyTypeName { get; set; }
            internal string OwnerKey { get; set; }
            internal string ValueText { get; set; }
            internal string ExtraInfo { get; set; }
            internal string ExpressionType { get; set; }
            internal string[] PredefinedValues { get; set; }
            /// <summary>
            /// Holds the raw-list index of the matched suggestion, -1 when there is none, and not a
            /// count.
            /// </summary>
            internal int PredefinedValueCount { get; set; }
            /// <summary>
            /// Set from GetIsBoundaryChange, so it is true when the object has no visible error
            /// messages.
            /// </summary>
            internal bool HasErrors { get; set; }
            internal string FullPath { get; set; }
            internal string Location { get; set; }
        }
    }
}
