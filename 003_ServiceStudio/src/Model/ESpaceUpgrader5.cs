using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Merge;
using ServiceStudio.WebReferences;
using ServiceStudio.Variables;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, PluginAPI.Model.IEspace
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader5x
            {                
                private static void CheckChoiceUsage(WebReference webReference)
                {
                    using (ESpace espace = ESpace.CreateUnregistered("Dummy_RefreshWebReference", SegmentationKind.SingleTemplate, multiLevelSegmentationForceOff: false))
                    {
                        // Compatibility mode false here, unlike the refresh below. The parse is
                        // only used to detect choice structures, and nothing is merged back.
                        var wsdlParser = webReference.CreateWSDLParserForLocalRefresh(espace, WSDLParser.GetCompatibilityMode(false, importChildWebReferences: true));

                        // On parse errors UsesOldStyleChoice keeps its current value.
                        if (wsdlParser.HasErrors) return;

                        wsdlParser.WebReference.MustBeSet();
                        webReference.UsesOldStyleChoice = wsdlParser.WebReference.WebReferenceStructures.Any(s => s.IsChoiceStructure());
                    }
                }

                private static void CorrectOutputNames(WebReference webReference)
                {
                    foreach (WebReferenceMethod method in webReference.WebReferenceMethods)
                    {
                        // Only the first output parameter is named, and only when it has no
                        // original name. For example, method "GetUser" gets "GetUserResult".
                        if (!Collections.IsEmpty(method.OutputParameters) && method.OutputParameters[0].OriginalName.IsEmpty())
                            method.OutputParameters[0].SetName(method.OriginalName + "Result");
                    }

                    // Refresh runs after the names are set, so the merge compares against the
                    // corrected names.
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                private static void ShortenStructureNames(WebReference webReference)
                {
                    _RefreshWebReferenceInCompatibilityMode(webReference);
                }

                /// <summary>
                /// Re-parses the reference's local service description in compatibility mode (true)
                /// into a throwaway module, then merges the result into this reference. If parsing
                /// fails the reference is left unchanged.
                /// </summary>
                private static void _RefreshWebReferenceInCompatibilityMode(WebReference webReference)
                {
                    // this creates a web reference to a dummy espace, it won't interfere with the original espace
                    using (ESpace espace = ESpace.CreateUnregistered("Dummy_RefreshWebReference", SegmentationKind.SingleTemplate, multiLevelSegmentationForceOff: false))
                    {
                        var wsdlParser = webReference.CreateWSDLParserForLocalRefresh(espace, WSDLParser.GetCompatibilityMode(true, importChildWebReferences: true));

                        if (wsdlParser.HasErrors) return;

                        wsdlParser.WebReference.MustBeSet();

                        // refresh our web reference object
                        using (MatchTree matchTree = new MatchTree(webReference, wsdlParser.WebReference, MergeUtils.SkipPropertyOnWebReferenceRefresh, MergeUtils.SkipObjectOnWebReferenceRefresh))
                        {
                            // Marks the merge as programmatic, and every root match is set as
                            // merged before Merge, so the parsed result is applied without user
                            // choices.
                            matchTree.IsProgrammaticMerge = true;

                            if (!matchTree.HasNoDifferences)
                            {
                                matchTree.Roots.Apply(r => ESpaceUpgrader.SetMatchAsMerged(r));
                                matchTree.Merge();
                            }

                            // also copy over some internal flags that are not included in the refresh
                            webReference.UsesOldStyleChoice = wsdlParser.WebReference.UsesOldStyleChoice;
                            // These flags are not carried by the merge, so they are copied
                            // explicitly after it. They are copied even when the merge found no
                            // differences.
                            webReference.UsesOldStyleEnums = wsdlParser.WebReference.UsesOldStyleEnums;
                        }
                    }
                }
            }
        }
    }
}
