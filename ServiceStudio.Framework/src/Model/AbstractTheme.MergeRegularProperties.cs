/*
 * Merges one matched pair of themes. After the base merge, it takes the theme settings from the
 * foreign theme held in Match and applies them to this local theme one property at a time, adding
 * any property Match skips to the set the caller passed in. Plain values such as name,
 * description, flags and grid numbers go straight through their Set methods with SetReason.Merge.
 * References (base theme, page layouts, header, menu and footer blocks, images and folder) are
 * translated through MatchTree into local objects, and a local object that is a zombie counts as
 * unresolved. Except for the folder, an unresolved foreign reference is written by name into its
 * Previous...Value, so the previous values are merged first and the reference blocks can overwrite
 * them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public abstract partial class AbstractTheme
	{
        #region Abstract Methods

        /// <summary>
        /// Copies each theme setting from the matched foreign theme into this one, unless the match
        /// says to skip it; every skipped setting's metadata is added to skippedProperties so the
        /// caller knows which settings were left untouched.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base class merge runs first and gets the same set, so skipped metadata from both
            // levels collects in one HashSet for the caller.
            base.MergeRegularProperties(skippedProperties);

            // The direct cast requires the foreign side of the match to be an AbstractTheme; any
            // other type throws InvalidCastException here, before any property below is touched.
            AbstractTheme match = (AbstractTheme)Match.ForeignObject;

            // Every block from here on has the same shape: ask Match whether the property is
            // skipped, record its metadata if so, otherwise copy or map the foreign value. A
            // skipped property keeps its current local value for the rest of the merge.
            if (Match.SkipProperty(PreviousBaseThemeValuePropertyMetadata))
            {
                // skippedProperties is a HashSet, so adding metadata that is already in the set
                // leaves the set unchanged.
                skippedProperties.Add(PreviousBaseThemeValuePropertyMetadata);
            }
            else
            {
                // The previous-value settings are merged first; each reference block further down
                // may overwrite its own previous value when the reference cannot be resolved, so
                // moving these after those blocks would discard the recorded reference.
                SetPreviousBaseThemeValue(match.PreviousBaseThemeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousNormalPageLayoutValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousNormalPageLayoutValuePropertyMetadata);
            }
            else
            {
                // Example: if the foreign theme holds a broken layout recorded here and its
                // NormalPageLayout is null, this copy is what carries the recorded name over,
                // because the layout block further down writes no previous value when the foreign
                // layout is null.
                SetPreviousNormalPageLayoutValue(match.PreviousNormalPageLayoutValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousInfoBalloonPageLayoutValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousInfoBalloonPageLayoutValuePropertyMetadata);
            }
            else
            {
                SetPreviousInfoBalloonPageLayoutValue(match.PreviousInfoBalloonPageLayoutValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousPopupEditorPageLayoutValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousPopupEditorPageLayoutValuePropertyMetadata);
            }
            else
            {
                SetPreviousPopupEditorPageLayoutValue(match.PreviousPopupEditorPageLayoutValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousEmailLayoutValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousEmailLayoutValuePropertyMetadata);
            }
            else
            {
                SetPreviousEmailLayoutValue(match.PreviousEmailLayoutValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousHeaderWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousHeaderWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousHeaderWebBlockValue(match.PreviousHeaderWebBlockValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousMenuWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousMenuWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousMenuWebBlockValue(match.PreviousMenuWebBlockValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousFooterWebBlockValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousFooterWebBlockValuePropertyMetadata);
            }
            else
            {
                SetPreviousFooterWebBlockValue(match.PreviousFooterWebBlockValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousTrueImageValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTrueImageValuePropertyMetadata);
            }
            else
            {
                SetPreviousTrueImageValue(match.PreviousTrueImageValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousFalseImageValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousFalseImageValuePropertyMetadata);
            }
            else
            {
                SetPreviousFalseImageValue(match.PreviousFalseImageValue, SetReason.Merge);
            }

            if (Match.SkipProperty(PreviousInfoBalloonImageValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousInfoBalloonImageValuePropertyMetadata);
            }
            else
            {
                SetPreviousInfoBalloonImageValue(match.PreviousInfoBalloonImageValue, SetReason.Merge);
            }

            // Name is merged with the plain settings and before any reference block, so it is
            // already in place when the reference blocks run.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                // Name is copied like any other plain setting; no check is made here for clashes
                // with other local names.
                SetName(match.Name, SetReason.Merge);
            }

            if (Match.SkipProperty(DescriptionPropertyMetadata))
            {
                skippedProperties.Add(DescriptionPropertyMetadata);
            }
            else
            {
                // The 2000-character limit on Description is not applied here; a longer foreign
                // description is copied in full, and the limit comes into play only when
                // ValidateProperties runs.
                SetDescription(match.Description, SetReason.Merge);
            }

            if (Match.SkipProperty(MobilePropertyMetadata))
            {
                skippedProperties.Add(MobilePropertyMetadata);
            }
            else
            {
                // Mobile is a plain bool and is copied as it is.
                SetMobile(match.Mobile, SetReason.Merge);
            }

            if (Match.SkipProperty(BaseThemePropertyMetadata))
            {
                skippedProperties.Add(BaseThemePropertyMetadata);
            }
            else
            {
                // References are not copied as objects: the foreign base theme is mapped to its
                // local counterpart through MatchTree, so this theme never points into the other
                // version's tree.
                AbstractTheme foreignBaseTheme = match.BaseTheme;
                // The conditional keeps ForeignToLocal from being called with null. A foreign
                // theme with no base theme gives null directly, and SetBaseTheme below then clears
                // the local base theme without recording any previous value.
                AbstractTheme localBaseTheme = (foreignBaseTheme != null) ? (AbstractTheme)MatchTree.ForeignToLocal(foreignBaseTheme) : null;
                // A local counterpart that is a zombie is treated as unresolved, the same as
                // having no counterpart at all.
                if (localBaseTheme != null && localBaseTheme.IsZombie)
                {
                    // Example: the foreign base theme B maps to a local theme marked as a zombie.
                    // localBaseTheme becomes null here, the next check records B by name, and
                    // SetBaseTheme(null) leaves this theme with no base.
                    localBaseTheme = null;
                }
                // When the foreign theme had a base theme but no usable local one exists, the
                // foreign reference is kept by name in PreviousBaseThemeValue, so it can still be
                // shown or resolved later instead of being lost when the property is set to null
                // below.
                if (localBaseTheme == null && foreignBaseTheme != null)
                {
                    // The assignment a few lines down goes through the PreviousBaseThemeValue
                    // property, whose protected setter calls SetPreviousBaseThemeValue with
                    // SetReason.PropertyChanged, not SetReason.Merge.
                    IReferedByName foreignBaseThemeId = foreignBaseTheme;
                    // This assignment happens after the PreviousBaseThemeValue merge near the top
                    // of the method, so on an unresolved reference it replaces whatever value that
                    // step copied.
                    PreviousBaseThemeValue = new PreviousValue(this, foreignBaseThemeId);
                }
                // Runs even when the mapping failed, so an unresolved reference leaves the
                // property null with only the previous value recording it; a null foreign value
                // also clears the local one.
                SetBaseTheme(localBaseTheme, SetReason.Merge);
            }

            if (Match.SkipProperty(UseGridPropertyMetadata))
            {
                skippedProperties.Add(UseGridPropertyMetadata);
            }
            else
            {
                // The grid settings are plain values and are copied as they are; they are set one
                // at a time, so no check is made here that they agree with each other.
                SetUseGrid(match.UseGrid, SetReason.Merge);
            }

            if (Match.SkipProperty(GridColumnsPropertyMetadata))
            {
                skippedProperties.Add(GridColumnsPropertyMetadata);
            }
            else
            {
                // GridColumns is copied without a range check; a foreign value below 1 is stored
                // here and is flagged only later by the minimum-value check in ValidateProperties.
                SetGridColumns(match.GridColumns, SetReason.Merge);
            }

            if (Match.SkipProperty(ColumnWidthPropertyMetadata))
            {
                skippedProperties.Add(ColumnWidthPropertyMetadata);
            }
            else
            {
                SetColumnWidth(match.ColumnWidth, SetReason.Merge);
            }

            if (Match.SkipProperty(GutterWidthPropertyMetadata))
            {
                skippedProperties.Add(GutterWidthPropertyMetadata);
            }
            else
            {
                SetGutterWidth(match.GutterWidth, SetReason.Merge);
            }

            if (Match.SkipProperty(GridWidthPropertyMetadata))
            {
                skippedProperties.Add(GridWidthPropertyMetadata);
            }
            else
            {
                // This method copies the stored GridWidth and does no calculation of its own from
                // the column count, column width or gutter values merged above.
                SetGridWidth(match.GridWidth, SetReason.Merge);
            }

            if (Match.SkipProperty(GutterPercentagePropertyMetadata))
            {
                skippedProperties.Add(GutterPercentagePropertyMetadata);
            }
            else
            {
                SetGutterPercentage(match.GutterPercentage, SetReason.Merge);
            }

            if (Match.SkipProperty(MinWidthPropertyMetadata))
            {
                skippedProperties.Add(MinWidthPropertyMetadata);
            }
            else
            {
                // MinWidth and MaxWidth are int?, so a null foreign value is passed through as
                // null; for MaxWidth that null means no limit.
                SetMinWidth(match.MinWidth, SetReason.Merge);
            }

            if (Match.SkipProperty(MaxWidthPropertyMetadata))
            {
                skippedProperties.Add(MaxWidthPropertyMetadata);
            }
            else
            {
                SetMaxWidth(match.MaxWidth, SetReason.Merge);
            }

            if (Match.SkipProperty(NormalPageLayoutPropertyMetadata))
            {
                skippedProperties.Add(NormalPageLayoutPropertyMetadata);
            }
            else
            {
                // Same mapping as for the base theme; layouts are IServerWebBlock, so the mapping
                // and the zombie check go through AsAbstractObject.
                IServerWebBlock foreignNormalPageLayout = match.NormalPageLayout;
                // The interface value is unwrapped with AsAbstractObject for the lookup, and the
                // local result is cast back to IServerWebBlock. The zombie test on the next line
                // also goes through AsAbstractObject, because IsZombie is read from the underlying
                // object.
                IServerWebBlock localNormalPageLayout = (foreignNormalPageLayout != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignNormalPageLayout.AsAbstractObject) : null;
                if (localNormalPageLayout != null && localNormalPageLayout.AsAbstractObject.IsZombie)
                {
                    localNormalPageLayout = null;
                }
                // An unresolved layout is recorded by name so the reference survives as the
                // previous value.
                if (localNormalPageLayout == null && foreignNormalPageLayout != null)
                {
                    IReferedByName foreignNormalPageLayoutId = foreignNormalPageLayout;
                    // As with the base theme, this assignment uses the protected property setter,
                    // so SetPreviousNormalPageLayoutValue receives SetReason.PropertyChanged.
                    PreviousNormalPageLayoutValue = new PreviousValue(this, foreignNormalPageLayoutId);
                }
                // When the foreign layout is null, no previous value is written in this block, so
                // the value merged near the top of the method stays as it was and the layout is
                // cleared.
                SetNormalPageLayout(localNormalPageLayout, SetReason.Merge);
            }

            if (Match.SkipProperty(InfoBalloonPageLayoutPropertyMetadata))
            {
                skippedProperties.Add(InfoBalloonPageLayoutPropertyMetadata);
            }
            else
            {
                IServerWebBlock foreignInfoBalloonPageLayout = match.InfoBalloonPageLayout;
                // The info balloon layout repeats the normal layout's steps: unwrap, map, drop
                // zombies, then record the name of an unresolved reference.
                IServerWebBlock localInfoBalloonPageLayout = (foreignInfoBalloonPageLayout != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignInfoBalloonPageLayout.AsAbstractObject) : null;
                if (localInfoBalloonPageLayout != null && localInfoBalloonPageLayout.AsAbstractObject.IsZombie)
                {
                    localInfoBalloonPageLayout = null;
                }
                if (localInfoBalloonPageLayout == null && foreignInfoBalloonPageLayout != null)
                {
                    IReferedByName foreignInfoBalloonPageLayoutId = foreignInfoBalloonPageLayout;
                    PreviousInfoBalloonPageLayoutValue = new PreviousValue(this, foreignInfoBalloonPageLayoutId);
                }
                SetInfoBalloonPageLayout(localInfoBalloonPageLayout, SetReason.Merge);
            }

            if (Match.SkipProperty(PopupEditorPageLayoutPropertyMetadata))
            {
                skippedProperties.Add(PopupEditorPageLayoutPropertyMetadata);
            }
            else
            {
                IServerWebBlock foreignPopupEditorPageLayout = match.PopupEditorPageLayout;
                IServerWebBlock localPopupEditorPageLayout = (foreignPopupEditorPageLayout != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignPopupEditorPageLayout.AsAbstractObject) : null;
                if (localPopupEditorPageLayout != null && localPopupEditorPageLayout.AsAbstractObject.IsZombie)
                {
                    localPopupEditorPageLayout = null;
                }
                if (localPopupEditorPageLayout == null && foreignPopupEditorPageLayout != null)
                {
                    IReferedByName foreignPopupEditorPageLayoutId = foreignPopupEditorPageLayout;
                    PreviousPopupEditorPageLayoutValue = new PreviousValue(this, foreignPopupEditorPageLayoutId);
                }
                // A skipped popup editor layout never reaches this point, so its previous value is
                // left exactly as the earlier previous-value step left it.
                SetPopupEditorPageLayout(localPopupEditorPageLayout, SetReason.Merge);
            }

            if (Match.SkipProperty(EmailLayoutPropertyMetadata))
            {
                skippedProperties.Add(EmailLayoutPropertyMetadata);
            }
            else
            {
                // Email layout follows the same rule: map to local, drop zombies, keep an
                // unresolved foreign reference as the previous value.
                IServerWebBlock foreignEmailLayout = match.EmailLayout;
                IServerWebBlock localEmailLayout = (foreignEmailLayout != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignEmailLayout.AsAbstractObject) : null;
                if (localEmailLayout != null && localEmailLayout.AsAbstractObject.IsZombie)
                {
                    localEmailLayout = null;
                }
                if (localEmailLayout == null && foreignEmailLayout != null)
                {
                    IReferedByName foreignEmailLayoutId = foreignEmailLayout;
                    PreviousEmailLayoutValue = new PreviousValue(this, foreignEmailLayoutId);
                }
                // The email layout is set even when it is unresolved, so the local theme ends with
                // null here and only PreviousEmailLayoutValue names the foreign block.
                SetEmailLayout(localEmailLayout, SetReason.Merge);
            }

            if (Match.SkipProperty(HeaderWebBlockPropertyMetadata))
            {
                skippedProperties.Add(HeaderWebBlockPropertyMetadata);
            }
            else
            {
                // Header, menu and footer blocks follow the same mapping and fallback as the
                // layouts above.
                IServerWebBlock foreignHeaderWebBlock = match.HeaderWebBlock;
                IServerWebBlock localHeaderWebBlock = (foreignHeaderWebBlock != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignHeaderWebBlock.AsAbstractObject) : null;
                if (localHeaderWebBlock != null && localHeaderWebBlock.AsAbstractObject.IsZombie)
                {
                    localHeaderWebBlock = null;
                }
                if (localHeaderWebBlock == null && foreignHeaderWebBlock != null)
                {
                    IReferedByName foreignHeaderWebBlockId = foreignHeaderWebBlock;
                    PreviousHeaderWebBlockValue = new PreviousValue(this, foreignHeaderWebBlockId);
                }
                // Header, menu and footer each pair with their own Previous...Value, so a broken
                // header reference never touches the menu's or footer's recorded name.
                SetHeaderWebBlock(localHeaderWebBlock, SetReason.Merge);
            }

            if (Match.SkipProperty(MenuWebBlockPropertyMetadata))
            {
                skippedProperties.Add(MenuWebBlockPropertyMetadata);
            }
            else
            {
                IServerWebBlock foreignMenuWebBlock = match.MenuWebBlock;
                IServerWebBlock localMenuWebBlock = (foreignMenuWebBlock != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignMenuWebBlock.AsAbstractObject) : null;
                if (localMenuWebBlock != null && localMenuWebBlock.AsAbstractObject.IsZombie)
                {
                    localMenuWebBlock = null;
                }
                if (localMenuWebBlock == null && foreignMenuWebBlock != null)
                {
                    IReferedByName foreignMenuWebBlockId = foreignMenuWebBlock;
                    PreviousMenuWebBlockValue = new PreviousValue(this, foreignMenuWebBlockId);
                }
                // Example: a foreign menu block with no local counterpart writes its name into
                // PreviousMenuWebBlockValue and then sets MenuWebBlock to null.
                SetMenuWebBlock(localMenuWebBlock, SetReason.Merge);
            }

            if (Match.SkipProperty(FooterWebBlockPropertyMetadata))
            {
                skippedProperties.Add(FooterWebBlockPropertyMetadata);
            }
            else
            {
                IServerWebBlock foreignFooterWebBlock = match.FooterWebBlock;
                IServerWebBlock localFooterWebBlock = (foreignFooterWebBlock != null) ? (IServerWebBlock)MatchTree.ForeignToLocal(foreignFooterWebBlock.AsAbstractObject) : null;
                if (localFooterWebBlock != null && localFooterWebBlock.AsAbstractObject.IsZombie)
                {
                    localFooterWebBlock = null;
                }
                if (localFooterWebBlock == null && foreignFooterWebBlock != null)
                {
                    IReferedByName foreignFooterWebBlockId = foreignFooterWebBlock;
                    PreviousFooterWebBlockValue = new PreviousValue(this, foreignFooterWebBlockId);
                }
                // This is the last of the web block references; images and the folder follow with
                // the same pattern, minus the AsAbstractObject unwrapping.
                SetFooterWebBlock(localFooterWebBlock, SetReason.Merge);
            }

            if (Match.SkipProperty(TrueImagePropertyMetadata))
            {
                skippedProperties.Add(TrueImagePropertyMetadata);
            }
            else
            {
                // Images are mapped directly as AbstractImage; an unresolved image is kept by name
                // in its previous value, as for the other references.
                AbstractImage foreignTrueImage = match.TrueImage;
                // AbstractImage is passed to ForeignToLocal and checked for IsZombie directly,
                // with no interface unwrapping as the web blocks need.
                AbstractImage localTrueImage = (foreignTrueImage != null) ? (AbstractImage)MatchTree.ForeignToLocal(foreignTrueImage) : null;
                if (localTrueImage != null && localTrueImage.IsZombie)
                {
                    localTrueImage = null;
                }
                if (localTrueImage == null && foreignTrueImage != null)
                {
                    IReferedByName foreignTrueImageId = foreignTrueImage;
                    PreviousTrueImageValue = new PreviousValue(this, foreignTrueImageId);
                }
                SetTrueImage(localTrueImage, SetReason.Merge);
            }

            if (Match.SkipProperty(FalseImagePropertyMetadata))
            {
                skippedProperties.Add(FalseImagePropertyMetadata);
            }
            else
            {
                AbstractImage foreignFalseImage = match.FalseImage;
                // The false image is mapped on its own, independently of the true image, so one
                // can resolve while the other is recorded as broken.
                AbstractImage localFalseImage = (foreignFalseImage != null) ? (AbstractImage)MatchTree.ForeignToLocal(foreignFalseImage) : null;
                if (localFalseImage != null && localFalseImage.IsZombie)
                {
                    localFalseImage = null;
                }
                if (localFalseImage == null && foreignFalseImage != null)
                {
                    IReferedByName foreignFalseImageId = foreignFalseImage;
                    PreviousFalseImageValue = new PreviousValue(this, foreignFalseImageId);
                }
                SetFalseImage(localFalseImage, SetReason.Merge);
            }

            if (Match.SkipProperty(InfoBalloonImagePropertyMetadata))
            {
                skippedProperties.Add(InfoBalloonImagePropertyMetadata);
            }
            else
            {
                AbstractImage foreignInfoBalloonImage = match.InfoBalloonImage;
                // The info balloon image follows the same steps; its setters are the ones whose
                // effects on the previous value are spelled out below.
                AbstractImage localInfoBalloonImage = (foreignInfoBalloonImage != null) ? (AbstractImage)MatchTree.ForeignToLocal(foreignInfoBalloonImage) : null;
                if (localInfoBalloonImage != null && localInfoBalloonImage.IsZombie)
                {
                    localInfoBalloonImage = null;
                }
                if (localInfoBalloonImage == null && foreignInfoBalloonImage != null)
                {
                    IReferedByName foreignInfoBalloonImageId = foreignInfoBalloonImage;
                    // For this image, the property setter calls SetPreviousInfoBalloonImageValue.
                    // That method unregisters any earlier previous value from the owner eSpace
                    // before registering the new one, so only one named reference per theme stays
                    // registered for this property.
                    PreviousInfoBalloonImageValue = new PreviousValue(this, foreignInfoBalloonImageId);
                }
                // SetInfoBalloonImage completes the rule. A resolved image clears
                // PreviousInfoBalloonImageValue. A null set with SetReason.Merge leaves the value
                // just recorded in place, since only ReferenceReplaced records one there. If the
                // local image already equals the mapped one, the setter returns at once and
                // changes nothing, including the previous value.
                SetInfoBalloonImage(localInfoBalloonImage, SetReason.Merge);
            }

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                // The folder is mapped like the other references, but it has no previous value: if
                // it cannot be resolved or is a zombie, the theme is simply set to no folder and
                // the foreign folder is not recorded.
                AbstractModelFolder foreignFolder = match.Folder;
                // Like the images, the folder is passed to ForeignToLocal as it is and the result
                // is cast back to AbstractModelFolder.
                AbstractModelFolder localFolder = (foreignFolder != null) ? (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder) : null;
                if (localFolder != null && localFolder.IsZombie)
                {
                    // A zombie local folder is dropped in the same way as the other references,
                    // but with no previous value to fall back on, the foreign folder's identity is
                    // lost.
                    localFolder = null;
                }
                // SetFolder runs ValidateFolderChange only for SetReason.PropertyChanged, so under
                // SetReason.Merge the mapped folder, or null, is assigned without that validation.
                SetFolder(localFolder, SetReason.Merge);
            }
        }

		#endregion

    }
}
