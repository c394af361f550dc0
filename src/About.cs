/*
 * An About dialog that opens fully transparent, fills a list with the current user and domain
 * names plus a fixed serial line, then fades in. The two timers share the form's Opacity: fade-in
 * raises it by 0.05 every 11 ms until it reaches 1, and fade-out lowers it the same way and then
 * closes the form. OK only starts the fade-out. The other controls launch the system information
 * tool or open the home page, and they absorb launch failures.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace Watchtastic
{
	/// <summary>
	/// About dialog class.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblAboutTitle;
		private System.Windows.Forms.GroupBox groupBoxButtons;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblVisit;
		private System.Windows.Forms.LinkLabel linkLabelHomePage;
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private System.Windows.Forms.Label lblWarning;
		private System.Windows.Forms.ListBox listBoxLicense;
		private System.Windows.Forms.Label lblLicensed;
		private System.Windows.Forms.Button btnSysInfo;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.Timer timerFadeIn;
		private System.Windows.Forms.Timer timerFadeOut;
		private System.Windows.Forms.Label lblCopyright;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblTradeMark;

		/// <summary>
		/// Constructor
		/// </summary>
		public About()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Deconstructor
		/// </summary>
		protected override void Dispose( bool disposing ) 
		{
			if( disposing )
			{
				if (components != null) 
				{
					// The container owns the tooltip and both timers, so disposing it stops them
					// along with the form.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		
		/// <summary>
		/// Initialize the form
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Watchtastic.About));
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.lblTradeMark = new System.Windows.Forms.Label();
			this.lblLicensed = new System.Windows.Forms.Label();
			this.listBoxLicense = new System.Windows.Forms.ListBox();
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.linkLabelHomePage = new System.Windows.Forms.LinkLabel();
			this.lblVisit = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblAboutTitle = new System.Windows.Forms.Label();
			this.groupBoxButtons = new System.Windows.Forms.GroupBox();
			this.btnSysInfo = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblWarning = new System.Windows.Forms.Label();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.timerFadeIn = new System.Windows.Forms.Timer(this.components);
			this.timerFadeOut = new System.Windows.Forms.Timer(this.components);
			this.groupBox.SuspendLayout();
			this.groupBoxButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox.Controls.Add(this.lblTradeMark);
			this.groupBox.Controls.Add(this.lblLicensed);
			this.groupBox.Controls.Add(this.listBoxLicense);
			this.groupBox.Controls.Add(this.pictureBoxIcon);
			this.groupBox.Controls.Add(this.linkLabelHomePage);
			this.groupBox.Controls.Add(this.lblVisit);
			this.groupBox.Controls.Add(this.lblCopyright);
			this.groupBox.Controls.Add(this.lblVersion);
			this.groupBox.Controls.Add(this.lblAboutTitle);
			this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBox.Location = new System.Drawing.Point(5, 5);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(366, 180);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			this.groupBox.Text = " About Watchtastic ";
			// 
			// lblLicensed
			// 
			this.lblLicensed.Location = new System.Drawing.Point(104, 112);
			this.lblLicensed.Name = "lblLicensed";
			this.lblLicensed.Size = new System.Drawing.Size(216, 16);
			this.lblLicensed.TabIndex = 11;
			this.lblLicensed.Text = "This product is licensed to:";
			// 
			// listBoxLicense
			// 
			this.listBoxLicense.Location = new System.Drawing.Point(104, 128);
			this.listBoxLicense.Name = "listBoxLicense";
			this.listBoxLicense.Size = new System.Drawing.Size(252, 43);
			this.listBoxLicense.TabIndex = 0;
			this.listBoxLicense.TabStop = false;
			// 
			// pictureBoxIcon
			// 
			this.pictureBoxIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxIcon.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxIcon.Image")));
			this.pictureBoxIcon.Location = new System.Drawing.Point(12, 20);
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.Size = new System.Drawing.Size(80, 150);
			this.pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxIcon.TabIndex = 9;
			this.pictureBoxIcon.TabStop = false;
			// 
			// linkLabelHomePage
			// 
			this.linkLabelHomePage.Location = new System.Drawing.Point(156, 85);
			this.linkLabelHomePage.Name = "linkLabelHomePage";
			this.linkLabelHomePage.Size = new System.Drawing.Size(184, 16);
			this.linkLabelHomePage.TabIndex = 3;
			this.linkLabelHomePage.TabStop = true;
			this.linkLabelHomePage.Text = "http://www.pellevel.com";
			this.linkLabelHomePage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTips.SetToolTip(this.linkLabelHomePage, " pellevel.com Home Page ");
			this.linkLabelHomePage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHomePage_LinkClicked);
			// 
			// lblVisit
			// 
			this.lblVisit.Location = new System.Drawing.Point(104, 85);
			this.lblVisit.Name = "lblVisit";
			this.lblVisit.Size = new System.Drawing.Size(56, 16);
			this.lblVisit.TabIndex = 7;
			this.lblVisit.Text = "Visit us at";
			this.lblVisit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(104, 56);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(224, 16);
			this.lblCopyright.TabIndex = 6;
			this.lblCopyright.Text = "Copyright © 2004 pellevel.com";
			this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(104, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(88, 16);
			this.lblVersion.TabIndex = 5;
			this.lblVersion.Text = "Version 1.1.2";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblAboutTitle
			// 
			this.lblAboutTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblAboutTitle.Location = new System.Drawing.Point(104, 20);
			this.lblAboutTitle.Name = "lblAboutTitle";
			this.lblAboutTitle.Size = new System.Drawing.Size(80, 16);
			this.lblAboutTitle.TabIndex = 4;
			this.lblAboutTitle.Text = "Watchtastic";
			this.lblAboutTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBoxButtons
			// 
			this.groupBoxButtons.BackColor = System.Drawing.SystemColors.Control;
			this.groupBoxButtons.Controls.Add(this.btnSysInfo);
			this.groupBoxButtons.Controls.Add(this.btnOK);
			this.groupBoxButtons.Controls.Add(this.lblWarning);
			this.groupBoxButtons.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.groupBoxButtons.Location = new System.Drawing.Point(5, 192);
			this.groupBoxButtons.Name = "groupBoxButtons";
			this.groupBoxButtons.Size = new System.Drawing.Size(366, 98);
			this.groupBoxButtons.TabIndex = 0;
			this.groupBoxButtons.TabStop = false;
			// 
			// btnSysInfo
			// 
			this.btnSysInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSysInfo.Location = new System.Drawing.Point(280, 48);
			this.btnSysInfo.Name = "btnSysInfo";
			this.btnSysInfo.TabIndex = 2;
			this.btnSysInfo.Text = "System Info";
			this.btnSysInfo.Click += new System.EventHandler(this.btnSysInfo_Click);
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(280, 18);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// lblWarning
			// 
			this.lblWarning.Location = new System.Drawing.Point(8, 16);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size(275, 80);
			this.lblWarning.TabIndex = 9;
			this.lblWarning.Text = "Warning: This computer program is protected by copyright law and international tr" +
				"eaties. Unauthorized reproduction or distribution of this program, or any portio" +
				"n of it, may result in severe civil and criminal penalties, and will be prosecut" +
				"ed to the maximum extent possible under the law.";
			// 
			// timerFadeIn
			// 
			this.timerFadeIn.Interval = 11;
			this.timerFadeIn.Tick += new System.EventHandler(this.timerFadeIn_Tick);
			// 
			// timerFadeOut
			// 
			this.timerFadeOut.Interval = 11;
			this.timerFadeOut.Tick += new System.EventHandler(this.timerFadeOut_Tick);
			// 
			// lblTradeMark
			// 
			this.lblTradeMark.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTradeMark.Location = new System.Drawing.Point(169, 19);
			this.lblTradeMark.Name = "lblTradeMark";
			this.lblTradeMark.Size = new System.Drawing.Size(16, 16);
			this.lblTradeMark.TabIndex = 12;
			this.lblTradeMark.Text = "™";
			// 
			// About
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 296);
			this.ControlBox = false;
			this.Controls.Add(this.groupBoxButtons);
			this.Controls.Add(this.groupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About Watchtastic 1.1.2";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.About_Load);
			this.groupBox.ResumeLayout(false);
			this.groupBoxButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Happens on the load event
		/// </summary>
		private void About_Load(object sender, System.EventArgs e)
		{
			listBoxLicense.Items.Add(Environment.UserName);
			listBoxLicense.Items.Add(Environment.UserDomainName);
			listBoxLicense.Items.Add("Serial number: SFQ171-EV720812-F5HX7-1");
			// Opacity is set to 0 in InitializeComponent, so the dialog stays invisible until this
			// timer runs: 20 ticks of 0.05 bring it to 1.0.
			timerFadeIn.Enabled = true;
		}

		/// <summary>
		/// Close on click of OK button
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{	
			// The form is not closed here; the fade-out tick closes it at zero opacity, which is
			// what ends ShowDialog for the caller.
			timerFadeOut.Enabled = true;
		}

		/// <summary>
		/// Start the system information tool
		/// </summary>
		private void btnSysInfo_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process process = new Process();
				process.EnableRaisingEvents = false;
				// Only a program name is given, so the launch depends on it being found on the
				// system; any failure falls to the catch below.
				process.StartInfo.FileName = "msinfo32";
				process.Start();
				process.Dispose();
			}
			catch
			{
				MessageBox.Show("System information is not available at this time.", "Watchtastic Warning", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Visit the home page
		/// </summary>
		private void linkLabelHomePage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start("http://www.pellevel.com");
			}
			catch
			{}
		}

		/// <summary>
		/// Fade In timer tick
		/// </summary>
		private void timerFadeIn_Tick(object sender, System.EventArgs e)
		{
			this.Opacity += 0.05;
			// The test is a comparison rather than equality, because repeated additions of 0.05 in
			// floating point may not land exactly on 1.0.
			if(this.Opacity >= 1.0)
				timerFadeIn.Enabled = false;
		}

		/// <summary>
		/// Fade Out timer tick
		/// </summary>
		private void timerFadeOut_Tick(object sender, System.EventArgs e)
		{
			this.Opacity -= 0.05;
			if(this.Opacity <= 0.0)
			{
				timerFadeOut.Enabled = false;
				// Closing only after the timer is disabled keeps any further tick from lowering
				// the opacity again on the closing form.
				this.Close();
			}
		}
	}
}
