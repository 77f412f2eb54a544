/*
 * Creates Avalonia MenuItem and Separator controls for the menu logic inherited from
 * AbstractMenuBuilder. BuildMenu hands the interaction items to the inherited InnerBuildMenu, and
 * the overrides here create leaf items, parent items and separators and attach children. A leaf
 * item copies its text, enabled and visible state and shortcut gesture from its InteractionItem.
 * It passes clicks to the caller's postMenuAction and tags itself for telemetry and user-event
 * tracking. Icon loading is wrapped so that a failing bitmap leaves an item without an icon
 * instead of breaking the menu.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using System;
using System.Collections.Generic;
using KeyGesture = Avalonia.Input.KeyGesture;
using MenuItem = Avalonia.Controls.MenuItem;
using Image = Avalonia.Controls.Image;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Menu construction utility
    /// </summary>
    public class MenuBuilder : AbstractMenuBuilder<MenuItem, Separator>
    {
        protected internal override MenuItem BuildMenuItem(InteractionItem interactionItem, Action<Action> postMenuAction, bool shouldDisableMenus = false)
        {
            var menuItem = new MenuItem();

            // Binding on the click action
            var action = interactionItem.Action;
            if (action != null)
            {
                // The click does not run the action itself; it hands the action to postMenuAction,
                // so the caller decides where and when it executes.
                menuItem.Click += (_, _) => postMenuAction(action);
            }

            // Binding the other properties
            menuItem.Header = interactionItem.Text;
            menuItem.IsEnabled = interactionItem.IsEnabled;
            menuItem.IsVisible = interactionItem.IsVisible;
            menuItem.HotKey = interactionItem.ShortcutKey.GetGesture();
            menuItem.InputGesture = interactionItem.ShortcutKey.GetGesture();
            // Hooked so that the gesture text can be re-padded once the item's template parts
            // exist.
            menuItem.TemplateApplied += OnTemplateApplied;

            // Setting the telemetry properties
            TelemetryProperties.SetProperties(menuItem, "MenuItem", interactionItem.Text);
            UserEventProperties.SetProperties(menuItem, "MenuItem", interactionItem.Text);

            // Only an explicit true counts as checked, so null and false both take the icon
            // branch. A checked item shows the shared checkmark in place of its own icon.
            if (interactionItem.IsChecked == true)
            {
                Safe.Action(() =>
                {
                    var checkmarkBitmap = (Bitmap)Images.GetBitmap(CheckmarkIcon, ImageSize.Small);
                    menuItem.Icon = new Image() { Source = checkmarkBitmap };
                }).ExecuteWithSilentErrorHandling("MenuBuilder::BuildMenuItem - GetBitmap:Checkmark");
            }
            else
            {
                Safe.Action(() =>
                {
                    // The icon is reset first, so if loading the bitmap throws, the item is left
                    // with no icon.
                    menuItem.Icon = null;
                    if (!interactionItem.Icon.IsEmpty())
                    {
                        var bitmap = (Bitmap)Images.GetBitmap(interactionItem.Icon, ImageSize.Small);
                        menuItem.Icon = new Image() { Source = bitmap };
                    }

                }).ExecuteWithSilentErrorHandling("MenuBuilder::BuildMenuItem - GetBitmap");
            }

            // Items bound to FillParentCommand are bold even when IsBold is false.
            menuItem.FontWeight = (interactionItem.IsBold || interactionItem.ShortcutKey == ShortcutKey.FillParentCommand) ? Avalonia.Media.FontWeight.Bold : Avalonia.Media.FontWeight.Normal;

            return menuItem;
        }

        // This is the cleaner approach, since we don't need to mess with logical tree or items control...
        // We set the HotKey property so that Avalonia displays InputGestureText and manage the command inside of the application.
        private static void OnTemplateApplied(object? sender, Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
        {
            var inputGestureText = e.NameScope.Find<TextBlock>("PART_InputGestureText");
            if (inputGestureText != null)
            {
                // Only the left padding changes, to 30; top, right and bottom are copied from the
                // existing padding.
                inputGestureText.Padding = new Avalonia.Thickness(30, inputGestureText.Padding.Top, inputGestureText.Padding.Right, inputGestureText.Padding.Bottom);
            }
        }

        protected internal override Separator BuildSeparator()
        {
            return new Separator();
        }

        /// <summary>
        /// Parent items get only a header and the tracking tags: no action, shortcut or icon.
        /// shouldDisableMenus is not used here.
        /// </summary>
        protected override MenuItem BuildMenuItem(string parentItemText, bool shouldDisableMenus = false)
        {
            var parentMenuItem = new MenuItem
            {
                Header = parentItemText
            };

            TelemetryProperties.SetProperties(parentMenuItem, "MenuItem", parentItemText);
            UserEventProperties.SetProperties(parentMenuItem, "MenuItem", parentItemText);

            return parentMenuItem;
        }

        protected override void AddMenuItem(MenuItem parent, Avalonia.AvaloniaObject menuItem)
        {
            parent.Items.Add(menuItem);
        }

        public static readonly MenuBuilder Instance = new MenuBuilder();

        /// <summary>
        /// Loaded at small size each time a checked item is built.
        /// </summary>
        static readonly Icon CheckmarkIcon = new Icon("ServiceStudio.Presenter/Images/Checkmark.png");

        public IEnumerable<Avalonia.AvaloniaObject> BuildMenu(IEnumerable<InteractionItem> interactionItems, Action<Action> postMenuAction)
        {
            return InnerBuildMenu(interactionItems, postMenuAction);
        }
    }
}
