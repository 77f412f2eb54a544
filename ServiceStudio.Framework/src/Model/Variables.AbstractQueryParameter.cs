/*
 * Declares the description, data type and audit fields of a query parameter, and exposes all of
 * its properties to descriptor-based code. Public setters call private Set* methods with
 * SetReason.PropertyChanged. Each audit setter normalises strings where needed, compares with the
 * stored value, and only on a real change takes the write lock to record an undoable change, store
 * the value and raise OnPropertyUpdate. The descriptor list is built once on first use and cached,
 * and name lookup checks names in the same order before falling back to the base class. Validation
 * adds description length, mandatory type and test-value checks to the base checks.
 */
#region Auto Generated code

using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
#pragma warning disable CS0419, CS1574, CS1584, CS1581, CS1580 // No simple way to make the references found by ReSharper be recognized by "sn gendoc"


namespace ServiceStudio.Model
{
    using System;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.ServerCommunications.API;
    using ServiceStudio.Verify;
    using ServiceStudio.Commands;
    using C5;
    using ServiceStudio.WeakReferences;
    using System.Linq;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.UserSettings;
    using Action = System.Action;
    using Math = System.Math;
    
    
    #pragma warning disable CS1591

    public static partial class Variables
    {
        /// <summary>
        /// Represents a query parameter. A query parameter is used in a query to represent a missing value in a compare condition. The purpose is to be able to compare with a different value each time the query is executed.
        /// </summary>
        public abstract partial class AbstractQueryParameter : AbstractVariable,
            IInputParameterWithTestValue,
            IObjectWithTestValue,
            IObjectWithTypeProperty,
            IQueryParameter,
            IParent<AbstractMetadata>
        {
            private string _description;
            private AbstractDatabaseType _type;
            /// <summary>
            /// Cache for Properties; it stays null until the first read builds it.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public string Description
            {
                get
                {
                    return _description;
                }
                set
                {
                    // Assignments are delegated to SetDescription, which decides whether a change
                    // is recorded and notified.
                    SetDescription( value, SetReason.PropertyChanged);
                }
            }
            public AbstractDatabaseType Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    // Like the other setters, this goes through SetType rather than writing _type
                    // directly.
                    SetType( value, SetReason.PropertyChanged);
                }
            }
            public PreviousValue PreviousTypeValue
            {
                get
                {
                    return _previousTypeValue;
                }
                // Only this class and subclasses may assign the previous type value. The getter
                // reads the field declared in the other part of this class.
                protected set
                {
                    SetPreviousTypeValue( value, SetReason.PropertyChanged);
                }
            }

            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                set
                {
                    // Goes through SetCreatedBy, which normalises the text before comparing it.
                    SetCreatedBy( value, SetReason.PropertyChanged);
                }
            }
            public string LastModifiedBy
            {
                get
                {
                    return _lastModifiedBy;
                }
                set
                {
                    SetLastModifiedBy( value, SetReason.PropertyChanged);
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
                    SetLastModifiedDate( value, SetReason.PropertyChanged);
                }
            }
            public string LastMergedBy
            {
                get
                {
                    return _lastMergedBy;
                }
                set
                {
                    SetLastMergedBy( value, SetReason.PropertyChanged);
                }
            }
            public DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }
                set
                {
                    SetLastMergedDate( value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Gets the collection of properties available in this object.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built only when the cache is null. ToArray stores a fixed array, so later
                    // reads do not enumerate base.Properties again. The base descriptors come
                    // first, followed by these nine in this order.
                    if (ReferenceEquals(properties, null))
                        properties = base.Properties.Concat(
                            DescriptionPropertyDescriptor,
                            TypePropertyDescriptor,
                            PreviousTypeValuePropertyDescriptor,
                            TestValuePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor).ToArray();
                    return properties;
                }
            }
            /// <summary>
            /// Gets a property by name
            /// </summary>
            /// <param name="name">Property name</param>
            /// <returns>Return property descriptor object
            /// </returns>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Names are compared with string equality, in the same order as Properties. Any
                // name not matched here is resolved by the base class.
                if (name == DescriptionPropertyDescriptor.Name)
                    return DescriptionPropertyDescriptor;
                else if (name == TypePropertyDescriptor.Name)
                    return TypePropertyDescriptor;
                else if (name == PreviousTypeValuePropertyDescriptor.Name)
                    return PreviousTypeValuePropertyDescriptor;
                else if (name == TestValuePropertyDescriptor.Name)
                    return TestValuePropertyDescriptor;
                else if (name == CreatedByPropertyDescriptor.Name)
                    return CreatedByPropertyDescriptor;
                else if (name == LastModifiedByPropertyDescriptor.Name)
                    return LastModifiedByPropertyDescriptor;
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                    return LastModifiedDatePropertyDescriptor;
                else if (name == LastMergedByPropertyDescriptor.Name)
                    return LastMergedByPropertyDescriptor;
                else if (name == LastMergedDatePropertyDescriptor.Name)
                    return LastMergedDatePropertyDescriptor;
                else
                    return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Descriptions longer than 2000 characters produce a verify message.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                // The mandatory check always runs, but the full type validation runs only for
                // user-visible parameters.
                TypePropertyDescriptor.ValidateMandatory(this, addMessage);
                if (IsUserVisible)
                    TypePropertyDescriptor.Validate(this, addMessage, true);
                TestValuePropertyDescriptor.Validate(this, addMessage);
            }
            private void SetCreatedBy(string value, SetReason reason)
            {
                // Normalising first means the change comparison is made on the stored form. A
                // value that normalises to the current one records no change.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_createdBy != value)
                {
                    // The change is recorded before the field is assigned, so the getter still
                    // yields the old value for undo. The finally block releases the write lock
                    // even if recording or notification throws.
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedBy(string value, SetReason reason)
            {
                // Normalised before comparison, as in SetCreatedBy.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // No normalisation for dates. DateTime equality compares ticks only, so values
                // that differ only in Kind count as unchanged.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastMergedBy(string value, SetReason reason)
            {
                // Same normalise, compare, lock and notify sequence as the other string audit
                // setters.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                // Same tick-based comparison as SetLastModifiedDate before any change is recorded.
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    } finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        }
    }
    #pragma warning restore CS1591
}
#endregion
#pragma warning restore CS0419, CS1574, CS1584, CS1581, CS1580
