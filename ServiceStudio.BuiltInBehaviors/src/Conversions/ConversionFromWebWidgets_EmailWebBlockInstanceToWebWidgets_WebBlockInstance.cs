/*
 * Maps the email web block instance kind onto the web block instance kind. Both are static
 * Instance values of AbstractWebBlockInstanceKind, closed over different nested Kind types.
 */
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.WebWidgets;

namespace ServiceStudio.Conversions
{
    public sealed class ConversionFromWebWidgets_EmailWebBlockInstanceToWebWidgets_WebBlockInstance : AutoRegistryKindConversion<ConversionFromWebWidgets_EmailWebBlockInstanceToWebWidgets_WebBlockInstance>
    {
        public override AbstractObjectKind SourceKind
        {
            get { return AbstractWebBlockInstanceKind<EmailWebBlockInstance.Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind
        {
            get { return AbstractWebBlockInstanceKind<WebBlockInstance.Kind>.Instance; }
        }

        public override int Order
        {
            // 810 falls between the email link conversions (807, 808) and the button-to-link
            // conversion (811).
            get { return 810; }
        }
    }
}
