/*
 * Rewrites an older ESpace model in place, one concern per private static step, each taking the
 * ESpace, querying its children by type and then changing, re-pointing or deleting them. The areas
 * covered are REST list types and their wrapper structures, chart references, image and grid
 * sizes, theme grid settings, system entity references, input type extended properties and writes
 * to the session exception message. Where a step deletes objects while walking a query, it first
 * snapshots the query with ToArray. IsBasedOnChicago and SetImageDimensions work on single
 * objects, and UpdateAllBrokenSystemEntities finishes by calling RefreshAllTestAttributeValues.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Commands;
using global::ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// Class with methods for upgrading the eSpaceVersion.
        /// </summary> 
        private static partial class Upgrader
        {
            /// <summary>
            /// This method converts all REST list types to use the new way of doing things, with a hidden intermedial structure.
            /// </summary>
            private static void UpgradeRESTListDataTypes(ESpace eSpace)
            {
                // For removing horrible structures no longer needed
                var structuresInUse = new HashSet<AbstractNamedRecord>();

                // Get all
                var objects = eSpace
                    .GetAllChildrenOfType<ICustomObject>()
                    .OfType<IObjectWithTypeProperty>()
                    // Call ToArray to take a snapshot of the collections because we'll need to modify them.
                    .ToArray();

                // Fix anonymous structures
                objects.Apply(objWithType =>
                                  {
                                      // Fix cases using the old-style where the data type applied directly a REST structure of the underlying list type
                                      if(objWithType.Type is AnonymousStructure singletonAnonStructure)
                                      {
                                          // Old-style data types pointed at the singleton
                                          // anonymous structure of a REST record. The type is
                                          // swapped for the record itself, and the record is added
                                          // to structuresInUse so the cleanup pass below keeps it.
                                          // An anonymous structure with no such record is left as
                                          // it is.
                                          var underlyingRecord = singletonAnonStructure.RecordForWhichThisIsTheSingletonAnonymousStructure;

                                          if(underlyingRecord != null)
                                          {
                                              objWithType.Type = underlyingRecord;

                                              structuresInUse.Add(underlyingRecord);
                                          }
                                      };
                                  });

                // Fix list types
                objects.Apply(objWithType =>
                                  {
                                      // Second pass over the same snapshot, after the first has
                                      // finished. Only list types whose element is an anonymous
                                      // structure with an underlying record are rewritten here.
                                      if (objWithType.Type is IRecordListType listType && listType.ElementType is AnonymousStructure anonStructure)
                                      {
                                          // It should always have a record, but just making this check in case we've got weird eSpaces in the wild...
                                          if (anonStructure.RecordForWhichThisIsTheSingletonAnonymousStructure is {} underlyingRecord)
                                          {
                                              // The record counts as a wrapper when this gives an
                                              // attribute whose type is not itself a list. The
                                              // list is then built straight from that attribute's
                                              // type, dropping the wrapper level. For example, a
                                              // list of a wrapper whose attribute is of record R
                                              // becomes a list of R, and R is kept.
                                              var attr = underlyingRecord.GetAttributes().FirstIfSingleOrDefault();

                                              if (attr != null && !(attr.AttributeType is IRecordListType))
                                              {
                                                  objWithType.Type = objWithType.AsAbstractObject.OwnerESpace.GetListType(attr.AttributeType);

                                                  // Only named records are tracked, because a basic
                                                  // attribute type has no structure that needs to
                                                  // survive cleanup.
                                                  if(attr.AttributeType is AbstractNamedRecord)
                                                      structuresInUse.Add((AbstractNamedRecord)attr.AttributeType);
                                              }
                                              else
                                              {
                                                  // With no usable attribute, or one that is already a
                                                  // list, the list is built over the record itself,
                                                  // and that record is kept.
                                                  objWithType.Type = objWithType.AsAbstractObject.OwnerESpace.GetListType(underlyingRecord);

                                                  structuresInUse.Add(underlyingRecord);
                                              }
                                          }
                                      };
                                  });

                // Cleanup must run last, because it relies on structuresInUse being filled by both
                // passes above. The ToArray snapshot allows structures to be deleted during the
                // walk. Structures with any attribute count other than one or two are not touched.
                eSpace
                    .GetAllChildrenOfType<ICustomObject>()
                    .OfType<AbstractStructure>()
                    .ToArray()
                    .Apply(structure =>
                               {
                                   var customAttributes = structure.GetAttributes().Cast<ICustomObject>().ToArray();
                                   
                                   // With one attribute, a structure still in use keeps it, and
                                   // its Original Name property is set to the fixed text below. A
                                   // structure that is not in use is deleted.
                                   if(customAttributes.Length == 1)
                                   {
                                       // It has only 1! This means it was the one primarily named Dummy! ⊙Д⊙
                                       if (structuresInUse.Contains(structure))
                                       {
                                           // If we're gonna use it... well, just Rename it so it doesn't say Missing.
                                           customAttributes.Single().GetCustomProperties()
                                               .Where(p => p.Name == "Original Name")
                                               .Apply(p => p.EffectiveValue = "__singleArrayAttribute");
                                       }
                                       else
                                       {
                                           // If not in use, just delete it.
                                           structure.Delete();
                                       }
                                   }
                                   else if (customAttributes.Length == 2)
                                   {
                                       // It has 2 now. One original, one generated
                                       // It's possible it has more attributes, but we won't delete those!

                                       // Find the one generated (we didn't rename this one, and we reverted the other's name)
                                       var attrToDelete = customAttributes.Where(attr => attr.GetCustomProperties()
                                                                                         .Where(p => p.Name == "Original Name")
                                                                                         .Any(p => (string)p.EffectiveValue == "Dummy")
                                       ).FirstOrDefault();
                                       // Only the first attribute whose Original Name is the
                                       // literal Dummy is deleted. If none matches, the structure
                                       // keeps both attributes.
                                       attrToDelete?.Delete();
                                   }
                               });
            }

            /// <summary>
            /// This method upgrades the charts references to the unified theme library.
            /// </summary>
            private static void UpgradeCharts(ESpace eSpace)
            {
                // To minimize the conversions, we'll convert only if the reference has been previously added.
                if(eSpace.References.Any(r => r.Name == "Charts"))
                {
                    // One provider instance serves all nine refreshes and the final lookup, so
                    // every step acts on this eSpace in the order written.
                    LegacyIntelliWarpProviderCharts lowLevelChartProvider = new LegacyIntelliWarpProviderCharts(eSpace);

                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.HighCharts);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.BarColumnChartHighCharts);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.LineAreaChartHighCharts);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PieChartHighCharts);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.AreaChart);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.BarChart);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.ColumnChart);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.LineChart);
                    lowLevelChartProvider.RefreshReferenceIfNeeded(LegacyIntelliWarpTemplateItem.PieChart);

                    // The extra block reference is added only when this lookup returns an object,
                    // so a module without the old chart element gets no new reference.
                    var oldHighCharts = lowLevelChartProvider.TryGetHighCharts();

                    // If we want to preserve HighCharts, we add the new capability
                    if (oldHighCharts != null)
                    {
                        lowLevelChartProvider.AddBlockReference(LegacyIntelliWarpTemplateItem.OSHighCharts);
                    }
                }
            }

            /// <summary>
            /// Walks the BaseTheme chain upward, starting from the given theme's base rather than
            /// the theme itself. It returns true at the first reference theme whose name is one of
            /// the five listed. It returns false as soon as a reference theme belongs to a module
            /// other than the one keyed by RichWidgetsESpaceKey, or when the chain ends.
            /// themeToUpgrade starts as the given theme and moves to each Theme passed on the way,
            /// so on true it holds the last one before the match.
            /// </summary>
            private static bool IsBasedOnChicago(Theme theme, out Theme themeToUpgrade)
            {
                themeToUpgrade = theme;

                var currentTheme = theme.BaseTheme;
                while(currentTheme != null)
                {

                    if (currentTheme is ReferenceTheme referenceTheme)
                    {
                        // The module check comes before the name check, so a theme with a matching
                        // name from another module still gives false.
                        if (referenceTheme.Parent.ReferenceKey != BridaNia.RuntimeCommon.Constants.RichWidgetsESpaceKey) { return false; }
                    }

                    if (currentTheme is ReferenceTheme rt)
                    {
                        if (rt.Name == "Chicago" || rt.Name == "SanFrancisco" || rt.Name == "Detroit" || rt.Name == "Greenwich" || rt.Name == "LasVegas")
                        {
                            return true;
                        }
                    }

                    if (currentTheme is Theme)
                    {
                        themeToUpgrade = (Theme)currentTheme;
                    }
                    currentTheme = currentTheme.BaseTheme;
                }

                return false;
            }

            /// <summary>
            /// Helper method that converts the image size properties into the new width/height properties
            /// </summary>
            /// <param name="image">Image to update</param>
            private static void SetImageDimensions(WebWidgets.Image image)
            {
                // Copies the size of the referenced image into Width and Height only where the
                // widget has no value yet. A zero dimension is treated as unknown and skipped. For
                // example, an actual image of 120 by 0, with both properties null, gets Width
                // "120" and keeps Height null.
                AbstractImage actualImage = image.ActualImage;
                if (actualImage == null) { return; }
                if (image.Width == null && actualImage.Width != 0)
                {
                    image.SetWidth(actualImage.Width.ToString() ?? "");
                }

                if (image.Height == null && actualImage.Height != 0)
                {
                    image.SetHeight(actualImage.Height.ToString() ?? "");
                }
            }

            /// <summary>
            /// This method sets the use grid property of all themes in the ESpace in 10.3.0
            /// </summary>
            private static void UpgradeThemesSetUseGridToNo(ESpace eSpace)
            {
                
                // Every theme returned by this query has grid layout switched off. The column
                // count and column width are zeroed along with it.
                eSpace.GetAllChildrenOfType<AbstractTheme>().Apply(theme =>
                {
                    theme.UseGrid = GridType.No;
                    theme.GridColumns = 0;
                    theme.ColumnWidth = 0;
                });
            }

            private static void GridUpgrades(ESpace eSpace)
            {
                // Marker written into empty container and placeholder widths. It does not parse as
                // a number, so the px step further down leaves it alone.
                string notNumeric = @"(fill parent)";
                float numericResult;
                // A widget can match several of the checks below. They run in this order, so
                // earlier rewrites feed later ones.
                foreach (AbstractWidget widget in eSpace.GetAllChildrenOfType<AbstractWidget>())
                {
                    if (widget is IAbstractInput || widget is IInputFilename)
                    {
                        // Inputs get a char unit first. A plain number such as "20" becomes
                        // "20char", which no longer parses, so the generic px step below skips it.
                        // A value that contains a space, or that float.TryParse rejects under the
                        // current culture, stays as it is.
                        if (widget is IGridChildWidget widgetWithSize && !widgetWithSize.Width.IsEmpty() && !widgetWithSize.Width.Contains(' ') && float.TryParse(widgetWithSize.Width, out numericResult))
                            widgetWithSize.Width += "char"; // also input files
                    }
                    if (widget is IAbstractContainer)
                    {
                        IGridChildWidget widgetWithSize = widget as IGridChildWidget;
                        // An empty container width becomes the fill-parent marker. A container
                        // that already has a width goes on to the numeric px step below.
                        if (widgetWithSize.Width.IsEmpty()) { widgetWithSize.Width = notNumeric; }
                    }
                    if (widget is IPlaceholder)
                    {
                        IGridChildWidget widgetWithSize = widget as IGridChildWidget;
                        if (widgetWithSize.Width.IsEmpty()) { widgetWithSize.Width = notNumeric; }
                    }
                    if (widget is IGridChildWidgetWithHeight)
                    {
                        IGridChildWidgetWithHeight widgetWithHeight = widget as IGridChildWidgetWithHeight;
                        string origHeight = widgetWithHeight.Height;
                        // A plain numeric height such as "200" becomes "200px". A value that
                        // already carries a unit fails to parse and is kept.
                        if (!origHeight.IsEmpty() && float.TryParse(origHeight, out numericResult))
                        {
                            widgetWithHeight.Height = origHeight + "px";
                        }
                    }
                    if (widget is IAbstractTable || widget is IAbstractSingleRecordTable)
                    {
                        ILegacyWidgetWithFormatting table = widget as ILegacyWidgetWithFormatting;
                        table.MustBeSet();
                        // The table style is made to include OSInlineClear. An existing
                        // OSDisplayTableCompat is replaced in place; otherwise the class is
                        // appended, with a space only when the style is not empty. For example,
                        // "Grid OSDisplayTableCompat" becomes "Grid OSInlineClear", "Grid" becomes
                        // "Grid OSInlineClear", and "" becomes "OSInlineClear". Both checks are
                        // substring matches, not whole-class matches.
                        if (!table.Style.IsEmpty() && table.Style.Contains("OSDisplayTableCompat"))
                        {
                            table.Style = table.Style.Replace("OSDisplayTableCompat",
                                "OSInlineClear");
                        }
                        else if (table.Style.IsEmpty() || !table.Style.Contains("OSInlineClear"))
                        {
                            table.Style += (table.Style.IsEmpty() ? "" : " ") + "OSInlineClear";
                        }

                        IAbstractSingleRecordTable atbl = widget as IAbstractSingleRecordTable;
                        if (atbl != null)
                        {
                            string caption = atbl.CaptionWidth;
                            // A numeric caption width such as "30" becomes "30px". It is written
                            // through its property descriptor, found by name, with
                            // DisableRestrictionsIn wrapped around the write.
                            if (!atbl.CaptionWidth.IsEmpty() && float.TryParse(atbl.CaptionWidth, out numericResult))
                            {
                                string propName = WebWidgets.AbstractSingleRecordTable.CaptionWidthPropertyDescriptor.Name;
                                PropertyDescriptor prop = atbl.AsAbstractWidget.GetPropertyByName(propName);
                                prop.DisableRestrictionsIn(() => prop.SetValue(atbl, caption + "px"));
                            }
                        }
                    }

                    // Images are excluded from the px suffix. Any other grid child with a plain
                    // numeric width, for example "150", becomes "150px". Input widths already
                    // turned into char values fail to parse here.
                    if (widget is IGridChildWidget gridChildWidget && !(widget is ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IImage))
                    {
                        string origWidth = gridChildWidget.Width;
                        if (!origWidth.IsEmpty() && float.TryParse(origWidth, out numericResult))
                        {
                            gridChildWidget.Width = origWidth + "px";
                        }
                    }
                    if (widget is ITableCell)
                    {
                        ITableCell tableCell = (ITableCell) widget;
                        string propName = WebWidgets.TableCell.WidthPropertyDescriptor.Name;
                        // Table cell width is read and written through the descriptor found by
                        // name, not through a typed property. A numeric value gets px added, with
                        // the write wrapped in DisableRestrictionsIn.
                        string width = tableCell.AsAbstractWidget.GetPropertyByName(propName).GetValue(tableCell) as string;
                        if (!width.IsEmpty() && float.TryParse(width, out numericResult))
                        {
                            PropertyDescriptor prop = tableCell.AsAbstractWidget.GetPropertyByName(propName);
                            prop.DisableRestrictionsIn(() => prop.SetValue(tableCell, width + "px"));
                        }

                    }
                    if (widget is IAbstractTableRecordsCell)
                    {
                        IAbstractTableRecordsCell tableRecordCell = (IAbstractTableRecordsCell) widget;
                        string propName = WebWidgets.TableCell.WidthPropertyDescriptor.Name;
                        // Record cells reuse the name of TableCell's width descriptor, but look
                        // the property up on the record cell itself. They follow the same
                        // numeric-to-px rule.
                        string width = tableRecordCell.AsAbstractWidget.GetPropertyByName(propName).GetValue(tableRecordCell) as string;
                        if (!width.IsEmpty() && float.TryParse(width, out numericResult))
                        {
                            PropertyDescriptor prop = tableRecordCell.AsAbstractWidget.GetPropertyByName(propName);
                            prop.DisableRestrictionsIn(() => prop.SetValue(tableRecordCell, width + "px"));
                        }

                    }
                    // some widgets require the cache to be invalidated for all changes to take effect
                    if (widget is IGridChildWidget widgetInvalidate)
                        widgetInvalidate.InvalidateLayoutCacheProperties();
                }
            }

            private static void RefreshAllTestAttributeValues(ESpace eSpace)
            {
                // Every input parameter of every testable object refreshes its test attribute
                // values. Objects without input parameters add nothing.
                eSpace.GetAllChildrenOfType<ITestableObject>().SelectMany(testableObject => testableObject.InputParameters).Apply(param =>
                {
                    param.RefreshTestAttributeValues();
                });
            }

            /// <summary>
            /// Updates all the system entities that were broken at some point in Service Studio 9.0.0
            /// </summary>
            private static void UpdateAllBrokenSystemEntities(ESpace eSpace)
            {
                // Hashes are regenerated before UpdateSignatures, so its compatibility re-check
                // works on the new hashes. The flag on oml is then cleared and the eSpace is
                // marked modified.
                if (eSpace.oml.NeedsSignatureRegeneration)
                {
                    loaderTraceSwitch.StartOperation("Regenerating signature hashes for reference elements");
                    eSpace.RegenerateAllReferenceElementsSignatureHashes();
                    loaderTraceSwitch.EndOperation("Regenerating signature hashes for reference elements");

                    loaderTraceSwitch.StartOperation("Updating signatures");
                    eSpace.UpdateSignatures(); // re-check type compatibility
                    loaderTraceSwitch.EndOperation("Updating signatures");

                    eSpace.oml.SignatureRegenerationDone();

                    eSpace.SetModified();
                }

                // The templates eSpace supplies the current definitions that the system entities
                // are compared against below.
                ESpace templatesESpace = eSpace.GetIntelliWarpProvider().GetTemplatesESpace();

                // Candidates are the entities of the service center reference plus those of every
                // reference to the platform log extension. Hidden ones are skipped at the next
                // check.
                foreach (ReferenceEntity referenceEntity in eSpace.ServiceCenterReference.ToEnumerable()
                                                                                         .Concat(eSpace.References.Where(reference => reference.ReferenceKey == Constants.PlatformLogExtensionKey))
                                                                                         .SelectMany(reference => reference.ReferenceEntities)
                                                                                         .ToArray()) // Call ToArray() because we may delete elements
                {
                    if (!referenceEntity.Hidden)
                    {
                        // Entities are matched across the two eSpaces by global compound key. An
                        // entity with no counterpart in the templates eSpace is left alone.
                        var referenceEntityFromTemplatesESpace = (ReferenceEntity) GlobalCompoundKey.Create(referenceEntity).TryGetObject(templatesESpace);
                        if (referenceEntityFromTemplatesESpace != null)
                        {
                            if (referenceEntity.CompatibilitySignatureHash != referenceEntityFromTemplatesESpace.CompatibilitySignatureHash)
                            {
                                ITopLevelReferenceElement referringReferenceElement = referenceEntityFromTemplatesESpace;
                                // A refresh happens when the compatibility hashes differ, unless
                                // the template entity is both hidden when indirectly referenced
                                // and hidden.
                                if (!referringReferenceElement.HiddenWhenIndirectlyReferenced || !referringReferenceElement.Hidden)
                                {
                                    referenceEntity.RefreshReference(referenceEntityFromTemplatesESpace, true, true);
                                }
                            }
                        }
                    }
                }

                // Entities under the unknown-eSpace reference are merged into service center
                // entities that share their OriginalKey. The merge is skipped only when the
                // unknown entity is visible and its service center match is hidden. Entities with
                // no match stay under the unknown reference.
                Reference unknownReference = eSpace.References.FirstOrDefault(reference => reference.ReferenceKey == Constants.UnknownESpaceKey);
                if (unknownReference != null)
                {
                    foreach (ReferenceEntity unknownReferenceEntity in unknownReference.ReferenceEntities.ToArray())
                    {
                        var referenceEntityFromServiceCenter = eSpace.ServiceCenterReference.ReferenceEntities.FirstOrDefault(ent => ent.OriginalKey == unknownReferenceEntity.OriginalKey);
                        if (referenceEntityFromServiceCenter != null && (unknownReferenceEntity.Hidden || !referenceEntityFromServiceCenter.Hidden))
                        {
                            // Uses of the entity and of its identifier type always move over. The
                            // singleton anonymous structure and the legacy list type move only
                            // when both entities are visible. The unknown entity is then deleted,
                            // and the target's name is reset to its OriginalName.
                            unknownReferenceEntity.ReplaceAllReferences(referenceEntityFromServiceCenter);
                            unknownReferenceEntity.IdentifierType.ReplaceAllReferences(referenceEntityFromServiceCenter.IdentifierType);
                            if (!unknownReferenceEntity.Hidden)
                            {
                                if (!referenceEntityFromServiceCenter.Hidden)
                                {
                                    unknownReferenceEntity.SingletonAnonymousStructure.ReplaceAllReferences(referenceEntityFromServiceCenter.SingletonAnonymousStructure);
                                    unknownReferenceEntity.Deprecated_RecordListType.ReplaceAllReferences(referenceEntityFromServiceCenter.Deprecated_RecordListType);
                                }
                            }
                            unknownReferenceEntity.Delete();
                            referenceEntityFromServiceCenter.SetName(referenceEntityFromServiceCenter.OriginalName);
                        }
                    }
                }

                // Test attribute values are refreshed last, once entity references and signatures
                // have been settled.
                RefreshAllTestAttributeValues(eSpace);
            }
            
            /// <summary>
            /// This upgrade will move the Static 'type' extended properties to the static properties themselves.
            /// </summary>
            private static void UpgradeExtendedPropertiesToInputType(ESpace eSpace)
            {
                // Only a type extended property chosen by FirstIfSingleOrDefault, with a
                // case-insensitive name match, is considered, and its literal text picks the input
                // type. For example, "EMAIL" sets InputType.Email and deletes the property. Any
                // other value, such as "date", keeps the extended property and leaves Type
                // unchanged.
                foreach (WebWidgets.Input inputWidget in eSpace.GetAllChildrenOfType<WebWidgets.Input>())
                {
                    ExtendedProperty typeExtendedProperty = inputWidget.ExtendedProperties.FirstIfSingleOrDefault(prop => prop.AttributeName.EqualsIgnoreCase("type"));
                    if (typeExtendedProperty != null)
                    {
                        string type = typeExtendedProperty.Value.AsTextLiteral();
                        if(!type.IsEmpty())
                        {
                            if (type.EqualsIgnoreCase("search"))
                            {
                                inputWidget.Type = InputType.Search;
                                typeExtendedProperty.Delete();
                            }
                            else if (type.EqualsIgnoreCase("number"))
                            {
                                inputWidget.Type = InputType.Number;
                                typeExtendedProperty.Delete();
                            }
                            else if (type.EqualsIgnoreCase("email"))
                            {
                                inputWidget.Type = InputType.Email;
                                typeExtendedProperty.Delete();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// In 11.9.0, we changed the AbstractExpression elements to no longer hold a direct reference to an ESpace object,
            /// which means all of the eSpace's child objects that "listen" to/cache reference changes shouldn't to do that anymore.
            /// However, this could be a problem for screen actions that read the Session's ExceptionMessage variable, as their
            /// other expressions will now have an ESpace mismatch if they're in the same layer. The following upgrade moves the
            /// ExceptionMessage variable to the screen action if possible &amp; we also convert all the other ESpace mismatches in case not.
            /// </summary>
            private static void UpgradeExceptionMessageWrites(ESpace eSpace)
            {
                // Builds the exact text that assignments and expressions are compared against from
                // the variable's current name, looked up by its fixed key. For a session variable
                // named X the text is Session.X.
                string sessionVarName = "Session." + eSpace.SessionVariables[FixedKeys.Session_ExceptionMessage].Name;

                foreach (Flows.WebScreenAction screenAction in eSpace.GetAllChildrenOfType<Flows.WebScreenAction>())
                {
                    Nodes.ErrorHandler errorHandler = screenAction.GetDirectChildrenOfType<Nodes.ErrorHandler>().FirstIfSingleOrDefault();
                    // Only screen actions with a single direct error handler child are changed.
                    // Its Links must be set and hold exactly one link, because the new Assign node
                    // is placed into that link below.
                    if (errorHandler is { Links: { } links } && links.IsSingle())
                    {
                        // Assignments match on the trimmed text of their target, so surrounding
                        // spaces do not prevent a match. If none match, the action is left
                        // untouched.
                        Assignment[] assignments = screenAction.GetAllChildrenOfType<Nodes.Assign>()
                            .SelectMany(assign => assign.Assignments).Where(a => a.Variable != null && a.Variable.GetText().Trim() == sessionVarName).ToArray();
                        if (!assignments.IsEmpty())
                        {
                            var exceptionMessageVar = new Variables.LocalVariable(screenAction, "ExceptionMessage");

                            // Retargets the matched writes to the new local variable, using the
                            // Name the created variable reports.
                            assignments.Apply(a => a.SetVariable(exceptionMessageVar.Name));

                            // Every parsed expression in the action that mentions the session
                            // variable gets that text replaced with the local name. This runs
                            // before the new Assign exists, so that node's value below keeps
                            // pointing at the session variable.
                            screenAction.DoForSelfAndAllChildren(obj =>
                            {
                                if (obj is ParsedExpression parsedExpression && parsedExpression.GetText().Contains(sessionVarName))
                                {
                                    AbstractExpression.SetExpression(parsedExpression.GetParent(), parsedExpression.AssociatedProperty, parsedExpression.GetText().Replace(sessionVarName, exceptionMessageVar.Name));
                                }
                            });

                            var newAssign = new Nodes.Assign(screenAction); // This will make the expressions no longer have an ESpace mismatch with the screen action
                            // The new assignment copies the session variable into the local one,
                            // giving the local its value on the error handler's path.
                            var newAssignment = new Assignment(newAssign);
                            newAssignment.SetVariable(exceptionMessageVar.Name);
                            newAssignment.SetValue(sessionVarName);

                            // Inserts the new Assign into the error handler's single link; the
                            // false argument is passed through to PlaceNodeInLink as it stands.
                            FlowArrange.PlaceNodeInLink(links.Single(), newAssign, false);
                        }
                    }
                }
            }
        }
    }
}
