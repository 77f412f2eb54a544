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
      /// Scope entry for this action inside a parent scope; all lookup behaviour comes from the
      /// base entry.
      /// </summary>
      private class OnMobileOriginatedMessageScopeEntry:  AbstractSystemServerActionScopeEntry {

        /// <summary>
        /// Typed view of the owning object; the cast holds because the constructor accepts only
        /// this action type.
        /// </summary>
        private global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage Owner => ( global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage)OwnerObject;

        /// <summary>
        /// Parent links this entry into the enclosing scope chain, and context is the object the
        /// lookup is made from.
        /// </summary>
        public OnMobileOriginatedMessageScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, global::ServiceStudio.Model.SystemActions.OnMobileOriginatedMessage owner): base(parent, context, owner) {
        }

      }


    }


  }


}
