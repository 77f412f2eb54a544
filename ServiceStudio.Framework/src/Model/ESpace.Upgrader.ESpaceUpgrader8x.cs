/*
 * Brings an older eSpace model up to the 8.0.x shape through a fixed sequence of upgrade steps.
 * Each step is guarded by NeedsVersionUpgrade (or NeedsFeatureUpgrade) with its own version, and
 * the steps are in ascending version order, so one call can carry a model through many of them.
 * Later steps act on what earlier ones left, for example the jQuery settings and the theme style
 * sheets. The steps edit theme CSS, widgets, references, roles, entities and web references in
 * place. Several steps skip special eSpaces such as the templates and Service Center ones.
 */
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.Identity;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Import;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;

using ITrackableObject = ServiceStudio.Undo.ITrackableObject;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, ITopLevelReferenceableElementParent
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader8x
            {
                #region Upgrades for 8.x

                public static void UpgradesFor_8x(ESpace eSpace)
                {
                    // Any screen action whose name is "On Submit", in any letter case, is renamed
                    // to "On Submit2". Other names are left alone.
                    if (NeedsVersionUpgrade(eSpace, new Version(7,9,0,1)))
                    {
                        foreach (WebScreenAction action in eSpace.GetAllChildrenOfType<WebScreenAction>())
                        {
                            if (action.Name.EqualsIgnoreCase("On Submit"))
                            {
                                action.SetName("On Submit2");
                            }
                        }
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7,9,0,2)))
                    {
                        UpgradeThemesSetUseGridToNo(eSpace);
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 3)))
                    {
                        GridUpgrades(eSpace);
                        // Matches IE-hack declarations such as "*display: block;" but not values
                        // starting with "inline". The trailing lookahead skips a match already
                        // followed by " -servicestudio-display: x;", so running the replacement
                        // again adds no second copy.
                        Regex displayRegex = new Regex(@"\*display\s*:\s*(?!inline)([\w-]+)\s*;(?!\s-servicestudio-display:\s[\w-]+;)", RegexOptions.Compiled);
                        eSpace.DoForSelfAndAllChildren(obj =>
                            {
                                AbstractStyleSheet sheet = obj as AbstractStyleSheet;
                                if (sheet != null && sheet.EffectiveValue != null)
                                {
                                    // For example "*display: block;" becomes "*display: block;
                                    // -servicestudio-display: block;" followed by the marker
                                    // comment. The captured value is copied into both
                                    // declarations.
                                    sheet.EffectiveValue = displayRegex.Replace(sheet.EffectiveValue, "*display: $1; -servicestudio-display: $1; /* --Inserted in the upgrade to 7.9.0.3-- */");
                                }
                            });
                    }
                    if(NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 11)))
                    {
                        UpgradeEditRecordAndShowRecordCells(eSpace);
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 11)))
                    {
                        eSpace.GetAllChildrenOfType<AbstractSingleRecordTable>().SelectMany(t => t.GetChildWidgets()).SelectMany(t => t.GetChildWidgets()).OfType<AbstractSingleRecordCell>().Cast<IGridChildWidget>().Apply(cell => cell.InvalidateLayoutCacheProperties());

                        // The templates and Service Center eSpaces keep their entity external ids.
                        // Every other eSpace gets its user, multi-tenant user and Service Center
                        // role reference entities corrected.
                        if (eSpace.Key != Constants.TemplatesESpaceKey && eSpace.Key != Constants.ServiceCenterESpaceKey)
                        {
                            // fix user entity extenal key
                            UpgradeUserReferenceEntityExternalId(eSpace);
                            UpgradeUserMTReferenceEntityExternalId(eSpace);
                            UpgradeServiceCenterRoleReferenceEntityExternalId(eSpace);
                        }
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 11)) && eSpace.Key != Constants.TemplatesESpaceKey && eSpace.Key != Constants.ServiceCenterESpaceKey)
                    {
                        GridUpgrades(eSpace);
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 12)))
                    {
                        // Only flags the module, so that its signature is rebuilt later. No
                        // signature is computed here.
                        eSpace.oml.SetNeedsSignatureRegeneration();
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 13)) && eSpace.Key != Constants.TemplatesESpaceKey && eSpace.Key != Constants.ServiceCenterESpaceKey)
                    {
                        // Decides whether the rich-widgets CSS block may be added. Only eSpaces
                        // that reference the rich widgets eSpace get it.
                        bool useRichWidgets = eSpace.References.Any(r => r.ReferenceKey == Constants.RichWidgetsESpaceKey);
                        // The needle is normalized to LF line endings. The stored theme CSS is not
                        // normalized, so it matches only if it also uses LF.
                        string cssToRemove = oldExtraCss79011.Replace("\r\n", "\n");
                        foreach (Theme theme in eSpace.Themes.Where(t => t.BaseTheme == null))
                        {
                            string css = (theme.StyleSheet.GetRawProperty("Value") as string) ?? string.Empty;

                            // Only a leading copy of the old CSS is stripped. The same text found
                            // later in the sheet stays.
                            if (css.StartsWith(cssToRemove))
                            {
                               css = css.Substring(cssToRemove.Length);
                               theme.StyleSheet.SetRawProperty("Value", css);
                            }
                            // The CSS is prepended only to non-mobile base themes whose CSS is
                            // non-empty and holds neither the block nor "ThemeGrid_Container". If
                            // stripping at the previous step leaves "" behind, the theme stays
                            // empty.
                            if (useRichWidgets && !css.Contains(extraCss79013) && !css.Contains("ThemeGrid_Container") && !theme.Mobile && css != "")
                            {
                                theme.StyleSheet.SetRawProperty("Value", extraCss79013 + css);
                            }

                        }
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 14)))
                    {
                        // Resets the design mode on every widget that has one. Comment widgets get
                        // SCREEN and all others get INLINE.
                        eSpace.GetAllChildrenOfType<AbstractWidget>().Apply(w =>
                        {
                            var designMode = w as IWidgetWithDesignMode;
                            if (designMode != null)
                            {
                                if (designMode is ICommentWidget)
                                {
                                    designMode.DesignMode = BridaNia.Model.Implementation.Enumerations.DesignMode.SCREEN;
                                }
                                else
                                {
                                    designMode.DesignMode = BridaNia.Model.Implementation.Enumerations.DesignMode.INLINE;
                                }
                            }
                        });

                        // Looks at roles in both the roles and the references collections. A
                        // RoleException is created only for roles that have no associated
                        // exception yet.
                        foreach (AbstractRole role in eSpace.GetAllChildrenOfType<AbstractRole>(ESpace.RolesCollectionMetadata, ESpace.ReferencesCollectionMetadata))
                        {
                            if(role.AssociatedException == null)
                            {
                                new RoleException(eSpace, role);
                            }
                        }
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 0, 15)))
                    {
                        eSpace.JQueryVersion = JQueryVersion.JQuery142;

                        eSpace.References.Apply(r => r.JQueryVersion = JQueryVersion.JQuery142);
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 2, 2)))
                    {
                        // self or protected and readonly eSpaces use jquery 2
                        Func<ObjectKey, bool> mustUseNewJQuery = (ObjectKey key) => Constants.IsProtectedESpace(key) || Constants.IsReadonlyESpace(key);
                        // The lambda is shared by the eSpace's own key and each reference key.
                        // Protected or read-only eSpaces count as needing jQuery 2.
                        if (mustUseNewJQuery(eSpace.Key))
                        {
                            eSpace.JQueryVersion = JQueryVersion.jQuery20;
                        }
                        // apply the use of jquery 2 to: implementation references and references to references that depend on jquery 2 dependent references
                        foreach (Reference reference in eSpace.References)
                        {
                            // Every reference that is not of kind API moves to jQuery 2.0. An API
                            // reference moves only if its target eSpace is protected or read-only.
                            // Example: an API reference to an ordinary eSpace keeps JQuery142 from
                            // the step above.
                            if (reference.ReferenceKind != BridaNia.MetaModel.Enumerations.ReferenceKind.API || mustUseNewJQuery(reference.ReferenceKey))
                            {
                                reference.JQueryVersion = JQueryVersion.jQuery20;
                            }
                        }
                    }
                    if (NeedsVersionUpgrade(eSpace, new Version(7, 9, 3, 1)))
                    {
                        ESpace.UpgradeBorderAndCellPadding(eSpace);
                    }

                    // Legacy upgrade for widget Table style when it had only one cell
                    if (NeedsVersionUpgrade(eSpace, new Version(8, 0, 0, 2)))
                    {
                        foreach (AbstractSingleRecordCell cell in eSpace.GetAllChildrenOfType<AbstractWidget>().OfType<AbstractSingleRecordCell>())
                        {
                            AbstractSingleRecordTable parentTable = (AbstractSingleRecordTable) cell.GetParentTable();
                            string tableCaptionStyle = "";

                            // A caption style is picked only when the cell kind matches its table
                            // kind (show cell in ShowRecord, edit cell in EditRecord). It is also
                            // taken only if the table still has its default caption style. In any
                            // other case tableCaptionStyle stays "" and the cell is not touched.
                            if (cell is ShowRecordCell && parentTable is ShowRecord)
                            {
                                string showTableCaptionStyle = ((ShowRecord) parentTable).DefaultCaptionStyle;

                                // Only apply the Style to the cell if the Table has the default Caption Style value (Word Table). Might have been changed manually by the user.
                                if (showTableCaptionStyle != null && showTableCaptionStyle.Equals(((ShowRecord) parentTable).DefaultCaptionStyleDefaultValue))
                                {
                                    tableCaptionStyle = showTableCaptionStyle;
                                }
                            }
                            else if (cell is EditRecordCell && parentTable is EditRecord)
                            {
                                string editTableCaptionStyle = ((EditRecord) parentTable).DefaultCaptionStyle;

                                // Only apply the Style to the cell if the Table has the default Caption Style value (Word Table). Might have been changed manually by the user.
                                if (editTableCaptionStyle != null && editTableCaptionStyle.Equals(((EditRecord) parentTable).DefaultCaptionStyleDefaultValue))
                                {
                                    tableCaptionStyle = editTableCaptionStyle;
                                }
                            }

                            // Test for Last Cell
                            if (!tableCaptionStyle.Equals("") && cell.Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.ATTRIBUTE && cell.ColumnSpanIntValue > 1 && cell.Style.IsEmpty())
                            {
                                // Reached only for ATTRIBUTE cells that span more than one column
                                // and have an empty style. Example: a two-column attribute cell in
                                // a ShowRecord with the default caption style gets that style,
                                // while a one-column cell keeps its own.
                                cell.Style = tableCaptionStyle;
                            }
                        }
                    }
                    // Legacy upgrade for Remove Wrap Prefix/Suffix on Container Widget Style, and Generate Prefix/Suffix on Link Application Role
                    if (NeedsVersionUpgrade(eSpace, new Version(8,0,0,3)))
                    {
                        // Every AbstractTheme that is not a Theme is handled as a ReferenceTheme.
                        // Each kind gets its own invisible style sheet type.
                        eSpace.GetAllChildrenOfType<AbstractTheme>().Apply(at => {
                            if (at is Theme)
                            {
                                Theme theme = (Theme)at;
                                if (theme.InvisibleStyleSheet == null)
                                {
                                    new InvisibleWebStyleSheet(theme);
                                }
                            }
                            else
                            {
                                ReferenceTheme refTheme = (ReferenceTheme)at;
                                if (refTheme.InvisibleStyleSheet == null)
                                {
                                    new ReferenceInvisibleWebStyleSheet(refTheme);
                                }
                            }
                            // Runs for every theme, including themes that already had an invisible
                            // style sheet. That way each sheet is recomputed after the upgrade.
                            at.ComputeInvisibleStyleSheet();
                        });
                    }
                    #region "Service Studio 8.0.0 upgrades"

                    if (NeedsVersionUpgrade(eSpace, new Version(8, 0, 0, 4)))
                    {
                        // The rich-widgets reference repair skips the templates eSpace and Service
                        // Center. The Ajax self-refresh pass further down runs for every eSpace.
                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter) {
                            RichWidgetsNoGridIntelliWarpProvider nogridProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);

                            ReferenceWebFlow richWidgetsFlowDependency = nogridProvider.GetRichWidgetsFlow();

                            // Rename "Input_Autocomplete" to "Input_AutoComplete"
                            if (richWidgetsFlowDependency != null)
                            {
                                // The name comparison ignores case, so a block such as
                                // "Input_Autocomplete" ends up named exactly "Input_AutoComplete".
                                richWidgetsFlowDependency.ReferenceWebBlocks.Where(block => block.OriginalName.ToLowerInvariant().EqualsIgnoreCase("Input_AutoComplete"))
                                    .Apply(block => block.OriginalName = "Input_AutoComplete");
                            }

                            // Uses SingleOrDefault, so this step assumes there is at most one
                            // reference to the rich widgets eSpace. With none, the duplicate
                            // cleanup is skipped.
                            Reference nogridReference = eSpace.References.SingleOrDefault(reference => reference.ReferenceKey == Constants.RichWidgetsESpaceKey);
                            if (nogridReference != null)
                            {
                                // Fix duplicated "RichWidgetsjQueryUI" Action
                                var flow = nogridReference.ReferenceWebFlows.SingleOrDefault(refwebflow => refwebflow.Name == "Private");
                                if (flow != null)
                                {
                                    // Deletes the blocks under the "Private" flow that have this
                                    // fixed original key and either of the two names. ToArray
                                    // takes a snapshot first, so the deletes do not change the
                                    // sequence being looped over.
                                    var duplicateActions = flow.ReferenceWebBlocks.Where(
                                        refWB => refWB.OriginalKey == ObjectKey.Parse("10M7xsVHFUmvZz5TeDGnCw")
                                        && (refWB.OriginalName == "RichWidgetsjQueryUI" || refWB.OriginalName == "jQueryUI")
                                    ).ToArray();

                                    foreach (var action in duplicateActions)
                                    {
                                        action.Delete();
                                    }
                                }
                            }

                            // Runs after the rename and the delete above, so each listed template
                            // item is checked against the repaired reference.
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.JQueryUI);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.AutoComplete);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.InputCalendar);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ListBulkSelect);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ListCounter);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ListNavigation);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.MobileScripts);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PopupEditor);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.RecentItems);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.FeedbackMessage);
                            nogridProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PopupInfoBalloon);

                            // Entity repair and theme CSS cleanup take place only for eSpaces that
                            // passed the templates and Service Center check.
                            UpdateAllBrokenSystemEntities(eSpace);

                            // Remove the old extra CSS from the base themes
                            string cssToRemove = oldExtraCss8003.Replace("\r\n", "\n");

                            foreach (Theme theme in eSpace.Themes.Where(t => t.BaseTheme == null))
                            {
                                string css = (theme.StyleSheet.GetRawProperty("Value") as string) ?? string.Empty;

                                if (css.Contains(cssToRemove))
                                {
                                    css = css.Replace(cssToRemove, "");
                                    theme.StyleSheet.SetRawProperty("Value", css);
                                }
                            }
                        }

                        // Refresh the Ajax self-refresh flag of all web blocks in the eSpace flows.
                        foreach (WebFlow flow in eSpace.WebFlows)
                        {
                            foreach (WebBlock block in flow.GetAllChildrenOfType<WebBlock>())
                            {
                                // Recomputes the Ajax self-refresh flag for each web block found
                                // anywhere in each of the eSpace's web flows.
                                block.RefreshIsNotAjaxSelfRefreshable();
                            }
                        }
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(8, 0, 0, 8)))
                    {
                        // remove the "Agile"" on the Site Variable name !
                        SiteProperty tenantIdSiteProperty = eSpace.SiteProperties.Where(prop => prop.Key == BridaNia.Model.Implementation.FixedKeys.Site_TenantId).FirstOrDefault();
                        if (tenantIdSiteProperty != null)
                        {
                            tenantIdSiteProperty.Description = tenantIdSiteProperty.Description.Replace(" Agile", "");
                        }
                    }
                    #endregion


                    #region "Service Studio 8.0.1 upgrades"

                    if (NeedsVersionUpgrade(eSpace, new Version(8, 0, 1, 0)))
                    {
                        // Only static images that lack a width or a height get their dimensions
                        // set. Images with both values, or of other types, keep theirs.
                        eSpace.GetAllChildrenOfType<WebWidgets.Image>().Where(i => (i.Width == null || i.Height == null) && i.Type == BridaNia.Model.Implementation.Enumerations.ImageType.Static).Apply(i => ESpace.Upgrader.SetImageDimensions(i));

                        //Fix the Frameworks from "None" to "Fixed width"
                        eSpace.GetAllChildrenOfType<AbstractTheme>().Where(theme => theme.UseGrid == BridaNia.Model.Implementation.Enumerations.GridType.No).Apply(theme => {
                            theme.UseGrid = BridaNia.Model.Implementation.Enumerations.GridType.Fixed;
                            theme.ComputeInvisibleStyleSheet(); //Force the theme compute for all themes
                            eSpace.GetAllChildrenOfType<AbstractWidget>().Apply(widget => {
                                if (widget is IGridChildWidget) {
                                    ((IGridChildWidget)widget).InvalidateLayoutCacheProperties();
                                }
                            });
                        });

                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter) {
                            if (eSpace.References.Any(r => r.ReferenceKey == Constants.RichWidgetsESpaceKey))
                            {
                                // Fix the broken dependency on the Chicago theme
                                string cssToRemove = chicagoExtraCss801.Replace("\r\n", "\n");

                                // Every theme is checked. If it is based on the Chicago theme, the
                                // out parameter gives that base theme, and the CSS is prepended to
                                // the base theme rather than to the derived one.
                                foreach (Theme theme in eSpace.Themes)
                                {
                                    Theme chicagoBaseTheme = null;

                                    if (IsBasedOnChicago(theme, out chicagoBaseTheme))
                                    {
                                        string css = (chicagoBaseTheme.StyleSheet.GetRawProperty("Value") as string) ?? string.Empty;

                                        if (!css.Contains(cssToRemove))
                                        {
                                            // The Contains check keeps the block from being
                                            // prepended twice when several themes share one
                                            // Chicago base.
                                            chicagoBaseTheme.StyleSheet.SetRawProperty("Value", cssToRemove + css);
                                        }
                                    }
                                }

                                {
                                    //Force the Dependencies to refresh to ensure no broken dependencies !
                                    var nogridProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);
                                    {
                                        // The source theme comes from this eSpace's rich widgets
                                        // reference. If it has no theme named "Chicago", the
                                        // refresh is skipped.
                                        var sourceTheme = nogridProvider.GetRichWidgetsReference().ReferenceThemes.SingleOrDefault(ent => ent.OriginalName == "Chicago");
                                        if (sourceTheme != null)
                                        {
                                            // The target is read through the templates eSpace's
                                            // provider. Because it uses Single, that reference
                                            // must hold exactly one theme named "Chicago".
                                            var targetTheme = ((LegacyIntelliWarpProviderRichWidgets)nogridProvider.GetTemplatesESpace().GetIntelliWarpProvider()).GetRichWidgetsReference().ReferenceThemes.Single(ent => ent.OriginalName == "Chicago");
                                            sourceTheme.RefreshReference(targetTheme, false, true);
                                        }
                                    }
                                }
                            }
                        }

                        // Upgrade RichWidgtesNoGrid
                        if (eSpace.Key != Constants.TemplatesESpaceKey && !eSpace.IsServiceCenter)
                        {
                            RichWidgetsNoGridIntelliWarpProvider intelliWarpProvider = new RichWidgetsNoGridIntelliWarpProvider(eSpace);

                            ReferenceWebFlow richWidgetsFlowDependency = intelliWarpProvider.GetRichWidgetsFlow();


                            // Rename Web Blocks names that are going to be deprecated to Deprecated_<Name>
                            if (richWidgetsFlowDependency != null)
                            {
                                // Blocks that are being deprecated get a "Deprecated_" prefix, for
                                // example "Container_Round" becomes "Deprecated_Container_Round".
                                // Names already prefixed no longer match the list, so running the
                                // step again adds no second prefix.
                                richWidgetsFlowDependency.ReferenceWebBlocks.Where( block => block.OriginalName
                                    .IsOneOf("Container_Round", "LastModified", "Cell_MergeRight", "Input_SetPrompt", "Menu_HighlightActive", "RecentItems"))
                                    .Apply(block => block.OriginalName = "Deprecated_" + block.OriginalName);
                            }

                            // Rename Reference Actions that are going to be deprecated to Deprecated_<Name>
                            Reference richWidgetsReference = intelliWarpProvider.GetRichWidgetsReference();
                            if (richWidgetsReference != null)
                            {
                                // The two recent-item actions get the same "Deprecated_" prefix
                                // treatment as the blocks above.
                                richWidgetsReference.ReferenceActions.Where(action => action.OriginalName.IsOneOf("RecentItem_Add", "RecentItem_Remove")).Apply(action => action.OriginalName = "Deprecated_" + action.OriginalName);
                            }
                            // Runs after the renames, so the refresh of the deprecated items sees
                            // their new names.
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.FeedbackMessage);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ContainerRound);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.LastModified);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.CellMergeRight);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.InputSetPrompt);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.MenuHighlightActive);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.RecentItems);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.RecentItemAddAction);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.RecentItemRemoveAction);

                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.DropDownMenu);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ListNavigationResetStartIndexAction);
                            intelliWarpProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PopupEditor);
                        }
                    }

                    if (NeedsVersionUpgrade(eSpace, new Version(8, 0, 1, 7)))
                    {
                        // Charts are upgraded in every eSpace except the templates, Service
                        // Center, rich widgets and style guide eSpaces.
                        if (!eSpace.Key.IsOneOf(Constants.TemplatesESpaceKey, Constants.ServiceCenterESpaceKey, Constants.RichWidgetsESpaceKey, Constants.StyleGuideESpaceKey))
                        {
                            UpgradeCharts(eSpace);
                        }
                        // For every eSpace, the ExternalProcessing licensed feature is
                        // unregistered for each of its web references.
                        eSpace.WebReferences.Apply(w => eSpace.UnregisterLicensedFeature(BridaNia.Model.Implementation.Oml.LicensedFeatureClass.ExternalProcessing, w));
                    }


                    if(NeedsVersionUpgrade(eSpace, new Version(8, 0, 1, 8)))
                    {
                        foreach (Entity entity in eSpace.Entities)
                        {
                            // Both the indices and their attribute lists are copied with ToArray
                            // before the loop, so deleting an attribute does not change the
                            // collection being enumerated.
                            foreach (EntityIndex index in entity.EntityIndices.ToArray())
                            {
                                foreach (EntityIndexAttribute indexAttr in index.IndexAttributes.ToArray())
                                {
                                     // Removes index attributes whose attribute is no longer among
                                     // the entity's attributes. The index itself is kept even if
                                     // it ends up with no attributes.
                                     if ( ! entity.EntityAttributes.Contains(indexAttr.Attribute))
                                     {
                                        indexAttr.Delete();
                                     }
                                }
                            }
                            if (entity.SampleRecord != null)
                            {
                                // The sample record gets the same treatment: values for attributes
                                // the entity no longer has are deleted. Entities without a sample
                                // record are skipped.
                                foreach (SampleRecordAttributeValue attrValue in entity.SampleRecord.AttributeValues.ToArray())
                                {
                                    if (!entity.EntityAttributes.Contains(attrValue.Attribute))
                                    {
                                        attrValue.Delete();
                                    }
                                }
                            }
                        }
                    }

                    // This step is gated by a feature flag together with a version, not by a
                    // version alone.
                    if(NeedsFeatureUpgrade(eSpace, BridaNia.Model.Implementation.Oml.Upgrader.UpgraderFeatures.SO2CodeGenerationEngineUpgradeNeeded, new Version(8,0,99,3)))
                    {
                        // Upgrade the timeout values of the webreferencemethods from 0  to 1 hour (3600 seconds)
                        eSpace.WebReferences.Apply(w => {
                            w.WebReferenceMethods.Apply(m => {
                                // Only a timeout of exactly 0 becomes 3600 seconds. Any other
                                // value, such as 30, is kept as it is.
                                if(m.Timeout == 0)
                                {
                                    m.Timeout = 3600;
                                }
                            });
                        });
                    }

                    #endregion
                }
#endregion
            }
        }

    }
}
