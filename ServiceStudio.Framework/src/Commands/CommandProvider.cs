/*
 * Keeps a static registry of command providers indexed by single interaction types. The static
 * constructor creates an empty set for each type that InteractionType.All splits into. Register
 * adds a provider to the set of every type it applies to, and GetCommandProvidersFor merges the
 * sets for each type in a combined value. Both methods lock on
 * AutoRegistryType.AutoRegistryTypeLock, which is shared with other registries.
 */
using System.Collections.Generic;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public static class CommandProvider
    {
        private static readonly Dictionary<InteractionType, HashSet<ICommandProvider>> commandProviders = [];

        static CommandProvider()
        {
            foreach (InteractionType type in InteractionType.All.Split())
            {
                commandProviders.Add(type, []);
            }
        }

        internal static void Register(ICommandProvider commandProvider)
        {
            commandProvider.MustBe<AutoRegistryType>();

            lock (AutoRegistryType.AutoRegistryTypeLock)
            {
                foreach (InteractionType type in InteractionType.All.Split())
                {
                    if (commandProvider.AppliesTo(type))
                    {
                        // HashSet.Add returns false for a provider that is already in the set, and
                        // that result is passed to AndCheckResult.
                        commandProviders[type].Add(commandProvider).AndCheckResult();
                    }
                }
            }
        }

        internal static IEnumerable<ICommandProvider> GetCommandProvidersFor(InteractionType interactionType)
        {
            lock (AutoRegistryType.AutoRegistryTypeLock)
            {
                // A new set is built on each call, so callers never hold the shared sets. A
                // provider registered under several of the requested types appears only once.
                HashSet<ICommandProvider> commandProvidersList = [];

                foreach (InteractionType type in interactionType.Split())
                {
                    commandProvidersList.AddRange(commandProviders[type]);
                }

                return commandProvidersList;
            }
        }
    }
}
