/*
 * Declares the hand-written part of AbstractTaskValidations: backing fields for a HasValidations
 * flag and a sequence of local variables, plus the static descriptor and metadata that describe
 * them to the model. The metadata objects are shared with other code. The scope cache passes
 * LocalVariablesCollectionMetadata to AvoidEntry to decide whether local variables join the scope,
 * and AppliesTo's Kind lists both metadata objects among its properties and children.
 */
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
            private bool _hasValidations;
            /// <summary>
            /// Starts false, marking _hasValidations as not yet holding a computed value.
            /// </summary>
            private bool _hasValidationsValueIsValid = false;
            /// <summary>
            /// Starts as an empty sequence rather than null.
            /// </summary>
            private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();

            #region Properties
            /// <summary>
            /// Returns the property descriptor of property HasValidations.
            /// </summary>
            public static PropertyDescriptors.BooleanPropertyDescriptor<AbstractTaskValidations> HasValidationsPropertyDescriptor
            {
                // assigned in the static constructor (ScriptFlows.AbstractTaskValidations.cs)
                [DebuggerStepThrough]
                get;
                // The setter is private, so only code inside this class, here the static
                // constructor, can assign the descriptor.
                private set;
            }
            /// <summary>
            /// Built once when the type is initialized; AppliesTo.Kind.Properties pairs this object
            /// with HasValidationsPropertyDescriptor.
            /// </summary>
            public static readonly PropertyMetadata HasValidationsPropertyMetadata = new PropertyMetadata("HasValidations", "HasValidations", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Left unassigned here; until the static constructor runs it is null.
            /// </summary>
            public static readonly CollectionMetadata LocalVariablesCollectionMetadata; // set by the static constructor (ScriptFlows.AbstractTaskValidations.cs)
            #endregion

        }
    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
