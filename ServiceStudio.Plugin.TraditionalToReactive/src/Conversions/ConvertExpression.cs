/*
 * Converts an inline expression widget into an Expression widget, copying its value text, example
 * and style. When the parsed value references a GetEntity element whose master entity is static,
 * the code rewrites the text. InsertEntityIntoFunctionCall finds the named call and appends a
 * StaticEntities argument before the closing parenthesis. IsCallAt accepts a match only if it
 * starts a whole identifier followed by an opening parenthesis.
 */
namespace ServiceStudio.Conversions;

using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.NRWidgets;
using BridaNia.Model.Data;
using BridaNia.RuntimeCommon;

internal sealed class ConvertExpression : CustomWidgetAbstractConverter<ConvertExpression, InlineExpression>
{
    public override AbstractObjectKind SourceKind => Model.WebWidgets.AbstractTopLevelWidgetKind<InlineExpression.Kind>.Instance;
    public override AbstractObjectKind TargetKind => Expression.Kind.Instance;

    public override void Convert(AbstractObject obj, IObjectConverter converter,
        Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
    {
        base.Convert(obj, converter, sourceAdditionalData, warnings);

        var expressionWidget = this.widget as Expression;
        var expressionWidgetProperties = (IExpression)expressionWidget!;
        expressionWidget!.SetVisible("True");
        // With a null Value, no value is set on the target. Example and style are still copied.
        if (this.originalObject.Value != null)
        {
            var tExpValue = this.originalObject.Value.GetText();
            // If its a function call and one of its args is an entity, append "StaticEntities" parameter to the function call.
            var entityCall = (this.originalObject.Value as ParsedExpression)?.ExpressionElements
                .OfType<ReferenceExpressionElement>()
                .FirstOrDefault(elem => elem.ReferedObject is GetEntity);
            if (entityCall != null)
            {
                var callingEntity = entityCall.Type.Type.GetMasterEntity();
                if (callingEntity.EntityKind == EntityKind.Static)
                {
                    // The reference's display name is the text searched for in the expression to
                    // locate the call to rewrite.
                    var functionName = ((CallFunction)entityCall).Reference.DisplayValue;
                    tExpValue = InsertEntityIntoFunctionCall(tExpValue, functionName, callingEntity);
                }
            }

            expressionWidgetProperties.SetValue(tExpValue);
        }

        // Example and style are copied only when non-empty. The style is wrapped in quotes so it
        // is stored as a text literal.
        if (!string.IsNullOrEmpty(this.originalObject.Example))
        {
            expressionWidgetProperties.Example = this.originalObject.Example;
        }
        if (!string.IsNullOrEmpty(this.originalObject.Style))
        {
            expressionWidget.SetStyle(this.originalObject.Style.SurroundedInQuotes());
        }
    }

    /// <summary>
    /// For expression "Foo(a, Bar(b))" and function "Foo", the call is at 0 and "(" at 3. Nesting
    /// reaches 2 at index 10 and returns to 0 at index 13, so the arguments are "a, Bar(b)". The
    /// result is "Foo(a, Bar(b), StaticEntities.&lt;plural&gt;)".
    /// </summary>
    private static string InsertEntityIntoFunctionCall(string expression, string function, AbstractEntity entity)
    {
        // Find the index of the entire function call
        int functionCallIndex = expression.IndexOf(function);
        // Matches that are part of a longer name or not followed by "(" are skipped. For
        // "GetAll(x) + Get(y)" with "Get", index 0 is rejected and index 12 is used.
        while (functionCallIndex >= 0 && !IsCallAt(expression, function, functionCallIndex))
        {
            functionCallIndex = expression.IndexOf(function, functionCallIndex + 1);
        }
        // When no real call is found, the expression is returned unchanged.
        if (functionCallIndex < 0)
        {
            return expression;
        }

        // Find the opening parenthesis of the function call
        int parenthesisIndex = expression.IndexOf('(', functionCallIndex);

        // Iterate through the expression to find the matching closing parenthesis
        int nestedLevel = 0;
        int closingParenthesisIndex = -1;
        // The scan starts at the opening parenthesis, so the level becomes 1 there. The first
        // return to 0 marks that call's own closing parenthesis, skipping nested calls.
        for (int i = parenthesisIndex; i < expression.Length; i++)
        {
            if (expression[i] == '(')
            {
                nestedLevel++;
            }
            else if (expression[i] == ')')
            {
                nestedLevel--;
                if (nestedLevel == 0)
                {
                    closingParenthesisIndex = i;
                    break;
                }
            }
        }

        // Extract the arguments of the function call
        string arguments = expression.Substring(parenthesisIndex + 1, closingParenthesisIndex - parenthesisIndex - 1);

        // Insert the additional argument into the arguments
        string modifiedArguments = $"{arguments}, StaticEntities.{entity.GetPrettyNamePlural()}";

        // Construct the modified function call
        string modifiedFunctionCall = $"{expression[..(parenthesisIndex + 1)]}{modifiedArguments}{expression[closingParenthesisIndex..]}";

        return modifiedFunctionCall;
    }

    /// <summary>
    /// A match is rejected when the preceding character is a letter, digit or underscore.
    /// Whitespace after the name is skipped before "(" is required, so "Foo (" counts as a call.
    /// </summary>
    private static bool IsCallAt(string expression, string function, int index)
    {
        if (index > 0 && (char.IsLetterOrDigit(expression[index - 1]) || expression[index - 1] == '_'))
        {
            return false;
        }
        int next = index + function.Length;
        while (next < expression.Length && char.IsWhiteSpace(expression[next]))
        {
            next++;
        }
        return next < expression.Length && expression[next] == '(';
    }
}
