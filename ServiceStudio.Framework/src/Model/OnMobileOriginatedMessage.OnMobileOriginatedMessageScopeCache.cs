#region

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantOverridenMember

// Suppress compiler Warning (CS0108) about hiding the base class inherited member
#pragma warning disable 108
#pragma warning disable 1591
#pragma warning disable 436

#endregion

namespace ServiceStudio.Model {

  public static partial class SystemActions {

    public sealed partial class OnMobileOriginatedMessage: global::ServiceStudio.Model.Flows.AbstractSystemServerAction {


      /// <summary>
      /// Name-scope cache for this action; it adds no names beyond the inherited ones.
      /// </summary>
      private class OnMobileOriginatedMessageScopeCache:  AbstractSystemServerActionScopeCache {

        /// <summary>
        /// Cast is valid because the only constructor takes this action type as its owner.
        /// </summary>
        private global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage Owner => ( global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage)owner;

        public OnMobileOriginatedMessageScopeCache(global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage owner): base(owner) {
        }

        /// <summary>
        /// Kept as an override so entries specific to this action can be added after the inherited
        /// ones.
        /// </summary>
        protected override void AddEntries() {
          base.AddEntries();
        }

      }


    }


  }


}
