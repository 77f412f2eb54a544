/*
 * Models a generic input parameter with a test value and audit fields recording who created, last
 * modified and last merged it, and when. Every private setter follows the same sequence: normalize
 * strings, return early if the value is unchanged, take the write lock, record the change through
 * Operations.CreateChangeField, assign, raise a property update, and release the lock in finally.
 * The public properties and model API members route through these setters or existing members. The
 * descriptor list extends the base with seven own descriptors, and lookup by name checks those
 * before the base.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation;
using ServiceStudio.ExpressionParser;

namespace ServiceStudio.Model {

    public static partial class Variables {

        public sealed partial class GenericInputParameter: AbstractGenericInputParameter, IInputParameterWithTestValue {
            /// <summary>
            /// Audit fields; string values are stored only after FixEmptyStringAndRemoveNewLines
            /// normalization.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Per-instance cache of the full descriptor list, filled on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            #region Model API V1 implementation

            /// <summary>
            /// Writes cast the incoming signature to AbstractType through TryCast, labelled
            /// "DataType", before assigning Type.
            /// </summary>
            ITypeSignature BridaNia.Model.IParameter.DataType { get { return Type; } set { Type = this.TryCast<AbstractType>(value, "DataType"); } }
            string BridaNia.Model.IParameter.Name { get { return Name; } set { SetName(value); } }

            /// <summary>
            /// Each read builds a new wrapper that receives a delegate to Metadata rather than a
            /// copy of it.
            /// </summary>
            ISequence<IMetadata> BridaNia.Model.IParameter.Metadata {
                get {
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
                        () => Metadata, c => c
                    );
                }
            }
            /// <summary>
            /// Creates the metadata through ModelFactory with this parameter as owner and null as
            /// the second argument.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy) {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }
            bool BridaNia.Model.IInputParameter.IsMandatory { get { return IsMandatory; } set { IsMandatory = value; } }
            void BridaNia.Model.IInputParameter.SetDefaultValue(string value) { SetDefaultValue(value); }
            string BridaNia.Model.IInputParameter.Description { get { return Description; } set { Description = value; } }

            #endregion

            #region SetAPI members

            public sealed override AbstractGenericInputParameterKind AbstractGenericInputParameterKind { get { return AbstractGenericInputParameterKind<Kind>.Instance; } }

            #endregion // SetAPI members

            #region Property setters and getters
            /// <summary>
            /// An unchanged reference does nothing. Otherwise the change is recorded before the
            /// field is assigned, and the update is raised unless SkipPropertyUpdate says to skip
            /// it for this value. The finally block releases the lock even if recording or
            /// notifying throws.
            /// </summary>
            private void SetTestValue(AbstractExpression value, SetReason reason) {
                if (_testValue != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);
                        _testValue = value;
                        if(!SkipPropertyUpdate(value)) OnPropertyUpdate(TestValuePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Normalization happens before the comparison, so a value that differs only in what
            /// normalization removes counts as unchanged and records nothing.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_createdBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastModifiedBy(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastModifiedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        _lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// DateTime values are compared by value without normalization; an equal date raises no
            /// update.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason) {
                if (_lastModifiedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        _lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastMergedBy(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_lastMergedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        _lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            private void SetLastMergedDate(DateTime value, SetReason reason) {
                if (_lastMergedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        _lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Public setters pass SetReason.PropertyChanged to the private setters, which take the
            /// same path as merge-driven writes.
            /// </summary>
            public string CreatedBy { get => _createdBy; set => SetCreatedBy(value, SetReason.PropertyChanged); }
            public string LastModifiedBy { get => _lastModifiedBy; set => SetLastModifiedBy(value, SetReason.PropertyChanged); }
            public DateTime LastModifiedDate { get => _lastModifiedDate; set => SetLastModifiedDate(value, SetReason.PropertyChanged); }
            public string LastMergedBy { get => _lastMergedBy; set => SetLastMergedBy(value, SetReason.PropertyChanged); }
            public DateTime LastMergedDate { get => _lastMergedDate; set => SetLastMergedDate(value, SetReason.PropertyChanged); }
            /// <summary>
            /// A non-null parent that does not implement the typed parent interface makes this cast
            /// throw.
            /// </summary>
            public Interfaces.IParent<GenericInputParameter> Parent { get { return (Interfaces.IParent<GenericInputParameter>)GetParent(); } }
            #endregion

            #region Execute

            /// <summary>
            /// Passes the parent first and this parameter second to the action.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: calls the visitor overload that takes a GenericInputParameter.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override sealed void Accept(Visitor visitor) {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            #endregion

            #region Properties 

            /// <summary>
            /// Base descriptors are followed by the test value and five audit descriptors, copied
            /// to an array once; later reads return that same array even if the base list changes.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    if (properties == null) {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { 
                    TestValuePropertyDescriptor,CreatedByPropertyDescriptor,LastModifiedByPropertyDescriptor,LastModifiedDatePropertyDescriptor,LastMergedByPropertyDescriptor,LastMergedDatePropertyDescriptor
                        }).ToArray();
                            ;
                    }
                    return properties;
                }
            }
            /// <summary>
            /// Checks the six own descriptor names before the base, so an own name shadows a base
            /// one.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == TestValuePropertyDescriptor.Name) return TestValuePropertyDescriptor;
                if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
                if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
                if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
                if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
                if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

#endregion
            /// <summary>
            /// Base validation runs before the test value is validated.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
                TestValuePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// Returns the given type unchanged, so no type is filtered out.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) {
                return type;
            }
            PropertyDescriptor IObjectWithTestValue.TestValuePropertyDescriptor { get { return TestValuePropertyDescriptor; } }
        }

    }
}
