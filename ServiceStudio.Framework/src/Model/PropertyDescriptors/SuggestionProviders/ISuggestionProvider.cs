/*
 * Declares pluggable sources of predefined values for an object's property, ranked by priority.
 * Each method takes the same object and descriptor pair. PreparePredefinedValues returns a Task,
 * so asynchronous setup can be awaited before the values are read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors.SuggestionProviders
{
    public enum SuggestionProviderPriority
    {
        Low,
        High,
        // chosen: the tree holds no value for this
        Last
    }

    public interface ISuggestionProvider
    {
        SuggestionProviderPriority Priority { get; }

        bool AppliesTo(IObject obj, PropertyDescriptor prop);

        bool HasExtraPredefinedValues(IObject obj, PropertyDescriptor prop);

        Task PreparePredefinedValues(IObject obj, PropertyDescriptor prop);

        /// <summary>
        /// The defaults are passed as a function, so they are computed only if the provider calls
        /// it.
        /// </summary>
        IEnumerable<PropertyDescriptor.PredefinedValue> GetPredefinedValues(IObject obj, PropertyDescriptor prop,
            System.Func<IEnumerable<PropertyDescriptor.PredefinedValue>> getDefaultSuggestions);
    }
}
