/*
 * Finds the theme that applies to an editor node or a style sheet, and gates and runs the commands
 * that open a theme's style sheet or the theme editor. Theme lookup goes through the parent of a
 * node or style sheet, and CanOpenThemeEditor accepts a theme only when ThemeUtils reports a
 * built-in base theme. ThemeEditorApplier limits the commands to web, mobile or reactive eSpaces
 * where the theme editor model feature can be used. The two theme editor commands differ in where
 * the theme comes from: the context-menu command receives it as its target, while the toolbar
 * command resolves it from the node being edited.
 */
using ServiceStudio.Commands;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ShortcutKeys = BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter.Commands;

public static class ThemeEditorCommands
{
    /// <summary>
    /// Null when the presenter is not an IUIEditorPresenter or the object it edits is not an
    /// AbstractNode.
    /// </summary>
    private static AbstractNode? FindActiveAbstractNode(IPresenter presenter) => (presenter as IUIEditorPresenter)?.ObjectInEdition as AbstractNode;

    internal static ITheme? GetThemeForNode(AbstractNode? activeNode)
    {
        // Only a node whose parent is a web flow gets a theme: the flow's own theme if it has one,
        // else the owning eSpace's default theme. A null node or any other parent returns null.
        if (activeNode?.Parent is IWebFlow parent)
        {
            return parent.GetThemeBeingUsed() ?? ((AbstractObject)activeNode).OwnerESpace.DefaultTheme;
        }

        return null;
    }

    internal static ITheme? GetThemeForStyleSheet(AbstractStyleSheet abstractStyleSheet)
    {
        ITheme? fromStyleSheetAncestor;
        // A theme parent wins; failing that, a widget owner parent supplies the theme it uses, and
        // otherwise the result is null.
        if ((fromStyleSheetAncestor = ((AbstractObject)abstractStyleSheet).GetParent() as ITheme) == null)
        {
            if (((AbstractObject)abstractStyleSheet).GetParent() is IWebWidgetOwner { } owner)
            {
                return owner.GetThemeBeingUsed();
            }

            return null;
        }

        return fromStyleSheetAncestor;
    }

    internal static bool CanOpenThemeEditor(IPresenter presenter, ITheme? theme = null, AbstractNode? activeNode = null)
    {
        // Resolution order is the given theme, then the theme of the given node, then that of the
        // node in the presenter's editor. For example, the context-menu command passes its theme,
        // so the presenter, which it passes as null, is never consulted.
        theme ??= GetThemeForNode(activeNode ?? FindActiveAbstractNode(presenter));
        return ThemeUtils.HasBuiltInBaseTheme(theme);
    }

    public class ThemeEditorApplier : IApplier
    {
        public bool AppliesTo(ICommandTarget target)
        {
            // Requires an owning eSpace and a ThemeEditor model feature usable for that eSpace's
            // aggregator before the eSpace kind is checked.
            if (target.OwnerESpace is { } espace && ModelFeaturesExtensions.CanBeUsedInServiceStudio(ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor, ServiceStudio.Runtime.Instance.GetAggregator(espace)))
            {
                if (target.OwnerESpace.IsWebEspace || target.OwnerESpace.IsMobileEspace || target.OwnerESpace.IsReactiveEspace)
                {
                    return true;
                }
            }

            return false;
        }
    }

