/*
 * Backs a process input with an IParameter view and five undoable authorship fields. The interface
 * members map onto the model's own type, name and metadata. Each public authorship setter calls a
 * private Set method. That method compares the new value with the stored one, takes the write
 * lock, records the old value for undo, writes the field and raises a property update, in that
 * order. Properties appends the five authorship descriptors after the inherited ones. Execute and
 * the visitor methods pass this input, typed as ProcessInput, to the action or visitor.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.ObjectKeys;

using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model {
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;

    public static partial class Variables
    {
        [Skye(InstantiatedInCode=true)]
        public sealed partial class ProcessInput {
            /// <summary>
            /// Holds the value behind CreatedBy. Outside code changes it only through SetCreatedBy,
            /// so every change can be undone.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            /// <summary>
            /// Starts as default(DateTime), which is DateTime.MinValue, until a value is set.
            /// LastMergedDate below works the same way.
            /// </summary>
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Null until Properties is first read, then holds the combined descriptor array.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Reading through the interface returns Type, so both views always show the same
            /// value.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get
                {
                    return this.Type;
                }
                set
                {
                    // The value must cast to AbstractConstantDBType. TryCast receives "DataType"
                    // as the name to report when it does not.
                    this.Type = ((Model.AbstractObject)this).TryCast<AbstractConstantDBType>(value, "DataType");
                }
            }

            /// <summary>
            /// Writes through the interface go to SetName, the same call used by the class's own
            /// name changes.
            /// </summary>
            string BridaNia.Model.IParameter.Name
            {
                get
                {
                    return this.Name;
                }
                set
                {
                    this.SetName(value);
                }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                get
                {
                    // Returns a live wrapper that reads this.Metadata every time it is enumerated,
                    // so later changes show through.
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            /// <summary>
            /// Passes this input, a null second argument and the given name and managedBy to the
            /// model factory, which builds the metadata.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
                       
            #region Overriden Methods
            public sealed override AbstractProcessInputKind AbstractProcessInputKind
            {
                get {
                    // Every ProcessInput returns the same shared kind instance.
                    return AbstractProcessInputKind<Kind>.Instance;
                }
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Empty strings and new lines are normalized first, so equal values after cleanup add
            /// no undo entry or event. The undo record is created before the field changes, inside
            /// the write lock.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old value is captured through the getter before the assignment.
                        // Assigning first would make the undo entry hold the new value, so undo
                        // would restore nothing.
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        // Raised after the write and still under the lock, so listeners read the
                        // new value.
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        // The finally block releases the lock even if undo recording or the update
                        // event throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Works like SetCreatedBy. The != test on strings is ordinal and case-sensitive, so
            /// changing "A" to "a" records an undo step.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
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
            /// Dates are not normalized. Any difference, even in ticks, records an undo step.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // DateTime equality compares only ticks and ignores DateTimeKind. A UTC and a
                // Local value with equal ticks count as unchanged, and nothing is recorded.
                if (_lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same steps as SetCreatedBy, for the last-merged author.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same tick-only comparison as SetLastModifiedDate, so a change of DateTimeKind alone
            /// is not stored.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion  //Private Methods
                        
            #region Public Accessors

            /// <summary>
            /// All five public setters pass SetReason.PropertyChanged and go through the same
            /// compare, lock, record and notify path.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return this._createdBy;
                }
                set
                {
                    this.SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            public string LastModifiedBy
            {
                get
                {
                    return this._lastModifiedBy;
                }
                set
                {
                    this.SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Reads return the field as stored, without conversion between time zones.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get
                {
                    return this._lastModifiedDate;
                }
                set
                {
                    this.SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Normalized the same way as the other author fields before the comparison.
            /// </summary>
            public string LastMergedBy
            {
                get
                {
                    return this._lastMergedBy;
                }
                set
                {
                    this.SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }
            public DateTime LastMergedDate
            {
                get
                {
                    return this._lastMergedDate;
                }
                set
                {
                    this.SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }
            
            /// <summary>
            /// Inputs generated by an event are read-only and skip the move check.
            /// </summary>
            public override bool IsReadOnly => base.IsReadOnly || IsEventGenerated;
            public override bool IgnoreCanMoveCheck => IsEventGenerated;
                        
            public Flows.Process Parent
            {
                // The cast assumes the parent is always a Process. Any other parent throws.
                get { return (Flows.Process)this.GetParent();}
            }
            #endregion //Public Accessors

            /// <summary>
            /// The Parent cast happens before the action runs. A parent that is not a Process
            /// throws here, and the action never starts.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<ProcessInput>(Parent, this);
            }

            /// <summary>
            /// Calling Visit with this selects the visitor's ProcessInput overload at compile time.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// The recursive walk receives the visitor's OnEnter result unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// The matching exit call for the walk, dispatched to the ProcessInput overload.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The base properties are cached on first use, followed by the authorship
                    // fields in a fixed order.
                    if (properties == null)
                    {
                        // ToArray builds the list once, so later reads skip the Concat. The cache
                        // is never cleared, so base properties are read once. If the base returns
                        // N descriptors, the array holds N+5, with CreatedBy through
                        // LastMergedDate at the end.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { CreatedByPropertyDescriptor,
                                                                  LastModifiedByPropertyDescriptor,
                                                                  LastModifiedDatePropertyDescriptor,
                                                                  LastMergedByPropertyDescriptor,
                                                                  LastMergedDatePropertyDescriptor,
                                                            }).ToArray();
                    }
                    // Every read after the first returns the same array instance.
                    return properties;
                }
            }
        }
    }
}
