namespace ServiceStudio.View
{
    // Handlers -------------------------------------------------------------------------------

    public delegate void MergeUndoWarningViewImpactUnderstoodToggledEventHandler(bool value);
}
