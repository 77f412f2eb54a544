/*
 * Base class for suggestion providers, using the curiously recurring generic pattern. Each
 * instance registers itself with SuggestionProvider when it is constructed. The untyped
 * ISuggestionProvider methods cast the object and descriptor to the concrete types and forward
 * them to typed overloads that subclasses implement or override. Only AppliesTo checks those
 * types. The other methods use as casts and pass null for a mismatched type, so they rely on
 * SuggestionProvider calling them only for providers whose AppliesTo returned true.
 */
using static global::ServiceStudio.Model.ScriptNodes;
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors.SuggestionProviders {
    public abstract class AutoRegistrySuggestionProvider<ConcreteSuggestionProvider, ObjectType, PropertyDescriptorType> : AutoRegistryType<ConcreteSuggestionProvider>, ISuggestionProvider
        where ObjectType : class, IObject
        where PropertyDescriptorType : PropertyDescriptor
        where ConcreteSuggestionProvider : AutoRegistrySuggestionProvider<ConcreteSuggestionProvider, ObjectType, PropertyDescriptorType>, new()
    {
        protected abstract bool AppliesTo(ObjectType obj, PropertyDescriptorType prop);

        protected abstract IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(ObjectType obj, PropertyDescriptorType prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions);

        /// <summary>
        /// Providers are tried in descending priority. Overriding this moves a provider ahead of
        /// the default Low ones.
        /// </summary>
        public virtual SuggestionProviderPriority Priority => SuggestionProviderPriority.Low;

        /// <summary>
        /// Registration happens for every instance created, so each new instance is added to the
        /// shared registry.
        /// </summary>
        protected AutoRegistrySuggestionProvider() => SuggestionProvider.Register(this);

        /// <summary>
        /// Returns false when either argument is not of the expected type, before the typed check
        /// runs.
        /// </summary>
        public bool AppliesTo(IObject obj, PropertyDescriptor prop) => obj is ObjectType objCast && prop is PropertyDescriptorType propCast && this.AppliesTo(objCast, propCast);

        public bool HasExtraPredefinedValues(IObject obj, PropertyDescriptor prop) => this.HasExtraPredefinedValues(obj as ObjectType, prop as PropertyDescriptorType);
        protected virtual bool HasExtraPredefinedValues(ObjectType obj, PropertyDescriptorType prop) => false;

        public IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(IObject obj, PropertyDescriptor prop, Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions) => this.GetPredefinedValues(obj as ObjectType, prop as PropertyDescriptorType, getDefaultSuggestions);

        public System.Threading.Tasks.Task PreparePredefinedValues(IObject obj, PropertyDescriptor prop) => this.PreparePredefinedValues(obj as ObjectType, prop as PropertyDescriptorType);
        protected virtual System.Threading.Tasks.Task PreparePredefinedValues(ObjectType obj, PropertyDescriptorType prop) => System.Threading.Tasks.Task.CompletedTask;
    }
}
