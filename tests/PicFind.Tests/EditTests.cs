/*
 * Checks editing through a real MainWindow opened on a generated three-photo scan. Private
 * handlers are called by name and private fields are read, and each test then asserts that the
 * page view, the results list and the buttons agree. xUnit builds a new instance for each test, so
 * every test gets its own window on its own scan and disposes of it afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PicFind;
using Xunit;
using static PicFind.Tests.TestScans;

namespace PicFind.Tests
{
	/// <summary>Jobs 3 to 8: add, remove, select, adjust, reorder and zoom, through the window's wiring</summary>
	public class EditTests : IDisposable
	{
		private readonly MainWindow window;
		private readonly FullPageView page;
		private readonly ResultsList list;

		public EditTests()
		{
			window = Open(MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos));
			page = Page(window);
			list = List(window);
		}

		public void Dispose()
		{
			window.Dispose();
		}

		[Fact]
		public void Add_snaps_the_new_frame_to_the_edges_and_puts_it_last()
		{
			// The first photo is taken away, then drawn again by hand a little outside its sides.
			page.SelectFrameAt(new System.Drawing.Point(Frame(page, 0).X, Frame(page, 0).Y));
			// Removing the first frame leaves two, so the frame drawn next should come back as the
			// third, at index 2.
			Call(window, "Remove_Click", this, EventArgs.Empty);

			Call(window, "MainWindow_KeyDown", this, new KeyEventArgs(Keys.Insert));
			Assert.True(page.AddingRectangle);
			// The drag runs from 70,90 to 390,310; the ranges below expect each side pulled about
			// 10 pixels inward, to roughly 80,100 and 380,300.
			Drag(page, 70, 90, 390, 310);

			Assert.False(page.AddingRectangle);
			Assert.Equal(3, page.SelectionFrames.Count);
			SelectionFrame added = Frame(page, 2);
			Assert.Same(page.CurrentSelectionFrame, added);
			Assert.Equal(2, added.Index);
			Assert.InRange(added.X, 78, 82);
			Assert.InRange(added.Y, 98, 102);
			Assert.InRange(added.X + added.Width, 378, 383);
			Assert.InRange(added.Y + added.Height, 298, 303);
			// ConstructImageList sets sflistCount, and SetMaximumScrollbar reads false because
			// RescaleImagesAndScrollbar clears it every time it lays the list out.
			Assert.Equal(3, list.sflistCount);
			Assert.Equal(2, list.curIdx);
			Assert.False(list.SetMaximumScrollbar);
		}

		[Fact]
		public void Remove_renumbers_selects_the_next_and_updates_the_count()
		{
			SelectionFrame last = Frame(page, 2);
			page.SelectFrameAt(new System.Drawing.Point(Frame(page, 1).X, Frame(page, 1).Y));
			// Deleting the middle frame should make the frame after it current, and the frame kept
			// in last is renumbered from 2 to 1.
			Call(window, "MainWindow_KeyDown", this, new KeyEventArgs(Keys.Delete));

			Assert.Equal(2, page.SelectionFrames.Count);
			Assert.Equal(new[] { 0, 1 }, new[] { Frame(page, 0).Index, Frame(page, 1).Index });
			Assert.Same(last, page.CurrentSelectionFrame);
			Assert.Equal(2, list.sflistCount);
			Assert.Equal("Photos found: 2", Get<ToolStripStatusLabel>(window, "toolStripStatusLabel2").Text);

			Get<Button>(window, "Remove").PerformClick();
			Get<Button>(window, "Remove").PerformClick();
			Assert.Empty(page.SelectionFrames);
			Assert.False(Get<Button>(window, "Remove").Enabled);
		}

		[Fact]
		public void Select_by_click_Tab_and_thumbnail()
		{
			SelectionFrame big = Frame(page, 2);
			Mouse(page, "Down", MouseButtons.Left, big.X + 100, big.Y + 50);
			Mouse(page, "Up", MouseButtons.Left, big.X + 100, big.Y + 50);
			Assert.Same(big, page.CurrentSelectionFrame);
			Assert.True(big.IsSelected);
			Assert.True(Get<Button>(window, "Remove").Enabled);

			Message tab = new Message();
			// ProcessCmdKey is called directly with an empty Message; true means the key was
			// handled, and Tab moves from the last frame round to the first.
			Assert.True((bool)Call(window, "ProcessCmdKey", tab, Keys.Tab));
			Assert.Same(Frame(page, 0), page.CurrentSelectionFrame);
			Assert.False(big.IsSelected);

			// A left click raises ResultListSelectionEvent with the corner of the thumbnail's
			// frame, and the page is expected to select that frame.
			ClickThumbnail(list, 1, MouseButtons.Left);
			Assert.Same(Frame(page, 1), page.CurrentSelectionFrame);
			Assert.Equal(1, list.curIdx);
		}

		[Fact]
		public void Adjust_moves_resizes_and_rotates_and_rebuilds_the_thumbnail()
		{
			SelectionFrame big = Frame(page, 2);
			// The bitmap object is kept so that the NotSame check below can show the thumbnail was
			// rebuilt, since ConstructImageList replaces every thumbnail with a new one.
			System.Drawing.Bitmap thumbnail = Get<System.Collections.Generic.List<System.Drawing.Bitmap>>(list, "m_thumbnails")[2];

			Drag(page, 300, 700, 340, 720);
			Assert.InRange(big.X, 238, 242);
			Assert.InRange(big.Y, 668, 672);
			Assert.NotSame(thumbnail, Get<System.Collections.Generic.List<System.Drawing.Bitmap>>(list, "m_thumbnails")[2]);
			Assert.True(Get<Button>(window, "AutoFind").Enabled);

			Drag(page, big.X + big.Width, big.Y + big.Height / 2f, big.X + big.Width - 100, big.Y + big.Height / 2f);
			Assert.InRange(big.Width, 397, 403);

			Drag(page, big.X + big.Width * 0.9f, big.Y + big.Height * 0.9f, big.X + big.Width * 0.9f, big.Y + big.Height * 1.1f);
			Assert.InRange(big.Angle, 2, 45);
		}

		[Fact]
		public void Right_click_on_a_thumbnail_moves_the_current_photo_there()
		{
			SelectionFrame first = Frame(page, 0), second = Frame(page, 1), third = Frame(page, 2);
			ClickThumbnail(list, 0, MouseButtons.Left);
			// With the first photo current, a right click on thumbnail 2 raises
			// ResultListSortEvent with 0 and 2. The first photo moves to the end, all three are
			// renumbered, and curIdx stays at 2.
			ClickThumbnail(list, 2, MouseButtons.Right);

			Assert.Equal(new[] { second, third, first }, new[] { Frame(page, 0), Frame(page, 1), Frame(page, 2) });
			Assert.Equal(new[] { 0, 1, 2 }, new[] { Frame(page, 0).Index, Frame(page, 1).Index, Frame(page, 2).Index });
			Assert.Equal(2, list.curIdx);
			Assert.True(Get<Button>(window, "AutoFind").Enabled);

			// A photo selected on the page, not in the list, is the current one too.
			page.CurrentSelectionFrame = third;
			// OnMouseDown takes the frame whose IsSelected is set as the start, here third at
			// index 1, so moving it to 0 gives third, second, first.
			ClickThumbnail(list, 0, MouseButtons.Right);
			Assert.Equal(new[] { third, second, first }, new[] { Frame(page, 0), Frame(page, 1), Frame(page, 2) });
		}

		[Fact]
		public void Zoom_in_out_and_fit_by_buttons_and_keys()
		{
			double fit = page.ZoomLevel;
			// The test expects ZoomIn to multiply by 1.414 and ZoomOut by 0.707, compared to six
			// decimal places. PageDown zooms in, PageUp zooms out and Home fits again.
			Get<Button>(window, "ZoomIn").PerformClick();
			Assert.Equal(fit * 1.414, page.ZoomLevel, 6);
			Call(window, "MainWindow_KeyDown", this, new KeyEventArgs(Keys.PageDown));
			Assert.Equal(fit * 1.414 * 1.414, page.ZoomLevel, 6);
			Assert.True(Get<HScrollBar>(page, "m_hscrollbar").Enabled);

			Call(window, "MainWindow_KeyDown", this, new KeyEventArgs(Keys.PageUp));
			Get<Button>(window, "ZoomOut").PerformClick();
			Assert.Equal(fit * 1.414 * 1.414 * 0.707 * 0.707, page.ZoomLevel, 6);

			Call(window, "MainWindow_KeyDown", this, new KeyEventArgs(Keys.Home));
			Assert.Equal(fit, page.ZoomLevel, 6);
		}
	}
}
