/*
 * Walks a widget owner's tree through visitor callbacks and turns each widget into a WidgetModel
 * nested under named placeholder slots, then packages these models into a ContentTreeModel for the
 * preview. A stack of frames tracks nesting: entering a widget appends its model to the last slot
 * of the current frame and pushes a new frame, and leaving it pops that frame and turns the
 * frame's slots into the model's placeholders. Along the way it registers one widget definition
 * per module name and display toggles per widget, and records the client web blocks that instances
 * refer to. BuildContentTree then visits each recorded block body with a child builder. Child
 * builders share the definition and toggle dictionaries with their parent, so all their
 * registrations end up in one result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Presenter;
using ServiceStudio.UIProviders;
using ServiceStudio.View;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using PropertyType = BridaNia.Model.Plugins.PropertyType;

/// <summary>
/// Visits a widget tree and builds the content tree model used to render its preview.
/// </summary>
internal class WidgetTreeBuilder : RecursiveWidgetVisitor
{
    #region Properties

    public const string DEFAULT_CHILDREN_COLLECTION_NAME = "default";

    /// <summary>
    /// True only for builders made by the protected copy constructor, which are the ones that visit
    /// block bodies; it turns off resize handles and switches if-branch handling to the visibility
    /// rules in VisitIfBranch.
    /// </summary>
    protected readonly bool isChildVisitor;

    protected readonly IPropertyValueFactory valueConverter;

    /// <summary>
    /// Blocks referenced by instances seen by this builder, keyed by block key. Each builder has
    /// its own dictionary, so BuildContentTree can read which blocks a given block body uses.
    /// </summary>
    protected readonly Dictionary<string, IWebBlock> webBlocks;

    protected readonly IExpressionTextFormatter expressionRenderer;

    protected readonly IByteArrayConverter stylesheetStore;

    private readonly bool _expandIfs;

    private readonly IWidgetErrorStateProvider _widgetErrorStateProvider;

    private readonly IWidgetDecorationProvider _widgetCssClassesService;

    /// <summary>
    /// Nesting stack: the bottom frame is pushed by OnEnter(IWidgetOwner) and is never popped here,
    /// each non-placeholder widget pushes one frame, and OnExit(IWidget) pops it.
    /// </summary>
    protected readonly Stack<WidgetFrame> frames = new();

    /// <summary>
    /// Keyed by module name and shared by reference with child builders, so a module met only
    /// inside a block body is still exported once.
    /// </summary>
    private readonly Dictionary<string, WidgetDefinition> _widgetDefinitions;

    private readonly Dictionary<string, WidgetDisplayTogglesValues> _widgetDisplayTogglesValues;

    /// <summary>
    /// Only the root constructor creates this index, so child builders keep it null and block-body
    /// widgets are never indexed.
    /// </summary>
    private readonly Dictionary<string, WidgetModel> _wigetsIndex;

    /// <summary>
    /// Lazy fields belong to the instance, so each builder, root or child, resolves the descriptor
    /// once, on its first text widget.
    /// </summary>
    private readonly Lazy<ITextDescriptor> _textDescriptor =
        new(() => GetDescriptor<ITextDescriptor>(StringResources.LookupString(185251)));

    private readonly Lazy<IPlaceholderDescriptor> _placeholderDescriptor =
        new(() => GetDescriptor<IPlaceholderDescriptor>(StringResources.LookupString(185254)));

    /// <summary>
    /// Built-in properties skipped when building custom widget properties. Their values still reach
    /// the model through GetGridAttributes, which fills marginLeft and width.
    /// </summary>
    private static readonly IPropertyDescriptor[] excludedBuiltInPropertyDescriptors = new IPropertyDescriptor[]
    {
        CustomWidget.WidthPropertyDescriptor,
        CustomWidget.MarginLeftPropertyDescriptor
    };

    #endregion

    #region Constructor

    /// <summary>
    /// Root builder: it owns fresh definition, toggle and widget-index dictionaries and uses the
    /// given error-state provider.
    /// </summary>
    internal WidgetTreeBuilder(IPropertyValueFactory valueConverter,
        IByteArrayConverter stylesheetStore,
        IExpressionTextFormatter expressionRenderer,
        IWidgetErrorStateProvider widgetErrorStateProvider,
        IWidgetDecorationProvider widgetCssClassesService,
        bool expandIfs)
    {
        this.valueConverter = valueConverter;
        this.stylesheetStore = stylesheetStore;
        _widgetCssClassesService = widgetCssClassesService;
        _widgetErrorStateProvider = widgetErrorStateProvider;
        this.expressionRenderer = expressionRenderer;
        _expandIfs = expandIfs;

        webBlocks = new Dictionary<string, IWebBlock>();
        _widgetDefinitions = new Dictionary<string, WidgetDefinition>();
        _widgetDisplayTogglesValues = new Dictionary<string, WidgetDisplayTogglesValues>();
        _wigetsIndex = new Dictionary<string, WidgetModel>();
    }

    /// <summary>
    /// Child builder for a block body. It reuses the parent's converters and shared dictionaries,
    /// but keeps its own webBlocks and frames. It leaves the widget index unset and reports every
    /// widget's error state through DefaultErrorStateProvider, which always gives None.
    /// </summary>
    protected WidgetTreeBuilder (WidgetTreeBuilder parent)
    {
        valueConverter = parent.valueConverter;
        stylesheetStore = parent.stylesheetStore;
        expressionRenderer = parent.expressionRenderer;
        _expandIfs = parent._expandIfs;
        isChildVisitor = true;

        webBlocks = new Dictionary<string, IWebBlock>();

        _widgetCssClassesService = parent._widgetCssClassesService;
        _widgetErrorStateProvider = DefaultErrorStateProvider.Default;

        _widgetDefinitions = parent._widgetDefinitions;
        _widgetDisplayTogglesValues = parent._widgetDisplayTogglesValues;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Visits the Widget root.
    /// </summary>
    /// <returns> 
    /// A new content tree, with all the visited nodes and the blocks used by them.
    /// </returns>
    public ContentTreeInfo BuildContentTree (IWidgetOwner widgetOwner)
    {
        // After this call the root frame's first placeholder holds the top-level widgets, and
        // webBlocks holds the blocks used directly by the owner.
        Visit(widgetOwner);

        List<BlockModel> exportedBlocks = new();

        // Visit the body of the blocks used in the page (that may use other blocks themselves).
        var webBlocksToVisit = new Queue<IWebBlock>(webBlocks.Values);
        // Marks the starting blocks as seen before any body is visited. A block reached again
        // through nesting is therefore never queued twice, so cycles end: if A uses B and B uses
        // A, visiting B finds A already in the set.
        var blocksVisited = new HashSet<IWebBlock>(webBlocksToVisit);

        while (webBlocksToVisit.Any())
        {
            var webBlock = webBlocksToVisit.Dequeue();
            // Each block body gets a fresh child builder, so its frames and its webBlocks start
            // empty and its generated widgets are only that block's own.
            var blockVisitor = CreateVisitor();
            blockVisitor.Visit(webBlock);

            foreach (IWebBlock nestedWebBlock in blockVisitor.webBlocks.Select(kv => kv.Value))
            {
                if (blocksVisited.Add(nestedWebBlock))
                {
                    // If we have not visited this block yet, add it to the queue so that we visit it
                    webBlocksToVisit.Enqueue(nestedWebBlock);
                }
            }

            // The block's stylesheet is exported only when its effective value is non-empty;
            // otherwise an empty array is used.
            exportedBlocks.Add(
                new BlockModel
                {
                    key = GetBlockKey(webBlock),
                    children = blockVisitor.GetGeneratedWidgets(),
                    stylesheets = IsStyleSheetEmpty(webBlock.StyleSheet)
                        ? Array.Empty<StylesheetModel>()
                        : new [] { GetWebStyleSheetModel(webBlock.StyleSheet, stylesheetStore)},
                    generation = webBlock.AsAbstractObject.ViewGeneration
                });
        }

        var cssStyleSheets = new List<StylesheetModel>();
        // Only owners that are IWebWidgetOwner contribute stylesheets, and empty ones are filtered
        // out.
        foreach (ICssStyleSheet cssStyleSheet in GetCssStyleSheets(widgetOwner))
        {
            cssStyleSheets.Add(GetWebStyleSheetModel(cssStyleSheet, stylesheetStore));
        }

        // Definitions and toggles include everything registered by child builders, because the
        // dictionaries are shared. The widget index holds root-tree widgets only.
        return new ContentTreeInfo(
            new ContentTreeModel
            {
                widgetDefinitions = GetWidgetDefinitions(),
                widgetDisplayToggles = GetWidgetDisplayTogglesValues(),
                stylesheets = cssStyleSheets.ToArray(),
                blocks = exportedBlocks.ToArray(),
                widgets = GetGeneratedWidgets()
            },
            _wigetsIndex);
    }

    #endregion

    #region Private Static Methods

    private static TDescriptor GetDescriptor<TDescriptor>(string descriptorName) where TDescriptor : ICustomWidgetDescriptor
    {
        // Asserts the descriptor is set but still returns whatever the factory gave, so callers
        // handle null (the text and placeholder visits abort their subtree then).
        var descriptor = WidgetFactory.Instance.GetWidgetDescriptor<TDescriptor>();
        ServiceStudio.CrashAPI.DebugExtensions.ShouldBeSet(descriptor, descriptorName + StringResources.LookupString(184429), ExceptionType.Assertion);
        return descriptor;
    }

    private static IEnumerable<ICssStyleSheet> GetCssStyleSheets (IWidgetOwner widgetOwner)
    {
        return widgetOwner is IWebWidgetOwner webWidgetOwner
            ? GetCssStyleSheets(webWidgetOwner)
            : Enumerable.Empty<ICssStyleSheet>();
    }

    private static IEnumerable<ICssStyleSheet> GetCssStyleSheets (IWebWidgetOwner webWidgetOwner)
    {
        return webWidgetOwner.GetWebStyleSheets(false).Where(styleSheet => !IsStyleSheetEmpty(styleSheet));
    }

    private static bool IsStyleSheetEmpty (ICssStyleSheet cssStyleSheet)
    {
        // Emptiness is judged on EffectiveValue, while GetWebStyleSheetModel serializes
        // DesignTimeValue.
        return cssStyleSheet.EffectiveValue.IsNullOrEmpty();
    }

    private static StylesheetModel GetWebStyleSheetModel(
        ICssStyleSheet cssStyleSheet,
        IByteArrayConverter stylesheetStore)
    {
        // The URL is derived from the UTF-8 bytes by the store, and the same bytes are stored
        // against the stylesheet object, so the returned URL and the stored content come from one
        // encoding.
        var bytes = Encoding.UTF8.GetBytes(cssStyleSheet.DesignTimeValue);

        var url = stylesheetStore.ToStringFromBytes(bytes);

        stylesheetStore.StoreBytes(cssStyleSheet, bytes);

        return new StylesheetModel
        {
            key = GetStyleSheetKey(cssStyleSheet),
            url = url
        };
    }

    private static bool HasPlaceholder(ICustomWidget customWidget)
    {
        return customWidget.CustomWidgetDescriptor.Placeholders.Any();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Virtual so subclasses can supply their own child builder type for block bodies.
    /// </summary>
    protected virtual WidgetTreeBuilder CreateVisitor()
    {
        return new WidgetTreeBuilder(this);
    }

    protected static WidgetProperty CreateProperty(string name, PropertyValue value)
    {
        return new()
        {
            name = name,
            value = value
        };
    }

    protected WidgetProperty CreateNamedProperty(string name, PropertyValue value)
    {
        // Only the name is normalized; CreateProperty uses names exactly as given.
        return CreateProperty(valueConverter.NormalizeText(name), value);
    }

    protected static string GetWidgetKey(IWidget widget)
    {
        return WidgetExtensions2.GetObjectKeyString(widget);
    }

    protected static string GetBlockKey(IWebBlock webBlock)
    {
        return webBlock.ObjectKey.ToString();
    }

    protected static string GetStyleSheetKey(ICssStyleSheet cssStyleSheet)
    {
        return cssStyleSheet.AbsoluteKey.ToString();
    }

    #endregion

    #region Private Methods

    private WidgetDefinition[] GetWidgetDefinitions()
    {
        return _widgetDefinitions.Values.ToArray();
    }

    private WidgetDisplayTogglesValues[] GetWidgetDisplayTogglesValues()
    {
        return _widgetDisplayTogglesValues.Values.ToArray();
    }

    private WidgetModel[] GetGeneratedWidgets()
    {
        // Peeks at the bottom frame left after the visit. This assumes the visit ended with every
        // widget frame popped, so the root frame is on top.
        var parentFrame = frames.Peek();

        // The root frame gets exactly one placeholder in OnEnter(IWidgetOwner), so its children
        // are the top-level widgets.
        return parentFrame.Placeholders.First().Children.ToArray();
    }

    private void Visit(IWidgetOwner widgetOwner)
    {
        widgetOwner.Accept(this);
    }

    private void AddWidgetModel(IWidget widget, WidgetKind kind, string moduleName, params WidgetProperty[] properties)
    {
        AddWidgetModel(widget, kind, moduleName, properties, null, null, null, false);
    }

    /// <summary>
    /// Builds the model for one widget and attaches it to the current frame. For a real widget it
    /// appends the model to the frame's last placeholder and pushes a frame for the widget's own
    /// slots. With isPlaceholder set it only indexes the model and returns, so no frame is pushed
    /// and no OnExit pop is expected.
    /// </summary>
    protected void AddWidgetModel(IWidget widget, WidgetKind kind, string moduleName,
        WidgetProperty[] properties, WidgetProperty[] extendedProperties,
        string customStyle = null, GridAttributes gridAttributes = null,
        bool isPlaceholder = false)
    {
        var sDesignWidget = widget.AsAbstractWidget;

        var showResizeHandles = false;

        var icon = new WidgetIcon();

        // Three icon sources, in order: an embedded binary icon with no URL is stored and served
        // by a generated path, marked as a custom resource; a design-mode widget uses the icon for
        // its current mode; otherwise the icon URL is used as is.
        if (!sDesignWidget.Icon.IsEmpty() && StringUtils.IsEmpty(sDesignWidget.Icon.URL))
        {
            icon.path = stylesheetStore.ToStringFromBytes(sDesignWidget.Icon.Binary);
            stylesheetStore.StoreBytes(widget, sDesignWidget.Icon.Binary);
            icon.isCustomResource = true;
        }
        else if (widget is IWidgetWithDesignMode widgetWithDesignMode)
        {
            icon.path = sDesignWidget.GetDesignModeIcon(widgetWithDesignMode.DesignMode).URL;
        }
        else
        {
            icon.path = sDesignWidget.Icon.URL;
        }

        var actionIcon = new WidgetIcon();
        var dataSource = WidgetExtensions.GetWidgetDataSource(sDesignWidget);

        if (dataSource != null && !dataSource.Icon.IsEmpty())
        {
            actionIcon.path = dataSource.Icon.URL;
        }

        extendedProperties = GetExtendedProperties(widget, extendedProperties);

        // Resize handles are offered only in the root tree, and only for grid children whose
        // layout supports width in columns.
        if (!isChildVisitor
            && sDesignWidget is IGridChildWidget gridChildWidget)
        {
            showResizeHandles = gridChildWidget.GridLayout.SupportsWidthInCols;
        }

        var currentFrame = frames.Peek();

        var id = GetWidgetKey(widget);

        var widgetModel = new WidgetModel
        {
            name = moduleName,
            widgetKind = kind,

            decorations = _widgetCssClassesService.GetWidgetDecorations(sDesignWidget),
            description = sDesignWidget.GetDescription(false),
            displayName = sDesignWidget.DisplayName,

            icon = icon,
            actionIcon = actionIcon,

            generation = Math.Max(sDesignWidget.ViewGeneration, sDesignWidget.SelfPreviewGeneration),
            childrenGeneration = Math.Max(sDesignWidget.ChildrenPreviewGeneration, sDesignWidget.ChildCollectionsPreviewGeneration),

            id = id,

            properties = properties,
            extendedProperties = extendedProperties,
            gridProperties = gridAttributes,

            customStyle = customStyle,
            errorState = _widgetErrorStateProvider.GetWidgetErrorState(sDesignWidget),
            isResizable = showResizeHandles,
            containsBlockPlaceholders = false,
            canBeDeleted = WidgetExtensions.CanBeDeleted(widget)
        };

        WidgetExtensions2.SetWidget(widgetModel, widget);

        // The parent key is the owner of the slot being filled. Slots without an owner, such as
        // if-branch slots, have a null key; a custom placeholder's own slot has its own id. In
        // both cases the frame's widget key is used instead. So a custom placeholder widget is
        // parented to the enclosing custom widget, not to itself.
        var parentKey = currentFrame.Placeholders.LastOrDefault()?.WidgetKey;

        if (parentKey is null || parentKey == id)
        {
            parentKey = currentFrame.WidgetKey;
        }

        WidgetExtensions2.SetWidgetKey(widgetModel, parentKey);

        if(_wigetsIndex is not null)
        {
            _wigetsIndex[id] = widgetModel;
        }

        if (isPlaceholder)
        {
            return;
        }

        var placeholders = currentFrame.Placeholders;

        // A non-placeholder widget needs an open slot in the current frame. If none exists the
        // assertion reports it, and Last() on the empty list throws.
        ServiceStudio.CrashAPI.DebugExtensions.ShouldNotBeEmpty(placeholders,
            (currentFrame.Widget?.name ?? StringResources.LookupString(184462)) + StringResources.LookupString(184449),
            ExceptionType.Assertion);

        placeholders.Last().Children.Add(widgetModel);

        frames.Push(new WidgetFrame { WidgetKey = id, Widget = widgetModel });
    }

    /// <summary>
    /// Opens a named slot in the current frame, and later widgets go into the last slot opened.
    /// When an owner is given, its model is indexed but not nested, except for ArgumentContents,
    /// where the owner already has its own model and frame.
    /// </summary>
    protected void AddPlaceholder (string placeholderModuleName, PlaceholderKind kind = PlaceholderKind.Contents, IWidget owner = null, bool? isVisible = null)
    {
        var currentPlaceholders = frames.Peek().Placeholders;

        var placeholderEntry = new PlaceholderEntry
        {
            WidgetKey = owner != null ? GetWidgetKey(owner) : null,
            Name = placeholderModuleName,
            Kind = kind,
            Widget = owner,
            IsVisibleOverride = isVisible
        };

        currentPlaceholders.Add(placeholderEntry);

        if (owner != null && kind != PlaceholderKind.ArgumentContents)
        {
            AddWidgetModel(owner, WidgetKind.Placeholder, null, null, null, null, null, true);
        }
    }

    protected void RegisterWidgetDefinition(WidgetKind moduleKind, string moduleName, string componenetName, string[] javascriptFileNames, string cssFileName, bool supportsChildren)
    {
        // The first registration for a module name wins; later calls with the same name are
        // ignored even if their other arguments differ.
        if (!_widgetDefinitions.ContainsKey(moduleName))
        {
            _widgetDefinitions.Add(moduleName, new WidgetDefinition
            {
                kind = moduleKind,
                scriptsUrls = javascriptFileNames,
                stylesheetUrl = cssFileName,
                className = componenetName,
                moduleName = moduleName,
                supportsChildrenWidgets = supportsChildren
            });
        }
    }

    protected void RegisterDisplayToggle(string id, DesignMode displayToggleValue)
    {
        // The first value registered for an id is kept.
        if (!_widgetDisplayTogglesValues.ContainsKey(id))
        {
            _widgetDisplayTogglesValues.Add(id, new WidgetDisplayTogglesValues
            {
                id = id,
                displayToggleValue = (int)displayToggleValue
            });
        }
    }

    public virtual WidgetProperty[] GetExtendedProperties (IWidget widget, WidgetProperty[] currentExtendedProperties)
    {
        // When ifs are expanded, two properties are appended after any given ones: the object
        // kind's tag name and the widget's safe display name. A null input is treated as an empty
        // array. Otherwise the input is returned unchanged, which may be null.
        if (_expandIfs)
            return (currentExtendedProperties ?? new WidgetProperty[0])
            .Concat(YieldExtendedProperties(widget))
            .ToArray();

        return currentExtendedProperties; 
    }

    public virtual IEnumerable<WidgetProperty> YieldExtendedProperties (IWidget widget)
    {
        yield return CreateProperty(StringResources.LookupString(185281),
            valueConverter.CreatePropertyValue(widget.AsAbstractObject.AbstractObjectKind.TagName));
        yield return CreateProperty(StringResources.LookupString(185311),
            valueConverter.CreatePropertyValue(widget.SafeDisplayName()));
    }

    public override VisitorResult OnEnter(IWidgetOwner widgetOwner)
    {
        // Pushes the bottom frame with one slot; GetGeneratedWidgets later reads the top-level
        // widgets from this slot.
        frames.Push(new WidgetFrame());
        AddPlaceholder(StringResources.LookupString(184486));

        return base.OnEnter(widgetOwner);
    }

    public override void OnExit(IWidget widget)
    {
        base.OnExit(widget);

        // Pops the frame pushed by AddWidgetModel for this widget; the assertion checks the enter
        // and exit calls stayed paired.
        var currentFrame = frames.Pop();

        ServiceStudio.CrashAPI.DebugExtensions.ShouldBeEqualTo(currentFrame.Widget.id, GetWidgetKey(widget),
            StringResources.LookupString(184510) + WidgetExtensions2.GetWidget(currentFrame.Widget).ToLogInfo()
            + StringResources.LookupString(185122) + widget.ToLogInfo(),
            ExceptionType.Assertion);

        if (currentFrame.Placeholders.Count > 0)
        {
            // The total slot count is passed along so that, without an override, a slot counts as
            // visible when its widget has more than one slot.
            currentFrame.Widget.placeholders = currentFrame.Placeholders
                .Select(placeholder => placeholder.ToProvider(currentFrame.Placeholders.Count))
                .ToArray();
        }
    }

    public override VisitorResult OnEnter(IText widget)
    {
        var allowedTextDescriptor = _textDescriptor.Value;

        if (allowedTextDescriptor == null)
        {
            // No registered text descriptor means nothing can render this widget, so it and its
            // subtree are skipped.
            return VisitorResult.AbortSubtree;
        }

        var widgetRenderingDefinition = allowedTextDescriptor.WidgetRenderingDefinition;

        RegisterWidgetDefinition(WidgetKind.Builtin,
            widgetRenderingDefinition.ModuleName,
            widgetRenderingDefinition.ComponentName,
            widgetRenderingDefinition.JavascriptFileNames,
            widgetRenderingDefinition.CssFileName,
            false);

        var customProperties = ToWidgetProperties(widget.ExtendedProperties);

        // First we visit the widget's properties..
        AddWidgetModel(widget, WidgetKind.Builtin, null,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(185144), valueConverter.CreatePropertyValue(((IWidgetWithEditableText)widget).Text ?? "")),
                CreateNamedProperty(StringResources.LookupString(185139), valueConverter.CreateTypedPropertyValue(widget.Style, PropertyType.StyleType))
            },
            customProperties.ToArray(), widget.AsAbstractWidget.CustomStyle);

        return VisitorResult.Continue;
    }
    #endregion
    #region Placeholder Related

    // IIf
    public override VisitorResult OnEnter (IIf widget)
    {
        return VisitIf(widget);
    }

    // IIfBranch
    public override VisitorResult OnEnter(IIfBranch widget)
    {
        return VisitIfBranch(widget);
    }
    #endregion

    #region Custom Widget Related

    public override VisitorResult OnEnter(ICustomWidget widget)
    {
        // Registers the widget's module, with children support when its descriptor declares
        // placeholders, and a display toggle only when more than one design mode is allowed.
        var widgetRenderingDefinition = widget.CustomWidgetDescriptor.WidgetRenderingDefinition;
        var moduleName = widgetRenderingDefinition.ModuleName;

        RegisterWidgetDefinition(WidgetKind.Service, moduleName, widgetRenderingDefinition.ComponentName,
            widgetRenderingDefinition.JavascriptFileNames,
            widgetRenderingDefinition.CssFileName, HasPlaceholder(widget));

        if (widget is IWidgetWithDesignMode widgetWithDesignMode && widgetWithDesignMode.ModesAllowed.Count() > 1)
        {
            RegisterDisplayToggle(GetWidgetKey(widget), widgetWithDesignMode.DesignMode);
        }

        var customWidgetExtProps = widgetRenderingDefinition.CustomizeProperties((IWidgetSignature)widget);
        var currentProperties = new Dictionary<string, WidgetProperty>();

        // Visit widget properties..
        foreach (AbstractProperty property in widget.CustomWidgetDescriptor.Properties)
        {
            PropertyValue propertyValue;

            // This one descriptor property always gets the constant value true, whatever the
            // widget holds.
            if (property.Name == StringResources.LookupString(185141))
            {
                propertyValue = valueConverter.CreatePropertyValue(true);
            }
            else
            {
                // Values from CustomizeProperties take precedence over the widget's own value for
                // both built-in and custom properties.
                var hasCustomProperty = customWidgetExtProps.TryGetValue(property.Name, out var value);

                if (property is BuiltInProperty)
                {
                    var propertyDescriptor = widget.AsAbstractObject.GetPropertyByName(property.Name);

                    //When the property descriptor is not found or is excluded, we ignore the property
                    if (propertyDescriptor == null || propertyDescriptor.IsOneOf<IPropertyDescriptor>(excludedBuiltInPropertyDescriptors))
                    {
                        continue;
                    }

                    value = hasCustomProperty ? value : propertyDescriptor.GetValue(widget);

                    propertyValue = valueConverter.CreatePropertyValue(value, propertyDescriptor.PropertyCSharpType);
                }
                else
                {
                    value = hasCustomProperty ? value : widget.AsAbstractObject.GetPropertyValue(property.Name);
                    propertyValue = valueConverter.CreateTypedPropertyValue(value, property.UnderlyingType);
                }
            }

            // Dictionary.Add throws if the descriptor lists the same property name twice.
            currentProperties.Add(property.Name, CreateNamedProperty(property.Name, propertyValue));
        }

        // Customized properties with no descriptor entry are appended after the descriptor
        // properties, so descriptor order comes first.
        currentProperties.AddRange(customWidgetExtProps.Where(pair => !currentProperties.ContainsKey(pair.Key))
            .Select(pair => new KeyValuePair<string, WidgetProperty>(pair.Key, CreateNamedProperty(pair.Key, valueConverter.CreatePropertyValue(pair.Value)))));

        // Visit widget extended properties..
        var customWidgetExtendedProps = widgetRenderingDefinition.CustomizeExtendedProperties((IWidgetSignature)widget);
        // Widget extended properties are dropped when the rendering definition supplies its own
        // value for the same attribute name; a null name is compared as an empty string. The
        // supplied values are appended afterwards, unnormalized.
        var widgetExtendedProperties = widget.ExtendedProperties.Where(prop => !customWidgetExtendedProps.ContainsKey(prop.AttributeName ?? ""));

        var allExtendedProperties = ToWidgetProperties(widgetExtendedProperties);

        allExtendedProperties.AddRange(customWidgetExtendedProps.Select(kv =>
            CreateProperty(kv.Key, valueConverter.CreatePropertyValue(kv.Value))));

        var gridAttributes = GetGridAttributes(widget);

        AddWidgetModel(widget, WidgetKind.Service, moduleName,
            currentProperties.Values.ToArray(),
            allExtendedProperties.ToArray(),
            ((IWidget)widget).AsAbstractWidget.CustomStyle, gridAttributes);

        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter (ICustomPlaceholderWidget widget)
    {
        // Opens a slot on the enclosing custom widget's frame, named by the normalized template
        // name. Iterator placeholders get their own kind.
        AddPlaceholder(valueConverter.NormalizeText(widget.TemplateName),
                widget.IsIteratorPlaceholder 
                    ? PlaceholderKind.IteratorContents 
                    : PlaceholderKind.Contents,
                widget, null);

        return VisitorResult.Continue;
    }

    /// <summary>
    /// No frame was pushed for this widget (AddWidgetModel ran with isPlaceholder), so nothing is
    /// popped on exit.
    /// </summary>
    public override void OnExit (ICustomPlaceholderWidget widget)
    {
    }
    #endregion

    #region InlineBlock PlaceHolder
    public override VisitorResult OnEnter (IWebBlockInstance widget)
    {
        string expressionText = null;
        string moduleName = null;

        // Only client web blocks are recorded and given a module name. Any other source leaves the
        // module name and expression null in the model.
        if (widget.SourceWebBlock is IClientWebBlock)
        {
            moduleName = GetBlockKey(widget.SourceWebBlock);

            if (moduleName != null)
            {
                // Keyed by block key, so many instances of one block record it once.
                if (!webBlocks.ContainsKey(moduleName))
                {
                    webBlocks.Add(moduleName, widget.SourceWebBlock);    
                }

                var expression = ((IWebBlock)widget.SourceWebBlock).OnRenderJavascript.Value;
                // Only instances that are also block instance widgets (the module's own instances)
                // carry the parameters the expression is evaluated with.
                expressionText = expression != null && widget is IWebBlockInstanceWidget blockInstanceWidget ? expressionRenderer.FormatExpression(expression, blockInstanceWidget) : null;
            }
        }

        // Registered for every instance, whatever the source block type.
        RegisterDisplayToggle(GetWidgetKey(widget), widget.DesignMode);

        AddWidgetModel(widget, WidgetKind.Inline, null,
            new WidgetProperty[]
            {
                CreateProperty(StringResources.LookupString(185165), valueConverter.CreatePropertyValue(moduleName)),
                CreateProperty(StringResources.LookupString(185156), valueConverter.CreateTextPropertyValue(expressionText)),
                CreateProperty(StringResources.LookupString(185175), valueConverter.CreatePropertyValue(StringResources.LookupString(185193)))
            });

        return VisitorResult.Continue;
    }

    #endregion

    #region Placeholder Related

    public override VisitorResult OnEnter (IPlaceholder widget)
    {
        var allowedPlaceholderDescriptor = _placeholderDescriptor.Value;

        if (allowedPlaceholderDescriptor == null)
        {
            // Aborts when no placeholder descriptor is registered, as for text widgets.
            return VisitorResult.AbortSubtree;
        }

        var widgetRenderingDefinition = allowedPlaceholderDescriptor.WidgetRenderingDefinition;

        RegisterWidgetDefinition(WidgetKind.Placeholder,
            widgetRenderingDefinition.ModuleName,
            widgetRenderingDefinition.ComponentName,
            widgetRenderingDefinition.JavascriptFileNames,
            widgetRenderingDefinition.CssFileName,
            true);

        var customProperties = ToWidgetProperties(widget.ExtendedProperties);

        // First we visit the widget's properties..
        var gridAttributes = GetGridAttributes(widget);

        AddWidgetModel(widget, WidgetKind.Placeholder, null,
            new WidgetProperty[]
            {
                CreateNamedProperty(StringResources.LookupString(185211), valueConverter.CreatePropertyValue(widget.Align)),
                CreateNamedProperty(StringResources.LookupString(185213), valueConverter.CreateTypedPropertyValue(widget.Style, PropertyType.StyleType)),
                CreateNamedProperty(StringResources.LookupString(185207), valueConverter.CreatePropertyValue(widget.Height)),
                CreateNamedProperty(StringResources.LookupString(185224), valueConverter.CreatePropertyValue(widget.AsAbstractWidget.Name)),
                CreateProperty(StringResources.LookupString(185219), new PropertyValue {valueText = widget.AsAbstractWidget.Name, valueKind = PropertyValueKind.NameReference})
            },
            customProperties.ToArray(),
            widget.AsAbstractWidget.CustomStyle, gridAttributes);

        // Opens the argument slot on this widget's own frame, just pushed by AddWidgetModel.
        // ArgumentContents keeps AddPlaceholder from adding a second model for the same widget.
        AddPlaceholder(StringResources.LookupString(185243), PlaceholderKind.ArgumentContents, widget);

        return VisitorResult.Continue;
    }

    public override VisitorResult OnEnter (IPlaceholderArgument widget)
    {
        // The slot is named after the argument widget and typed NamedContents, which ToProvider
        // shows by default.
        AddPlaceholder(widget.AsAbstractWidget.Name, PlaceholderKind.NamedContents, widget);

        return VisitorResult.Continue;
    }

    /// <summary>
    /// As with custom placeholders, AddPlaceholder pushed no frame here, so nothing is popped.
    /// </summary>
    public override void OnExit (IPlaceholderArgument widget)
    {
    }

    #endregion

    protected static GridAttributes GetGridAttributes(IGridChildWidget widget)
    {
        var gridAttributes = new GridAttributes();

        var gridCssClasses = widget.GridLayout.GetGridCssClasses();

        // Classes are joined only when present, leaving classes unset otherwise; margin and width
        // are always filled.
        if (gridCssClasses.Any())
        {
            gridAttributes.classes = gridCssClasses.StrCat(StringResources.LookupString(185235));
        }

        gridAttributes.marginLeft = widget.GridLayout.GetMarginLeftDimension();
        gridAttributes.width = widget.GridLayout.GetWidthDimension();
        return gridAttributes;
    }

    /// <summary>
    /// Default accepts every value; subclasses can filter extended properties by their preview
    /// text.
    /// </summary>
    protected virtual bool IsPropertyIncluded (string value)
    {
        return true;
    }

    protected List<WidgetProperty> ToWidgetProperties (IEnumerable<AbstractExtendedProperty> abstractExtendedProperties)
    {
        var properties = new List<WidgetProperty>();
        // Names are compared ignoring case and the first one wins. For example, "Class" followed
        // by "class" keeps only the first.
        var propertyNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        foreach (var extendedProperty in abstractExtendedProperties)
        {
            var attributeName = extendedProperty.AttributeName;
            if (!propertyNames.Add(attributeName))
            {
                continue;
            }

            // A null value yields a null preview text, which is still passed to the filter and
            // converter.
            var attributeValue = extendedProperty.Value?.TryGetPreviewText(true);
            if (!IsPropertyIncluded(attributeValue))
                continue;

            properties.Add(CreateProperty(attributeName, valueConverter.CreatePropertyValue(attributeValue)));
        }

        return properties;
    }

    protected VisitorResult VisitIf(IIfWidget widget)
    {
        var displayToggleValue = widget.DesignMode;
        var match = widget.AsAbstractObject.Match;

        // With merge differences, the shown mode can hide a change. If the widget differs, its
        // mode isn't Both, and the branch being shown also differs, both branches are shown. For
        // example, mode True with the If and its true branch both differing registers Both.
        if (match != null && widget.DesignMode != DesignMode.Both && match.Difference != ServiceStudio.Merge.DifferenceType.None)
        {
            var expectedBranch = widget.DesignMode == DesignMode.True
                ? widget.TrueBranch
                : widget.FalseBranch;

            var expectedBranchObject = expectedBranch?.AsAbstractObject;

            // a difference inside the branch being shown requires showing both branches
            if (expectedBranchObject?.Match != null && expectedBranchObject.Match.Difference != ServiceStudio.Merge.DifferenceType.None)
            {
                displayToggleValue = DesignMode.Both;
            }
        }

        RegisterDisplayToggle(GetWidgetKey(widget), displayToggleValue);
        // No properties are passed, so the If model gets properties only from
        // GetExtendedProperties.
        AddWidgetModel(widget, WidgetKind.If, null);

        return VisitorResult.Continue;
    }

    protected VisitorResult VisitIfBranch(IIfBranchWidget widget)
    {
        var isVisibleFlag = false;

        // In block bodies a true branch is kept, and a false branch only when it contains block
        // placeholders; in that case the enclosing If's model is flagged. Any other branch is
        // skipped with its subtree. The root builder keeps every branch and passes a false
        // visibility override.
        if (isChildVisitor)
        {
            isVisibleFlag = widget.Branch;

            if (!isVisibleFlag)
            {
                bool containsBlockPlaceholders = widget.ContainsBlockPlaceholders();
                isVisibleFlag = containsBlockPlaceholders;

                frames.Peek().Widget.containsBlockPlaceholders = containsBlockPlaceholders;
            }

            if (isVisibleFlag is false)
            {
                return VisitorResult.AbortSubtree;
            }
        }

        // The first slot goes on the If's frame, named from the branch flag, and takes the branch
        // model. The second slot opens on the branch's own frame, hidden, and receives the
        // branch's children.
        AddPlaceholder(valueConverter.NormalizeText(widget.Branch.ToString() + StringResources.LookupString(185233)), PlaceholderKind.Contents, isVisible: isVisibleFlag);
        AddWidgetModel(widget, WidgetKind.IfBranch, null);
        AddPlaceholder(valueConverter.NormalizeText(StringResources.LookupString(185258)), PlaceholderKind.Contents, isVisible: false);

        return VisitorResult.Continue;
    }

    /// <summary>
    /// One named slot within a frame; it collects child models until its frame is popped and then
    /// becomes a PlaceholderContentProvider.
    /// </summary>
    protected class PlaceholderEntry
    {
        public string WidgetKey;

        public string Name;

        public PlaceholderKind Kind;

        public IWidget Widget;

        /// <summary>
        /// When set, it replaces the default visibility rule in ToProvider.
        /// </summary>
        public bool? IsVisibleOverride;

        public List<WidgetModel> Children = new List<WidgetModel>();

        public PlaceholderContentProvider ToProvider(int placeholderCount)
        {
            var provider = new PlaceholderContentProvider
            {
                id = WidgetKey,
                name = Name,
                kind = Kind,
                children = Children.ToArray()
            };

            // Without an override, a slot is visible when its widget has more than one slot or it
            // is a named slot. For example, a lone Contents slot is hidden, and either of two
            // slots is shown.
            provider.isVisible = IsVisibleOverride ?? (placeholderCount > 1 || Kind == PlaceholderKind.NamedContents);
            provider.displayName = Widget?.AsAbstractWidget?.DisplayName;

            WidgetExtensions2.SetPlaceholderWidget(provider, Widget);

            return provider;
        }
    }

    /// <summary>
    /// One entry of the nesting stack: the widget model being filled and the slots opened on it, in
    /// order.
    /// </summary>
    protected class WidgetFrame
    {
        public string WidgetKey;

        public WidgetModel Widget;

        public List<PlaceholderEntry> Placeholders = new List<PlaceholderEntry>();
    }

    /// <summary>
    /// Used by child builders, so widgets in block bodies report no error state.
    /// </summary>
    private class DefaultErrorStateProvider : IWidgetErrorStateProvider
    {
        private static readonly IWidgetErrorStateProvider instance = new DefaultErrorStateProvider();

        public static IWidgetErrorStateProvider Default
        {
            get { return instance; }
        }

        public WidgetErrorState GetWidgetErrorState(AbstractWidget widget)
        {
            return WidgetErrorState.None;
        }
    }
}
