namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a Product Survey view.
    /// </summary>
    // Handlers ------------------------------------------------------------------------------------

    public delegate void ProductSurveyViewExpandProductSurveyEventHandler();
}
