/*
 * Turns a widget owner into a ContentTreeInfo, and adapts the editor view's CSS queries to the
 * model's HTML context interface. Render chooses a tree builder from the owner's runtime type and
 * hands the owner to it. UIEditorHtmlContext forwards each query to IUIEditorView using the
 * element's HtmlId. It converts each returned view CssProperty into a model CssPropertyValue
 * through one shared conversion.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.View;
using CssProperty = ServiceStudio.Model.HtmlModel.CssProperty;

/// <summary>
/// Builds the content tree of a widget owner.
/// </summary>
internal static class ContentRenderer
{
    /// <summary>
    /// Create a ContentTreeInfo from an IWidgetOwner
    /// </summary>
    /// <param name="owner">The root of the model tree</param>
    /// <param name="byteArrayConverter">Converter for binary property values</param>
    /// <param name="expressionFormatter">Formatter for expression texts</param>
    /// <param name="errorStateProvider">Provider of the widgets' error state</param>
    /// <param name="decorationProvider">Provider of the widgets' decorations</param>
    /// <returns></returns>
    internal static ContentTreeInfo Render(IWidgetOwner owner, IByteArrayConverter byteArrayConverter, IExpressionTextFormatter expressionFormatter, IWidgetErrorStateProvider errorStateProvider, IWidgetDecorationProvider decorationProvider, bool isSystem = false)
    {
        WidgetTreeBuilder builder;
        // AbstractContentNode owners get a CustomWidgetVisitor and every other owner gets a plain
        // WidgetTreeBuilder. Both receive the same arguments, including a new
        // PropertyValueConverter wrapping byteArrayConverter, so only the builder type differs.
        switch (owner)
        {
            case AbstractContentNode _:
                builder = new CustomWidgetVisitor(new PropertyValueConverter(byteArrayConverter), byteArrayConverter, expressionFormatter, errorStateProvider, decorationProvider, isSystem);
                break;
            default:
                builder = new WidgetTreeBuilder(new PropertyValueConverter(byteArrayConverter), byteArrayConverter, expressionFormatter, errorStateProvider, decorationProvider, isSystem);
                break;
        }
        // The variable is typed as WidgetTreeBuilder, so either choice is run through the same
        // BuildContentTree call.
        return builder.BuildContentTree(owner);
    }
}

/// <summary>
/// Holds no state besides the view, so every answer is fetched live from the view using the
/// element's HtmlId.
/// </summary>
class UIEditorHtmlContext : IHtmlContextProvider
{
    private readonly IUIEditorView view;
    public UIEditorHtmlContext(IUIEditorView view)
    {
        this.view = view;
    }
    public bool BehavesAsBlock(IHtmlElementContext context) => view.WidgetBehavesAsBlock(context.HtmlId);

    public CssPropertyDictionaryWithSource GetCssProperties(IHtmlElementContext element, bool includeInherited = false)
    {
        // Copies the view's property list into a new dictionary keyed by property name, converting
        // each entry's source and metadata on the way.
        var properties = view.GetWidgetCssProperties(element.HtmlId, includeInherited);
        var result = new CssPropertyDictionaryWithSource();
        foreach (var property in properties)
        {
            result.Add(property.name, ToCssPropertyValue(property));
        }
        return result;
    }
    public CssPropertyDictionaryWithSource GetCssPropertiesIfClassApplied(IHtmlElementContext element, string cssClassName)
    {
        // Same conversion as GetCssProperties, except the view reports the properties the element
        // would have if cssClassName were applied.
        var properties = view.GetWidgetCssPropertiesIfClassApplied(element.HtmlId, cssClassName);
        var result = new CssPropertyDictionaryWithSource();
        foreach (var property in properties)
        {
            result.Add(property.name, ToCssPropertyValue(property));
        }
        return result;
    }
    
    /// <summary>
    /// The model CssProperty reaches the view in its HTML form through ToHtml.
    /// </summary>
    public CssPropertyValue GetCssProperty(IHtmlElementContext context, CssProperty property, bool includeInherited = false) =>
        ToCssPropertyValue(view.GetWidgetCssPropertyAndSource(context.HtmlId, property.ToHtml(), includeInherited));

    public string GetCssPropertyValue(IHtmlElementContext context, CssProperty property) =>
        view.GetWidgetCssPropertyValue(context.HtmlId, property.ToHtml());

    /// <summary>
    /// Only the value string is fetched, and presence is the negation of IsEmpty on it, so the
    /// property's source plays no part.
    /// </summary>
    public bool HasCssPropertyValue(IHtmlElementContext context, CssProperty property) =>
        !GetCssPropertyValue(context, property).IsEmpty();

    static CssPropertyValue ToCssPropertyValue(ServiceStudio.View.CssProperty property)
    {
        CssPropertyValue.PropertySource convertedSource;
        // Only Class, FromIdentifier and FromHtmlAttribute map across. Any other view source
        // throws InvalidOperationException rather than being given a model source.
        switch (property.source)
        {
            case CssPropertySource.Class:
                convertedSource = CssPropertyValue.PropertySource.Class;
                break;
            case CssPropertySource.FromIdentifier:
                convertedSource = CssPropertyValue.PropertySource.FromIdentifier;
                break;
            case CssPropertySource.FromHtmlAttribute:
                convertedSource = CssPropertyValue.PropertySource.FromHtmlAttribute;
                break;
            default:
                throw new System.InvalidOperationException("Unrecognized property source: " + property.source.ToString());
        }
        // Null selectors become an empty array, so consumers need no null check. Index and order
        // are cast to int, while value, stylesheet key and specificity pass through unchanged.
        return new CssPropertyValue(property.value, property.selectors ?? new string[0], property.stylesheetKey, (int) property.index, (int) property.order, convertedSource, property.specificity);
    }
}
