/*
 * Attaches a tooltip generator to a ToolEntry through a weak cache keyed by the entry:
 * SetTooltipProvider stores or replaces it, and GetTooltipProvider reads it back.
 */
using ServiceStudio.View;

using System;

internal static class ToolEntryTooltipExtensions
{
    public static void SetTooltipProvider(this ToolEntry toolEntry, Func<ViewTooltipData>? tooltipGenerator)
    {
       TooltipGenerator.Replace(toolEntry, tooltipGenerator);
    }

    public static Func<ViewTooltipData>? GetTooltipProvider(this ToolEntry toolEntry)
    {
        return TooltipGenerator.Lookup(toolEntry);
    }

    private static readonly WeakCache<Func<ViewTooltipData>> TooltipGenerator = new WeakCache<Func<ViewTooltipData>>();
}
