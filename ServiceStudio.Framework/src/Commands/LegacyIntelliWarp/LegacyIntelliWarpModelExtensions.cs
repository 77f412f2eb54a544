/*
 * Picks and applies legacy IntelliWarp behaviour for model objects, based on the theme that
 * governs each object. The theme is found by walking up the parent chain, and whether it (or a
 * theme it leads to) has a grid decides between the grid and no-grid rich-widgets providers.
 * Template cloning runs inside the undo manager's healed-object scope, and the width-fixing
 * variant then converts widths and margins marked with "ss-convert-to-grid" between pixels,
 * columns and grid sizes. Callers also get helpers to create screen actions, abort with an
 * invalid-template message, register IntelliWarp operations for undo, and find a screen's
 * "Actions" placeholder.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands.LegacyIntelliWarp;

public static partial class LegacyIntelliWarpModelExtensions
{
    /// <summary>
    /// Resolves the theme from the nearest ancestor: a web flow with its own theme wins; otherwise
    /// an eSpace returns its default theme; any other object defers to its parent.
    /// </summary>
    private static ITheme GetThemeForObject(AbstractObject obj)
    {
        var w = obj as IWebFlow;
        if (w != null && w.Theme != null)
        {
            return w.Theme;
        }

        var eSpace = obj as ESpace;
        if (eSpace != null)
        {
            return eSpace.DefaultTheme;
        }


        return GetThemeForObject(obj.GetParent());
    }

    public static ILegacyIntelliWarp GetIntelliWarpProvider(this AbstractObject obj)
    {
        ITheme theme = GetThemeForObject(obj);
        if (theme == null)
        {
            // With no theme anywhere up the chain, the no-grid provider is used.
            return new RichWidgetsNoGridIntelliWarpProvider(obj.OwnerESpace);
        }

        return GetIntelliWarpProvider(theme);
    }

    public static ILegacyIntelliWarp GetIntelliWarpProvider(ITheme theme)
    {
        // The grid provider is chosen only when GetFirstThemeWithGrid finds a theme; both
        // providers are built for the theme's owning eSpace.
        if (theme != null && theme.GetFirstThemeWithGrid() != null)
        {
            return new RichWidgetsGridIntelliWarpProvider(theme.AsAbstractObject.OwnerESpace);
        }

        return new RichWidgetsNoGridIntelliWarpProvider(theme.AsAbstractObject.OwnerESpace);
    }


    public static WebScreenAction AddScreenAction(this AbstractWebInteractiveContentNode target, string name)
    {
        var intelliWarpProvider = target.GetIntelliWarpProvider();


        // When the provider reports a feedback message, the action is cloned from its "Blank"
        // template and renamed; otherwise a plain action with its standard nodes is built.
        if (intelliWarpProvider.TryGetFeedbackMessage() is not null)
        {
            WebScreenAction action = (WebScreenAction)ObjectCloner.CloneObject(intelliWarpProvider.GetTemplateScreenAction("Blank"),
                (IImportTarget)target);
            action.SetName(name);
            return action;
        }

        WebScreenAction standardAction = new WebScreenAction(target, name);
        standardAction.CreateStandardNodes();
        return standardAction;
    }

    public static void InvalidTemplate(string templateName, string details)
    {
        // Throwing AbortCommandException stops the running command, and its CommandResult shows
        // the InvalidTemplate message with the template name and details.
        throw new AbortCommandException(CommandResult.ShowMessage(ModelMessageId.InvalidTemplate, templateName,
            details));
    }

    private static void FixWidth(AbstractObject o, ITheme destinationTheme, ITheme sourceTheme)
    {
        // Stays false when there is no destination theme, so widths are then converted toward
        // pixels.
        bool toGridUnits = false;
        if (destinationTheme != null)
        {
            toGridUnits = destinationTheme.GetFirstThemeWithGrid() != null;
        }

        var gw = o as IGridChildWidget;
        if (gw == null)
        {
            return;
        }

        var ow = o as IObjectWithExtendedProperties;
        if (ow == null)
        {
            return;
        }


        // Only widgets carrying this marker are converted, and the marker is deleted before any
        // check below, so each widget is converted at most once, even when it is then skipped for
        // absolute width.
        AbstractExtendedProperty convertToGridProp = ow.ExtendedProperties
            .FirstOrDefault(prop => prop.AttributeName == "ss-convert-to-grid");
        if (convertToGridProp == null)
        {
            return;
        }

        convertToGridProp.Delete();

        if (gw.EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Absolute)
        {
            // currently don't handle the case of widgets with absolute width
            return;
        }

        string units;
        // A non-empty Width is converted, and MarginLeft only when Width is empty.
        if (gw.Width != "")
        {
            double width = AbstractGridLayoutHelper.GetMeasureValueAndUnit(gw.Width, out units);
            string fixedWidth = FixWidthInnerCalcWidth(toGridUnits, width, units, gw);

            if (fixedWidth != null)
            {
                gw.Width = fixedWidth;
            }

            // if is SRT with a Caption Width
            if (o is AbstractSingleRecordTable srt && !StringUtils.IsEmpty(srt.CaptionWidth))
            {
                double captionWidth = AbstractGridLayoutHelper.GetMeasureValueAndUnit(srt.CaptionWidth, out units);
                if (toGridUnits && !gw.GridLayout.IsFixed)
                {
                    // Rescales the caption against the widget width before conversion: with Width
                    // "600px", CaptionWidth "150px" and 12 owner grid columns, 150 * 12 / 600 = 3,
                    // which is then passed to GetIntelliWarpDefaultSize.
                    captionWidth = captionWidth * gw.GridLayout.GetOwnerGridColumns() / width;
                }

                fixedWidth = FixWidthInnerCalcWidth(toGridUnits, captionWidth, units, gw);

                if (fixedWidth != null)
                {
                    srt.CaptionWidth = fixedWidth;
                }
            }
        }
        else if (gw.MarginLeft != "")
        {
            double width = AbstractGridLayoutHelper.GetMeasureValueAndUnit(gw.MarginLeft, out units);
            string fixedWidth = FixWidthInnerCalcWidth(toGridUnits, width, units, gw);

            if (fixedWidth != null)
            {
                gw.MarginLeft = fixedWidth;
            }
        }
    }

    private static string FixWidthInnerCalcWidth(bool toGridUnits, double width, string units, IGridChildWidget gw)
    {
        // Returns null when no conversion applies (for example pixels with no grid target, or any
        // other unit), which leaves the caller's value unchanged.
        if (toGridUnits && units == "px")
        {
            return gw.GridLayout.GetIntelliWarpDefaultSize(width);
        }
        else if (units == "col")
        {
            // If we send the width to this method in cols this calc just adds up the padding to this cols and returns in px
            int parentTpl = 940;
            // Column counts are truncated to int before ConvertColsToPx, so 2.5 col is treated as
            // 2.
            double widthPx = gw.GridLayout.ConvertColsToPx((int)width, parentTpl);
            if (!toGridUnits)
            {
                return widthPx.ToString() + "px";
            }
            else
            {
                return gw.GridLayout.GetIntelliWarpDefaultSize(widthPx);
            }
        }

        return null;
    }

    public static Type CloneFromTemplateAndFixWidths<Type>(this IBaseAggregatorPresenter aggregator, Type template,
        IImportTarget newParent) where Type : AbstractObject
    {
        // Both themes are read before cloning, the destination from the new parent and not from
        // the clone.
        ITheme destinationTheme = GetThemeForObject((AbstractObject)newParent);
        ITheme sourceTheme = GetThemeForObject(template);

        var clone = aggregator.CloneFromTemplate(template, newParent);
        FixWidth(clone, destinationTheme, sourceTheme);
        // The clone itself is fixed above, and each widget below it here.
        foreach (var widget in clone.GetAllChildrenOfType<ServiceStudio.Model.AbstractWidget>())
        {
            FixWidth(widget, destinationTheme, sourceTheme);
        }

        return clone;
    }

    public static Type CloneFromTemplate<Type>(this IBaseAggregatorPresenter aggregator, Type template,
        IImportTarget newParent) where Type : AbstractObject
    {
        Type clone = null;
        // The clone is assigned inside the lambda, so its value is available only after
        // IgnoreHealedObjectsIn has run the lambda.
        UndoManager.IgnoreHealedObjectsIn(aggregator, () => { clone = (Type)ObjectCloner.CloneObject(template, newParent); });
        return clone;
    }


    public static void RegisterIntelliwarpOperation(this IBaseAggregatorPresenter aggregator,
        LegacyIntelliWarpOperationType operationType, AbstractObjectKind kind)
    {
        UndoManager.RegisterIntelliwarpOperation(aggregator, Pair.Create(operationType, kind));
    }

    public static PlaceholderArgument GetActionsPlaceholder(this AbstractWebInteractiveContentNode screen)
    {
        // Collects placeholder arguments from every block instance on the screen whose placeholder
        // is named "Actions", then reduces them with FirstIfSingleOrDefault.
        return screen.GetAllChildrenOfType<AbstractWebBlockInstance>()
            .SelectMany((AbstractWebBlockInstance blockInstance) => blockInstance.PlaceholderArguments)
            .Where((PlaceholderArgument arg) =>
                arg.Placeholder != null && arg.Placeholder.AsAbstractObject.Name == "Actions").FirstIfSingleOrDefault();
    }
}
