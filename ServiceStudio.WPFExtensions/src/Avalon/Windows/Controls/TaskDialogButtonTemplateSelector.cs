/*
 * Picks the data template for task dialog buttons: for a TaskDialogButtonData item inside a
 * FrameworkElement, it looks up the template registered under that type's DataTemplateKey.
 */
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Security;
using Avalon.Internal;
using Avalon.Windows.Internal;

namespace Avalon.Windows.Controls
{
    public class TaskDialogButtonTemplateSelector : DataTemplateSelector
    {
        #region Public Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (element != null && item is TaskDialogButtonData)
            {
                // FindResource searches up from the container to application resources and throws
                // if the key is missing; other items or containers get null.
                return element.FindResource(new DataTemplateKey(typeof(TaskDialogButtonData))) as DataTemplate;
            }

            return null;
        }

        #endregion
    }
}
