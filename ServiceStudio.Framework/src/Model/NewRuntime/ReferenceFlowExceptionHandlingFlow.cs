/*
 * Stores the element's IsAsync flag and exposes it through the model's property, descriptor,
 * visitor and parent APIs. Every write through the public setter goes through SetIsAsync.
 * SetIsAsync takes the write lock, records an undo field change with the static accessor
 * delegates, assigns the field and raises an update event. Properties adds the IsAsync descriptor
 * to the base descriptors and caches the array per instance. GetPropertyByName checks for IsAsync
 * before asking the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using BridaNia.Communication;
using BridaNia.Model.UI;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Collections.Immutable;
using ServiceStudio.Undo;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using BridaNia.MetaModel;

namespace ServiceStudio.Model.NewRuntime
{
    public sealed partial class ReferenceFlowExceptionHandlingFlow    :
         AbstractReferenceFlowExceptionHandlingFlow    ,
         BridaNia.Model.UI.IOnExceptionActionSignature
     {
        /// <summary>
        /// Backing field for IsAsync, also assigned directly by loaders and by the static setter
        /// delegate.
        /// </summary>
        private bool _isAsync;
        /// <summary>
        /// Cached descriptor array for this instance; stays null until Properties is first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        #region Interface.
        #pragma warning disable CS1591

        /// <summary>
        /// Explicit interface members forward to the class's own properties, and the Name setter
        /// goes through SetName.
        /// </summary>
        String IOnExceptionActionSignature.CreatedBy { get { return CreatedBy; } } String IOnExceptionActionSignature.Description { get { return Description; } } String IOnExceptionActionSignature.LastMergedBy { get { return LastMergedBy; } } DateTime IOnExceptionActionSignature.LastMergedDate { get { return LastMergedDate; } } String IOnExceptionActionSignature.LastModifiedBy { get { return LastModifiedBy; } } DateTime IOnExceptionActionSignature.LastModifiedDate { get { return LastModifiedDate; } } String IOnExceptionActionSignature.Name { get { return Name; } set { SetName(value); } }
        /// <summary>
        /// Always returns the singleton Kind of this element.
        /// </summary>
        public sealed override AbstractReferenceFlowExceptionHandlingFlowKind AbstractReferenceFlowExceptionHandlingFlowKind { get { return ReferenceFlowExceptionHandlingFlow.Kind.Instance; } }
        #pragma warning restore CS1591

        #endregion


        internal static PropertyDescriptor IsAsyncPropertyDescriptor { get; }

        /// <summary><para>Is Async</para></summary>
        public bool IsAsync { get { return _isAsync; } set { SetIsAsync(value, SetReason.PropertyChanged); } }

        private void SetIsAsync(bool value, SetReason reason)
        {
            // An equal value returns early with no lock, undo record or event; for example,
            // setting true when the field is already true does nothing.
            if (_isAsync != value)
            {
                EnterWriteLock();
                try
                {
                    // The change is registered with Operations before the field is assigned, with
                    // the static getter and setter delegates and the property's C# type.
                    Operations.CreateChangeField(this, _isAsyncGetter, _isAsyncSetter, IsAsyncPropertyDescriptor.PropertyCSharpType);
                    _isAsync = value;
                    OnPropertyUpdate(IsAsyncPropertyMetadata);  
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Hides the base Parent with a typed view; the cast throws InvalidCastException if the
        /// parent is not a ReferenceWebFlow.
        /// </summary>
        public new ReferenceWebFlow Parent
        {
            get
            {
                return (ReferenceWebFlow)GetParent();
            }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes both the parent and this element to the action.
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on first read and reused after that; ToArray makes the result concrete so
                // the base sequence is not evaluated again.
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        new PropertyDescriptor[] {
                        IsAsyncPropertyDescriptor,
                    }
                    ).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(String name)
        {
            // IsAsync is matched here before the base lookup, because the base class does not hold
            // this descriptor.
            if (name == IsAsyncPropertyDescriptor.Name)
            {
                return IsAsyncPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }
        #region Metadata

        /// <summary>
        /// Static accessors shared by every undo change record for IsAsync; they read and write the
        /// field directly.
        /// </summary>
        private static Func<ReferenceFlowExceptionHandlingFlow, bool> _isAsyncGetter = obj => obj._isAsync;
        private static Action<ReferenceFlowExceptionHandlingFlow, bool> _isAsyncSetter = (obj, val) => obj._isAsync = val;

        /// <summary>
        /// Metadata object that identifies the IsAsync property in serialization, merge and update
        /// calls.
        /// </summary>
        internal static PropertyMetadata IsAsyncPropertyMetadata
        {
            get; set;
        } = new PropertyMetadata("IsAsync", "", false, string.Empty, true, false, false, false, false, true, false, true, false, false, false, false, false, false, null);
        #endregion
    }

}
