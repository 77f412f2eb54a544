/*
 * Sets up the scope cache and scope entry types for a reference checkbox. Both only narrow their
 * owner to ReferenceCheckBox and hand everything else to their parent edit record and validation
 * base classes, so checkbox scopes hold exactly what the base adds.
 */
namespace ServiceStudio.Model
{
  using Scope;

  public static partial class WebWidgets
  {
    public partial class ReferenceCheckBox
    {
      #region Private Classes

      private class ReferenceCheckBoxScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache
      {
        #region Private Properties

        /// <summary>
        /// This hides the base Owner with `new`, so the typed view applies only through this class;
        /// it casts the base `owner` field on every access.
        /// </summary>
        private new ReferenceCheckBox Owner
        {
          get
          {
            return ((ReferenceCheckBox)owner);
          }
        }

        #endregion

        public ReferenceCheckBoxScopeCache(ReferenceCheckBox owner) : base(owner)
        {

        }

        #region Protected Methods

        /// <summary>
        /// No checkbox-specific entries exist, so the override only runs the base population.
        /// </summary>
        protected override void AddEntries()
        {
          base.AddEntries();
        }

        #endregion

      }

      private class ReferenceCheckBoxScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
      {
        #region Private Properties

        private ReferenceCheckBox Owner
        {
          get
          {
            return ((ReferenceCheckBox)OwnerObject);
          }
        }

        #endregion

        /// <summary>
        /// Parent, context and owner pass straight to the base entry, and the typed Owner reads
        /// them back through OwnerObject.
        /// </summary>
        public ReferenceCheckBoxScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceCheckBox owner) : base(parent, context, owner)
        {

        }

      }

      #endregion
    }
  }
}