    [Command(CommandCategories.Development, IsReadOnly = true, ShortcutKey = ShortcutKeys.ShortcutKey.CTRL_F5, AlternativeShortcutKey = ShortcutKeys.ShortcutKey.Alt | ShortcutKeys.ShortcutKey.F5)]
    public sealed class OpenThemeStyleSheet : AutoRegistryCommand<OpenThemeStyleSheet, ITheme>
    {
        protected override CommandResult InnerExecute(ITheme target, IPresenter targetPresenter)
        {
            if (targetPresenter.MergeContext.IsMerge())
            {
                // During a merge, the command opens the theme's style sheet property pair from its
                // match when one exists; SingleOrDefault throws if there are several.
                var property = target.AsAbstractObject.Match.Properties.OfType<ThemeWebStyleSheetPropertyPair>().SingleOrDefault();
                if (property is not null)
                {
                    return CommandResult.Open(target.AsAbstractObject, property.Property);
                }
            }

            // Outside a merge, or when the match has no such property, the style sheet's default
            // property is opened.
            AbstractStyleSheet abstractStyleSheet = target.StyleSheet;

            return CommandResult.Open(abstractStyleSheet, abstractStyleSheet.DefaultProperty);
        }

        protected override string GetDisplayName(ITheme target, IPresenter targetPresenter)
        {
            AbstractStyleSheet abstractStyleSheet = target.StyleSheet;
            var displayName = abstractStyleSheet.DefaultProperty.GetDisplayName(abstractStyleSheet);
            // The prefix is one underscore during a merge or when the default property is
            // read-only for the theme, and two underscores otherwise; for example, an editable
            // theme outside a merge shows "__" followed by the name.
            return (targetPresenter.MergeContext.IsMerge() || abstractStyleSheet.DefaultProperty.IsReadOnly(target) ? "_" : "__") + displayName;
        }

        protected override Icon GetIcon(ITheme target, IPresenter targetPresenter)
        {
            return target.StyleSheet.Icon;
        }
    }

    [Command(CommandCategories.Development, DisplayName = "Open Theme Editor", ModelFeature = "ModelFeature_ThemeEditor", IsReadOnly = true, Icon = "ServiceStudio.Framework/Images/ThemeEditor.ico")]
    public sealed class OpenThemeEditorFromCtxMnu : AutoRegistryCommand<OpenThemeEditorFromCtxMnu, ITheme>
    {
        private ThemeEditorApplier ThemeEditor = new();

        protected override bool InnerAppliesTo(ITheme target)
        {
            // All three checks must pass, and they run in order: the applier first, then the
            // built-in base theme check, then the base class check.
            return ThemeEditor.AppliesTo(target) && CanOpenThemeEditor(null, target) && base.InnerAppliesTo(target);
        }

        protected override CommandResult InnerExecute(ITheme target, IPresenter targetPresenter)
        {
            // Passes the aggregator presenter, the development merge context and the target theme
            // to the ThemeEditor2 instance; no command result is returned.
            AutoRegistryType<ThemeEditor2>.Instance.CloseCssDialogs(targetPresenter.Aggregator().AsPresenter(), MergeContext.Devel, target);
            return null;
        }
    }

    [Command(IsReadOnly = true, ModelFeature = "ModelFeature_ThemeEditor", DisplayName = "Theme Editor...", Icon = "ServiceStudio.Framework/Images/ThemeEditor.ico")]
    public sealed class OpenThemeEditorFromScreenTopBar : ContentEditorToolbarCommand<OpenThemeEditorFromScreenTopBar, ThemeEditorApplier>
    {
        protected override bool InnerCanExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
        {
            // CanExecute and AppliesTo use the same test, so the command is enabled wherever it
            // applies, with the theme resolved from the presenter's edited node.
            return CanOpenThemeEditor(targetPresenter, null, null);
        }

        protected override bool InnerAppliesTo(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
        {
            return CanOpenThemeEditor(targetPresenter, null, null);
        }

        protected override CommandResult InnerExecute(IEnumerable<IWidgetCommandTarget> target, IPresenter targetPresenter)
        {
            // The theme is resolved again from the edited node, the same way the checks above
            // resolved it, and it may be null.
            ITheme? activeTheme = GetThemeForNode(FindActiveAbstractNode(targetPresenter));
            AutoRegistryType<ThemeEditor2>.Instance.CloseCssDialogs(targetPresenter.Aggregator().AsPresenter(), MergeContext.Devel, activeTheme);
            return null;
        }
    }
}
