/*
 * Describes the property of a script dependency that names its script. A script is offered only if
 * it is not the owner of the dependency itself and no other dependency of that owner already
 * references it. The picker applies the same rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.PropertyDescriptors
{
    public class ScriptDependencyPropertyDescriptor: ReferedByNamePropertyDescriptor<AbstractScriptDependency, AbstractScript>
    {
        public ScriptDependencyPropertyDescriptor(PropertyDescriptorInfo info, Func<AbstractScriptDependency, PropertyMetadata> metadataGetter, Func<AbstractScriptDependency, AbstractScript> propertyGetter, Action<AbstractScriptDependency, AbstractScript> propertySetter, Func<AbstractScriptDependency, PreviousValue> previousValueGetter, Action<AbstractScriptDependency, PreviousValue> previousValueSetter) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter){
        }

        protected override bool ExcludeFromPredefinedValues (AbstractScriptDependency obj, AbstractScript value){
            // The parent must implement IObjectWithScriptDependencies; otherwise the cast throws
            // InvalidCastException.
            return !IsScriptValidInDependencies((IObjectWithScriptDependencies)obj.GetParent(), obj, value);
        }

        public override bool ExcludeFromPicker(IObject obj, IObject value){
            return ExcludeFromPredefinedValues((AbstractScriptDependency)obj, (AbstractScript)value);
        }

        public static bool IsScriptValidInDependencies(IObjectWithScriptDependencies objectWithScriptDependencies, AbstractScriptDependency scriptDependency, AbstractScript script) {
            if (script == objectWithScriptDependencies.AsAbstractObject) {
                return false;
            }
            // Example: if the owner has dependency A referencing script S, S is rejected for a new
            // dependency B but still allowed for A, so A's current value stays in its list. ToList
            // runs the search once before both checks.
            IEnumerable<AbstractScriptDependency> dependenciesThatReferenceThisScript = objectWithScriptDependencies.FindScriptWithoutRecursion(script).ToList();
            return dependenciesThatReferenceThisScript.IsEmpty() || dependenciesThatReferenceThisScript.Contains(scriptDependency);
        }
    }
}
