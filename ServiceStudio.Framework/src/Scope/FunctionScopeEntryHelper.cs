/*
 * Implements the call-shaped view of a scope entry: a name, an ordered parameter list, parameter
 * lookup by name or position, a signature string, and a return type. Two constructors wrap an
 * action or script action and build the parameters lazily from its inputs. They rebuild that list
 * whenever the owner's ChildCollectionsViewGeneration changes. The third constructor takes a fixed
 * list with no owner, and that list is never rebuilt. GetType gives a return type only for a
 * function with exactly one output parameter.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Scope
{
    internal sealed partial class FunctionScopeEntryHelper : IFunctionScopeEntry
    {
        #region Properties

        private Func<IEnumerable<IParameterScopeEntry>> getInputParameters;
        private IParameterScopeEntry[] inputParameters;
        /// <summary>
        /// Starts at -1, so the first read of Parameters rebuilds the list unless the owner's
        /// generation is itself -1.
        /// </summary>
        private long inputParametersGeneration = -1;
        private readonly bool isValidConstant;
        private readonly string name;
        private readonly AbstractObject owner;

        #endregion

        #region Constructors

        public FunctionScopeEntryHelper(ScopeEntry parent, IExecuteActionTarget action, AbstractObject context)
        {
            name = action.AsAbstractObject.NameForScope;
            owner = action.AsAbstractObject;
            // Deferred; the projection runs only when Parameters rebuilds, mapping each input to a
            // parameter entry under the given parent and context.
            getInputParameters = () => action.InputParameters.Select(input => input.AsParameterScopeEntry(parent, context));
            isValidConstant = false;
        }
        public FunctionScopeEntryHelper(ScopeEntry parent, IExecuteScriptActionTarget action, AbstractObject context)
        {
            name = action.AsAbstractObject.NameForScope;
            owner = action.AsAbstractObject;
            getInputParameters = () => action.InputParameters.Select(input => input.AsParameterScopeEntry(parent, context));
            isValidConstant = false;
        }
        public FunctionScopeEntryHelper(string name, IEnumerable<IParameterScopeEntry> inputParameters, bool isValidConstant)
        {
            this.name = name;
            // With no owner, Parameters returns this array as it is every time, and
            // getInputParameters stays null and is never called.
            this.owner = null;
            this.inputParameters = inputParameters.ToArray();
            this.isValidConstant = isValidConstant;
        }

        #endregion

        public AbstractType GetType(bool isFunction, IExecuteActionTarget action) { return GetType(isFunction, action.OutputParameters); }
        public AbstractType GetType(bool isFunction, IExecuteScriptActionTarget action) { return GetType(isFunction, action.OutputParameters); }
        /// <summary>
        /// Returns null unless isFunction is set and there is exactly one output parameter; for
        /// example, two outputs give null.
        /// </summary>
        public AbstractType GetType(bool isFunction, IEnumerable<AbstractOutputParameter> outputParameters)
        {
            if (isFunction && outputParameters.IsSingle())
            {
                // The cast throws InvalidCastException if the single output does not implement
                // IObjectWithTypeProperty.
                return ((ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)outputParameters.Single()).Type;
            }
            return null;
        }

        /// <summary>
        /// Runs a case-insensitive linear search over the current Parameters, which may trigger a
        /// rebuild. It returns the first match with its zero-based index, so with duplicate names
        /// the first one wins. When nothing matches it returns null with position -1.
        /// </summary>
        public IParameterScopeEntry LookupParameter(string name, out int position)
        {
            var i = 0;
            foreach (var param in Parameters)
            {
                if (param.AsScopeEntry.Name.EqualsIgnoreCase(name))
                {
                    position = i;
                    return param;
                }
                i++;
            }
            position = -1;
            return null;
        }
        /// <summary>
        /// Returns null for any out-of-range position, negative ones included.
        /// </summary>
        public IParameterScopeEntry LookupParameter(int position) { return Parameters.ElementAtOrDefault(position); }

        public string Signature {
            get {
                // Built from the current Parameters each time, so it picks up a rebuild of the
                // list.
                return name + "(" + Parameters.Select(param => param.AsScopeEntry.Name).StrCat(", ") + ")";
            }
        }

        public IEnumerable<IParameterScopeEntry> Parameters {
            get {
                // A rebuild happens only when an owner exists and its generation has changed since
                // the last build; otherwise the cached array is returned.
                if(owner != null && owner.ChildCollectionsViewGeneration != inputParametersGeneration)
                {
                    inputParametersGeneration = owner.ChildCollectionsViewGeneration;
                    inputParameters = getInputParameters().ToArray();
                }
                return inputParameters;
            }
        }
        public bool IsValidConstant => isValidConstant;
    }
}
