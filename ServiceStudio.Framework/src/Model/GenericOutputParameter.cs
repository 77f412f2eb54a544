/*
 * Exposes GenericOutputParameter through the BridaNia.Model parameter interfaces and holds its
 * audit-field setters. The explicit interface members forward to the model's own Type, Name,
 * Metadata, DefaultValue and Description. Each audit setter returns early when the value is
 * unchanged; otherwise, under the write lock, it records an undoable field change, assigns the
 * field and raises a property update. Public properties route through the same setters, visitor
 * members dispatch to the concrete type, and Properties caches the base descriptors plus five
 * audit descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using ServiceStudio;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using System.Collections;
using ServiceStudio.Commands;
using ServiceStudio.ServerCommunications.API;

using ServiceStudio.Model.Concurrency;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.API.V1;

using IMetadata = BridaNia.Model.IMetadata;
using ISequence = BridaNia.Model.ISequence<BridaNia.Model.IMetadata>;
using ITypeSignature = BridaNia.Model.Types.ITypeSignature;

namespace ServiceStudio.Model {
   public static partial class Variables {
      #region GenericOutputParameter
      public sealed partial class GenericOutputParameter : AbstractGenericOutputParameter, BridaNia.Model.IParameter, BridaNia.Model.IOutputParameter {
         /// <summary>
         /// Per-instance cache of the descriptor list built by Properties.
         /// </summary>
         private IEnumerable<PropertyDescriptor> properties; 
        
         ITypeSignature BridaNia.Model.IParameter.DataType {
            get { return Type; }
            set {
                // TryCast turns the incoming signature into an AbstractType before it replaces
                // Type, and is passed "DataType" as the property name.
                Type = this.TryCast<AbstractType>(value, "DataType");
            }
        }
        
         string BridaNia.Model.IParameter.Name {get {return Name;} set {SetName(value); } }
        
         ISequence BridaNia.Model.IParameter.Metadata {
            // Wraps the live Metadata collection through a getter instead of copying it, and maps
            // each item to itself.
            get { return new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
         }
        
         T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy) {
            // Delegates to the model factory with this parameter as owner, the given name, and
            // managedBy as the single extra argument.
            return API.ModelFactory.Create<T>(this, null, name, new object[]{managedBy});
         }
        
         BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue { get { return DefaultValue; } }
        void BridaNia.Model.IOutputParameter.SetDefaultValue(string value) { SetDefaultValue(value); }
        
         String BridaNia.Model.IOutputParameter.Description {get {return Description;} set {Description = value;} }
      #region Code Analysis
      public sealed override AbstractGenericOutputParameterKind AbstractGenericOutputParameterKind {
         get {
            return AbstractGenericOutputParameterKind<GenericOutputParameter.Kind>.Instance;
         }
      }
      #endregion
      #region Merging properties
      #region CreatedBy
      /// <summary>
      /// Empty strings and new lines are normalized before the comparison, so assigning an
      /// equivalent value makes no change and adds no undo entry. The change is recorded before the
      /// field is written, and the write lock is released in finally even if the update throws.
      /// </summary>
      private void SetCreatedBy(String value, SetReason reason) {
         value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
         if (_createdBy != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<GenericOutputParameter, String>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
               _createdBy = value;
               OnPropertyUpdate(CreatedByPropertyMetadata);
            } finally { ExitWriteLock(); }
         }
      }
      #endregion
      #region LastModifiedBy
      private void SetLastModifiedBy(String value, SetReason reason) {
         value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
         if (_lastModifiedBy != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<GenericOutputParameter, String>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
               _lastModifiedBy = value;
               OnPropertyUpdate(LastModifiedByPropertyMetadata);
            } finally { ExitWriteLock(); }
         }
      }
      #endregion
      #region LastModifiedDate
      /// <summary>
      /// DateTime values are compared as they are, without normalization, unlike the string
      /// setters.
      /// </summary>
      private void SetLastModifiedDate(DateTime value, SetReason reason) {
         if (_lastModifiedDate != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<GenericOutputParameter, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
               _lastModifiedDate = value;
               OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            } finally { ExitWriteLock(); }
         }
      }
      #endregion
      #region LastMergedBy
      private void SetLastMergedBy(String value, SetReason reason) {
         value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
         if (_lastMergedBy != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<GenericOutputParameter, String>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
               _lastMergedBy = value;
               OnPropertyUpdate(LastMergedByPropertyMetadata);
            } finally { ExitWriteLock(); }
         }
      }
      #endregion
      #region LastMergedDate
      private void SetLastMergedDate(DateTime value, SetReason reason) {
         if (_lastMergedDate != value) {
            EnterWriteLock();
            try {
               Operations.CreateChangeField<GenericOutputParameter, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
               _lastMergedDate = value;
               OnPropertyUpdate(LastMergedDatePropertyMetadata);
            } finally { ExitWriteLock(); }
         }
      }
      #endregion
      #endregion
      #region Regular Properties
      #region CreatedBy
      /// <summary>
      /// Hides the base member with new; assignments go through SetCreatedBy, so they are recorded
      /// for undo and raise an update.
      /// </summary>
      new public String CreatedBy { 
         get { return _createdBy; }
         set {
            SetCreatedBy(value, SetReason.PropertyChanged);
         }
      }
      #endregion
      #region LastModifiedBy
      new public String LastModifiedBy { 
         get { return _lastModifiedBy; }
         set {
            SetLastModifiedBy(value, SetReason.PropertyChanged);
         }
      }
      #endregion
      #region LastModifiedDate
      new public DateTime LastModifiedDate { 
         get { return _lastModifiedDate; }
         set {
            SetLastModifiedDate(value, SetReason.PropertyChanged);
         }
      }
      #endregion
      #region LastMergedBy
      new public String LastMergedBy { 
         get { return _lastMergedBy; }
         set {
            SetLastMergedBy(value, SetReason.PropertyChanged);
         }
      }
      #endregion
      #region LastMergedDate
      new public DateTime LastMergedDate { 
         get { return _lastMergedDate; }
         set {
            SetLastMergedDate(value, SetReason.PropertyChanged);
         }
      }
      #endregion
      #endregion
      #region Tree Manipulation
      /// <summary>
      /// Typed view of the parent; the cast throws if the parent does not implement
      /// IParent&lt;GenericOutputParameter&gt;.
      /// </summary>
      public new IParent<GenericOutputParameter> Parent {
         get {
            return (IParent<GenericOutputParameter>)GetParent();
         }
      }
      #endregion    
      #region Visitor Accept Operation
      /// <summary>
      /// The visitor members call the overloads for this concrete type, so visitors pick their
      /// GenericOutputParameter case.
      /// </summary>
      public sealed override void Execute(ParentDependentAction action) {
         action.Execute(Parent, this);
      }
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor) {
         visitor.Visit(this);
      }
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
         return visitor.OnEnter(this);
      }
      [System.Diagnostics.DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
         visitor.OnExit(this);
      }
      #endregion
      #region Model Features
      #region Properties
      #region General Properties
      /// <summary>
      /// Built on first read and kept as an array; base descriptors come first, followed by the
      /// five audit fields in their declared order.
      /// </summary>
      public override IEnumerable<PropertyDescriptor> Properties { 
         get {
            if (properties == null)
               properties = base.Properties.Concat(
                  CreatedByPropertyDescriptor,
                  LastModifiedByPropertyDescriptor,
                  LastModifiedDatePropertyDescriptor,
                  LastMergedByPropertyDescriptor,
                  LastMergedDatePropertyDescriptor
               ).ToArray();
            return properties;
         }
      }
      #endregion
      #endregion
      #endregion
   }
   #endregion
}
}
