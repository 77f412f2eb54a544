/*
 * Holds the backing fields for the user action's name, description, function flag and image,
 * together with private setters that share one pattern. Each setter normalizes the input where
 * needed and does nothing when the value is unchanged. Otherwise, under the write lock, it records
 * the change with Operations.CreateChangeField, assigns the field and raises OnPropertyUpdate for
 * that property's metadata, releasing the lock in a finally block even if a step throws.
 */
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Common;
using ServiceStudio.Verify;
using System;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public static partial class Flows {
        /// <summary>
        /// Class used internally to store data about User Action's own properties and methods
        /// </summary>
        public abstract partial class AbstractUserAction : AbstractStandaloneActionFlow,
            IGlobalServerAction, IInputParametersProvider, IDownloadAndOpenTarget, IGlobalExecuteActionTarget, IGlobalExecuteActionClientSideTarget, INonStubTestableAction {

            #region Attributes

            private string _name;

            private string _description;

            private bool _isFunction;

            private byte[] _image;

            #endregion

            #region Getters and setters

            private void SetName(string value, SetReason reason) {
                // Blank values and newlines are normalized before comparing, so a value that
                // differs only in newlines may count as no change.
                value = value.FixEmptyStringAndRemoveNewLines();

				// names must be unique on creation
				if (reason == SetReason.Creation) {
                    // Only at creation is the name passed through NameClash, so renames later can
                    // produce duplicates that verification must handle.
                    value = AbstractObject.NameClash(this, value);
                }
                
                if (_name != value) {
                    EnterWriteLock();
                    try {
                        // The before-change callback receives the old Name and the new value, and
                        // is skipped while the owning module sets SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        
                        // The change is recorded before the field is assigned, while the getter
                        // still returns the old name.
                        Operations.CreateChangeField<AbstractUserAction, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetDescription(string value, SetReason reason) {
                // Newlines in descriptions are normalized, not removed as they are in names.
                value = value.FixEmptyStringAndNormalizeNewLines();

                if (_description != value) {
                    EnterWriteLock();
                    try {
						Operations.CreateChangeField<AbstractUserAction, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetIsFunction(bool value, SetReason reason) {
                // An unchanged flag takes no lock, records no change and raises no update.
                if (_isFunction != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField<AbstractUserAction, bool>(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);
                        _isFunction = value;
                        OnPropertyUpdate(IsFunctionPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            private void SetImage(byte[] value, SetReason reason) {
                // Arrays are compared by reference, so assigning a new array with the same bytes
                // still counts as a change and clears the cached icon.
                if (_image != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField<AbstractUserAction, byte[]>(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
                        _image = value;
                        OnPropertyUpdate(ImagePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            #endregion
        }
    }
}
