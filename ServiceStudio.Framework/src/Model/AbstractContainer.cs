using System.Collections.Generic;
using System.Linq;
using C5;

using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
  /// <summary>
  /// The WebWidgets 
  /// </summary>
      public static partial class WebWidgets {
        /// <summary>
        /// Abstract Container Class
        /// </summary>
        public abstract partial class AbstractContainer: WebWidgets.AbstractTopLevelWidget
        {    
        /// <summary>
        /// Abstract Container Scope Cache Class
        /// </summary>
        protected partial class AbstractContainerScopeCache: WebWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
        {
          /// <summary>
          /// Hides the base Owner with the container type; the cast holds because the constructor
          /// accepts only an AbstractContainer.
          /// </summary>
          private new WebWidgets.AbstractContainer Owner { 
            get { return (WebWidgets.AbstractContainer) owner; } 
          }
          
          public AbstractContainerScopeCache(WebWidgets.AbstractContainer owner): base(owner) {
          }

          /// <summary>
          /// Add entries method
          /// </summary>
          protected override void AddEntries() {
            // Adds no container-specific entries; the cache has exactly the base entries.
            base.AddEntries();
          }
          }

        
        /// <summary>
        /// Abstract Container Scope Entry Class
        /// </summary>
        protected partial class AbstractContainerScopeEntry: WebWidgets.AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
        {
          /// <summary>
          /// Reads OwnerObject rather than a field, and casts it to the container type the
          /// constructor requires.
          /// </summary>
          private new WebWidgets.AbstractContainer Owner { 
            get { return (WebWidgets.AbstractContainer) OwnerObject; } 
          }

          public AbstractContainerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebWidgets.AbstractContainer owner): base(parent, context, owner) {
          }

          /// <summary>
          /// Children of this scope entry, followed by its runtime properties.
          /// </summary>
          protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren() {
            // Runtime properties always come after the base children, so lookups that walk the
            // sequence in order reach inherited entries before "Id".
            return base.GetChildren().Concat(GetRuntimeProperties());
          }

          /// <summary>
          /// Expose the "Id" runtime property.
          /// </summary>
          private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties() {
            // Only one runtime property is exposed, named "Id" and typed as text; each
            // enumeration yields a new entry whose parent is this entry.
            yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Id", true, BridaNia.RuntimeCommon.TypeKind.Text);
          }
        }
        }
      }
    }
