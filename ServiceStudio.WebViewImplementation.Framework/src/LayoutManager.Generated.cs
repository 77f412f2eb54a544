/*
 * Script-backed layout plugin. SetAdjustSizeToContent and Dispose call script methods by name, and
 * the script reports content size back through the Properties object, which raises
 * ContentSizeChanged on the owner. ExtendedReactView uses both directions to size itself to its
 * content.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using WebViewControl;
using Newtonsoft.Json;
using Avalonia;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void LayoutManagerContentSizeChangedEventHandler(double width, double height);
    
    public class LayoutManager : ReactViewControl.ViewModuleContainer, ILayoutManager
    {
        public event LayoutManagerContentSizeChangedEventHandler ContentSizeChanged;
        public void SetAdjustSizeToContent(AdjustSizeToContent mode)
        {
            // The mode is passed as the script method's argument; ExtendedReactView calls this
            // only when its own mode changes.
            ExecutionEngine.ExecuteMethod(this, "setAdjustSizeToContent", mode);
        }

        public void Dispose()
        {
            ExecutionEngine.ExecuteMethod(this, "dispose");
        }

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation.Framework/Generated/LayoutManager.js";
        protected override string NativeObjectName => "LayoutManager";
        protected override string ModuleName => "LayoutManager";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[] {
                    "contentSizeChanged"
                };
            }
        }

        internal interface IProperties
        {
            void ContentSizeChanged(double width, double height);
        }

        private class Properties : IProperties
        {
            protected LayoutManager Owner { get; }
            public Properties(LayoutManager owner)
            {
                this.Owner = owner;
            }
            public void ContentSizeChanged(double width, double height)
            {
                // Carries the width and height as the script reported them; with no subscriber the
                // call is dropped.
                Owner.ContentSizeChanged?.Invoke(width, height);
            }
        }
    }

}
