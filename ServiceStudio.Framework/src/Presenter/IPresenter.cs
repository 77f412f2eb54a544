using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Possible context values for a presenter <see cref="IPresenter.MergeContext"/> property.
    /// </summary>
    /// <remarks>
    /// If <see cref="LocalPresenter"/>, the presenter is specific for the local e-space. This is
    /// the default and should suffice for most scenarios.
    /// 
    /// If <see cref="ForeignPresenter"/>, the presenter represents an object from another e-space,
    /// which only exists within the context of a merge editor. In a merge editor, one e-space is
    /// designated as local, and the other as the foreign e-space. The foreign e-space should also
    /// contain these same merge presenters in a read-only mode.
    /// </remarks>
    public enum MergeContext {
        /// <summary>
        /// None is the default, used for presenters outside any merge.
        /// </summary>
        None,
        LocalPresenter,
        ForeignPresenter,
        // chosen: the tree holds no value for this
        ContentWithoutMeta,
        Devel,
        FIND,
        ForMerge,
        MergeLastVersion,
        MergeSingles,
        MergeUnit,
        Subscreen,
        UseTool
    }

    /// <summary>
    /// Node of the presenter tree: parent and children, commands, merge context and view refresh.
    /// </summary>
    public interface IPresenter : IBasePresenter {

        /// <summary> Indicates whether this presenter can display content of type (class) AbstractObjectWithoutPropertiesKind or derived 
        /// (e.g., a folder presenter can display module contents, with subclasses ModuleKind or FormEditorKind) </summary>
        bool CanDisplayKind(AbstractObjectKind kind);
        /// <summary>Returns true if this presenter has properties that can be displayed in the property grid</summary>
        bool CanDisplayProperties { get; }

        /// <summary>Returns true if no changes are allowed on this presenter</summary>
        bool ReadOnlyMode { get; }

        /// <summary>Presenters might be in a merge context based on which e-space they represent.</summary>
        /// <remarks>The context is set by the managing <see cref="IBaseAggregatorPresenter"/> instance for each child following these rules:
        /// <list type="bullet">
        /// <item>
        /// <description>If the child instance is to serve as the local/master e-space within a merge context, its context should be set to <see cref="ServiceStudio.Presenter.MergeContext.LocalPresenter"/>.</description>
        /// </item>
        /// <item>
        /// <description>If instead the child processes an object from another (foreign) e-space, the context should be set as 
        /// <see cref="ServiceStudio.Presenter.MergeContext.ForeignPresenter"/>.</description>
        /// </item>
        /// </list>
        /// 
        /// <para/>If the presenter is not to serve any kind of merge contexts, its context should be set to <see cref="ServiceStudio.Presenter.MergeContext.None"/> (this is the default).</remarks>
        MergeContext MergeContext { get; }

        /// <summary>Aggregator presenter of this presenter. The presenter aggregator is the 
        /// one whose Parent property is null.</summary>
        IBaseAggregatorPresenter Aggregator { get; }

        /// <summary>
        /// Top level presenter of this presenter. The aggregator presenter is the only one
        /// that can have a top level presenter.
        /// </summary>
        IBaseTopLevelPresenter TopLevelPresenter { get; }

        /// <summary>Parent presenter of this presenter.</summary>
        /// <remarks>Some presenters have no parent, e.g.: module (their parent is an e-space). 
        /// Presenters without a parent are either aggregator presenters or related
        /// to such presenters.</remarks>
        IPresenter ParentPresenter { get; }

        /// <summary>Child presenters of this presenter.</summary>
        /// <remarks>Not all presenters display presenters (e.g.: properties presenter), 
        /// in which case this is an empty enumeration.</remarks>
        IEnumerable<IPresenter> ChildPresenters { get; }

        /// <summary>
        /// Command target of this presenter
        /// </summary>
        ICommandTarget CommandTarget { get; }

        /// <summary>Occurs each time the presenter becomes the selected one.</summary>
        event Action<bool> Activated;

        /// <summary>
        /// Returns the menu enabled items specific for this presenter and which cannot be present in the standard menus for all elements of its type.
        /// For example flow edito nodes have a variety of contexes that are not specific of other icons or presenters, such as "Go To Upper Branch Node"
        /// </summary>
        IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType);

        /// <summary>
        /// Target to display and dispatch commands related with drag and drop operations.
        /// </summary>        
        IDropTarget DefaultDropTarget { get; }

        /// <summary>
        /// The presenter context of this presenter (typically a foreign e-space merge context).
        /// </summary>
        PresenterContext GetPresenterContext();

        /// <summary>
        /// Handles the OnAfterNewObject, i.e., the user created a child object under this presenter principal object.
        /// </summary>
        void OnAfterNewObjectChild(CommandResult cmdResult);

        /// <summary>
        /// Tells whether the object is a root of this presenter's tree.
        /// </summary>
        bool IsRoot(AbstractObject obj);


        /// <summary>
        /// Releases the presenter; it should not be used afterwards.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Makes this presenter the selected one, which raises Activated.
        /// </summary>
        void Activate();

        /// <summary>Refreshes the presenter view.</summary>
        /// <remarks>If during the refresh, some changes to the underlying data are detected,
        /// it shuold be done in a way that doesn't trigger  the OnChanged event on the underlying data.</remarks>
        /// <returns>True if any changes were found.</returns>
        bool RefreshView();

        /// <summary>
        /// Refreshes the view even when no change was detected.
        /// </summary>
        bool ForceRefreshView();

        /// <summary>
        /// Location name sent with telemetry events.
        /// </summary>
        string LocationNameForTelemetry { get;  } 
    }
}
