/*
 * Implements the private setters for the Index and TestValue fields of a reference generic input
 * parameter. Each returns early when the value is unchanged; otherwise it takes the write lock,
 * records the change through Operations.CreateChangeField before assigning, and releases the lock
 * in finally. Index always raises a property update on change, while TestValue does so only when
 * SkipPropertyUpdate allows.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Merge;

#pragma warning disable 618

namespace ServiceStudio.Model
{
  public static partial class Variables
  {

    public sealed partial class ReferenceGenericInputParameter : AbstractGenericInputParameter, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IExtensionReferenceParameter
    {
      #region Properties
      public sealed override AbstractGenericInputParameterKind AbstractGenericInputParameterKind { get { return AbstractGenericInputParameterKind<Kind>.Instance; } }     

      /// <summary>
      /// Index compares by value, so setting the same number, for example 3 over 3, does nothing.
      /// </summary>
      private void SetIndex(int value, SetReason reason)
      {
        if (_index != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _indexGetter, _indexSetter, IndexPropertyDescriptor.PropertyCSharpType);

            _index = value;
            OnPropertyUpdate(IndexPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }



      /// <summary>
      /// TestValue compares by reference: a different expression object with identical content
      /// still counts as a change, while null over null does nothing.
      /// </summary>
      private void SetTestValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
      {
        if (!ReferenceEquals(_testValue, value))
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);

            _testValue = value;
            // The field is assigned and the change recorded even when SkipPropertyUpdate
            // suppresses the event for this value.
            if (!SkipPropertyUpdate(value))
            {
              OnPropertyUpdate(TestValuePropertyMetadata);
            }
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }


      #endregion
    }
  }
}
