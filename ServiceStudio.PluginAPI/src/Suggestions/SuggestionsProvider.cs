using System;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI.Common;

namespace ServiceStudio.PluginAPI.Suggestions {
    /// <summary>
    /// Concrete unit that produces suggestions of a given type for applicable objects.
    /// <para>
    /// Plugins can expose implementations of this class to Service-Studio, to provide custom suggestions to be shown 
    /// to users.
    /// </para>
    /// </summary>
    public abstract class SuggestionsProvider : IDiscoverable {

        /// <summary>Type of context this provider applies to.</summary>
        public abstract Type ApplicableType { get; }

        /// <summary>
        /// Registers the provider with PluginProvider as soon as it is constructed.
        /// </summary>
        public SuggestionsProvider() {
            PluginProvider.RegisterSuggestionsProvider(this);
        }
    }

    /// <summary>Base class for concrete suggestion providers.</summary>
    /// <typeparam name="TApplicableType">Type of applicable contexts. Suggestions of this kind will only be offered for
    /// objects (contexts) of this type or for derived types. This is the type of objects on which Service-Studio will 
    /// ask for suggestions.</typeparam>
    /// <typeparam name="TSuggestionType">Type of <see cref="ISuggestion"/> supported by this provider.</typeparam>
    public abstract class SuggestionsProvider<TApplicableType, TSuggestionType> 
        : SuggestionsProvider where TSuggestionType : ISuggestion {

        /// <summary>Name of the provider.</summary>
        public abstract string Name { get; }

        /// <inheritdoc />
        public override Type ApplicableType { get { return typeof (TApplicableType); } }

        /// <summary>Gets suggestions for the given instance. This task should be non-blocking whenever possible.</summary>
        /// <param name="context">The associated context to compute suggestions for.</param>
        /// <param name="log">An action that provider can use to log information. It may be <c>null</c>, in which case
        /// it must not be called.</param>
        /// <param name="workspace">The workspace instance which identifies the module for which to get suggestions.</param>
        /// <returns></returns>
        public abstract Task<Results<TSuggestionType>> GetSuggestionsAsync(TApplicableType context, Action<string> log = null,
            IWorkspace workspace = null);

        /// <summary>
        /// This method performs possibly long-running external operations to prepare the suggestions for the given context.
        /// The implementation can reuse the external states to avoid calling this repeatedly each time
        /// <see cref="GetSuggestionsAsync" /> is called. In addition, some expensive computation results can be cached
        /// if care is taken towards devising conditional execution of the preparation logic and invalidation of those
        /// caches.
        /// </summary>
        /// <param name="context">The associated context to compute suggestions for.</param>
        /// <param name="cancellationToken">A cancellation token to signal cancellation of the running task.</param>
        /// <param name="log">An action that provider can use to log information. It may be <c>null</c>, in which case
        /// it must not be called.</param>
        /// <param name="workspace">The workspace instance which identifies the module for which to get suggestions.</param>
        /// <returns></returns>
        public abstract Task PrepareSuggestions(TApplicableType context, CancellationToken cancellationToken,
            Action<string> log = null, IWorkspace workspace = null);

        /// <summary>
        /// Checks if providers applies to given target.
        /// </summary>
        /// <param name="target">target to evaluate (i.e. this could be a widget in the screen) </param>
        /// <remarks>ApplicableType and target might differ. This allows specifically picking concrete target types,
        /// which is useful for widgets that are all of the same interface type, but some of them need to have
        /// different suggestions.
        /// </remarks>
        /// <returns>True if provider applies to given target.</returns>
        public virtual bool AppliesTo(object target) {
            // By default the provider accepts every target. Override to narrow the choice below
            // ApplicableType.
            return true;
        }

        /// <summary>
        /// Indicates a state change for providers that have conditional suggestions.
        /// </summary>
        public event Action StateChanged;

        /// <summary>
        /// Triggers a state change that will make Service-Studio refresh available suggestions, potentially reflecting
        /// a state change in the provider itself (e.g., after processing some operation).
        /// </summary>
        protected void TriggerStateChanged() {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot cause a null invocation.
            var handler = StateChanged;
            if (handler != null) { handler(); }
        }

    }

    ///<summary>
    /// Base class for concrete suggestion providers. This adds singleton style access to concrete instances.
    /// It is preferred singleton type for this provider, but it is not hard requirement. Certain plugins could
    /// utilize multiple instances of the same provider type when needed.
    ///</summary>
    ///<typeparam name="TConcreteProviderType">Concrete type of provider extending this class.</typeparam>
    ///<see cref="SuggestionsProvider{TApplicableType,TSuggestionType}"/>
    public abstract class SuggestionsProvider<TConcreteProviderType, TApplicableType, TSuggestionType> :
        SuggestionsProvider<TApplicableType, TSuggestionType>
        where TConcreteProviderType : SuggestionsProvider<TConcreteProviderType, TApplicableType, TSuggestionType>, new()
        where TSuggestionType : ISuggestion {

        /// <summary>Singleton instance of the provider.</summary>
        public static readonly TConcreteProviderType Instance = new TConcreteProviderType();
    }
}
