/*
 * Gives out one shared helper for each runtime kind, each created on first request, and converts
 * CSS text-align keywords to the model's Align values.
 */
using BridaNia.Model.Implementation.Enumerations;
using System;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public static class WidgetAlignmentProvider
    {
        private static readonly Lazy<WidgetAlignmentHelper> widgetAlignmentHelper = new Lazy<WidgetAlignmentHelper>(() => new WidgetAlignmentHelper());

        private static readonly Lazy<TraditionalWebWidgetAlignmentHelper> traditionalWebWidgetAlignmentHelper = new Lazy<TraditionalWebWidgetAlignmentHelper>(() => new TraditionalWebWidgetAlignmentHelper());

        public static IWidgetAlignmentHelper GetWidgetAlignmentHelper(bool isNewRuntime)
        {
            // isNewRuntime selects the descriptor-based helper; otherwise the traditional web
            // helper is returned.
            return isNewRuntime ? (IWidgetAlignmentHelper) widgetAlignmentHelper.Value : traditionalWebWidgetAlignmentHelper.Value;
        }

        public static Align ToModel(string textAlign)
        {
            // Matching is exact and case-sensitive, so "Center", "justify" or null all give
            // Align.Undefined.
            switch (textAlign)
            {
                case "left": return Align.Left;
                case "center": return Align.Center;
                case "right": return Align.Right;
                default: return Align.Undefined;
            }
        }
    }
}
