/*
 * Shows a modal dialog that gathers an optional email, free-text comments and, if the box is
 * checked, the package file at Tool.OSPPath, and sends them with a diagnostic report through
 * Utils.SubmitFeedback. SetUp must run after construction and before display; it sets the wording
 * for information or error mode and stores the exception that the Exception property later turns
 * into the report. Tool opens it in error mode for unhandled exceptions. The send handler and the
 * "Click here" link both rebuild the report from the stored exception and live server details each
 * time they run.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BridaNia.RuntimeCommon;

namespace BridaNia.HubEdition.OSPTool {

	#region Class SubmitFeedback
	public class SubmitFeedback : Form {

		#region Constructor

		/// <summary>
		/// InitializeComponent leaves placeholder texts such as "Header." and "[ProductName]" in
		/// the controls until SetUp replaces them.
		/// </summary>
		public SubmitFeedback() {

			//
			// Required designer variables.
			//
			InitializeComponent();

		}
		#endregion // Constructor

		#region State Constants

		// Information
		private const string InformationHeaderText =
			"Welcome to the [ProductName] Feedback Submission Form.";
		/// <summary>
		/// Only the header texts carry the "[ProductName]" placeholder; SetUp assigns the title,
		/// subtitle and comments texts unchanged.
		/// </summary>
		private const string InformationTitleText =
			"In the continuing process of improving our software, BridaNia welcomes any comments you may have on the product.";
		private const string InformationSubTitleText =
			"Thank you for your cooperation!";
		private const string InformationCommentsText =
			"Enter you comments/suggestions in the box below:";
		/// <summary>
		/// The ampersand makes S the button's access key, so Alt+S triggers sending.
		/// </summary>
		private const string InformationSendText =
			"&Send Feedback";

		// Error
		private const string ErrorHeaderText =
			"[ProductName] has encountered an error and needs to close. We are sorry for the incovenience.";
		private const string ErrorTitleText =
			"If you were in the middle of something, the information you were working on might be lost.";
		private const string ErrorSubTitleText =
			"Please tell us about this problem.";
		private const string ErrorCommentsText =
			"Briefly describe what you were doing at the time of the error, in the box below:";
		private const string ErrorSendText =
			"&Send Error Report";

		#endregion // State Constants

		#region Fields

		/// <summary>
		/// Holds the exception the report describes; SetUp assigns it, and the Exception setter
		/// replaces it.
		/// </summary>
		Exception exception;

		#endregion // Fields

		#region Properties

		/// <summary>
		/// Returns the text box contents without validation, so a blank optional email is sent as
		/// an empty string.
		/// </summary>
		private string EMail {
			get {
				return this.emailTextBox.Text;
			}
			set {
				this.emailTextBox.Text = value;
			}
		}

		private string Comments {
			get {
				return this.commentsTextBox.Text;
			}
			set {
				this.commentsTextBox.Text = value;
			}
		}

		private bool AttachOSPFile {
			get {
				return this.attachOSPCheckBox.Checked;
			}
			set {
				this.attachOSPCheckBox.Checked = value;
			}
		}

		/// <summary>
		/// Reads the package only when the attach box is checked; a missing or unreadable file is
		/// swallowed and yields an empty array, so sending never fails because of the attachment.
		/// </summary>
		private byte[] OSPFile {
			get {
				if (AttachOSPFile) {
					try {
						return File.ReadAllBytes(Tool.OSPPath);
					} catch { }
				}

				return new byte[] { };
			}
		}

		/// <summary>
		/// Looks for version.txt beside the executing assembly and returns its text unchanged,
		/// including any trailing line break.
		/// </summary>
		private string getDetailedVersion() {
			string executablePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string versionPath = executablePath + Path.DirectorySeparatorChar + "version.txt";
			if (File.Exists(versionPath)) {
				// File containing build information exists, return its contents.
				return File.ReadAllText(versionPath);
			}
			// No build information exists, return the normal version number.
			return ProductInfo.Version() + " Internal Version";
		}

		/// <summary>
		/// Builds the plain-text report sent with feedback and shown by the "Click here" link. It
		/// dereferences the stored exception for StackTrace and Message, so it expects SetUp to
		/// have been given a non-null exception.
		/// </summary>
		private string Exception {
			get {
				// Each section of the report ends with one to four CRLF pairs, so the dump file
				// reads as blank-line-separated blocks.
				string exceptionData =
					"OSPTool Version: " + getDetailedVersion() + "\r\n";

				exceptionData +=
					"Platform Server Version: " + Utils.HubServerVersion + "\r\n\r\n";

				exceptionData +=
					"StackTrace: \r\n\r\n" + this.exception.StackTrace + "\r\n\r\n\r\n\r\n" +
					"Message: \r\n\r\n" + this.exception.Message + "\r\n\r\n\r\n\r\n" +
					"Exception: \r\n\r\n" + this.exception?.ToString() + "\r\n\r\n\r\n\r\n";
				// InstallerId lookup may throw; the report is still produced without that line.
				try {
					exceptionData += "InstallerId: " + BridaNiaInstallation.InstallerId + "\r\n";
				} catch { }

				exceptionData += "Windows Version: " + Environment.OSVersion?.ToString() + "\r\n\r\n";

				exceptionData += "Platform Server InstallerId: " + Utils.HubServerInstallerId + "\r\n";
				exceptionData += "Platform Server License Edition: " + Utils.HubServerLicenseEdition + "\r\n";
				exceptionData += "Platform Server Windows Version: " + Utils.HubServerWindowsVersion + "\r\n";

				return exceptionData;
			}
			// Setting replaces the stored exception with a new one carrying only the message, so
			// the stack trace is lost.
			set {
				this.exception = new Exception(value);
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Must run after construction and before showing the form. It fills the "[ProductName]"
		/// placeholders, picks the information or error texts and picture, and stores the exception
		/// used by the report.
		/// </summary>
		public void SetUp(bool fatalError, string feedback, Exception exception) {
			// The window title is "[ProductName]" from InitializeComponent, so after this call it
			// is just the product name.
			this.Text = this.Text.Replace("[ProductName]", ProductInfo.Name());
			this.confidentialityLabel.Text = this.confidentialityLabel.Text.Replace("[ProductName]",
				ProductInfo.Name());
			this.exception = exception;

			// Both header pictures start hidden, so exactly one of them becomes visible here.
			if (!fatalError) {
				this.informationHeaderPictureBox.Visible = true;
				this.headerLabel.Text =
					InformationHeaderText.Replace("[ProductName]", ProductInfo.Name());
				this.titleLabel.Text = InformationTitleText;
				this.subTitleLabel.Text = InformationSubTitleText;
				this.commentsLabel.Text = InformationCommentsText;
				this.sendButton.Text = InformationSendText;
			} else {
				this.errorHeaderPictureBox.Visible = true;
				this.headerLabel.Text =
					ErrorHeaderText.Replace("[ProductName]", ProductInfo.Name());
				this.titleLabel.Text = ErrorTitleText;
				this.subTitleLabel.Text = ErrorSubTitleText;
				this.commentsLabel.Text = ErrorCommentsText;
				this.sendButton.Text = ErrorSendText;
			}

			// Pre-checks the attach box only when a non-blank package path is known; a null or
			// whitespace path leaves it unchecked.
			if (Tool.OSPPath != null && !String.Empty.Equals(Tool.OSPPath.Trim()))
				this.attachOSPCheckBox.Checked = true;
		}
		#endregion // Methods

		#region Events Handlers

		/// <summary>
		/// Sends email, comments, report and optional package. Success opens a confirmation dialog
		/// and failure shows a message box; the form closes either way.
		/// </summary>
		private void sendButton_Click(object sender, EventArgs e)
		{
			try
			{
				// The arguments are read left to right, so the report and the package file are
				// built at click time; a throw while building them is handled by the same catch as
				// a failed submit.
				Utils.SubmitFeedback(this.EMail, this.Comments, this.Exception, this.OSPFile);
                // The confirmation dialog gets the raw comment text and is modal over this form.
                SubmitFeedbackOk submitFeedbackOk = new SubmitFeedbackOk(commentsTextBox.Text);
                submitFeedbackOk.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error submiting feedback: " + Utils.ClearMessage(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Closing after either outcome means a failed submission cannot be retried from this
			// form.
			this.Close();
		}


		/// <summary>
		/// Writes the current report to ErrorDump.txt in the TEMP folder, overwriting any earlier
		/// dump, then opens it with the default program.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			string file = Environment.GetEnvironmentVariable("TEMP") + "\\ErrorDump.txt";
			File.WriteAllText(file, this.Exception);
			Process.Start(file);
		}


		private void confidentialityLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Opens the privacy statement page with the system's default handler for web
			// addresses.
			Process.Start("https://www.bridania.com/legal/terms-of-use/privacy-statement/");
		}

		#endregion // Events Handlers

		#region IDisposable Implementation

		/// <summary>
		/// InitializeComponent never assigns components, so it stays null and the null check keeps
		/// disposal from throwing.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The "Don't Send" button has DialogResult Cancel and no click handler, so pressing it
		/// simply ends the modal dialog.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubmitFeedback));
			this.sendButton = new System.Windows.Forms.Button();
			this.dontSendButton = new System.Windows.Forms.Button();
			this.headerPanel = new System.Windows.Forms.Panel();
			this.informationHeaderPictureBox = new System.Windows.Forms.PictureBox();
			this.errorHeaderPictureBox = new System.Windows.Forms.PictureBox();
			this.headerLabel = new System.Windows.Forms.Label();
			this.confidentialityLabel = new System.Windows.Forms.LinkLabel();
			this.commentsLabel = new System.Windows.Forms.Label();
			this.emailLabel = new System.Windows.Forms.Label();
			this.subTitleLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.emailTextBox = new System.Windows.Forms.TextBox();
			this.commentsTextBox = new System.Windows.Forms.TextBox();
			this.attachOSPCheckBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.headerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.informationHeaderPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorHeaderPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// sendButton
			// 
			this.sendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.sendButton.Location = new System.Drawing.Point(297, 472);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(120, 23);
			this.sendButton.TabIndex = 10;
			this.sendButton.Text = "&Send";
			this.sendButton.UseVisualStyleBackColor = true;
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// dontSendButton
			// 
			this.dontSendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.dontSendButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.dontSendButton.Location = new System.Drawing.Point(423, 472);
			this.dontSendButton.Name = "dontSendButton";
			this.dontSendButton.Size = new System.Drawing.Size(75, 23);
			this.dontSendButton.TabIndex = 11;
			this.dontSendButton.Text = "&Don\'t Send";
			this.dontSendButton.UseVisualStyleBackColor = true;
			// 
			// headerPanel
			// 
			this.headerPanel.BackColor = System.Drawing.SystemColors.Window;
			this.headerPanel.Controls.Add(this.informationHeaderPictureBox);
			this.headerPanel.Controls.Add(this.errorHeaderPictureBox);
			this.headerPanel.Controls.Add(this.headerLabel);
			this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerPanel.Location = new System.Drawing.Point(0, 0);
			this.headerPanel.Name = "headerPanel";
			this.headerPanel.Size = new System.Drawing.Size(506, 64);
			this.headerPanel.TabIndex = 0;
			// 
			// informationHeaderPictureBox
			// 
			this.informationHeaderPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.informationHeaderPictureBox.Image = global::BridaNia.HubEdition.OSPTool.Properties.Resources.Information;
			this.informationHeaderPictureBox.Location = new System.Drawing.Point(368, 8);
			this.informationHeaderPictureBox.Name = "informationHeaderPictureBox";
			this.informationHeaderPictureBox.Size = new System.Drawing.Size(114, 48);
			this.informationHeaderPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.informationHeaderPictureBox.TabIndex = 2;
			this.informationHeaderPictureBox.TabStop = false;
			this.informationHeaderPictureBox.Visible = false;
			// 
			// errorHeaderPictureBox
			// 
			this.errorHeaderPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.errorHeaderPictureBox.Image = global::BridaNia.HubEdition.OSPTool.Properties.Resources.Error;
			this.errorHeaderPictureBox.Location = new System.Drawing.Point(368, 8);
			this.errorHeaderPictureBox.Name = "errorHeaderPictureBox";
			this.errorHeaderPictureBox.Size = new System.Drawing.Size(114, 48);
			this.errorHeaderPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.errorHeaderPictureBox.TabIndex = 1;
			this.errorHeaderPictureBox.TabStop = false;
			this.errorHeaderPictureBox.Visible = false;
			// 
			// headerLabel
			// 
			this.headerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.headerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.headerLabel.Location = new System.Drawing.Point(24, 8);
			this.headerLabel.Name = "headerLabel";
			this.headerLabel.Size = new System.Drawing.Size(400, 48);
			this.headerLabel.TabIndex = 1;
			this.headerLabel.Text = "Header.";
			this.headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// confidentialityLabel
			// 
			this.confidentialityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.confidentialityLabel.LinkArea = new System.Windows.Forms.LinkArea(511, 14);
			this.confidentialityLabel.Location = new System.Drawing.Point(5, 355);
			this.confidentialityLabel.Name = "confidentialityLabel";
			this.confidentialityLabel.Size = new System.Drawing.Size(489, 89);
			this.confidentialityLabel.TabIndex = 9;
			this.confidentialityLabel.TabStop = true;
			this.confidentialityLabel.Text = resources.GetString("confidentialityLabel.Text");
			this.confidentialityLabel.UseCompatibleTextRendering = true;
			this.confidentialityLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.confidentialityLabel_LinkClicked);
			// 
			// commentsLabel
			// 
			this.commentsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.commentsLabel.Location = new System.Drawing.Point(8, 176);
			this.commentsLabel.Name = "commentsLabel";
			this.commentsLabel.Size = new System.Drawing.Size(490, 23);
			this.commentsLabel.TabIndex = 6;
			this.commentsLabel.Text = "Comments:";
			// 
			// emailLabel
			// 
			this.emailLabel.Location = new System.Drawing.Point(8, 144);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(120, 23);
			this.emailLabel.TabIndex = 4;
			this.emailLabel.Text = "Your Email (Optional):";
			this.emailLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// subTitleLabel
			// 
			this.subTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.subTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.subTitleLabel.Location = new System.Drawing.Point(8, 112);
			this.subTitleLabel.Name = "subTitleLabel";
			this.subTitleLabel.Size = new System.Drawing.Size(490, 23);
			this.subTitleLabel.TabIndex = 3;
			this.subTitleLabel.Text = "Sub Title.";
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.titleLabel.Location = new System.Drawing.Point(8, 72);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(490, 32);
			this.titleLabel.TabIndex = 2;
			this.titleLabel.Text = "Title.";
			// 
			// emailTextBox
			// 
			this.emailTextBox.Location = new System.Drawing.Point(128, 144);
			this.emailTextBox.Name = "emailTextBox";
			this.emailTextBox.Size = new System.Drawing.Size(304, 20);
			this.emailTextBox.TabIndex = 5;
			// 
			// commentsTextBox
			// 
			this.commentsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.commentsTextBox.Location = new System.Drawing.Point(8, 200);
			this.commentsTextBox.Multiline = true;
			this.commentsTextBox.Name = "commentsTextBox";
			this.commentsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.commentsTextBox.Size = new System.Drawing.Size(490, 127);
			this.commentsTextBox.TabIndex = 7;
			// 
			// attachOSPCheckBox
			// 
			this.attachOSPCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.attachOSPCheckBox.Location = new System.Drawing.Point(8, 333);
			this.attachOSPCheckBox.Name = "attachOSPCheckBox";
			this.attachOSPCheckBox.Size = new System.Drawing.Size(490, 23);
			this.attachOSPCheckBox.TabIndex = 8;
			this.attachOSPCheckBox.Text = "Attach OSP to submission";
			this.attachOSPCheckBox.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(55, 444);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(273, 13);
			this.label1.TabIndex = 15;
			this.label1.Text = "to see the contents of this information.";
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.linkLabel1.Location = new System.Drawing.Point(5, 444);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(54, 13);
			this.linkLabel1.TabIndex = 14;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Click here";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// SubmitFeedback
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(506, 501);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.attachOSPCheckBox);
			this.Controls.Add(this.commentsTextBox);
			this.Controls.Add(this.emailTextBox);
			this.Controls.Add(this.confidentialityLabel);
			this.Controls.Add(this.commentsLabel);
			this.Controls.Add(this.emailLabel);
			this.Controls.Add(this.subTitleLabel);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.headerPanel);
			this.Controls.Add(this.dontSendButton);
			this.Controls.Add(this.sendButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SubmitFeedback";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "[ProductName]";
			this.headerPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.informationHeaderPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorHeaderPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button sendButton;
		private System.Windows.Forms.Button dontSendButton;
		private System.Windows.Forms.Panel headerPanel;
		private System.Windows.Forms.Label headerLabel;
		private System.Windows.Forms.PictureBox errorHeaderPictureBox;
		private System.Windows.Forms.Label commentsLabel;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.Label subTitleLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.PictureBox informationHeaderPictureBox;
		private System.Windows.Forms.TextBox emailTextBox;
		private System.Windows.Forms.TextBox commentsTextBox;
		private System.Windows.Forms.CheckBox attachOSPCheckBox;
		/// <summary>
		/// label1 sits just right of linkLabel1 at the same height, so together they read "Click
		/// here to see the contents of this information."
		/// </summary>
		private System.Windows.Forms.Label label1;
        private LinkLabel linkLabel1;
        private LinkLabel confidentialityLabel;
    }
    #endregion

}
