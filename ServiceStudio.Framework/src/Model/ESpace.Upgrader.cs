/*
 * These are upgrade steps for an eSpace model. Each step is a private static method that reads and
 * rewrites part of the model passed to it, and no state is shared between steps. Some steps
 * refresh or invalidate cached state: client entity actions, block screen-destination flags and
 * aggregate attribute types. Others delete objects that match fixed keys, names or a known script
 * body. Others rewrite JavaScript node sources by plain string replacement, or replace referenced
 * blocks with newer ones taken from a bundled eSpace resource. Several steps return early unless
 * the eSpace targets the new runtime, so they leave other eSpaces untouched.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.NewRuntime;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using C5;
    using NRNodes = ServiceStudio.Model.NRNodes;
    using ObjectKeys = BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;

    public sealed partial class ESpace : AbstractObject
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader10x
            {
                /// <summary>
                /// Walks every entity in the eSpace tree and keeps only client entities. It then
                /// refreshes each of their entity actions with reason ImportedObject, so the
                /// actions' state is rebuilt as it would be for an imported object.
                /// </summary>
                private static void FixClientEntityActionTypes(ESpace eSpace)
                {
                    foreach (var action in eSpace
                        .GetAllChildrenOfType<AbstractEntity>()
                        .Where(e => e.IsClientEntity)
                        .SelectMany(e => e.EntityActions))
                    {
                        // The two delegates passed here return false and null for every argument
                        // they are given.
                        action.RefreshState(RefreshReason.ImportedObject, _ => false, _ => null);
                    }
                }

                /// <summary>
                /// Removes, one by one, every text resource that GetUnusedResources reports for the
                /// given object. An object with no unused resources is left as it is.
                /// </summary>
                private static void ClearUnusedTextResources(AbstractObject obj)
                {
                    foreach (var resource in obj.GetUnusedResources())
                    {
                        obj.RemoveTextResource(resource);
                    }
                }

                /// <summary>
                /// Overwrites all six upgrade messages with fixed English defaults, whatever they
                /// held before. The generic failure text is shared by UpgradeFailedMsg and
                /// UpgradeFailedOnResourcesMsg. The data-model failure text adds a note that
                /// reinstalling loses local data.
                /// </summary>
                private static void SetUpgradeMessageDefaults(ESpace eSpace)
                {
                    eSpace.UpgradeCompleteMsg = "Your application has been updated to the latest version.";
                    eSpace.UpgradeFailedMsg = "An error occurred while trying to update the app. If you want to retry the update, restart the app.";
                    eSpace.UpgradeFailedOnResourcesMsg = "An error occurred while trying to update the app. If you want to retry the update, restart the app.";
                    eSpace.UpgradeFailedOnDataModelMsg = "An error occurred while trying to update the app. If you want to retry the update, restart the app. If the problem persists you can reinstall, but all local data will be lost.";
                    eSpace.UpgradeRequiredMsg = "Your application needs to be updated. Tap here to update.";
                    eSpace.UpgradeRequiredDataLossMsg = "Your application needs to be updated. Unsaved data will be lost. Tap here to update.";
                }

                /// <summary>
                /// Replaces blocks consumed through one library reference with their newer
                /// counterparts, using a fixed old-to-new key map. The newer blocks are found in an
                /// eSpace loaded from the bundled resource. For each mapped block, the step reuses
                /// or clones the target, redirects all usages to it, and then deletes the old
                /// block. Blocks whose key is not in the map stay untouched.
                /// </summary>
                private static void OrganizeMobileSilkPatterns(ESpace eSpace)
                {
                    // Use the AppBlueprintMobileSilk blueprint as a reference to update the SilkUI content 
                    if (eSpace.Key == ObjectKeys.ObjectKey.Parse("c8IrepkZLEWojOXWDd+d9g"))  
                    {
                        // Skip AppBlueprintMobileSilk itself (technically also implemented here to avoid deleting blocks which aren't referenced)
                        return;
                    }
                    // SingleOrDefault gives null when no reference has this key, and throws when
                    // more than one does.
                    var silkUIReference = eSpace
                        .References
                        .Where(r => r.ReferenceKey == ObjectKeys.ObjectKey.Parse("Kn_hixxDWEm4lMd7mIpycQ")) // Key for SilkUI eSpace library
                        .SingleOrDefault();

                    if (silkUIReference is null)
                    {
                        // If SilkUI is not available, nothing to do here
                        return;
                    }

                    // Keys are compared as strings in the "S" format produced by
                    // ObjectKey.ToString. Each value is parsed back into an ObjectKey before it is
                    // looked up in the loaded eSpace.
                    var oldToNewBlockKeys = new System.Collections.Generic.Dictionary<string, string>
{
    { "uoUdJVgk9ESi7HS1UfKrwA", "gxYYuEdl1E21fGXi3GgGxw" },
    { "T5i+EhIlCkW1LJP71mLAcQ", "tms4TjNF8kaDdawdyO7Hkg" },
    { "y56cnFZ3gECvD_gB4yFpow", "N4+DXZdVAka3Xh0wEsvRDA" },
    { "ISo7ftDdx0a0bJ4+d5KVGQ", "mtDhtZSJMEiWXM1xaJIQHQ" },
    { "lBzx9rcznEC1TywsZISGag", "WyJsDo_XDUiwZnxDlxVJ5g" },
    { "4kj1LuatNU2o+OonEdwYIw", "XMCLRQcyEkqndjlZQdQo8A" },
    { "sYYmqFUBxEWb5qClyMO9pQ", "5L9E5FBwqUOWiCFVSGqFYg" },
    { "IVSjx+4JPU6K8_kq2adIig", "5SyPVVADlkGAYETiNrxArw" },
    { "X6RBqRVtv0eTQ95muMfHtA", "9rO3FufEKECdSsZVTsJAbw" },
    { "X255iz8CiEeWs5Ol9qjcLg", "1YlRgKEmck2nF0DtbkbcKg" },
    { "5NFx1+urD0S0slRn4iq39g", "sUdhRASXDE2RPARqS4m+2A" },
    { "QqxPtJAi_UCh4LDFhkaImg", "lIY5P1F0tEqtHbJ+OO2UkA" },
    { "hYVdvuka_kCEktz7EAtdpA", "GOevfSwXg0Wu+gyb1IIxJg" },
    { "nzG2ANGQcEWjdbXdYCSVMA", "Hv6lV6oC2kqJynUIMtU5aA" },
    { "i5uP_KSmGke0sXOAj22HKw", "iL01_MIOtEKxfDgvU3PpvA" },
    { "B+qL6MIqi0Saj0JEjw5AwQ", "aBSVEu+rYkm4ZuMecAhVOw" },
    { "cae1AsaS6EupyTWPUF3XCg", "AX_VOl1sR0e724rKaZuxug" },
    { "onKA0y42k0ulPSRlIuEVog", "ckopCA7aGkWfMluGtYapqQ" },
    { "6mf7XSGzHU2f9TWBSkNQ+g", "8rp3htAefkOOTsoUF_AE1w" },
    { "8UF+_0blaU2zMG8rwRpmNw", "FX4kbNvaVkKqNy01xjsHzw" },
    { "PjKjiNndLkmFg58vYjjcjQ", "FxhmL+fF7kqA1lUh+PZhiQ" },
    { "ECUOP68NB0u6dVtVhLJvGA", "51l08+sah0G_FrtbShuMHw" },
    { "lzkkN3y8GE+CHPKlZHE4Gw", "DVG_SmRLnEqv+mCFh5nWcg" },
    { "7p2ibDHkM0iuh+D42l96ag", "uKq8oThFUECByYxX7CPfyA" },
    { "DO8V3BLgCUOCCoTRzX_6hQ", "2YOxNtZfvE6Ushqrc5bZPg" },
    { "RxCEbmGwU0yGovVGCeveTA", "XZSLubkibk2Tf2lMFk2siw" },
    { "0rx5m3KsBUqTVtMr9+JBvA", "JaHVe9qS_0W_MA_GhKbmbQ" },
    { "9HeP31spj0+2ZUfbEo3szw", "xaZHix1e7EmSsDUtJynU+A" },
    { "0JLEnzUuzECXd7oHm+qvKg", "t9MuSpnS9UGjhSydRwKZ2g" },
    { "OnkDBztDwkGAmxcn0efk0Q", "OFIbB41ivUmuIqOS_O_5CA" },
    { "4RSl0DqI4kqk325ylyoXwQ", "AYTaJPT1u0a2OjLw5fUizQ" },
    { "xY8WFWRo_EuUeyKFm31fTQ", "f2w0Qn6w3U+xoofWCNiwKw" },
    { "Lx1iVRdIQUOeGfxmtjk95A", "lFi68c1oHUiGGNwSp7alxQ" },
    { "YHCTPvuZoE23NjhVF7GYtg", "iH4z9ABsAUSUIDGI9rmeTw" },
    { "cjwnsdcNHEutPV007zMgpg", "WqfZuG5SWkGWAJk_loH87g" },
    { "7i_HIn3H8ECqWmLOUOJlSg", "N190W+aJEUKePDu9X0Qq8A" },
    { "RAbaMqt2ZkGawm48jv4uww", "4uFOzet5DU6DVlu4gV4SlQ" },
    { "rf5YrHjfH0uZF3o1tciSiw", "xKGBAvV3KE2e1V5vzWwqeA" },
    { "luZ7XerB0EKQVUizH88MkA", "3qsnfpvavE6r2dHV85K20w" },
    { "Q_YTJWX8REyyph9wfXzHCg", "x+ps+jqbIUio7jPKW8b1zA" },
    { "ThNDl9t6qE+bPtA1rk7DbQ", "bJ5oKQ1wNUiM6D0BmL4FXw" },
    { "BkGvhcNNu0uctpvmXP5T_Q", "FbOa17ErmECxEk02jemTZQ" },
    { "EVDw9dFexES5njKkXzKJxg", "9dn76RleEUeCCr4rGnWK5A" },
    { "y+Htidi5CkaXxNLcDAV0+Q", "5INjFWr5dU+LXp2x9GuJNA" },
    { "GCkzUSsiIEa_qdpopqhMAw", "M4aLVb78D0eca+E+CzylSg" },
    { "hDq5ckBp6kCVBZQpyce98w", "qAB0LGzEn0mV+RvduloT7g" },
    { "y0oUBMubWECCWJOEKgKiSQ", "MSNJ1lN1bUOJTJSh312G5A" },
    { "T95HLdeBDkWbEyV7Q3AYFw", "RUyzxM4d_USpDLopFd0bEw" },
    { "RswUVTLYEU2APngKJY5HRQ", "S9CaXCDFAUmKqJvdcNvIHw" },
    { "s4gnM0Vgkk6WDA817GTM0A", "eVLqUP4gkU6teZ2QkulvDQ" },
    { "v223Qzh3906_oAJsWMXBpQ", "1s16naNXmEOUP11pcWNpOA" },
    { "2qG7+IfGIkSSursULZvSDw", "kG4lmGsunU2Xt_jVTxy_6g" },
    { "0wfvtVFj1kqtWSJLdKSmnQ", "wGYgT6d_h0uafC8i3VSWaw" },
    { "NnJqG6nFREy0ImmAhTYj8A", "jkMO6fNONk68dfPLs8KxXg" },
    { "1HySm5RIzEWecPnqH2oEyg", "a_LFICswkUWLr3HgQFzatA" },
    { "XY_OszDnqEGKjZn3K5PaUw", "Srj+0YkVBEGR1FPbya3RiQ" },
    { "Qc4w1AsS40+cfAsFJpQE2g", "0CUMdi+WJ0GCaNq7Fn3OEQ" },
    { "TEL1Pq+fZ0mF8r1bdRtI7g", "En2pj6nt1kuA3A1DMpqGYA" },
    { "gu_m3kk1VEu97zDFFsr2bw", "nQoIOaPrwEC80N+UN6I71A" },
    { "JukEf3UduUWFh1EQmkSVjQ", "d0JLQ_3dcE6gXGmirWk1Ag" }
};
                    // This query stays lazy on purpose. The FirstOrDefault further down re-runs it
                    // against the reference's blocks as they are at that moment, so a target
                    // cloned in an earlier iteration can be found later.
                    var oldBlocks = silkUIReference
                        .ReferenceNRWebFlows
                        .SelectMany(nrflow => nrflow.ReferenceWebBlocks);

                    // The loop walks this fixed array, so blocks that are cloned or deleted inside
                    // the loop don't change which blocks get visited.
                    var allOldBlocks = oldBlocks.ToArray();
                    // This stays null until the first block with a mapped key is reached. If no
                    // block matches, the resource is never loaded and the finally block has
                    // nothing to close.
                    ESpace latestSilkUIESpace = null;
                    try
                    {
                        foreach (var referenceBlock in allOldBlocks)
                        {
                            // The cast makes the call bind to the IDictionary form of
                            // GetValueOrDefault. A key that is not in the map yields null, and the
                            // not-{ } pattern then skips the block.
                            if (((IDictionary<string, string>)oldToNewBlockKeys).GetValueOrDefault(referenceBlock.OriginalKey.ToString("S")) is not { } newBlockKeyString)
                            {
                                continue;
                            }

                            var newBlockKey = ObjectKeys.ObjectKey.Parse(newBlockKeyString);
                            // The ??= operator loads the resource only once and shares it across
                            // all later iterations. The Single call below throws if the loaded
                            // eSpace lacks the new block or holds it twice.
                            latestSilkUIESpace ??= Runtime.Instance.LoadESpaceResource("SilkUIUpgrade.dat");

                            // Find the same block in the new ESpace
                            var srcBlock = latestSilkUIESpace
                                .References
                                .SelectMany(r => r.ReferenceNRWebFlows)
                                .SelectMany(f => f.ReferenceWebBlocks)
                                .Where(b => b.OriginalKey == newBlockKey)
                                .Single();

                            // Only for M13 SilkUI, which has duplicate blocks
                            var existingTargetBlock = oldBlocks.FirstOrDefault(b => b.OriginalKey == newBlockKey);

                            // If this reference already holds a block with the new key, that block
                            // is refreshed from the source instead of being cloned a second time.
                            // The third argument passed is the inverse of the old block's Hidden
                            // flag.
                            if (existingTargetBlock != null)
                            {
                                // Already exists. Only refresh properties
                                existingTargetBlock.RefreshReference(srcBlock, false, !referenceBlock.Hidden);
                            }
                            else
                            {
                                existingTargetBlock = srcBlock.CloneToAnotherESpace(eSpace);
                            }

                            // Usages are moved to the target before the old block is deleted, so
                            // that once the old block is gone, those usages point at its
                            // replacement.
                            referenceBlock.ReplaceAllReferences(existingTargetBlock) ;
                            referenceBlock.Delete();
                        }
                    }
                    finally
                    {
                        // Close the ESpace of the latest version. If it as ben used, it resource will be disposed
                        latestSilkUIESpace?.Close();
                    }
                }

                /// <summary>
                /// Walks down a fixed path: the "Common" flow, then the "OfflineDataSync" block,
                /// then its "OnComponentWillUnmount" client action, then the "UnregisterAPI"
                /// JavaScript node. The node is deleted only when its script matches the known
                /// default body, so a customized script is kept. Each SingleOrDefault on the way
                /// throws if two siblings share the name, and returns null when none has it, which
                /// ends the step.
                /// </summary>
                private static void RemoveUnregisterAPIFromOfflineDataSyncBlock(ESpace eSpace)
                {
                    // If the ESpace is not new runtime, there is no need to continue the upgrade.
                    if (!eSpace.IsNewRuntime) { return;}

                    // Unregister API Action
                    var defaultFlow = eSpace.NRWebFlows
                        .SingleOrDefault(f => f.Name == "Common");
                    if (defaultFlow != null)
                    {
                        var offlineDataSyncBlock = defaultFlow
                            .GetAllChildrenOfType<global::ServiceStudio.Model.NRNodes.WebBlock>()
                            .SingleOrDefault(b => b.Name == "OfflineDataSync");
                        if (offlineDataSyncBlock != null)
                        {
                            var onComponentWillUnmountAction = offlineDataSyncBlock
                                .ClientActions
                                .SingleOrDefault(a => a.Name == "OnComponentWillUnmount");
                            if (onComponentWillUnmountAction != null)
                            {
                                var unregisterAPIAction = onComponentWillUnmountAction
                                .GetAllChildrenOfType<ServiceStudio.Model.NRNodes.JavascriptNode>()
                                .SingleOrDefault(n => n.Name == "UnregisterAPI");
                                if (unregisterAPIAction != null && unregisterAPIAction.JavascriptSourceText != null)
                                {
                                    // Both texts go through the same RemoveNewLines and
                                    // WithoutWhiteSpace helpers, so differences in line breaks and
                                    // indentation don't affect the comparison.
                                    var currentContent = unregisterAPIAction.JavascriptSourceText.RemoveNewLines().WithoutWhiteSpace();
                                    var sourceImplementationToCompare = @"var w = window;
                                            if (w.appSync) {
                                                // we are unloading the block, so lets unregister its callbacks
                                                w.appSync.sync = null;
                                                w.appSync.onLogin = null;
                                                w.appSync.triggerSyncStart = null;
                                                w.appSync.triggerSyncComplete = null;
                                                w.appSync.triggerSyncError = null;
                                            }"
                                                .RemoveNewLines()
                                                .WithoutWhiteSpace();
                                    // The comparison ignores case, so only the normalized
                                    // characters themselves must match.
                                    if (currentContent.EqualsIgnoreCase(sourceImplementationToCompare))
                                    {
                                        unregisterAPIAction.Delete();
                                    }
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// For new-runtime eSpaces other than the service center itself, this step deletes
                /// every referenced system action whose original key is in
                /// FixedKeys.ObjectsNonAvailableInNewRuntime.
                /// </summary>
                private static void RemoveSystemActionsNotSupported(ESpace eSpace)
                {
                    if (!eSpace.IsNewRuntime || eSpace.Key == Constants.ServiceCenterESpaceKey)
                    {
                        return;
                    }

                    // The loop walks a ToArray snapshot, so deleting actions while it runs doesn't
                    // change the sequence being enumerated.
                    foreach (var referenceAction in eSpace.ServiceCenterReference.ReferenceActions.ToArray())
                    {
                        if (FixedKeys.ObjectsNonAvailableInNewRuntime.Contains(referenceAction.OriginalKey))
                        {
                            referenceAction.Delete();
                        }
                    }
                }

                /// <summary>
                /// Some public blocks have references to Screen destinations.
                ///
                /// This upgrade step marks all blocks of the common flows as not public and invalidates the screen destination information of all blocks.
                /// </summary>
                /// <param name="eSpace"></param>
                private static void FixPublicBlocksWithScreenDestinations(ESpace eSpace)
                {
                    if (!eSpace.IsNewRuntime)
                    {
                        return;
                    }

                    // The set of flows, besides "Common", whose blocks are made not public
                    System.Collections.Generic.HashSet<ObjectKeys.ObjectKey> commonFlowKeys = new System.Collections.Generic.HashSet<ObjectKeys.ObjectKey>()
                    {
                        ObjectKeys.ObjectKey.Parse("rx6wFOZikE+EsC965twzgw"), // ClearClientData
                        ObjectKeys.ObjectKey.Parse("JrUYC_xae0uFzXq3BFJdrQ"), // Session
                        ObjectKeys.ObjectKey.Parse("l9sWGt8Hd0ym+EK4oxwVYA"), // DataAccess
                    };

                    // Make all blocks of the flows above not public
                    eSpace.NRWebFlows
                        .Where(flow => flow.Name == "Common" || commonFlowKeys.Contains(flow.Key))
                        .SelectMany(flow => flow.Nodes)
                        .OfType<ServiceStudio.Model.NRNodes.WebBlock>()
                        .Apply(block =>
                        {
                            // Only blocks that are direct nodes of the matched flows are reached
                            // here, because the query walks flow.Nodes and not every descendant.
                            block.Public = false;
                        });

                    // Invalidate HasScreenDestinations after making all blocks non public
                    eSpace.NRWebFlows
                        .SelectMany(flow => flow.Nodes)
                        .OfType<ServiceStudio.Model.NRNodes.WebBlock>()
                        .Apply(block =>
                        {
                            // This second pass runs over every new-runtime flow, not only the ones
                            // changed above. It starts only after all Public flags are set, so the
                            // recomputed screen-destination state sees the final values. The
                            // self-verify cache is cleared as well, so verification runs again.
                            block.RecursivelyInvalidateHasScreenDestination();
                            block.InvalidateSelfVerifyCache();
                        });
                }

                /// <summary>
                /// Returns true only when the target is an entity action whose parent is a client
                /// entity. It returns false for any other kind of target, for a parent that is not
                /// an AbstractEntity, and for a null parent.
                /// </summary>
                private static bool IsLocalEntityAction(IExecuteActionTarget action)
                {
                    if (action is not AbstractEntityAction entityAction)
                    {
                        return false;
                    }

                    var entity = entityAction.GetParent() as AbstractEntity;
                    return entity is { IsClientEntity: true };
                }

                /// <summary>
                /// The step acts only when the splash screen is a WebScreen. It rewrites each
                /// JavaScript node under that screen whose source mentions "ResourcesManager",
                /// applying every pair as a global string replace. For example,
                /// "Resources.startLoading({" becomes "Public.ApplicationLoading.listen({". The key
                /// "onAllResourcesLoad: function(redirectURL)" must be replaced before the bare
                /// "(redirectURL)" key, or it would no longer match.
                /// </summary>
                private static void MoveResourcesManagerToPublicAPIInSplashScreen(ESpace eSpace)
                {
                    //  If it exists in the upgraded App and it has has the OLD format, it must be updated
                    var nameAndValues = new System.Collections.Generic.Dictionary<string, string>
                    {
                        // Old | New
                        {"ResourcesManager", "Public"}, // * Solves: Public.ResourcesManager usage
                        {"function(Resources)", "function(Public)"},
                        {"Resources.startLoading", "Public.ApplicationLoading.listen"},
                        {"onResourceLoad", "onUpgradeProgress"},
                        {"onAllResourcesLoad: function(redirectURL)", "onLoadComplete: function()"}, // * Solves: Public.ResourceManager.Load
                        {"(redirectURL)", "(window.location.href)"}, // * Solves: Clear Lint Warning (since the redirectURL no longer exists)
                        {"onError: function(reason) {", "onError: function(reason) { // UPGRADE NOTE: this callback doesn't exist anymore"} // * Solves: Clear Lint Warning (of an inexistent callback)
                    };

                    // Any other kind of splash screen, or none at all, leaves the eSpace
                    // unchanged.
                    if (eSpace.SplashScreen is not ServiceStudio.Model.NRNodes.WebScreen splashScreen)
                    {
                        return;
                    }
                        
                    // The nodes are taken as a snapshot, so that setting sources inside the loop
                    // doesn't disturb the enumeration.
                    foreach (var node in splashScreen.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.JavascriptNode>().ToArray())
                    {
                        var origContent = node.JavascriptSourceText;
                        // Nodes that never mention "ResourcesManager" are skipped, so none of the
                        // generic patterns, such as "(redirectURL)", are rewritten in unrelated
                        // scripts.
                        if (!origContent.Contains("ResourcesManager"))
                        {
                            continue;
                        }
                                
                        foreach (var nameAndValue in nameAndValues)
                        {
                            origContent = origContent.Replace(nameAndValue.Key, nameAndValue.Value);
                        }
                                
                        // The source is stored back even when the replacements changed nothing
                        // beyond the text that was already checked.
                        node.SetJavascriptSource(origContent);
                    }
                }

                /// <summary>
                /// Called on ESpaces that have already been upgraded and are being re-upgraded to incorporate changes made to the eSpace after the first upgrade (i.e. locked/customized blocks)
                /// </summary>
                /// <param name="eSpace"></param>
                private static void ChangeApplicationLoadingAndPublicAPIUsages(ESpace eSpace)
                {
                    // The order matters. "Public.ApplicationLoading" is rewritten before
                    // "BridaNia.Public" so that a call like "BridaNia.Public.ApplicationLoading"
                    // first becomes "BridaNia.Public.ApplicationLoad.Instance" and then
                    // "$public.ApplicationLoad.Instance". OrderRespectingDictionary keeps the
                    // pairs in that order.
                    var nameAndValues = new OrderRespectingDictionary<string, string>
                    {
                        // Old value | New value
                        {"Public.ApplicationLoading", "Public.ApplicationLoad.Instance"}, // the listener object was refactored into a function
                        {"BridaNia.Public", "$public"} // * Solves: BridaNia.Public usage
                    };
                    
                    // This covers every JavaScript node in the whole eSpace, not only the splash
                    // screen. Members yields the pairs in their declared order.
                    foreach (var node in eSpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.JavascriptNode>().ToArray())
                    {
                        var origContent = node.JavascriptSourceText;
                        // A node is rewritten when it contains either pattern. For example,
                        // "BridaNia.Public.Foo()" becomes "$public.Foo()" through the second pair
                        // alone.
                        if (!origContent.Contains("Public.ApplicationLoading") && !origContent.Contains("BridaNia.Public")) 
                        {
                            continue;
                        }
                        
                        foreach (var nameAndValue in nameAndValues.Members)
                        {
                            origContent = origContent.Replace(nameAndValue.Key, nameAndValue.Value);
                        }
                        
                        node.SetJavascriptSource(origContent);
                    }
                }
                
                /// <summary>
                /// Turns calls to isUpgradingVersion into property reads in every JavaScript node
                /// that contains the call. For example, "if
                /// ($public.ApplicationLoad.isUpgradingVersion()) {" becomes "if
                /// ($public.ApplicationLoad.isUpgradingVersion) {".
                /// </summary>
                private static void ChangeIsUpgradingVersionToProperty(ESpace eSpace)
                {
                    var nameAndValues = new OrderRespectingDictionary<string, string>
                    {
                        // Old value, New value
                        {"$public.ApplicationLoad.isUpgradingVersion()", "$public.ApplicationLoad.isUpgradingVersion"}, // now using a property instead of a function
                    };
                    
                    foreach (var node in eSpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.JavascriptNode>().ToArray())
                    {
                        var origContent = node.JavascriptSourceText;
                        // Nodes without the call form are skipped, so a source that already uses
                        // the property form is left as it is.
                        if (!origContent.Contains(@"$public.ApplicationLoad.isUpgradingVersion()"))
                            continue;
                        foreach (var nameAndValue in nameAndValues.Members)
                        {
                            origContent = origContent.Replace(@"$public.ApplicationLoad.isUpgradingVersion()", "$public.ApplicationLoad.isUpgradingVersion");
                        }
                        node.SetJavascriptSource(origContent);
                    }
                }

                /// <summary>
                /// For each attribute of an entity under a Database-kind reference, sets
                /// DatabaseName. When the description carries a "[physicalName=...]" prefix, the
                /// name comes from there; otherwise it is the attribute's own Name.
                /// </summary>
                private static void CopyAttributeNameToOriginalName(ESpace eSpace)
                {
                    // Copy the original attribute name from the original attribute description
                    foreach (var entity in
                        eSpace.GetAllChildrenOfType<ReferenceEntity>()
                            .Where(ent => ent.Parent.ReferenceKind == BridaNia.MetaModel.Enumerations.ReferenceKind.Database))
                    {
                        foreach (var attribute in entity.Attributes)
                        {
                            var originalAttribName = attribute.Description;
                            // Only descriptions that start with the exact prefix are parsed. A
                            // null or empty description falls through to the Name fallback.
                            if (!string.IsNullOrEmpty(originalAttribName) && originalAttribName.StartsWith("[physicalName="))
                            {
                                // The value is taken between the first "=" and the first "]". For
                                // "[physicalName=CUST_ID]", "=" sits at index 13 and "]" at 21.
                                // That gives startPosition 14 and a length of 21 − 13 − 1 = 7, so
                                // the result is "CUST_ID".
                                var startPosition = originalAttribName.IndexOf("=") + 1;
                                var length = originalAttribName.IndexOf("]") - originalAttribName.IndexOf("=") - 1;
                                // When there is no "]", IndexOf returns −1 and the length becomes
                                // negative. The attribute then falls back to its Name.
                                if (length >= 0 && startPosition + length <= originalAttribName.Length)
                                {
                                    attribute.DatabaseName = originalAttribName.Substring(startPosition, length);
                                    // The description is cleared once its physical name has been
                                    // moved into DatabaseName, and the continue skips the Name
                                    // fallback.
                                    attribute.Description = "";
                                    continue;
                                }
                            }
                            attribute.DatabaseName = attribute.Name;
                        }
                    }
                }

                /// <summary>
                /// Invalidates the type of every aggregate attribute in the data set's GroupBy
                /// operations. Other kinds of table operation are ignored.
                /// </summary>
                private static void RefreshAggregateAttributeType(Nodes.AbstractDataSet dataSet)
                {
                    // External source can not have a table
                    if (dataSet.Table == null)
                    {
                        return;
                    }

                    dataSet.Table.TableOperations
                        .OfType<DataSetOperations.GroupBy>()
                        .SelectMany(groupOp => groupOp.AggregateAttributes)
                        .Apply(attr => attr.InvalidateType());
                }

                /// <summary>
                /// The semantics for filtering text
                /// lists has been modified. Now, searching for some text 'a' in a list of ('Ba', 'Ab')
                /// yields ('Ba') instead of ('Ba', 'Ab') as in 11.9.2 and after. This step adjusts the
                /// "ListFilter" and "ClientSide_ListFilter" to use the "ListFilter_TEXT" and
                /// "ClientSide_ListFilter_TEXT" actions accordingly.
                /// Note: there is nothing to upgrade for the "ListFilter_TEXT" because that is just a new action.
                /// </summary>
                private static void UpgradeListFilterSemantics(ESpace eSpace)
                {
                    // The service center eSpace itself is left unchanged.
                    if (eSpace.IsServiceCenter)
                    {
                        return;
                    }

                    // Without a service center reference there are no ListFilter actions to
                    // adjust, so the step stops here.
                    var serviceCenterRef = 
                        eSpace.References.FirstOrDefault(r => r.IsServiceCenterReference);
                    
                    if (serviceCenterRef is null)
                    {
                        return;
                    }
                    
                    // The client-side and server-side ListFilter references are looked up and
                    // upgraded independently, so an eSpace that uses only one of them still gets
                    // that one changed.
                    var clientRef = serviceCenterRef.ReferenceClientActions
                        .FirstOrDefault(a => a.OriginalKey == FixedKeys.ClientSide_ListFilter);
                    
                    if (clientRef is not null)
                    {
                        // The overload is given the client reference action together with the
                        // fixed keys of its source-list and filtered-list parameters.
                        UpgradeListFilterSemantics(
                            clientRef,
                            FixedKeys.ClientSide_ListFilter_SourceList,
                            FixedKeys.ClientSide_ListFilter_FilteredList);
                    }
                    
                    var serverRef = serviceCenterRef.ReferenceActions
                        .FirstOrDefault(a => a.OriginalKey == FixedKeys.ListFilter);
                    
                    if (serverRef is not null)
                    {
                        // The server action goes through the same overload, with its own fixed
                        // source-list and filtered-list keys.
                        UpgradeListFilterSemantics(
                            serverRef,
                            FixedKeys.ListFilter_SourceList,
                            FixedKeys.ListFilter_FilteredList);
                    }
                }
            }
        }
    }
}
