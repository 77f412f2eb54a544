namespace ServiceStudio.Presenter
{
    // Image paths of the toolbar and command icons (Icon.ToIcon() of a path), in the form of PresenterConstants.Icons.
    // chosen: the tree holds no value for this (file names made from the member names)

    /// <summary>White toolbar icons (the run/publish toolbar at rest).</summary>
    public static class AccelWhiteIcons
    {
        const string imagesPath = @"ServiceStudio.Presenter/Images/AccelWhite/";

        public const string browseTo24x24 = imagesPath + @"browseTo24x24.png";
        public const string itemsLogs24x24 = imagesPath + @"itemsLogs24x24.png";
    }

    /// <summary>Orange toolbar icons (mouse over, pressed and ongoing states).</summary>
    public static class AccelOrangeIcons
    {
        const string imagesPath = @"ServiceStudio.Presenter/Images/AccelOrange/";

        public const string browseTo24x24 = imagesPath + @"browseTo24x24.png";
        public const string itemsLogsMouseOver24x24 = imagesPath + @"itemsLogsMouseOver24x24.png";
        public const string publishOngoing24x24 = imagesPath + @"publishOngoing24x24.png";
        public const string publishOngoingAnimated24x24 = imagesPath + @"publishOngoingAnimated24x24.gif";
    }

    /// <summary>Icons of the studio's own commands.</summary>
    public static class ServiceStudioIcons
    {
        const string imagesPath = @"ServiceStudio.Presenter/Images/";

        public const string BrowseToLog24X24 = imagesPath + @"BrowseToLog24X24.png";
        public const string BrowseToLogOrange24X24 = imagesPath + @"BrowseToLogOrange24X24.png";
        public const string icn_help = imagesPath + @"icn_help.png";
    }

    /// <summary>Icons of the run menu.</summary>
    public static class AstroIcons
    {
        const string imagesPath = @"ServiceStudio.Presenter/Images/Astro/";

        public const string Play = imagesPath + @"Play.png";
    }
}
