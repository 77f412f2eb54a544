namespace ServiceStudio.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using C5;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SkiaSharp;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using CrashAPI;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.Plugins;
    using ServiceStudio;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Hashes;
    using ServiceStudio.Import;
    using ServiceStudio.Undo;
    using PluginAPI.DragDrop;
    using PluginAPI.Model;
    using ServiceStudio.Commands;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Scope;
    using static ServiceStudio.Model.Collections;
    using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

    public static partial class Nodes
    {
#region WaitForMessage

        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl
        {
            /// <summary>
            /// Describes the node type to the designer: which properties it has, which child
            /// collections it owns, and its icon.
            /// </summary>
                {
                }
            }

            /// <summary>
            /// Starting values for a new node: empty strings rather than null, and MinValue dates.
            /// These setters raise Updated whenever the value differs from the old one.
            /// </summary>
            protected override void InitAbstractProperties()
            {
                Name = "";
                Description = "";
                IsFrequentDestination = false;
                CreatedBy = "";
                LastModifiedBy = "";
                // The "never set" date is DateTime.MinValue converted to local time. On a machine
                // with a positive UTC offset that is a few hours after MinValue, so compare
                // against the same converted value, not against raw MinValue.
                LastModifiedDate = DateTime.MinValue.ToLocalTime();
                LastMergedBy = "";
                LastMergedDate = DateTime.MinValue.ToLocalTime();
            }
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Name property.
            /// </summary>

#region Collections

            public override IEnumerable<ISSCollection> SSCollections
            {
                get
                {
                    // A collection is reported only when it exists and is not a system structure.
                    // Empty slots stay null until their first add.
                    if (_inputParameters != null && !_inputParameters.FromSystemStructure)
                    {
                        yield return _inputParameters;
                    }
                    if (_localVariables != null && !_localVariables.FromSystemStructure)
                    {
                        yield return _localVariables;
                    }
                    if (_preparation != null && !_preparation.FromSystemStructure)
                    {
                        yield return _preparation;
                    }
                    if (_screenActions != null && !_screenActions.FromSystemStructure)
                    {
                        // This check repeats the one on the backing field through the property
                        // getter. The property only returns the field, so the result is the same.
                        if (!ScreenActions.FromSystemStructure)
                        {
                            yield return ScreenActions;
                        }
                    }
                    // Patterns that were never loaded are left out, so enumerating the collections
                    // does not force the load that the getter would trigger.
                    if (_smsPatternsIsLoaded && _smsPatterns != null && !_smsPatterns.FromSystemStructure)
                    {
                        yield return _smsPatterns;
                    }
                    if (_permissions != null && !_permissions.FromSystemStructure)
                    {
                        // Same repeated check as for ScreenActions. The getter has no side
                        // effects, so it does not change which collections are yielded.
                        if (!Permissions.FromSystemStructure)
                        {
                            yield return Permissions;
                        }
                    }
                    if (_metadata != null && !_metadata.FromSystemStructure)
                    {
                        yield return _metadata;
                    }
                }
            }
#endregion
    

#region Operations

        /// <summary>
        /// Appends to the end of the list. Returns whatever the collection's Add returns.
        /// </summary>
        private bool AddInputParameter(Variables.SerializableInputParameter child, int index)
        {
            // Creates the list on the first add. Before that the field may be null.
            InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);

            return InputParameters.Add(child);
        }

        private bool AddInputParameterCmd(Variables.SerializableInputParameter child)
        {
            // Takes the count before adding, so the index is the new item's position at the end of
            // the list. Reading Count needs InputParameters to exist already, so the Cmd variants
            // assume an earlier creation.
            int indexInParent = InputParameters.Count;
            // The index argument is not used by the add; the item is always appended at the end.
            AddInputParameter(child, indexInParent);

            // Records the add at the captured end position so that undo can find the item again.
            return UpdatedAddOnEndLoadFromBackup(child, InputParametersCollectionMetadata, indexInParent);
        }

        private bool RemoveInputParameter(int indexInParent)
        {
            // Throws if the index is out of range. No check is made here.
            InputParameters.RemoveAt(indexInParent);

            return true;
        }

        private bool RemoveInputParameterCmd(int indexInParent)
        {
            RemoveInputParameter(indexInParent);

            // Reports the removal by position, so that index has to match the one used by undo and
            // redo.
            return AddedRemoveUndoRedoFriendly(InputParametersCollectionMetadata, indexInParent);
        }



        /// <summary>
        /// Same lazy creation and append-at-end pattern as for input parameters.
        /// </summary>
        private bool AddLocalVariable(Variables.LocalVariable child, int index)
        {
            LocalVariables = Collections.Initialize(LocalVariables, this, LocalVariablesCollectionMetadata);

            return LocalVariables.Add(child);
        }

        /// <summary>
        /// The index is taken before the add, which means it is the appended item's position.
        /// </summary>
        private bool AddLocalVariableCmd(Variables.LocalVariable child)
        {
            int indexInParent = LocalVariables.Count;
            AddLocalVariable(child, indexInParent);

            return UpdatedAddOnEndLoadFromBackup(child, LocalVariablesCollectionMetadata, indexInParent);
        }

        private bool RemoveLocalVariable(int indexInParent)
        {
            // Removal is by position, and the index must be valid.
            LocalVariables.RemoveAt(indexInParent);

            return true;
        }

        private bool RemoveLocalVariableCmd(int indexInParent)
        {
            RemoveLocalVariable(indexInParent);

            return AddedRemoveUndoRedoFriendly(LocalVariablesCollectionMetadata, indexInParent);
        }


        private bool AddPreparation(Flows.NonQueueSMSPreparation child, int index)
        {
            // Preparation holds one object, not a list. Adding a second one while one is already
            // set breaks this check.
            DebugExtensions.MustNotBeSet(Preparation);
            Preparation = child;

            return true;
        }

        private bool AddPreparationCmd(Flows.NonQueueSMSPreparation child)
        {
            // Passes -1 because a single-valued child has no position.
            AddPreparation(child, -1);

            // The change is reported at index -1 for the same reason, since there is no list
            // position.
            var propertyValueChangedCommand = UpdatedAdded(PreparationCollectionMetadata, -1);

            return propertyValueChangedCommand;
        }


        /// <summary>
        /// Screen actions sit in an unordered collection, so the index only goes into the change
        /// report.
        /// </summary>
        private bool AddScreenAction(Flows.SMSScreenAction child, int index)
        {
            ScreenActions = Collections.Initialize(ScreenActions, this, ScreenActionsCollectionMetadata);

            return ScreenActions.Add(child);
        }

        private bool AddScreenActionCmd(Flows.SMSScreenAction child)
        {
            // Screen actions and permissions are reported with UpdatedAdded, not the
            // backup-loading variant used for the sequences.
            int indexInParent = ScreenActions.Count;
            AddScreenAction(child, indexInParent);

            return UpdatedAdded(ScreenActionsCollectionMetadata, indexInParent);
        }

        private bool RemoveScreenAction(Flows.SMSScreenAction child)
        {
            // Removes by identity, not by index. The result of Remove is dropped by the Cmd
            // wrapper below.
            return ScreenActions.Remove(child);
        }

        private bool RemoveScreenActionCmd(Flows.SMSScreenAction child)
        {
            RemoveScreenAction(child);

            // Reported with index -1 and the child's key, because this collection is found by key
            // rather than by position.
            return UpdatedRemoved(ScreenActionsCollectionMetadata, -1, child.Key);
        }


        private bool AddSMSPattern(SMSPattern child, int index)
        {
            // Initialize reads SMSPatterns through its getter, so the lazy load runs before the
            // list is created or reused and the new pattern is appended after any stored ones.
            SMSPatterns = Collections.Initialize(SMSPatterns, this, SMSPatternsCollectionMetadata);
            // The loaded flag is set on add only when this feature flag is on. With the flag off,
            // a pattern added to a list that was never read stays out of SSCollections until the
            // list has been loaded.
            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
                _smsPatternsIsLoaded = true;
            }
            return SMSPatterns.Add(child);
        }

        private bool AddSMSPatternCmd(SMSPattern child)
        {
            // Reading SMSPatterns here runs the lazy load first, so the index counts the stored
            // patterns too.
            int indexInParent = SMSPatterns.Count;
            AddSMSPattern(child, indexInParent);

            return UpdatedAddOnEndLoadFromBackup(child, SMSPatternsCollectionMetadata, indexInParent);
        }

        private bool RemoveSMSPattern(int indexInParent)
        {
            // Going through the getter loads the patterns first, so the index refers to the full
            // loaded list.
            SMSPatterns.RemoveAt(indexInParent);

            return true;
        }

        private bool RemoveSMSPatternCmd(int indexInParent)
        {
            RemoveSMSPattern(indexInParent);

            return AddedRemoveUndoRedoFriendly(SMSPatternsCollectionMetadata, indexInParent);
        }


        /// <summary>
        /// Permissions are created lazily the same way as the other collections.
        /// </summary>
        private bool AddPermission(Permission child, int index)
        {
            Permissions = Collections.Initialize(Permissions, this, PermissionsCollectionMetadata);

            return Permissions.Add(child);
        }

        private bool AddPermissionCmd(Permission child)
        {
            int indexInParent = Permissions.Count;
            AddPermission(child, indexInParent);

            return UpdatedAdded(PermissionsCollectionMetadata, indexInParent);
        }

        private bool RemovePermission(Permission child)
        {
            // Removes by identity. An absent permission returns false, yet the Cmd wrapper still
            // records a removal.
            return Permissions.Remove(child);
        }

        private bool RemovePermissionCmd(Permission child)
        {
            RemovePermission(child);

            // Like screen actions, the removal is reported by key with no index.
            return UpdatedRemoved(PermissionsCollectionMetadata, -1, child.Key);
        }



        /// <summary>
        /// Metadata sits in an ordered sequence, so it is removed by index like the other
        /// sequences.
        /// </summary>
        private bool AddMetadata(AbstractMetadata child, int index)
        {
            Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);

            return Metadata.Add(child);
        }

        private bool AddMetadataCmd(AbstractMetadata child)
        {
            // The index is captured before the append so that the reported position matches the
            // item's place.
            int indexInParent = Metadata.Count;
            AddMetadata(child, indexInParent);

            return UpdatedAddOnEndLoadFromBackup(child, MetadataCollectionMetadata, indexInParent);
        }

        private bool RemoveMetadata(int indexInParent)
        {
            Metadata.RemoveAt(indexInParent);

            return true;
        }

        private bool RemoveMetadataCmd(int indexInParent)
        {
            RemoveMetadata(indexInParent);

            return AddedRemoveUndoRedoFriendly(MetadataCollectionMetadata, indexInParent);
        }

#endregion

        }
    }
#endregion

}
