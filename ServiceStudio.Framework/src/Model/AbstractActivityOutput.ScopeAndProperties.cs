/*
 * Gives activity outputs their scope behaviour and property plumbing. A scope cache and a scope
 * entry subclass plug the output into scope calculation. Only the entry changes behaviour: it
 * makes the output writable only from inside its parent element. Type, PreviousTypeValue and
 * ActivityInput each get a static get/set pair through the public property, a PropertyMetadata
 * record, a default-value function, and a delegate pair on the backing field.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;

using BridaNia.Internal.Db;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractActivityOutput: AbstractOutputParameter
        {
            /// <summary>
            /// Caches the output's top-level scope entries; its AddEntries adds nothing beyond what
            /// the output-parameter cache adds.
            /// </summary>
            protected class AbstractActivityOutputScopeCache: AbstractOutputParameterScopeCache
            {
                private AbstractActivityOutput Owner
                {
                    get
                    {
                        // The cast is unchecked, so an owner of another type would throw
                        // InvalidCastException here.
                        return (AbstractActivityOutput)owner;
                    }
                }

                public AbstractActivityOutputScopeCache(AbstractActivityOutput owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry that represents one output when scope is calculated from the given
            /// context.
            /// </summary>
            protected class AbstractActivityOutputScopeEntry : AbstractOutputParameterScopeEntry
            {
                private AbstractActivityOutput Owner
                {
                    get
                    {
                        return (AbstractActivityOutput)OwnerObject;
                    }
                }

                public AbstractActivityOutputScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActivityOutput owner)
                    : base(parent, context, owner)
                {
                }

                // needed for the iteration to avoid filling the scope holder with a GetList's ListIndex.
                public override bool IsReadOnly
                {
                    get
                    {
                        // The entry is writable only when the context is the output's parent or is
                        // nested inside it; from anywhere else, such as a sibling element, it is
                        // read-only. The parent is looked up again on every check, so the answer
                        // follows the output's current parent.
                        return !this.context.IsOrIsInside(obj => obj == Owner.GetParent());
                    }
                }
            }

            #region Serialization

            #region Properties

            /// <summary>
            /// These property-level accessors go through the public properties, so any logic in
            /// those getters and setters runs, unlike the field delegates below.
            /// </summary>
            private static AbstractConstantDBType GetTypeValue (AbstractActivityOutput obj) {return obj.Type;}
            private static void SetTypeValue (AbstractActivityOutput obj, AbstractConstantDBType val) {obj.Type = val;}
            private static PreviousValue GetPreviousTypeValue (AbstractActivityOutput obj) {return obj.PreviousTypeValue;}
            private static void SetPreviousTypeValue (AbstractActivityOutput obj, PreviousValue val) {obj.PreviousTypeValue = val;}
            private static ActivityInputType GetActivityInput (AbstractActivityOutput obj) {return obj.ActivityInput;}
            private static void SetActivityInput (AbstractActivityOutput obj, ActivityInputType val) {obj.ActivityInput = val;}
            #endregion // Properties

            #region Metadata

            /// <summary>
            /// Type's default comes from the instance's TypeDefaultValue, so it can differ from one
            /// output to another.
            /// </summary>
            private static object GetTypeDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return ((AbstractActivityOutput)obj).TypeDefaultValue;}
            /// <summary>
            /// Metadata record for Type. The name is passed twice, and the remaining flags are
            /// identical in all three records in this file.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// PreviousTypeValue has no default: it is null for every instance.
            /// </summary>
            private static object GetPreviousTypeValueDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return null;}
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The ActivityInput default is cast to object to fit the shared default-value
            /// signature.
            /// </summary>
            private static object GetActivityInputDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return (Object)((AbstractActivityOutput)obj).ActivityInputDefaultValue;}
            public static readonly PropertyMetadata ActivityInputPropertyMetadata = new PropertyMetadata("ActivityInput", "ActivityInput", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            #endregion // Metadata

            #region Accessors

            /// <summary>
            /// These field-level delegates read and write the backing fields directly, skipping the
            /// property getters and setters used above.
            /// </summary>
            private static readonly Func<AbstractActivityOutput, AbstractConstantDBType> _typeGetter = obj => obj._type;
            private static readonly Action<AbstractActivityOutput, AbstractConstantDBType> _typeSetter = (obj, val) => {obj._type = val;};
            private static readonly Func<AbstractActivityOutput, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
            private static readonly Action<AbstractActivityOutput, PreviousValue> _previousTypeValueSetter = (obj, val) => {obj._previousTypeValue = val;};
            private static readonly Func<AbstractActivityOutput, ActivityInputType> _activityInputGetter = obj => obj._activityInput;
            private static readonly Action<AbstractActivityOutput, ActivityInputType> _activityInputSetter = (obj, val) => {obj._activityInput = val;};
            #endregion // Accessors

            #endregion // Serialization
        }
    }
}
