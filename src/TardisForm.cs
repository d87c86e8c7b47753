/*
 * Windows form for building an ordered list of log files, merging them through Program, and
 * rewriting the output for a chosen time range. Each add, move or delete pushes the list back to
 * Program, so the merge order follows the list box. Program._bProcessContinue is the shared run
 * flag. The merge click sets it, a second click clears it, and the 200 ms timer polls it along
 * with Program's progress values to animate the display. When a run ends, the timer loads the
 * found time range into the form, and Rewrite Output passes that range or the user's edits to
 * Program.DoOutput.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;

namespace Tardis
{
    public class TardisForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Full bar width, taken as the panel's designer width minus 10; the progress code shrinks
        /// the panel from this value.
        /// </summary>
        private static int panelStartWidth;
        private static int panelStartX;
        /// <summary>
        /// Time range handed to DoOutput. It is -1 when its box is emptied, and Program's raw
        /// values after a run.
        /// </summary>
        private static long fstartTime;
        private static long fendTime;
        private static bool bShowAxe = true;
        /// <summary>
        /// Current axe frame, cycling 1, 2, 3.
        /// </summary>
        private static int nAxeGif = 1;
        private static bool bOneShot = false;
        /// <summary>
        /// Saved caption, so the button can go back to it after a run.
        /// </summary>
        private static string processButtonText;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button logFileButton;
        private System.Windows.Forms.Button progressButton;
        private System.Windows.Forms.Button processButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ListBox listofFiles;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox textUTC;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureAxe;
        private System.Windows.Forms.Panel panelOverFloor;
        private System.Windows.Forms.GroupBox groupAdjustments;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textEndTime;
        private System.Windows.Forms.TextBox textStartTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textOutputPath;
        private System.Windows.Forms.Button buttonViewOutput;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonRedoOutput;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button buttonView;
        private System.Windows.Forms.LinkLabel linkHelp;
        private System.Windows.Forms.CheckBox checkBoxLocalTime;

        public TardisForm()
        {
            InitializeComponent();
            this.Text = "TARDIS v" + Application.ProductVersion;
            // With the designer width of 87, this gives 77, and the merge click restores 77 + 10 =
            // 87.
            panelStartWidth = panelOverFloor.Size.Width - 10;
            panelStartX = panelOverFloor.Location.X;
            processButtonText = processButton.Text;
        }

        private void logFileButton_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only file drops are accepted; with None, DragDrop is not raised.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = System.Windows.Forms.DragDropEffects.Move;
            else
                e.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        private void logFileButton_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {			
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The box is rebuilt from Program.GetFileList rather than from these names, so it
                // shows whatever Program kept.
                string[] s = (string[])e.Data.GetData(DataFormats.FileDrop);
				Program.AddFiles(s);
                UpdateFileList();
			}
        }
		
		private void logFileButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Multiselect = true;
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Program.AddFiles(openFileDialog1.FileNames);
	            UpdateFileList();			
			}
		}

		/// <summary>
		/// Rebuilds the list from Program. Merging needs at least two files. Setting the UTC and
		/// output text raises their TextChanged handlers, which send the values back to Program.
		/// </summary>
		private void UpdateFileList()
		{
			listofFiles.BeginUpdate();
			listofFiles.Items.Clear();
            string[] arr = Program.GetFileList();
            foreach (string s in arr)
                listofFiles.Items.Add(s);
            listofFiles.EndUpdate();

            if (listofFiles.Items.Count > 1)
                processButton.Enabled = true;
            else
                processButton.Enabled = false;
            textUTC.Text = Program.UTCDefaultToString();
            textOutputPath.Text = Program.OutputFile;
            // Clearing the items drops the selection, so the button states are worked out again
            // for the new list.
            listofFiles_SelectedIndexChanged(new object(), new System.EventArgs());
		}

		private void listofFiles_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // The timer sets SelectedIndex on every tick of a run, which raises this handler; the
            // buttons stay as they were until the run ends.
            if (Program._bProcessContinue)
                return;

			if (listofFiles.SelectedIndex < 0)
			{
				buttonUp.Enabled = false;
				buttonDown.Enabled = false;
				buttonDelete.Enabled = false;
				buttonView.Enabled = false;
			}
			else
			{
				buttonDelete.Enabled = true;
				buttonView.Enabled = true;
				// For 3 items, Up is off at index 0, and Down is off at index 2 because 3 < 3 is
				// false.
				buttonUp.Enabled = (listofFiles.SelectedIndex > 0);
				buttonDown.Enabled = (listofFiles.SelectedIndex + 1 < listofFiles.Items.Count);
			}
		}

		private void buttonUp_Click(object sender, System.EventArgs e)
        {
            if (Program._bProcessContinue)
                return;
            // Depends on Up being disabled at index 0, so SelectedIndex - 1 is never negative.
            string sTemp = (string)listofFiles.Items[listofFiles.SelectedIndex - 1];
			listofFiles.Items[listofFiles.SelectedIndex - 1] = listofFiles.Items[listofFiles.SelectedIndex];
			listofFiles.Items[listofFiles.SelectedIndex] = sTemp;
			listofFiles.SetSelected(listofFiles.SelectedIndex - 1, true);
            // The list box contents are copied into a string array, which becomes Program's new
            // merge order.
            Program.SetFileList((string[])(new ArrayList(listofFiles.Items)).ToArray(typeof(string)));
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
        {
            if (Program._bProcessContinue)
                return;
            int restoreSelect = listofFiles.SelectedIndex - 1;
            // This removes the selected item; merging again needs more than one file left.
            listofFiles.Items.RemoveAt(restoreSelect + 1);
            Program.SetFileList((string[])(new ArrayList(listofFiles.Items)).ToArray(typeof(string)));
            processButton.Enabled = (listofFiles.Items.Count > 1);
		}

		private void buttonDown_Click(object sender, System.EventArgs e)
        {
            if (Program._bProcessContinue)
                return;
            string sTemp = (string)listofFiles.Items[listofFiles.SelectedIndex + 1];
			listofFiles.Items[listofFiles.SelectedIndex + 1] = listofFiles.Items[listofFiles.SelectedIndex];
			listofFiles.Items[listofFiles.SelectedIndex] = sTemp;
			listofFiles.SetSelected(listofFiles.SelectedIndex + 1, true);
            Program.SetFileList((string[])(new System.Collections.ArrayList(listofFiles.Items)).ToArray(typeof(string)));
        }

        /// <summary>
        /// Works as a toggle: it starts a run when idle, or clears the flag during one.
        /// </summary>
        private void processButton_Click(object sender, System.EventArgs e)
        {
            if (!Program._bProcessContinue)
            {
                // Resets the progress panel to its full width and starting position before a new
                // run.
                Size s = new Size(panelStartWidth + 10, panelOverFloor.Size.Height);
                panelOverFloor.Size = s;
                Point p = new Point(panelStartX, panelOverFloor.Location.Y);
                panelOverFloor.Location = p;
                panelOverFloor.Visible = true;
                // The timer polls Program's state to drive the progress display. The run is marked
                // here, as a merge can end before the first tick sees it.
                Program._bProcessContinue = true;
                bOneShot = true;
                Program.ProcessFiles();
            }
            else
                Program._bProcessContinue = false;
        }

		private void buttonView_Click(object sender, System.EventArgs e)
		{
			if (listofFiles.SelectedIndex >= 0)
			{
				// Opens the file in the program associated with it.
				Process.Start((string)listofFiles.Items[listofFiles.SelectedIndex]);
			}
		}

		/// <summary>
		/// Runs every 200 ms for the life of the form. During merging, it highlights the file being
		/// worked on and cycles the axe frames.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
            if (Program._bProcessContinue)
            {
                pictureAxe.Visible = true;
                bShowAxe = !bShowAxe;
                listofFiles.SelectedIndex = Program.FileBeingProcessed;
                bOneShot = true;
				if (!Program.bWritting)
				{
				    processButton.Text = "Stop Merge";
                    switch (nAxeGif)
                    {
                        case 1:
                            pictureAxe.BackgroundImage = Tardis.Properties.Resources.axe1;
                            break;

                        case 2:
                            pictureAxe.BackgroundImage = Tardis.Properties.Resources.axe2;
                            break;

                        case 3:
                            pictureAxe.BackgroundImage = Tardis.Properties.Resources.axe3;
                            break;
                    }
                    // Frame 1 goes to 2, 2 goes to 3, and 3 wraps to 1.
                    nAxeGif = (nAxeGif % 3) + 1;
                }
				else
				{
					processButton.Text = "Stop Output";
                    pictureAxe.Visible = false;
					// The panel covers the bar and slides right as output proceeds. With width 77
					// at 50%, percentNum = 3850 / 100 = 38, so the width becomes 49 and X moves
					// right by 38. At 100%, the width is 10.
					int percentNum = panelStartWidth * Program.FileProcessPercent /  100;
                    Size s = new Size(panelStartWidth - percentNum + 10, panelOverFloor.Size.Height);
                    panelOverFloor.Size = s;
                    Point p = new Point(panelStartX + percentNum, panelOverFloor.Location.Y);
                    panelOverFloor.Location = p;
				}
            }
            else
            {
                // bOneShot is set by the click and on any tick during processing. The reset runs
                // once on the first idle tick after a run ends, not on every idle tick.
                if (bOneShot)
                {
                    processButton.Text = processButtonText;
                    bShowAxe = true;
                    // With the flag clear, this raises the selection handler, which disables the
                    // item buttons.
                    listofFiles.SelectedIndex = -1;
                    bOneShot = false;
                    pictureAxe.Visible = false;
                    pictureAxe.ResumeLayout(true);
                    panelOverFloor.Visible = false;
                    nAxeGif = 1;
                    // Values of TimeRounding or less are treated as no timestamp found, and the boxes
                    // keep their text. The range fields still take the raw values.
                    if (Program.FirstTime > Program.TimeRounding)
                        textStartTime.Text = Program.TSToString(Program.FirstTime);
                    if (Program.MaxTime > Program.TimeRounding)
                        textEndTime.Text = Program.TSToString(Program.MaxTime);
                    // Setting the boxes above raises their TextChanged handlers, which store
                    // parsed values; these lines then overwrite them with Program's raw values.
                    fstartTime = Program.FirstTime;
                    fendTime = Program.MaxTime;
                }
            }			
		}

		private void textUTC_TextChanged(object sender, System.EventArgs e)
		{
            // Program decides whether the offset text is valid; rejected text turns red.
            if (Program.SetDefaultUTCTime(textUTC.Text))
                textUTC.ForeColor = System.Drawing.Color.Black;
            else
                textUTC.ForeColor = System.Drawing.Color.Red;
		}

		private void textOutputPath_TextChanged(object sender, System.EventArgs e)
		{
			// Each edit is passed to Program straight away.
			Program.OutputFile = textOutputPath.Text;
		}

		private void buttonViewOutput_Click(object sender, System.EventArgs e)
		{
			// Nothing happens if the path does not name an existing file.
			if (File.Exists(textOutputPath.Text))
			{
				Process.Start(textOutputPath.Text);
			}
		}

		private void buttonRedoOutput_Click(object sender, System.EventArgs e)
		{
            string saveText = buttonRedoOutput.Text;
            buttonRedoOutput.Text = "Writing..";
            // Lets the new caption paint before DoOutput is called.
            Application.DoEvents();
            // The flag must be set before DoOutput, which writes only while it is set.
            Program._bProcessContinue = true;
            // Uses the range from the time boxes or the last run; an emptied box gives -1.
            Program.DoOutput(fstartTime, fendTime);
            buttonRedoOutput.Text = saveText;
		}

		private void textStartTime_TextChanged(object sender, System.EventArgs e)
		{
            int markerPos = 0;
            if (textStartTime.Text.Equals(""))
            {
                fstartTime = -1;
                return;
            }

			// A result of 0 counts as a parse failure. The text turns red and the previous range
			// value is kept.
			long i64 = Program.TimeStampToInt64(textStartTime.Text, -1, ref markerPos);
            if (i64 != 0)
            {
                textStartTime.ForeColor = System.Drawing.Color.Black;
                fstartTime = i64;
            }
            else
                textStartTime.ForeColor = System.Drawing.Color.Red;
		}

		private void textEndTime_TextChanged(object sender, System.EventArgs e)
		{
            int markerPos = 0;
            if (textEndTime.Text.Equals(""))
            {
                fendTime = -1;
                return;
            }

            // Same rule as the start box: 0 means failure, and the old end value stays.
            long i64 = Program.TimeStampToInt64(textEndTime.Text, -1, ref markerPos);
            if (i64 != 0)
            {
                textEndTime.ForeColor = System.Drawing.Color.Black;
                fendTime = i64;
            }
            else
                textEndTime.ForeColor = System.Drawing.Color.Red;
		}

		private void linkHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string helpURL = "http://wiki.example/doku.php?id=tools:masterlist:tardis#how_to_use";
			string domainName = System.Environment.UserDomainName;
			// On any other domain, the readme.txt next to the executable is opened as a file URL
			// instead. Errors from Process.Start are ignored.
			if (!domainName.Equals("EXAMPLEDOM"))
			{
				helpURL = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
				helpURL += "\\readme.txt";
				helpURL = "file://" + helpURL;
			}
			try {
				Process.Start(helpURL);
			} catch {}
		}

		private void checkBoxLocalTime_CheckedChanged(object sender, System.EventArgs e)
		{
			// The offset text comes from Program and raises textUTC_TextChanged, so Program also
			// takes it as the default. Unchecking only re-enables the box and keeps that text.
			if (checkBoxLocalTime.Checked)
			{
				textUTC.Enabled = false;
				textUTC.Text  = Program.SetLocalTimeOffset();
			}
			else
				textUTC.Enabled = true;
		}

        /// <summary>
        /// components owns the tooltip and timer created in InitializeComponent, so disposing it
        /// stops the timer.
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
		/// Designer layout and event wiring. The timer is enabled here, so polling begins as soon
		/// as the form is built. Equal minimum and maximum sizes fix the window size.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TardisForm));
            this.processButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.progressButton = new System.Windows.Forms.Button();
            this.logFileButton = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.textUTC = new System.Windows.Forms.TextBox();
            this.buttonRedoOutput = new System.Windows.Forms.Button();
            this.buttonViewOutput = new System.Windows.Forms.Button();
            this.textEndTime = new System.Windows.Forms.TextBox();
            this.textStartTime = new System.Windows.Forms.TextBox();
            this.buttonView = new System.Windows.Forms.Button();
            this.listofFiles = new System.Windows.Forms.ListBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.pictureAxe = new System.Windows.Forms.PictureBox();
            this.panelOverFloor = new System.Windows.Forms.Panel();
            this.groupAdjustments = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textOutputPath = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.checkBoxLocalTime = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureAxe)).BeginInit();
            this.panelOverFloor.SuspendLayout();
            this.groupAdjustments.SuspendLayout();
            this.SuspendLayout();
            // 
            // processButton
            // 
            this.processButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.processButton.Enabled = false;
            this.processButton.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.processButton.Location = new System.Drawing.Point(214, 21);
            this.processButton.Name = "processButton";
            this.processButton.Size = new System.Drawing.Size(110, 34);
            this.processButton.TabIndex = 2;
            this.processButton.Text = "Merge Logs";
            this.toolTip1.SetToolTip(this.processButton, "Click on me for processing");
            this.processButton.UseVisualStyleBackColor = true;
            this.processButton.Click += new System.EventHandler(this.processButton_Click);
            // 
            // progressButton
            // 
            this.progressButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("progressButton.BackgroundImage")));
            this.progressButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.progressButton.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressButton.ForeColor = System.Drawing.Color.LawnGreen;
            this.progressButton.Location = new System.Drawing.Point(429, 5);
            this.progressButton.Name = "progressButton";
            this.progressButton.Size = new System.Drawing.Size(75, 66);
            this.progressButton.TabIndex = 1;
            this.progressButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.toolTip1.SetToolTip(this.progressButton, "Progress indication");
            this.progressButton.UseVisualStyleBackColor = true;
            // 
            // logFileButton
            // 
            this.logFileButton.AllowDrop = true;
            this.logFileButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("logFileButton.BackgroundImage")));
            this.logFileButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.logFileButton.CausesValidation = false;
            this.logFileButton.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.logFileButton.Location = new System.Drawing.Point(5, 5);
            this.logFileButton.Name = "logFileButton";
            this.logFileButton.Size = new System.Drawing.Size(84, 66);
            this.logFileButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this.logFileButton, "Drag and drop files here");
            this.logFileButton.UseVisualStyleBackColor = true;
            this.logFileButton.Click += new System.EventHandler(this.logFileButton_Click);
            this.logFileButton.DragDrop += new System.Windows.Forms.DragEventHandler(this.logFileButton_DragDrop);
            this.logFileButton.DragEnter += new System.Windows.Forms.DragEventHandler(this.logFileButton_DragEnter);
            // 
            // buttonUp
            // 
            this.buttonUp.Enabled = false;
            this.buttonUp.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUp.Location = new System.Drawing.Point(466, 104);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(50, 26);
            this.buttonUp.TabIndex = 4;
            this.buttonUp.Text = "Up";
            this.toolTip1.SetToolTip(this.buttonUp, "Move a files order up");
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Enabled = false;
            this.buttonDelete.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDelete.Location = new System.Drawing.Point(466, 136);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(50, 26);
            this.buttonDelete.TabIndex = 4;
            this.buttonDelete.Text = "Del";
            this.toolTip1.SetToolTip(this.buttonDelete, "Delete a file from processing");
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonDown
            // 
            this.buttonDown.Enabled = false;
            this.buttonDown.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDown.Location = new System.Drawing.Point(466, 168);
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.Size = new System.Drawing.Size(50, 26);
            this.buttonDown.TabIndex = 4;
            this.buttonDown.Text = "Down";
            this.toolTip1.SetToolTip(this.buttonDown, "Move a files order down");
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // textUTC
            // 
            this.textUTC.Location = new System.Drawing.Point(87, 13);
            this.textUTC.Name = "textUTC";
            this.textUTC.Size = new System.Drawing.Size(51, 22);
            this.textUTC.TabIndex = 5;
            this.toolTip1.SetToolTip(this.textUTC, "Adjust UTC offset here");
            this.textUTC.TextChanged += new System.EventHandler(this.textUTC_TextChanged);
            // 
            // buttonRedoOutput
            // 
            this.buttonRedoOutput.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buttonRedoOutput.Location = new System.Drawing.Point(299, 11);
            this.buttonRedoOutput.Name = "buttonRedoOutput";
            this.buttonRedoOutput.Size = new System.Drawing.Size(100, 23);
            this.buttonRedoOutput.TabIndex = 12;
            this.buttonRedoOutput.Text = "Rewrite Output";
            this.toolTip1.SetToolTip(this.buttonRedoOutput, "Rewrite file after any adjustmemts");
            this.buttonRedoOutput.UseVisualStyleBackColor = true;
            this.buttonRedoOutput.Click += new System.EventHandler(this.buttonRedoOutput_Click);
            // 
            // buttonViewOutput
            // 
            this.buttonViewOutput.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.buttonViewOutput.Location = new System.Drawing.Point(405, 11);
            this.buttonViewOutput.Name = "buttonViewOutput";
            this.buttonViewOutput.Size = new System.Drawing.Size(100, 23);
            this.buttonViewOutput.TabIndex = 12;
            this.buttonViewOutput.Text = "View Output";
            this.toolTip1.SetToolTip(this.buttonViewOutput, "View output file");
            this.buttonViewOutput.UseVisualStyleBackColor = true;
            this.buttonViewOutput.Click += new System.EventHandler(this.buttonViewOutput_Click);
            // 
            // textEndTime
            // 
            this.textEndTime.Location = new System.Drawing.Point(355, 67);
            this.textEndTime.Name = "textEndTime";
            this.textEndTime.Size = new System.Drawing.Size(150, 22);
            this.textEndTime.TabIndex = 9;
            this.toolTip1.SetToolTip(this.textEndTime, "Last timestamp in logs");
            this.textEndTime.TextChanged += new System.EventHandler(this.textEndTime_TextChanged);
            // 
            // textStartTime
            // 
            this.textStartTime.Location = new System.Drawing.Point(87, 67);
            this.textStartTime.Name = "textStartTime";
            this.textStartTime.Size = new System.Drawing.Size(150, 22);
            this.textStartTime.TabIndex = 9;
            this.toolTip1.SetToolTip(this.textStartTime, "First timestamp in logs");
            this.textStartTime.TextChanged += new System.EventHandler(this.textStartTime_TextChanged);
            // 
            // buttonView
            // 
            this.buttonView.Enabled = false;
            this.buttonView.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonView.Location = new System.Drawing.Point(466, 223);
            this.buttonView.Name = "buttonView";
            this.buttonView.Size = new System.Drawing.Size(50, 26);
            this.buttonView.TabIndex = 4;
            this.buttonView.Text = "View";
            this.toolTip1.SetToolTip(this.buttonView, "View file using associated viewer");
            this.buttonView.UseVisualStyleBackColor = true;
            this.buttonView.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // listofFiles
            // 
            this.listofFiles.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listofFiles.FormattingEnabled = true;
            this.listofFiles.HorizontalScrollbar = true;
            this.listofFiles.ItemHeight = 14;
            this.listofFiles.Location = new System.Drawing.Point(5, 77);
            this.listofFiles.Name = "listofFiles";
            this.listofFiles.ScrollAlwaysVisible = true;
            this.listofFiles.Size = new System.Drawing.Size(455, 172);
            this.listofFiles.TabIndex = 3;
            this.listofFiles.SelectedIndexChanged += new System.EventHandler(this.listofFiles_SelectedIndexChanged);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 14);
            this.label1.TabIndex = 6;
            this.label1.Text = "UTC Offset";
            // 
            // pictureAxe
            // 
            this.pictureAxe.BackgroundImage = global::Tardis.Properties.Resources.axe1;
            this.pictureAxe.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pictureAxe.InitialImage = null;
            this.pictureAxe.Location = new System.Drawing.Point(13, 7);
            this.pictureAxe.Name = "pictureAxe";
            this.pictureAxe.Size = new System.Drawing.Size(62, 51);
            this.pictureAxe.TabIndex = 7;
            this.pictureAxe.TabStop = false;
            this.pictureAxe.Visible = false;
            // 
            // panelOverFloor
            // 
            this.panelOverFloor.Controls.Add(this.pictureAxe);
            this.panelOverFloor.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelOverFloor.Location = new System.Drawing.Point(429, 5);
            this.panelOverFloor.Name = "panelOverFloor";
            this.panelOverFloor.Size = new System.Drawing.Size(87, 66);
            this.panelOverFloor.TabIndex = 9;
            // 
            // groupAdjustments
            // 
            this.groupAdjustments.Controls.Add(this.checkBoxLocalTime);
            this.groupAdjustments.Controls.Add(this.buttonRedoOutput);
            this.groupAdjustments.Controls.Add(this.buttonViewOutput);
            this.groupAdjustments.Controls.Add(this.label4);
            this.groupAdjustments.Controls.Add(this.label3);
            this.groupAdjustments.Controls.Add(this.textEndTime);
            this.groupAdjustments.Controls.Add(this.textStartTime);
            this.groupAdjustments.Controls.Add(this.label2);
            this.groupAdjustments.Controls.Add(this.textOutputPath);
            this.groupAdjustments.Controls.Add(this.label1);
            this.groupAdjustments.Controls.Add(this.textUTC);
            this.groupAdjustments.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupAdjustments.ForeColor = System.Drawing.Color.LimeGreen;
            this.groupAdjustments.Location = new System.Drawing.Point(5, 257);
            this.groupAdjustments.Name = "groupAdjustments";
            this.groupAdjustments.Size = new System.Drawing.Size(511, 100);
            this.groupAdjustments.TabIndex = 10;
            this.groupAdjustments.TabStop = false;
            this.groupAdjustments.Text = "Adjustments";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label4.Location = new System.Drawing.Point(275, 70);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 14);
            this.label4.TabIndex = 11;
            this.label4.Text = "EndTime";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label3.Location = new System.Drawing.Point(7, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 14);
            this.label3.TabIndex = 10;
            this.label3.Text = "StartTime";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 14);
            this.label2.TabIndex = 8;
            this.label2.Text = "Output File";
            // 
            // textOutputPath
            // 
            this.textOutputPath.Location = new System.Drawing.Point(87, 40);
            this.textOutputPath.Name = "textOutputPath";
            this.textOutputPath.Size = new System.Drawing.Size(418, 22);
            this.textOutputPath.TabIndex = 7;
            this.textOutputPath.TextChanged += new System.EventHandler(this.textOutputPath_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.LimeGreen;
            this.label5.Location = new System.Drawing.Point(89, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 26);
            this.label5.TabIndex = 11;
            this.label5.Text = "<- Drag and\r\nDrop or Click";
            // 
            // linkHelp
            // 
            this.linkHelp.AutoSize = true;
            this.linkHelp.Location = new System.Drawing.Point(5, 364);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new System.Drawing.Size(87, 13);
            this.linkHelp.TabIndex = 12;
            this.linkHelp.TabStop = true;
            this.linkHelp.Text = "Help on TARDIS";
            this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
            // 
            // checkBoxLocalTime
            // 
            this.checkBoxLocalTime.AutoSize = true;
            this.checkBoxLocalTime.ForeColor = System.Drawing.Color.Black;
            this.checkBoxLocalTime.Location = new System.Drawing.Point(156, 15);
            this.checkBoxLocalTime.Name = "checkBoxLocalTime";
            this.checkBoxLocalTime.Size = new System.Drawing.Size(104, 18);
            this.checkBoxLocalTime.TabIndex = 13;
            this.checkBoxLocalTime.Text = "Set Local Time";
            this.checkBoxLocalTime.UseVisualStyleBackColor = true;
            this.checkBoxLocalTime.CheckedChanged += new System.EventHandler(this.checkBoxLocalTime_CheckedChanged);
            // 
            // TardisForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(526, 385);
            this.Controls.Add(this.linkHelp);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupAdjustments);
            this.Controls.Add(this.panelOverFloor);
            this.Controls.Add(this.buttonView);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.listofFiles);
            this.Controls.Add(this.processButton);
            this.Controls.Add(this.progressButton);
            this.Controls.Add(this.logFileButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(542, 423);
            this.MinimumSize = new System.Drawing.Size(542, 423);
            this.Name = "TardisForm";
            this.Text = "TARDIS";
            this.toolTip1.SetToolTip(this, "Time And Reference Display Information System");
            ((System.ComponentModel.ISupportInitialize)(this.pictureAxe)).EndInit();
            this.panelOverFloor.ResumeLayout(false);
            this.groupAdjustments.ResumeLayout(false);
            this.groupAdjustments.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
