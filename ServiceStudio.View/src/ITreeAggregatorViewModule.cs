/*
 * Contract for a module that groups trees. It raises GetTreeGroups and SelectedTreeChanged.
 * Callers show a tree by group id and tree id, refresh the trees, or start the stars animation for
 * a group.
 */
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITreeAggregatorViewModule
    {
        ITreeAggregatorView View { get; }

        //Events
        event TreeAggregatorViewGetTreeGroupsEventHandler GetTreeGroups;
        event TreeAggregatorViewSelectedTreeChangedEventHandler SelectedTreeChanged;
       
        //Properties
        bool ShowTreeAccessors { set; get; }                

        //Methods
        void DisplayTree(string treeGroupId, string treeId);

        void RefreshTrees();

        void StartStarsAnimation(string treeGroupId);
    }
}
