/*
 * Moves a module's reference from one producer module to another according to its isolated flag,
 * or refreshes a reference in place when both keys are the same.
 * ReplaceReferencesForDifferentWorkload first swaps the users reference for the one that matches
 * the flag, then refreshes the system reference if the flag changed. Each swap runs as a command
 * that loads references through a ReferencesManager. It deletes the old reference together with
 * its actions, structures and entities, then renames the matching elements of the new reference so
 * existing expressions bind again. A second command then clears the undo history.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static BridaNia.RuntimeCommon.Constants;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class SwitchReferencesCommands
    {
        /// <summary>
        /// An isolated module gets the users library reference in place of the users reference, and
        /// a module outside isolation gets the reverse; a module without the reference to replace
        /// is left unchanged.
        /// </summary>
        public static void ReplaceUsersReference(ESpace eSpace, IPresenter presenter)
        {
            if (eSpace.IsInIsolated)
            {
                if (eSpace.References.Any(reference => reference.ReferenceKey.Equals(UsersESpaceKey)))
                {
                    SwitchReference(eSpace, presenter, UsersESpaceKey, UsersLibraryEspaceKey);
                }
            }
            else
            {
                if (eSpace.References.Any(reference => reference.ReferenceKey.Equals(UsersLibraryEspaceKey)))
                {
                    SwitchReference(eSpace, presenter, UsersLibraryEspaceKey, UsersESpaceKey);
                }
            }
        }

        /// <summary>
        /// Clearing the flag after the refresh means the refresh runs once per change of the
        /// isolated flag, not on every call.
        /// </summary>
        public static void RefreshSystemReference(ESpace eSpace, IPresenter presenter)
        {
            if (eSpace.IsInIsolatedChanged)
            {
                //Refreshes the System reference by switching it to itself.
                SwitchReference(eSpace, presenter, ServiceCenterESpaceKey, ServiceCenterESpaceKey);
                eSpace.IsInIsolatedChanged = false;
            }
        }

        /// <summary>
        /// The users reference is handled first, so the system refresh sees references that already
        /// match the isolated flag.
        /// </summary>
        public static void ReplaceReferencesForDifferentWorkload(ESpace eSpace, IPresenter presenter)
        {
            ReplaceUsersReference(eSpace, presenter);
            RefreshSystemReference(eSpace, presenter);
        }

        /// <summary>
        /// The switch and the clearing of the undo history run as two separate commands, each with
        /// a fresh presenter context; because the history is cleared after the switch, no undo step
        /// remains that would restore the old reference.
        /// </summary>
        private static void SwitchReference(ESpace eSpace, IPresenter presenter, ObjectKey switchFromKey, ObjectKey switchToKey)
        {
            PresenterContext presenterContext = presenter.GetPresenterContext();
            Command.Execute(presenterContext, $"Switch Reference From {switchFromKey} To {switchToKey} IsInIsolated {eSpace.IsInIsolated}", delegate
            {
                // A true result means the target reference could not be loaded, and the exception
                // aborts the command; otherwise every expression is rebound so its names resolve
                // against the new reference.
                if (TrySwitchReference(presenter.Aggregator(), eSpace, switchFromKey, switchToKey))
                {
                    throw new InvalidOperationException($"Didn't switch {switchFromKey} to {switchToKey} in references, {nameof(eSpace)} IsIsolated = {eSpace.IsInIsolated}");
                }
                eSpace.RebindAllExpressions();
            });
            presenterContext = presenter.GetPresenterContext();
            Command.Execute(presenterContext, $"Switch Reference From {switchFromKey} To {switchToKey} IsInIsolated {eSpace.IsInIsolated}", delegate
            {
                UndoManager.ClearHistory(presenter.Aggregator());
            });
        }

        /// <summary>
        /// Equal keys mean the existing reference is refreshed rather than swapped. The result is
        /// true only when a swap could not find the target reference after loading; a missing
        /// source reference returns false and changes nothing.
        /// </summary>
        internal static bool TrySwitchReference(IAggregatorPresenter aggregatorPresenter, ESpace eSpace, ObjectKey switchFromKey, ObjectKey switchToKey)
        {
            if (switchFromKey == switchToKey)
            {
                return PatchReference(aggregatorPresenter, eSpace, switchFromKey);
            }

            return SwitchReference(aggregatorPresenter, eSpace, switchFromKey, switchToKey);
        }

        private static bool PatchReference(IAggregatorPresenter aggregatorPresenter, ESpace eSpace, ObjectKey switchFromKey)
        {
            // Without a reference under this key there is nothing to refresh.
            var reference = eSpace.References.FirstOrDefault(r => r.ReferenceKey == switchFromKey);
            if (reference == null)
            {
                return false;
            }

            using (ReferencesManager manager = new ReferencesManager(aggregatorPresenter, eSpace))
            {
                // The manager loads the module's current references and then the same reference
                // afresh, refreshes the existing reference from that load, and commits the result
                // under the patch label.
                manager.InitializeReferences(true, default(CancellationToken), out _, null, null, null, null);
                manager.InitializeAddReferences(default(CancellationToken), switchFromKey.ToEnumerable());
                manager.Refresh(reference.Match);
                manager.CommitRefreshReferences(ServiceStudio.Properties.Strings.ApplyPatch);

                // Marks the module as modified; returning false reports no failure to the caller
                // of TrySwitchReference.
                eSpace.SetModified();
                return false;
            }
        }

        /// <summary>
        /// Gives the element of the switched-to reference with the given original name the name the
        /// module used for it, and its hidden flag, so the expressions that refer to that name bind
        /// to it. Names the new reference does not hold are left alone.
        /// </summary>
        private static void SwitchPublicReferencedStructureInExpressions<TElement>(ESpace eSpace, IEnumerable<TElement> switchToElements, string originalName, string name, bool hidden)
            where TElement : ITopLevelReferenceElement
        {
            // Elements are matched by OriginalName, while the local Name is what gets restored;
            // for example, an element with original name Customer that the module called
            // MyCustomer is renamed MyCustomer.
            TElement element = switchToElements.FirstOrDefault(e => e.OriginalName == originalName);
            if (element == null)
            {
                return;
            }
            if (element.AsAbstractObject.Name != name)
            {
                element.SetName(name);
            }
            // Hidden is set even when the name already matched; structures and actions pass false
            // here, and only entities carry over their previous flag.
            element.Hidden = hidden;
        }

        private static bool SwitchReference(IAggregatorPresenter aggregatorPresenter, ESpace eSpace, ObjectKey switchFromKey, ObjectKey switchToKey)
        {
            var reference = eSpace.References.FirstOrDefault(r => r.ReferenceKey == switchFromKey);
            if (reference == null)
            {
                return false;
            }

            using (ReferencesManager manager = new ReferencesManager(aggregatorPresenter, eSpace))
            {
                manager.InitializeReferences(true, default(CancellationToken), out _, null, null, null, null);
                manager.InitializeAddReferences(default(CancellationToken), switchToKey.ToEnumerable());
                // The target is looked up in the manager's loaded copy, because the module itself
                // only holds it if it already referenced it.
                var switchToReference = manager.ReferencesESpace.References.FirstOrDefault(r => r.ReferenceKey == switchToKey);

                // Returning true here tells the caller the swap failed, and it happens before
                // anything has been deleted.
                if (switchToReference == null)
                {
                    return true;
                }

                var switchToReferenceActions = new Dictionary<string, string>();
                var switchToReferenceStructures = new Dictionary<string, string>();
                var switchToReferenceEntities = new Dictionary<string, Pair<string, bool>>();

                // When the module already references the target, the elements it already uses keep
                // their current names, so only elements new to it are recorded for renaming.
                var prevReference = eSpace.References.FirstOrDefault(r => r.ReferenceKey == switchToKey);
                var prevReferenceExists = prevReference != null;

                // ToArray takes a copy because each element is deleted during the loop; before
                // deletion, each element's original name is mapped to its local name.
                reference.ReferenceActions.ToArray().Apply(ra =>
                {
                    if (!prevReferenceExists || !prevReference.ReferenceActions.Any(pra => pra.OriginalName == ra.OriginalName))
                    {
                        switchToReferenceActions.Add(ra.OriginalName, ra.Name);
                    }
                    ra.Delete();
                });

                reference.ReferenceStructures.ToArray().Apply(rs =>
                {
                    if (!prevReferenceExists || !prevReference.ReferenceStructures.Any(prs => prs.OriginalName == rs.OriginalName))
                    {
                        switchToReferenceStructures.Add(rs.OriginalName, rs.Name);
                    }
                    rs.Delete();
                });

                reference.ReferenceEntities.ToArray().Apply(re =>
                {
                    if (!prevReferenceExists || !prevReference.ReferenceEntities.Any(pre => pre.OriginalName == re.OriginalName))
                    {
                        switchToReferenceEntities.Add(re.OriginalName, new Pair<String, Boolean>(re.Name, re.Hidden));
                    }
                    re.Delete();
                });
                // Once its elements are gone, the old reference itself is removed.
                reference.Delete();

                // The new reference's elements then receive the recorded names: structures and
                // actions as visible, and entities with the hidden flag they had before.
                switchToReferenceStructures.Apply(rs => SwitchPublicReferencedStructureInExpressions(eSpace, switchToReference.ReferenceStructures, rs.Key, rs.Value, false));
                switchToReferenceEntities.Apply(rs => SwitchPublicReferencedStructureInExpressions(eSpace, switchToReference.ReferenceEntities, rs.Key, rs.Value.First, rs.Value.Second));
                switchToReferenceActions.Apply(rs => SwitchPublicReferencedStructureInExpressions(eSpace, switchToReference.ReferenceActions, rs.Key, rs.Value, false));

                // As in PatchReference, false here signals success.
                eSpace.SetModified();
                return false;
            }
        }
    }
}
