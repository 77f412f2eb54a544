namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Descriptions of model changes made outside a registered command, as the undo list shows them.
    /// </summary>
    internal static class DisplayNameStringKeys
    {
        // chosen: the tree holds no value for this
        public const string Comversion_ChangeComments = "Change Comment";
    }
}
