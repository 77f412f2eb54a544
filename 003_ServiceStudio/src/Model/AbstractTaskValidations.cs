using System;
using System.Diagnostics;
using System.Linq;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
    #pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
        /// <content>
        /// Represents the public class AbstractTaskValidations from the model
        /// </content>
        public abstract partial class AbstractTaskValidations
        {
            /// <summary>
            /// Cached answer of the HasValidations getter; only meaningful once
            /// _hasValidationsValueIsValid is true or after an explicit set.
            /// </summary>
            private bool _hasValidations;
            /// <summary>
            /// Starts false so the first read recomputes the value. Nothing shown sets it back, so
            /// later reads return the first computed value.
            /// </summary>
            private bool _hasValidationsValueIsValid = false;
            private ISSSequence<Variables.LocalVariable> _localVariables;

            #region Properties
            /// <summary>
            /// Returns the property descriptor of property HasValidations.
            /// </summary>
            public static PropertyDescriptors.BooleanWriteablePropertyDescriptor HasValidationsPropertyDescriptor
            {
                [DebuggerStepThrough]
                get
                {
                    return HasValidationsPropertyMetadata.BooleanWriteableDescriptor;
                }
            }
            /// <summary>
            /// Its getter reads the raw field, so persistence sees the cached value, never a fresh
            /// computation. It is never reported as default, so it is always written.
            /// </summary>
            public static readonly PropertyMetadata HasValidationsPropertyMetadata = new PropertyMetadata("HasValidations", "HasValidations", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Collection of local variables, registered in scope and listed among AppliesTo's
            /// children. It is created lazily on the first added child.
            /// </summary>
            public static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(LocalVariablesCollectionDescriptor,
                                                                                                          delegate (AbstractTaskValidations owner, out ISSSequence<Variables.LocalVariable> seq, out bool isDefault, ref bool __invalid) {
                                                                                                              isDefault = false;
                                                                                                              seq = owner._localVariables;
                                                                                                          },
                                                                                                          delegate (AbstractTaskValidations owner, ISSSequence<Variables.LocalVariable> val) {
                                                                                                              owner._localVariables = val;
                                                                                                          },
                                                                                                          delegate (Variables.LocalVariable x)
                                                                                                          {
                                                                                                              // Marks which local variables come from a system
                                                                                                              // structure.
                                                                                                              return x.FromSystemStructure;
                                                                                                          },
                                                                                                          delegate (AbstractObject owner, AbstractObject child)
                                                                                                          {
                                                                                                              AbstractTaskValidations obj = (AbstractTaskValidations)owner;
                                                                                                              // Creates the sequence on first add, because the
                                                                                                              // field may still be null before any child exists.
                                                                                                              obj.LocalVariables = Collections.Initialize(obj.LocalVariables, obj, LocalVariablesCollectionMetadata);
                                                                                                              // Add must succeed; a failed insert is reported by
                                                                                                              // the debug check instead of passing silently.
                                                                                                              DebugExtensions.AndCheckResult(obj.LocalVariables.Add((Variables.LocalVariable)child));
                                                                                                          },
                                                                                                          delegate (AbstractObject owner, int indexInParent)
                                                                                                          {
                                                                                                              ((AbstractTaskValidations)owner).LocalVariables.RemoveAt(indexInParent);
                                                                                                          }, ModelPropertyDescriptors.PropertyOptions.OptimizePropertyDescriptorAdd | ModelPropertyDescriptors.PropertyOptions.OptimizePropertyDescriptorRemove);
            #endregion

        }
    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
