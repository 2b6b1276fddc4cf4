/*
 * Each test opens its own MainWindow on a scan in a new folder and checks one finishing job: the
 * exported files, a dropped scan, the About and Help dialogs, the settings kept between runs, and
 * the error log's place, length and contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ErrorLogging;
using PicFind;
using PicFind.Properties;
using Xunit;
using static PicFind.Tests.TestScans;

namespace PicFind.Tests
{
	/// <summary>Jobs 9 to 14: export, drop, About, Help, the saved window state and the error log</summary>
	public class FinishTests
	{
		[Fact]
		public void Done_writes_each_upright_crop_numbered_after_the_scan_at_the_dpi()
		{
			string folder = NewFolder();
			string scan = MakeScan(Path.Combine(folder, "scan00007.jpg"), ThreePhotos);
			using (MainWindow window = Open(scan))
			{
				FullPageView page = Page(window);
				// Exporting next to scan00007.jpg at 150 dpi should write scan00008 to scan00010
				// as JPEG at half the frame size. The 300 dpi export to photos.tif should write
				// p00002 to p00004 as TIFF at full size.
				window.ExportImages(page.Image, page.SelectionFrames, scan, 90, 150);
				window.ExportImages(page.Image, page.SelectionFrames, Path.Combine(folder, "photos.tif"), 90, 300);

				for (int i = 0; i < 3; i++)
				{
					SelectionFrame frame = Frame(page, i);
					string tif = Path.Combine(folder, string.Format("p{0:00000}.tif", 2 + i));
					using (Bitmap half = new Bitmap(Path.Combine(folder, string.Format("scan{0:00000}.jpg", 8 + i))))
					using (Bitmap whole = new Bitmap(tif))
					{
						Assert.Equal(ImageFormat.Jpeg, half.RawFormat);
						Assert.Equal(new Size(frame.Width / 2, frame.Height / 2), half.Size);
						Assert.Equal(ImageFormat.Tiff, whole.RawFormat);
						Assert.Equal(new Size(frame.Width, frame.Height), whole.Size);
						// At least three bytes per pixel is the size of 24-bit pixels stored
						// without compression.
						Assert.True(new FileInfo(tif).Length >= frame.Width * frame.Height * 3);
						// The crop is turned upright: its corners are the photo's, not the white page.
						foreach (Point corner in new[] { new Point(4, 4), new Point(whole.Width - 5, 4), new Point(4, whole.Height - 5), new Point(whole.Width - 5, whole.Height - 5) })
							Assert.True(whole.GetPixel(corner.X, corner.Y).GetBrightness() < 0.6, "corner " + corner + " of photo " + i);
					}
				}
				// Seven files are expected: the scan, three JPEGs and three TIFFs, so the export
				// writes nothing else into the folder.
				Assert.Equal(7, Directory.GetFiles(folder).Length);
			}
		}

		[Fact]
		public void A_scan_dropped_on_the_page_is_opened_and_segmented()
		{
			string folder = NewFolder();
			string other = MakeScan(Path.Combine(folder, "other00001.jpg"), new float[] { 250, 300, 400, 250, 0 });
			using (MainWindow window = Open(MakeScan(Path.Combine(folder, "scan00001.jpg"), ThreePhotos)))
			{
				FullPageView page = Page(window);
				Assert.True(page.AllowDrop);
				// The drop carries the other scan's path as a FileDrop list, and DragEnter is
				// expected to answer Link before DragDrop opens it.
				DragEventArgs drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { other }), 0, 10, 10, DragDropEffects.All, DragDropEffects.None);
				Call(window, "imageBox_DragEnter", page, drop);
				Assert.Equal(DragDropEffects.Link, drop.Effect);
				Call(window, "imageBox_DragDrop", page, drop);

				// The new scan should replace the old one entirely: its path shows in the status
				// bar, one frame sits near x 250, and the results list holds one photo.
				Assert.Equal(other, Get<ToolStripStatusLabel>(window, "toolStripStatusLabel1").Text);
				Assert.Single(page.SelectionFrames);
				Assert.InRange(Frame(page, 0).X, 248, 252);
				Assert.Equal(1, List(window).sflistCount);
			}
		}

		[Fact]
		public void About_opens_the_about_box()
		{
			// The expected text matches the caption AboutBox1 builds from "About " and the
			// assembly title.
			using (MainWindow window = Open(MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos)))
				Assert.Equal("About PicFind", AnswerModal(() => Get<Button>(window, "About").PerformClick()));
		}

		[Fact]
		public void Help_says_when_the_help_file_is_missing()
		{
			// The tests run from the test host's folder, which holds no help file.
			Assert.False(File.Exists(Path.Combine(Application.StartupPath, "PSAhelp.chm")));
			using (MainWindow window = Open(MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos)))
				Assert.Equal("Help", AnswerModal(() => Get<Button>(window, "Help").PerformClick()));
		}

		[Fact]
		public void The_window_size_place_and_splitter_are_restored_at_the_next_start()
		{
			string scan = MakeScan(Path.Combine(NewFolder(), "scan00001.jpg"), ThreePhotos);
			// Reset clears any saved values, so whatever the second window shows can only have
			// been stored when the first window closed.
			Settings.Default.Reset();
			using (MainWindow window = Open(scan))
			{
				window.Location = new Point(40, 30);
				window.Size = new Size(900, 650);
				Get<SplitContainer>(window, "mainSplitter").SplitterDistance = 500;
				window.Close();
			}
			// Reload rereads the stored settings, as a fresh start of the program would.
			Settings.Default.Reload();
			using (MainWindow window = Open(scan))
			{
				Assert.Equal(new Point(40, 30), window.Location);
				Assert.Equal(new Size(900, 650), window.Size);
				Assert.Equal(500, Get<SplitContainer>(window, "mainSplitter").SplitterDistance);
			}
		}

		[Fact]
		public void Errors_go_to_the_log_in_the_station_ini_folder_keeping_the_last_1000_lines()
		{
			string logFolder = NewFolder();
			string station = MakeStation(logFolder);
			string log = Path.Combine(logFolder, "PS5080ErrorLog.txt");
			File.WriteAllLines(log, Enumerable.Range(0, 1200).Select(i => "old line " + i));
			try
			{
				ExceptionLogger exceptionLogger = new ExceptionLogger();
				exceptionLogger.AddLogger(new TextFileLogger());
				try
				{
					throw new InvalidOperationException("the test's error");
				}
				catch (Exception ex)
				{
					ExceptionLogger.LogException("Error 5009 - Could not open the image", ex);
				}

				string[] lines = File.ReadAllLines(log);
				Assert.Equal("old line 200", lines[0]);
				Assert.Equal("old line 1199", lines[999]);
				Assert.Contains("Error 5009 - Could not open the image", lines[1000]);
				Assert.Contains("the test's error", string.Join("\n", lines.Skip(1000)));

				// An unhandled error is logged once.
				AnswerModal(() => Call(exceptionLogger, "HandleException", new InvalidOperationException("the unhandled error")));
				System.Threading.Thread.Sleep(1000);
				Assert.Single(File.ReadAllLines(log), line => line.Contains("the unhandled error"));
			}
			finally
			{
				new ExceptionLogger();
				// Removes the folder MakeStation returned, whatever the assertions did.
				Directory.Delete(station, true);
			}
		}
	}
}
