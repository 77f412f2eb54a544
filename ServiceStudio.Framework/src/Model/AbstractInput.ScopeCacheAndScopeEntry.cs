/*
 * Scope cache and scope entry types for input widgets, each a thin subclass of its
 * edit-record-and-validation counterpart that narrows Owner to AbstractInput. The cache's
 * AddEntries only defers to the base, and the entry adds no children, so scope contents match the
 * base types.
 */
using C5;

using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
  /// <summary>
  /// The WebWidgets 
  /// </summary>
      public static partial class WebWidgets {
        /// <summary>
        /// Abstract Input Class
        /// </summary>
        public abstract partial class AbstractInput: WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation
        {    
        /// <summary>
        /// Abstract Input Scope Cache Class
        /// </summary>
        protected partial class AbstractInputScopeCache: WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeCache
        {
          /// <summary>
          /// Hides the inherited Owner by casting the owner field; a non-AbstractInput value there
          /// would throw InvalidCastException.
          /// </summary>
          private new WebWidgets.AbstractInput Owner { 
            get { return (WebWidgets.AbstractInput) owner; } 
          }
          
          public AbstractInputScopeCache(WebWidgets.AbstractInput owner): base(owner) {
          }

          /// <summary>
          /// Add entries method
          /// </summary>
          protected override void AddEntries() {
            // Keeping the base call preserves all entries the parent cache adds; this override
            // contributes none of its own.
            base.AddEntries();
          }
          }

        
        /// <summary>
        /// Abstract Input Scope Entry Class
        /// </summary>
        protected partial class AbstractInputScopeEntry: WebWidgets.AbstractTopLevelWidgetWithParentEditRecordAndValidation.AbstractTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
        {
          /// <summary>
          /// Unlike the cache, this reads OwnerObject rather than an owner field.
          /// </summary>
          private new WebWidgets.AbstractInput Owner { 
            get { return (WebWidgets.AbstractInput) OwnerObject; } 
          }

          public AbstractInputScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.AbstractInput owner): base(parent, context, owner) {
          }
          }
      }
    }
}
