/*
 * Adds a model folder reference to system server actions and keeps it consistent through reference
 * replacement, cleanup, merge and import, and builds the static property descriptor lists shown
 * for these actions. The _folder field is the shared state: ReplaceReferences and merge reassign
 * it through SetFolder, CleanupReferences clears it directly, and ReferedObjects exposes it. The
 * Folder property also supplies the custom view parent and the prefix of the display name used in
 * references.
 */
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using System;
using ServiceStudio.Verify;
using System.ComponentModel;
using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Framework.ModelFeatures.Extensions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public abstract partial class AbstractSystemServerAction : AbstractSystemAction, IObjectWithModelFolder, IAction, ServiceStudio.Model.Interfaces.IReferer {
            /// <summary>
            /// These static lists are shared by all instances and are built on first use.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Overrides

            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
                base.ReplaceReferences(previousObject, newObject);
                // Acts only when the object being replaced is the current folder; the new object
                // is set through SetFolder with the ReferenceReplaced reason, and a non-folder
                // becomes null through the as cast.
                if (_folder != null && ReferenceEquals(previousObject, _folder)) {
                    SetFolder(newObject as AbstractModelFolder, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject) {
                base.CleanupReferences(previousObject);
                // Requires change tracking to be off, and then clears the folder field directly
                // instead of going through SetFolder.
                OwnerESpace.TrackChanges.MustBeFalse();
                if (_folder != null && ReferenceEquals(previousObject, _folder)) {
                    _folder = null;
                }
            }

            public override IEnumerable<AbstractObject> ReferedObjects {
                get {
                    foreach (var o in base.ReferedObjects) { yield return o; }
                    // The folder is yielded after the base referred objects, and only when one is
                    // set.
                    if (_folder != null) {
                        yield return _folder;
                    }
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                // Raises the folder property update only when the merge actually set the folder.
                if (wasSet(FolderPropertyMetadata)) {
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);

                var foreignAction = (AbstractSystemServerAction) Match.ForeignObject;

                // If the match skips the folder, it is added to the skipped set and the local
                // folder is left as it is.
                if(Match.SkipProperty(FolderPropertyMetadata)) {
                    skippedProperties.Add(FolderPropertyMetadata);
                    return;
                }

                var foreignFolder = foreignAction.Folder;
                // The foreign folder is mapped to its local match. With no foreign folder, or when
                // the local match is a zombie, the action ends up with no folder.
                var localFolder = foreignFolder == null ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(foreignFolder);
                if(localFolder != null && localFolder.IsZombie) {
                    localFolder = null;
                }

                SetFolder(localFolder, SetReason.Merge);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                    // Only imported or merged objects have their folder value coerced; the
                    // previous value is kept by this call.
                    FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

            public override AbstractObject CustomViewParent { get { return Folder; } }

            public override string GetDisplayNameUsedInReference(AbstractObject referer) {
                // For example, folder "Utils" and base name "Run" give "Utils\Run"; without a
                // folder only the base name is used.
                return Folder != null ? Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer) : base.GetDisplayNameUsedInReference(referer);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                // A one-element list holding the Folder descriptor, created on first read.
                get { return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { FolderPropertyDescriptor }); }
            }

            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locks on the type object so that the shared lists are built once. The order
                    // is Description first, then the specific properties, and then
                    // CustomizePropertiesOrder may reorder them.
                    lock(typeof(AbstractSystemServerAction)) {
                        if(inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor> { DescriptionPropertyDescriptor };
                        }

                        if(propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Exposes the action's own LocalVariables sequence to the IAction interface.
            /// </summary>
            ISSSequence<Variables.LocalVariable> IAction.LocalVariables { get { return LocalVariables; } }
            #endregion
        }
    }
}
