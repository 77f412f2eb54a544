/// <summary>
/// Exposes one shared survey dialog through the static Instance; its constructor is protected.
/// </summary>
class ProductSurveyDialog : ProductSurveyDialogBase
{
    protected ProductSurveyDialog() { }
    public static readonly ProductSurveyDialog Instance = new ProductSurveyDialog();
}
