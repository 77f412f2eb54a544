/*
 * Presents one indexed slot in an object's list of script dependencies, whose value is the script
 * depended on. A slot may be empty, meaning no dependency object exists or it is not loaded.
 * Setting a non-null script on an empty slot first creates the dependency through the owner, and
 * setting null on a filled slot deletes it. The choices offered are the valid scripts of the
 * owner's eSpace, sorted by display name, with a no-value choice added only when the slot is
 * filled. The owner is kept so empty slots can still resolve scope, naming and read-only state.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors
{
    public sealed class ScriptDependencyWrapperPropertyDescriptor : WrapperPropertyDescriptor<IObjectWithScriptDependencies,
        AbstractScriptDependency, AbstractScript>, IChildObjectPropertyDescriptor
    {
        /// <summary>
        /// Kept separately because WrappedObject can be null, and the owner is still needed to
        /// create dependencies and resolve scope.
        /// </summary>
        private readonly IObjectWithScriptDependencies owner;

        /// <summary>
        /// A slot counts as specified only when a dependency exists and is loaded.
        /// </summary>
        private bool IsDependencySpecified => WrappedObject != null && WrappedObject.IsLoaded;

        public ScriptDependencyWrapperPropertyDescriptor(IObjectWithScriptDependencies objectWithScriptDependencies,
            AbstractScriptDependency scriptDependency, PropertyDescriptor scriptDependencyPropertyDescriptor, int index) : base(
            GetPropertyDescriptorInfo(objectWithScriptDependencies, scriptDependency, scriptDependencyPropertyDescriptor, index),
            scriptDependencyPropertyDescriptor, scriptDependency)
        {
            owner = objectWithScriptDependencies;
        }

        private static PropertyDescriptorInfo GetPropertyDescriptorInfo(IObjectWithScriptDependencies owner,
            AbstractScriptDependency scriptDependency, PropertyDescriptor scriptDependencyPropertyDescriptor, int index)
        {
            var original = scriptDependencyPropertyDescriptor.GetDisplayName(scriptDependency);
            string displayName = original;
            bool nonEditableInNull = true;

            // The property name combines the slot index with the wrapped descriptor's name, giving
            // each slot a distinct name.
            return new PropertyDescriptorInfo(scriptDependencyPropertyDescriptor.PropertyType,
                StringResources.LookupString(200599) + index + StringResources.LookupString(200613) +
                scriptDependencyPropertyDescriptor.Name, displayName, null, owner.ScriptDependenciesGroupName, false,
                false, false, nonEditableInNull, nonEditableInNull, true, false, null);
        }

        /// <summary>
        /// An empty slot falls back to the owner for scope.
        /// </summary>
        public override AbstractObject ObjectForScope => WrappedObject ?? owner.AsAbstractObject;

        protected override void OnBeforeSetValue(ref object value)
        {
            var dependencySpecified = IsDependencySpecified;
            // On an empty slot, only a non-null value creates a dependency; setting null there
            // does nothing.
            if (!dependencySpecified)
            {
                var v = value;
                if (v != null)
                {
                    MakeConcrete();
                }
            }
            else if (value == null)
            {
                // Clearing a filled slot deletes the dependency and forgets it, so the slot reads
                // as empty again.
                WrappedObject.Delete();
                WrappedObject = null;
            }
        }

        /// <summary>
        /// Asserts the slot is empty before asking the owner for a new dependency, so calling it on
        /// a filled slot fails rather than adding a second one.
        /// </summary>
        public override void MakeConcrete()
        {
            (!IsDependencySpecified).MustBeTrue();
            WrappedObject = owner.AddNewDependency();
        }

        protected override bool HasPredefinedValuesIgnoringProviders(IObject obj)
        {
            return true;
        }

        protected override IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
        {
            var predefinedValues = ((ICommandTarget) owner).OwnerESpace.GetAllChildrenOfType<AbstractScript>().Where(IsScriptValid).OrderBy(script => script.DisplayName).Select(PredefinedValueForScript);
            // The no-value choice is appended only for a filled slot, since clearing an empty slot
            // has no effect.
            if (!IsDependencySpecified)
            {
                return predefinedValues;
            }
            return predefinedValues.Concat(new[]
            {
                PropertyDescriptor.NoValue
            });
        }

        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex => BridaNia.Model.Implementation.CollectionIndex.ScriptDependency;

        public override bool IsGhostPropertyDescriptor => false;

        /// <summary>
        /// Null is always accepted so that clearing the slot passes conversion.
        /// </summary>
        public override bool CanConvertToModel(IObject obj, object propValue)
        {
            return propValue == null || base.CanConvertToModel(obj, propValue);
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            AbstractScript script;
            // On an empty slot there is no dependency to resolve a name from, so the script is
            // named as referenced from the owner.
            if ((script = propValue as AbstractScript) != null && !IsDependencySpecified)
            {
                return script.GetDisplayNameUsedInReference(owner.AsAbstractObject);
            }
            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        public override bool IsReadOnly(IObject obj)
        {
            // Also read-only whenever the owner cannot take new dependencies, even if the base
            // would allow editing.
            return base.IsReadOnly(obj) || !owner.CanHaveNewDependencies;
        }

        public override string GetDisplayName(IObject obj)
        {
            return (((AbstractObjectKind) AbstractScriptDependencyKind<ScriptDependency.Kind>.Instance).LabelOverrideForCreateOperation ?? StringResources.LookupString(200635)) + StringResources.LookupString(200639) + base.GetDisplayName(obj);
        }

        public override PropertyMetadata GetMetadata(AbstractObject owner)
        {
            return AbstractScriptDependency.DependencyPropertyMetadata;
        }

        /// <summary>
        /// Validity is decided by the shared dependency rule for this owner, taking the current
        /// dependency into account.
        /// </summary>
        private bool IsScriptValid(AbstractScript script)
        {
            return ServiceStudio.Model.PropertyDescriptors.ScriptDependencyPropertyDescriptor.IsScriptValidInDependencies(owner, WrappedObject, script);
        }

        private PropertyDescriptor.PredefinedValue PredefinedValueForScript(AbstractScript script)
        {
            return ToPresenter(ObjectForScope, script);
        }
    }
}
