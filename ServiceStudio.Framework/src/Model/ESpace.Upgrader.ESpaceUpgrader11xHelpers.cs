/*
 * Upgrade helpers that rewrite parts of a loaded module's model. A fixed table maps each old log
 * entity key to its replacement. The theme helper copies a theme's secondary color into the top of
 * the user stylesheet, then calls FixGeneratedStyleSheet to swap the secondary color for the
 * primary one in the generated stylesheet. The query helper uses
 * ShouldClearStartIndexOrMaxRecordsProperty as a filter and then nulls both paging properties on
 * the RefreshQuery nodes that pass it. The last helper formats a CSS declaration and appends it to
 * a caller-owned list.
 */
using System.Xml; using ServiceStudio.PluginAPI.Model; using ServiceStudio.PluginAPI.Commands; using System.Linq; using ServiceStudio.Model; using System.Diagnostics; using System.IO; using System.Text.RegularExpressions; using ServiceStudio.UserSettings; using System.Collections.Generic; using System; using System.Collections; using System.Threading.Tasks; using ServiceStudio.ProcessWatcher; using BridaNia.ObjectKeys; using BridaNia.Model.Implementation; using System.IO.Compression; using BridaNia.RuntimeCommon; using Microsoft.Win32; using ServiceStudio.Framework.Model; using BridaNia.MetaModel.Enumerations; using System.ServiceModel; using System.Collections.ObjectModel; using ServiceStudio.Model.HtmlModel; using BridaNia.Model.Applications; using System.Linq.Expressions; using BridaNia.Model.Implementation.Keys; using ServiceStudio.Model.Interfaces;
using JsonObject = System.Collections.Generic.Dictionary<System.String, System.Object>;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule {
        private static partial class Upgrader {

            private static partial class ESpaceUpgrader11x {
                /// <summary>
                /// Fixed marker comment texts for blocks of generated CSS rules; they are static
                /// and not readonly, so any code in this class can reassign them.
                /// </summary>
                static string GeneratedRulesComment = "/*** os-internal: Generated classes (DO NOT MODIFY) ***/";
                static string NewGeneratedRulesComment = "/*** Generated classes from Style Editor in BridaNia 10 ***/";
                /// <summary>
                /// Old log entity key to new key, 30 pairs. The collection initializer calls Add,
                /// so a repeated old key would throw while the type is being initialized.
                /// </summary>
                static Dictionary<ObjectKey, ObjectKey> logEntitiesMap = new Dictionary<ObjectKey, ObjectKey> {
                    { FixedKeys.Old_Log_Mobile_Request_Detail,                  FixedKeys.Log_Mobile_Request_Detail },
                    { FixedKeys.Old_Log_Sms,                                    FixedKeys.Log_Sms },
                    { FixedKeys.Old_Log_Screen_Previous,                        FixedKeys.Log_Screen_Previous },
                    { FixedKeys.Old_Log_Web_Reference_Previous,                 FixedKeys.Log_Web_Reference_Previous },
                    { FixedKeys.Old_Log_Mobile_Request_Detail_Previous,         FixedKeys.Log_Mobile_Request_Detail_Previous },
                    { FixedKeys.Old_Log_Integration,                            FixedKeys.Log_Integration },
                    { FixedKeys.Old_Log_Mobile_Request_Previous,                FixedKeys.Log_Mobile_Request_Previous },
                    { FixedKeys.Old_Log_Extension_Previous,                     FixedKeys.Log_Extension_Previous },
                    { FixedKeys.Old_Log_Web_Service,                            FixedKeys.Log_Web_Service },
                    { FixedKeys.Old_Log_General_Previous,                       FixedKeys.Log_General_Previous },
                    { FixedKeys.Old_Log_Integration_Previous,                   FixedKeys.Log_Integration_Previous },
                    { FixedKeys.Old_Log_General,                                FixedKeys.Log_General },
                    { FixedKeys.Old_Log_Integration_Detail_Previous,            FixedKeys.Log_Integration_Detail_Previous },
                    { FixedKeys.Old_Log_Sms_Previous,                           FixedKeys.Log_Sms_Previous },
                    { FixedKeys.Old_Log_Web_Reference,                          FixedKeys.Log_Web_Reference },
                    { FixedKeys.Old_Log_Cyclic_Job_Previous,                    FixedKeys.Log_Cyclic_Job_Previous },
                    { FixedKeys.Old_Log_Web_Service_Previous,                   FixedKeys.Log_Web_Service_Previous },
                    { FixedKeys.Old_Log_Mobile_Request,                         FixedKeys.Log_Mobile_Request },
                    { FixedKeys.Old_Log_Cyclic_Job,                             FixedKeys.Log_Cyclic_Job },
                    { FixedKeys.Old_Log_Error,                                  FixedKeys.Log_Error },
                    { FixedKeys.Old_Log_Error_Previous,                         FixedKeys.Log_Error_Previous },
                    { FixedKeys.Old_Log_Screen,                                 FixedKeys.Log_Screen },
                    { FixedKeys.Old_Log_Extension,                              FixedKeys.Log_Extension },
                    { FixedKeys.Old_Log_Integration_Detail,                     FixedKeys.Log_Integration_Detail },
                    { FixedKeys.Old_Log_RequestEvent,                           FixedKeys.Log_RequestEvent },
                    { FixedKeys.Old_Log_RequestEvent_Previous,                  FixedKeys.Log_RequestEvent_Previous },
                    { FixedKeys.Old_Log_ServiceAPI_Detail,                      FixedKeys.Log_ServiceAPI_Detail },
                    { FixedKeys.Old_Log_ServiceAPI,                             FixedKeys.Log_ServiceAPI },
                    { FixedKeys.Old_Log_ServiceAPI_Detail_Previous,             FixedKeys.Log_ServiceAPI_Detail_Previous },
                    { FixedKeys.Old_Log_ServiceAPI_Previous,                    FixedKeys.Log_ServiceAPI_Previous }
                };
                    /// <summary>
                    /// The theme must contain a SecondaryColor entry, or First throws. The
                    /// PrimaryColor entry is optional and may come back null.
                    /// </summary>
                    private static void UpdateUserStyleSheetWithSecondaryColor(ESpace eSpace, ITheme theme) {
                        string secondaryColor = theme.ThemeStyleValues.Where(x => x.PropertyName == ThemeProperty.SecondaryColor.ToString()).First().PropertyValue;
                        var primaryColorValue = theme.ThemeStyleValues.Where(x => x.PropertyName == ThemeProperty.PrimaryColor.ToString()).FirstOrDefault();
                        if (!secondaryColor.IsNullOrEmpty()) {
                            // A missing primary color makes this compare null with a non-empty
                            // secondary, so the upgrade still runs. If both values are equal,
                            // nothing is changed and no telemetry is sent.
                            if (primaryColorValue?.PropertyValue != secondaryColor) {
                                // --** Insert the secondary color CSS variable on the beginning of the user stylesheet if it not the same as the primary color **--

                                string themeStyleValuesComment = "/* ==================================================================== */\n";
                                string commentToPreserveSecondaryColor =
                                    $"{themeStyleValuesComment}" +
                                    "/* Theme Editor no longer supports secondary colors.                    */\n" +
                                    $"/* We added these CSS rules to keep your secondary color customization. */\n" +
                                    $":root {{\n" +
                                    $"\t--color-secondary: {secondaryColor};\n" +
                                    $"}}\n";

                                // A verbatim interpolated string in which doubled braces give
                                // literal braces. With a secondary color of #E34 it yields ".btn
                                // {", a tab and "color: #E34;", then "}" on the following line.
                                string secondaryColorcss = $@".btn {{
	color: {secondaryColor};
}}
";
                                // Web modules also style the .Button class, so the selector
                                // becomes the list ".Button," followed by ".btn".
                                if (eSpace.ESpaceType.IsWeb()) {
                                    secondaryColorcss = secondaryColorcss.Insert(0, ".Button,\n");
                                }

                                // Inserting at index 0 puts the preserved block before all
                                // existing user CSS. The order is the separator line and notice,
                                // the :root variable, a blank line, the button rule, then the
                                // separator again.
                                theme.StyleSheet.UserEffectiveValue = theme.StyleSheet.UserEffectiveValue.Insert(0, $"{commentToPreserveSecondaryColor}\n{secondaryColorcss}{themeStyleValuesComment}\n");

                                //Fix already generated stylesheet
                                if (primaryColorValue != null && !string.IsNullOrEmpty(primaryColorValue.PropertyValue) && !string.IsNullOrEmpty(theme.StyleSheet.GeneratedEffectiveValue)) {
                                    // Runs only after the user stylesheet already holds the
                                    // secondary color. The generated CSS can therefore be switched
                                    // to the primary color without losing the customization.
                                    FixGeneratedStyleSheet(eSpace, theme, primaryColorValue.PropertyValue, secondaryColor);
                                }

                                // Sends every theme property as a name-to-value map. ToDictionary
                                // throws if two theme values share a property name.
                                Runtime.Instance?.LogToTelemetry("ThemeEditorUpgraderSecondaryColor", theme.ThemeStyleValues.ToDictionary(x => x.PropertyName, x => x.PropertyValue));
                            }
                        }
                    }

                    /// <summary>
                    /// Each pattern captures the prefix in group 1, the value in group 2 and the
                    /// semicolon in group 3. Because .* is greedy and stops at a newline, group 2
                    /// runs up to the last semicolon on that line.
                    /// </summary>
                    private static Regex replaceSecondaryColorOnRoot = new Regex(@"(--color-secondary:\s*)(.*)(;)", RegexOptions.Compiled);
                    private static Regex replaceSecondaryColorOnWebButtons = new Regex(@"(.Button\s*{\s*color:\s*)(.*)(;)", RegexOptions.Compiled);
                    private static Regex replaceSecondaryColorOnReactiveButtons = new Regex(@"(.btn\s*{\s*color:\s*)(.*)(;)", RegexOptions.Compiled);
                    /// <summary>
                    /// Changes only GeneratedEffectiveValue and leaves the user stylesheet as it
                    /// is. The secondaryColor parameter is not read in the body.
                    /// </summary>
                    private static void FixGeneratedStyleSheet(ESpace eSpace, ITheme theme, string primaryColor, string secondaryColor) {
                        string generated = theme.StyleSheet.GeneratedEffectiveValue;
                        // The replacement keeps groups 1 and 3 and puts the primary color in place
                        // of the value. For example, "--color-secondary: #E34;" with primary
                        // #1068EB becomes "--color-secondary: #1068EB;". The braced ${1} form
                        // keeps a color that starts with a digit from being read as part of the
                        // group number.
                        generated = replaceSecondaryColorOnRoot.Replace(generated, $"${{1}}{primaryColor}${{3}}");
                        // Web modules use the .Button rule and all other module types use the .btn
                        // rule, which matches the selector added in
                        // UpdateUserStyleSheetWithSecondaryColor.
                        if (eSpace.ESpaceType.IsWeb()) {
                            generated = replaceSecondaryColorOnWebButtons.Replace(generated, $"${{1}}{primaryColor}${{3}}");
                        }
                        else {
                            generated = replaceSecondaryColorOnReactiveButtons.Replace(generated, $"${{1}}{primaryColor}${{3}}");
                        }

                        theme.StyleSheet.GeneratedEffectiveValue = generated;
                    }

                    /// <summary>
                    /// Both properties are set to null even when only one of them was set. This is
                    /// harmless because the filter passes only nodes that have at least one of the
                    /// two.
                    /// </summary>
                    private static void ClearStartIndexAndMaxRecordsPropertiesInRefreshQueryNodesThatNeedClearing(ESpace eSpace) {
                        // Find all RefreshQuery nodes in the model
                        eSpace
                            .GetAllChildrenOfType<Nodes.RefreshQuery>()
                            .Where(ShouldClearStartIndexOrMaxRecordsProperty)
                            .Apply(r => {
                                r.SetStartIndex(null);
                                r.SetMaxRecords(null);
                            });
                    }

                    private static bool ShouldClearStartIndexOrMaxRecordsProperty(Nodes.RefreshQuery refreshQuery) {
                        // Refreshes that target an AbstractQuery keep their paging values. Only
                        // refreshes of other targets have them cleared.
                        bool isRefreshingAbstractQuery = refreshQuery.Target is Nodes.AbstractQuery;
                        bool hasStartIndexOrMaxRecords = refreshQuery.StartIndex != null || refreshQuery.MaxRecords != null;
                        // For example, a target that is not an AbstractQuery with MaxRecords set
                        // returns true and is cleared. An AbstractQuery target with StartIndex set
                        // returns false. Any target with neither property set returns false.
                        return !isRefreshingAbstractQuery && hasStartIndexOrMaxRecords;
                    }

                    private static void addUpgradedPropertyToList(CssProperty property, string value, List<string> upgradedProperties) {

                        // float.TryParse uses the current culture. A bare number such as "12"
                        // becomes "12px", while "1.5em" or "auto" fails to parse and stays
                        // unchanged. A value that parses only under the current culture's decimal
                        // separator also gets px.
                        string parsedValue = float.TryParse(value, out _) ? value + "px" : value;
                        // Appends one "name: value" declaration without a trailing semicolon. The
                        // name comes from property.ToHtml(), and the list is mutated in place for
                        // the caller.
                        upgradedProperties.Add(property.ToHtml() + ": " + parsedValue);
                    }
                }
            }
        }
    }
