/*
 * Adds a help menu command that, after a successful login, lets the user choose which entry eSpace
 * runs for the active module. It fetches entry eSpaces from the server and builds a list with the
 * active module's own entries first. It then stores the default choice from DebuggerManager and
 * opens a selection dialog whose confirmation stores the chosen entry.
 */
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.View;
using ServiceStudio.ServerCommunications.API;
using BridaNia.Communication.Identity.Exceptions;
using System.Collections.Generic;
using ServiceStudio.Presenter;

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.HelpMenu)]
    public sealed class SelectEntryESpace : ServerCommand<SelectEntryESpace, IAggregatorPresenter>
    {
        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            return "Run entry eSpace";
        }

        protected override bool InnerCanExecute(IAggregatorPresenter target)
        {
            return target.ActiveESpace != null;
        }

        protected override CommandResult? InnerExecute(IAggregatorPresenter target)
        {
            // Check if user is logged
            if (ServerOperations.Login(target, null))
            {
                IEnumerable<EntryESpace> entryESpaceList = Enumerable.Empty<EntryESpace>();
                bool debuggerNotSupported;
                try
                {
                    // A communication failure shows the platform server message and ends the
                    // command, while an unsupported debugger ends it silently.
                    entryESpaceList = DebuggerManager.GetEntryESpaces(
                        target,
                        true,
                        out debuggerNotSupported);
                }
                catch (CommunicationException e)
                {
                    Runtime.Instance.ShowPlatformServerMessage(target, e.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo));
                    return null;
                }

                if (debuggerNotSupported)
                {
                    return null;
                }

                string? existingEntryESpaceKey = target.EntryPointsList.GetEntryESpaceKeyFor(target.ActiveESpace)?.ToString();
                List<EntryESpace> eSpaceList = GetEntryESpacesAssociatedWithTheEspace(target.ActiveESpace, entryESpaceList);

                var eSpaceSelected = DebuggerManager.GetEntryESpace(target, eSpaceList);

                // Keys are compared as strings, so two null keys count as equal. The preselected
                // entry is stored before the dialog opens, so it stays set even if the dialog
                // callback never runs.
                if (existingEntryESpaceKey != eSpaceSelected.Key?.ToString())
                {
                    SetEntryESpace(target, eSpaceSelected, eSpaceList);
                }

                SelectItemDialogHelper.ShowSelectItemDialog(
                    target,
                    StringResources.LookupString(277551),
                    "Select the eSpace to run",
                    StringResources.LookupString(277568),
                    "Run",
                    eSpaceList.Select(item => item.AsViewItem()),
                    eSpaceSelected.AsViewItem(),
                    viewItem =>
                    {
                        // The choice is matched only against the server list, not the combined
                        // list. A key not found there gives null, which SetEntryESpace replaces
                        // with an entry created from the active eSpace.
                        var newESpaceSelected = entryESpaceList.FirstOrDefault(x => x.Key.ToString() == viewItem.key);
                        SetEntryESpace(target, newESpaceSelected, eSpaceList);
                    },
                    null);
            }
            return null;
        }

        private static void SetEntryESpace(IAggregatorPresenter target, EntryESpace? entryEspace, IEnumerable<EntryESpace>? entryESpaceList = null)
        {
            // Falls back to a fresh entry for the active eSpace when none is given.
            DebuggerManager.SetEntryESpace(target, entryEspace ?? DebuggerManager.CreateEntryESpace(target.ActiveESpace), true, entryESpaceList);
        }

        private static List<EntryESpace> GetEntryESpacesAssociatedWithTheEspace(ESpace selectedESpace, IEnumerable<EntryESpace> entryESpaceList)
        {
            var entryESpacesForESpace = DebuggerManager.CreateEntryESpaceList(selectedESpace);

            // Server entries are appended after the module's own, so the module's entries come
            // first in the dialog.
            entryESpacesForESpace.AddRange(entryESpaceList);

            return entryESpacesForESpace;
        }
    }
}
