/*
 * Exposes the product survey view, its expand event and a settable survey URL.
 */
namespace ServiceStudio.View;

public interface IProductSurveyViewModule
{
    IProductSurveyView View { get; }

    event ProductSurveyViewExpandProductSurveyEventHandler ExpandProductSurvey;

    string ProductSurveyURL { get; set; }
}
