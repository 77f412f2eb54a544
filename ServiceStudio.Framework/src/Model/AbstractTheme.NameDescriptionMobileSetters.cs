/*
 * Setters for the name, description and mobile flag. Each normalizes the incoming value and does
 * nothing when it equals the stored field; otherwise it takes the write lock, records the change
 * through Operations.CreateChangeField, assigns the field and raises the property update. The lock
 * is released in a finally block, so a throwing callback or notification does not leave it held.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;

namespace ServiceStudio.Model
{
    partial class AbstractTheme
    {
        void SetName(String value, SetReason reason)
        {
            // Normalizing before the comparison means input that differs only in what these fixes
            // alter counts as no change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.AdjustWithinContext)
                value = NameClash(this, value);

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback sees the old and new names before anything is
                    // recorded, unless the owning eSpace suppresses it.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);

                    // The change is recorded before the field is assigned, so the getter it
                    // receives can still read the old value.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        void SetDescription(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        void SetMobile(Boolean value, SetReason reason)
        {
            if (_mobile != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _mobileGetter, _mobileSetter, MobilePropertyDescriptor.PropertyCSharpType);
                    _mobile = value;
                    OnPropertyUpdate(MobilePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
    }
}
