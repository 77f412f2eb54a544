using ServiceStudio.Model;
using ServiceStudio.Merge;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
  /// <summary>
  /// Base class for editors that use the canvas control
  /// </summary>
  public abstract class AbstractCanvasEditorPresenter : AbstractEditorWithSelectionPresenter
  {
    /// <summary>
    /// Cached on first call and never cleared, so a later call with another foreignPresenter gets
    /// the first result.
    /// </summary>
    Match[] matches;
    Match[] differentMatches;

    /// <summary>
    /// Gets the data objects that are displayed
    /// </summary>
    protected abstract IEnumerable<AbstractObject> GetDisplayedObjects(System.Func<AbstractObject, bool> filter);

    public AbstractCanvasEditorPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, IEditorWithSelectionView view) : base(id, parentPresenter, mergeContext, view) 
      {  }

    /// <summary>
    /// Indicates whether this presenter has been disposed
    /// </summary> 
    public bool IsDisposed
    { get; private set; }

    /// <summary>
    /// Indicates whether the ObjectInEdition is read only or not. Note that in some cases an the displayed object is an entity 
    /// that is temporary, and will not have the same read only status. This should be overriden by canvas editors that do this. 
    /// </summary>
    internal virtual bool IsObjectReadOnly => ObjectInEdition != null && ObjectInEdition.IsReadOnly;

    /// <summary>
    /// Gets all the matches in this model.
    /// </summary>
    public IEnumerable<Match> GetAllMatches(AbstractCanvasEditorPresenter foreignPresenter)
    {
      // With a compared presenter, matches from both sides are merged; Distinct removes objects
      // that share one match.
      return matches ?? (matches = foreignPresenter == null
        ? GetDisplayedObjects(o => true)
            .Select(p => p.ForcedMatchOrMatch)
            .Distinct()
            .ToArray()
        : foreignPresenter.GetDisplayedObjects(o => true)
            .Concat(GetDisplayedObjects(o => true))
            .Select(p => p.ForcedMatchOrMatch)
            .Distinct()
            .ToArray());
    }

    /// <summary>
    /// Gets all different matches in this model.
    /// </summary>
    public IEnumerable<Match> GetAllDifferentMatches(AbstractCanvasEditorPresenter foreignPresenter)
    {
      // Built from the cached full list, keeping only matches that are not on both sides and
      // equal.
      return differentMatches ?? (differentMatches = GetAllMatches(foreignPresenter)
        .Where(p => p.ContentDiff != ServiceStudio.Merge.DifferenceType.None)
        .ToArray());
    }

    /// <inheritdoc />
    public override void Dispose()
    {
      base.Dispose();
      // Set after base disposal, so during base.Dispose the presenter still reports as not
      // disposed.
      IsDisposed = true;
    }
  }
}
