/*
 * Finds what in an eSpace depends on a given theme: the widgets and the non-empty style sheets of
 * web content nodes directly under flows whose theme in use is that theme. Each query branches on
 * eSpace.IsNewRuntime, walking either NRWebFlows with NRNodes types or WebFlows with Nodes types.
 * The results are deferred LINQ queries, evaluated only when enumerated. A null theme counts as
 * read-only, and a theme can be cast to AbstractTheme.
 */
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.Interfaces
{
    public static class IThemeExtensions
    {
        private static IEnumerable<AbstractWidget> GetAffectedWidgetsClassicRuntime(this ITheme theme, ESpace eSpace)
        {
            // Only the direct children of each matching flow are visited; the widgets come from
            // each node's AllWidgets.
            return from flow in eSpace.WebFlows
                   where flow.GetThemeBeingUsed() == theme
                   from node in flow.GetDirectChildrenOfType<Nodes.AbstractWebContentNode>()
                   from widget in node.AllWidgets
                   select widget;
        }

        private static IEnumerable<AbstractWidget> GetAffectedWidgetsNewRuntime(this ITheme theme, ESpace eSpace)
        {
            return from flow in eSpace.NRWebFlows
                   where flow.GetThemeBeingUsed() == theme
                   from node in flow.GetDirectChildrenOfType<NRNodes.AbstractWebContentNode>()
                   from widget in node.AllWidgets
                   select widget;
        }

        public static IEnumerable<AbstractWidget> GetAffectedWidgets(this ITheme theme, ESpace eSpace)
        {
            return eSpace.IsNewRuntime ? theme.GetAffectedWidgetsNewRuntime(eSpace) : theme.GetAffectedWidgetsClassicRuntime(eSpace);
        }

        public static IEnumerable<AbstractStyleSheet> GetAffectedNonEmptyStyleSheets(this ITheme theme)
        {
            // Uses the theme's own OwnerESpace, unlike GetAffectedWidgets, which takes the eSpace
            // as an argument.
            ESpace eSpace = theme.OwnerESpace;
            if (eSpace.IsNewRuntime)
            {
                return from flow in eSpace.NRWebFlows
                       where flow.GetThemeBeingUsed() == theme
                       from node in flow.GetDirectChildrenOfType<NRNodes.AbstractWebContentNode>()
                       where !node.StyleSheet.EffectiveValue.IsNullOrEmpty()
                       select node.StyleSheet;
            }
            else
            {
                return from flow in eSpace.WebFlows
                       where flow.GetThemeBeingUsed() == theme
                       from node in flow.GetDirectChildrenOfType<Nodes.AbstractWebContentNode>()
                       where !node.StyleSheet.EffectiveValue.IsNullOrEmpty()
                       select node.StyleSheet;
            }
        }

        public static bool IsReadOnly(this ITheme theme)
        {
            // A null theme counts as read-only, so callers need no separate null check before
            // deciding whether to edit.
            return theme is null || theme.AsAbstractObject.IsReadOnly;
        }

        public static AbstractTheme ToLegacyTheme(this ITheme theme)
        {
            // Null passes through as null; only a non-null theme that is not an AbstractTheme
            // throws.
            if (theme is null) return null;
            if (theme is not AbstractTheme legacyTheme)
            {
                throw new InvalidOperationException("Operation is not supported for New Runtime themes");
            }
            return legacyTheme;
        }

    }
}
