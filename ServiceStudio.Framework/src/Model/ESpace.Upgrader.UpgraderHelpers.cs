/*
 * Holds small predicates, actions and rewrite steps that the eSpace upgrader's nested per-version
 * classes call while upgrading an older model. Most members are pure tests on keys, names or
 * flags, or single-property setters, so each can be passed as a filter or an action over a
 * collection of model objects. The larger steps are in DateFormatFunctions, where legacy
 * date-format calls in parsed expressions are rebuilt as FormatDateTime calls. That work shares
 * two class-level fields, hasTranslations and stringOccurrences, which UpgradeDateFormatFunctions
 * sets per call before fTest reads hasTranslations.
 */
#nullable disable
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ServiceStudio.Model {

    using ServiceStudio.Expressions;

    public sealed partial class ESpace : AbstractObject, ICompoundDataTypeProvider

    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader6x
            {
                private static void UpgradeIdentifierToNewRecord(ReferenceEntity ent, ReferenceEntityAttribute attr)
                {
                    /*Entity: attr.ReferenceEntity.Identifier = attr*/
                    /*it should become a member identifier and not a User Identifier aka copy attr*/

                    /*remember ref atrribute name because after deleting it, the new ref attribute will change its name*/
                    string attributeName = attr.Name;

                    // The clone is made inside the same entity before anything is deleted, so the
                    // attribute's data is copied while the original still exists.
                    ReferenceEntityAttribute newAttr = (ReferenceEntityAttribute)ServiceStudio.Clone.ObjectCloner.CloneObject(attr, ent);

                    // The identifier is moved to the clone before the original is deleted, so the
                    // entity never names a deleted attribute as its identifier.
                    if (attr.IsIdentifierAttribute)
                        ent.Identifier = newAttr;

                    attr.Delete();

                    // The rename comes last because, as noted above, the delete changes the
                    // clone's name; setting it earlier would be undone.
                    newAttr.SetName(attributeName);
                }

                private static CommandResult ClearValue(IObjectWithPropertiesReferedByName objWithPropertiesReferedByName, global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop)
                {
                    // Writes null through the property descriptor and returns the command result
                    // unchanged, so the caller sees any failure reported by SetValue.
                    return prop.SetValue(objWithPropertiesReferedByName, null);
                }
            }
            private static partial class ESpaceUpgrader7x {
                private static bool FilterTenantDeployAction(AbstractReferenceAction action)
                {
                    // Compares OriginalKey, the key the reference was made from, rather than the
                    // reference's own key.
                    return (action.OriginalKey == FixedKeys.TenantDeploy);
                }

                private static bool FilterTenantDeployAction(Flows.UserAction action)
                {
                    // User actions are matched on their own Key, unlike the reference-action
                    // overload above, which uses OriginalKey.
                    return (action.Key == FixedKeys.TenantDeploy);
                }

                private static void UpgradeAsExecuteAction(Nodes.AbstractExecuteAction executeAction)
                {
                    // The upgrade for these nodes is removal: the execute action is deleted
                    // outright and nothing replaces it.
                    executeAction.Delete();
                }

                private static bool FilterEspaceInvCacheAction(AbstractReferenceAction action)
                {
                    return (action.OriginalKey == FixedKeys.EspaceInvalidateCache);
                }

                private static bool IsEspaceReferenceEntity(ReferenceEntity entity)
                {
                    return entity.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Espace;
                }

                private static bool IsTenantReferenceEntity(ReferenceEntity entity)
                {
                    return entity.OriginalKey == BridaNia.Model.Implementation.FixedKeys.Tenant;
                }

                private static bool IsEspaceIdParameter(Variables.ReferenceGenericInputParameter param)
                {
                    return param.OriginalKey == BridaNia.Model.Implementation.FixedKeys.EspaceInvalidateCache_EspaceId;
                }

                private static bool IsTenantIdParameter(Variables.ReferenceGenericInputParameter param)
                {
                    return param.OriginalKey == BridaNia.Model.Implementation.FixedKeys.EspaceInvalidateCache_TenantId;
                }

                /// <summary>
                /// Predicate true only for entities whose IsMultitenant is Inherited; entities set
                /// to Yes or No are not selected.
                /// </summary>
                private static readonly Func<AbstractEntity, bool> ClearInheritance = (ent => ent.IsMultitenant == BooleanWithInheritance.Inherited);

                private static void MarkSelfVerifyCache(AbstractEntity ent)
                {
                    // Clears the entity's cached self-verification result so it is recomputed
                    // after its multitenant setting changes.
                    ent.InvalidateSelfVerifyCache();
                }

                /// <summary>
                /// Predicate true only for entities explicitly set to No; Inherited and Yes both
                /// give false.
                /// </summary>
                private static readonly Func<AbstractEntity, bool> MarkAsMultitenant = (ent => ent.IsMultitenant == BooleanWithInheritance.No);

                private static void SetMultitenantTrue(AbstractEntity ent)
                {
                    ent.IsMultitenant = BooleanWithInheritance.Yes;
                }

                /// <summary>
                /// Predicate that excludes static entities, so only non-static entities reach
                /// SetMultitenantFalse when it is used as a filter.
                /// </summary>
                private static readonly Func<Entity, bool> NotStatic = (ent => !ent.IsStaticEntity);

                private static void SetMultitenantFalse(Entity ent)
                {
                    ent.IsMultitenant = BooleanWithInheritance.No;
                }

                private static void MarkSelfVerifyCache(AbstractQueryRecord qr)
                {
                    qr.InvalidateSelfVerifyCache();
                }

                private static bool IsTenantNameProperty(Variables.SiteProperty prop)
                {
                    return (prop.Key == BridaNia.Model.Implementation.FixedKeys.Site_TenantName);
                }

                private static readonly Func<ReferenceEntity,bool> IsRoleEntity = (ent => ent.Name.Equals("User_Role", StringComparison.InvariantCultureIgnoreCase));

                private static readonly Func<ReferenceEntity,bool> IsPersistentEntity = (ent => ent.Name.Equals("Persistent_Login", StringComparison.InvariantCultureIgnoreCase));

                private static bool IsUpgradableEntity(ESpace eSpace, Entity ent)
                {
                    // True when the entity's setting differs from what the eSpace implies. For
                    // example, a multitenant eSpace with an Inherited entity gives true, and a
                    // non-multitenant eSpace with a Yes entity gives true. An entity set to No
                    // always gives false, whatever the eSpace.
                    return (eSpace.IsMultitenant  && ent.IsMultitenant == BooleanWithInheritance.Inherited) ||
                           (!eSpace.IsMultitenant && ent.IsMultitenant == BooleanWithInheritance.Yes);
                }

                private static void ReplaceWithEntryEspaceName(Regex regex, ParsedExpression expr)
                {
                    // Every regex match in the expression text is replaced, and the result is
                    // written back through the parent's associated property rather than on the
                    // expression itself. For example, if the regex matches X, the text "X + 1"
                    // becomes "GetEntryEspaceName() + 1".
                    AbstractExpression.SetExpression(expr.GetParent(), expr.AssociatedProperty, regex.Replace(expr.GetText(), "GetEntryEspaceName()"));
                }
            } 
            private static partial class ESpaceUpgrader8x
            {
                private static IEnumerable<AbstractWidget> GetSingleRecordTableCells(WebWidgets.AbstractSingleRecordTable t)
                {
                    // Returns the table's direct child widgets as its cells; nested descendants
                    // are not included.
                    return t.GetChildWidgets();
                }

                private static IEnumerable<AbstractWidget> GetWidgetCells(AbstractWidget t)
                {
                    return t.GetChildWidgets();
                }

                private static void InvalidateLayoutCacheProperties(IGridChildWidget cell)
                {
                    // Drops cached layout values so the cell recomputes them from its current
                    // properties.
                    cell.InvalidateLayoutCacheProperties();
                }

                private static bool IsRichWidgetsReference(Reference r)
                {
                    return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
                }

                private static bool IsPreviouslyUpgraded(Theme t)
                {
                    // True when the theme has no base theme.
                    return t.BaseTheme == null;
                }

                private static void UpgradeDesignModeVersion(AbstractWidget w)
                {
                    // Widgets that do not implement IWidgetWithDesignMode fall through the null
                    // check and are left unchanged.
                    IWidgetWithDesignMode designWidget = w as IWidgetWithDesignMode;

                    if (designWidget != null)
                    {
                        // Comment widgets are tested first because they also carry a design mode.
                        // They get White, while every other design-mode widget gets Original.
                        if (designWidget is ICommentWidget)
                            designWidget.DesignMode = DesignMode.White;
                        else
                            designWidget.DesignMode = DesignMode.Original;
                    }
                }

                private static void UpgradeImagesEspaceJQueryVersion(Reference r)
                {
                    r.JQueryVersion = global::BridaNia.RuntimeCommon.JQueryVersion.V17ImagesEspace;
                }

                private static bool IsProtectedOrReadonlyEspace(ObjectKey key)
                {
                    // Either test alone is enough; the key only has to be protected or read-only,
                    // not both.
                    return Constants.IsProtectedESpace(key) || Constants.IsReadonlyESpace(key);
                }

                private static void UpdateInvisibleStyleSheetProviders(AbstractTheme at)
                {
                    // Any AbstractTheme that is not a Theme is cast to ReferenceTheme below, so a
                    // third subtype would throw InvalidCastException.
                    if (at is Theme)
                    {
                        Theme t = (Theme)at;
                        // A new style sheet is constructed only when the property is null. The
                        // instance is not kept in a local, so only its construction is used.
                        if (t.InvisibleStyleSheet == null)
                        {
                            new InvisibleWebStyleSheet(t);
                        }
                    }
                    else
                    {
                        ReferenceTheme rt = (ReferenceTheme)at;
                        if (rt.InvisibleStyleSheet == null)
                        {
                            new ReferenceInvisibleWebStyleSheet(rt);
                        }
                    }
                    // Runs for both theme kinds, including themes that already had an invisible
                    // style sheet.
                    at.ComputeInvisibleStyleSheet();
                }

                private static bool IsRichWidgetsInputAutoCompleteBlock(ReferenceWebBlock block)
                {
                    // The comparison ignores case, so "input_autocomplete" and
                    // "INPUT_AUTOCOMPLETE" both match. FixRichWidgetsInputAutoCompleteBlockName
                    // then writes back the exact casing.
                    return StringUtils.EqualsIgnoreCase(block.OriginalName.ToLowerInvariant(), "Input_AutoComplete");
                }

                private static void FixRichWidgetsInputAutoCompleteBlockName(ReferenceWebBlock block)
                {
                    block.OriginalName = "Input_AutoComplete";
                }

                private static bool IsLegacyRichWidgetsReference(Reference reference)
                {
                    return reference.ReferenceKey == Constants.RichWidgetsESpaceKey;
                }

                private static bool IsPrivateSourceSiteFlow(ReferenceWebFlow refwebflow)
                {
                    // Exact, case-sensitive match on the flow name.
                    return (refwebflow.Name == "Private");
                }

                private static bool IsReferenceToCrashReportModuleTelemetryBlock(ReferenceWebBlock refWB)
                {
                    // Both tests are needed: the key must match and the original name must be one
                    // of the two listed names, each compared case-sensitively.
                    return refWB.OriginalKey == ObjectKey.Parse("10M7xsVHFUmvZz5TeDGnCw") && (refWB.OriginalName == "RichWidgetsjQueryUI" || refWB.OriginalName == "jQueryUI");
                }

                private static bool IsRichWidgetsReferenceObj(Reference r)
                {
                    return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
                }

                private static bool IsNotPreviouslyUpgraded(Theme t)
                {
                    // True when the theme has no base theme.
                    return t.BaseTheme == null;
                }

                private static bool IsTenantIdProperty(Variables.SiteProperty prop)
                {
                    return (prop.Key == BridaNia.Model.Implementation.FixedKeys.Site_TenantId);
                }

                private static bool HaveNoExplicitWidthAndHeight(WebWidgets.Image i)
                {
                    // True for inline images missing either dimension. For example, an inline
                    // image with width set and height null gives true, while a non-inline image
                    // gives false even with both dimensions null.
                    return (i.Width == null || i.Height == null) && i.Type == ImageType.Inline;
                }

                private static void SetImageDimmensions(WebWidgets.Image i)
                {
                    // Delegates to the shared Upgrader helper so this class applies the same
                    // dimension logic as the other upgrade paths.
                    ESpace.Upgrader.SetImageDimensions(i);
                }

                private static bool IsNotFullyUpgradedGridType(AbstractTheme theme)
                {
                    // Only themes still on the Fixed grid type are selected.
                    return theme.UseGrid == GridType.Fixed;
                }

                private static bool IsPreviouslyUpgradedRichWidgetsReference(Reference r)
                {
                    return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
                }

                private static bool IsChicagoReferenceTheme(ReferenceTheme ent)
                {
                    // Exact, case-sensitive match on the original theme name.
                    return ent.OriginalName == "Chicago";
                }

                private static bool IsChicagoReferenceTheme2(ReferenceTheme ent)
                {
                    return ent.OriginalName == "Chicago";
                }

                private static bool IsWidgetToBeDeprecated(ReferenceWebBlock block)
                {
                    // Matches only these six exact original names.
                    return block.OriginalName.IsOneOf("Container_Round", "LastModified", "Cell_MergeRight", "Input_SetPrompt", "Menu_HighlightActive", "RecentItems");
                }

                private static void DeprecateWidgetOnScreenBackoffice(ReferenceWebBlock block)
                {
                    // The prefix changes the name so it no longer matches the list above. For
                    // example, "RecentItems" becomes "Deprecated_RecentItems", and a second pass
                    // with IsWidgetToBeDeprecated would not select it again.
                    block.OriginalName = "Deprecated_" + block.OriginalName;
                }

                private static bool IsActionToBeDeprecated(ReferenceAction action)
                {
                    // Only the two listed action names are selected.
                    return action.OriginalName.IsOneOf("RecentItem_Add", "RecentItem_Remove");
                }

                private static void DeprecateActionOnScreenBackoffice(ReferenceAction action)
                {
                    // Uses the same "Deprecated_" prefix as blocks. For example, "RecentItem_Add"
                    // becomes "Deprecated_RecentItem_Add".
                    action.OriginalName = "Deprecated_" + action.OriginalName;
                }

                private static void UnregisterWebReferenceFeature(ESpace eSpace, WebReference w)
                {
                    // Removes the web reference's registration under the WebServices licensed
                    // feature for this eSpace.
                    eSpace.UnregisterLicensedFeature(LicensedFeatureClass.WebServices, w);
                }

                private static void UpgradeDisplayStyle(Regex displayRegex, AbstractObject obj)
                {
                    AbstractStyleSheet styleSheet = obj as AbstractStyleSheet;
                    // Objects that are not style sheets, and style sheets with no effective value,
                    // are skipped.
                    if (styleSheet != null && styleSheet.EffectiveValue != null)
                    {
                        // Each match is replaced using capture group 1 twice, once in a
                        // star-prefixed display rule and once in a custom display property,
                        // followed by a marker comment. For example, if group 1 captures
                        // "inline-block", the match becomes "*display: inline-block;
                        // -servicestudio-display: inline-block;" followed by the marker.
                        styleSheet.EffectiveValue = displayRegex.Replace(styleSheet.EffectiveValue, "*display: $1; -servicestudio-display: $1; /* --Inserted in the upgrade to 7.9.0.3-- */");
                    }
                }
            }
            
            private static partial class ESpaceUpgrader9x
            {
                private static bool IsRichWidgetsReference(Reference r)
                {
                    return r.ReferenceKey == Constants.RichWidgetsESpaceKey;
                }

                private static void UpgradeLastModifiedBy(Guid newGuid, AbstractObject obj)
                {
                    // Only merge units are stamped with the new last-modified-by id; other objects
                    // are skipped.
                    if (obj.IsMergeUnit)
                    {
                        obj.UpgradeLastModifiedByCommand(newGuid);
                    }
                }
            }
            private static partial class AddOnExceptionFlowToOldRuntime
            {
                private static bool Check(AbstractNode node)
                {
                    return node is Nodes.ErrorHandler;
                }

                private static string GetName(Nodes.ErrorHandler node)
                {
                    return node.Name;
                }

                private static ObjectKey GetKey(Nodes.ErrorHandler node)
                {
                    return node.Key;
                }

                private static Pair<Nodes.ErrorHandler, AbstractLink> ProcessErrorHandler(Nodes.ErrorHandler node)
                {
                    // Pairs each error handler with the result of FirstIfSingleOrDefault over its
                    // links, so that callers get the handler and its outgoing link together.
                    return Pair.Create(node, node.Links.FirstIfSingleOrDefault());
                }

                private static bool IsMandatory(Argument arg)
                {
                    return arg.Parameter.IsMandatory;
                }

                private static bool IsCommentReferer(AbstractObject referer)
                {
                    // True when the object referring to the target is a comment link.
                    return referer is Links.Comment;
                }

                private static bool UsesErrorHandler(object flow, Theme theme)
                {
                    // Compares by reference against the theme's error handling flow, and also
                    // requires the theme to be public. A private theme gives false even when the
                    // flow matches.
                    return theme.ErrorHandlingFlow == flow && theme.Public;
                }

                private static void SetArgumentDefaultValue(Flows.AbstractStandaloneActionFlow onExceptionFlow, Argument arg)
                {
                    // Uses the type's default value as text when it has one.
                    string value = arg.Type.GetDefaultValueAsString();
                    if (value == null)
                    {
                        // When the type has no textual default, a local variable named "Local"
                        // plus the parameter name is created in the on-exception flow with the
                        // argument's type. Its resulting Name becomes the value; for a parameter
                        // named Id, the requested name is "LocalId".
                        value = new Variables.LocalVariable(onExceptionFlow, "Local" + ((IWatchable)arg.Parameter).Name) { Type = arg.Type }.Name;
                    }
                    arg.SetValue(value);
                }
            }
            
            private partial class PermissionAreasToPermissionsExpressionUpgrader : RecursiveVisitor
            {
                private static bool IsExportedControllerPropertyName(AbstractObject o)
                {
                    // Exact, case-sensitive match on the scoped name.
                    return o.NameForScope == "PermissionAreas";
                }
            }

            private partial class PermissionsToRolesExpressionUpgrader : RecursiveVisitor {
                private static bool IsExportedControllerPropertyName(AbstractObject o)
                {
                    // Same test as the permission-areas upgrader, but matches "Permissions".
                    return o.NameForScope == "Permissions";
                }
            }
            private static partial class DateFormatFunctions
            {
                private static bool TranslationsExist(TextResource resource){
                    // Only resources set to Translate count; UpgradeDateFormatFunctions uses this
                    // count to set hasTranslations.
                    return (resource.TranslationBehavior == TranslationBehavior.Translate);
                }

                private static bool IsValueParameter(ServiceStudio.Expressions.ExpressionElements.ArgumentExpression param){
                    // Both "value" and "dt" are accepted because the legacy functions name their
                    // date argument differently.
                    return (param.Reference.DisplayValue == "value" || param.Reference.DisplayValue == "dt");
                }

                private static bool IsDateSeparatorParameter(ServiceStudio.Expressions.ExpressionElements.ArgumentExpression param){
                    return (param.Reference.DisplayValue == "date_separator");
                }

                private static bool IsTimeSeparatorParameter(ServiceStudio.Expressions.ExpressionElements.ArgumentExpression param){
                    return (param.Reference.DisplayValue == "time_separator");
                }

                private static bool IsRuntimeCommonExtension(Reference r){
                    return r.ReferenceKey == BridaNia.RuntimeCommon.Constants.TextExtensionKey;
                }

                private static bool IsRuntimeCommonTextFormatAction(ReferenceAction r){
                    // A reference action is selected by its original key alone.
                    return (r.OriginalKey == ObjectKey.Parse("zrRTVQCS14DzfTqoNxim4Q"));
                }

                private static bool IsTextExpression(ServiceStudio.Expressions.ExpressionElements.ExpressionElement elem) {
                    return elem is ServiceStudio.Expressions.ExpressionElements.TextLiteral;
                }

                private static bool IsLiteralWithTranslation(string hashToSearch, ServiceStudio.Expressions.ExpressionElements.ExpressionElement elem){
                    ServiceStudio.Expressions.ExpressionElements.TextLiteral expr = elem as ServiceStudio.Expressions.ExpressionElements.TextLiteral;
                                
                    // Elements that are not text literals never match.
                    if(expr == null)
                        return false;

                    // The literal's resource hash is compared as a string with the hash being
                    // searched for.
                    return Localization.GetResourceHashCode(expr.Value).ToString() == hashToSearch;
                }

                private static void UpgradeDateFormatFunctions(AbstractObject c, ref bool changedExpressions){
                    // Objects that are not parsed expressions are ignored and leave
                    // changedExpressions as it was.
                    ParsedExpression expr = c as ParsedExpression;

                    if(expr == null)
                        return;

                    string[] functionsToUpgrade = new string[] {
                        "MonthName",
                        "FormatYearMonthDate",
                        "FormatShortDate",
                        "FormatFullDate",
                        "FormatMonthDayDate",
                        "FormatFullDateTime",
                        "FormatShortDateTime",
                        "FormatTime"
                    };

                    // Calls whose reference is Invalid are excluded, so unresolved calls with
                    // these names are left as they are.
                    IEnumerable<ServiceStudio.Expressions.ExpressionElements.CallFunction> callingMethodsToUpgrade = 
                        expr.ExpressionElements.OfType<ServiceStudio.Expressions.ExpressionElements.CallFunction>().Where(x => x.Reference.Type != ServiceStudio.Expressions.ExpressionElementReferenceType.Invalid && functionsToUpgrade.Contains(x.Reference.DisplayValue));

                    bool changed = false;

                    // ToArray takes a snapshot before the loop, because each pass replaces
                    // elements in the expression tree that the lazy query reads.
                    foreach(ServiceStudio.Expressions.ExpressionElements.CallFunction callFunction in callingMethodsToUpgrade.ToArray())
                    {
                        string methodName = callFunction.Reference.DisplayValue;
                        TextResources expressionTexts = callFunction.OwnerExpression.GetParent().TextResources;
                        // These class-level fields are refreshed for each call's owning expression
                        // before any rewrite. fTest reads hasTranslations, so literal merging
                        // depends on the expression being handled now.
                        hasTranslations = expressionTexts == null ? false : expressionTexts.Resources.Count(TranslationsExist) > 0;
                        stringOccurrences = CountAllStrings(callFunction.OwnerExpression);
                        
                        ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression valueParameter = callFunction.Arguments.FirstOrDefault(IsValueParameter) as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;     // FormatTime can only use the named parameter dt: Value as a parameter is NOT VALID
                        ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression dateSeparator = callFunction.Arguments.FirstOrDefault(IsDateSeparatorParameter) as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;
                        ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression timeSeparator = callFunction.Arguments.FirstOrDefault(IsTimeSeparatorParameter) as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;
                        
                        // When no argument matches by name, arguments fall back to position: index
                        // 0 is the value, index 1 the date separator and index 2 the time
                        // separator. Any position that is missing, or is not an
                        // ArgumentWithValueExpression, stays null.
                        valueParameter = valueParameter ?? callFunction.Arguments.FirstOrDefault() as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;
                        dateSeparator = dateSeparator ?? callFunction.Arguments.ElementAtOrDefault(1) as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;
                        timeSeparator = timeSeparator ?? callFunction.Arguments.ElementAtOrDefault(2) as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;

                        // For FormatTime with two arguments, index 2 is missing, so the second
                        // argument becomes the time separator. It is also the date separator from
                        // the fallback above.
                        if(methodName == "FormatTime"){
                            timeSeparator = timeSeparator ?? callFunction.Arguments.Second() as ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression;                // It is known that the parameters come ordered
                        }

                        // A call with no usable value argument is left untouched and does not set
                        // changed.
                        if(valueParameter != null) {
                            // The new value argument reuses the old argument's element under the
                            // name "value". It is then made positional like the format argument,
                            // so the new call reads FormatDateTime(value, format).
                            ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression valueToFormat = new ServiceStudio.Expressions.ExpressionElements.ArgumentWithValueExpression(expr, valueParameter.ArgumentExpressionElement, new ServiceStudio.Expressions.ExpressionElementReferenceByName("value"), null);    
                            ServiceStudio.Expressions.ExpressionElements.ArgumentExpression formatStringParameter = BuildFormatArgument(expr, methodName, dateSeparator, timeSeparator);
                            formatStringParameter.SetFormatting(" ", null);
                            formatStringParameter.HasName = false;
                            valueToFormat.HasName = false;
                            ServiceStudio.Expressions.ExpressionElements.CallFunction newCallFunction = new ServiceStudio.Expressions.ExpressionElements.CallFunction(expr, new ServiceStudio.Expressions.ExpressionElementReferenceByName("FormatDateTime"), null, 
                                                                    new ServiceStudio.Expressions.ExpressionElements.ArgumentExpression[] { valueToFormat, formatStringParameter });
                            newCallFunction.SetFormatting(callFunction.FormattingBefore, callFunction.FormattingAfter);
                            // When the old call is the whole expression, the root is swapped.
                            // Otherwise a replacer visitor walks the tree from the root and
                            // substitutes the new call where the old one sits.
                            if(expr.RootExpressionElement == callFunction){
                                newCallFunction.OwnerExpression.ChangeRootElement(newCallFunction, false, false, false);
                            } else {
                                ServiceStudio.Expressions.Visitors.ReplacerExpressionElementVisitor visitor = new ServiceStudio.Expressions.Visitors.ReplacerExpressionElementVisitor(callFunction, newCallFunction);
                                expr.RootExpressionElement.Accept(visitor);
                            }

                            SetTranslations(newCallFunction.OwnerExpression);
                            changed = true;
                        }
                    }

                    // Only expressions with at least one rewritten call are rebound and reported,
                    // so a run with no changes leaves changedExpressions unchanged.
                    if (changed)    // only rebind/upgrade expressions that were changed
                    {
                        expr.Rebind();
                        changedExpressions = true;
                    }                   
                }

                private static ServiceStudio.Expressions.ExpressionElements.ExpressionElement fTest(ParsedExpression owner, BridaNia.Model.Implementation.Expressions.BinaryOperator plus, ServiceStudio.Expressions.ExpressionElements.ExpressionElement left, ServiceStudio.Expressions.ExpressionElements.ExpressionElement right){
                    ServiceStudio.Expressions.ExpressionElements.TextLiteral leftLit = left as ServiceStudio.Expressions.ExpressionElements.TextLiteral;
                    ServiceStudio.Expressions.ExpressionElements.TextLiteral rightLit = right as ServiceStudio.Expressions.ExpressionElements.TextLiteral;

                    // Two literals are joined into one only when the expression has no
                    // translations. Joining them would change the text's resource hash, which
                    // IsLiteralWithTranslation compares against.
                    if(leftLit != null && rightLit != null && !hasTranslations){
                        // Any non-whitespace formatting on either side blocks the merge, so that
                        // formatting is not lost. For example, "dd" + "/" with no formatting
                        // becomes the single literal "dd/".
                        if((leftLit.FormattingBefore == null || leftLit.FormattingBefore.Trim().Length == 0) &&
                            (leftLit.FormattingAfter == null || leftLit.FormattingAfter.Trim().Length == 0) &&
                            (rightLit.FormattingBefore == null || rightLit.FormattingBefore.Trim().Length == 0) &&
                            (rightLit.FormattingAfter == null || rightLit.FormattingAfter.Trim().Length == 0))
                            return new ServiceStudio.Expressions.ExpressionElements.TextLiteral(owner, leftLit.Value + rightLit.Value);
                    }

                    // In every other case the two operands are kept as a plus operation.
                    return new ServiceStudio.Expressions.ExpressionElements.BinaryOperation(owner, plus, left, right);
                }
            }

            private static partial class SecureInfo
            {
                private static bool IsEncryptCallFunction(ServiceStudio.Expressions.ExpressionElements.CallFunction x)
                {
                    // Invalid references are excluded first, so only resolved calls named Encrypt
                    // match.
                    return x.Reference.Type != ServiceStudio.Expressions.ExpressionElementReferenceType.Invalid && x.Reference.DisplayValue == "Encrypt";
                }

                private static bool HasParameterT(ServiceStudio.Expressions.ExpressionElements.ArgumentExpression x)
                {
                    return x.Reference.DisplayValue == "t";
                }

                private static void NameParameterPlainTextPassword(ServiceStudio.Expressions.ExpressionElements.ArgumentExpression x)
                {
                    // Replaces the argument's reference with a by-name reference, so the argument
                    // now binds to the PlainTextPassword parameter.
                    x.Reference = new ServiceStudio.Expressions.ExpressionElementReferenceByName("PlainTextPassword");
                }

                private static bool IsPlatformPasswordUtilsExtensionKey(Reference x)
                {
                    return x.ReferenceKey == Constants.PlatformPasswordUtilsExtensionKey;
                }

                private static bool IsExecuteActionKey(ReferenceAction a)
                {
                    // Compares against the class-level actionKey field, so that field must hold
                    // the target key before this predicate is used.
                    return a.OriginalKey == actionKey;
                }
            }
        }
    }
}
