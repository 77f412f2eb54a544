/*
 * Supplies the four join-type choices as menu commands for a query condition. Each ChangeJoinType
 * instance carries one join type. It shows as checked when that type matches the condition's
 * current type, and running it sets the condition's type and selects the condition.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.QueryEditor {

  public class QueryConditionCommandProvider : AutoRegistryCommandProvider<QueryConditionCommandProvider> {

    public override bool AppliesTo(InteractionType interactionType) {
      // A bitwise flag test, so a request that combines Menu with other interaction types still
      // applies.
      return (interactionType & InteractionType.Menu) != 0;
    }

    protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter) {
      var cond = target as QueryCondition;
      // Conditions without both a left and a right table get no join menu. Neither does any target
      // that is not a QueryCondition.
      if (cond == null || cond.LeftTable == null || cond.RightTable == null) {
        return Enumerable.Empty<ICommand>();
      }

      var res = new List<ICommand>();

      // The commands are added in the order Right, Full, Left, Inner, and the list is returned in
      // that order.
      res.Add(new ChangeJoinType(BridaNia.Model.Implementation.Enumerations.JoinType.Right));
      res.Add(new ChangeJoinType(BridaNia.Model.Implementation.Enumerations.JoinType.Full));
      res.Add(new ChangeJoinType(BridaNia.Model.Implementation.Enumerations.JoinType.Left));
      res.Add(new ChangeJoinType(BridaNia.Model.Implementation.Enumerations.JoinType.Inner));

      return res;
    }

    ///<summary>
    /// Change the join type of a query condition
    ///</summary>
    [Command(InteractionType.Menu)]
    public sealed class ChangeJoinType : ParameterizedCommand<QueryCondition> {

      /// <summary>
      /// Set once in the constructor, so each instance always applies the same join type.
      /// </summary>
      private readonly BridaNia.Model.Implementation.Enumerations.JoinType joinType;

      public ChangeJoinType(BridaNia.Model.Implementation.Enumerations.JoinType joinType) {
        this.joinType = joinType;
      }

      protected override string GetDisplayName(QueryCondition target, IPresenter targetPresenter) {
        // Doubles every underscore in the display name, so "a_b" becomes "a__b".
        return target.GetJoinTypeDisplayName(joinType).Replace("_", "__");
      }

      protected override void CustomizeInteractionItem(InteractionItem interactionItem, QueryCondition target, IPresenter targetPresenter, InteractionType interactionType) {
        // Only the item whose join type equals the condition's current type is shown checked.
        interactionItem.IsChecked = target.JoinType == joinType;
      }

      protected override CommandResult InnerExecute(QueryCondition cond) {
        cond.JoinType = joinType;
        return CommandResult.Select(cond);
      }
    }
  }
}
