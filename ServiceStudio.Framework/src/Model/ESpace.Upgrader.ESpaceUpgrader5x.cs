/*
 * Upgrade steps for older modules' web references. Each step builds a throwaway unregistered
 * module, parses the reference's stored WSDL locally in a compatibility mode and, if parsing
 * succeeds, uses the parsed copy either to set the old-style choice flag or to merge its
 * differences into the existing reference. Parse errors make a step return early, so the reference
 * is left unchanged. CorrectOutputNames and ShortenStructureNames both finish in the same refresh
 * helper.
 */
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.WebReferences;
using ServiceStudio.Serialization;
using BridaNia.SOAP.Introspection;
using C5;
using BridaNia.Communication;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, global::ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, global::ServiceStudio.Undo.ITrackableObject,
        IObjectWithEntities, IObjectWithWritableName, IObjectWithClientVariables, IObjectWithClientEntities, IObjectWithScriptDependencies, IObjectWithServerSideController,
        IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithJsController, IObjectWithTopLevelJsController, IObjectWithCustomizableIcon, IObjectWithInvisibleWebStyleSheet,
        IObjectWithDescription, ITopLevelReferenceableElementParent {

        private static partial class Upgrader {

            private static partial class ESpaceUpgrader5x {
                
                /// <summary>
                /// Uses compatibility mode (false, true), unlike the refresh helper's (true, true).
                /// It only sets a flag and merges nothing into the reference.
                /// </summary>
                private static void CheckChoiceUsage(WebReference webReference) {
                    // The dummy module only hosts the parsed copy, and the using block disposes it
                    // along with everything parsed into it.
                    using (ESpace dummyWsesapce = CreateUnregistered("Dummy_RefreshWebReference", BridaNia.MetaModel.Enumerations.SegmentationKind.Unsecured, false)) {
                        WSDLParser parser = webReference.CreateWSDLParserForLocalRefresh(dummyWsesapce, WSDLParser.GetCompatibilityMode(false, true));
                    
                        // if we have an error, we keep all values used in structure
                        if (parser.HasErrors) return;

                        parser.WebReference.MustBeSet();

                        // The flag becomes true if at least one parsed structure is a choice
                        // structure, and false when there are none.
                        webReference.UsesOldStyleChoice = parser.WebReference.WebReferenceStructures.Any(s => s.IsChoiceStructure());
                    }
                }


                // To select correct columns when saving webreference
                // Do it before detecting old style arrays because it will add columns
                private static void CorrectOutputNames(WebReference webReference) {
                    foreach (WebReferenceMethod method in webReference.WebReferenceMethods) {
                        // Only the first output parameter is checked, and methods with no outputs
                        // are skipped. For example, a method originally named "GetOrder" whose
                        // first output has an empty original name gets that output renamed to
                        // "GetOrderResult".
                        if (method.OutputParameters.IsNotEmpty() && StringUtils.IsEmpty(method.OutputParameters[0].OriginalName)) {
                            method.OutputParameters[0].SetName(method.OriginalName + "Result");
                        }
                    }

                    // The refresh runs after the renaming, so the merge compares the parsed
                    // reference against the renamed parameters.
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                private static void ShortenStructureNames(WebReference webReference) {
                    // Nothing is shortened here directly. The names come from what the
                    // compatibility-mode parse produces and the refresh merges in.
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                private static void _RefreshWebReferenceInCompatibilityMode(WebReference webReference) {
                    using (ESpace dummyWsesapce = CreateUnregistered("Dummy_RefreshWebReference", BridaNia.MetaModel.Enumerations.SegmentationKind.Unsecured, false)) {
                        WSDLParser parser = webReference.CreateWSDLParserForLocalRefresh(dummyWsesapce, WSDLParser.GetCompatibilityMode(true, true));

                        // if we have an error, we keep all values used in structure
                        if (parser.HasErrors) return;

                        parser.WebReference.MustBeSet();
                    
                        // Pairs the existing reference with the parsed one, skipping the
                        // properties and objects the MergeUtils predicates exclude.
                        using (MatchTree mt = new MatchTree(webReference, parser.WebReference, MergeUtils.SkipPropertyOnWebReferenceRefresh, MergeUtils.SkipObjectOnWebReferenceRefresh) { IsProgrammaticMerge = true }) {
                            if (!mt.HasNoDifferences) {
                                // Every root is marked as checked, so Merge takes every detected
                                // difference from the parsed reference.
                                mt.Roots.Apply(r => MergeUtils.SetIsChecked(r, true, true, true));
                                mt.Merge();
                            }
                            // If no detection is needed, copy the value
                            webReference.UsesOldStyleChoice = parser.WebReference.UsesOldStyleChoice;
                            webReference.UsesOldStyleEnums = parser.WebReference.UsesOldStyleEnums;
                        }
                    }
                }


            }
        }
    }
} //ESpace
