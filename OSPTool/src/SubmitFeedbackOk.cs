/*
 * A fixed-size dialog, laid out in code, that confirms the feedback was sent and shows its
 * comments in a read-only box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BridaNia.HubEdition.OSPTool
{
    /// <summary>
    /// Confirms that the feedback was sent, repeating the comments that went with it.
    /// </summary>
    public class SubmitFeedbackOk : Form
    {
        public SubmitFeedbackOk(string comments)
        {
            Text = "Feedback Sent";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 200);

            // The button sits 12 px from the right and bottom edges (333+75=408 of 420, 165+23=188
            // of 200), and its DialogResult closes the form with OK when it is shown by
            // ShowDialog.
            var okButton = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(333, 165), Size = new Size(75, 23) };
            var label = new Label { Text = "Thank you. Your feedback was sent:", Location = new Point(12, 12), Size = new Size(396, 20) };
            var commentsBox = new TextBox { Text = comments, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 36), Size = new Size(396, 120) };
            Controls.Add(label);
            Controls.Add(commentsBox);
            Controls.Add(okButton);
            // Pressing Enter clicks OK.
            AcceptButton = okButton;
        }
    }
}
