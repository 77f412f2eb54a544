/*
 * A ListBox that drives ItemsControl's non-public keyboard-navigation methods through reflection
 * to page through items, jump to an index and flash the selected item. The static constructor
 * looks up the nested types, methods and constructors once; if any lookup throws,
 * ActivateEnhancement is cleared and every public helper returns without acting. When the ItemInfo
 * type is absent, the selected item itself is passed in its place.
 */
namespace ServiceStudio.WPFExtensions
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using BridaNia.RuntimeCommon;

    using System.Reflection;
    using System.Windows.Input;
    using System.Windows.Media;


    public class VirtualizedListBox : ListBox
    {
        public VirtualizedListBox()
        {
        }

        public VirtualizedListBox(bool enableVirtualization)
        {
            // Turns virtualization on or off for the items panel and makes the ScrollViewer scroll
            // by item, which virtualization needs.
            VirtualizingStackPanel.SetIsVirtualizing(this, enableVirtualization);
            ScrollViewer.SetCanContentScroll(this, true);
        }

        public void NavigateByPage(bool navigateDown)
        {
            if (!this.HasItems || !ActivateEnhancement) {
                return;
            }

            // Paging down from the last item does nothing; paging up from the first is left to the
            // framework method.
            if (navigateDown && this.SelectedIndex == this.Items.Count - 1) {
                return;
            }

            // The navigation args are built with no keyboard device and no modifiers; when
            // ItemInfo exists, the selected item is wrapped with a null container and index -1.
            VirtualizedListBox.NavigateByPageMethod.Invoke(this, new object[] { 
                VirtualizedListBox.ItemInfoType == null ? this.SelectedItem : VirtualizedListBox.ItemInfoConstructor.Invoke(new object[] { this.SelectedItem, null, -1 }),     
                (navigateDown) ? FocusNavigationDirection.Down : FocusNavigationDirection.Up, 
                VirtualizedListBox.ItemNavigateArgsConstructor.Invoke(new object[] { null, ModifierKeys.None })
            });
        }

        public void NavigateToItem(int itemIndex)
        {
            if (!this.HasItems || !ActivateEnhancement) {
                return;
            }

            // The item argument is null, so only itemIndex identifies the target.
            VirtualizedListBox.NavigateToItemMethod.Invoke(this, new object[] { 
                null,
                itemIndex,
                VirtualizedListBox.ItemNavigateArgsConstructor.Invoke(new object[] { null, ModifierKeys.None })
            });
        }

        // Opposed to Scroll, this will bring the to the view item as well as blink it to catch the user's attention
        // in case this is easy to miss
        public void Blink()
        {
            if (!ActivateEnhancement) {
                return;
            }
            if (this.SelectedItem != null) {
                this.NavigateToItem(this.SelectedIndex);
                // Navigation realizes the row, but the container can still be null, in which case
                // nothing blinks.
                var item = (ListBoxItem)this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem);
                if (item != null) {
                    this.BlinkItem(item);
                }
            }
        }

        protected virtual void BlinkItem(ListBoxItem item)
        {
            if (!ActivateEnhancement) {
                return;
            }
            // Passes the item's first Border, the system control-text colour and Transparent to
            // the Blink helper; subclasses can override this to change the highlight.
            item.Blink(item.FindFirstVisualChild<Border>(), SystemColors.ControlTextColorKey.FindResource<Color>(), Colors.Transparent);
        }

        /// <summary>
        /// Set to false only in the static constructor's catch block.
        /// </summary>
        private static bool ActivateEnhancement = true;

        #region Reflected_Members

        private static readonly Type ItemNavigateArgsType;
        private static readonly Type ItemInfoType;
        private static readonly MethodInfo NavigateByPageMethod;
        private static readonly MethodInfo NavigateToItemMethod;
        private static readonly ConstructorInfo ItemNavigateArgsConstructor;
        private static readonly ConstructorInfo ItemInfoConstructor;

        static VirtualizedListBox()
        {
            // By caching reflected info errors are captured once at class loaded for preventing repetitive Exception throwing (.NET reflection is slow)
            try {
                VirtualizedListBox.ItemNavigateArgsType = typeof(ItemsControl).GetNestedType("ItemNavigateArgs", BindingFlags.NonPublic);
                VirtualizedListBox.ItemInfoType = typeof(ItemsControl).GetNestedType("ItemInfo", BindingFlags.NonPublic);
                // The type of NavigateByPage's first parameter follows ItemInfoType, falling back
                // to object when that nested type is missing.
                VirtualizedListBox.NavigateByPageMethod = typeof(ItemsControl).GetMethod("NavigateByPage", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { VirtualizedListBox.ItemInfoType == null ? typeof(object) : VirtualizedListBox.ItemInfoType, typeof(FocusNavigationDirection), VirtualizedListBox.ItemNavigateArgsType }, null);
                VirtualizedListBox.NavigateToItemMethod = typeof(ItemsControl).GetMethod("NavigateToItem", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(int), VirtualizedListBox.ItemNavigateArgsType }, null);
                // A missing ItemNavigateArgs type makes this call throw, which lands in the catch
                // and disables the enhancement.
                VirtualizedListBox.ItemNavigateArgsConstructor = VirtualizedListBox.ItemNavigateArgsType.GetConstructor(new Type[] { typeof(KeyboardDevice), typeof(ModifierKeys) });
                VirtualizedListBox.ItemInfoConstructor = VirtualizedListBox.ItemInfoType == null ? null : VirtualizedListBox.ItemInfoType.GetConstructor(new Type[] { typeof(object), typeof(DependencyObject), typeof(int) });
            }
            catch {
                // Restrict enhancement feature so that we fail silent
                VirtualizedListBox.ActivateEnhancement = false;
            }
        }

        #endregion
    }
}
