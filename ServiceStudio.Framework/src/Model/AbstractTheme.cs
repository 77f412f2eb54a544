/*
 * Base of the theme model objects. It presents a theme through IThemeSignature and
 * IWebThemeSignature, mostly by forwarding its own properties and taking audit data, the style
 * sheet and the exception handler from the concrete Theme or ReferenceTheme. When RefreshState
 * sees a new base theme, it invalidates every theme built on this one and notifies the web flows
 * they affect; when it sees the theme become mobile, it clears the web-only layouts. It also
 * generates the hidden grid style sheet, and InnerVerify checks grid ranges and agreement with the
 * first grid theme up the base chain.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractTheme : AbstractObject,
        Interfaces.ITheme, Interfaces.IObjectWithWebStyleSheet, Interfaces.IObjectWithInvisibleWebStyleSheet
    {
        /// <summary>
        /// Concrete themes store the hidden sheet; ComputeInvisibleStyleSheet passes generated grid
        /// CSS or an empty string here.
        /// </summary>
        protected abstract void SetInvisibleStyleSheet(string value);
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractThemeValues> GetThemeValuesByProps(global::System.Collections.Generic.HashSet<string> props);
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractThemeValues> ThemeStyleValues { get; }
        public abstract void AddOrUpdateThemeValue(global::ServiceStudio.Framework.Model.ThemeProperty prop, string value);
        public abstract bool HasErrorHandlingDefined { get; }
        #region IThemeSignature Explicit Implementation

        IThemeSignature IThemeSignature.BaseTheme => BaseTheme;

        int IThemeSignature.Columns => GridColumns;

        int IThemeSignature.ColumnWidth => ColumnWidth;

        string IThemeSignature.Description => Description;

        BridaNia.Model.IFolderSignature IThemeSignature.Folder => Folder;

        IBlockSignature IThemeSignature.Footer => FooterWebBlock;

        /// <summary>
        /// Converts by underlying numeric value, so both GridType enums must keep matching members
        /// and numbers.
        /// </summary>
        BridaNia.Model.Enumerations.GridType IThemeSignature.GridType => (BridaNia.Model.Enumerations.GridType)UseGrid;

        int IThemeSignature.GutterWidth => GutterWidth;

        int IThemeSignature.GutterWidthPercentage => GutterPercentage;

        IBlockSignature IThemeSignature.Header => HeaderWebBlock;

        IBlockSignature IThemeSignature.Layout => NormalPageLayout;

        int? IThemeSignature.MaxWidth => MaxWidth;

        IBlockSignature IThemeSignature.Menu => MenuWebBlock;

        int? IThemeSignature.MinWidth => MinWidth;

        string IThemeSignature.Name
        {
            get => Name;
            set => SetName(value);
        }

        /// <summary>
        /// TotalWidth is the derived GridWidth, which ComputeGridProperties recalculates for site
        /// grids.
        /// </summary>
        int IThemeSignature.TotalWidth => GridWidth;

        // The audit fields and the style sheet are held by the concrete themes, so these hand on
        // to Theme or ReferenceTheme.
        string IThemeSignature.CreatedBy => this is Theme theme ? theme.CreatedBy : ((ReferenceTheme)this).CreatedBy;

        string IThemeSignature.LastMergedBy => this is Theme theme ? theme.LastMergedBy : ((ReferenceTheme)this).LastMergedBy;

        DateTime IThemeSignature.LastMergedDate => this is Theme theme ? theme.LastMergedDate : ((ReferenceTheme)this).LastMergedDate;

        string IThemeSignature.LastModifiedBy => this is Theme theme ? theme.LastModifiedBy : ((ReferenceTheme)this).LastModifiedBy;

        DateTime IThemeSignature.LastModifiedDate => this is Theme theme ? theme.LastModifiedDate : ((ReferenceTheme)this).LastModifiedDate;

        /// <summary>
        /// A Theme reports its CSS source text, or null when it has no source; a ReferenceTheme
        /// reports the effective value. Any other subclass makes the cast in these members throw
        /// InvalidCastException.
        /// </summary>
        string IThemeSignature.StyleSheet => this is Theme theme ? theme.StyleSheet.CssSource?.GetText() : ((ReferenceTheme)this).StyleSheet.EffectiveValue;

        #endregion

        #region IWebThemeSignature Explicit Implementation

        IWebThemeSignature IWebThemeSignature.BaseTheme => BaseTheme;

        IWebBlockSignature IWebThemeSignature.Email => EmailLayout;

        IImageSignature IWebThemeSignature.FalseImage => FalseImage;

        IWebBlockSignature IWebThemeSignature.Footer => FooterWebBlock;

        IWebBlockSignature IWebThemeSignature.Header => HeaderWebBlock;

        IWebBlockSignature IWebThemeSignature.InfoBalloon => InfoBalloonPageLayout;
        IImageSignature IWebThemeSignature.InfoBalloonImage => InfoBalloonImage;

        IWebBlockSignature IWebThemeSignature.Layout => NormalPageLayout;

        IWebBlockSignature IWebThemeSignature.Menu => MenuWebBlock;

        bool IWebThemeSignature.Mobile => Mobile;

        IWebBlockSignature IWebThemeSignature.PopUpEditor => PopupEditorPageLayout;

        IImageSignature IWebThemeSignature.TrueImage => TrueImage;

        /// <summary>
        /// Same split as the audit fields: the handler comes from whichever concrete theme this is.
        /// </summary>
        IOnExceptionActionSignature IWebThemeSignature.OnExceptionHandler => this is Theme theme ? (IOnExceptionActionSignature)theme.OnExceptionHandler : ((ReferenceTheme)this).OnExceptionHandler;

        #endregion

        #region IObjectWithWebStyleSheet Explicit Implementation

        /// <summary>
        /// Both interface members throw when used on a theme, so code must not read a theme's
        /// sheets through these interfaces.
        /// </summary>
        AbstractStyleSheet Interfaces.IObjectWithWebStyleSheet.StyleSheet => throw new InvalidOperationException();

        AbstractStyleSheet Interfaces.IObjectWithInvisibleWebStyleSheet.InvisibleStyleSheet => throw new InvalidOperationException();

        #endregion

        #region Public

        /// <summary>
        /// Linear scan with ordinal, case-sensitive comparison; the first matching entry wins, and
        /// null means either no match or a stored null value.
        /// </summary>
        public string TryToGetThemeValue(string name)
        {
            foreach (AbstractThemeValues themeValue in ThemeStyleValues)
            {
                if (themeValue.PropertyName == name)
                {
                    return themeValue.PropertyValue;
                }
            }

            return null;
        }

        Interfaces.IWebBlock Interfaces.ITheme.FooterWebBlock => FooterWebBlock;

        Interfaces.IWebBlock Interfaces.ITheme.MenuWebBlock => MenuWebBlock;

        Interfaces.IWebBlock Interfaces.ITheme.HeaderWebBlock => HeaderWebBlock;

        #endregion

        #region Internal
        internal void ComputeInvisibleStyleSheet()
        {
            // Only Sitegrid and Flexbox themes get generated CSS; themes with no grid or an
            // inherited one clear the hidden sheet, so an earlier generated one does not linger.
            if (UseGrid == GridType.Sitegrid || UseGrid == GridType.Flexbox)
            {
                SetInvisibleStyleSheet(AbstractGridLayoutHelper.StyleSheet.Generate(this));
            }
            else
            {
                SetInvisibleStyleSheet("");
            }
        }

        #endregion

        /// <summary>
        /// Returns a list of all webflows that might be affected by changes in this theme.
        /// If this theme is the Default Theme, all webflows without any explicit theme assinged will be returned.
        /// Otherwise, all weblows referencing this theme will be returned.
        /// </summary>
        public IEnumerable<WebFlow> GetDependantWebFlows()
        {
            // Lazily walks from this theme up the base chain, always including this theme itself.
            // At the default theme it also yields the flows that have no theme, and at every theme
            // it yields the flows that reference that theme. It stops at the chain's end or at a
            // theme reporting a loop. Example: A based on default theme B yields A's referers,
            // then the themeless flows, then B's referers.
            AbstractTheme theme = this;
            do
            {
                if (OwnerESpace.DefaultTheme == theme)
                    foreach (WebFlow flow in OwnerESpace.WebFlows.Where(flow => flow.Theme == null))
                        yield return flow;

                foreach (WebFlow flow in theme.ReferersOfType<WebFlow>())
                    yield return flow;

                theme = theme.BaseTheme;
            }
            while (theme != null && !theme.HasLoop);
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // A base change can alter every theme built on this one, so the set grows by referring
            // themes until a pass adds nothing; the loop also ends on cycles, because the set then
            // stops growing.
            if (wasSet(BaseThemePropertyMetadata))
            {
                HashSet<AbstractTheme> themes = new HashSet<AbstractTheme>();

                themes.Add(this);
                int count;
                do
                {
                    count = themes.Count;
                    // ToArray snapshots the set, which is extended inside the loop.
                    foreach (AbstractTheme theme in themes.ToArray())
                        themes.AddRange(theme.ReferersOfType<AbstractTheme>());
                }
                while (themes.Count != count);

                HashSet<WebFlow> flows = new HashSet<WebFlow>();
                // All verify caches are cleared and the affected flows gathered into a set before
                // any notification, so each flow's OnThemeChanged runs once and only after every
                // theme is invalidated.
                foreach (AbstractTheme theme in themes)
                {
                    theme.InvalidateSelfVerifyCache();
                    foreach (WebFlow flow in theme.GetAffectedWebFlows())
                        flows.Add(flow).AndCheckResult();
                }

                foreach (WebFlow flow in flows)
                    flow.OnThemeChanged();
            }

            // Turning a theme mobile drops its web-only settings, in line with
            // PropertyIsUserVisible hiding them and the non-mobile assertion for popup layouts;
            // switching back does not restore them.
            if (wasSet(MobilePropertyMetadata) && Mobile)
            {
                InfoBalloonImage = null;
                InfoBalloonPageLayout = null;
                PopupEditorPageLayout = null;
                EmailLayout = null;
            }
        }

        /// <summary>
        /// Returns a list of all webflows that might be affected by changes in this theme.
        /// If this theme is the Effective Default Theme, all webflows which are affected by the changes in it will be returned.
        /// Otherwise, all weblows referencing this theme will be returned.
        /// </summary>
        public IEnumerable<WebFlow> GetAffectedWebFlows()
        {
            // The effective default theme affects every flow whose resolved theme is this one; any
            // other theme affects only the flows that reference it directly.
            if (OwnerESpace.EffectiveDefaultTheme == this)
                return OwnerESpace.WebFlows.Where(f => f.GetThemeBeingUsed() == this);
            else
                return ReferersOfType<WebFlow>();
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Grid checks run only for themes with their own Sitegrid or Flexbox grid. Columns and
            // column width must lie from 1 to MaxGridValue, and the gutter from 0 to MaxGridValue.
            if (UseGrid.IsOneOf(GridType.Sitegrid, GridType.Flexbox))
            {
                if (GridColumns < 1 || GridColumns > MaxGridValue)
                    addMessage(new VerifyMessage(this, GridColumnsPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropRange, new string[3] { GridColumnsPropertyDescriptor.GetDisplayName(this), "1", MaxGridValue.ToString() }));
                if (ColumnWidth < 1 || ColumnWidth > MaxGridValue)
                    addMessage(new VerifyMessage(this, ColumnWidthPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropRange, new string[3] { ColumnWidthPropertyDescriptor.GetDisplayName(this), "1", MaxGridValue.ToString() }));
                if (GutterWidth < 0 || GutterWidth > MaxGridValue)
                    addMessage(new VerifyMessage(this, GutterWidthPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropRange, new string[3] { GutterWidthPropertyDescriptor.GetDisplayName(this), "0", MaxGridValue.ToString() }));
                // Flexbox adds more checks: a gutter percentage from 0 to 100, reported as too
                // small or too large, non-negative min and max widths, and a max not below the
                // min.
                if (UseGrid == GridType.Flexbox)
                {
                    if (GutterPercentage < 0)
                        addMessage(new VerifyMessage(this, GutterPercentagePropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropBigger, new string[2] { GutterPercentagePropertyDescriptor.GetDisplayName(this), "0" }));
                    else if (GutterPercentage > 100)
                        addMessage(new VerifyMessage(this, GutterPercentagePropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropSmaller, new string[2] { GutterPercentagePropertyDescriptor.GetDisplayName(this), "100" }));
                    if (MinWidth < 0)
                        addMessage(new VerifyMessage(this, MinWidthPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropBigger, new string[2] { MinWidthPropertyDescriptor.GetDisplayName(this), "0" }));
                    if (MaxWidth < 0)
                        addMessage(new VerifyMessage(this, MaxWidthPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropBigger, new string[2] { MaxWidthPropertyDescriptor.GetDisplayName(this), "0" }));
                    if (MaxWidth < MinWidth)
                        addMessage(new VerifyMessage(this, MaxWidthPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_PropBiggerThan, new string[2] { MaxWidthPropertyDescriptor.GetDisplayName(this), MinWidthPropertyDescriptor.GetDisplayName(this) }));
                }
                // The search starts at the base theme, so the first theme above this one with its
                // own grid must use the same type. Example: this Flexbox over an inheriting base
                // whose own base is Sitegrid raises GridMismatch.
                Interfaces.ITheme firstGridTheme = BaseTheme?.GetFirstThemeWithGrid();
                if (firstGridTheme != null && firstGridTheme.UseGrid != UseGrid && (firstGridTheme.UseGrid).IsOneOf(GridType.Sitegrid, GridType.Flexbox))
                    addMessage(new VerifyMessage(this, UseGridPropertyDescriptor, VerifyMessageId.GridMismatch, new string[3] { DisplayName, UseGrid.DisplayName(), firstGridTheme.UseGrid.DisplayName() }));
            }
        }
    }
}
