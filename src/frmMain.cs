using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using Microsoft.Win32;
using System.Drawing.Drawing2D;

namespace Watchtastic
{
	/// <summary>
	/// Form class.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		Bitmap bmpFormShape = new Bitmap(typeof(frmMain), "face.bmp");
		ContextMenu contextMenu;
		MenuItem menuApplet;
		MenuItem menuSep1;
		MenuItem menuStartup;
		MenuItem menuAbout;
		MenuItem menuSep2;
		MenuItem menuExit;
		About aboutScreen;
		Point mouseOffset;
		Graphics gFace;
		Timer timerTick;
		private System.ComponentModel.IContainer components = null;		

		/// <summary>
		///Constructor
		/// </summary>
		public frmMain()
		{
			InitializeComponent();
            // This must follow InitializeComponent, because it replaces the designer's size with
            // the bitmap's size and region.
            BitmapRegion.CreateControlRegion(this, bmpFormShape);
		}

		/// <summary>
		/// Deconstructor
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{				
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Watchtastic.frmMain));
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuApplet = new System.Windows.Forms.MenuItem();
			this.menuSep1 = new System.Windows.Forms.MenuItem();
			this.menuStartup = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuSep2 = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.timerTick = new System.Windows.Forms.Timer(this.components);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuApplet,
																						this.menuSep1,
																						this.menuStartup,
																						this.menuAbout,
																						this.menuSep2,
																						this.menuExit});
			// 
			// menuApplet
			// 
			this.menuApplet.DefaultItem = true;
			this.menuApplet.Index = 0;
			this.menuApplet.Text = "Launch Date Time Applet";
			this.menuApplet.Click += new System.EventHandler(this.menuApplet_Click);
			// 
			// menuSep1
			// 
			this.menuSep1.Index = 1;
			this.menuSep1.Text = "-";
			// 
			// menuStartup
			// 
			this.menuStartup.Checked = true;
			this.menuStartup.Index = 2;
			this.menuStartup.Text = "Load Watchtastic on Startup";
			this.menuStartup.Click += new System.EventHandler(this.menuStartup_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 3;
			this.menuAbout.Text = "About Watchtastic...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// menuSep2
			// 
			this.menuSep2.Index = 4;
			this.menuSep2.Text = "-";
			// 
			// menuExit
			// 
			this.menuExit.Index = 5;
			this.menuExit.Text = "Exit Watchtastic";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// timerTick
			// 
			this.timerTick.Enabled = true;
			this.timerTick.Interval = 250;
			this.timerTick.Tick += new System.EventHandler(this.timerTick_Tick);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(192, 256);
			this.ContextMenu = this.contextMenu;
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMain";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Watchtastic";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.frmMain_MouseDown );
			this.DoubleClick += new System.EventHandler( this.frmMain_DoubleClick );
			this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.frmMain_MouseMove );

		}

		#endregion
		
		/// <summary>
		/// Start-up
		/// </summary>
		[STAThread]
		static void Main() 
		{
			frmMain mainForm = new frmMain();

			// Reflect the current startup setting in the menu
			try
			{
				RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
				// Whether the value exists in the Run key decides the check mark, overriding the
				// designer default of true.
				if(rk != null && rk.GetValue("Watchtastic") != null)
					mainForm.menuStartup.Checked = true;
				else
					mainForm.menuStartup.Checked = false;
				if(rk != null)
					rk.Close();
			}
			catch
			{
				// A user who may not open the machine's registry has no startup value.
				mainForm.menuStartup.Checked = false;
			}

			Application.Run(mainForm);
		}

		/// <summary>
		/// Exit
		/// </summary>
		private void menuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Show the about page
		/// </summary>
		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			if(aboutScreen == null)
			{
				aboutScreen = new About();
				aboutScreen.ShowDialog(this);	
				aboutScreen.Dispose();
				aboutScreen = null;
			}
		}

		/// <summary>
		/// Date and time applet
		/// </summary>
		private void menuApplet_Click(object sender, System.EventArgs e)
		{
			Process process = new Process();
			process.EnableRaisingEvents = false;
			process.StartInfo.FileName = "rundll32";
			process.StartInfo.Arguments = "shell32.dll,Control_RunDLL timedate.cpl,,0";
			process.Start();
			process.Dispose();
		}

		/// <summary>
		/// Load the program at startup
		/// </summary>
		private void menuStartup_Click(object sender, System.EventArgs e)
		{
			// The check is flipped first, so the registry write below follows the new state.
			menuStartup.Checked = !menuStartup.Checked;

			try
			{
				RegistryKey rk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
				if(menuStartup.Checked)
					rk.SetValue("Watchtastic", Application.ExecutablePath);
				else
					rk.DeleteValue("Watchtastic");
				rk.Close();
			}
			catch
			{
				// A user who may not write the machine's Run key keeps the check that matches it.
				menuStartup.Checked = !menuStartup.Checked;
				MessageBox.Show("The startup setting could not be changed.", "Watchtastic Warning", 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Remember where the form was grabbed
		/// </summary>
		private void frmMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseOffset = new Point(-e.X, -e.Y);
		}

		/// <summary>
		/// Allow the form to move
		/// </summary>
		private void frmMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				Point pos = System.Windows.Forms.Control.MousePosition;
				// While the left button is held, the window follows the cursor and stays at
				// mouseOffset from it.
				pos.Offset( mouseOffset.X, mouseOffset.Y );               
				this.Location = pos;
			}
		}

		/// <summary>
		/// Close program on DBL click
		/// </summary>
		private void frmMain_DoubleClick(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Paint the analogue face
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Create graphics context object
			gFace = e.Graphics;

			// Anti-alias graphics
			gFace.SmoothingMode = SmoothingMode.HighQuality;
			
			// Set the size/position of the analogue clock
			int x = 15;
			int y = 88;
			int width = 160;
			int height = 160;

			// Calculate the middle of the clock
			int xp = width / 2 + x;
			int yp = height / 2 + y;
	
			// Get the current time
			DateTime now = DateTime.Now;
			int hour = now.Hour;
			int min = now.Minute;
			int sec = now.Second;

			// Draw the second hand
			int xs = xp + (int)(1.3 * width / 3 * Math.Sin(2 * Math.PI * sec /60));
			// Angles run clockwise from twelve, and y is subtracted because screen y grows
			// downward. The centre is (95, 168) and the second hand is 1.3 * 160 / 3, about 69 px
			// long, so at 15 seconds it ends at (164, 168).
			int ys = yp - (int)(1.3 * height / 3 * Math.Cos(2 * Math.PI * sec / 60));

			// Draw the minute hand
			int xm = xp + (int)(1.1 * width / 3 * Math.Sin(2 * Math.PI * min /60));
			int ym = yp - (int)(1.1 * height / 3 * Math.Cos(2 * Math.PI * min / 60));

			// Draw the hour hand
			int xh = xp + (int)(0.9 * width / 3 * Math.Sin(2 * Math.PI * hour /12));
			// The hour is 0 to 23, so 15 and 3 give the same angle. The hour hand moves only on
			// the hour.
			int yh = yp - (int)(0.9 * height / 3 * Math.Cos(2 * Math.PI * hour / 12));

			// Draw the 'spines' from the centre to the potition thus drawing the hands
            using(Pen pen = new Pen(Color.Black, 4)) gFace.DrawLine(pen, xp, yp, xh, yh);
            using(Pen pen = new Pen(Color.Black, 3)) gFace.DrawLine(pen, xp, yp, xm, ym);
            using(Pen pen = new Pen(Color.Firebrick, 2)) gFace.DrawLine(pen, xp, yp, xs, ys);
		}

		/// <summary>
		/// Repaint the analogue face
		/// </summary>
		private void timerTick_Tick(object sender, System.EventArgs e)
		{
			// Refresh repaints at once. Four repaints a second keep the second hand within about a
			// quarter second of the clock.
			this.Refresh();
		}
	}
}
