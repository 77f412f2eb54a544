/*
 * Builds a modal dialog on demand: AddButton stores buttons in one panel kept by the instance, and
 * Show puts a label and that panel into a new form, waits in ShowDialog and returns the Tag of the
 * clicked button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BridaNia.IntegrationStudio.Interface.Utils.MessageBoxExLib
{
    public enum MessageBoxExIcon
    {
        None,
        Information,
        Warning,
        Error,
        Question
    }

    /// <summary>
    /// A message box with buttons of the caller's choosing. Show returns the value of the button
    /// clicked, or null when the box is closed otherwise.
    /// </summary>
    public class MessageBoxEx
    {
        /// <summary>
        /// RightToLeft flow puts the first added button at the right edge, e.g. adding OK then
        /// Cancel shows Cancel, OK from left to right.
        /// </summary>
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };

        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageBoxExIcon Icon { get; set; }

        public void AddButton(string text, string value)
        {
            var button = new Button { Text = text, Tag = value, AutoSize = true };
            buttons.Controls.Add(button);
        }

        public string Show()
        {
            string result = null;
            using (var form = new Form { Text = Caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(420, 150) })
            {
                // With an icon its member name is prefixed, e.g. Warning with text "Disk full"
                // shows "Warning: Disk full"; None adds nothing.
                var label = new Label { Text = (Icon == MessageBoxExIcon.None ? "" : Icon + ": ") + Text, Dock = DockStyle.Fill, Padding = new Padding(12) };
                foreach (Button button in buttons.Controls)
                {
                    button.Click += (sender, e) => { result = (string)((Button)sender).Tag; form.Close(); };
                }
                form.Controls.Add(label);
                form.Controls.Add(buttons);
                form.ShowDialog();
                // The panel is taken off the form before the using block disposes the form, since
                // disposing a form also disposes the controls it still holds.
                form.Controls.Remove(buttons);
            }
            return result;
        }
    }
}
