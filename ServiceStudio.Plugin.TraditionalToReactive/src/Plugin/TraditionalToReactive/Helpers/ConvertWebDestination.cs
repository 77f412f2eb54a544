/*
 * Converts the destination of a traditional web node into its reactive equivalent by reusing a
 * matching reactive element or building one, then rewiring the node through delegates supplied by
 * the caller. Import first unwraps a GoToWebDestination, then picks a branch by the exact runtime
 * type. Each branch passes a candidate list, a match predicate and a factory to the local
 * FindMatchingDestination, which assigns the result through setNewDestination. Argument mapping
 * runs next, and deleteDestination runs only when no existing element matched.
 * MapDestinationArguments pairs new arguments with old ones by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;

using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.TraditionalToReactive.Commands;
using ServiceStudio.PluginAPI.Model;

using static ServiceStudio.Plugin.TraditionalToReactive.Helpers.ExtensionMethods;
using IType = ServiceStudio.PluginAPI.Model.IType;

namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    /// <summary>
    /// Holds no state of its own; everything it reads or changes comes in through the parameters
    /// and delegates of each call.
    /// </summary>
    internal static class ConvertWebDestination
    {
        /// <summary>
        /// target is the node being converted and is used to find the enclosing screen, block, flow
        /// and eSpace. preProcess supplies the key maps filled in while references were migrated.
        /// </summary>
        internal static void Import(AbstractObject target, SetPropertyDelegate<IDestination> setNewDestination, MapArgumentsDelegate setNewArguments, DeleteDestinationDelegate deleteDestination, IWebDestination originalDestination, TraditionalEspacePreparer preProcess)
        {
            // The wrapper is replaced by its inner destination, so the type checks below see the
            // actual screen, action, site or event.
            if (originalDestination is GoToWebDestination goToWebDestination)
            {
                originalDestination = goToWebDestination?.Destination;
            }

            // Returns before any delegate runs, so for a null destination nothing is set, mapped
            // or deleted.
            if (originalDestination == null)
            {
                return;
            }

            Type type = originalDestination?.GetType();
            bool needToDelete = false;

            // The comparison is on the exact type, so a subclass of any listed type falls through
            // to the final else and throws, even though the pattern match inside would accept it.
            if (type == typeof(WebScreenAction))
            {
                if (originalDestination is WebScreenAction originalScreenAction)
                {
                    // Screen actions are searched only inside the enclosing reactive screen or
                    // block and match on display name plus parameter count. For example, an
                    // original "Save" with 2 parameters reuses an existing "Save" with 2, but not
                    // one with 3, and in that case a new action is created.
                    needToDelete = FindMatchingDestination<ClientScreenActionFlow>(target.FindParent<ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode>().GetAllChildrenOfType<ClientScreenActionFlow>(),
                    destination => destination.DisplayName == originalScreenAction.DisplayName &&
                    destination.InputParameters.Count() == originalScreenAction.InputParameters.Count(),
                    setNewDestination,
                    () =>
                    {
                        // The factory runs only when no candidate matched, and it creates the
                        // action in the same content node that was searched.
                        ClientScreenActionFlow newDestination = new ClientScreenActionFlow(target.FindParent<ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode>(), originalScreenAction.DisplayName);
                        //Create a screen action to match the parameters of the given web destination.
                        foreach (var argument in originalScreenAction.InputParameters)
                        {
                            // Every parameter is created as Text whatever its original type; only
                            // the name and the mandatory flag are carried over.
                            var inputParameter = new GenericInputParameter(newDestination, argument.Name)
                            {
                                Type = BasicTypes.GetTextType(target.OwnerESpace),
                                IsMandatory = argument.IsMandatory
                            };
                            newDestination.InputParameters.Add(inputParameter);
                        }
                        return newDestination;
                    });
                }
            }
            else if (type == typeof(ServiceStudio.Model.Nodes.WebScreen))
            {
                if (originalDestination is ServiceStudio.Model.Nodes.WebScreen originalScreen)
                {
                    // Unlike actions, screens are searched across the whole eSpace.
                    needToDelete = FindMatchingDestination<ServiceStudio.Model.NRNodes.WebScreen>(target.OwnerESpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>(),
                    destination => destination.DisplayName == originalScreen.DisplayName &&
                    destination.InputParameters.Count() == originalScreen.InputParameters.Count(),
                    setNewDestination,
                    () =>
                    {
                        // The new screen goes into the reactive web flow that has the same name as
                        // the original screen's traditional flow. If no such flow exists, it falls
                        // back to the flow that contains target.
                        var webFlow = target.OwnerESpace.NRWebFlows.FirstOrDefault(wf => wf.Name == originalScreen.FindParent<ServiceStudio.Model.Flows.WebFlow>().Name);
                        ServiceStudio.Model.NRNodes.WebScreen newDestination = new ServiceStudio.Model.NRNodes.WebScreen(webFlow ?? target.FindParent<ServiceStudio.Model.NRFlows.WebFlow>(), originalScreen.DisplayName);
                        //Create a screen to match the parameters of the given web destination.
                        foreach (var argument in originalScreen.InputParameters)
                        {
                            newDestination.CreateInputParameter(argument.Name, (IType)BasicTypes.GetTextType(target.OwnerESpace), argument.IsMandatory);
                        }
                        return newDestination;
                    });
                }
            }
            else if (type == typeof(ServiceStudio.Model.Nodes.WebExternalSite))
            {
                if (originalDestination is ServiceStudio.Model.Nodes.WebExternalSite originalExternalSite)
                {
                    // Besides the usual name and count match, any existing "RedirectToURL" site is
                    // accepted for an original named "ExternalURL", whatever its parameter count.
                    needToDelete = FindMatchingDestination<ServiceStudio.Model.NRNodes.WebExternalSite>(target.OwnerESpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.WebExternalSite>(),
                    destination => (destination.DisplayName == originalExternalSite.DisplayName && destination.InputParameters.Count() == originalExternalSite.InputParameters.Count()) ||
                    (destination.DisplayName == "RedirectToURL" && originalExternalSite.DisplayName == "ExternalURL"),
                    setNewDestination,
                    () =>
                    {
                        var webFlow = target.OwnerESpace.NRWebFlows.FirstOrDefault(wf => wf.Name == originalExternalSite.FindParent<ServiceStudio.Model.Flows.WebFlow>().Name);
                        ServiceStudio.Model.NRNodes.WebExternalSite newDestination = new ServiceStudio.Model.NRNodes.WebExternalSite(webFlow ?? target.FindParent<ServiceStudio.Model.NRFlows.WebFlow>(), originalExternalSite.DisplayName);
                        //Create a web external destination to match the parameters of the given web destination.
                        foreach (var argument in originalExternalSite.InputParameters)
                        {
                            var inputParameter = new ConstantDBInputParameter(newDestination, argument.Name)
                            {
                                Type = BasicTypes.GetTextType(target.OwnerESpace),
                                IsMandatory = argument.IsMandatory
                            };
                            newDestination.InputParameters.Add(inputParameter);
                        }
                        return newDestination;
                    });
                }
            }
            else if (type == typeof(WebBlockCustomEvent))
            {
                if (originalDestination is WebBlockCustomEvent originalyWebBlockCustomEvent)
                {
                    // Custom events are looked up and created only within the reactive web block
                    // that encloses target.
                    needToDelete = FindMatchingDestination<WebBlockCustomEvent>(target.FindParent<ServiceStudio.Model.NRNodes.WebBlock>().GetAllChildrenOfType<WebBlockCustomEvent>(),
                    destination => destination.DisplayName == originalyWebBlockCustomEvent.DisplayName &&
                    destination.InputParameters.Count() == originalyWebBlockCustomEvent.InputParameters.Count(),
                    setNewDestination,
                    () =>
                    {
                        WebBlockCustomEvent newDestination = new WebBlockCustomEvent(target.FindParent<ServiceStudio.Model.NRNodes.WebBlock>(), originalyWebBlockCustomEvent.DisplayName);
                        //Create a event action to match the parameters of the given web destination.
                        foreach (var argument in originalyWebBlockCustomEvent.InputParameters)
                        {
                            var inputParameter = new GenericInputParameter(newDestination, argument.Name)
                            {
                                Type = BasicTypes.GetTextType(target.OwnerESpace),
                                IsMandatory = argument.IsMandatory
                            };
                            newDestination.InputParameters.Add(inputParameter);
                        }
                        return newDestination;
                    });
                }
            }
            else if (type == typeof(ServiceStudio.Model.ReferenceWebScreen))
            {
                if (originalDestination is ServiceStudio.Model.ReferenceWebScreen originalReferenceWebScreen)
                {
                    // Both lookups must succeed. The first maps the reference key found two levels
                    // up to the migrated reference. The second maps the pair of that key and the
                    // screen's original key to the migrated element key.
                    if (preProcess.MigratedReferenceKeyMap.TryGetValue(originalReferenceWebScreen.Parent.Parent.ReferenceKey, out ObjectKey equivalentRef) &&
                        preProcess.MigratedElementsMap.TryGetValue((originalReferenceWebScreen.Parent.Parent.ReferenceKey, originalReferenceWebScreen.OriginalKey), out ObjectKey equivalentElementRef))
                    {
                        // If no reference with that key exists, the search below runs over an
                        // empty sequence and finds nothing.
                        Reference equivalentReference = target.OwnerESpace.References.FirstOrDefault(r => r.ReferenceKey == equivalentRef);

                        // The factory returns null, so when nothing matches setNewDestination is
                        // called with null before the fallback below runs.
                        needToDelete = FindMatchingDestination<ServiceStudio.Model.NewRuntime.ReferenceWebScreen>(equivalentReference?.GetAllChildrenOfType<ServiceStudio.Model.NewRuntime.ReferenceWebScreen>() ?? Enumerable.Empty<ServiceStudio.Model.NewRuntime.ReferenceWebScreen>(),
                          destination => destination.OriginalKey == equivalentElementRef &&
                          destination.InputParameters.Count() == originalReferenceWebScreen.InputParameters.Count(),
                          setNewDestination,
                          () => null);
                    }

                    // This fallback runs only if the migrated reference gave no match. It looks
                    // for a local screen whose key is the mock key recorded for this reference
                    // screen. GetValueOrDefault yields the default key when no mock entry exists.
                    needToDelete = needToDelete ? needToDelete : FindMatchingDestination<ServiceStudio.Model.NRNodes.WebScreen>(target.OwnerESpace.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.WebScreen>(),
                     sc => sc.Key == preProcess.MockReferenceKeyMap.GetValueOrDefault(originalReferenceWebScreen.Key) && sc.InputParameters.Count() == originalReferenceWebScreen.InputParameters.Count(),
                     setNewDestination,
                     () =>
                     {
                         // Stays null for internal references, so setNewDestination receives null
                         // in that case.
                         ServiceStudio.Model.NRNodes.WebScreen destination = null;

                         //We only need to create a local screen if we are trying to point
                         //to an external reference. If we point to the original local screen
                         //we already have an equivalent screen.
                         if (!originalReferenceWebScreen.RefererIsInternalReference())
                         {
                             var webFlow = target.OwnerESpace.NRWebFlows.FirstOrDefault(wf => wf.Name == originalReferenceWebScreen.FindParent<ServiceStudio.Model.Flows.WebFlow>().Name);
                             // Uses the same mock key as the predicate above, but only within the
                             // flow with the matching name. The result is null when that flow or
                             // screen is absent.
                             destination = webFlow?.Nodes.OfType<ServiceStudio.Model.NRNodes.WebScreen>().FirstOrDefault(sc => sc.Key == preProcess.MockReferenceKeyMap.GetValueOrDefault(originalReferenceWebScreen.Key));
                         }
                         return destination;
                     });
                }
            }
            else
            {
                // Thrown before any delegate runs, so an unsupported type leaves the node
                // untouched.
                throw new NotImplementedException($"Destination type '{type}' is not implemented");
            }

            // Called after the destination is set, so the caller's mapping can read the new
            // destination's parameters.
            setNewArguments();

            // deleteDestination runs when FindMatchingDestination reported no existing match,
            // including when the factory created a new element or returned null.
            if (!needToDelete)
            {
                deleteDestination();
            }

            // found is computed before the factory runs, so a created element still counts as not
            // found. setNewDestination is called even when both the search and the factory give
            // null. This parameter shadows the outer delegate; the outer one of IDestination is
            // accepted here through the contravariance of SetPropertyDelegate.
            bool FindMatchingDestination<T>(IEnumerable<T> possibleDestinations, Func<T, bool> destinationSelector, SetPropertyDelegate<T> setNewDestination, Func<T> defaultValue)
            {
                T destination = possibleDestinations.FirstOrDefault(destinationSelector);

                bool found = destination != null;

                destination ??= defaultValue();

                setNewDestination(destination);

                return found;
            }
        }
        /// <summary>
        /// Each new argument takes the value of the first old argument with the same display name,
        /// so later duplicates are ignored. Old arguments with no counterpart are dropped.
        /// </summary>
        internal static void MapDestinationArguments(ISSCollection<Argument> newArguments, ISSCollection<Argument> arguments)
        {
            foreach (var arg in newArguments)
            {
                var match = arguments.Where(a => a.DisplayName == arg.DisplayName).FirstOrDefault();

                AbstractExpression value = match?.Value;

                // Record and list literals are copied structurally by the processor rather than
                // flattened to text.
                if (value is RecordLiteralExpression recordLiteralExpression)
                {
                    ReactiveEspaceWebNodeMethodsProcessor.CopyRecordLiteralExpression(recordLiteralExpression, arg);
                    continue;
                }

                if (value is ListLiteralExpression listLiteralExpression)
                {
                    ReactiveEspaceWebNodeMethodsProcessor.CopyListLiteralExpression(listLiteralExpression, arg);
                    continue;
                }

                // Other values are passed as their expression text. When there is no match or no
                // value, null is passed.
                arg.SetValue(match?.Value?.GetText());
            }
        }

        /// <summary>
        /// Declared contravariant, so a setter for IDestination can stand in for a setter of any
        /// concrete destination type in FindMatchingDestination.
        /// </summary>
        internal delegate void SetPropertyDelegate<in T>(T value);

        /// <summary>
        /// Invoked by Import once, after the new destination has been assigned.
        /// </summary>
        internal delegate void MapArgumentsDelegate();

        /// <summary>
        /// Invoked by Import only when no existing destination matched.
        /// </summary>
        internal delegate void DeleteDestinationDelegate();
    }
}
