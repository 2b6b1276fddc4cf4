/*
 * Tests the page view's rules without MainWindow. A FullPageView fills a shown form holding a
 * blank 900 by 1200 page at 300 dpi, fitted to the view. Frames and edges come from small XML
 * files that each test writes into a new folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PicFind;
using Xunit;
using static PicFind.Tests.TestScans;

namespace PicFind.Tests
{
	/// <summary>The rules the jobs rest on, on a page view of its own</summary>
	public class RulesTests : IDisposable
	{
		private readonly Form host = new Form();
		private readonly FullPageView page = new FullPageView();

		public RulesTests()
		{
			host.ClientSize = new Size(600, 700);
			page.Dock = DockStyle.Fill;
			host.Controls.Add(page);
			host.Show();
			Bitmap image = new Bitmap(900, 1200);
			image.SetResolution(300, 300);
			page.Image = image;
			page.ZoomToFit();
		}

		public void Dispose()
		{
			host.Dispose();
		}

		private void Load(string xml)
		{
			string file = Path.Combine(NewFolder(), "segments.xml");
			File.WriteAllText(file, "<PHOTOSEGMENT>" + xml + "</PHOTOSEGMENT>");
			page.LoadSelectionFromXML(file);
		}

		private static string Rectangle(int x, int y, string angle = "<ANGLE>0</ANGLE>")
		{
			// Every rectangle is 100 by 80; passing an empty angle leaves out the ANGLE element.
			return "<RECTANGLE><TOPLEFTX>" + x + "</TOPLEFTX><TOPLEFTY>" + y + "</TOPLEFTY><WIDTH>100</WIDTH><HEIGHT>80</HEIGHT>" + angle + "</RECTANGLE>";
		}

		private static string Edge(int projection, float intercept, int start, int end)
		{
			return "<EDGE><PROJECTION>" + projection + "</PROJECTION><SLOPE>0</SLOPE><INTERCEPT>" + intercept + "</INTERCEPT><START>" + start + "</START><END>" + end + "</END></EDGE>";
		}

		private int[] Indexes()
		{
			return page.SelectionFrames.Cast<SelectionFrame>().Select(f => f.Index).ToArray();
		}

		[Fact]
		public void LoadSelectionFromXML_drops_incomplete_rectangles_and_empty_edges()
		{
			// The second rectangle has no ANGLE and the second edge starts and ends at 300, so one
			// frame and one edge should be dropped. The kept frames are numbered 0 and 1, and the
			// kept projection 0 edge should report Vertical.
			Load(Rectangle(10, 20) + Rectangle(300, 20, "") + Rectangle(10, 500, "<ANGLE>2.5</ANGLE>") + Edge(0, 50, 100, 300) + Edge(1, 80, 300, 300));

			Assert.Equal(new[] { 0, 1 }, Indexes());
			Assert.Equal(new Point(10, 20), Frame(page, 0).Rectangle.Location);
			Assert.Equal(2.5f, Frame(page, 1).Angle, 2);
			List<LineSegment> edges = Get<List<LineSegment>>(page, "m_EdgeList");
			Assert.Single(edges);
			Assert.True(edges[0].Vertical);
		}

		[Fact]
		public void RemoveSelection_renumbers_and_selects_the_next_or_the_new_last()
		{
			Load(Rectangle(10, 20) + Rectangle(10, 220) + Rectangle(10, 420) + Rectangle(10, 620));
			SelectionFrame third = Frame(page, 2), fourth = Frame(page, 3);

			// Removing index 1 should make the frame after it current. Removing the last frame
			// should make the new last one current, and removing the rest should leave none
			// current.
			page.CurrentSelectionFrame = Frame(page, 1);
			page.RemoveSelection();
			Assert.Equal(new[] { 0, 1, 2 }, Indexes());
			Assert.Same(third, page.CurrentSelectionFrame);

			page.CurrentSelectionFrame = fourth;
			page.RemoveSelection();
			Assert.Same(third, page.CurrentSelectionFrame);

			page.RemoveSelection();
			page.RemoveSelection();
			Assert.Null(page.CurrentSelectionFrame);
		}

		[Fact]
		public void SelectNextFrame_steps_by_index_and_wraps()
		{
			Load(Rectangle(10, 20) + Rectangle(10, 220) + Rectangle(10, 420));
			// With nothing selected, the first step picks index 0; from index 2 the next step
			// wraps back to 0.
			page.SelectNextFrame();
			Assert.Same(Frame(page, 0), page.CurrentSelectionFrame);
			page.SelectNextFrame();
			page.SelectNextFrame();
			Assert.Same(Frame(page, 2), page.CurrentSelectionFrame);
			page.SelectNextFrame();
			Assert.Same(Frame(page, 0), page.CurrentSelectionFrame);
		}

		[Fact]
		public void SetIndexValues_moves_one_index_forward_or_back_and_shifts_those_between()
		{
			Load(Rectangle(10, 20) + Rectangle(10, 220) + Rectangle(10, 420) + Rectangle(10, 620) + Rectangle(10, 820));
			// Moving index 1 to 3 gives that frame 3 and shifts the frames at 2 and 3 back to 1
			// and 2, giving 0, 3, 1, 2, 4. Moving 3 to 1 undoes it.
			page.SetIndexValues(1, 3);
			Assert.Equal(new[] { 0, 3, 1, 2, 4 }, Indexes());
			page.SetIndexValues(3, 1);
			Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Indexes());
		}

		[Fact]
		public void Zoom_stays_within_its_bounds()
		{
			// 7.1 and 0.014 are treated as the limits: at each one the matching Can property is
			// false, and another step leaves the level unchanged.
			page.ZoomLevel = 7.1;
			Assert.False(page.CanZoomIn);
			page.ZoomIn();
			Assert.Equal(7.1, page.ZoomLevel, 6);

			page.ZoomLevel = 0.014;
			Assert.False(page.CanZoomOut);
			page.ZoomOut();
			Assert.Equal(0.014, page.ZoomLevel, 6);

			// A 25 by 25 view would need a fit below the minimum, so ZoomToFit is expected to stop
			// at MIN_ZOOM_LEVEL.
			host.ClientSize = new Size(25, 25);
			page.ZoomToFit();
			Assert.Equal(FullPageView.MIN_ZOOM_LEVEL, page.ZoomLevel, 6);
		}

		[Fact]
		public void An_added_frame_snaps_to_edges_within_three_quarters_of_an_inch()
		{
			// Sides at y 200 and 500 and x 400 are near; the left side, 260 pixels away at 300 dpi, is too far.
			Load(Edge(0, -140, 200, 500) + Edge(0, 400, 200, 500) + Edge(1, 200, 100, 400) + Edge(1, 500, 100, 400));
			page.AddingRectangle = true;
			// At 300 dpi, three quarters of an inch is 225 pixels. The drag from 120,220 to
			// 380,480 ends 20 pixels from the edges at y 200, y 500 and x 400, so those sides snap
			// and the left side stays at 120.
			Drag(page, 120, 220, 380, 480);

			SelectionFrame added = Frame(page, 0);
			Assert.InRange(added.X, 119, 121);
			Assert.InRange(added.Y, 199, 201);
			Assert.InRange(added.X + added.Width, 399, 401);
			Assert.InRange(added.Y + added.Height, 499, 501);
		}

		[Fact]
		public void A_frame_moves_and_resizes_through_its_mouse_handlers()
		{
			Panel parent = new Panel { Size = new Size(500, 500) };
			// A frame built directly on a bare 500 by 500 panel, covering 50 to 150 across and 60
			// to 140 down.
			SelectionFrame frame = new SelectionFrame(parent, "frame", new Rectangle(50, 60, 100, 80), 0, 0);
			List<SelectionChangedEventArgs.change> changes = new List<SelectionChangedEventArgs.change>();
			frame.SelectionChanged += (sender, e) => changes.Add(e.TypeOfChange);

			// Dragging from 100,100, inside the frame, by 30 and 10 moves it to 80,70 at the same
			// size, and the single VERSION should be the last change reported.
			DragFrame(frame, new Point(100, 100), new Point(130, 110));
			Assert.Equal(new Rectangle(80, 70, 100, 80), frame.Rectangle);
			Assert.Equal(SelectionChangedEventArgs.change.VERSION, changes.Last());
			Assert.Single(changes, c => c == SelectionChangedEventArgs.change.VERSION);

			// After the move the frame ends at 180,150, its bottom-right corner, so dragging that
			// point by 40 and 20 resizes the frame to 140 by 100.
			DragFrame(frame, new Point(180, 150), new Point(220, 170));
			Assert.Equal(new Rectangle(80, 70, 140, 100), frame.Rectangle);

			// On a turned frame the dragged top-left corner goes where the mouse goes.
			SelectionFrame turned = new SelectionFrame(parent, "turned", new Rectangle(100, 100, 200, 100), 30, 1);
			DragFrame(turned, new Point(100, 100), new Point(120, 130));
			Assert.InRange(turned.Rectangle.X, 119, 120);
			Assert.InRange(turned.Rectangle.Y, 129, 130);
		}

		private static void DragFrame(SelectionFrame frame, Point from, Point to)
		{
			// HitTest is checked first, so a press that misses the frame fails here instead of
			// leaving the frame quietly unchanged.
			Assert.True(frame.HitTest(from));
			frame.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
			frame.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
			frame.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
		}
	}
}
