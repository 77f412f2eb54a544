using System.Collections.Generic;
using ServiceStudio.Scope;


namespace ServiceStudio.Model.Interfaces
{
    // This interface is used to represent a scope entry that have a custom behavior when
    // calculating its parent and its children. Currently this interface is only being used 
    // for "web element parameters", since we need to change the behavior of this scope entries
    // that we want to display to the user as a child of their "sibilings", to display as a child
    // of the parent
    public interface IScopeEntryWithCustomParent
    {
        /// <summary>
        /// The scope entry shown as this entry's parent, which can differ from its actual parent in
        /// scope.
        /// </summary>
        ScopeEntry ViewParent { get; }
        /// <summary>
        /// The entries shown under this entry in the scope view.
        /// </summary>
        IEnumerable<ScopeEntry> ViewChildren { get; }
    }
}
