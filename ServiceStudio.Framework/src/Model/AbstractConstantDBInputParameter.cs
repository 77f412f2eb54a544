/*
 * Gives input parameters that carry a constant database type their scope behaviour and property
 * plumbing. A scope cache and a scope entry subclass register the parameter in scope calculation
 * without changing any inherited behaviour. Description, Type and PreviousTypeValue each get a
 * static get/set pair through the public property, a PropertyMetadata record, a default-value
 * function and a delegate pair on the backing field.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;

using ServiceStudio.Commands;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractConstantDBInputParameter: AbstractInputParameter
        {
           

            /// <summary>
            /// Caches the parameter's top-level scope entries; its AddEntries only defers to the
            /// input-parameter cache.
            /// </summary>
            protected class AbstractConstantDBInputParameterScopeCache : AbstractInputParameterScopeCache
            {
                private AbstractConstantDBInputParameter Owner
                {
                    get
                    {
                        // The cast is unchecked, so an owner of another type would throw
                        // InvalidCastException.
                        return (AbstractConstantDBInputParameter)owner;
                    }
                }

                public AbstractConstantDBInputParameterScopeCache(AbstractConstantDBInputParameter owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for the parameter; it overrides nothing, so it behaves exactly like the
            /// input-parameter entry, including its IsReadOnly rule.
            /// </summary>
            protected class AbstractConstantDBInputParameterScopeEntry : AbstractInputParameterScopeEntry
            {
                private AbstractConstantDBInputParameter Owner
                {
                    get
                    {
                        return (AbstractConstantDBInputParameter)OwnerObject;
                    }
                }

                public AbstractConstantDBInputParameterScopeEntry(ScopeEntry parent, AbstractObject context, AbstractConstantDBInputParameter owner)
                    : base(parent, context, owner)
                {
                }
            }

            #region Serialization

            #region Properties

            /// <summary>
            /// These property-level accessors go through the public properties, so any getter or
            /// setter logic runs, unlike the field delegates further down.
            /// </summary>
            private static string GetDescription (AbstractConstantDBInputParameter obj) {return obj.Description;}
            private static void SetDescription (AbstractConstantDBInputParameter obj, string val) {obj.Description = val;}
            private static AbstractConstantDBType GetTypeValue (AbstractConstantDBInputParameter obj) {return obj.Type;}
            private static void SetTypeValue (AbstractConstantDBInputParameter obj, AbstractConstantDBType val) {obj.Type = val;}
            private static PreviousValue GetPreviousTypeValue (AbstractConstantDBInputParameter obj) {return obj.PreviousTypeValue;}
            private static void SetPreviousTypeValue (AbstractConstantDBInputParameter obj, PreviousValue val) {obj.PreviousTypeValue = val;}
            #endregion // Properties

            #region Metadata

            /// <summary>
            /// Description defaults to null for every instance.
            /// </summary>
            private static object GetDescriptionDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return null;}
            /// <summary>
            /// Metadata record for Description. The name is passed twice, and the flags match the
            /// other two records in this file.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// Type's default comes from the instance's TypeDefaultValue, so it can vary from one
            /// parameter to another.
            /// </summary>
            private static object GetTypeDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return ((AbstractConstantDBInputParameter)obj).TypeDefaultValue;}
            /// <summary>
            /// Declared with new, it hides an inherited static TypePropertyMetadata. Code that
            /// names the base class gets the base record, and code that names this class gets this
            /// one.
            /// </summary>
            public static new readonly PropertyMetadata TypePropertyMetadata = new PropertyMetadata("Type", "Type", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// PreviousTypeValue has no default: it is always null.
            /// </summary>
            private static object GetPreviousTypeValueDefaultValue (global::ServiceStudio.Model.Interfaces.IObject obj) {return null;}
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "PreviousTypeValue", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            #endregion // Metadata

            #region Accessors

            /// <summary>
            /// These field-level delegates read and write the backing fields directly, bypassing
            /// the property getters and setters above.
            /// </summary>
            private static readonly Func<AbstractConstantDBInputParameter, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<AbstractConstantDBInputParameter, string> _descriptionSetter = (obj, val) => {obj._description = val;};
            private static readonly Func<AbstractConstantDBInputParameter, AbstractConstantDBType> _typeGetter = obj => obj._type;
            private static readonly Action<AbstractConstantDBInputParameter, AbstractConstantDBType> _typeSetter = (obj, val) => {obj._type = val;};
            private static readonly Func<AbstractConstantDBInputParameter, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;
            private static readonly Action<AbstractConstantDBInputParameter, PreviousValue> _previousTypeValueSetter = (obj, val) => {obj._previousTypeValue = val;};
            #endregion // Accessors

            #endregion // Serialization
        }
    }
}
