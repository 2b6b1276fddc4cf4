/*
 * Tests that the program, opened on a generated page of three photos, places a frame on each drawn
 * photo and fills the results list and status bar. They also check that it exits with 2 or 3 when
 * the scan or the detection library is missing, and that AutoFind restores the found frames. Each
 * test draws its scan in a new temporary folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PicFind;
using Xunit;
using static PicFind.Tests.TestScans;

namespace PicFind.Tests
{
	/// <summary>Jobs 1 and 2: the photos found at the start and again by Reset all</summary>
	public class StartTests
	{
		[Fact]
		public void Start_finds_each_photo_with_its_thumbnail_and_count()
		{
			string scan = MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos);
			using (MainWindow window = Open(scan))
			{
				FullPageView page = Page(window);
				Assert.Equal(3, page.SelectionFrames.Count);
				for (int i = 0; i < 3; i++)
				{
					SelectionFrame frame = Frame(page, i);
					Assert.Equal(i, frame.Index);
					// The position may be off by 2 pixels either way, width and height by up to 3
					// over, and the angle by 0.3 degrees.
					Assert.InRange(frame.X, ThreePhotos[i][0] - 2, ThreePhotos[i][0] + 2);
					Assert.InRange(frame.Y, ThreePhotos[i][1] - 2, ThreePhotos[i][1] + 2);
					Assert.InRange(frame.Width, ThreePhotos[i][2] - 2, ThreePhotos[i][2] + 3);
					Assert.InRange(frame.Height, ThreePhotos[i][3] - 2, ThreePhotos[i][3] + 3);
					Assert.InRange(frame.Angle, ThreePhotos[i][4] - 0.3, ThreePhotos[i][4] + 0.3);
				}
				Assert.Equal(3, List(window).sflistCount);
				Assert.Equal("Photos found: 3", Get<ToolStripStatusLabel>(window, "toolStripStatusLabel2").Text);
				Assert.Equal(scan, Get<ToolStripStatusLabel>(window, "toolStripStatusLabel1").Text);
			}
		}

		[Fact]
		public void Start_without_the_scan_exits_2_and_without_the_library_exits_3()
		{
			string folder = NewFolder();
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				// Every build file but the detection library is copied, so the program started
				// from this folder cannot load it.
				if (Path.GetFileName(file) != "libPhotoSegment.so")
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			string scan = MakeScan(Path.Combine(folder, "scan00001.jpg"), ThreePhotos);
			// The station ini names this folder, so the error log read below is written here.
			string station = MakeStation(folder);
			try
			{
				Assert.Equal(2, RunProgram(folder, Path.Combine(folder, "missing00001.jpg"), "90", "300"));
				Assert.Equal(3, RunProgram(folder, scan, "90", "300"));
				Assert.Contains("Error 5003 - Photo detection failed", File.ReadAllText(Path.Combine(folder, "PS5080ErrorLog.txt")));
			}
			finally
			{
				Directory.Delete(station, true);
			}
		}

		[Fact]
		public void Reset_all_brings_back_the_found_frames_and_is_disabled_until_an_edit()
		{
			string scan = MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos);
			using (MainWindow window = Open(scan))
			{
				FullPageView page = Page(window);
				Button autoFind = Get<Button>(window, "AutoFind");
				Assert.False(autoFind.Enabled);

				// The press at (230, 750) lies inside the third photo, so the drag moves it by 60
				// right and 50 up: X goes from 200 to about 260.
				Drag(page, 230, 400 + 350, 290, 400 + 300);
				Assert.True(autoFind.Enabled);
				Assert.InRange(Frame(page, 2).X, 257, 263);

				autoFind.PerformClick();
				Assert.False(autoFind.Enabled);
				Assert.Equal(3, page.SelectionFrames.Count);
				// AutoFind puts the third frame back at its found place, near (200, 650).
				Assert.InRange(Frame(page, 2).X, 198, 202);
				Assert.InRange(Frame(page, 2).Y, 648, 652);
			}
		}
	}
}
