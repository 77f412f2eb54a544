/*
 * Creates the three SOAP wizard views behind interfaces, setting IsRecessed per view: false for
 * the WSDL location view and true for the other two.
 */
namespace ServiceStudio.Plugin.SOAP.UI.Views;

public interface IViewsFactory
{
    IWSDLLocationView CreateWsdlLocationView();
    IChooseBindingView CreateChooseBindingView();
    IMethodSelectionView CreateMethodSelectionView();
}


public class ViewsFactory : IViewsFactory
{
    protected ViewsFactory()
    {

    }

    /// <summary>
    /// Because the constructor is protected and the setter internal, code in this assembly can
    /// replace Instance with another IViewsFactory.
    /// </summary>
    public static IViewsFactory Instance { get; internal set; } = new ViewsFactory();

    public IWSDLLocationView CreateWsdlLocationView() => new WSDLLocationView
    {
        IsRecessed = false
    };

    public IMethodSelectionView CreateMethodSelectionView() => new MethodSelectionView
    {
        IsRecessed = true
    };

    public IChooseBindingView CreateChooseBindingView() => new ChooseBindingView
    {
        IsRecessed = true
    };
}
