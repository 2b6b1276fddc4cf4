using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PicFind;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PicFind.Tests
{
	/// <summary>
	/// Scans made for the tests, the program's window opened on them, and reflection onto the
	/// window's private parts, which the tests drive the way its event wiring does.
	/// </summary>
	static class TestScans
	{
		/// <summary>Three photos on a white 900 x 1200 page at 300 dpi: x, y, width, height, angle</summary>
		public static readonly float[][] ThreePhotos =
		{
			new float[] { 80, 100, 300, 200, 0 },
			new float[] { 480, 110, 260, 180, 6 },
			new float[] { 200, 650, 500, 300, 0 },
		};

		public static string NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "picfind-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>A white 300 dpi JPEG page with dark photos on it, each turned clockwise about its corner</summary>
		public static string MakeScan(string path, params float[][] photos)
		{
			using (Bitmap page = new Bitmap(900, 1200, PixelFormat.Format24bppRgb))
			{
				page.SetResolution(300, 300);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					foreach (float[] p in photos)
					{
						g.ResetTransform();
						g.TranslateTransform(p[0], p[1]);
						g.RotateTransform(p[4]);
						using (Brush brush = new LinearGradientBrush(new RectangleF(0, 0, p[2], p[3]), Color.FromArgb(40, 70, 110), Color.FromArgb(130, 90, 50), 90f))
							g.FillRectangle(brush, 0, 0, p[2], p[3]);
					}
				}
				using (MemoryStream jpeg = new MemoryStream())
				{
					EncoderParameters quality = new EncoderParameters(1);
					quality.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 95L);
					page.Save(jpeg, Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.MimeType == "image/jpeg"), quality);
					// libgdiplus leaves the JFIF density at 1:1, a scanner writes its dpi there.
					byte[] bytes = jpeg.ToArray();
					Assert.Equal("JFIF", System.Text.Encoding.ASCII.GetString(bytes, 6, 4));
					bytes[13] = 1;
					bytes[14] = bytes[16] = 300 >> 8;
					bytes[15] = bytes[17] = 300 & 0xFF;
					File.WriteAllBytes(path, bytes);
				}
			}
			return path;
		}

		/// <summary>
		/// The station's ini, as a scanning station has it, naming the folder of the error log;
		/// returns the station's folder, for the test to delete.
		/// </summary>
		public static string MakeStation(string logFolder)
		{
			string station = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "kds_kodak", "Picture Saver System");
			Directory.CreateDirectory(station);
			File.WriteAllText(Path.Combine(station, "PrintScan.ini"), "[Machine_Info]\r\nTarget_Path=" + logFolder + "\r\n");
			return station;
		}

		/// <summary>The window as Program.Main starts it, shown so that it lays itself out</summary>
		public static MainWindow Open(string scan, string quality = "90", string dpi = "300")
		{
			MainWindow window = new MainWindow(scan, quality, dpi);
			window.Show();
			Application.DoEvents();
			return window;
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		public static object Call(object target, string method, params object[] args)
		{
			foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (m.Name == method && m.GetParameters().Length == args.Length)
					return m.Invoke(target, args);
			}
			throw new MissingMethodException(method);
		}

		public static FullPageView Page(MainWindow window)
		{
			return Get<FullPageView>(window, "theFullPageView");
		}

		public static ResultsList List(MainWindow window)
		{
			return Get<ResultsList>(window, "theResultsListView");
		}

		public static SelectionFrame Frame(FullPageView page, int index)
		{
			return (SelectionFrame)page.SelectionFrames[index];
		}

		/// <summary>A mouse event on the page, at a point of the image, as its picture box gets it</summary>
		public static void Mouse(FullPageView page, string action, MouseButtons button, float imageX, float imageY)
		{
			double scale = (double)Get<PictureBox>(page, "m_picturebox").Width / page.Image.Width;
			Mouse(page, action, button, new Point((int)Math.Round(imageX * scale), (int)Math.Round(imageY * scale)));
		}

		public static void Mouse(FullPageView page, string action, MouseButtons button, Point shown)
		{
			object pictureBox = Get<PictureBox>(page, "m_picturebox");
			Call(page, "m_picturebox_Mouse" + action, pictureBox, new MouseEventArgs(button, 1, shown.X, shown.Y, 0));
		}

		/// <summary>Press inside, drag and release, in image pixels</summary>
		public static void Drag(FullPageView page, float fromX, float fromY, float toX, float toY)
		{
			Mouse(page, "Down", MouseButtons.Left, fromX, fromY);
			Mouse(page, "Move", MouseButtons.Left, (fromX + toX) / 2, (fromY + toY) / 2);
			Mouse(page, "Move", MouseButtons.Left, toX, toY);
			Mouse(page, "Up", MouseButtons.Left, toX, toY);
		}

		/// <summary>A click on a thumbnail of the results list</summary>
		public static void ClickThumbnail(ResultsList list, int index, MouseButtons button)
		{
			Rectangle bounds = Get<System.Collections.Generic.List<Rectangle>>(list, "m_thumbnailBounds")[index];
			Point point = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2 - Get<VScrollBar>(list, "m_vscrollbar").Value);
			Call(list, "OnMouseDown", new MouseEventArgs(button, 1, point.X, point.Y, 0));
		}

		/// <summary>
		/// Runs an action that opens a modal box, and closes the box from the message loop with
		/// its accept button; returns the box's caption, or null when none opened.
		/// </summary>
		public static string AnswerModal(Action action)
		{
			string caption = null;
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						if (form.Modal)
						{
							caption = form.Text;
							timer.Stop();
							if (form.AcceptButton != null)
								form.AcceptButton.PerformClick();
							else
								form.Close();
							return;
						}
					}
				};
				timer.Start();
				action();
			}
			return caption;
		}

		/// <summary>
		/// Starts PicFind.exe from a folder under Mono, answers the message box it shows with
		/// Enter, and returns its exit code.
		/// </summary>
		public static int RunProgram(string folder, params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "PicFind.exe") + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));
			start.UseShellExecute = false;
			using (Process program = Process.Start(start))
			{
				for (int i = 0; i < 120 && !program.WaitForExit(500); i++)
				{
					using (Process key = Process.Start(new ProcessStartInfo("xdotool", "key Return") { UseShellExecute = false }))
						key.WaitForExit();
				}
				if (!program.HasExited)
					program.Kill();
				program.WaitForExit();
				return program.ExitCode;
			}
		}
	}
}
