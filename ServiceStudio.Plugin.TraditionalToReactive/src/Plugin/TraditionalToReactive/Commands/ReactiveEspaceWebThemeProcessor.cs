/*
 * Orders themes so that each base theme comes before the themes built on it, and copies a theme
 * into a new eSpace as a reactive theme. The copy gets rewritten CSS image URLs, the original grid
 * settings and a page layout re-linked by name.
 */
using ServiceStudio.Clone;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static class ReactiveEspaceWebThemeProcessor
    {
        /// <summary>
        /// Depth-first over BaseTheme links; a theme is pushed only after its base, and reversing
        /// the stack gives push order. Input [Child, Base] with Child based on Base returns [Base,
        /// Child]. Bases reached only through BaseTheme are included as well.
        /// </summary>
        internal static List<Theme> TopologicalSort(IEnumerable<Theme> themes)
        {
            HashSet<Theme> visited = new HashSet<Theme>();
            Stack<Theme> stack = new Stack<Theme>();

            foreach (Theme theme in themes)
            {
                if (!visited.Contains(theme))
                {
                    DFS(theme, visited, stack);
                }
            }

            return stack.Reverse().ToList();
        }

        private static void DFS(Theme theme, HashSet<Theme> visited, Stack<Theme> stack)
        {
            visited.Add(theme);
            // The visited check keeps a theme from being pushed twice and ends any cycle of
            // BaseTheme links.
            if (theme.BaseTheme is Theme baseTheme && !visited.Contains(theme.BaseTheme))
            {
                DFS(baseTheme, visited, stack);
            }
            stack.Push(theme);
        }

        internal static void ProcessTheme(ESpace newESpace, Theme originalTheme)
        {
            var targetTheme = ObjectCloner.CloneObject(originalTheme, newESpace) as Model.NewRuntime.Theme;

            // A missing CSS source becomes empty. In an eSpace named Shop, url(/App/img/logo.png)
            // and url(img/logo.png) both become url(img/Shop.logo.png).
            string cssSource = targetTheme.StyleSheet.CssSource?.GetText() ?? string.Empty;
            string replacement = $"url(img/{targetTheme.OwnerESpace.Name}.";
            string newCssSource = Regex.Replace(cssSource, @"url\((/[\w]+/)?img/", replacement);
            targetTheme.StyleSheet.SetCssSource(newCssSource);

            targetTheme.GridColumns = originalTheme.GridColumns;
            targetTheme.ColumnWidth = originalTheme.ColumnWidth;
            targetTheme.GutterPercentage = originalTheme.GutterPercentage;
            targetTheme.GutterWidth = originalTheme.GutterWidth;
            targetTheme.MinWidth = originalTheme.MinWidth;
            targetTheme.MaxWidth = originalTheme.MaxWidth;

            // With no layout name the clone keeps whatever layout the cloner gave it.
            var normalPageLayout = ((ServiceStudio.Model.Interfaces.IWebBlock)originalTheme.NormalPageLayout)?.Name;
            if (string.IsNullOrEmpty(normalPageLayout))
            {
                return;
            }

            // Local web blocks are searched first, then reference web blocks. If neither matches
            // the name, null is assigned.
            IClientWebBlock layoutWebBlock = (IClientWebBlock)targetTheme.OwnerESpace.NRWebFlows
                       .SelectMany(flow => flow.GetDirectChildrenOfType<WebBlock>())
                       .FirstOrDefault(wb => wb.DisplayName == normalPageLayout)
                   ?? targetTheme.OwnerESpace.References
                       .SelectMany(refs => refs.ReferenceNRWebFlows)
                       .SelectMany(flow => flow.GetDirectChildrenOfType<Model.NewRuntime.ReferenceWebBlock>())
                       .FirstOrDefault(wb => wb.DisplayName == normalPageLayout);

            targetTheme.NormalPageLayout = layoutWebBlock;
        }
    }
}
