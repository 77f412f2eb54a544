/*
 * Builds the editor decorations for an expression property. It reads the parsed expression stored
 * in the edited property, highlights each occurrence of every distinct referenced record,
 * anonymous structure attribute or query record, and underlines references to action and
 * script-action targets. An error or warning decoration is appended last, and the set is returned
 * as an array.
 */
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    class ExpressionDecorationService : BaseDecorationService
    {
        public ExpressionDecorationService(AbstractObject editedObject, PropertyDescriptor editedProperty) : base(editedObject, editedProperty) { }

        public override LanguageDecoration[] CreateDecorations(string text)
        {
            var decorations = new System.Collections.Generic.List<LanguageDecoration>();
            // The expression comes from the edited object's property, not from the text. If the
            // property holds no ParsedExpression, only the error decoration can be produced.
            var expression = propertyInEdition.GetValue(objectInEdition) as ParsedExpression;

            if (expression != null)
            {
                // Distinct stops a target that is referenced several times from being expanded
                // repeatedly. Each of its locations then yields one highlight covering that
                // location's selection.
                decorations.AddRange(
                    from target in expression.ReferedObjects.OfType<AbstractNamedRecord>().Distinct()
                    from location in expression.GetReferedObjectLocations(target)
                    select ConvertDecorationToView(text, location.SelectionStart,
                        location.SelectionLength, DecorationType.ParameterHighlight, ""));
                decorations.AddRange(
                    from target in expression.ReferedObjects.OfType<AnonymousStructureAttribute>().Distinct()
                    from location in expression.GetReferedObjectLocations(target)
                    select ConvertDecorationToView(text, location.SelectionStart,
                        location.SelectionLength, DecorationType.ParameterHighlight, ""));
                decorations.AddRange(
                    from target in expression.ReferedObjects.OfType<SimpleQueryRecord>().Distinct()
                    from location in expression.GetReferedObjectLocations(target)
                    select ConvertDecorationToView(text, location.SelectionStart,
                        location.SelectionLength, DecorationType.ParameterHighlight, ""));
                // Locations are looked up by the underlying abstract object. The underline length
                // is the target's scope name length, not the selection length, so an 8-character
                // name gets an 8-character underline at each reference.
                decorations.AddRange(
                    from target in expression.ReferedObjects.OfType<IExecuteActionTarget>().Distinct()
                    from location in expression.GetReferedObjectLocations(((IObject)target).AsAbstractObject)
                    select ConvertDecorationToView(text, location.SelectionStart,
                        ((IObject)target).AsAbstractObject.NameForScope.Length, DecorationType.ParameterErrorUnderline, ""));
                decorations.AddRange(
                    from target in expression.ReferedObjects.OfType<IExecuteScriptActionTarget>().Distinct()
                    from location in expression.GetReferedObjectLocations(((IObject)target).AsAbstractObject)
                    select ConvertDecorationToView(text, location.SelectionStart,
                        ((IObject)target).AsAbstractObject.NameForScope.Length, DecorationType.ParameterErrorUnderline, ""));
            }
            // This is added after the reference decorations, so it ends up last in the returned
            // array.
            LanguageDecoration? errorDecoration = CreateErrorWarningDecoration(text);
            if (errorDecoration != null)
                decorations.Add(errorDecoration.Value);
            return decorations.ToArray();
        }
    }
}
