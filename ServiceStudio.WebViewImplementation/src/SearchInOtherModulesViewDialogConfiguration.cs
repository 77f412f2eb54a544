/*
 * Sizes the search-in-other-modules dialog at 800 by 500, overriding the base DialogConfiguration
 * width and height.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.Presenter;
using WebViewControl;
using System.Web;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {
    class SearchInOtherModulesViewDialogConfiguration : DialogConfiguration {
        public override int Width => 800;
        public override int Height => 500;
    }
}
