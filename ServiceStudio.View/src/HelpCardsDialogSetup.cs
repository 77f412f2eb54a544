namespace ServiceStudio.View
{
    /// <summary>
    /// The texts and behaviour of a help cards dialog.
    /// </summary>
    public struct HelpCardsDialogSetup
    {
        public string title { get; set; }
        public string copy { get; set; }
        public string button { get; set; }
        public string telemetry { get; set; }
        public bool shouldShuffleItems { get; set; }
    }
}
