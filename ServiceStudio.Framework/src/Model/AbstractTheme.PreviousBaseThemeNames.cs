/*
 * Lists the earlier names recorded for a theme's base theme and for the page layouts, email
 * layout, web blocks and images it refers to. The getter checks eleven stored previous-value
 * fields in a fixed order and yields the PreviousName of each one that is set. Names are not
 * deduplicated, so two entries with the same previous name both appear.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Metadata;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Client = ServiceStudio.CrashAPI;


namespace ServiceStudio.Model
{
    public abstract partial class AbstractTheme : AbstractObject, ServiceStudio.PluginAPI.Model.UI.ITheme, ServiceStudio.Model.Interfaces.ITheme
    {
        /// <summary>
        /// Gets the previous names of the base theme and of the layouts, web blocks and images the theme refers to.
        /// </summary>
				public IEnumerable<string> PreviousBaseThemeNames
        {
            // The getter is an iterator, so its body runs only when the sequence is enumerated,
            // and each new enumeration reads the fields again.
            get
            {
                // Unset fields are skipped rather than yielded, so the sequence is empty when all
                // eleven are null.
                if (PreviousBaseThemeValue != null)
                    yield return PreviousBaseThemeValue.PreviousName;

                // The page layouts follow the base theme, and the email layout comes after them.
                if (PreviousNormalPageLayoutValue != null)
                    yield return PreviousNormalPageLayoutValue.PreviousName;

                if (PreviousInfoBalloonPageLayoutValue != null)
                    yield return PreviousInfoBalloonPageLayoutValue.PreviousName;

                if (PreviousPopupEditorPageLayoutValue != null)
                    yield return PreviousPopupEditorPageLayoutValue.PreviousName;

                if (PreviousEmailLayoutValue != null)
                    yield return PreviousEmailLayoutValue.PreviousName;

                // The header, menu and footer web blocks come after the layouts.
                if (PreviousHeaderWebBlockValue != null)
                    yield return PreviousHeaderWebBlockValue.PreviousName;

                if (PreviousMenuWebBlockValue != null)
                    yield return PreviousMenuWebBlockValue.PreviousName;

                if (PreviousFooterWebBlockValue != null)
                    yield return PreviousFooterWebBlockValue.PreviousName;

                // The three images come last.
                if (PreviousTrueImageValue != null)
                    yield return PreviousTrueImageValue.PreviousName;

                if (PreviousFalseImageValue != null)
                    yield return PreviousFalseImageValue.PreviousName;

                if (PreviousInfoBalloonImageValue != null)
                    yield return PreviousInfoBalloonImageValue.PreviousName;
            }
        }
    }
}
