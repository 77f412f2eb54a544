/*
 * Resolves layout web blocks and grid settings through a theme's chain of base themes, and decides
 * which grid properties the editor shows or locks. Layout lookups take the nearest theme in the
 * chain that sets the requested layout, and when they return null they pass a reason back through
 * a ref string. BaseThemeLoopSequence finds cycles in the chain, HasLoop builds on it, and
 * GetFirstThemeWithGrid stops at a looping theme so its walk ends. ComputeGridProperties derives
 * the site grid's total width.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ServiceStudio.Model
{
    partial class AbstractTheme
    {

        #region Public

        /// <summary>
        /// Gets the theme top parent theme, which has grid enabled. When no parents has grid enabled, null is returned.
        /// </summary>
        public Interfaces.ITheme GetFirstThemeWithGrid()
        {
            // Steps past themes whose UseGrid is Theme, starting with this one, and stops at the
            // end of the chain, at a theme with its own grid setting, or at a theme reporting a
            // loop so a cyclic chain cannot spin forever. Example: this Theme, base Theme, next
            // base Flexbox returns that next base; reaching a No setting yields null.
            AbstractTheme theme = this;
            while (theme != null && theme.UseGrid == GridType.Theme && !theme.HasLoop)
                theme = theme.BaseTheme;
            if (theme != null)
                if (theme.UseGrid == GridType.Sitegrid || theme.UseGrid == GridType.Flexbox)
                    return theme;
            return null;
        }

        /// <summary>
        /// True only when this theme lies on a base-theme cycle and is the member that
        /// BaseThemeLoopSequence picks to report it.
        /// </summary>
        public bool HasLoop => !String.IsNullOrEmpty(
                    BaseThemeLoopSequence());


        // sequence already contains the loop, but is must contain this theme first.        
        protected string BaseThemeLoopSequence(HashSet<ObjectKey> notAllowedThemes = null, HashSet<AbstractTheme> sequence = null)
        {
            if (notAllowedThemes == null)
                notAllowedThemes = new HashSet<ObjectKey>();

            if (sequence == null)
                sequence = new HashSet<AbstractTheme>();

            notAllowedThemes.Add(this.Key);
            sequence.Add(this);

            var baseTheme = this.BaseTheme;
            if (baseTheme == null)
                return "";

            if (notAllowedThemes.Contains(baseTheme.Key))
            {
                // A loop counts only when the base leads back to the first theme in sequence, the
                // one the walk began from; a chain that merely runs into a cycle further up
                // returns an empty string.
                if (sequence.First().Key == baseTheme.Key)
                {
                    // Only the cycle member whose key sorts lowest builds the description, so each
                    // cycle is reported by one theme. Example: cycle A -> B -> A with A's key
                    // lower: A yields "'A' -> 'B' -> 'A'" and B yields an empty string.
                    if (sequence.First().Key == sequence.Select(th => th.Key).OrderBy(key => key).First())
                    {

                        string result = string.Empty;
                        foreach (var theme in sequence)
                            result += theme.GetThemeSequenceDetail() + " -> ";
                        if (!string.IsNullOrEmpty(result))
                            result += baseTheme.GetThemeSequenceDetail();

                        return result;
                    }
                }
            }
            else
            {
                HashSet<ObjectKey> newNotAllowedThemes = new HashSet<ObjectKey>(notAllowedThemes);
                HashSet<AbstractTheme> newSequence = new HashSet<AbstractTheme>(sequence);

                return baseTheme.BaseThemeLoopSequence(newNotAllowedThemes, newSequence);
            }

            return "";
        }

        private string GetThemeSequenceDetail()
        {
            return "'" + this.DisplayName + "'";
        }

        #endregion

        #region Internal

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            if (base.PropertyIsReadOnly(prop))
                return true;

            // Grid size fields are locked when the theme has no grid or inherits its grid from the
            // base theme.
            if ((UseGrid == GridType.No || UseGrid == GridType.Theme) && prop.IsOneOfReferentially(GridColumnsPropertyDescriptor, GutterWidthPropertyDescriptor, ColumnWidthPropertyDescriptor, GridWidthPropertyDescriptor))
                return true;
            return false;
        }

        /// <summary>
        /// Checks run in order: absent or inherited grids hide the sitegrid size fields before the
        /// base rules apply, mobile themes hide the popup, info balloon and email settings, and
        /// then each grid field shows only for its grid type: column count for Sitegrid or Flexbox,
        /// fixed widths for Sitegrid, percentage and min/max widths for Flexbox.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            if (UseGrid == GridType.No || UseGrid == GridType.Theme)
            {
                if (prop.IsOneOfReferentially(GridColumnsPropertyDescriptor, ColumnWidthPropertyDescriptor, GutterWidthPropertyDescriptor, GridWidthPropertyDescriptor))
                    return false;
            }
            if (Mobile && prop.IsOneOfReferentially(InfoBalloonPageLayoutPropertyDescriptor, InfoBalloonImagePropertyDescriptor, PopupEditorPageLayoutPropertyDescriptor, EmailLayoutPropertyDescriptor))
                return false;

            if (!base.PropertyIsUserVisible(prop))
                return false;

            if (prop.IsOneOfReferentially(GridColumnsPropertyDescriptor))
                return UseGrid != GridType.No;
            if (prop.IsOneOfReferentially(GutterWidthPropertyDescriptor, ColumnWidthPropertyDescriptor, GridWidthPropertyDescriptor))
                return UseGrid == GridType.Sitegrid;
            if (prop.IsOneOfReferentially(GutterPercentagePropertyDescriptor, MaxWidthPropertyDescriptor, MinWidthPropertyDescriptor))
                return UseGrid == GridType.Flexbox;
            return true;
        }

        #endregion

        #region Overridden Properties

        public override Icon Icon
        {
            get
            {
                if (this.Mobile)
                {
                    return "ServiceStudio.Framework/Images/Theme_Mobile.ico".ToIcon();
                }

                return base.Icon;
            }
        }
        #endregion

        public Interfaces.IServerWebBlock GetNewEmailScreenLayout()
        {
            // Visible verify messages on this theme's email layout end the search with null
            // instead of falling back; an unset layout defers to the base chain, which ends in
            // null at its root.
            if (EmailLayoutPropertyDescriptor.GetVisibleAssociatedVerifyMessages(this).Any())
                return null;
            else if (EmailLayout != null)
                return EmailLayout;
            return BaseTheme?.GetNewEmailScreenLayout();
        }

        Interfaces.IServerWebBlock InnerGetLayout(Model.PropertyDescriptors.LayoutWebBlockPropertyDescriptor<Interfaces.IServerWebBlock> prop,
            ref string intelliWarpErrorMessage)
        {
            // Takes this theme's own value and otherwise recurses into the base theme, so the
            // nearest theme in the chain that sets the layout wins.
            Interfaces.IServerWebBlock result = prop.GetValue(this);
            if (result == null && BaseTheme != null)
            {
                result = BaseTheme.InnerGetLayout(prop, ref intelliWarpErrorMessage);
            }

            // On failure the message names this theme, overwriting whatever a base level wrote, so
            // the caller sees the theme it asked about.
            if (result == null)
            {
                intelliWarpErrorMessage = this.DisplayNameWithKind() + " does not have the " + prop.GetDisplayName(this) + " layout web block set";
                return null;
            }

            // Each recursion level applies this check to its own messages, so an invalid setting
            // at any level on the path makes the whole lookup return null.
            if (prop.GetVisibleAssociatedVerifyMessages(this).Any())
            {
                intelliWarpErrorMessage = this.DisplayNameWithKind() + result.AsAbstractObject.GetDisplayNameUsedInReference(this) + "' is not a valid " + prop.GetDisplayName(this) + " layout web block";
                return null;
            }

            return result;
        }

        public Interfaces.IWebBlock GetLayout()
        {
            string intelliWarpErrorMessage = null;

            return GetLayout(ref intelliWarpErrorMessage);
        }

        public Interfaces.IWebBlock GetLayout(ref string intelliWarpErrorMessage)
        {
            return InnerGetLayout(NormalPageLayoutPropertyDescriptor, ref intelliWarpErrorMessage);
        }

        public Interfaces.IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup)
        {
            string intelliWarpErrorMessage = null;

            return GetEditScreenLayout(forEdit, forPopup, ref intelliWarpErrorMessage);
        }

        public Interfaces.IWebBlock GetEditScreenLayout(bool forEdit, bool forPopup, ref string intelliWarpErrorMessage)
        {
            // Popup layouts are asserted to exist only for non-mobile themes; forEdit picks the
            // popup editor layout, otherwise the info balloon layout, and non-popup screens use
            // the normal page layout.
            if (forPopup)
            {
                Mobile.MustBeFalse();
                return InnerGetLayout(forEdit ? PopupEditorPageLayoutPropertyDescriptor : InfoBalloonPageLayoutPropertyDescriptor, ref intelliWarpErrorMessage);
            }
            else
                return GetLayout(ref intelliWarpErrorMessage);
        }

        public void ComputeGridProperties()
        {
            // Only a site grid derives its total width: columns times column plus gutter, less the
            // trailing gutter. Example: 12 columns of 60 with gutter 20 give 12 * 80 - 20 = 940.
            // Other grid types leave GridWidth unchanged.
            if (UseGrid == GridType.Sitegrid)
                GridWidth = GridColumns * (ColumnWidth + GutterWidth) - GutterWidth;
        }
    }
}
