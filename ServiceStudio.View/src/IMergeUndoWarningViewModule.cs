/*
 * Provides the merge undo warning view and its impact-understood toggle event.
 */
namespace ServiceStudio.View;

public interface IMergeUndoWarningViewModule
{
    IMergeUndoWarningView View { get; }

    event MergeUndoWarningViewImpactUnderstoodToggledEventHandler ImpactUnderstoodToggled;
}
