using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Showcase;
using ServiceStudio.Webs.Accessibility;
using ServiceStudio.WebReferences;
using ServiceStudio.Webs.Widgets;
using ServiceStudio.Webs.Screens;
using ServiceStudio.Webs.Layout;
using ServiceStudio.Webs;
using WidgetsExtensions = ServiceStudio.Webs.Widgets.WidgetsExtensions;
using Var = ServiceStudio.Variables.Var;
using ServiceStudio.Variables;
using ServiceStudio.Wireframes.Elements;
using ServiceStudio.Wireframes;
using ServiceStudio.EspaceStructure.Files;
using ServiceStudio.EspaceStructure.Screens;
using ServiceStudio.EspaceStructure.Processes;
using ServiceStudio.EspaceStructure.Screens.Blocks;
using ServiceStudio.EspaceStructure.Entities;
using ServiceStudio.EspaceStructure.Widgets;
using ServiceStudio.EspaceStructure.Preferences;
using ServiceStudio.EspaceStructure.Actions;
using ServiceStudio.Serialization;
using ServiceStudio.Services;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Icons;
using BridaNia.C5;
using BridaNia.Communication;
using ServiceStudio.EspaceStructure.Blocks;
using StdBar = ServiceStudio.Webs.Layout.Bars;
using System.Linq;
using ElementSize = ServiceStudio.Model.Interfaces.ElementSize;
using ServiceStudio.ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Extensibility.DragAndDrop;
using ServiceStudio.Extensions;
using BridaNia.RuntimeCommon;
using BridaNia.HubEdition.RuntimePlatform;
using BridaNia.R1.Infraestructure;
using BridaNia.R1.Infraestructure.Internal.Db;
using BridaNia.R1.Infraestructure.Logging;
using BridaNia.R1.Infraestructure.MetaDataAccess;
using BridaNia.R1.Infraestructure.StartupOptimizer;
using BridaNia.RuntimeCommon.VersionControl;
using BridaNia.ServiceStudio.Extensibility.Interface.Context.Modules;
using BridaNia.ServiceStudio.Extensibility.Interface.Context.Process;
using ServiceStudio.ExtensibilityImplementation.Context.Canvas.Espaces;
using BridaNia.ServiceStudio.Extensibility.Interface.Context.Designers;
using BridaNia.ServiceStudio.Extensibility.Interface.Context.Designers.Canvases;
using BridaNia.ServiceStudio.Extensibility.Interface.Core.Layout.Definition.Canvas;
using ServiceStudio.CrashAPI;
using BridaNia.Telemetry.Utils;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ITrackableObject,
        IObjectWithEntities, IObjectWithWritableName, IObjectWithClientVariables, IObjectWithClientEntities, IObjectWithScriptDependencies, IObjectWithServerSideController,
        IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithJsController, IObjectWithTopLevelJsController, IObjectWithCustomizableIcon, IObjectWithInvisibleWebStyleSheet,
        IObjectWithDescription, ITopLevelReferenceableElementParent {

        private static class Upgrader {

            private static class ESpaceUpgrader5x {
                
                private static void CheckChoiceUsage(WebReference webReference) {
                    // A throwaway unregistered module receives the parsed reference, so parsing
                    // never touches the module being upgraded; the using block disposes it on
                    // every path.
                    using (ESpace dummyWsesapce = CreateUnregistered("Dummy_RefreshWebReference", BridaNia.MetaModel.Enumerations.SegmentationKind.Unsecured, false)) {
                        // The second compatibility flag is set here but the first is not, unlike
                        // the full refresh below, so this parse only reports whether choice
                        // structures appear.
                        WSDLParser parser = webReference.CreateWSDLParserForLocalRefresh(dummyWsesapce, WSDLParser.GetCompatibilityMode(false, true));
                    
                        // if we have an error, we keep all values used in structure
                        if (parser.HasErrors) return;

                        // Past the error check, the parser is expected to have produced a
                        // reference; a null here is treated as a broken invariant.
                        CannotBeNull(parser.WebReference);

                        // The flag becomes true if at least one parsed structure is a choice
                        // structure, and false when there are none.
                        webReference.UsesOldStyleChoice = parser.WebReference.WebReferenceStructures.Any(s => s.IsChoiceStructure());
                    }
                }


                // To select correct columns when saving webreference
                // Do it before detecting old style arrays because it will add columns
                private static void CorrectOutputNames(WebReference webReference) {
                    foreach (WebReferenceMethod method in webReference.WebReferenceMethods) {
                        // Only the first output is considered, and only when it has no original
                        // name; methods without outputs are skipped.
                        if (method.OutputParameters.IsNotEmpty() && StringUtils.IsEmpty(method.OutputParameters[0].OriginalName)) {
                            // Example: a method whose original name is GetOrder gets a first
                            // output named GetOrderResult.
                            method.OutputParameters[0].SetName(method.OriginalName + "Result");
                        }
                    }

                    // Renaming must come before the refresh, so the merge matches outputs by these
                    // names rather than adding them as new columns.
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                private static void ShortenStructureNames(WebReference webReference) {
                    // Shortening relies entirely on the compatibility refresh producing the
                    // shorter structure names.
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                private static void _RefreshWebReferenceInCompatibilityMode(WebReference webReference) {
                    using (ESpace dummyWsesapce = CreateUnregistered("Dummy_RefreshWebReference", BridaNia.MetaModel.Enumerations.SegmentationKind.Unsecured, false)) {
                        WSDLParser parser = webReference.CreateWSDLParserForLocalRefresh(dummyWsesapce, WSDLParser.GetCompatibilityMode(true, true));

                        // if we have an error, we keep all values used in structure
                        if (parser.HasErrors) return;

                        CannotBeNull(parser.WebReference);
                    
                        // Merge the fresh parse into the existing reference instead of replacing
                        // it; properties and objects matched by the skip predicates keep their
                        // current values.
                        using (MatchTree mt = new MatchTree(webReference, parser.WebReference, MergeUtils.SkipPropertyOnWebReferenceRefresh, MergeUtils.SkipObjectOnWebReferenceRefresh) { IsProgrammaticMerge = true }) {
                            if (!mt.HasNoDifferences) {
                                // Mark every root as checked so that the whole difference set is
                                // applied without user selection, as this runs as a programmatic
                                // merge.
                                mt.Roots.Apply(r => MergeUtils.SetIsChecked(r, true, true));
                                mt.Merge();
                            }
                            // If no detection is needed, copy the value
                            webReference.UsesOldStyleChoice = parser.WebReference.UsesOldStyleChoice;
                            // Copied together with the choice flag even when the merge found no
                            // differences, so the stored flags always follow the latest successful
                            // parse.
                            webReference.UsesOldStyleEnums = parser.WebReference.UsesOldStyleEnums;
                        }
                    }
                }


            }
        }
    }
} //ESpace
