using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Presenter;

/// <summary>
/// This is a pass-through implementation of ISelectionOrdering. It just return the given selection unchanged.
/// </summary>
sealed class PassThroughSelectionOrdering : ISelectionOrdering
{
  /// <summary>
  /// The selection is returned as is, with no reordering or copying.
  /// </summary>
  public IEnumerable<ICommandTarget> OrderSelection(IEnumerable<ICommandTarget> selection)
  {
    return selection;
  }
}
