/*
 * Walks a widget tree and turns each visited widget into a rendering model. For each widget kind
 * it builds named properties and extended properties, then adds a widget model. Most handlers
 * first register a component definition that carries the module name and asset files of a custom
 * widget descriptor taken from the plugin provider. Containers then add a placeholder that follows
 * their model. Style classes for every handler come from BuildCssClassMap through GetClasses,
 * which can drop classes already carried by grid attributes. Custom widgets merge plugin overrides
 * with model values in BuildCustomProperties and BuildExtendedProperties. A static extension class
 * at the end keeps runs of spaces visible in HTML text.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Serialization;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using PropertyType = BridaNia.Model.Plugins.PropertyType;
using IImage = ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage;

/// <summary>
/// Each OnEnter override builds its property arrays, calls RegisterWidget and then AddWidget.
/// Handlers with content usually add a placeholder last. Every handler in this class returns
/// Continue except two: the comment handler, which skips in child visitors, and the edit-record
/// cell handler, which can return SkipNoExit.
/// </summary>
internal class CustomWidgetVisitor : WidgetTreeBuilder
{
    private const string InternalClassKey = "internalClass"; //$NON-NLS-$
    private const string StyleClassesKey = "styleClasses"; //$NON-NLS-$
    private const string GridClassesKey = "gridClasses"; //$NON-NLS-$
    private const string ExtendedPropertyClassesKey = "classAsExtendedPropertyClasses"; //$NON-NLS-$
    private const string ClassNameKey = "className"; //$NON-NLS-$
    private const string PropValue = "value"; //$NON-NLS-$ - HTML attribute name
    const string PropType = @"type"; //$NON-NLS-$ - HTML attribute name
    const string PropSize = @"size"; //$NON-NLS-$ - HTML attribute name
    const string PropRows = @"rows"; //$NON-NLS-$ - HTML attribute name
    const string PropCols = @"cols"; //$NON-NLS-$ - HTML attribute name
    const string PropPlaceholder = @"placeholder"; //$NON-NLS-$ - HTML attribute name
    private const string PropVisible = "visible"; //$NON-NLS-$

    /// <summary>
    /// The descriptor is resolved from the plugin provider only on first use of Value, by a GUID
    /// parsed from a looked-up string. A failed lookup or cast therefore surfaces at the first
    /// RegisterWidget or AddWidget call, not at construction.
    /// </summary>
    private readonly Lazy<ICustomWidgetDescriptor> customWidgetDescriptor = new Lazy<ICustomWidgetDescriptor>(() => (ICustomWidgetDescriptor)PluginProvider.GetImplementation(new Guid(StringResources.LookupString(182653))));

    /// <summary>
    /// isChildVisitor is handed to the base builder and is read back in OnEnter(IComment) to decide
    /// whether comments are emitted.
    /// </summary>
    internal CustomWidgetVisitor(IPropertyValueFactory valueConverter, IByteArrayConverter byteArrayConverter, IExpressionTextFormatter expressionFormatter, IWidgetErrorStateProvider errorStateProvider, IWidgetDecorationProvider decorationProvider, bool isChildVisitor) :
        base(valueConverter, byteArrayConverter, expressionFormatter, errorStateProvider, decorationProvider, isChildVisitor)
    {
    }

    //Used for derivation purposes
    protected CustomWidgetVisitor(WidgetTreeBuilder widgetTreeBuilder) : base(widgetTreeBuilder)
    {
        // This replaces the Lazy created by the field initializer with one keyed by a different
        // looked-up string. Lazy defers its factory, so the initializer's plugin lookup never runs
        // for instances built through this constructor.
        customWidgetDescriptor = new Lazy<ICustomWidgetDescriptor>(() => (ICustomWidgetDescriptor)PluginProvider.GetImplementation(new Guid(StringResources.LookupString(182672))));
    }

    /// <summary>
    /// Nested visits go through the derivation constructor, so a child visitor is again a
    /// CustomWidgetVisitor. Its descriptor is resolved through the second lookup key.
    /// </summary>
    protected override WidgetTreeBuilder CreateVisitor()
    {
        return new CustomWidgetVisitor(this);
    }

    protected override bool IsPropertyIncluded(string propertyName)
    {
        // The only filter is the emptiness test, so every property with a name passes.
        return !propertyName.IsNullOrEmpty();
    }

    public override IEnumerable<WidgetProperty> YieldExtendedProperties(IWidget widget)
    {
        // The sole extra property holds the tag name of the widget's abstract object kind, wrapped
        // as a plain property value.
        yield return CreateProperty(StringResources.LookupString(182331), valueConverter.CreatePropertyValue(widget.AsAbstractObject.AbstractObjectKind.TagName));
    }

    public override WidgetProperty[] GetExtendedProperties(IWidget widget, WidgetProperty[] collectedProperties)
    {
        // A null collected array counts as empty. The extra property is always appended last:
        // three collected properties give an array of four.
        return (collectedProperties ?? new WidgetProperty[0]).Concat(YieldExtendedProperties(widget)).ToArray();
    }

    public override VisitorResult OnEnter(IIf widget)
    {
        // If-blocks get no model of their own here; the base VisitIf handles them.
        return VisitIf(widget);
    }

    /// <summary>
    /// The cast throws InvalidCastException for any IIfBranch that does not also implement
    /// IIfBranchWidget.
    /// </summary>
    public override VisitorResult OnEnter(IIfBranch widget)
    {
        // The legacy branch is an IIfBranchWidget too.
        return VisitIfBranch((IIfBranchWidget)widget);
    }

    public override VisitorResult OnEnter(IText widget)
    {
        // The Text component is registered without content, so no placeholder is opened for text
        // widgets.
        RegisterWidget(WidgetKind.Text, StringResources.LookupString(184865), false);
        List<WidgetProperty> widgetProperties = ToWidgetProperties(widget.ExtendedProperties);
        // A null text becomes empty before conversion, because FixHtmlSpaces cannot take null. "a
        // b" (two spaces) becomes "a", a space, a no-break space and "b".
        string text = (widget.Text ?? "").FixHtmlSpaces();
        // The style goes through CreateTypedPropertyValue with the Style type, unlike most
        // properties here, which go through the untyped CreatePropertyValue.
        AddWidget(widget, WidgetKind.Text, StringResources.LookupString(184865),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184865), valueConverter.CreatePropertyValue(text)),
                CreateNamedProperty(StringResources.LookupString(184868), valueConverter.CreateTypedPropertyValue(widget.Style, PropertyType.Style))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IAbstractContainer widget)
    {
        // Grid attributes are computed before the classes so that GetClasses can drop every class
        // the grid attributes already hold. The same class is then not emitted twice.
        GridAttributes gridAttributes = GetGridAttributes(widget);
        // The set is joined into one string with a looked-up separator. The class property is
        // therefore a single text value, not a list.
        var styleClasses = GetClasses(widget, gridAttributes);
        // hasContent is true here, which matches the placeholder added after the model.
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184882), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184882),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184904), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184902), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(184900), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget))),
                CreateNamedProperty(StringResources.LookupString(184924), valueConverter.CreatePropertyValue(widget.Align)),
                CreateNamedProperty(StringResources.LookupString(184918), valueConverter.CreatePropertyValue(widget.Height))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        // The placeholder is named by the normalized tag name, with Regular kind and no owning
        // widget. It is added after AddWidget, so it follows the container's own model.
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ICustomWidget widget)
    {
        // For custom widgets, the registered component name is the one the plugin's rendering
        // definition declares, not a fixed resource string.
        GridAttributes gridAttributes = GetGridAttributes(widget);
        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        string name = widget.CustomWidgetDescriptor.WidgetRenderingDefinition.ComponentName;
        // Content is declared only when the widget has at least one child placeholder.
        RegisterWidget(WidgetKind.Element, name, widget.ChildPlaceholders.Any());
        // A display toggle is registered only for widgets that allow more than one design mode.
        // With one mode or none there is nothing to switch.
        if (widget is IWidgetWithDesignMode designModeWidget && designModeWidget.ModesAllowed.Count() > 1)
        {
            RegisterDisplayToggle(GetWidgetKey(widget), designModeWidget.DesignMode);
        }
        // Arguments are evaluated left to right, so BuildCustomProperties runs first. It may add a
        // class to styleClasses and folds the final set into its own class property before
        // BuildExtendedProperties runs.
        AddWidget(widget, WidgetKind.Element, name,
            BuildCustomProperties(widget, styleClasses).Values.ToArray(),
            BuildExtendedProperties(widget).ToArray(),
            widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ICustomPlaceholderWidget widget)
    {
        // Iterator placeholders get the WidgetIterator kind and all others Regular. The cast
        // throws if the widget is not an IWebCustomPlaceholderWidget.
        AddPlaceholder(valueConverter.NormalizeText(widget.TemplateName),
            ((IWebCustomPlaceholderWidget)widget).IsIteratorPlaceholder ? PlaceholderKind.WidgetIterator : PlaceholderKind.Regular,
            widget, null);
        return VisitorResult.Continue;
    }

    /// <summary>
    /// Because this override does not call the base OnExit, any exit handling the base defines for
    /// this type is bypassed.
    /// </summary>
    public override void OnExit(ICustomPlaceholderWidget widget)
    {
        //Nothing is done on OnExit phase for placeholders
    }

    public override VisitorResult OnEnter(IAbstractWebBlockInstance widget)
    {
        // Both values stay null when the instance has no source block. The properties then carry
        // null key and render values.
        string htmlRender = null;
        string htmlKey = widget.SourceWebBlock != null ? GetBlockKey(widget.SourceWebBlock) : null;

        if (htmlKey != null)
        {
            // webBlocks keeps one entry per block key. The check stops Add from throwing when
            // several instances share a source block.
            if (!webBlocks.ContainsKey(htmlKey))
            {
                webBlocks.Add(htmlKey, widget.SourceWebBlock);
            }

            // The cast assumes every source block is an IWebBlock. The render script is formatted
            // in the context of this instance, or left null when the block has none.
            AbstractExpression onRenderJavascript = ((IWebBlock)widget.SourceWebBlock).OnRenderJavascript.Value;
            htmlRender = onRenderJavascript != null ? expressionRenderer.FormatExpression(onRenderJavascript, widget) : null;
        }

        // The definition is registered with Text kind while the model is added as BlockInstance
        // with a null component name. AddWidget turns that name into an empty string.
        RegisterWidget(WidgetKind.Text, StringResources.LookupString(184943), false);
        // Block instances always get a display toggle, unlike lists and custom widgets, which add
        // one only in some cases.
        RegisterDisplayToggle(GetWidgetKey(widget), widget.DesignMode);
        // No extended properties, custom style or grid attributes are passed, and isInline is
        // false. Only the three properties built here describe the instance.
        AddWidget(widget, WidgetKind.BlockInstance, null,
            new WidgetProperty[]
            {
                CreateProperty(StringResources.LookupString(184930), valueConverter.CreatePropertyValue(htmlKey)),
                CreateProperty(StringResources.LookupString(184953), valueConverter.CreateTextPropertyValue(htmlRender)),
                CreateProperty(StringResources.LookupString(184948), valueConverter.CreatePropertyValue(StringResources.LookupString(184974)))
            },
            EmptyArray<WidgetProperty>.Instance, null, null, false);

        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IPlaceholder widget)
    {
        // Extended properties are converted before registration; the order does not matter,
        // because ToWidgetProperties only reads the widget.
        List<WidgetProperty> props = ToWidgetProperties(widget.ExtendedProperties);
        GridAttributes gridAttrs = GetGridAttributes(widget);
        RegisterWidget(WidgetKind.Placeholder, StringResources.LookupString(184984), true);
        // The widget name appears twice: once as an ordinary named property and once as a value of
        // kind PlaceholderName. The second is built directly, without the value converter.
        AddWidget(widget, WidgetKind.Placeholder, null,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184980), valueConverter.CreatePropertyValue(widget.Align)),
                CreateNamedProperty(StringResources.LookupString(185006), valueConverter.CreateTypedPropertyValue(widget.Style, PropertyType.Style)),
                CreateNamedProperty(StringResources.LookupString(184992), valueConverter.CreatePropertyValue(widget.Height)),
                CreateNamedProperty(StringResources.LookupString(185017), valueConverter.CreatePropertyValue(widget.AsAbstractWidget.Name)),
                CreateProperty(StringResources.LookupString(185020), new PropertyValue()
                {
                    valueText = widget.AsAbstractWidget.Name,
                    valueKind = PropertyValueKind.PlaceholderName
                })
            },
            props.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttrs);
        // The placeholder uses a fixed looked-up name and the WebBlock kind, and passes the
        // widget. Every placeholder widget therefore opens a placeholder under the same name.
        AddPlaceholder(StringResources.LookupString(185012), PlaceholderKind.WebBlock, widget, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IPlaceholderArgument widget)
    {
        // A placeholder argument adds no widget model of its own. It only opens a WebBlockArgument
        // placeholder named after the widget.
        AddPlaceholder(widget.AsAbstractWidget.Name, PlaceholderKind.WebBlockArgument, widget, null);
        return VisitorResult.Continue;
    }

    public override void OnExit(IPlaceholderArgument widget)
    {
        //Nothing is done on OnExit phase for placeholder arguments
    }

    public override VisitorResult OnEnter(IInlineExpression widget)
    {
        // No grid attributes are passed, so no class is removed from the set.
        HashSet<string> styleClasses = GetClasses(widget);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(185036), false);
        // isInline is passed as false explicitly, even though the name of the handler suggests
        // inline content.
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(185036),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(185049), valueConverter.CreatePropertyValue(widget.GetPreview())),
                CreateNamedProperty(StringResources.LookupString(185043), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(185065), styleClasses)))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IButton widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);
        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        // Default buttons get one extra class. The set is a HashSet, so a class already present is
        // not added twice.
        if (widget.IsDefault)
        {
            styleClasses.Add(StringResources.LookupString(185071));
        }

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(185060), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(185060),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(185086), valueConverter.CreatePropertyValue(StringResources.LookupString(185073))),
                CreateNamedProperty(StringResources.LookupString(183562), valueConverter.CreatePropertyValue(widget.GetPreview())),
                CreateNamedProperty(StringResources.LookupString(183564), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183578), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183576), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ICheckBox widget)
    {
        // The target tag is read once and reused for both registration and the model, so the two
        // cannot differ.
        string renderToTag = StringResources.LookupString(183568);
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        RegisterWidget(WidgetKind.Element, renderToTag, false);
        AddWidget(widget, WidgetKind.Element, renderToTag,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183594), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183584), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183590), valueConverter.CreatePropertyValue(StringResources.LookupString(183609))),
                CreateNamedProperty(StringResources.LookupString(183600), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget))),
                CreateNamedProperty(StringResources.LookupString(183624), valueConverter.CreatePropertyValue(true))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IRadioButton widget)
    {
        string renderToTag = StringResources.LookupString(183616);
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        RegisterWidget(WidgetKind.Element, renderToTag, false);
        AddWidget(widget, WidgetKind.Element, renderToTag,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183642), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183632), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183638), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget))),
                CreateNamedProperty(StringResources.LookupString(183662), valueConverter.CreatePropertyValue(StringResources.LookupString(183649)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IInput widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        // This class is added to every input, before the mandatory check.
        styleClasses.Add(StringResources.LookupString(183675));

        // Only a literal true marks the field as mandatory. An expression that is not a boolean
        // literal gives null, and GetValueOrDefault(false) turns that into false.
        if (widget.Mandatory.AsBooleanLiteral().GetValueOrDefault(false))
        {
            styleClasses.Add(StringResources.LookupString(183676));
        }

        var size = GetSize(widget);
        // A height of 3 renders multiline, with size and rows "3". A height of 1 or null renders
        // single-line.
        bool isMultiline = widget.Height != null && widget.Height > 1;
        string renderToTag;

        // These three properties are common to both branches. The branch then appends its own two,
        // so every input ends up with five.
        List<WidgetProperty> extraProperties =
            new List<WidgetProperty>()
            {
                CreateNamedProperty(StringResources.LookupString(183690), valueConverter.CreatePropertyValue(widget.Prompt.TryGetPreviewText(true))),
                CreateNamedProperty(StringResources.LookupString(183686), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183708), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183698), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            };
        if (isMultiline)
        {
            renderToTag = StringResources.LookupString(183722);
            // Multiline inputs carry the size and the height text. Height?.ToString() cannot be
            // null here, because isMultiline already required a height.
            extraProperties.AddRange(new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183713), valueConverter.CreatePropertyValue(size)),
                CreateNamedProperty(StringResources.LookupString(183716), valueConverter.CreatePropertyValue(widget.Height?.ToString()))
            });
        }
        else
        {
            // Single-line inputs carry a constant looked-up value with the size instead of a
            // height.
            renderToTag = StringResources.LookupString(183743);
            extraProperties.AddRange(new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183729), valueConverter.CreatePropertyValue(StringResources.LookupString(183732))),
                CreateNamedProperty(StringResources.LookupString(183759), valueConverter.CreatePropertyValue(size))
            });
        }
        RegisterWidget(WidgetKind.Element, renderToTag, false);
        AddWidget(widget, WidgetKind.Element, renderToTag,
            extraProperties.ToArray(),
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IComboBox widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        // Same rule as for inputs: only a literal true adds the mandatory class.
        if (widget.Mandatory.AsBooleanLiteral().GetValueOrDefault(false))
        {
            styleClasses.Add(StringResources.LookupString(183746));
        }
        // GetComboBoxOptions is a lazy iterator, so FirstOrDefault stops at the first option. If
        // the special list has an entry, static entity records are never read. With no option at
        // all, the placeholder is null.
        var placeholder = GetComboBoxOptions(widget).FirstOrDefault();

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183768), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183768),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183767), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183789), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183779), valueConverter.CreatePropertyValue(placeholder)),
                CreateNamedProperty(StringResources.LookupString(183805), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITable widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        // Tables declare content and later add a Regular placeholder named by their tag, like
        // containers.
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183797), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183797),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183311), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183301), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183323), valueConverter.CreatePropertyValue(widget.Align)),
                CreateNamedProperty(StringResources.LookupString(183325), valueConverter.CreatePropertyValue(widget.CellSpacing))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IAbstractRow widget)
    {
        // Rows take classes without grid attributes, so nothing is removed from the set.
        HashSet<string> styleClasses = GetClasses(widget);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183337), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183337),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183341), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183355), styleClasses)))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITableRecordsHeaderRow widget)
    {
        // Here the placeholder is added before the row model, unlike the other handlers. The
        // header row's placeholder is Regular and takes the widget plus a false flag; EnterRow
        // then adds the row model and its own tag-named placeholder.
        AddPlaceholder(valueConverter.NormalizeText(StringResources.LookupString(183353)), PlaceholderKind.Regular, widget, false);
        return EnterRow(widget);
    }

    public override VisitorResult OnEnter(ITableRecordsDataRow widget)
    {
        // Same order as the header row, but the placeholder is WidgetIterator, marking the data
        // row as the part repeated per record.
        AddPlaceholder(valueConverter.NormalizeText(StringResources.LookupString(183351)), PlaceholderKind.WidgetIterator, widget, false);
        return EnterRow(widget);
    }

    public override VisitorResult OnEnter(IListRecords widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);

        // hasChildren is true as soon as the widget has at least one child widget.
        bool hasChildren = widget.AsAbstractWidget.GetChildWidgets().Count() > 0;

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183371), true);
        // List records always register a display toggle, fed by the widget's design mode.
        RegisterDisplayToggle(GetWidgetKey(widget), widget.GetDesignMode());
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183371),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183367), valueConverter.CreatePropertyValue(widget.LineSeparator)),
                CreateNamedProperty(StringResources.LookupString(183377), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183407), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183405), valueConverter.CreatePropertyValue(hasChildren))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        // The iterator placeholder takes a fixed looked-up name, with no widget and no flag.
        AddPlaceholder(valueConverter.NormalizeText(StringResources.LookupString(183418)), PlaceholderKind.WidgetIterator, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITableCell widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183409), true);
        // Cell height comes from GetCellEffectiveHeight instead of a raw property, while width,
        // column span and row span are passed as stored.
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183409),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183412), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183426), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183424), valueConverter.CreatePropertyValue(widget.VerticalAlignment)),
                CreateNamedProperty(StringResources.LookupString(183446), valueConverter.CreatePropertyValue(widget.GetCellEffectiveHeight())),
                CreateNamedProperty(StringResources.LookupString(183471), valueConverter.CreatePropertyValue(widget.Width)),
                CreateNamedProperty(StringResources.LookupString(183457), valueConverter.CreatePropertyValue(widget.ColumnSpan)),
                CreateNamedProperty(StringResources.LookupString(183486), valueConverter.CreatePropertyValue(widget.RowSpan))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITableRecordsHeaderCell widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);
        // The parent table's header style is split on single spaces and merged into the cell's own
        // classes. A class present in both appears once.
        styleClasses.AddRange(StringUtils.SafeSplit(widget.GetParentTable<ITableRecords>().HeaderStyle, ' '));

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183478), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183478),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183491), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183513), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183519), valueConverter.CreatePropertyValue(widget.VerticalAlignment)),
                CreateNamedProperty(StringResources.LookupString(183533), valueConverter.CreatePropertyValue(widget.GetCellEffectiveHeight())),
                CreateNamedProperty(StringResources.LookupString(183526), valueConverter.CreatePropertyValue(widget.Width)),
                CreateNamedProperty(StringResources.LookupString(183544), valueConverter.CreatePropertyValue(widget.ColumnSpan))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITableRecords widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        // hasChildren counts the data row's cells, not direct children. A table whose data row has
        // no cells reports false.
        bool hasChildren = widget.DataRow.Cells.Count() > 0;

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183541), true);
        // Unlike ITable, this handler adds no placeholder after its model.
        RegisterDisplayToggle(GetWidgetKey(widget), widget.GetDesignMode());
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183541),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184064), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184094), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(184092), valueConverter.CreatePropertyValue(widget.CellSpacing)),
                CreateNamedProperty(StringResources.LookupString(184104), valueConverter.CreatePropertyValue(widget.ShowHeader)),
                CreateNamedProperty(StringResources.LookupString(184101), valueConverter.CreatePropertyValue(hasChildren))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(ITableRecordsDataCell widget)
    {
        var styleClasses = GetClasses(widget);
        // Data cells always get the parent table's odd-line style merged in, split on single
        // spaces.
        styleClasses.AddRange(StringUtils.SafeSplit(widget.GetParentTable<ITableRecords>().OddLineStyle, ' '));

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184114), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184114),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184117), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184131), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(184129), valueConverter.CreatePropertyValue(widget.VerticalAlignment)),
                CreateNamedProperty(StringResources.LookupString(184151), valueConverter.CreatePropertyValue(widget.GetCellEffectiveHeight())),
                CreateNamedProperty(StringResources.LookupString(184168), valueConverter.CreatePropertyValue(widget.Width)),
                CreateNamedProperty(StringResources.LookupString(184162), valueConverter.CreatePropertyValue(widget.ColumnSpan))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IInputFilename widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184191), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184191),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184177), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184207), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(184205), valueConverter.CreatePropertyValue(StringResources.LookupString(184192))),
                CreateNamedProperty(StringResources.LookupString(184219), valueConverter.CreatePropertyValue(GetSize(widget))),
                CreateNamedProperty(StringResources.LookupString(184222), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IComment widget)
    {
        // Comments are left out of child visitors entirely; Skip is returned before anything is
        // registered.
        if (isChildVisitor)
        {
            return VisitorResult.Skip;
        }

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184214), false);
        // Comments get no extended properties, custom style or grid attributes. Only the text and
        // the expanded flag describe them.
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184214),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184238), valueConverter.CreatePropertyValue(widget.Text)),
                CreateNamedProperty(StringResources.LookupString(184225), valueConverter.CreatePropertyValue(widget.IsExpanded))
            },
            new WidgetProperty[0], null, null, false);
        return VisitorResult.Continue;
    }

    protected Dictionary<string, WidgetProperty> BuildCustomProperties(ICustomWidget widget, HashSet<string> styleClasses)
    {
        // The plugin's rendering definition returns overrides keyed by property name. Wherever a
        // key matches, an override wins over the model value.
        IDictionary<string, object> renderedProperties = widget.CustomWidgetDescriptor.WidgetRenderingDefinition.CustomizeProperties((IWidgetSignature)widget);
        Dictionary<string, WidgetProperty> properties = new Dictionary<string, WidgetProperty>();

        foreach (var property in widget.CustomWidgetDescriptor.Properties)
        {
            PropertyValue propertyValue;
            // One property, whose name is a looked-up string, is always set to true, whatever the
            // model or plugin says.
            if (property.Name == StringResources.LookupString(184254))
            {
                propertyValue = valueConverter.CreatePropertyValue(true);
            }
            else
            {
                object value;
                bool found = renderedProperties.TryGetValue(property.Name, out value);
                // Built-in properties are read through the model's property descriptor and
                // converted by its C# type. Other properties are read by name and converted by
                // their declared underlying type.
                if (property is ServiceStudio.PluginAPI.Descriptors.Properties.BuiltInProperty)
                {
                    var propertyDescriptor = widget.AsAbstractObject.GetPropertyByName(property.Name);
                    // A built-in property the model lacks, or one listed in Obsoletes, is skipped.
                    // It gets no entry from this loop.
                    if (propertyDescriptor == null || propertyDescriptor.IsOneOf(Obsoletes))
                    {
                        //this would mean that there is a mismatch between the plugin's property model and the runtime "CS equivalent"
                        //we need to skip this when asking for it
                        continue;
                    }
                    if (!found)
                    {
                        value = propertyDescriptor.GetValue(widget);
                    }
                    propertyValue = valueConverter.CreatePropertyValue(value, propertyDescriptor.PropertyCSharpType);
                }
                else
                {
                    if (!found)
                    {
                        value = widget.AsAbstractObject.GetPropertyValue(property.Name);
                    }
                    // For example, with descriptor properties A and B and overrides {B: 5, C: x},
                    // B takes 5 typed by B's underlying type and A takes its model value. C is
                    // added afterwards.
                    propertyValue = valueConverter.CreateTypedPropertyValue(value, property.UnderlyingType);
                }
            }
            // Dictionary.Add throws on a repeated key, so the descriptor's property names must be
            // unique.
            properties.Add(property.Name, CreateNamedProperty(property.Name, propertyValue));
        }

        // Overrides whose names matched no entry from the loop are appended. Their values are
        // converted without a type, because nothing here says what type they are.
        properties.AddRange(renderedProperties.Where(x => !properties.ContainsKey(x.Key)).Select(x => new KeyValuePair<string, WidgetProperty>(x.Key, CreateNamedProperty(x.Key, valueConverter.CreatePropertyValue(x.Value))))); //from C# plugins, we can't know whats the real type of the object

        WidgetProperty classProperty;
        // If a class property exists, its text joins the caller's style classes and its entry is
        // removed. The entry is then re-added holding the full joined set. The set passed in is
        // changed, and the class property always ends up last.
        if (properties.TryGetValue(StringResources.LookupString(184246), out classProperty))
        {
            styleClasses.Add(classProperty.value.valueText);
            properties.Remove(StringResources.LookupString(184246));
        }
        properties.Add(StringResources.LookupString(184246), CreateNamedProperty(StringResources.LookupString(184246), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184268), styleClasses))));
        return properties;
    }

    //some properties we do not want the plugin owner to override
    private static readonly IPropertyDescriptor[] Obsoletes = new IPropertyDescriptor[] { ServiceStudio.Model.WebWidgets.CustomWidget.WidthPropertyDescriptor, ServiceStudio.Model.WebWidgets.CustomWidget.MarginLeftPropertyDescriptor };

    protected List<WidgetProperty> BuildExtendedProperties(ICustomWidget widget)
    {
        // The plugin returns extended-attribute overrides keyed by attribute name.
        IDictionary<string, string> renderedProperties = widget.CustomWidgetDescriptor.WidgetRenderingDefinition.CustomizeExtendedProperties((IWidgetSignature)widget);
        // Model attributes whose names have an override are dropped; a null attribute name is
        // compared as an empty string. Overrides then follow the remaining model attributes, so
        // the result lists model attributes first.
        List<WidgetProperty> properties = ToWidgetProperties(widget.ExtendedProperties.Where(x => !renderedProperties.ContainsKey(x.AttributeName ?? "")));
        properties.AddRange(renderedProperties.Select(x => CreateProperty(x.Key, valueConverter.CreatePropertyValue(x.Value))));
        return properties;
    }

    public override VisitorResult OnEnter(ILink widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);
        // Default links get an extra class, as default buttons do.
        if (widget.IsDefault)
        {
            styleClasses.Add(StringResources.LookupString(184258));
        }

        // Links and email links share CreateAnchor and differ only in the properties passed in:
        // email links carry no visibility property.
        return CreateAnchor(widget,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184287), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184277), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(184299), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widget.ExtendedProperties);
    }

    public override VisitorResult OnEnter(IEmailLink widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);
        return CreateAnchor(widget,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184291), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184313), styleClasses)))
            },
            widget.ExtendedProperties);
    }

    private VisitorResult CreateAnchor(IWidget widget, WidgetProperty[] properties, IEnumerable<AbstractExtendedProperty> extendedProperties)
    {
        // Anchors always declare content and open a placeholder named by their normalized tag.
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184319), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184319), properties,
            ToWidgetProperties(extendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        // The cast requires every anchor widget to implement IXmlSerializable for its tag name.
        AddPlaceholder(valueConverter.NormalizeText(((IXmlSerializable)widget).TagName), PlaceholderKind.Regular, null, null);

        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IAbstractSingleRecordTable widget)
    {
        HashSet<string> styleClasses = GetClasses(widget);

        // Single-record tables declare content and add a tag-named placeholder, without grid
        // attributes.
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184306), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184306),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183808), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183838), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183836), valueConverter.CreatePropertyValue(widget.CellSpacing))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IAbstractSingleRecordCell widget)
    {
        var styleClasses = GetClasses(widget);
        // The table's default caption or value style is added only when the cell is not
        // CaptionValue, has no classes of its own and spans one column. A caption cell with span
        // 2, for example, gets none.
        if (widget.Type != SingleRecordCellType.CaptionValue && widget.CssClasses.IsEmpty() && widget.ColumnSpanIntValue == 1)
        {
            var parentTable = widget.GetParentTable<IAbstractSingleRecordTable>();
            // Caption cells take the caption style and every other type the value style; both are
            // split on single spaces here.
            var stylesToAdd = widget.Type == SingleRecordCellType.Caption ? parentTable.GetDefaultCaptionStyle() : parentTable.GetDefaultValueStyle();
            styleClasses.AddRange(StringUtils.SafeSplit(stylesToAdd, ' '));
        }

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183848), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183848),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183843), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183865), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183871), valueConverter.CreatePropertyValue(widget.VerticalAlignment)),
                CreateNamedProperty(StringResources.LookupString(183885), valueConverter.CreatePropertyValue(widget.GetCellEffectiveHeight())),
                CreateNamedProperty(StringResources.LookupString(183878), valueConverter.CreatePropertyValue(widget.GetCellEffectiveWidth())),
                CreateNamedProperty(StringResources.LookupString(183896), valueConverter.CreatePropertyValue(widget.ColumnSpan)),
                CreateNamedProperty(StringResources.LookupString(183893), valueConverter.CreatePropertyValue(widget.RowSpan))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IEditRecordCell widget)
    {
        // The classes and a possible early exit come together from the helper, so its skip
        // decision is made before anything is registered.
        var (result, styleClasses) = CalculateEditRecordCellClasses(widget);
        if (result == VisitorResult.SkipNoExit)
        {
            // SkipNoExit is returned before any registration, so the cell produces no model and no
            // placeholder.
            return result;
        }

        string requiredClass = null;
        if (widget.Type == SingleRecordCellType.Value)
        {
            requiredClass = StringResources.LookupString(183932);
        }
        else if (widget.Type == SingleRecordCellType.Caption)
        {
            requiredClass = StringResources.LookupString(183917);
        }

        // Only Value and Caption cells can get a required class. CaptionValue cells skip the
        // pairing check.
        if (requiredClass != null)
        {
            //cells come in pairs: a caption followed by its value
            var row = (IEditRecordRow)widget.AsAbstractWidget.GetParent();
            // Cell at index 3 gives captionIndex 2, so cells 2 and 3 are checked. Cell at index 4
            // pairs with cell 5, but only when CountBiggerThan reports a cell after index 4.
            int index = row.Cells.IndexOf(widget);
            int captionIndex = index % 2 == 1 ? index - 1 : index;
            AbstractWidget captionCell = row.Cells.ElementAt(captionIndex).AsAbstractWidget;
            AbstractWidget valueCell = row.Cells.CountBiggerThan(captionIndex + 1) ? row.Cells.ElementAt(captionIndex + 1).AsAbstractWidget : null;
            // One mandatory widget anywhere under either cell of the pair marks both the caption
            // and the value cell.
            if (HasRequiredWidget(captionCell) || (valueCell != null && HasRequiredWidget(valueCell)))
            {
                styleClasses.Add(requiredClass);
            }
        }

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(183949), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(183949),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(183936), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(183966), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(183964), valueConverter.CreatePropertyValue(widget.VerticalAlignment)),
                CreateNamedProperty(StringResources.LookupString(183970), valueConverter.CreatePropertyValue(widget.GetCellEffectiveHeight())),
                CreateNamedProperty(StringResources.LookupString(183995), valueConverter.CreatePropertyValue(widget.GetCellEffectiveWidth())),
                CreateNamedProperty(StringResources.LookupString(183997), valueConverter.CreatePropertyValue(widget.ColumnSpan)),
                CreateNamedProperty(StringResources.LookupString(184010), valueConverter.CreatePropertyValue(widget.RowSpan))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);

        return VisitorResult.Continue;
    }

    /// <summary>
    /// Images use grid attributes like other form widgets.
    /// </summary>
    public override VisitorResult OnEnter(IImage widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184002), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184002),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(184004).ToLower(), GetImageSource(widget)),
                CreateNamedProperty(StringResources.LookupString(184024), new PropertyValue()
                {
                    valueKind = PropertyValueKind.Binary,
                    valueText = null
                }),
                CreateNamedProperty(StringResources.LookupString(184020), valueConverter.CreatePropertyValue(((IImageWidget)widget).Width.TryGetPreviewText(true))),
                CreateNamedProperty(StringResources.LookupString(184046), valueConverter.CreatePropertyValue(widget.Height.TryGetPreviewText(true))),
                CreateNamedProperty(StringResources.LookupString(184039), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(184061), styleClasses)))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);

        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IListBox widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(184051), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(184051),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(182539), valueConverter.CreatePropertyValue(widget.SelectionMode)),
                CreateNamedProperty(StringResources.LookupString(182533), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(182547), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(182545), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter(IInputPassword widget)
    {
        GridAttributes gridAttributes = GetGridAttributes(widget);
        var widgetProperties = ToWidgetProperties(widget.ExtendedProperties);

        HashSet<string> styleClasses = GetClasses(widget, gridAttributes);
        RegisterWidget(WidgetKind.Element, StringResources.LookupString(182569), false);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(182569),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(182563), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(182585), styleClasses))),
                CreateNamedProperty(StringResources.LookupString(182591), valueConverter.CreatePropertyValue(StringResources.LookupString(182578))),
                CreateNamedProperty(StringResources.LookupString(182601), valueConverter.CreatePropertyValue(GetSize(widget))),
                CreateNamedProperty(StringResources.LookupString(182604), valueConverter.CreatePropertyValue(WidgetExtensions.GetVisiblePropertyValue(widget)))
            },
            widgetProperties.ToArray(), widget.AsAbstractWidget.CustomStyle, gridAttributes);
        return VisitorResult.Continue;
    }

    #region AuxMethods

    private VisitorResult EnterRow(IAbstractRow widget)
    {
        // Shared by header and data rows, after each has opened its own placeholder.
        HashSet<string> styleClasses = GetClasses(widget);

        RegisterWidget(WidgetKind.Element, StringResources.LookupString(182596), true);
        AddWidget(widget, WidgetKind.Element, StringResources.LookupString(182596),
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(182616), valueConverter.CreatePropertyValue(string.Join(StringResources.LookupString(182614), styleClasses)))
            },
            ToWidgetProperties(widget.ExtendedProperties).ToArray(), widget.AsAbstractWidget.CustomStyle, null, false);
        // This second placeholder is named by the row's tag and nests after the row model.
        AddPlaceholder(valueConverter.NormalizeText(widget.TagName), PlaceholderKind.Regular, null, null);
        return VisitorResult.Continue;
    }

    /// <summary>
    /// Returns computed properties, tuple-unpacked as the result and the classes (hash set of strings)
    /// </summary>
    private (VisitorResult, HashSet<string>) CalculateEditRecordCellClasses(IAbstractSingleRecordCell widget)
    {
        // A CaptionValue cell in a table with exactly one child widget produces nothing. The empty
        // set returned with SkipNoExit is never used by the caller.
        if (widget.Type == SingleRecordCellType.CaptionValue)
        {
            if (widget.GetParentTable<IAbstractSingleRecordTable>().AsAbstractWidget.GetChildWidgets().IsSingle())
            {
                return (VisitorResult.SkipNoExit, new HashSet<string>());
            }
        }

        var styleClasses = GetClasses(widget);

        //Only uses class styling if not showing both styling for caption and value
        if (widget.Type != SingleRecordCellType.CaptionValue && widget.CssClasses.IsEmpty() && widget.ColumnSpanIntValue == 1)
        {
            var parentTable = widget.GetParentTable<IAbstractSingleRecordTable>();
            if (widget.Type == SingleRecordCellType.Caption)
            {
                // The caption style is added as one class, not split. A value like "x y" stays one
                // entry, whereas the value style below is split on spaces.
                styleClasses.Add(parentTable.GetDefaultCaptionStyle());
            }
            else
            {
                styleClasses.AddRange(StringUtils.SafeSplit(parentTable.GetDefaultValueStyle(), ' '));
            }
        }

        return (VisitorResult.Continue, styleClasses);
    }

    private static bool HasRequiredWidget(AbstractWidget widget)
    {
        // The widget counts as required only when it supports Mandatory and that is a literal
        // true.
        if (widget is IWidgetWithMandatory mandatoryAbleWidget && mandatoryAbleWidget.Mandatory.AsBooleanLiteral() == true)
        {
            return true;
        }

        // Otherwise the search recurses depth-first through all descendants. Any stops at the
        // first required one found.
        return widget.GetChildWidgets().Any(HasRequiredWidget);
    }

    private void AddWidget(IWidget widget, WidgetKind kind, string componentName, WidgetProperty[] properties, WidgetProperty[] extendedProperties, string customStyle = null, GridAttributes gridAttributes = null, bool isInline = false)
    {
        // A null or empty component name becomes an empty string without touching the descriptor.
        // Any other name is qualified as module name, a looked-up separator, then the component
        // name.
        AddWidgetModel(widget, kind,
            componentName.IsNullOrEmpty() ? string.Empty : customWidgetDescriptor.Value.WidgetRenderingDefinition.ModuleName + StringResources.LookupString(182612) + componentName,
            properties, extendedProperties, customStyle, gridAttributes, isInline);
    }

    private void RegisterWidget(WidgetKind kind, string componentName, bool hasContent)
    {
        // Every registration resolves the descriptor, so the first one triggers the plugin lookup.
        var renderingDefinition = customWidgetDescriptor.Value.WidgetRenderingDefinition;
        // The definition key is the qualified name. The bare component name, the script file names
        // and the style file name come along so the component and its assets can be registered
        // together.
        RegisterWidgetDefinition(kind, renderingDefinition.ModuleName + StringResources.LookupString(182634) + componentName, componentName,
            renderingDefinition.JavascriptFileNames, renderingDefinition.CssFileName, hasContent);
    }

    private static HashSet<string> GetClasses(IWidget widget, GridAttributes gridAttributes = null)
    {
        // The map is rebuilt on every call, so the returned set belongs to the caller, who may
        // change it freely. A missing key yields a new empty set.
        var styleClasses = ((IReadOnlyDictionary<string, HashSet<string>>)BuildCssClassMap(widget)).GetValueOrDefault(StringResources.LookupString(182632), new HashSet<string>());
        if (gridAttributes != null && gridAttributes.classes != null)
        {
            // Example: classes {a, col-1} with grid classes {col-1} leave {a}. Without grid
            // attributes, or when they carry no classes, nothing is removed.
            styleClasses.RemoveWhere(x => gridAttributes.classes.Contains(x));
        }
        return styleClasses;
    }

    private static Dictionary<string, HashSet<string>> BuildCssClassMap(IWidget widget)
    {
        var classMap = new Dictionary<string, HashSet<string>>();
        // A null widget gives an empty map, so GetClasses then returns an empty set.
        if (widget == null)
        {
            return classMap;
        }

        if (widget is IHtmlElement htmlElement)
        {
            // The element's classes are stored under two keys. The second holds a separate copy,
            // so adding grid classes to it leaves the first entry unchanged.
            HashSet<string> cssClasses = htmlElement.CssClasses.LegacyToHashSet();
            classMap.Add(StringResources.LookupString(182733), cssClasses);
            classMap.Add(StringResources.LookupString(182744), new HashSet<string>(cssClasses));
        }

        IEnumerable<string> gridClasses = new string[0];
        if (widget is IGridChildWidget gridChildWidget)
        {
            // The indexer below expects the combined entry from the HTML-element step. A grid
            // child that is not an IHtmlElement makes it throw KeyNotFoundException.
            gridClasses = gridChildWidget.GridLayout.GetGridCssClasses();
            classMap.Add(StringResources.LookupString(182762), gridClasses.LegacyToHashSet());
            classMap[StringResources.LookupString(182744)].AddRange(gridClasses);
            // With the three looked-up classes named A, B and C in order, an entry holding C and
            // either A or B loses B and C. {A, C} becomes {A}, {B, C} becomes empty, and {C} alone
            // stays.
            foreach (var entry in classMap)
            {
                if ((entry.Value.Contains(StringResources.LookupString(182758)) || entry.Value.Contains(StringResources.LookupString(182769)))
                    && entry.Value.Contains(StringResources.LookupString(182280)))
                {
                    entry.Value.Remove(StringResources.LookupString(182769));
                    entry.Value.Remove(StringResources.LookupString(182280));
                }
            }
        }

        // Widgets without extended properties keep the map as built so far.
        if (!(widget is IObjectWithExtendedProperties widgetWithExtendedProperties))
        {
            return classMap;
        }

        // Only the first extended property whose attribute name matches case-insensitively is
        // used.
        var classProperty = widgetWithExtendedProperties.ExtendedProperties.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(x.AttributeName, StringResources.LookupString(182731)));
        if (classProperty == null)
        {
            return classMap;
        }

        // A class attribute that is not a text literal, or is empty, leaves the map unchanged.
        string extendedClasses = classProperty.Value.AsTextLiteral();
        if (StringUtils.IsEmpty(extendedClasses))
        {
            return classMap;
        }

        // A non-empty class attribute replaces the element's own classes: one entry is dropped and
        // one is added holding the split attribute text. The combined entry is rebuilt as
        // attribute classes plus grid classes.
        classMap.Remove(StringResources.LookupString(182733));
        classMap.Add(StringResources.LookupString(182298), new HashSet<string>(StringUtils.SafeSplit(extendedClasses, ' ')));
        classMap[StringResources.LookupString(182744)] = new HashSet<string>(StringUtils.SafeSplit(extendedClasses, ' ').Concat(gridClasses));
        return classMap;
    }

    private IEnumerable<string> GetComboBoxOptions(IComboBox widget)
    {
        // Only the concrete ComboBox model type has options. Any other IComboBox yields nothing.
        var comboBox = widget as ServiceStudio.Model.WebWidgets.ComboBox;
        if (comboBox == null)
        {
            yield break;
        }

        // Special-list labels come first, in list order.
        if (!comboBox.SpecialList.IsEmpty())
        {
            foreach (SpecialListEntry entry in comboBox.SpecialList)
            {
                yield return entry.Label;
            }
        }

        // Static entity options follow only when the source record is a static entity. For other
        // sources the sequence ends after the special list.
        var entity = comboBox.SourceAttributeRecord as AbstractEntity;
        if (entity == null || !entity.IsStaticEntity)
        {
            yield break;
        }

        foreach (string option in GetStaticEntityOptions(entity, (AbstractEntityAttribute)comboBox.SourceAttribute))
        {
            yield return option;
        }
    }

    private static IEnumerable<string> GetStaticEntityOptions(AbstractEntity entity, AbstractEntityAttribute attribute)
    {
        // Nothing runs until the result is enumerated, because every step below is a deferred LINQ
        // query.
        IEnumerable<AbstractStaticRecord> records = entity.GetStaticRecords();
        if (entity.GetIsActive() != null)
        {
            // When the entity has an active attribute, inactive records are dropped. A missing or
            // non-literal value counts as inactive, and Single throws unless each record has
            // exactly one value for that attribute.
            records = records.Where(record =>
            {
                AbstractAttributeValue isActiveValue = record.GetAttributeValues().Single(x => ReferenceEquals(x.GetAttribute(), entity.GetIsActive()));
                return ((AbstractExpression)isActiveValue.GetValuePropertyDescriptor().GetValue(isActiveValue)).AsBooleanLiteral().GetValueOrDefault();
            });
        }
        // Records are sorted by their own comparison, so the record type must be comparable.
        // Otherwise enumeration throws.
        records = records.OrderBy(record => record);

        if (attribute == null)
        {
            // With no source attribute, the entity's label attribute is used instead.
            attribute = entity.GetLabel();
        }

        IEnumerable<string> options;
        if (attribute != null)
        {
            options = records.Select(record =>
            {
                // Each record must hold exactly one value for the chosen attribute, or Single
                // throws. A missing expression yields null, which the final filter drops.
                AbstractAttributeValue attributeValue = record.GetAttributeValues().Single(x => ReferenceEquals(x.GetAttribute(), attribute));
                var expression = (AbstractExpression)attributeValue.GetValuePropertyDescriptor().GetValue(attributeValue);
                return expression != null ? expression.TryGetPreviewText(true) : null;
            });
        }
        else
        {
            // With neither a source attribute nor a label, record names are used as options.
            options = records.Select(record => record.Name);
        }

        // Empty options are removed, so a record with a blank label never becomes the placeholder.
        return options.Where(option => !StringUtils.IsEmpty(option));
    }

    private static string GetSize(IGridChildWidget widget)
    {
        // An empty width yields no size at all.
        if (StringUtils.IsEmpty(widget.Width))
        {
            return null;
        }

        // Whitespace is removed first, so "12 " plus the suffix with spaces in between still
        // matches.
        string width = StringUtils.WithoutWhiteSpace(widget.Width);
        if (!width.EndsWith(StringResources.LookupString(182650)))
        {
            return null;
        }

        int size;
        // The suffix's length is cut off and the rest parsed as an int. "007" gives "7", "-3"
        // gives "-3", and "12.5" gives null.
        if (int.TryParse(StringUtils.RightCut(width, StringResources.LookupString(182650).Length), out size))
        {
            return size.ToString();
        }
        return null;
    }

    private PropertyValue GetImageSource(IImage widget)
    {
        string source = null;
        PropertyValueKind kind = PropertyValueKind.Binary;
        // The implicit reference conversion is all that fills imageWidget, so it is null only when
        // widget is null.
        IImageWebWidget imageWidget = widget;

        // External images use their URL only if it is a text literal that parses as a URI.
        // Otherwise the source stays null and the kind stays Binary.
        if (imageWidget != null && imageWidget.Type == ImageType.External)
        {
            Uri url;
            if (TryGetUri(imageWidget.URL, out url))
            {
                kind = PropertyValueKind.Text;
                source = url.ToString();
            }
        }
        else if (widget.ActualImage != null)
        {
            // Stored images register their bytes in the stylesheet store, and the source text is
            // produced from the same bytes.
            byte[] binary = widget.ActualImage.Binary;
            stylesheetStore.StoreBytes(widget, binary);
            source = stylesheetStore.ToStringFromBytes(binary);
        }

        // A widget with neither a usable URL nor an image yields a Binary value with null text.
        return new PropertyValue()
        {
            valueKind = kind,
            valueText = source
        };
    }

    private static bool TryGetUri(AbstractExpression expression, out Uri uri)
    {
        if (expression != null && expression.IsTextLiteral())
        {
            // Relative and absolute URIs both count. A non-literal expression, or null, fails and
            // sets uri to null.
            return Uri.TryCreate(expression.AsTextLiteral(), UriKind.RelativeOrAbsolute, out uri);
        }

        uri = null;
        return false;
    }

    #endregion AuxMethods
}

/// <summary>
/// Holds the text helper used by OnEnter(IText).
/// </summary>
internal static class HtmlTextExtensions
{
    /// <summary>
    /// Every space that follows another space becomes a no-break space, so the spacing of the text
    /// survives when it is shown as HTML, which collapses runs of spaces.
    /// </summary>
    internal static string FixHtmlSpaces(this string text)
    {
        // Each input character yields exactly one output character, so the input length is the
        // exact capacity.
        var builder = new System.Text.StringBuilder(text.Length);
        // Starting with a non-space means a leading single space stays a normal space.
        char previous = '\0';
        foreach (char c in text)
        {
            // previous tracks the input, not the output, so every space after the first in a run
            // becomes a no-break space. Three spaces become one space and two no-break spaces. A
            // null text throws here.
            builder.Append(c == ' ' && previous == ' ' ? '\u00A0' : c);
            previous = c;
        }
        return builder.ToString();
    }
}
