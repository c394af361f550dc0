/*
 * Drives the clock program end to end through reflection: private fields and handlers are read and
 * called by name, Main runs with a timer stepping through checks on its own message loop, and
 * external programs are replaced by scripts that record their arguments. Tests run one at a time
 * because they share PATH, the cursor, the open forms and the registry folder set in the static
 * constructor. The tests cover the shaped window and its repainting, dragging, closing, the menu
 * items, the About box and regions built from a bitmap.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Watchtastic.Tests
{
	public class JobTests
	{
		/// <summary>
		/// Includes non-public and static members, which the tests need for handlers such as
		/// OnPaint and private fields such as menuExit.
		/// </summary>
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		static T Get<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, Any).GetValue(owner);
		}

		/// <summary>
		/// Invokes a method by name, so protected handlers like OnMouseDown can be driven without
		/// real input.
		/// </summary>
		static void Call(object owner, string name, params object[] args)
		{
			owner.GetType().GetMethod(name, Any).Invoke(owner, args);
		}

		/// <summary>
		/// Processes window messages until the condition holds or 10 s pass; callers assert
		/// afterwards, so a timeout shows up as a failed assertion rather than a hang.
		/// </summary>
		static void Pump(Func<bool> until)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while(!until() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		// Runs the program's own Main. Each step is called on its message loop every 50 ms until it
		// returns true, then the next one. After the last, or after 20 s, or when a step throws, the
		// open forms are closed one a tick, the topmost first, and Main returns.
		static void RunMain(params Func<frmMain, bool>[] steps)
		{
			int next = 0;
			Exception error = null;
			DateTime end = DateTime.Now.AddSeconds(20);
			System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer();
			driver.Interval = 50;
			driver.Tick += delegate
			{
				// Steps act on the newest clock form; until Main has shown one, ticks do nothing.
				frmMain clock = Application.OpenForms.OfType<frmMain>().LastOrDefault();
				if(clock == null)
					return;
				// The deadline only counts while steps remain, so closing forms after the last
				// step is never cut short.
				if(error == null && next < steps.Length && DateTime.Now > end)
					error = new TimeoutException("step " + next + " never finished");
				// Closing the last open form each tick shuts dialogs such as warnings before the
				// clock.
				if(error != null || next == steps.Length)
					Application.OpenForms[Application.OpenForms.Count - 1].Close();
				else
					try
					{
						// A step returning false is retried on the next tick, which is how steps
						// wait for forms to appear.
						if(steps[next](clock))
							next++;
					}
					catch(Exception e)
					{
						// The exception is kept rather than thrown through the timer, and rethrown
						// once Main returns.
						error = e;
					}
			};
			driver.Start();
			typeof(frmMain).GetMethod("Main", Any).Invoke(null, null);
			driver.Dispose();
			if(error != null)
				throw error;
		}

		// Puts a script of that name first on PATH; it writes the arguments it gets to the file whose path is returned.
		static string Fake(string program)
		{
			string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			string script = Path.Combine(dir, program), got = Path.Combine(dir, "args");
			// Writing to a .new file and renaming it means a poller that sees the args file never
			// reads it half written.
			File.WriteAllText(script, "#!/bin/sh\necho \"$*\" > " + got + ".new && mv " + got + ".new " + got + "\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			// Prepending makes the fake win over any real program of that name, for the rest of
			// the process.
			Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
			return got;
		}

		static JobTests()
		{
			// The startup item writes to LocalMachine: Mono keeps it in this folder for the whole run.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
		}

		[Fact]
		public void StartShowsTheShapedClockAndRepaintsItsHands()
		{
			DateTime shown = DateTime.MinValue;
			// Counts changes of the gFace field to a new Graphics object, one per repaint; 4 to 10
			// within 1.5 s are accepted.
			int paints = 0;
			Graphics last = null;
			RunMain(clock =>
			{
				Assert.True(clock.Visible);
				// The test takes (95, 168) as the hands' centre; it must lie inside the shaped
				// region while the top-left corner is cut away.
				Assert.True(clock.Region.IsVisible(95, 168));
				Assert.False(clock.Region.IsVisible(0, 0));

				// Painting into a new bitmap leaves untouched pixels fully transparent, so every
				// pixel with alpha above 0 was drawn.
				Bitmap face = new Bitmap(clock.Width, clock.Height);
				using(Graphics g = Graphics.FromImage(face))
					Call(clock, "OnPaint", new PaintEventArgs(g, clock.ClientRectangle));
				// The hands start at the centre and none reaches past the second hand's 69 px; that one is red.
				bool red = false;
				for(int x = 0; x < face.Width; x++)
					for(int y = 0; y < face.Height; y++)
					{
						Color c = face.GetPixel(x, y);
						if(c.A == 0)
							continue;
						// Squared distance from the centre must not exceed 5184, 72 squared: a
						// pixel at (160, 168) gives 65 * 65 = 4225 and passes.
						Assert.InRange((x - 95) * (x - 95) + (y - 168) * (y - 168), 0, 72 * 72);
						// Red is any shade with R above 100 and G below 80.
						red |= c.R > 100 && c.G < 80;
					}
				Assert.NotEqual(0, face.GetPixel(95, 168).A);
				Assert.True(red);
				shown = DateTime.Now;
				return true;
			}, clock =>
			{
				// A reference comparison, so only a new Graphics object counts as a repaint.
				Graphics g = Get<Graphics>(clock, "gFace");
				if(g != last)
					paints++;
				last = g;
				return DateTime.Now - shown > TimeSpan.FromSeconds(1.5);
			});
			Assert.InRange(paints, 4, 10);
		}

		[Fact]
		public void DraggingKeepsTheGrabbedPointUnderTheCursor()
		{
			frmMain clock = new frmMain();
			clock.Show();
			Cursor.Position = new Point(300, 250);
			Point start = clock.Location;
			Call(clock, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 20, 0));
			Assert.Equal(start, clock.Location);
			Call(clock, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 20, 0));
			Call(clock, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 20, 0));
			// Cursor (300, 250) minus the grab point (10, 20) gives (290, 230).
			Assert.Equal(new Point(290, 230), clock.Location);
			clock.Close();
		}

		[Fact]
		public void DoubleClickAndExitCloseTheClock()
		{
			foreach(Action<frmMain> close in new Action<frmMain>[] {
				clock => Call(clock, "OnDoubleClick", EventArgs.Empty),
				clock => Get<MenuItem>(clock, "menuExit").PerformClick() })
			{
				frmMain clock = new frmMain();
				clock.Show();
				close(clock);
				// Closing may go through the message queue, so messages are pumped until the form
				// is disposed.
				Pump(() => clock.IsDisposed);
				Assert.True(clock.IsDisposed);
			}
		}

		[Fact]
		public void AppletStartsTheDateAndTimeControlPanel()
		{
			string got = Fake("rundll32");
			Get<MenuItem>(new frmMain(), "menuApplet").PerformClick();
			Pump(() => File.Exists(got));
			Assert.Equal("shell32.dll,Control_RunDLL timedate.cpl,,0", File.ReadAllText(got).Trim());
		}

		[DllImport("libc")]
		static extern int seteuid(int euid);

		[Fact]
		public void StartupItemWritesAndDeletesTheRunValueThatMainReads()
		{
			// A user who may not write the Run key (nobody, before the key exists) is warned and keeps the old check.
			RunMain(clock =>
			{
				MenuItem startup = Get<MenuItem>(clock, "menuStartup");
				// Queuing the click lets this step return, so the timer keeps ticking while the
				// click and any dialog it opens run.
				clock.BeginInvoke(new MethodInvoker(delegate
				{
					// A return of 0 means the switch worked; the finally restores the id so later
					// steps and tests run as before.
					Assert.Equal(0, seteuid(65534));
					try
					{
						startup.PerformClick();
					}
					finally
					{
						seteuid(0);
					}
				}));
				return true;
			}, clock =>
			{
				Form warning = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Watchtastic Warning");
				if(warning == null)
					return false;
				Assert.False(Get<MenuItem>(clock, "menuStartup").Checked);
				warning.Close();
				return true;
			});
			// The second run finds the item checked, which shows Main reads the value the first
			// run wrote.
			foreach(bool before in new bool[] { false, true })
				RunMain(clock =>
				{
					MenuItem startup = Get<MenuItem>(clock, "menuStartup");
					Assert.Equal(before, startup.Checked);
					startup.PerformClick();
					Assert.Equal(!before, startup.Checked);
					// Checking writes the executable path as the value; unchecking deletes it, so
					// GetValue gives null.
					Assert.Equal(before ? null : Application.ExecutablePath, Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run").GetValue("Watchtastic"));
					return true;
				});
		}

		[Fact]
		public void AboutFadesInListsTheLicenceStartsSystemInfoAndFadesOut()
		{
			About about = null;
			double firstOpacity = 1;
			bool fadingOut = false;
			string path = Environment.GetEnvironmentVariable("PATH"), got = null;
			RunMain(clock =>
			{
				clock.BeginInvoke(new MethodInvoker(Get<MenuItem>(clock, "menuAbout").PerformClick));
				return true;
			}, clock =>
			{
				about = Application.OpenForms.OfType<About>().FirstOrDefault();
				if(about == null)
					return false;
				// Keeps the lowest opacity seen before full opacity; a fade-in must show 0.5 or
				// less at some tick.
				firstOpacity = Math.Min(firstOpacity, about.Opacity);
				if(about.Opacity < 1)
					return false;
				Assert.NotNull(Get<PictureBox>(about, "pictureBoxIcon").Image);
				Assert.Equal(new object[] { Environment.UserName, Environment.UserDomainName, "Serial number: SFQ171-EV720812-F5HX7-1" },
					Get<ListBox>(about, "listBoxLicense").Items.Cast<object>().ToArray());
				// Faked only now, so the first System Info click launches the fake.
				got = Fake("msinfo32");
				about.BeginInvoke(new MethodInvoker(Get<Button>(about, "btnSysInfo").PerformClick));
				return true;
			}, clock =>
			{
				if(!File.Exists(got))
					return false;
				// A home page that cannot be opened is ignored; without msinfo32 on PATH, System Info warns.
				Call(about, "linkLabelHomePage_LinkClicked", null, null);
				// Restoring the saved PATH removes the fake, so the next click finds no msinfo32.
				Environment.SetEnvironmentVariable("PATH", path);
				about.BeginInvoke(new MethodInvoker(Get<Button>(about, "btnSysInfo").PerformClick));
				return true;
			}, clock =>
			{
				Form warning = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "Watchtastic Warning");
				if(warning == null)
					return false;
				warning.Close();
				Get<Button>(about, "btnOK").PerformClick();
				return true;
			}, clock =>
			{
				// Records whether the box was seen visible and partly transparent before the clock
				// cleared aboutScreen.
				fadingOut |= about.Visible && about.Opacity < 1;
				return Get<About>(clock, "aboutScreen") == null;
			});
			Assert.InRange(firstOpacity, 0, 0.5);
			Assert.True(fadingOut);
			Assert.True(about.IsDisposed);
		}

		[Fact]
		public void BitmapRegionKeepsTheRunsOfNonKeyPixels()
		{
			// Row 0 keeps pixels 1 and 3-4, row 1 keeps 125-127 up to the row's end, the rest keep none;
			// the key is the top-left pixel's colour, so white is kept. The bitmap is 128 x 32
			// because Mono enlarges a form below its minimum size.
			Bitmap shape = new Bitmap(128, 32);
			// Magenta everywhere makes the top-left pixel, and so the key colour, magenta.
			for(int x = 0; x < 128; x++)
				for(int y = 0; y < 32; y++)
					shape.SetPixel(x, y, Color.Magenta);
			Point[] kept = { new Point(1, 0), new Point(3, 0), new Point(4, 0), new Point(125, 1), new Point(126, 1), new Point(127, 1) };
			foreach(Point pixel in kept)
				shape.SetPixel(pixel.X, pixel.Y, Color.White);

			Form form = new Form();
			Button button = new Button();
			button.Text = "OK";
			BitmapRegion.CreateControlRegion(form, shape);
			BitmapRegion.CreateControlRegion(button, shape);
			// The form ends 15 px wider and 35 px taller than the bitmap.
			Assert.Equal(new Size(128 + 15, 32 + 35), form.Size);
			Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
			Assert.Same(shape, form.BackgroundImage);
			Assert.Equal("", button.Text);
			Assert.Equal(Cursors.Hand, button.Cursor);
			// Checking 130 x 34 also covers pixels just past the bitmap's edges, which must be
			// outside the region.
			foreach(Control shaped in new Control[] { form, button })
				for(int x = 0; x < 130; x++)
					for(int y = 0; y < 34; y++)
						Assert.Equal(kept.Contains(new Point(x, y)), shaped.Region.IsVisible(x, y));

			Button untouched = new Button();
			untouched.Text = "OK";
			Size size = untouched.Size;
			// A null control or bitmap must neither throw nor change the button.
			BitmapRegion.CreateControlRegion(untouched, null);
			BitmapRegion.CreateControlRegion(null, shape);
			Assert.Equal("OK", untouched.Text);
			Assert.Equal(size, untouched.Size);
			Assert.Null(untouched.Region);
		}
	}
}
