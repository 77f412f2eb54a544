/*
 * Gives a generic output parameter a data type reference and a remembered previous type, using the
 * same set-with-undo pattern as the input side. SetType keeps the type's referers in step and
 * keeps a PreviousValue when the type is cleared by a reference replacement, and
 * SetPreviousTypeValue keeps that value registered as a named reference with the owning eSpace.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Types;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {

        public abstract partial class AbstractGenericOutputParameter : AbstractOutputParameter, IOutputParameterSignature, IParameterSignature
        {
            private AbstractType _type;
            private PreviousValue _previousTypeValue;
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The parameter signature's data type is simply the current Type.
            /// </summary>
            ITypeSignature IParameterSignature.DataType => Type;
            #region Abstract Parameter
            public abstract AbstractGenericOutputParameterKind AbstractGenericOutputParameterKind { get; }

            /// <summary>
            /// Sealed so the base kind always follows the subclass's generic output kind.
            /// </summary>
            public sealed override AbstractOutputParameterKind AbstractOutputParameterKind
            {
                get => AbstractGenericOutputParameterKind;
            }

            #endregion Abstract Parameter

            #region DataType

            /// <summary>
            /// Generic Outputparameters also declare a Type. Given that there's no common base class for all the GenericParameters, we need to declare it.
            /// But this attribute needs to do process additional stuff, that's why we use the AddParameterProperty convention and we declared it in the
            /// AbstractGenericOutputParameter class.
            /// </summary>
            private void SetType(AbstractType value, SetReason reason)
            {
                if (_type != value)
                {
                    EnterWriteLock();

                    try
                    {
                        // Computed from the old and new types before the field changes; the
                        // returned actions run last, after the update event.
                        IEnumerable<Action> delayedAction = AbstractType.HandleTypeChange(this, _type, value);

                        AbstractType previousType = _type;
                        Operations.CreateChangeField(this,
                            _typeGetter, _typeSetter,
                            TypePropertyDescriptor.PropertyCSharpType);
                        _type = value;
                        // The new type gains this parameter as a referer and the previous type
                        // loses it.
                        if (_type != null) { _type.AddReferer(this); }
                        if (previousType != null) { previousType.RemoveReferer(this); }

                        if (value == null)
                        {
                            // Only a clear caused by ReferenceReplaced on a live object keeps the
                            // old type as a PreviousValue; other clears leave the current previous
                            // value unchanged.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                PreviousTypeValue = new PreviousValue(this, previousType);
                            }
                        }
                        else
                        {
                            
                            // A concrete type makes the remembered previous value obsolete and
                            // unregisters it.
                            PreviousTypeValue = null;
                        }

                        OnPropertyUpdate(TypePropertyMetadata);

                        if (delayedAction != null)
                        {
                            delayedAction.Apply(a => a());
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion DataType

            private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
            {
                if (_previousTypeValue != value)
                {
                    EnterWriteLock();

                    try
                    {
                        if (_previousTypeValue != null)
                        {
                            // The old value is unregistered before the change and the new one
                            // registered after, so the eSpace registry matches the field.
                            OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                        }
                        Operations.CreateChangeField(this,
                            _previousTypeValueGetter, _previousTypeValueSetter,
                            PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                        _previousTypeValue = value;
                        if (_previousTypeValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                        }

                        OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            public AbstractType Type
            {
                get { return _type; }
                // Public assignments use the PropertyChanged reason, so a null assignment does not
                // create a PreviousValue.
                set { SetType(value, SetReason.PropertyChanged); }
            }

            public PreviousValue PreviousTypeValue {
                get
                {
                    return _previousTypeValue;
                }
                // Only this class and subclasses assign it directly.
                protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
            }
            #region Properties
            #region Exposed Properties

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                        properties = base.Properties.Concat(TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor).ToArray();

                    return properties;
                }
            }
            #endregion Exposed Properties
            #endregion Properties
        }
    }
}
