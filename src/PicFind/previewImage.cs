using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PicFind
{
	/// <summary>
	/// A blank bitmap the size of a selection frame, into which the frame's photo is cut.
	/// </summary>
	public class previewImage
	{
		public Bitmap bitmap;

		public previewImage(SelectionFrame a_selectionFrame, PixelFormat a_pixelFormat)
		{
			bitmap = new Bitmap(a_selectionFrame.Width, a_selectionFrame.Height, a_pixelFormat);
		}
	}
}
