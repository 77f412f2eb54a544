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
            public sealed partial class Kind : AbstractNodeKind<Kind>
            {
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // The order here sets the order in which the properties are listed.
                        // Position and disabled state come first, then the named fields, then the
                        // audit fields.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create(NamePropertyDescriptor, NamePropertyMetadata);
                        yield return Pair.Create(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                        yield return Pair.Create(IsFrequentDestinationPropertyDescriptor, IsFrequentDestinationPropertyMetadata);
                        yield return Pair.Create(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // This node type exposes no runtime properties.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // The order of the child collections is fixed here. Links comes first even
                        // though this partial holds no field for it.
                        yield return LinksCollectionMetadata;
                        yield return InputParametersCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                        yield return PreparationCollectionMetadata;
                        yield return ScreenActionsCollectionMetadata;
                        yield return SMSPatternsCollectionMetadata;
                        yield return PermissionsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
                
                static Kind()
                {
                    // The icon is loaded once for the type, not once for each instance.
                    _icon = "ServiceStudio.Framework/Images/WaitForMessage.ico".ToIcon();
                }

                public Kind()
                {
                }

            }

            /// <summary>
            /// Adds the node's input parameters and local variables to the name scope, after the
            /// entries from the base class.
            /// </summary>
            private class WaitForMessageScopeCache : AbstractNodeScopeCache
            {
                private WaitForMessage Owner => (WaitForMessage)owner;

                public WaitForMessageScopeCache(WaitForMessage owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();

                    // Each group is skipped when AvoidEntry excludes its collection. A null
                    // collection would fail in Apply here.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }

                    if (!AvoidEntry(LocalVariablesCollectionMetadata))
                    {
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }

                }
            }

            /// <summary>
            /// Scope entry for this node type. It adds nothing to the base entry except a typed
            /// Owner.
            /// </summary>
            private class WaitForMessageScopeEntry : AbstractNodeScopeEntry
            {
                private WaitForMessage Owner => (WaitForMessage)OwnerObject;

                public WaitForMessageScopeEntry(ScopeEntry parent, AbstractObject context, WaitForMessage owner)
                            : base(parent, context, owner)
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
                        public static PropertyDescriptor NamePropertyDescriptor { get; }
#region Name
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Name property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.Name property.
            /// </summary>
            #endregion
            private string _name;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.Name property.
            /// </summary>
            #endregion

                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Description property.
            /// </summary>
                        public static PropertyDescriptor DescriptionPropertyDescriptor { get; }
#endregion

#region Description
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.Description property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.Description property.
            /// </summary>
            #endregion
            private string _description;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.Description property.
            /// </summary>
            #endregion

                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
                        public static PropertyDescriptor IsFrequentDestinationPropertyDescriptor { get; }
#endregion

#region IsFrequentDestination
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
            private bool _isFrequentDestination;
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.IsFrequentDestination property.
            /// </summary>
            #endregion
#endregion

#region CreatedBy
            private string _createdBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.CreatedBy property.
            /// </summary>
                        public static PropertyDescriptor CreatedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.CreatedBy property.
            /// </summary>
            #endregion
#endregion

#region LastModifiedBy
            private string _lastModifiedBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedBy property.
            /// </summary>
                        public static PropertyDescriptor LastModifiedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastModifiedBy property.
            /// </summary>
            #endregion
#endregion

#region LastModifiedDate
            private DateTime _lastModifiedDate;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedDate property.
            /// </summary>
                        public static PropertyDescriptor LastModifiedDatePropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastModifiedDate property.
            /// </summary>
            #endregion
#endregion

#region LastMergedBy
            private string _lastMergedBy;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedBy property.
            /// </summary>
                        public static PropertyDescriptor LastMergedByPropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastMergedBy property.
            /// </summary>
            #endregion
#endregion

#region LastMergedDate
            private DateTime _lastMergedDate;
                        /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedDate property.
            /// </summary>
                        public static PropertyDescriptor LastMergedDatePropertyDescriptor { get; }
            #region doc
            /// <summary>
            /// Gets the property descriptor of the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets the property metadata of the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
            #region doc
            /// <summary>
            /// Gets or sets the WaitForMessage.LastMergedDate property.
            /// </summary>
            #endregion
#endregion

#region InputParameters

            /// <summary>
            /// Null until the first add. Readers have to allow for that.
            /// </summary>
            public ISSSequence<Variables.SerializableInputParameter> _inputParameters = null;

            
#endregion

#region LocalVariables

            public ISSSequence<Variables.LocalVariable> _localVariables = null;

            
#endregion

#region Preparation

            /// <summary>
            /// A single child kept in a collection slot. Null means no preparation has been added
            /// yet.
            /// </summary>
            public Flows.NonQueueSMSPreparation _preparation = null;

            
#endregion

#region ScreenActions
            public ISSCollection<Flows.SMSScreenAction> _screenActions = null;
#endregion

#region SMSPatterns

            /// <summary>
            /// Filled lazily by the getter below. Code that reads the field directly can see null
            /// or a list that has not been loaded.
            /// </summary>
            public ISSSequence<SMSPattern> _smsPatterns = null;

            private bool _smsPatternsIsLoaded = false;
            private void LoadSMSPatterns(List<SMSPattern> tempCollection)
            {
                foreach (SMSPattern obj in tempCollection)
                {
                    SMSPatterns.Add(obj);
                }
                // Set only after every loaded pattern has been added. Until then the enumeration
                // of collections leaves this list out.
                _smsPatternsIsLoaded = true;
            }
#endregion

#region Permissions
            public ISSCollection<Permission> _permissions = null;
#endregion

#region Metadata

            public ISSSequence<AbstractMetadata> _metadata = null;

            
#endregion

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
