using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PicFind
{
	/// <summary>Raised when a thumbnail is clicked, with the top-left corner of its frame</summary>
	public delegate void ResultListSelectionEventHandler(object a_objectSender, Point a_Point);

	/// <summary>Raised when a thumbnail is right-clicked: the current photo moves to newIdx</summary>
	public delegate void ResultListSortEventHandler(object a_objectSender, int startIdx, int newIdx);

	/******************************************************************************
	 * ResultsList                                                                *
	 ******************************************************************************/
	/// <summary>
	/// A user control that shows one thumbnail per selection frame, one under another, in list
	/// order. A left click picks a photo, a right click moves the current photo to that place.
	/// </summary>
	public class ResultsList : System.Windows.Forms.UserControl
	{
		/******************************************************************************
		 * Declarations                                                               *
		 ******************************************************************************/
		private System.Windows.Forms.VScrollBar m_vscrollbar;

		/// <summary>The longest side of a stored thumbnail, in pixels</summary>
		private const int THUMBNAIL_SIZE = 300;
		/// <summary>The space around each thumbnail, in pixels</summary>
		private const int THUMBNAIL_MARGIN = 6;

		/// <summary>One thumbnail per frame, in list order</summary>
		private List<Bitmap> m_thumbnails = new List<Bitmap>();
		/// <summary>The frames the thumbnails were cut from, in the same order</summary>
		private ArrayList m_arraylistSelectionFrames = new ArrayList();
		/// <summary>Where each thumbnail is drawn, before scrolling</summary>
		private List<Rectangle> m_thumbnailBounds = new List<Rectangle>();

		private int m_curIdx;
		private int m_sflistCount;
		private bool m_SetMaximumScrollbar;

		/******************************************************************************
		 * Events                                                                     *
		 ******************************************************************************/
		public event ResultListSelectionEventHandler ResultListSelectionEvent;
		public event ResultListSortEventHandler ResultListSortEvent;

		/******************************************************************************
		 * Methods                                                                    *
		 ******************************************************************************/
		public ResultsList()
		{
			this.m_vscrollbar = new System.Windows.Forms.VScrollBar();
			this.m_vscrollbar.Dock = DockStyle.Right;
			this.m_vscrollbar.Visible = false;
			this.m_vscrollbar.Scroll += new ScrollEventHandler(this.m_vscrollbar_Scroll);
			this.Controls.Add(this.m_vscrollbar);
			this.DoubleBuffered = true;
		}

		/// <summary>
		/// Cut one thumbnail per frame out of the page, the way ExportImages cuts the photos, and
		/// keep the frames for the clicks. The next photo added by hand gets the next index.
		/// </summary>
		public void ConstructImageList(Image a_page, ArrayList a_frames)
		{
			foreach (Bitmap thumbnail in m_thumbnails)
				thumbnail.Dispose();
			m_thumbnails.Clear();
			m_arraylistSelectionFrames = new ArrayList(a_frames);

			foreach (SelectionFrame sf in m_arraylistSelectionFrames)
			{
				previewImage pi = new previewImage(sf, PixelFormat.Format24bppRgb);
				using (Graphics g = Graphics.FromImage(pi.bitmap))
				{
					g.RotateTransform((float)-sf.Angle);
					g.TranslateTransform(-sf.X, -sf.Y);
					g.DrawImage(a_page, 0, 0, a_page.Width, a_page.Height);
				}

				float scale = Math.Min(1.0f, (float)THUMBNAIL_SIZE / Math.Max(sf.Width, sf.Height));
				m_thumbnails.Add(new Bitmap(pi.bitmap, Math.Max(1, (int)(sf.Width * scale)), Math.Max(1, (int)(sf.Height * scale))));
				pi.bitmap.Dispose();
			}

			m_sflistCount = m_thumbnails.Count;
			FullPageView.SetIndex(m_sflistCount);
		}

		/// <summary>
		/// Lay the thumbnails out one under another at the control's width, with a scrollbar
		/// when they do not fit; scroll to the end after an addition.
		/// </summary>
		public void RescaleImagesAndScrollbar()
		{
			int totalHeight = LayoutThumbnails(this.ClientSize.Width);
			m_vscrollbar.Visible = totalHeight > this.ClientSize.Height;

			if (m_vscrollbar.Visible)
			{
				totalHeight = LayoutThumbnails(this.ClientSize.Width - m_vscrollbar.Width);
				m_vscrollbar.Minimum = 0;
				m_vscrollbar.Maximum = totalHeight - 1;
				m_vscrollbar.LargeChange = this.ClientSize.Height;
				m_vscrollbar.SmallChange = THUMBNAIL_MARGIN * 4;
				int lastValue = Math.Max(0, totalHeight - this.ClientSize.Height);
				if (m_SetMaximumScrollbar || m_vscrollbar.Value > lastValue)
					m_vscrollbar.Value = lastValue;
			}
			else
			{
				m_vscrollbar.Value = 0;
			}

			m_SetMaximumScrollbar = false;
			this.Invalidate();
		}

		/// <summary>The thumbnail of this frame becomes the current one</summary>
		public void SetCurrentIndex(SelectionFrame a_selectionFrame)
		{
			int index = m_arraylistSelectionFrames.IndexOf(a_selectionFrame);
			if (index >= 0)
			{
				m_curIdx = index;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Compute each thumbnail's place for the given width; returns the height of them all.
		/// </summary>
		private int LayoutThumbnails(int a_width)
		{
			int width = Math.Max(1, a_width - 2 * THUMBNAIL_MARGIN);
			int top = THUMBNAIL_MARGIN;

			m_thumbnailBounds.Clear();
			foreach (Bitmap thumbnail in m_thumbnails)
			{
				int height = Math.Max(1, thumbnail.Height * width / thumbnail.Width);
				m_thumbnailBounds.Add(new Rectangle(THUMBNAIL_MARGIN, top, width, height));
				top += height + THUMBNAIL_MARGIN;
			}
			return top;
		}

		/// <summary>The index of the thumbnail under a point of the control, or -1</summary>
		private int ThumbnailAt(Point a_point)
		{
			Point point = new Point(a_point.X, a_point.Y + m_vscrollbar.Value);
			for (int i = 0; i < m_thumbnailBounds.Count; i++)
			{
				if (m_thumbnailBounds[i].Contains(point))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// A left click picks the photo; a right click moves the current photo to the clicked
		/// place, and it stays current.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs a_mouseeventargs)
		{
			base.OnMouseDown(a_mouseeventargs);

			int index = ThumbnailAt(a_mouseeventargs.Location);
			if (index < 0)
				return;

			if (a_mouseeventargs.Button == MouseButtons.Left)
			{
				m_curIdx = index;
				this.Invalidate();
				SelectionFrame frame = (SelectionFrame)m_arraylistSelectionFrames[index];
				if (ResultListSelectionEvent != null)
					ResultListSelectionEvent(this, new Point(frame.X, frame.Y));
			}
			else if (a_mouseeventargs.Button == MouseButtons.Right)
			{
				// The photo selected on the page is the current one, however it was selected.
				for (int i = 0; i < m_arraylistSelectionFrames.Count; i++)
				{
					if (((SelectionFrame)m_arraylistSelectionFrames[i]).IsSelected)
						m_curIdx = i;
				}

				int startIdx = m_curIdx;
				m_curIdx = index;
				if (ResultListSortEvent != null)
					ResultListSortEvent(this, startIdx, index);
			}
		}

		protected override void OnPaint(PaintEventArgs a_painteventargs)
		{
			base.OnPaint(a_painteventargs);

			for (int i = 0; i < m_thumbnails.Count && i < m_thumbnailBounds.Count; i++)
			{
				Rectangle bounds = m_thumbnailBounds[i];
				bounds.Offset(0, -m_vscrollbar.Value);
				a_painteventargs.Graphics.DrawImage(m_thumbnails[i], bounds);

				if (i == m_curIdx)
				{
					using (Pen pen = new Pen(Color.Yellow, 3))
					{
						a_painteventargs.Graphics.DrawRectangle(pen, bounds);
					}
				}
			}
		}

		protected override void OnResize(EventArgs a_eventargs)
		{
			base.OnResize(a_eventargs);
			RescaleImagesAndScrollbar();
		}

		private void m_vscrollbar_Scroll(object a_objectSender, ScrollEventArgs a_scrolleventargs)
		{
			this.Invalidate();
		}

		/******************************************************************************
		 * exported properties                                                        *
		 ******************************************************************************/
		[Browsable(false)]
		public int curIdx
		{
			get { return m_curIdx; }
			set { m_curIdx = value; }
		}

		[Browsable(false)]
		public int sflistCount
		{
			get { return m_sflistCount; }
			set { m_sflistCount = value; }
		}

		[Browsable(false)]
		public bool SetMaximumScrollbar
		{
			get { return m_SetMaximumScrollbar; }
			set { m_SetMaximumScrollbar = value; }
		}
	}
}
