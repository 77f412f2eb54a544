/*
 * Delegates that choose a Style or DataTemplate for an item from the item and its container
 * element.
 */
using System.Windows;

namespace ServiceStudio.WPFExtensions
{
    public delegate Style StyleSelectorHandler(object item, DependencyObject container);

    public delegate DataTemplate TemplateSelectorHandler(object item, DependencyObject container);
}
