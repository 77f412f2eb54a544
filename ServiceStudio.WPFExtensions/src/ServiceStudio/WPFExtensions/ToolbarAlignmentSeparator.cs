#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

#endregion

namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    ///     Control that represents a separator to be added in toolbars to separate buttons into left
    ///     and right alignment.
    /// </summary>
    /// <remarks>
    ///     This control is to be used in a toolbar and it can only be the immediate child of a toolbar control.
    ///     When placed inside a toolbar, it collapses the width of all the buttons bound to its left towards the left
    ///     and all the buttons bound to its right towards the right.
    /// </remarks>
    public sealed class ToolBarAlignmentSeparator : FrameworkElement
    {
        private ToolBar toolBar;

        /// <summary>
        /// Never overflows, since it has to stay in the toolbar to push the later buttons to the
        /// right edge.
        /// </summary>
        public ToolBarAlignmentSeparator()
        {
            ToolBar.SetOverflowMode(this, OverflowMode.Never);
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Handlers swap on each load and unload, so a reloaded separator rebinds exactly once.
            this.Loaded -= OnLoaded;
            this.Unloaded += OnUnloaded;

            // Throws if the direct parent is not a ToolBar.
            this.toolBar = (ToolBar)Parent;

            // Width is recomputed when the toolbar resizes or its item count changes; the bound
            // values are only triggers.
            MultiBinding widthMultiBinding = new MultiBinding();
            widthMultiBinding.Bindings.Add(new Binding("ActualWidth") { Source = this.toolBar });
            widthMultiBinding.Bindings.Add(new Binding("Count") { Source = this.toolBar.Items });
            widthMultiBinding.Converter = new WidthConverter(GetAvailableWidth);

            SetBinding(WidthProperty, widthMultiBinding);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            BindingOperations.ClearBinding(this, WidthProperty);

            this.Unloaded -= OnUnloaded;
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Example: a 500 wide toolbar with items totalling 300 including margins gives 500 - 300 -
        /// 20 = 180.
        /// </summary>
        private double GetAvailableWidth()
        {
            // Every item must be a FrameworkElement, or the cast throws.
            IEnumerable<FrameworkElement> elements = this.toolBar.Items.Cast<FrameworkElement>().Where(item => item != this);
            double sumOfWidths = elements.Sum(item => item.Margin.Left + item.ActualWidth + item.Margin.Right);

            // Kept at least 1 so a crowded toolbar never gets a zero or negative width.
            double overflowWidth = Math.Max(1, this.toolBar.ActualWidth - sumOfWidths - 20);
            return Math.Min(overflowWidth, this.toolBar.ActualWidth);
        }

        private sealed class WidthConverter : IMultiValueConverter
        {
            private readonly Func<double> converter;

            public WidthConverter(Func<double> converter)
            {
                this.converter = converter;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return this.converter();
            }

            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
