/*
 * Collects the package path, server address and credentials, checks that each is filled in, and
 * verifies them with a server handshake before any publishing starts. Validation stops at the
 * first missing or wrong field and shows that field's own message box, so the handshake only runs
 * on complete input. On success the path is recorded in the shared Tool.OSPPath, a Publish page is
 * created, this form hides and the run starts. The controls are laid out in code by
 * InitializeComponent.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BridaNia.Communication;
using BridaNia.RuntimeCommon;

namespace BridaNia.HubEdition.OSPTool
{
    /// <summary>
    /// First page of the wizard: the package, the server and the credentials. Publish checks them
    /// with a handshake and hands over to the Publish page; Back on that page shows this one again.
    /// </summary>
    public class Login : Form
    {
        private readonly TextBox textBoxOSP = new TextBox();
        private readonly Button buttonBrowse = new Button();
        private readonly TextBox textBoxHostname = new TextBox();
        private readonly TextBox textBoxUsername = new TextBox();
        private readonly TextBox textBoxPassword = new TextBox();
        private readonly CheckBox checkBoxJustUpload = new CheckBox();
        private readonly Button buttonPublish = new Button();
        private readonly Button buttonClose = new Button();

        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run after the constructor, since the title placeholder it replaces is set by
        /// InitializeComponent; the path box is prefilled from Tool.OSPPath when that is set.
        /// </summary>
        internal void SetUp()
        {
            Text = Text.Replace("[ProductName]", ProductInfo.Name());
            textBoxOSP.Text = Tool.OSPPath ?? String.Empty;
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Solutions (*.osp;*.oap)|*.osp;*.oap|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    textBoxOSP.Text = dialog.FileName;
            }
        }

        private void buttonPublish_Click(object sender, EventArgs e)
        {
            // The password is only tested for empty, so a password of spaces is accepted, while
            // the other fields reject whitespace-only text.
            if (String.IsNullOrWhiteSpace(textBoxOSP.Text)) { Utils.MessageBoxShow(MessageId.SelectOSP); return; }
            if (!File.Exists(textBoxOSP.Text)) { Utils.MessageBoxShow(MessageId.OSPNotFound, textBoxOSP.Text); return; }
            if (String.IsNullOrWhiteSpace(textBoxHostname.Text)) { Utils.MessageBoxShow(MessageId.SelectHostname); return; }
            if (String.IsNullOrWhiteSpace(textBoxUsername.Text)) { Utils.MessageBoxShow(MessageId.SelectUsername); return; }
            if (String.IsNullOrEmpty(textBoxPassword.Text)) { Utils.MessageBoxShow(MessageId.SelectPassword); return; }

            // For example "server:8080" gives host "server" and port 8080.
            var login = new LoginInfo { HostInfo = HostInfo.GetHostInfo(textBoxHostname.Text), UserName = textBoxUsername.Text };
            login.Password.Value = textBoxPassword.Text;

            Cursor = Cursors.WaitCursor;
            HEMessage handshake;
            try
            {
                handshake = Utils.Handshake(login);
            }
            finally
            {
                // Restored in finally, so the cursor resets even if the handshake throws.
                Cursor = Cursors.Default;
            }
            if (handshake.Type != HEMessageType.OK)
            {
                Utils.MessageBoxShow(handshake);
                return;
            }

            // Stored only after a successful handshake; the short Publish.Run overload reads it
            // back as the package to send.
            Tool.OSPPath = textBoxOSP.Text;
            var publish = new Publish();
            publish.SetUp(this, checkBoxJustUpload.Checked);
            Hide();
            publish.Show();
            publish.Run(login.HostInfo.GetCompleteHostName(), login.UserName, textBoxPassword.Text, login.HostInfo.Version, true, checkBoxJustUpload.Checked);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each label and box pair sits 30 px below the previous one, starting at y 16, so y is 136
        /// after the loop; the checkbox goes there, the buttons at 168 and the client height is
        /// 204. The package box is narrower so the Browse button fits beside it.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            int y = 16;
            foreach (var (label, box) in new[] { ("&Solution:", textBoxOSP), ("&Environment:", textBoxHostname), ("&Username:", textBoxUsername), ("&Password:", textBoxPassword) })
            {
                Controls.Add(new Label { Text = label, Location = new Point(12, y + 3), Size = new Size(90, 20) });
                box.Location = new Point(105, y);
                box.Size = new Size(box == textBoxOSP ? 250 : 331, 20);
                box.Name = "textBox" + label.Trim('&', ':');
                Controls.Add(box);
                y += 30;
            }
            textBoxPassword.UseSystemPasswordChar = true;
            buttonBrowse.Text = "&Browse...";
            buttonBrowse.Location = new Point(361, 15);
            buttonBrowse.Size = new Size(75, 23);
            buttonBrowse.Click += buttonBrowse_Click;
            checkBoxJustUpload.Text = "Just &upload (do not publish)";
            checkBoxJustUpload.Location = new Point(105, y);
            checkBoxJustUpload.Size = new Size(250, 20);
            buttonPublish.Text = "&Publish";
            buttonPublish.Location = new Point(280, y + 32);
            buttonPublish.Size = new Size(75, 23);
            buttonPublish.Click += buttonPublish_Click;
            buttonClose.Text = "&Close";
            buttonClose.Location = new Point(361, y + 32);
            buttonClose.Size = new Size(75, 23);
            buttonClose.Click += buttonClose_Click;
            Controls.Add(buttonBrowse);
            Controls.Add(checkBoxJustUpload);
            Controls.Add(buttonPublish);
            Controls.Add(buttonClose);
            AcceptButton = buttonPublish;
            ClientSize = new Size(448, y + 68);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "Login";
            Text = "[ProductName]";
            ResumeLayout(false);
        }
    }
}
