using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Watchtastic
{
	/// <summary>
	/// Shapes controls after a bitmap.
	/// </summary>
	public class BitmapRegion
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public BitmapRegion()
		{}

		/// <summary>
		/// Shapes a form or button after the given bitmap.
		/// </summary>
		/// <param name="control">Control (form or button) whose shape is to be changed</param>
		/// <param name="bitmap">New shape</param>
		public static void CreateControlRegion(Control control, Bitmap bitmap)
		{
			// If either argument is null, the control is left unchanged.
			if((control == null) || (bitmap == null))
				return;

			// I set the size to avoid zooming in or out.
			control.Width = bitmap.Width;
			control.Height = bitmap.Height;

			// What kind of control we're dealing with.
			if(control is Form)
			{
				// Cast the passed object to a Form.
				Form frm = (Form)control;
				// These extra pixels make the form larger than the bitmap. The region set below
				// clips it back to the bitmap's kept pixels.
				frm.Width += 15; // Setting for the window borders to avoid irregular border.
				frm.Height += 35; // Setting for the window title and borders to avoid irregular border.
				frm.FormBorderStyle = FormBorderStyle.None; // Form style - no borders.
				frm.BackgroundImage = bitmap;

				// Calculate graphics path.
				GraphicsPath graphicsPath = BitmapRegion.CalculateControlGraphicsPath(bitmap);

				// Set the region of the form based on the calculated GraphicsPath.
				frm.Region = new Region(graphicsPath);
				graphicsPath.Dispose();
			}
			else if(control is Button)
			{
				// Cast the passed object to a Button.
				Button btn = (Button)control;
				btn.Text = ""; // Removes the title.
				btn.Cursor = Cursors.Hand; // To be sure the user will know it's a button.
				btn.BackgroundImage = bitmap;
				GraphicsPath graphicsPath = BitmapRegion.CalculateControlGraphicsPath(bitmap);
				btn.Region = new Region(graphicsPath);
				graphicsPath.Dispose();
			}
		}

		/// <summary>
		/// Builds a graphics path from the non-transparent pixels of a bitmap.
		/// </summary>
		/// <param name="bitmap">Bitmap tow rework</param>
		/// <returns>Graphics path</returns>
		private static GraphicsPath CalculateControlGraphicsPath(Bitmap bitmap)
		{
			GraphicsPath gp = new GraphicsPath();
			// Color to remove.
			Color colorToTransparent = bitmap.GetPixel(0,0);
			int intXRegion = 0;

			// For all the height of the image.
			for(int intY = 0; intY < bitmap.Height; intY++) 
			{
				// Start to the beginning of the line/
				intXRegion = 0;

				// Check all the width of the image step by step.
				for(int intX = 0; intX < bitmap.Width; intX++) 
				{
					// Get pixel of the image.
					if(bitmap.GetPixel(intX,intY) != colorToTransparent) 
					{
						// Save the current pixel.
						intXRegion = intX;

						// Search for the end of the region.
						int intXEnd;
						// This finds the end of the run of kept pixels, which is the next
						// key-coloured pixel or the end of the row. Kept pixels 3 to 7 give a
						// rectangle at x 3 with width 5 and height 1.
						for(intXEnd = intXRegion; intXEnd < bitmap.Width; intXEnd++)
							if(bitmap.GetPixel(intXEnd,intY) == colorToTransparent)
								break;

						// Form a rectangle for the line and add it to the Graphics Path.
						gp.AddRectangle(new Rectangle(intXRegion, intY, intXEnd-intXRegion, 1));

						// make intX equal to intXEnd to save time.
						intX = intXEnd; 
					}
				}
			}

			// return the GraphicsPath.
			return gp;
		}
	}
}
