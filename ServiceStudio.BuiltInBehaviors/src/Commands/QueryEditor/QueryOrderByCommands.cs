/*
 * Context-menu commands switch a query Order By attribute between ascending and descending sort,
 * then select it. Each can execute only when the attribute holds the opposite direction, so at
 * most one of the two is enabled at a time.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.QueryEditor
{
    public static class QueryOrderByCommands
    {
        [Command(InteractionType.AllEditorContextMenus, "Sort _Ascending", "ServiceStudio.Common/Images/SortAscending.ico")]
        public sealed class SortAscending : AutoRegistryCommand<SortAscending, QueryOrderByAttribute>
        {
            protected override bool InnerCanExecute(QueryOrderByAttribute target)
            {
                // If Sort holds any value other than Descending or Ascending, neither this command
                // nor SortDescending can execute.
                return (target.Sort == BridaNia.Model.Implementation.Enumerations.Sort.Descending);
            }

            protected override CommandResult InnerExecute(QueryOrderByAttribute target)
            {
                QueryOrderByAttribute qo = target;
                // qo is the same object as target, so the change is made in place on the model.
                qo.Sort = BridaNia.Model.Implementation.Enumerations.Sort.Ascending;
                return CommandResult.Select(qo);
            }
        }

        [Command(InteractionType.AllEditorContextMenus, "Sort _Descending", "ServiceStudio.Common/Images/SortDescending.ico")]
        public sealed class SortDescending : AutoRegistryCommand<SortDescending, QueryOrderByAttribute>
        {
            protected override bool InnerCanExecute(QueryOrderByAttribute target)
            {
                return (target.Sort == BridaNia.Model.Implementation.Enumerations.Sort.Ascending);
            }

            protected override CommandResult InnerExecute(QueryOrderByAttribute target)
            {
                QueryOrderByAttribute qo = target;
                qo.Sort = BridaNia.Model.Implementation.Enumerations.Sort.Descending;
                return CommandResult.Select(qo);
            }
        }
    }
}
