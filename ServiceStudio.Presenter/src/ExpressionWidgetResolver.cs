/*
 * Evaluates an expression for a web block instance widget and returns the result as text.
 * FormatExpression collects the widget's owning block instance, if there is one, followed by the
 * widget itself, and passes each one's block parameters and input arguments to
 * EvaluateAttributeValue. That method turns each layer's arguments into a variable scope on an
 * environment stack, then evaluates the expression. Argument values are evaluated only when they
 * are references or pass ExpressionElementHasParameters. Under a feature flag, text results are
 * HTML-encoded.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Common;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using System.Net;

internal class ExpressionWidgetResolver : IExpressionTextFormatter
{
    public string FormatExpression(AbstractExpression elem, IWebBlockInstanceWidget widget)
    {
        List<IWebBlockInstanceWidget> parents = new List<IWebBlockInstanceWidget>();

        var webWidget = ((IWidget)widget).Owner as IWebBlockInstanceWidget;
        if (webWidget != null)
        {
            parents.Add(webWidget);
        }

        // The owner comes first, so its scope is on the stack while the widget's own arguments are
        // evaluated.
        parents.Add(widget);

        ExpressionEvaluator.TypedValue evaluationResult = EvaluateAttributeValue(elem, parents.Select(p => (p.SourceWebBlock.Parameters, p.InputArguments)));
        return evaluationResult?.AsText();
    }

    private ExpressionEvaluator.TypedValue EvaluateAttributeValue(AbstractExpression attributeValue, IEnumerable<(IEnumerable<IInputOrReferenceParameter>, IEnumerable<IArgumentWithoutParameter>)>? parameterAndInputArguments = null)
    {
        if (!attributeValue.IsValid)
            return null;

        var tokenStack = new ExpressionEvaluator.EnvironmentStack();
        var evaluator = new ExpressionEvaluator(attributeValue.OwnerESpace, null, tokenStack);

        if (parameterAndInputArguments != null)
        {
            foreach (var typle in parameterAndInputArguments)
            {
                var tempDict = new ExpressionEvaluator.VariableMap();
                // Keyed by parameter name; duplicate names among the arguments make ToDictionary
                // throw.
                var parameterUsages = typle.Item2.ToDictionary(argument => argument.ParameterName);
                foreach (var parameter in typle.Item1)
                {
                    // Fallback order: the argument's value, then its default value, then its
                    // type's default, then the parameter type's default, and last a null binary
                    // value.
                    ExpressionEvaluator.TypedValue evaluatedParameter = null;
                    if (parameterUsages.TryGetValue(parameter.Name, out var argument))
                    {
                        if (argument.Value != null && argument.Value.IsValid)
                        {
                            evaluatedParameter = EvaluateArgumentValue(argument.Value, evaluator, tokenStack);
                        }

                        if (evaluatedParameter == null && argument.DefaultValue != null && argument.DefaultValue.IsValid)
                        {
                            evaluatedParameter = EvaluateArgumentValue(argument.DefaultValue, evaluator, tokenStack);
                        }

                        if (evaluatedParameter == null && argument.Type != null)
                        {
                            evaluatedParameter = new ExpressionEvaluator.TypedValue(argument.Type, argument.Type.GetDefaultValue());
                        }
                    }

                    if (evaluatedParameter == null && parameter.Type != null)
                    {
                        evaluatedParameter = new ExpressionEvaluator.TypedValue(parameter.Type, parameter.Type.GetDefaultValue());
                    }

                    if (evaluatedParameter == null)
                    {
                        evaluatedParameter = evaluator.BinaryValue(null);
                    }

                    // Conversion to the declared parameter type is skipped when the raw value is
                    // null.
                    if (evaluatedParameter?.GetRawValue() != null && parameter.Type != null)
                    {
                        evaluatedParameter = evaluatedParameter.ConvertTo(parameter.Type);
                    }

                    tempDict.Add(parameter.Name, evaluatedParameter);
                }

                // The previous layer's scope is popped only after this layer's arguments were
                // evaluated against it. The stack therefore holds one scope at a time, and the
                // final expression sees the innermost widget's parameters.
                if (tokenStack.Any()) { tokenStack.Pop(); }

                tokenStack.Push(new ExpressionEvaluator.NodeScope(null, tempDict, ""));
            }
        }

        return evaluator.EvaluateExpression(attributeValue);
    }

    /// <summary>
    /// Returns true when the element is built only from literals, input-parameter identifiers (only
    /// if the stack is non-empty) and static record references through a compound identifier.
    /// Binary operations need both sides to pass, and anything else returns false; e.g. Param + 1
    /// passes only once a scope is pushed.
    /// </summary>
    private static bool ExpressionElementHasParameters(ExpressionElement rootElement, ExpressionEvaluator.EnvironmentStack parameters)
    {
        switch (rootElement)
        {
            case BinaryOperation bo:
                {
                    return ExpressionElementHasParameters(bo.LeftSide, parameters) && ExpressionElementHasParameters(bo.RightSide, parameters);
                }
            case UnaryOperation uo:
                {
                    return ExpressionElementHasParameters(uo.UnaryParameter, parameters);
                }
            case Literal _:
                {
                    return true;
                }
            case CompoundIdentifier ci:
                {
                    if (ci.Rest is CompoundIdentifier rest)
                    {
                        // Holds only for a static reference whose part after next refers to a
                        // static record. A single-part compound identifier falls through to false.
                        return ci.Reference.Type == ExpressionElementReferenceType.Static && rest.Rest.ReferedObject is AbstractStaticRecord;
                    }

                    break;
                }
            default:
                {
                    if (!parameters.IsEmpty() && rootElement is Identifier i)
                    {
                        if (i.ReferedObject is AbstractInputParameter) { return true; }
                    }

                    break;
                }
        }

        return false;
    }

    /// <summary>
    /// Parsed expressions are evaluated only when the check above passes, and references are always
    /// evaluated. Other cases return null, so the caller moves on to its next fallback.
    /// </summary>
    private static ExpressionEvaluator.TypedValue EvaluateArgumentValue(AbstractExpression argumentValue, ExpressionEvaluator parameterEvaluator, ExpressionEvaluator.EnvironmentStack parameters)
    {
        switch (argumentValue)
        {
            case ParsedExpression pe:
                {
                    if (ExpressionElementHasParameters(pe.RootExpressionElement, parameters))
                        return SanitizeEvaluationResult(parameterEvaluator.EvaluateExpression(argumentValue));
                    break;
                }
            case ReferenceExpression re:
                {
                    return SanitizeEvaluationResult(parameterEvaluator.EvaluateReference(re));
                }
        }

        return null;
    }

    private static ExpressionEvaluator.TypedValue SanitizeEvaluationResult(ExpressionEvaluator.TypedValue toSanitize)
    {
        bool sanitizePropertyValue = FeaturesProvider.Values.SanitizeOnlyUserEnteredPropertyValue;

        // Applies only when the feature flag is on and the value is non-empty text.
        if (sanitizePropertyValue && toSanitize is { Type.Type.UnderlyingType: TypeKind.Text } && toSanitize.GetRawValue() is string toSanitizeString &&
            !(string.IsNullOrEmpty(toSanitizeString)))
        {
            string sanitizedString = WebUtility.HtmlEncode(toSanitizeString);

            // A new value is made only when encoding changed the text, e.g. a<b becomes a&lt;b,
            // while plain abc returns the original instance.
            if (sanitizedString != toSanitizeString)
            {
                return new ExpressionEvaluator.TypedValue(toSanitize.Type.Type, sanitizedString);
            }
        }

        return toSanitize;
    }
}
