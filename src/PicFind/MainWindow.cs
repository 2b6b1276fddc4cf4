/*
 * Shows one scanned page, finds the photos on it with a native segmentation routine that writes
 * frames to an XML file in the temp folder, and lets the user adjust those frames before cutting
 * each one out as its own image file. The constructor parses the quality and resolution arguments,
 * wires events from the full-page view and the thumbnail list, and opens the image, which clears
 * selections and runs segmentation. Edits in either control come back through handlers that
 * rebuild the thumbnail list from the view's SelectionFrames. The Done button optionally exports
 * the frames, saves window placement to user settings, and ends the process through Close_PicFind,
 * which the fatal error paths also call, each with its own exit code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using ErrorLogging;

using PicFind.Properties;

namespace PicFind
{
	public class MainWindow : Form
	{
		#region Member Variables

		// imported function for picture segmentation
		[DllImport("PhotoSegment.dll", EntryPoint = "PhotoSegment_DLLentry", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int PhotoSegment(String imgFile, String xmlFile);

		#region UI Member Variables

		private System.ComponentModel.IContainer components;
		private OpenFileDialog openFileDialog;
		private Button AutoFind;
		/// <summary>
		/// The view holds the page image and its SelectionFrames; the results list has no frame
		/// data of its own here and is rebuilt from the view through ConstructImageList after every
		/// change.
		/// </summary>
		private FullPageView theFullPageView;
		private ResultsList theResultsListView;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private Button ZoomIn;
		private Button ZoomOut;
		private Button Add;
		private Button Remove;
		private SplitContainer mainSplitter;
		private Button Zoom1;
		private Button ReturnButton;
		private StatusStrip statusStrip2;
		private ToolStripStatusLabel toolStripStatusLabel2;
		private Button About, Help;
		private ToolTip toolTip1;
		/// <summary>
		/// Each label sits under a button, and setRemove and setAutoFind switch the label's Enabled
		/// together with its button's.
		/// </summary>
		private Label lblRemove, lblAutoFind, lblAdd, lblReturnButton, lblZoomIn, lblZoom1, lblZoomOut; 
		private PictureBox pictureBox1;
		private StatusStrip statusStrip3;
		private ToolStripStatusLabel toolStripStatusLabel3;

		#endregion

		// The filename for the image file we are processing.
		private string imageFileName;
		// The filename for the XML file to create based on the image.
		private string xmlFileName;

		/// <summary>
		/// Parsed from the constructor's string argument and passed to saveJpeg as the encoder
		/// Quality value; TIFF output ignores it.
		/// </summary>
		private long qualityLevel;
		/// <summary>
		/// Target output resolution; when it differs from the page's VerticalResolution,
		/// ExportImages scales each cut-out by dpi / VerticalResolution.
		/// </summary>
		private float dpiLevel;

        // Resource Strings
        private ResourceManager rm = new ResourceManager("PicFind.Properties.Resources",
                  System.Reflection.Assembly.GetExecutingAssembly());
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor for MainWindow
		/// </summary>
		/// <param name="filePathname">Image filename (with path) from which to extract pictures.</param>
		/// <param name="qlevel">JPEG quality level for the saved images.</param>
		public MainWindow(string filePathname, string qlevel, string dpi)
		{
			// Must run first, because UpdateDisplay and the event wiring below use the controls it
			// creates.
			this.InitializeComponent();

            //The UI if we want to support resizing the window..
			this.UpdateDisplay();

			// Set after InitializeComponent has applied resource layout, so this position replaces
			// the one from resources.
			pictureBox1.Location = new Point(27,23);

			//Set up Keydown handler
			this.KeyPreview = true;
			// With KeyPreview on, the form sees keys before the focused child control, so the
			// shortcuts in MainWindow_KeyDown work wherever focus is.
			this.KeyDown += new KeyEventHandler(this.MainWindow_KeyDown);

			//Set parameters
			this.imageFileName = filePathname;
			// Both conversions use the current culture; a null string gives 0, and text that is
			// not a number throws FormatException, which this constructor does not catch.
			this.qualityLevel = System.Convert.ToInt64(qlevel);
			this.dpiLevel = System.Convert.ToSingle(dpi);

            //Set up the file locations
			String tempDir = System.IO.Path.GetTempPath();
			// A fixed name in the temp folder, overwritten by every segmentation run; GetTempPath
			// ends with a separator, so plain concatenation gives a full path.
			this.xmlFileName = tempDir + "PicFinder.xml";

			//Attach to the event handlers for the FullPageView control
			this.theFullPageView.SelectionChanged +=
				new SelectionChangedEventHandler(this.OnSelectionChanged);

			//Attach to the event handlers for the ResultsList control
			this.theResultsListView.ResultListSelectionEvent +=
				new ResultListSelectionEventHandler(OnResultListPick);
			// The list reports a move from startIdx to newIdx; OnResultListSort applies it to the
			// view's frames.
			this.theResultsListView.ResultListSortEvent +=
				new ResultListSortEventHandler(OnResultListSort);

			//Attach to the add event of the FullPageView control
			this.theFullPageView.FullPageViewAddEvent +=
				new FullPageView.FullPageViewAddEventHandler(this.OnAddChanged);

			//Open up the original image and fill the list box
			if (File.Exists(this.imageFileName)) 
			{
				// Segmentation runs here, before the form is shown, so frames and thumbnails are
				// ready on first paint; the status strip then shows their count.
				this.OpenImageFile(this.imageFileName);
				Refresh_StatusStrip2();
			} 
			else 
			{
				// A missing file shows a message and ends the process with exit code 2 from inside
				// the constructor, so the form is never shown.
				MessageBox.Show(rm.GetString("String2"), String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String11"), 5002), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(2);
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// This handles a change event on the FullPageView control
		/// </summary>
		protected virtual void OnSelectionChanged(
			Object a_objectSender, 
			SelectionChangedEventArgs a_selectionchangedeventargs )
		{
			//rebuild the resultslist when the FP version changes
			if (a_selectionchangedeventargs.TypeOfChange == SelectionChangedEventArgs.change.VERSION)
			{
				// A VERSION change rebuilds every thumbnail from the view's image and frames; any
				// other kind of change only updates button states in the else branch.
				theResultsListView.ConstructImageList(theFullPageView.Image, theFullPageView.SelectionFrames);

				if (theFullPageView.CurrentSelection != null)
				{
					// Keeps the highlighted thumbnail on the view's current frame after the
					// rebuild.
					theResultsListView.SetCurrentIndex(theFullPageView.CurrentSelectionFrame);
				}

				theResultsListView.RescaleImagesAndScrollbar();
                Refresh_StatusStrip2();
            } 
			else
			{
				// Nothing changes when no frame is selected; otherwise Remove is enabled, and
				// AutoFind is enabled when the view has set updateDisplay, a flag that
				// setAutoFind(false) clears after each segmentation run.
				if (theFullPageView.CurrentSelection != null)
				{
					setRemove();

					if (theFullPageView.updateDisplay)
						setAutoFind(true);
				}
			}
		}

		/// <summary>
		/// This handles a click event on the ResultsList control
		/// </summary>
		/// 
		protected void OnResultListPick( object a_objectSender, Point a_Point )
		{
			// The list passes a point, and the view picks the frame at it; Remove then follows
			// whether a current selection exists.
			theFullPageView.SelectFrameAt(a_Point);
			setRemove();
		}

		/// <summary>
		/// This handles a right click event on the ResultsList control
		/// </summary>
		/// 
		protected void OnResultListSort( object a_objectSender, int startIdx, int newIdx )
		{
			// The view updates frame indices and re-sorts, then the list is rebuilt from the
			// sorted frames, so thumbnail order matches the order ExportImages numbers the files
			// in.
			theFullPageView.SetIndexValues(startIdx, newIdx);
			theFullPageView.SortSelectionsByIndex();

			theResultsListView.ConstructImageList(theFullPageView.Image, theFullPageView.SelectionFrames);
			theResultsListView.RescaleImagesAndScrollbar();

			// The order now differs from the segmentation result, so AutoFind is offered again.
			setAutoFind(true);
		}

		/// <summary>
		/// This handles an add event on the FullPageView control
		/// </summary>
		/// 
		protected void OnAddChanged( Object a_objectSender )
		{
			// Only sets a flag on the results list; no rebuild happens in this handler.
			theResultsListView.SetMaximumScrollbar = true;
		}

		#endregion

		#region UI Methods

		/// <summary>
		/// Update UI string literals to enable localization.
		/// </summary>
		/// 
		private void UpdateDisplay() 
		{
            //Window Title
	        this.Text = rm.GetString("String36");

            //Status strips
			this.toolStripStatusLabel1.Text = rm.GetString("String47");
			// Refresh_StatusStrip2 later writes this same resource string followed by the frame
			// count into this label.
			this.toolStripStatusLabel2.Text = rm.GetString("String6");
            this.toolStripStatusLabel3.Text = rm.GetString("String13");

            //Button labels
			this.lblAdd.Text = rm.GetString("String18");
			this.lblAutoFind.Text = rm.GetString("String17");
			this.lblRemove.Text = rm.GetString("String19");
			this.lblReturnButton.Text = rm.GetString("String37");

			this.lblZoom1.Text = rm.GetString("String15");
			this.lblZoomIn.Text = rm.GetString("String14");
			this.lblZoomOut.Text = rm.GetString("String16");

			//Button tooltips
			this.toolTip1.SetToolTip(this.About, rm.GetString("String30"));
			// These run after InitializeComponent and replace the tooltips it set from the form's
			// own resources.
			this.toolTip1.SetToolTip(this.Add, rm.GetString("String26"));
			this.toolTip1.SetToolTip(this.AutoFind, rm.GetString("String25"));
			this.toolTip1.SetToolTip(this.Help, rm.GetString("String31"));
			this.toolTip1.SetToolTip(this.Remove, rm.GetString("String27"));
			this.toolTip1.SetToolTip(this.ReturnButton, rm.GetString("String28"));
			this.toolTip1.SetToolTip(this.Zoom1, rm.GetString("String23"));
			this.toolTip1.SetToolTip(this.ZoomIn, rm.GetString("String22"));
			this.toolTip1.SetToolTip(this.ZoomOut, rm.GetString("String24"));


			/// Update the font size for labels so it fits better.
			foreach (Control control in this.Controls) 
			{
				// Controls is not recursive, so only labels placed directly on the form get the
				// bold 11-pixel font; pixel units keep its size fixed, since AutoScaleMode is
				// None.
				if (control is Label) 
				{
					control.Font = new Font(this.Font.FontFamily, 11, FontStyle.Bold, GraphicsUnit.Pixel);
				}
			}
		}

        #endregion

        #region Dialog Button Methods
		/// <summary>
		/// This method calls the DLL that runs the photo segmentation algorithm.
		/// </summary>
        private void DoPhotoSegmentation()
        {
			//Zap all selections, create an XML file of the segmented photos, and then read the XML into the selection list.
			this.theFullPageView.ClearSelections();
			// Any failure or nonzero result still leaves the view with no frames.
			try 
			{
				// Both paths are marshaled as ANSI strings with the cdecl convention given in the
				// import; the routine reads the image from disk, not from the view.
				int ret_code = PhotoSegment(imageFileName, xmlFileName);

				// Only a return of 0 loads the XML; any other value leaves the selections empty,
				// shows no message, and falls through to the repaint below.
				if (ret_code == 0) 
				{
					theFullPageView.LoadSelectionFromXML(xmlFileName);
					// Sorting by index fixes the order used for both the thumbnails and the
					// exported file numbers.
					theFullPageView.SortSelectionsByIndex();
					theResultsListView.ConstructImageList(theFullPageView.Image, theFullPageView.SelectionFrames);
					theResultsListView.RescaleImagesAndScrollbar();
					setRemove();
					// A fresh result turns AutoFind off, which also clears the view's
					// updateDisplay flag.
					setAutoFind(false);
					Refresh_StatusStrip2();
				}
			}
			catch (DllNotFoundException ole)
			{
                // A missing library is logged, reported, and ends the process with exit code 3, so
                // the Invalidate below is not reached.
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String43"), 5003), ole);
				MessageBox.Show(String.Format(rm.GetString("String48")), String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String43"), 5003), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(3);
			}
			catch (Exception x)
			{
                // Any other exception, including one from loading or sorting the XML result, is
                // logged, shown with its own message, and ends the process with exit code 3.
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String43"), 5003), x);
				MessageBox.Show(x.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String43"), 5003), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(3);
			}
			theFullPageView.Invalidate();
		}
		/// <summary>
		/// This method takes the subimages and saves them out into their own files.
		/// </summary>
		public void ExportImages(Image img, ArrayList sflist, String originalImageFileName, long quality, float dpi)
		{
			/// Get output directory, current name of image file, and extension. Truncating the
			/// filename also cuts off the last 5 digits which contain the sequence number.
			int i = originalImageFileName.LastIndexOf(Path.DirectorySeparatorChar)+1;
			// i is one past the last directory separator (0 if there is none), so for
			// "C:\scans\page00012.jpg" i is 9 and fname is "page00012.jpg".
			String fname = originalImageFileName.Substring(i,originalImageFileName.Length-i);
			// Takes exactly four characters from the last dot, ".jpg" in the example; fname then
			// becomes "page00012".
			String fext = fname.Substring(fname.LastIndexOf('.'), 4);
			fname = fname.Substring(0, fname.LastIndexOf('.'));
			int sequence;

			/// Get the last five digits of the filename to use as a sequence number.
			bool valid = Int32.TryParse(fname.Substring(fname.Length - 5, 5), out sequence);
			// The last five characters of the name are the starting sequence, 12 for "page00012";
			// if they are not a number, the sequence starts at 1.
			if (valid == false) 
			{
				sequence = 1;
			}

			// The original's directory including its trailing separator, "C:\scans\", so output
			// files go beside the source image.
			String path = originalImageFileName.Substring(0, i);

			/// Create new directory for output if it doesn't exist.
			try 
			{
				// CreateDirectory does nothing if the folder exists; a failure ends the process
				// with exit code 4.
				System.IO.Directory.CreateDirectory(path);
			} 
			catch (Exception ex) 
			{
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String12") + " " + path.ToString(), 5004), ex);
				MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String12") + " " + path.ToString(), 5004), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(4);
			}

			/// Show the hourglass while the disk is thrashing.
			this.Cursor = Cursors.WaitCursor;

			// For example, dpi 150 on a 300 dpi scan gives 0.5, so a 600 by 400 cut-out is saved
			// as 300 by 200 tagged 150 dpi.
			float rescale = (float)dpi / (float)(img.VerticalResolution);

			/// Loop through the "recipes", cutting rotated images out of the whole large image.
			int fsuffix = 1;
			// Each frame in list order produces one output file numbered by its position.
			foreach (SelectionFrame sf in sflist)
			{
				/// Create a new Bitmap for this subimage.
				previewImage pi = new previewImage(sf, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				// Copying the page's resolution means that, when no rescale is needed, the file
				// keeps the original dpi.
				pi.bitmap.SetResolution(img.HorizontalResolution, img.VerticalResolution);

				/// Create a Graphics class to work with this empty bitmap.
				Graphics g = Graphics.FromImage(pi.bitmap);

				/// Cut the subimage out of the large image, rotating it as we go.
				try 
				{
					// GDI+ prepends each new transform, so page points are first shifted by (-X,
					// -Y) and then rotated by -Angle; the frame's corner lands at the bitmap
					// origin and the frame comes out upright.
					g.ResetTransform();
					g.RotateTransform((float)-sf.Angle);
					g.TranslateTransform(-sf.X, -sf.Y);				
					g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
					// The whole page is drawn, and everything outside the cut-out bitmap is
					// clipped.
					g.DrawImage(img, 0, 0, img.Width, img.Height);
				}
				catch (Exception ex) 
				{
                    ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String40") + " " + path.ToString(), 5005), ex);
					MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String40") + " " + path.ToString(), 5005), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					// A drawing failure ends the process with exit code 5; the finally block below
					// still disposes the Graphics first.
					Close_PicFind(5);
				}
				finally 
				{
					if (g != null) 
					{
						((IDisposable)g).Dispose();
					}
				}

				/// Resize the selected image if user asks for a different printer resolution than the input image.
				if (dpi != img.VerticalResolution)
				{
					// The casts truncate, so a 601-pixel width at 0.5 becomes 300.
					int new_width = (int)(pi.bitmap.Width * rescale);
					int new_height = (int)(pi.bitmap.Height * rescale);
					// The using disposes the original cut-out once resizeBitmap has returned its
					// scaled replacement.
					using (Bitmap cropped = pi.bitmap)
						pi.bitmap = resizeBitmap(cropped, new_width, new_height);
					pi.bitmap.SetResolution(dpi, dpi);
				}

				/// Write the subimage out to the file with new sequence number.
				if (fext.ToUpper() == ".JPG") 
				{
					// Drops the five digits and appends sequence+fsuffix padded to five, so with
					// sequence 12 the frames become "page00013.jpg", "page00014.jpg" and so on;
					// the ToUpper comparison makes the extension match case-insensitive, and any
					// other extension is written as TIFF.
					String outname = path + fname.Substring(0, fname.Length-5) + String.Format("{0:00000}",(sequence+fsuffix)) + ".jpg";
					saveJpeg(outname, pi.bitmap, quality);
				}
				else 
				{
					String outname = path + fname.Substring(0, fname.Length-5) + String.Format("{0:00000}",(sequence+fsuffix)) + ".tif";
					// The same numbering, written through saveTiff with a compression value of 6
					// passed straight to the encoder.
					saveTiff(outname, pi.bitmap, 6);
				}

				/// Remember to free up the bitmap objects as we iterate through the loop.
				pi.bitmap.Dispose();

				/// Increment the sequence number
				fsuffix += 1;
			}
			/// Reset the cursor
			this.Cursor = Cursors.Default;

			// Repaints the form after the cursor is reset.
			this.Invalidate();	
		}
		
		/// various utility routines to save images out to disk...
		private void saveJpeg(string path, Bitmap img, long quality)
		{
			// Saves through the JPEG encoder with one Quality parameter; if no JPEG encoder is
			// installed, nothing is written and no message appears, and any save failure ends the
			// process with exit code 6.
			try 
			{
				// Encoder parameter for image quality
				System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Quality;
				// The parameter objects are disposed once Save has returned.
				using (EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters(1)) 
				{
					using (EncoderParameter encp = new System.Drawing.Imaging.EncoderParameter(enc, quality)) 
					{
						ep.Param[0] = encp;
						// Jpeg image codec
						System.Drawing.Imaging.ImageCodecInfo jpegCodecInfo = this.getEncoderInfo("image/jpeg");

						if (jpegCodecInfo != null) 
						{
							img.Save(path, jpegCodecInfo, ep);
						}
					}
				}
			}
			catch (Exception ex) 
			{
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String10") + " " + path.ToString(), 5006), ex);
				MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String10") + " " + path.ToString(), 5006), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(6);
			}
		}

		/// <summary>
		/// Same pattern as saveJpeg with the Compression parameter and the TIFF encoder, including
		/// exit code 6 on failure.
		/// </summary>
		private void saveTiff(string path, Bitmap img, long compression)
		{
			try 
			{
				// Encoder parameter for image compression
				System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Compression;
				using (EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters(1)) 
				{
					using (EncoderParameter encp = new System.Drawing.Imaging.EncoderParameter(enc, compression)) 
					{
						ep.Param[0] = encp;
						// Tiff image codec
						System.Drawing.Imaging.ImageCodecInfo tiffCodecInfo = this.getEncoderInfo("image/tiff");

						if (tiffCodecInfo != null) 
						{
							img.Save(path, tiffCodecInfo, ep);
						}
					}
				}
			}
			catch (Exception ex) 
			{
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String10") + " " + path.ToString(), 5006), ex);
				MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String10") + " " + path.ToString(), 5006), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(6);
			}
		}

		/// <summary>
		/// Scans the installed encoders in order and returns the first whose MIME type matches
		/// exactly, case included, or null if none does.
		/// </summary>
		private System.Drawing.Imaging.ImageCodecInfo getEncoderInfo(String mimeType)
		{
			System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			for (int j = 0; j < codecs.Length; ++j) 
			{
				if (codecs[j].MimeType == mimeType)
					return codecs[j];
			}

			return null;
		}

		/// <summary>
		/// Draws the whole source scaled into a new bitmap of the given size; the caller owns the
		/// result and disposes the source, and a drawing failure ends the process with exit code 7.
		/// </summary>
		private Bitmap resizeBitmap(Bitmap sourceBMP, int width, int height)
		{
			Bitmap result = new Bitmap(width, height);
			using (Graphics g = Graphics.FromImage(result)) 
			{
				try 
				{
					// Note: Using HighQuality fails on Win98, but not win 2000/XP.
					g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
					g.DrawImage(sourceBMP, 0, 0, width, height);
				}
				catch (Exception ex) 
				{
                    ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String42"), 5007), ex);
					MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String42"), 5007), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					Close_PicFind(7);
				}
			}
			return result;
		}

		/// <summary>
		/// A path that does not exist is ignored silently; otherwise the file becomes the current
		/// image and segmentation runs on it at once.
		/// </summary>
		private void OpenImageFile(String filename)
		{
			try 
			{
				if (File.Exists(filename))
				{
					this.Cursor = Cursors.WaitCursor;

					/// Update the image preview
					this.toolStripStatusLabel1.Text = filename;
					// Stored before segmentation because DoPhotoSegmentation and later
					// ExportImages both read imageFileName.
					imageFileName = filename;

					// Old frames and image are cleared before the new picture loads, so no frame
					// from the previous page survives.
					theFullPageView.ClearSelections();
					theFullPageView.ClearImage();
					theFullPageView.Picture = filename;

					/// Perform photosegmentation on the image just opened.
					this.DoPhotoSegmentation();

					this.Cursor = Cursors.Default;
			    }
			} 
			catch (Exception ex) 
			{
		        ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String44"), 5009), ex);
			    MessageBox.Show(ex.Message, String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String44"), 5009), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				Close_PicFind(9);
			}
			// Switching TopMost on and off brings the window to the front without leaving it
			// always on top.
			TopMost = true;
			TopMost = false;
		}
		#endregion

		#region Event Handler Methods
		/// Zoom in toolbar button.
		private void ZoomIn_Click(object sender, System.EventArgs e)
		{
			theFullPageView.ZoomIn();
		}

		/// Zoom out toolbar button.
		private void ZoomOut_Click(object sender, System.EventArgs e)
		{
			theFullPageView.ZoomOut();
		}

		/// Zoom to fit toolbar button
		private void Zoom1_Click(object sender, System.EventArgs e)
		{
			theFullPageView.ZoomToFit();
		}

		/// <summary>
		/// Re-running segmentation clears every frame first, so manual edits are lost.
		/// </summary>
		private void AutoFind_Click(object sender, System.EventArgs e)
		{
			DoPhotoSegmentation();
		}

		/// <summary>
		/// Runs after the constructor has already opened and segmented the image.
		/// </summary>
		private void MainWindow_Load(object sender, System.EventArgs e)
		{
			/// Restore the size, position and state of the window from the last time
			/// the application ran.
			RestoreState();
		}
	
		/// <summary>
		/// Environment.Exit in Close_PicFind ends the process without this event, which is why
		/// ReturnButton_Click calls SaveState itself.
		/// </summary>
		private void MainWindow_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			/// Save,size position and state of window to disk
			SaveState();
		}

		/// <summary>
		/// Delete removes, Insert starts adding a frame, Home fits the page, PageDown zooms in and
		/// PageUp zooms out; Handled stops the key from going further.
		/// </summary>
		private void MainWindow_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode) 
			{
				case System.Windows.Forms.Keys.Delete:
					Remove_Click(sender, e);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.Insert:
					Add_Click(sender, e);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.Home:
					Zoom1_Click(sender, e);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.PageDown:
					ZoomIn_Click(sender, e);
					e.Handled = true;
					break;
				case System.Windows.Forms.Keys.PageUp:
					ZoomOut_Click(sender, e);
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// Tab is caught here, before focus navigation, and cycles through frames; returning true
		/// consumes it, and all other keys get normal handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) 
		{
			if (keyData == Keys.Tab)
			{
				theFullPageView.SelectNextFrame();
				return true;
			}
		
			// otherwise do base handling with all other keys
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// A maximized window stores its RestoreBounds, so the next run has normal-size bounds
		/// behind the maximized state; a minimized one stores fixed defaults (1024 by 740 at the
		/// origin, splitter 685) rather than its own bounds.
		/// </summary>
		private void SaveState()
		{
			// Save window state and locations:

			if (this.WindowState == FormWindowState.Maximized) 
			{
				// Save the RestoreBounds when maximized
				Settings.Default.MainWindowLocation = this.RestoreBounds.Location;
				Settings.Default.MainWindowSize = this.RestoreBounds.Size;
				Settings.Default.MainWindowMaximized = true;
				Settings.Default.MainWindowState = this.WindowState;
				Settings.Default.SplitterDistance = mainSplitter.SplitterDistance;
			} 
			else if (this.WindowState == FormWindowState.Minimized)
			{
				Settings.Default.MainWindowLocation = new Point(0, 0);
				Settings.Default.MainWindowSize = new Size(1024, 740);
				Settings.Default.MainWindowMaximized = false;
				Settings.Default.MainWindowState = FormWindowState.Normal;
				Settings.Default.SplitterDistance = 685;
			} 
			else 
			{
				Settings.Default.MainWindowLocation = this.Location;
				Settings.Default.MainWindowSize = this.Size;
				Settings.Default.MainWindowMaximized = false;
				Settings.Default.MainWindowState = this.WindowState;
				Settings.Default.SplitterDistance = mainSplitter.SplitterDistance;
			}

			// Save the settings
			Settings.Default.Save();
		}		

		/// <summary>
		/// Errors are only logged, with no message and no exit, so a bad setting leaves the layout
		/// partly applied.
		/// </summary>
		private void RestoreState()
		{
			try {		
				// A zero size means nothing was saved yet, and the designer layout is kept.
				if (Settings.Default.MainWindowSize == new Size(0, 0))
                {
                    return;
                }

				if (Settings.Default.MainWindowMaximized) {
					this.WindowState = FormWindowState.Maximized;
				} else {
					this.WindowState = FormWindowState.Normal;
				}
				
				// Manual start position is needed, or the saved Location would be ignored.
				this.StartPosition = FormStartPosition.Manual;

				this.Location = Settings.Default.MainWindowLocation;
				this.Size = Settings.Default.MainWindowSize;
				mainSplitter.SplitterDistance = Settings.Default.SplitterDistance;
				// Fits the page to the restored view size.
				theFullPageView.ZoomToFit();
			}
			catch (Exception ex) 
			{
                ErrorLogging.ExceptionLogger.LogException(String.Format(rm.GetString("String46") + " {0} - " + rm.GetString("String45"), 5011), ex);
			}
		}

		/// <summary>
		/// Only the first dropped file is used and its type is not checked; OpenImageFile then
		/// replaces the current page and its frames.
		/// </summary>
		private void imageBox_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				string[] imageFiles =
					(String[])e.Data.GetData(DataFormats.FileDrop);

				//Just open the first one.
				imageFileName = imageFiles[0];
				this.OpenImageFile(this.imageFileName);
			}
		}

		private void imageBox_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
            // Always offers Link, whatever is dragged; imageBox_DragDrop does its own format
            // check.
            e.Effect = DragDropEffects.Link;
		}

		/// <summary>
		/// Puts the view into rectangle-adding mode with its special cursor; the frame itself is
		/// drawn by the user in the view.
		/// </summary>
		private void Add_Click(object sender, System.EventArgs e)
		{
			theFullPageView.myCursor = true;
			theFullPageView.AddingRectangle = true;
		}

		/// <summary>
		/// After removing the current frame, the list, button states and count are all refreshed
		/// from the view.
		/// </summary>
		private void Remove_Click(object sender, System.EventArgs e)
		{
			theFullPageView.RemoveSelection();

			theResultsListView.ConstructImageList(theFullPageView.Image, theFullPageView.SelectionFrames);
			theResultsListView.RescaleImagesAndScrollbar();

			setRemove();
			setAutoFind(true);
			Refresh_StatusStrip2();
		}

		/// <summary>
		/// Export runs only if there are frames and the user answers Yes; in every case settings
		/// are saved and the process ends with exit code 0.
		/// </summary>
		private void ReturnButton_Click(object sender, System.EventArgs e)
		{
			if (theResultsListView.sflistCount > 0)
			{
				DialogResult response = MessageBox.Show(rm.GetString("String38"), rm.GetString("String36"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

				if (response == DialogResult.Yes )
				{
					ExportImages(theFullPageView.Image, theFullPageView.SelectionFrames, this.imageFileName, qualityLevel, dpiLevel);
				}
			}
			SaveState();
			Close_PicFind(0);
		}

		#endregion

		#region Other Control Methods
		/// <summary>
		/// Static so it can be called from any error path; it records the code in Program.exitCode
		/// and then Environment.Exit ends the process, so it never returns to its caller.
		/// </summary>
		public static void Close_PicFind(int exitCode)
		{
            /// Get rid of pesky minimized properties window when launching from
            /// Photoshop Elements crash dialog.
            if (Form.ActiveForm != null) 
            {
                Form.ActiveForm.Dispose();
            }

			Program.exitCode = exitCode;

            /// Exit the whole application.
            Environment.Exit(exitCode);
		}

		/// <summary>
		/// Makes Remove and its label match whether the view has a current selection, touching them
		/// only when the state actually changes.
		/// </summary>
		private void setRemove()
		{
			if (theFullPageView.CurrentSelection != null && !Remove.Enabled) 
			{
				Remove.Enabled = true;
				lblRemove.Enabled = true;
			} 
			else if (theFullPageView.CurrentSelection == null && Remove.Enabled)
			{
				Remove.Enabled = false;
				lblRemove.Enabled = false;
			}
		}

		/// <summary>
		/// Disabling also clears the view's updateDisplay flag, which OnSelectionChanged checks
		/// before enabling AutoFind again; enabling leaves the flag alone.
		/// </summary>
		private void setAutoFind(bool enable)
		{
			if (enable && !AutoFind.Enabled)
			{
				AutoFind.Enabled = true;
				lblAutoFind.Enabled = true;
			}
			else if (!enable && AutoFind.Enabled)
			{
				AutoFind.Enabled = false;
				lblAutoFind.Enabled = false;
				theFullPageView.updateDisplay = false;
			}
		}

		/// <summary>
		/// The count comes from the results list, so this must run after the list has been rebuilt.
		/// </summary>
		private void Refresh_StatusStrip2()
		{
			toolStripStatusLabel2.Text = rm.GetString("String6") + " " + theResultsListView.sflistCount.ToString();
		}

		private void About_Click(object sender, System.EventArgs e)
		{
			AboutBox1 aboutBox = new AboutBox1();
			aboutBox.ShowDialog();
		}

		/// <summary>
		/// Opens a fixed topic in the help file from the startup folder, or shows a message if the
		/// file is not there.
		/// </summary>
		private void Help_Click(object sender, System.EventArgs e)
		{
            if (File.Exists(System.Windows.Forms.Application.StartupPath + @"\PSAhelp.chm")) {
                System.Windows.Forms.Help.ShowHelp(
                this, 
                System.Windows.Forms.Application.StartupPath + @"\PSAhelp.chm",
                HelpNavigator.Topic,
                "Photo_Selector_screen.htm"
                );
            } 
            else 
            {
                MessageBox.Show(rm.GetString("String2"), rm.GetString("String9"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
		}
		#endregion

		#region Windows Designer generated code

		/// <summary>
		/// components holds the tooltip, so disposing it releases that along with the form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// ApplyResources sets layout and text from the form's resources; UpdateDisplay later
		/// overwrites the label texts and tooltips with localized strings.
		/// </summary>
		private void InitializeComponent()
		{
    		this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.mainSplitter = new System.Windows.Forms.SplitContainer();
			this.statusStrip3 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.theFullPageView = new PicFind.FullPageView();
			this.statusStrip2 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.theResultsListView = new PicFind.ResultsList();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.Zoom1 = new System.Windows.Forms.Button();
			this.ReturnButton = new System.Windows.Forms.Button();
			this.Remove = new System.Windows.Forms.Button();
			this.Add = new System.Windows.Forms.Button();
			this.ZoomOut = new System.Windows.Forms.Button();
			this.ZoomIn = new System.Windows.Forms.Button();
			this.AutoFind = new System.Windows.Forms.Button();
			this.About = new System.Windows.Forms.Button();
			this.Help = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lblRemove = new System.Windows.Forms.Label();
			this.lblAutoFind = new System.Windows.Forms.Label();
			this.lblAdd = new System.Windows.Forms.Label();
			this.lblReturnButton = new System.Windows.Forms.Label();
			this.lblZoomIn = new System.Windows.Forms.Label();
			this.lblZoom1 = new System.Windows.Forms.Label();
			this.lblZoomOut = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
			this.mainSplitter.Panel1.SuspendLayout();
			this.mainSplitter.Panel2.SuspendLayout();
			this.mainSplitter.SuspendLayout();
			this.statusStrip3.SuspendLayout();
			this.statusStrip2.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// mainSplitter
			// 
			resources.ApplyResources(this.mainSplitter, "mainSplitter");
			this.mainSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.mainSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.mainSplitter.Name = "mainSplitter";
			// 
			// mainSplitter.Panel1
			// 
			this.mainSplitter.Panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.mainSplitter.Panel1.Controls.Add(this.statusStrip3);
			this.mainSplitter.Panel1.Controls.Add(this.theFullPageView);
			// 
			// mainSplitter.Panel2
			// 
			this.mainSplitter.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.mainSplitter.Panel2.Controls.Add(this.statusStrip2);
			this.mainSplitter.Panel2.Controls.Add(this.theResultsListView);
			this.mainSplitter.TabStop = false;
			// 
			// statusStrip3
			// 
			this.statusStrip3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			resources.ApplyResources(this.statusStrip3, "statusStrip3");
			this.statusStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel3});
			this.statusStrip3.Name = "statusStrip3";
			this.statusStrip3.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.toolStripStatusLabel3.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
			resources.ApplyResources(this.toolStripStatusLabel3, "toolStripStatusLabel3");
			this.toolStripStatusLabel3.Margin = new System.Windows.Forms.Padding(5, 10, 0, 2);
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			// 
			// theFullPageView
			// 
			this.theFullPageView.ActiveSelectionBorderColor = System.Drawing.Color.Yellow;
			this.theFullPageView.ActiveSelectionGripRotateColor = System.Drawing.Color.Yellow;
			this.theFullPageView.ActiveSelectionGripRotateOutlineColor = System.Drawing.Color.Yellow;
			this.theFullPageView.ActiveSelectionGripSizeColor = System.Drawing.Color.White;
			this.theFullPageView.ActiveSelectionGripSizeOutlineColor = System.Drawing.Color.White;
			this.theFullPageView.AddingRectangle = false;
			this.theFullPageView.AllowUserInput = true;
			this.theFullPageView.AllowUserRotate = true;
			resources.ApplyResources(this.theFullPageView, "theFullPageView");
			this.theFullPageView.BackColor = System.Drawing.Color.Transparent;
			this.theFullPageView.BackgroundImage = global::PicFind.Properties.Resources.MainWindow_161;
			this.theFullPageView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.theFullPageView.CurrentSelection = null;
			this.theFullPageView.CurrentSelectionFrame = null;
			this.theFullPageView.Image = null;
			this.theFullPageView.InactiveSelectionBorderColor = System.Drawing.Color.Blue;
			this.theFullPageView.InactiveSelectionGripRotateColor = System.Drawing.SystemColors.GrayText;
			this.theFullPageView.InactiveSelectionGripRotateOutlineColor = System.Drawing.SystemColors.GrayText;
			this.theFullPageView.InactiveSelectionGripSizeColor = System.Drawing.SystemColors.GrayText;
			this.theFullPageView.InactiveSelectionGripSizeOutlineColor = System.Drawing.SystemColors.GrayText;
			this.theFullPageView.Name = "theFullPageView";
			this.theFullPageView.Resolution = 300;
			this.theFullPageView.SelectionGripSize = 8;
			this.theFullPageView.SelectionMinHeight = 0;
			this.theFullPageView.SelectionMinWidth = 0;
			this.theFullPageView.ShowSelections = true;
			this.theFullPageView.TabStop = false;
			this.theFullPageView.updateDisplay = false;
			this.theFullPageView.ZoomLevel = 1;
			this.theFullPageView.DragDrop += new System.Windows.Forms.DragEventHandler(this.imageBox_DragDrop);
			this.theFullPageView.DragEnter += new System.Windows.Forms.DragEventHandler(this.imageBox_DragEnter);
			// 
			// statusStrip2
			// 
			this.statusStrip2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			resources.ApplyResources(this.statusStrip2, "statusStrip2");
			this.statusStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel2});
			this.statusStrip2.Name = "statusStrip2";
			this.statusStrip2.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.toolStripStatusLabel2.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
			resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
			this.toolStripStatusLabel2.Margin = new System.Windows.Forms.Padding(5, 10, 0, 2);
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			// 
			// theResultsListView
			// 
			resources.ApplyResources(this.theResultsListView, "theResultsListView");
			this.theResultsListView.BackColor = System.Drawing.Color.Transparent;
			this.theResultsListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.theResultsListView.curIdx = 0;
			this.theResultsListView.Name = "theResultsListView";
			this.theResultsListView.SetMaximumScrollbar = false;
			this.theResultsListView.sflistCount = 0;
			this.theResultsListView.TabStop = false;
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			this.openFileDialog.RestoreDirectory = true;
			// 
			// statusStrip1
			// 
			this.statusStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
			resources.ApplyResources(this.statusStrip1, "statusStrip1");
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.toolStripStatusLabel1.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
			this.toolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			// 
			// Zoom1
			// 
			this.Zoom1.BackgroundImage = global::PicFind.Properties.Resources.cancel_zoom_55x55_v1;
			resources.ApplyResources(this.Zoom1, "Zoom1");
			this.Zoom1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Zoom1.FlatAppearance.BorderSize = 0;
			this.Zoom1.Name = "Zoom1";
			this.toolTip1.SetToolTip(this.Zoom1, resources.GetString("Zoom1.ToolTip"));
			this.Zoom1.UseVisualStyleBackColor = true;
			this.Zoom1.Click += new System.EventHandler(this.Zoom1_Click);
			// 
			// ReturnButton
			// 
			this.ReturnButton.BackgroundImage = global::PicFind.Properties.Resources.done_UP;
			resources.ApplyResources(this.ReturnButton, "ReturnButton");
			this.ReturnButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ReturnButton.FlatAppearance.BorderSize = 0;
			this.ReturnButton.Name = "ReturnButton";
			this.toolTip1.SetToolTip(this.ReturnButton, resources.GetString("ReturnButton.ToolTip"));
			this.ReturnButton.UseVisualStyleBackColor = true;
			this.ReturnButton.Click += new System.EventHandler(this.ReturnButton_Click);
			// 
			// Remove
			// 
			this.Remove.BackgroundImage = global::PicFind.Properties.Resources.delete_55x55_v1;
			resources.ApplyResources(this.Remove, "Remove");
			this.Remove.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Remove.FlatAppearance.BorderSize = 0;
			this.Remove.Name = "Remove";
			this.toolTip1.SetToolTip(this.Remove, resources.GetString("Remove.ToolTip"));
			this.Remove.UseVisualStyleBackColor = true;
			this.Remove.Click += new System.EventHandler(this.Remove_Click);
			// 
			// Add
			// 
			this.Add.BackgroundImage = global::PicFind.Properties.Resources.add_55x55_v1;
			resources.ApplyResources(this.Add, "Add");
			this.Add.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Add.FlatAppearance.BorderSize = 0;
			this.Add.Name = "Add";
			this.toolTip1.SetToolTip(this.Add, resources.GetString("Add.ToolTip"));
			this.Add.UseVisualStyleBackColor = true;
			this.Add.Click += new System.EventHandler(this.Add_Click);
			// 
			// ZoomOut
			// 
			this.ZoomOut.BackgroundImage = global::PicFind.Properties.Resources.zoomout_55x55;
			resources.ApplyResources(this.ZoomOut, "ZoomOut");
			this.ZoomOut.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ZoomOut.FlatAppearance.BorderSize = 0;
			this.ZoomOut.Name = "ZoomOut";
			this.toolTip1.SetToolTip(this.ZoomOut, resources.GetString("ZoomOut.ToolTip"));
			this.ZoomOut.UseVisualStyleBackColor = true;
			this.ZoomOut.Click += new System.EventHandler(this.ZoomOut_Click);
			// 
			// ZoomIn
			// 
			this.ZoomIn.BackgroundImage = global::PicFind.Properties.Resources.zoomin_55x55;
			resources.ApplyResources(this.ZoomIn, "ZoomIn");
			this.ZoomIn.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ZoomIn.FlatAppearance.BorderSize = 0;
			this.ZoomIn.Name = "ZoomIn";
			this.toolTip1.SetToolTip(this.ZoomIn, resources.GetString("ZoomIn.ToolTip"));
			this.ZoomIn.UseVisualStyleBackColor = true;
			this.ZoomIn.Click += new System.EventHandler(this.ZoomIn_Click);
			// 
			// AutoFind
			// 
			this.AutoFind.BackgroundImage = global::PicFind.Properties.Resources.reset_all_55x55;
			resources.ApplyResources(this.AutoFind, "AutoFind");
			this.AutoFind.Cursor = System.Windows.Forms.Cursors.Hand;
			this.AutoFind.FlatAppearance.BorderSize = 0;
			this.AutoFind.Name = "AutoFind";
			this.toolTip1.SetToolTip(this.AutoFind, resources.GetString("AutoFind.ToolTip"));
			this.AutoFind.UseVisualStyleBackColor = true;
			this.AutoFind.Click += new System.EventHandler(this.AutoFind_Click);
			// 
			// About
			// 
			this.About.Cursor = System.Windows.Forms.Cursors.Hand;
			this.About.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.About, "About");
			this.About.Name = "About";
			this.toolTip1.SetToolTip(this.About, resources.GetString("About.ToolTip"));
			this.About.UseVisualStyleBackColor = true;
			this.About.Click += new System.EventHandler(this.About_Click);
			// 
			// Help
			// 
			this.Help.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Help.FlatAppearance.BorderSize = 0;
			resources.ApplyResources(this.Help, "Help");
			this.Help.Name = "Help";
			this.toolTip1.SetToolTip(this.Help, resources.GetString("Help.ToolTip"));
			this.Help.UseVisualStyleBackColor = true;
			this.Help.Click += new System.EventHandler(this.Help_Click);
			// 
			// lblRemove
			// 
			resources.ApplyResources(this.lblRemove, "lblRemove");
			this.lblRemove.Name = "lblRemove";
			// 
			// lblAutoFind
			// 
			resources.ApplyResources(this.lblAutoFind, "lblAutoFind");
			this.lblAutoFind.Name = "lblAutoFind";
			// 
			// lblAdd
			// 
			resources.ApplyResources(this.lblAdd, "lblAdd");
			this.lblAdd.Name = "lblAdd";
			// 
			// lblReturnButton
			// 
			resources.ApplyResources(this.lblReturnButton, "lblReturnButton");
			this.lblReturnButton.Name = "lblReturnButton";
			// 
			// lblZoomIn
			// 
			resources.ApplyResources(this.lblZoomIn, "lblZoomIn");
			this.lblZoomIn.Name = "lblZoomIn";
			// 
			// lblZoom1
			// 
			resources.ApplyResources(this.lblZoom1, "lblZoom1");
			this.lblZoom1.Name = "lblZoom1";
			// 
			// lblZoomOut
			// 
			resources.ApplyResources(this.lblZoomOut, "lblZoomOut");
			this.lblZoomOut.Name = "lblZoomOut";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::PicFind.Properties.Resources.logo6;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// MainWindow
			// 
			this.AllowDrop = true;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblZoomOut);
			this.Controls.Add(this.lblZoom1);
			this.Controls.Add(this.lblZoomIn);
			this.Controls.Add(this.lblReturnButton);
			this.Controls.Add(this.lblAdd);
			this.Controls.Add(this.lblAutoFind);
			this.Controls.Add(this.lblRemove);
			this.Controls.Add(this.Help);
			this.Controls.Add(this.About);
			this.Controls.Add(this.ReturnButton);
			this.Controls.Add(this.Zoom1);
			this.Controls.Add(this.mainSplitter);
			this.Controls.Add(this.Remove);
			this.Controls.Add(this.Add);
			this.Controls.Add(this.ZoomOut);
			this.Controls.Add(this.ZoomIn);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.AutoFind);
			this.KeyPreview = true;
			this.Name = "MainWindow";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
			this.Load += new System.EventHandler(this.MainWindow_Load);
			this.mainSplitter.Panel1.ResumeLayout(false);
			this.mainSplitter.Panel1.PerformLayout();
			this.mainSplitter.Panel2.ResumeLayout(false);
			this.mainSplitter.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
			this.mainSplitter.ResumeLayout(false);
			this.statusStrip3.ResumeLayout(false);
			this.statusStrip3.PerformLayout();
			this.statusStrip2.ResumeLayout(false);
			this.statusStrip2.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
