/*
 * Defines the wait-for-message node as a set of guarded properties with undo support, plus the
 * descriptor lookups and validation the model uses. Each setter follows the same sequence:
 * normalize the value where it is a string, return early if it is unchanged, then under the write
 * lock record an undo field change, assign the field and raise OnPropertyUpdate. Public properties
 * route their setters through these methods with SetReason.PropertyChanged, and Name can be
 * changed only through SetName. The descriptor list is cached per instance, name lookups fall back
 * to the base class, and validation limits the description length.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Undo;
    using ServiceStudio.Serialization;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using ServiceStudio.Verify;
    using ServiceStudio.Import;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Merge;
    using ServiceStudio.Common;
    using ServiceStudio.UserSettings;
    using BridaNia.Model.Concurrency;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.Commands;
    using static ServiceStudio.Undo.Operations;
    using ServiceStudio.Hashes;
    using BridaNia.Communication;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Scope;


    public static partial class Nodes
    {
        public sealed partial class WaitForMessage :
            AbstractNode,
            ISMSDestinationWithUrl
        {
            /// <summary>
            /// Per-instance cache for Properties; it stays null until the first read, then holds
            /// the materialized array of base descriptors plus this node's descriptors.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Kind

            public override sealed AbstractNodeKind AbstractNodeKind
            {
                get
                {
                    // Every WaitForMessage reports the same shared kind instance rather than
                    // allocating one per node.
                    return AbstractNodeKind<Kind>.Instance;
                }
            }

            #endregion

            #region Methods

            #region Set Methods

            /// <summary>
            /// The value is normalized before the comparison, so an input that normalizes to the
            /// current name makes no change, creates no undo entry and raises no event.
            /// </summary>
            void SetName(string value, global::ServiceStudio.Model.SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (reason == SetReason.PropertyChanged)
                {
                    // Clash resolution runs only for direct edits; a merge, a load or any other
                    // reason keeps the given name even if it clashes.
                    value = NameClash(this, value);
                }

                if (_name != value)
                {
                    // The write lock covers the notification, the undo record, the assignment and
                    // the update event; ExitWriteLock in finally releases it even if one of these
                    // steps throws.
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback is skipped when the owning eSpace sets
                        // SkipOnBeforeNameChange. When it runs, it receives the old Name and the
                        // new value, because _name is not yet assigned at this point.
                        if(!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Recorded before the assignment, while the getter it is given still
                        // returns the old value.
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Raised after the field holds the new value, so handlers see the updated
                        // name.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetDescription(string value, global::ServiceStudio.Model.SetReason reason)
            {
                // Description goes through the newline-normalizing helper, unlike Name, which uses
                // the newline-removing one; no clash check or before-change callback applies.
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_description != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                        _description = value;
                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Boolean and DateTime setters skip normalization and compare the raw value; setting
            /// the current value again returns without taking the lock.
            /// </summary>
            void SetIsFrequentDestination(Boolean value, global::ServiceStudio.Model.SetReason reason)
            {
                if (_isFrequentDestination != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, Boolean>(this, _isFrequentDestinationGetter, _isFrequentDestinationSetter, IsFrequentDestinationPropertyDescriptor.PropertyCSharpType);
                        _isFrequentDestination = value;
                        OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// CreatedBy, LastModifiedBy and LastMergedBy use the same newline-removing
            /// normalization as Name, but have no clash check and no before-change callback.
            /// </summary>
            void SetCreatedBy(string value, global::ServiceStudio.Model.SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetLastModifiedBy(string value, global::ServiceStudio.Model.SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// DateTime equality compares ticks only, so the same tick count with a different Kind
            /// counts as unchanged and records nothing.
            /// </summary>
            void SetLastModifiedDate(DateTime value, global::ServiceStudio.Model.SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetLastMergedBy(string value, global::ServiceStudio.Model.SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetLastMergedDate(DateTime value, global::ServiceStudio.Model.SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<WaitForMessage, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            
            
            
            
            /// <summary>
            /// Read-only here; writes go through SetName, which applies normalization and clash
            /// handling.
            /// </summary>
            public override sealed String Name
            {
                get
                {
                    return _name;
                }
            }

            #endregion

            #endregion

            #region Properties

            #region Read-Only Properties

            #endregion

            /// <summary>
            /// Public entry point for renaming; passing SetReason.PropertyChanged is what makes the
            /// clash check in the private overload run.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Each public setter from here on delegates with SetReason.PropertyChanged, so user
            /// edits get undo entries and update events through the private setters.
            /// </summary>
            public DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }
                set
                {
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }

            public String LastMergedBy
            {
                get
                {
                    return _lastMergedBy;
                }
                set
                {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }

            public DateTime LastModifiedDate
            {
                get
                {
                    return _lastModifiedDate;
                }
                set
                {
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            public String LastModifiedBy
            {
                get
                {
                    return _lastModifiedBy;
                }
                set
                {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }

            public String CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

            public Boolean IsFrequentDestination
            {
                get
                {
                    return _isFrequentDestination;
                }
                set
                {
                    SetIsFrequentDestination(value, SetReason.PropertyChanged);
                }
            }

            public String Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    SetDescription(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region Visitor Implementation

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's WaitForMessage overload.
            /// DebuggerNonUserCode makes the debugger step over these visitor methods.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Enter and exit notifications for recursive visitors; the visitor's enter result is
            /// returned unchanged to the caller.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region IObject Implementation

            /// <summary>
            /// Built on the first read and then reused. Base descriptors come first, followed by
            /// this node's eight, and the result is copied into an array so later reads don't run
            /// the concatenation again.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(
                        new PropertyDescriptor[] {

                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            IsFrequentDestinationPropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this node's eight descriptors in order by exact, case-sensitive name and
            /// returns the first match; any other name goes to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                if (name == DescriptionPropertyDescriptor.Name)
                {
                    return DescriptionPropertyDescriptor;
                }

                if (name == IsFrequentDestinationPropertyDescriptor.Name)
                {
                    return IsFrequentDestinationPropertyDescriptor;
                }

                if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }

                if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }

                if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }

                if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }

                if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Adds this node's check after the base checks: the description is tested against a
            /// limit of 2000 through ValidateMaxLength, and any message is reported through
            /// addMessage.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
            }

            #endregion
        }
    }

}
