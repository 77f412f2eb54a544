/*
 * Shows the progress of a publish or upload in a message grid while a Runner does the work on a
 * background thread started by Run. Runner events arrive on that thread, and each public handler
 * marshals them to a Sync method on the UI thread. Each message becomes a grid row whose Tag holds
 * the HEMessage, so rows can be hidden or shown again when Show Details changes, and each is also
 * appended to a text log offered through Submit Feedback. The operationInProgress flag, set by the
 * runner thread, decides whether Close and Back ask for confirmation first.
 */
using BridaNia.HubEdition.OSPTool.Logic;
using BridaNia.HubEdition.OSPTool.Properties;
using BridaNia.RuntimeCommon;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace BridaNia.HubEdition.OSPTool
{
    /// <summary>
    /// SetUp must be called before Back is used, because Back shows the Login form it stores, and
    /// Run must be called before the configuration, confirmation and details handlers, which all
    /// use the runner.
    /// </summary>
    public class Publish : Form
    {
        private Login login = null;
        private Thread runnerThread;

        #region Messaging Image Lists

        /// <summary>
        /// These indexes must match the key order of both imageListSmall and imageListLarge.
        /// </summary>
        private const int ImageIndexError = 0;
        private const int ImageIndexWarning = 1;
        private const int ImageIndexInfo = 2;
        private const int ImageIndexOk = 3;
        private const int ImageIndexStepSub = 4; // All sub steps have the same image
        private const int ImageIndexStepOnBase = 5; // Correct Step image is obtained from adding step counter to this imaage index

        #endregion // Messaging Image Lists

        /// <summary>
        /// Created by Run; Back, the pop-up buttons and row visibility all read it.
        /// </summary>
        private Runner runner = null;

        /// <summary>
        /// Grows by one line per message and is never reset, so it holds the whole run's log.
        /// </summary>
        private string messagesText = string.Empty;
        /// <summary>
        /// Written by the runner thread and read on the UI thread by Close and Back; Back also
        /// clears it itself before leaving.
        /// </summary>
        private bool operationInProgress = false;

        #region Constructors and Initialization

        /// <summary>
        /// SetUp and Run must still be called before the form is useful.
        /// </summary>
        public Publish()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer placeholders. After the first call they are gone, so later calls
        /// change nothing.
        /// </summary>
        internal void SetUp(Login login, bool justUpload)
        {
            Text = Text.Replace("[ProductName]", ProductInfo.Name());
            // Kept so Back can show this Login page again.
            this.login = login;
            // Set diplayed strings
            if (justUpload)
            {
                // For example the title becomes "Uploading Solution" and the instructions end
                // "being uploaded. This may take a while."
                labelTitle.Text = labelTitle.Text.Replace("[Operation]", "Uploading");
                labelInstructions.Text = labelInstructions.Text.Replace("[Operation]", "uploaded");
            }
            else
            {
                labelTitle.Text = labelTitle.Text.Replace("[Operation]", "Publishing");
                labelInstructions.Text = labelInstructions.Text.Replace("[Operation]", "published");
            }
        }
        #endregion // Constructors and Initialization

        /// <summary>
        /// Closing this window ends the whole application, not just this form.
        /// </summary>
        private void Publish_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When operation is in progress, prompt confirm cancel
            if (operationInProgress && DialogResult.Yes != Utils.MessageBoxShow(MessageId.CloseDuringOperation, MessageBoxButtons.YesNo, true, ProductInfo.Name()))
            {
                // Cancelling keeps the form open and the runner thread carries on.
                e.Cancel = true;
            }

            if (!e.Cancel)
            {
                // Make sure no form event is cancelling exit (in this case, the back button event)
                FormClosing -= Publish_FormClosing;
                // Application.Exit raises FormClosing again. The handler was removed first, so the
                // user is not prompted a second time.
                Application.Exit();
            }
        }

        #region Button Events
        /// <summary>
        /// Goes through Publish_FormClosing, which may ask for confirmation first.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns to the Login page, after a confirmation when a run is active.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            // When operation is in progress, prompt confirm cancel
            if (operationInProgress && DialogResult.Yes != Utils.MessageBoxShow(MessageId.BackDuringOperation, MessageBoxButtons.YesNo, true))
            {
                return;
            }

            // Make sure no form event is cancelling exit (in this case, the close event)
            FormClosing -= Publish_FormClosing;

            operationInProgress = false;
            // The three handlers are detached so that later runner events no longer reach this
            // form once it is closed; runner is still null if Run was never called.
            if (runner != null)
            {
                runner.OnMessage -= AddPublishMessage;
                runner.OnConfigurationNeeded -= ShowConfigurationButtons;
                runner.OnConfirmationNeeded -= ShowConfirmationButtons;
            }
            Close();
            // Close no longer exits the application because its handler was removed above, so the
            // Login form can be shown again.
            login.Show();
        }

        private void buttonSubmitFeedback_Click(object sender, EventArgs e)
        {
            SubmitFeedback submitFeedback = new SubmitFeedback();
            // The accumulated message log is carried as the exception message.
            submitFeedback.SetUp(false, string.Empty, new Exception(messagesText));
            // Shown modally, so this form waits until the feedback dialog closes.
            submitFeedback.ShowDialog();
        }
        #endregion // Button Events

        #region Grid and Message Methods

        private void dataGridViewMessages_SelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow can be null, for example when the grid is empty, and UpdateMessageInfo
            // then leaves the info area as it is.
            UpdateMessageInfo(dataGridViewMessages.CurrentRow);
        }

        #endregion // Grid and Message Methods

        #region Pop-ups

        /// <summary>
        /// Process.Start with a URL opens the default browser.
        /// </summary>
        private void buttonConfig_Click(object sender, EventArgs e)
        {
            // Open Configuration Page on browser
            Process.Start(runner.ConfigurationPageURL);

            // Stop waiting for user to configure
            SyncShowConfigurationButtons(false);
        }

        /// <summary>
        /// Tells the runner to go on without configuration, then hides both configuration buttons.
        /// </summary>
        private void buttonSkip_Click(object sender, EventArgs e)
        {
            // Continue Publishing, skipping configuration
            runner.ContinuePublishWithoutConfiguration();

            // Stop waiting for user to configure
            SyncShowConfigurationButtons(false);
        }

        /// <summary>
        /// Opens the confirmation URL in the default browser and hides the confirm button.
        /// </summary>
        private void buttonConfirm_Click(object sender, EventArgs e)
        {
            // Open Confirmation Page on browser
            Process.Start(runner.ConfirmationPageURL);

            // Stop waiting for user to confirm
            SyncShowConfirmationButtons(false);
        }
        # endregion // Pop-ups

        private void showDetailsCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling Show Details recomputes every row's visibility.
            UpdateRowsVisibility();
        }

        #region Utils

        /// <summary>
        /// Select given row and update message info
        /// </summary>
        /// <param name="row"></param>
        private void SelectRow(DataGridViewRow row)
        {
            // Cell 0 belongs to the hidden index column, and the current cell cannot be in an
            // invisible column.
            dataGridViewMessages.CurrentCell = row.Cells[1];
            UpdateMessageInfo(row);
        }

        /// <summary>
        /// Update rows visibility without losing current row
        /// </summary>
        private void UpdateRowsVisibility()
        {
            // Store current row
            DataGridViewCell currentCell = dataGridViewMessages.CurrentCell;

            // Update visibility for all rows
            foreach (DataGridViewRow row in dataGridViewMessages.Rows)
            {
                UpdateRowVisibility(row);
            }

            // If an invisible row was selected, restore row to latest visible row
            if (currentCell != null && !dataGridViewMessages.Rows[currentCell.RowIndex].Visible)
            {
                // When the selected row becomes hidden, fall back to the last visible row.
                SelectRow(dataGridViewMessages.Rows[dataGridViewMessages.Rows.GetLastRow(DataGridViewElementStates.Visible)]);
            }
            

            // Set FirstDisplayedRow to be the last one btw, if latest row wasn't selected and off screen
            if (dataGridViewMessages.CurrentCell != null)
            {
                // Scrolls so the current row sits at the bottom of the view. For example, current
                // row 30 with 10 displayed rows gives first row 21.
                int index = Math.Max(0, dataGridViewMessages.CurrentCell.RowIndex - dataGridViewMessages.DisplayedRowCount(false) + 1);
                while (!dataGridViewMessages.Rows[index].Visible && index > 0) index--;
                // Steps back past hidden rows so the first displayed row is a visible one,
                // stopping at row 0.
                dataGridViewMessages.FirstDisplayedScrollingRowIndex = index;
            }   
        }

        /// <summary>
        /// Set row visibility depending on current state
        /// </summary>
        /// <param name="row"></param>
        /// <returns>Visibility set for the row</returns>
        private bool UpdateRowVisibility(DataGridViewRow row)
        {
            // The Tag was set to the row's HEMessage when the row was added.
            HEMessage message = (HEMessage)row.Tag;
            bool newVisible = true;

            // If verbose messages are set as hidden, hide verbose message
            if (!showDetailsCheckbox.Checked && runner.IsVerboseMessage(message))
            {
                // Which messages count as verbose is decided by the runner, so this needs Run to
                // have created it.
                newVisible = false;
            }

            row.Visible = newVisible;
            return newVisible;
        }
        #endregion // Utils

        #region Message Handling

        #region Message Options (Done in Sync)
        /// <summary>
        /// Runs on the UI thread: picks the icon index, adds the row, moves the selection when the
        /// user is at the end, and appends the message to the feedback log.
        /// </summary>
        private void SyncAddPublishMessage(Runner.MessageHandler handler)
        {
            // Each new message shows the processing icon again; DisableProcessing hides it when
            // the run ends or stops for user input.
            pictureBoxProcessing.Visible = true;
            HEMessage message = handler.Message;

            // Message types not handled by the switch keep the error icon.
            int imageIndex = ImageIndexError;
            switch (message.Type)
            {
                case HEMessageType.OK: imageIndex = ImageIndexOk; break;
                case HEMessageType.Warning: imageIndex = ImageIndexWarning; break;
                case HEMessageType.Info: imageIndex = ImageIndexInfo; break;
                case HEMessageType.Error: imageIndex = ImageIndexError; break;
            }
            
            if (message.ExtraInfo == "step")
            {
                // Step icons start at index 5 ("1.ico"), so step 1 maps to 5 and step 3 to 7; the
                // lists hold step icons up to index 19.
                imageIndex = ImageIndexStepOnBase + (runner.Step - 1);
            }
            else if(message.ExtraInfo == "step_sub")
            {
                imageIndex = ImageIndexStepSub;
            }

            // Detached while the row is added and selected, because SelectRow already updates the
            // message info.
            dataGridViewMessages.SelectionChanged -= dataGridViewMessages_SelectionChanged;

            DataGridViewRowCollection rows = dataGridViewMessages.Rows;
            // Computed before the new row is added. The view follows new messages only when the
            // grid is empty or the user is scrolled to the last visible row; otherwise their
            // selection and scroll position stay put.
            bool updateSelectedRow = rows.Count == 0 || rows.GetLastRow(DataGridViewElementStates.Displayed) == rows.GetLastRow(DataGridViewElementStates.Visible);

            if (imageListSmall.Images.Count == 0)
                return;
            DataGridViewRow row = new DataGridViewRow();
            // The image index goes in the hidden first column as a string, so UpdateMessageInfo
            // can pick the large icon at the same index later.
            row.CreateCells(dataGridViewMessages, imageIndex.ToString(), imageListSmall.Images[imageIndex], message.Message, message.Detail);
            // Lets UpdateRowVisibility reread the message when Show Details changes.
            row.Tag = message;

            // Visibility is decided before adding, so a hidden verbose row is never auto-selected.
            bool visible = UpdateRowVisibility(row);

            dataGridViewMessages.Rows.Add(row);
            // A hidden verbose row is added but not selected, and the current selection stays
            // where it was.
            if (visible && updateSelectedRow)
            {
                SelectRow(row);
            }
            // Reattached only after the row is selected, so the handler does not run for the
            // programmatic selection.
            dataGridViewMessages.SelectionChanged += dataGridViewMessages_SelectionChanged;

            // Accumulates a plain-text log in the form "[extra] message - [detail]", which is sent
            // with feedback.
            messagesText = messagesText + "[" + message.ExtraInfo + "] " + message.Message + " - [" + message.Detail + "]" + Environment.NewLine;

            // Enable FeedBack button
            if (message.Submitable)
                EnableSubmitFeedback();
        }

        /// <summary>
        /// Fills the info area below the grid from a row's cells; a null row leaves it unchanged.
        /// </summary>
        private void UpdateMessageInfo(DataGridViewRow row)
        {
            if (row != null)
            {
                // Cells hold the image index (0), icon (1), message (2) and detail (3), in column
                // order.
                int imageType = int.Parse((string)row.Cells[0].Value);
                // The same index picks the large version of the row's icon, which is why both
                // image lists keep the same order.
                pictureBoxType.Image = imageListLarge.Images[imageType];
                labelMessage.Text = (string)row.Cells[2].Value;
                textBoxDetail.Text = (string)row.Cells[3].Value;
            }
        }
        #endregion // Message Options (Done in Sync)

        #region Message Handling (Callable from Runner Thread)

        /// <summary>
        /// Raised on the runner thread. Invoke runs the update on the UI thread and blocks until it
        /// is done. Before the handle exists, the update runs directly.
        /// </summary>
        public void AddPublishMessage(Runner.MessageHandler handler)
        {
            // Both checks are needed because Invoke requires a live window handle.
            if (IsHandleCreated && !IsDisposed)
            {
                Invoke(new SyncAddPublishMessageDelegate(SyncAddPublishMessage), handler);
            }
            else
            {
                SyncAddPublishMessage(handler);
            }
        }
        #endregion // Message Handling

        #endregion // Message Handling

        #region Control Options (Done in Sync)

        /// <summary>
        /// Matches SyncAddPublishMessage so Invoke can pass the handler through.
        /// </summary>
        private delegate void SyncAddPublishMessageDelegate(Runner.MessageHandler message);

        private void SyncDisableProcessing()
        {
            // Hides the spinner in the header; only this method and SyncAddPublishMessage change
            // its visibility.
            pictureBoxProcessing.Visible = false;
        }


        // Enables Submit Feedback button
        public void SyncEnableSubmitFeedback()
        {
            buttonSubmitFeedback.Visible = true;
            // The checkbox shares the feedback button's spot, so it moves to its right. With
            // default 3px margins this is 12 + 130 + 3 + 3 = 148.
            showDetailsCheckbox.Left = buttonSubmitFeedback.Left + buttonSubmitFeedback.Width + buttonSubmitFeedback.Margin.Right + showDetailsCheckbox.Margin.Left;
        }

        // Show config buttons
        public void SyncShowConfigurationButtons(bool visible)
        {
            // The configuration and skip buttons are always shown and hidden together.
            buttonConfig.Visible = visible;
            buttonSkip.Visible = visible;
        }

        // Show confirmation button
        public void SyncShowConfirmationButtons(bool visible)
        {
            // This button shares its location with buttonConfig, so the two should not be visible
            // together.
            buttonConfirm.Visible = visible;
        }
        #endregion // Control Options (Done in Sync)

        #region Control Options (Callable from Runner Thread)

        /// <summary>
        /// Used for the parameterless Sync methods.
        /// </summary>
        private delegate void SyncEnablerDelegate();

        /// <summary>
        /// Callable from the runner thread, and marshalled the same way as messages.
        /// </summary>
        public void DisableProcessing()
        {
            if (IsHandleCreated && !IsDisposed)
                Invoke(new SyncEnablerDelegate(SyncDisableProcessing));
            else
                SyncDisableProcessing();
        }

        public void EnableSubmitFeedback()
        {
            // Also called from SyncAddPublishMessage on the UI thread, where Invoke runs the
            // update on that same thread.
            if (IsHandleCreated && !IsDisposed)
                Invoke(new SyncEnablerDelegate(SyncEnableSubmitFeedback));
            else
                SyncEnableSubmitFeedback();
        }
        
        // Shows config buttons (syncing if needed)
        public void ShowConfigurationButtons(Runner.ConfigurationHandler handler)
        {
            // The processing icon is hidden first, since the run now waits for the user; only the
            // buttons' visibility changes here.
            DisableProcessing();
            if (IsHandleCreated && !IsDisposed)
            {
                Invoke(new SyncShowDelegate(SyncShowConfigurationButtons), true);
            }
            else
            {
                SyncShowConfigurationButtons(true);
            }
        }

        // Shows confirmation button pair (syncing if needed)
        public void ShowConfirmationButtons(Runner.ConfirmationHandler handler)
        {
            // Same pattern as ShowConfigurationButtons, for the confirm button.
            DisableProcessing();
            if (IsHandleCreated && !IsDisposed)
            {
                Invoke(new SyncShowDelegate(SyncShowConfirmationButtons), true);
            }
            else
            {
                SyncShowConfirmationButtons(true);
            }
        }

        /// <summary>
        /// Shared by the two show methods, which pass true.
        /// </summary>
        private delegate void SyncShowDelegate(bool visible);
        #endregion // Control Options (Done in Sync)

        #region Running (Thread Handling)
        /// <summary>
        /// Each call makes a new Runner and a new thread; the events are bound before the thread
        /// starts, so none of the runner's first messages are missed.
        /// </summary>
        public void Run(string ospUrl, string hostName, string userName, string password, Version version, bool isInteractive, bool justUpload, Action onFinished)
        {
            // The package path is wrapped in a FileInfo; the credentials are passed through as
            // given.
            RunnerOptions runnerOptions = new RunnerOptions()
            {
                Osp = new FileInfo(ospUrl),
                HostName = hostName,
                UserName = userName,
                Password = password,
                Version = version,
                IsInteractive = isInteractive,
                JustUpload = justUpload,
            };

            // Setup runner
            runner = new Runner(runnerOptions);
            // Runner events fire on the runner thread, and each handler marshals to the UI thread.
            runner.OnMessage += AddPublishMessage;
            runner.OnConfigurationNeeded += ShowConfigurationButtons;
            runner.OnConfirmationNeeded += ShowConfirmationButtons;
            
            // Start runner
            runnerThread = new Thread(() =>
            {
                // Set on the runner thread itself, so the flag turns true only once the thread has
                // started.
                operationInProgress = true;
                try
                {
                    // Blocks this background thread for the whole publish.
                    runner.Run();
                }
                finally
                {
                    // Runs even when runner.Run throws: the flag is cleared and the processing
                    // icon hidden.
                    operationInProgress = false;
                    DisableProcessing();
                    // The callback runs on the runner thread, not on the UI thread.
                    onFinished?.Invoke();
                }
            });
            // A background thread does not keep the process alive after Application.Exit.
            runnerThread.IsBackground = true;
            // Starting returns at once; Run does not wait for the publish to end.
            runnerThread.Start();
        }

        /// <summary>
        /// Uses the tool's default package path and passes no completion callback.
        /// </summary>
        public void Run(string hostName, string userName, string password, Version version, bool isInteractive, bool justUpload)
        {
            // Tool.OSPPath is the path Login stored after its handshake.
            Run(Tool.OSPPath, hostName, userName, password, version, isInteractive, justUpload, null);
        }

        #endregion // Running (Thread Handling)

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns the two image lists, which are disposed with it in Dispose.
        /// </summary>
        private IContainer components = null;
        private DataGridView dataGridViewMessages;
        private ImageList imageListSmall;
        private Panel panelHeader;
        private Label labelTitle;
        private Label labelInstructions;
        private PictureBox pictureBoxIcon;
        private Panel panelControl;
        private Button buttonClose;
        private Button buttonBack;
        private GroupBox groupBoxControl;
        private Button buttonSubmitFeedback;
        private PictureBox pictureBoxType;
        private Label labelMessage;
        private TextBox textBoxDetail;
        private ImageList imageListLarge;
        private GroupBox groupBoxHeader;
        /// <summary>
        /// The four columns, in order TypeIndex, Type, Message and Details, are cell indexes 0 to 3
        /// for CreateCells and UpdateMessageInfo.
        /// </summary>
        private DataGridViewTextBoxColumn TypeIndex;
        private DataGridViewImageColumn Type;
        private DataGridViewTextBoxColumn Message;
        private DataGridViewTextBoxColumn Details;
        private PictureBox pictureBoxProcessing;
        private Button buttonConfig;
        private Button buttonSkip;
        private CheckBox showDetailsCheckbox;
        private Button buttonConfirm;

        /// <summary>
        /// Disposes the components container, and with it the image lists, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The confirm button sits at the same place as the config button, and both image lists
        /// load their images from the form's resources and name twenty keys in the order the image
        /// index constants expect.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Publish));
            this.panelHeader = new Panel();
            this.pictureBoxProcessing = new PictureBox();
            this.labelTitle = new Label();
            this.labelInstructions = new Label();
            this.pictureBoxIcon = new PictureBox();
            this.panelControl = new Panel();
            this.showDetailsCheckbox = new CheckBox();
            this.buttonConfig = new Button();
            this.buttonSkip = new Button();
            this.buttonSubmitFeedback = new Button();
            this.buttonBack = new Button();
            this.groupBoxControl = new GroupBox();
            this.buttonClose = new Button();
            this.labelMessage = new Label();
            this.textBoxDetail = new TextBox();
            this.pictureBoxType = new PictureBox();
            this.groupBoxHeader = new GroupBox();
            this.dataGridViewMessages = new DataGridView();
            this.TypeIndex = new DataGridViewTextBoxColumn();
            this.Type = new DataGridViewImageColumn();
            this.Message = new DataGridViewTextBoxColumn();
            this.Details = new DataGridViewTextBoxColumn();
            this.imageListSmall = new ImageList(this.components);
            this.imageListLarge = new ImageList(this.components);
            this.buttonConfirm = new Button();
            this.panelHeader.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxProcessing)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.panelControl.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxType)).BeginInit();
            ((ISupportInitialize)(this.dataGridViewMessages)).BeginInit();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = Color.White;
            this.panelHeader.Controls.Add(this.pictureBoxProcessing);
            this.panelHeader.Controls.Add(this.labelTitle);
            this.panelHeader.Controls.Add(this.labelInstructions);
            this.panelHeader.Controls.Add(this.pictureBoxIcon);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(698, 64);
            this.panelHeader.TabIndex = 0;
            // 
            // pictureBoxProcessing
            // 
            this.pictureBoxProcessing.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBoxProcessing.Image = Resources.Processing;
            this.pictureBoxProcessing.Location = new Point(654, 16);
            this.pictureBoxProcessing.Name = "pictureBoxProcessing";
            this.pictureBoxProcessing.Size = new Size(32, 32);
            this.pictureBoxProcessing.TabIndex = 10;
            this.pictureBoxProcessing.TabStop = false;
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.Location = new Point(61, 12);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(587, 15);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "[Operation] Solution";
            this.labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelInstructions
            // 
            this.labelInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelInstructions.Location = new Point(61, 27);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new Size(587, 25);
            this.labelInstructions.TabIndex = 2;
            this.labelInstructions.Text = "Please wait while the Solution is being [Operation]. This may take a while.";
            this.labelInstructions.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Image = Resources.Publish;
            this.pictureBoxIcon.Location = new Point(12, 12);
            this.pictureBoxIcon.Name = "pictureBoxIcon";
            this.pictureBoxIcon.Size = new Size(40, 40);
            this.pictureBoxIcon.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxIcon.TabIndex = 14;
            this.pictureBoxIcon.TabStop = false;
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.buttonConfirm);
            this.panelControl.Controls.Add(this.showDetailsCheckbox);
            this.panelControl.Controls.Add(this.buttonConfig);
            this.panelControl.Controls.Add(this.buttonSkip);
            this.panelControl.Controls.Add(this.buttonSubmitFeedback);
            this.panelControl.Controls.Add(this.buttonBack);
            this.panelControl.Controls.Add(this.groupBoxControl);
            this.panelControl.Controls.Add(this.buttonClose);
            this.panelControl.Dock = DockStyle.Bottom;
            this.panelControl.Location = new Point(0, 390);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new Size(698, 48);
            this.panelControl.TabIndex = 5;
            // 
            // showDetailsCheckbox
            // 
            this.showDetailsCheckbox.AutoSize = true;
            this.showDetailsCheckbox.Location = new Point(12, 17);
            this.showDetailsCheckbox.Name = "showDetailsCheckbox";
            this.showDetailsCheckbox.Size = new Size(88, 17);
            this.showDetailsCheckbox.TabIndex = 17;
            this.showDetailsCheckbox.Text = "Show &Details";
            this.showDetailsCheckbox.UseVisualStyleBackColor = true;
            this.showDetailsCheckbox.CheckedChanged += new EventHandler(this.showDetailsCheckbox_CheckedChanged);
            // 
            // buttonConfig
            // 
            this.buttonConfig.Location = new Point(242, 13);
            this.buttonConfig.Name = "buttonConfig";
            this.buttonConfig.Size = new Size(153, 23);
            this.buttonConfig.TabIndex = 11;
            this.buttonConfig.Text = "&Go To Configuration Page";
            this.buttonConfig.UseVisualStyleBackColor = true;
            this.buttonConfig.Visible = false;
            this.buttonConfig.Click += new EventHandler(this.buttonConfig_Click);
            // 
            // buttonSkip
            // 
            this.buttonSkip.Location = new Point(401, 13);
            this.buttonSkip.Name = "buttonSkip";
            this.buttonSkip.Size = new Size(123, 23);
            this.buttonSkip.TabIndex = 10;
            this.buttonSkip.Text = "S&kip Configuration";
            this.buttonSkip.UseVisualStyleBackColor = true;
            this.buttonSkip.Visible = false;
            this.buttonSkip.Click += new EventHandler(this.buttonSkip_Click);
            // 
            // buttonSubmitFeedback
            // 
            this.buttonSubmitFeedback.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSubmitFeedback.Location = new Point(12, 13);
            this.buttonSubmitFeedback.Name = "buttonSubmitFeedback";
            this.buttonSubmitFeedback.Size = new Size(130, 23);
            this.buttonSubmitFeedback.TabIndex = 9;
            this.buttonSubmitFeedback.Text = "&Submit Feedback";
            this.buttonSubmitFeedback.UseVisualStyleBackColor = true;
            this.buttonSubmitFeedback.Visible = false;
            this.buttonSubmitFeedback.Click += new EventHandler(this.buttonSubmitFeedback_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonBack.Location = new Point(530, 13);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new Size(75, 23);
            this.buttonBack.TabIndex = 7;
            this.buttonBack.Text = "&Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new EventHandler(this.buttonBack_Click);
            // 
            // groupBoxControl
            // 
            this.groupBoxControl.Dock = DockStyle.Top;
            this.groupBoxControl.Location = new Point(0, 0);
            this.groupBoxControl.Name = "groupBoxControl";
            this.groupBoxControl.Size = new Size(698, 4);
            this.groupBoxControl.TabIndex = 6;
            this.groupBoxControl.TabStop = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(611, 13);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 8;
            this.buttonClose.Text = "&Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMessage.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelMessage.Location = new Point(50, 327);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(636, 15);
            this.labelMessage.TabIndex = 15;
            this.labelMessage.Text = "Inititializing Operation...";
            this.labelMessage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textBoxDetail
            // 
            this.textBoxDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxDetail.BackColor = SystemColors.Control;
            this.textBoxDetail.BorderStyle = BorderStyle.None;
            this.textBoxDetail.Location = new Point(53, 345);
            this.textBoxDetail.Multiline = true;
            this.textBoxDetail.Name = "textBoxDetail";
            this.textBoxDetail.ReadOnly = true;
            this.textBoxDetail.ScrollBars = ScrollBars.Vertical;
            this.textBoxDetail.Size = new Size(633, 32);
            this.textBoxDetail.TabIndex = 16;
            // 
            // pictureBoxType
            // 
            this.pictureBoxType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pictureBoxType.BackColor = Color.Transparent;
            this.pictureBoxType.Image = Resources.Information;
            this.pictureBoxType.Location = new Point(12, 327);
            this.pictureBoxType.Name = "pictureBoxType";
            this.pictureBoxType.Size = new Size(32, 32);
            this.pictureBoxType.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBoxType.TabIndex = 15;
            this.pictureBoxType.TabStop = false;
            // 
            // groupBoxHeader
            // 
            this.groupBoxHeader.Dock = DockStyle.Top;
            this.groupBoxHeader.Location = new Point(0, 64);
            this.groupBoxHeader.Name = "groupBoxHeader";
            this.groupBoxHeader.Size = new Size(698, 4);
            this.groupBoxHeader.TabIndex = 3;
            this.groupBoxHeader.TabStop = false;
            // 
            // dataGridViewMessages
            // 
            this.dataGridViewMessages.AllowUserToAddRows = false;
            this.dataGridViewMessages.AllowUserToDeleteRows = false;
            this.dataGridViewMessages.AllowUserToResizeRows = false;
            this.dataGridViewMessages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewMessages.BackgroundColor = SystemColors.Window;
            this.dataGridViewMessages.BorderStyle = BorderStyle.Fixed3D;
            this.dataGridViewMessages.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMessages.ColumnHeadersVisible = false;
            this.dataGridViewMessages.Columns.AddRange(new DataGridViewColumn[] {
                this.TypeIndex,
                this.Type,
                this.Message,
                this.Details});
            this.dataGridViewMessages.Location = new Point(0, 68);
            this.dataGridViewMessages.Name = "dataGridViewMessages";
            this.dataGridViewMessages.RowHeadersVisible = false;
            this.dataGridViewMessages.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewMessages.Size = new Size(698, 253);
            this.dataGridViewMessages.TabIndex = 4;
            this.dataGridViewMessages.SelectionChanged += new EventHandler(this.dataGridViewMessages_SelectionChanged);
            // 
            // TypeIndex
            // 
            this.TypeIndex.HeaderText = "TypeIndex";
            this.TypeIndex.Name = "TypeIndex";
            this.TypeIndex.ReadOnly = true;
            this.TypeIndex.Resizable = DataGridViewTriState.False;
            this.TypeIndex.Visible = false;
            // 
            // Type
            // 
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            this.Type.Resizable = DataGridViewTriState.False;
            this.Type.Width = 20;
            // 
            // Message
            // 
            this.Message.HeaderText = "Message";
            this.Message.Name = "Message";
            this.Message.ReadOnly = true;
            // 
            // Details
            // 
            this.Details.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Details.HeaderText = "Details";
            this.Details.Name = "Details";
            this.Details.ReadOnly = true;
            // 
            // imageListSmall
            // 
            this.imageListSmall.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
            this.imageListSmall.TransparentColor = Color.Transparent;
            this.imageListSmall.Images.SetKeyName(0, "Error.ico");
            this.imageListSmall.Images.SetKeyName(1, "Warning.ico");
            this.imageListSmall.Images.SetKeyName(2, "Information.ico");
            this.imageListSmall.Images.SetKeyName(3, "Ok.ico");
            this.imageListSmall.Images.SetKeyName(4, "sub.ico");
            this.imageListSmall.Images.SetKeyName(5, "1.ico");
            this.imageListSmall.Images.SetKeyName(6, "2.ico");
            this.imageListSmall.Images.SetKeyName(7, "3.ico");
            this.imageListSmall.Images.SetKeyName(8, "4.ico");
            this.imageListSmall.Images.SetKeyName(9, "5.ico");
            this.imageListSmall.Images.SetKeyName(10, "6.ico");
            this.imageListSmall.Images.SetKeyName(11, "7.ico");
            this.imageListSmall.Images.SetKeyName(12, "8.ico");
            this.imageListSmall.Images.SetKeyName(13, "9.ico");
            this.imageListSmall.Images.SetKeyName(14, "10.ico");
            this.imageListSmall.Images.SetKeyName(15, "11.ico");
            this.imageListSmall.Images.SetKeyName(16, "12.ico");
            this.imageListSmall.Images.SetKeyName(17, "13.ico");
            this.imageListSmall.Images.SetKeyName(18, "14.ico");
            this.imageListSmall.Images.SetKeyName(19, "15.ico");
            // 
            // imageListLarge
            // 
            this.imageListLarge.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListLarge.ImageStream")));
            this.imageListLarge.TransparentColor = Color.Transparent;
            this.imageListLarge.Images.SetKeyName(0, "Error.ico");
            this.imageListLarge.Images.SetKeyName(1, "Warning.ico");
            this.imageListLarge.Images.SetKeyName(2, "Information.ico");
            this.imageListLarge.Images.SetKeyName(3, "Ok.ico");
            this.imageListLarge.Images.SetKeyName(4, "sub.ico");
            this.imageListLarge.Images.SetKeyName(5, "1.ico");
            this.imageListLarge.Images.SetKeyName(6, "2.ico");
            this.imageListLarge.Images.SetKeyName(7, "3.ico");
            this.imageListLarge.Images.SetKeyName(8, "4.ico");
            this.imageListLarge.Images.SetKeyName(9, "5.ico");
            this.imageListLarge.Images.SetKeyName(10, "6.ico");
            this.imageListLarge.Images.SetKeyName(11, "7.ico");
            this.imageListLarge.Images.SetKeyName(12, "8.ico");
            this.imageListLarge.Images.SetKeyName(13, "9.ico");
            this.imageListLarge.Images.SetKeyName(14, "10.ico");
            this.imageListLarge.Images.SetKeyName(15, "11.ico");
            this.imageListLarge.Images.SetKeyName(16, "12.ico");
            this.imageListLarge.Images.SetKeyName(17, "13.ico");
            this.imageListLarge.Images.SetKeyName(18, "14.ico");
            this.imageListLarge.Images.SetKeyName(19, "15.ico");
            // 
            // buttonConfirm
            // 
            this.buttonConfirm.Location = new Point(242, 13);
            this.buttonConfirm.Name = "buttonConfirm";
            this.buttonConfirm.Size = new Size(153, 23);
            this.buttonConfirm.TabIndex = 18;
            this.buttonConfirm.Text = "&Go To Confirmation Page";
            this.buttonConfirm.UseVisualStyleBackColor = true;
            this.buttonConfirm.Visible = false;
            this.buttonConfirm.Click += new EventHandler(this.buttonConfirm_Click);
            // 
            // Publish
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(698, 438);
            this.Controls.Add(this.textBoxDetail);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.pictureBoxType);
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.groupBoxHeader);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.dataGridViewMessages);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(706, 465);
            this.Name = "Publish";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "[ProductName]";
            this.FormClosing += new FormClosingEventHandler(this.Publish_FormClosing);
            this.panelHeader.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBoxProcessing)).EndInit();
            ((ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.panelControl.ResumeLayout(false);
            this.panelControl.PerformLayout();
            ((ISupportInitialize)(this.pictureBoxType)).EndInit();
            ((ISupportInitialize)(this.dataGridViewMessages)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
