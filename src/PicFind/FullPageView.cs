/*
 * Shows an image in a scrolling panel and keeps a list of selection frames drawn over it, plus a
 * list of line segments that newly drawn frames snap to. Zoom changes, image changes and layout
 * passes all go through RescaleControls. It sizes the picture box from image size times scale,
 * pushes that scale into every frame and sets the scrollbar ranges. Mouse events on the picture
 * box go to the current frame or to the first frame that hits. While AddingRectangle is set, a
 * click creates a frame, and the mouse up snaps it to edges and raises FullPageViewAddEvent.
 * Frames and edges can be loaded from an XML file, and every selection change restyles all frames
 * through UpdateSelectionFrames before SelectionChanged is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Reflection;

////////////////////////////////////////////////////////
using ErrorLogging;

namespace PicFind
{
	/******************************************************************************
	 * FullPageView                                                               *
	 ******************************************************************************/
	/// <summary>
	/// A user control for displaying an image with resizable, rotatable selections.
	/// </summary>
	public class FullPageView : System.Windows.Forms.UserControl
	{
		/******************************************************************************
		 * Declarations                                                               *
		 ******************************************************************************/
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The scrollbars move the picture box inside the panel by setting its Left or Top to the
		/// negative scroll value; RescaleControls sets their ranges from the picture box and panel
		/// sizes.
		/// </summary>
		private System.Windows.Forms.VScrollBar m_vscrollbar;
		private System.Windows.Forms.HScrollBar m_hscrollbar;
		private System.Windows.Forms.PictureBox m_picturebox;
		/// <summary>
		/// This panel clips the picture box, and its size is the visible area that RescaleControls
		/// compares the picture box against to decide whether each scrollbar is needed.
		/// </summary>
		private System.Windows.Forms.Panel m_panelImage;

		/******************************************************************************
		 * static public data members                                                 *
		 ******************************************************************************/
		public static readonly Cursor CursorCross = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("PicFind.Resources.cross.cur"));
		/// <summary>The minimum level to zoom out to</summary>
		public const float  MIN_ZOOM_LEVEL  = 0.01f;
		/// <summary>The maximum level to zoom in to</summary>
		public const float  MAX_ZOOM_LEVEL  = 10f;
		/******************************************************************************
		 * private data members                                                       *
		 ******************************************************************************/
		/// <summary>The current zoom level</summary>
		private double m_dCurrentZoom = 1.0;

		/// <summary>The resolution of the image when displayed at 100% zoom</summary>
		private int m_iResolution = 300;

		/// <summary>Horizontal scaling (factors in zoom level)</summary>
		private double m_dScaleX = 1.0;

		/// <summary>Vertical scaling (factors in zoom level)</summary>
		private double m_dScaleY = 1.0;
		
		/// <summary>The smaller of scaleX and scaleY</summary>
		private double m_dScale = 1.0;

		/// <summary>
		/// When false, the mouse down and mouse up handlers return at once. The mouse move handler
		/// returns too, but only after its no-frames branch, so frames cannot be picked, dragged or
		/// created.
		/// </summary>
		private bool m_blAllowUserInput = true;

		/// <summary>
		/// When false, frames are not painted and the mouse handlers return early as they do for
		/// AllowUserInput.
		/// </summary>
		private bool m_blShowSelections = true;

		/// <summary>
		/// Copied into each frame's AllowRotate by InitFrame, so a change reaches existing frames
		/// only through UpdateSelectionFrames.
		/// </summary>
		private bool m_blAllowUserRotate = true;

		/// <summary>
		/// Grip size of the current frame; InitFrame gives every other frame one less than this
		/// value.
		/// </summary>
		private int             m_iSelectionGripSize = SelectionFrame.DEFAULT_GRIP_SIZE;
		/// <summary>
		/// Active colors are applied only to the current frame, at the end of
		/// UpdateSelectionFrames.
		/// </summary>
		private Color           m_colorActiveSelectionBorder            = SelectionFrame.DEFAULT_COLOR_BORDER;
		private Color           m_colorActiveSelectionGripSize          = SelectionFrame.DEFAULT_COLOR_GRIPSIZE;
		private Color           m_colorActiveSelectionGripRotate        = SelectionFrame.DEFAULT_COLOR_GRIPROTATE;
		private Color           m_colorActiveSelectionGripRotateOutline = SelectionFrame.DEFAULT_COLOR_GRIPROTATEOUTLINE;
		private Color           m_colorActiveSelectionGripSizeOutline   = SelectionFrame.DEFAULT_COLOR_GRIPSIZEOUTLINE;
		/// <summary>
		/// Inactive colors, gray text by default, are applied to every frame by InitFrame before
		/// the current one is recolored.
		/// </summary>
		private Color           m_colorInactiveSelectionBorder              = Color.FromKnownColor(KnownColor.GrayText);
		private Color           m_colorInactiveSelectionGripSize            = Color.FromKnownColor(KnownColor.GrayText);
		private Color           m_colorInactiveSelectionGripRotate          = Color.FromKnownColor(KnownColor.GrayText);
		private Color           m_colorInactiveSelectionGripRotateOutline   = Color.FromKnownColor(KnownColor.GrayText );
		private Color           m_colorInactiveSelectionGripSizeOutline     = Color.FromKnownColor(KnownColor.GrayText);
		/// <summary>
		/// Line segments read from EDGE elements of the XML file. SnapToEdges searches them, and
		/// ClearSelections empties them along with the frames.
		/// </summary>
		private System.Collections.Generic.List<LineSegment> m_EdgeList;
		/// <summary>The arraylist of SelectionFrameObjects</summary>
		private ArrayList       m_arraylistSelectionFrames;

		/// <summary>The last selection frame object to receive mouse events</summary>
		private   SelectionFrame      m_selectionframeCurrent;
		/// <summary>The size of the designer's current window size</summary>
		private   Size                m_sizeDesigner;
		/// <summary>
		/// Last mouse position translated into image pixels. It is set only while there are no
		/// frames and an image is shown, just before the mouse-move delegate is called.
		/// </summary>
		private   Point               m_ptImage;

		/// <summary>
		/// Passed to every frame through InitFrame; the property setters re-run
		/// UpdateSelectionFrames so existing frames pick up new values.
		/// </summary>
		private   int                 m_iSelectionMinWidth;
		private   int                 m_iSelectionMinHeight;

		/// <summary>
		/// True while the next click on an empty part of the image should create a frame. Clicking
		/// an existing frame clears it, and so does the mouse up that finishes a new frame.
		/// </summary>
		private	bool m_AddingRectangle;
		/// <summary>
		/// Static, so one value is shared by every FullPageView; it becomes the Index of each frame
		/// drawn with the mouse and is set through SetIndex.
		/// </summary>
		private static int m_Idx = 0;
		/// <summary>
		/// Set true after a frame is dragged or a new frame is finished; nothing in this class sets
		/// it back to false, so readers reset it through updateDisplay.
		/// </summary>
		private bool m_updateDisplay;

		/******************************************************************************
		 * exported types                                                             *
		 ******************************************************************************/

		/// <summary>Raised when a selection frame changes</summary>
		/// <param name="a_selectionchangedeventargs">Contains information about the change to the selection frame, 
		/// including the secondary selection if more than one was made</param>
		[Description("This event will be raised when a selection frame has changed.")]
		public event SelectionChangedEventHandler SelectionChanged;

		/// <summary>
		/// Argument-less callback run from mouse move while the frame list is empty and an image is
		/// shown, after m_ptImage is updated.
		/// </summary>
		public delegate void PictureBoxMouseMoveDelegate();
		/// <summary>
		/// Write-only; there is no getter, and assigning null stops the callback.
		/// </summary>
		public PictureBoxMouseMoveDelegate MoveMouseEventDelegate
		{
			set {m_delegatePictureBoxMouseMove = value;}
		}
		PictureBoxMouseMoveDelegate m_delegatePictureBoxMouseMove;

		/******************************************************************************
		 * Events                                                                         *
		 ******************************************************************************/
		public delegate void FullPageViewAddEventHandler(object a_objectSender);
		/// <summary>
		/// Raised from mouse up once a newly drawn frame has been snapped to edges and the list has
		/// been re-sorted by Index.
		/// </summary>
		public event FullPageViewAddEventHandler FullPageViewAddEvent;
		/******************************************************************************
		 * Methods                                                                    *
		 ******************************************************************************/


		/// <summary>
		/// Construct a FullPageView object
		/// </summary>
		public FullPageView()
		{
		    // Both lists are created before ZoomLevel is set below, because RescaleControls walks
		    // the frame list.
		    m_arraylistSelectionFrames = new ArrayList();
		    m_EdgeList = new List<LineSegment>();
			InitializeComponent();

			// The scrollbars start with an empty range; RescaleControls gives them real ranges
			// once an image is larger than the panel.
			m_vscrollbar.Maximum = m_vscrollbar.Minimum = m_vscrollbar.Value = 0;
			m_hscrollbar.Maximum = m_hscrollbar.Minimum = m_hscrollbar.Value = 0;
			// The minimum zoom of 0.01 passes the setter's range check, so RescaleControls runs;
			// with no image yet, the picture box simply takes the control's size.
			this.ZoomLevel = (double)MIN_ZOOM_LEVEL;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes only the designer container; frames in the list are disposed by
			// ClearSelections, not here.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_vscrollbar = new System.Windows.Forms.VScrollBar();
			this.m_hscrollbar = new System.Windows.Forms.HScrollBar();
			this.m_picturebox = new System.Windows.Forms.PictureBox();
			this.m_panelImage = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.m_picturebox)).BeginInit();
			this.m_panelImage.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_vscrollbar
			// 
			this.m_vscrollbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_vscrollbar.Location = new System.Drawing.Point(532, 0);
			this.m_vscrollbar.Maximum = 400;
			this.m_vscrollbar.Name = "m_vscrollbar";
			this.m_vscrollbar.Size = new System.Drawing.Size(16, 521);
			this.m_vscrollbar.TabIndex = 7;
			this.m_vscrollbar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_vscrollbar_Scroll);
			// 
			// m_hscrollbar
			// 
			this.m_hscrollbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_hscrollbar.Location = new System.Drawing.Point(0, 521);
			this.m_hscrollbar.Maximum = 400;
			this.m_hscrollbar.Name = "m_hscrollbar";
			this.m_hscrollbar.Size = new System.Drawing.Size(531, 16);
			this.m_hscrollbar.TabIndex = 6;
			this.m_hscrollbar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_hscrollbar_Scroll);
			// 
			// m_picturebox
			// 
			this.m_picturebox.BackColor = System.Drawing.Color.Transparent;
			this.m_picturebox.ErrorImage = null;
			this.m_picturebox.InitialImage = null;
			this.m_picturebox.Location = new System.Drawing.Point(92, 82);
			this.m_picturebox.Name = "m_picturebox";
			this.m_picturebox.Size = new System.Drawing.Size(346, 354);
			this.m_picturebox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.m_picturebox.TabIndex = 8;
			this.m_picturebox.TabStop = false;
			this.m_picturebox.Paint += new System.Windows.Forms.PaintEventHandler(this.m_picturebox_Paint);
			this.m_picturebox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_picturebox_MouseDown);
			this.m_picturebox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_picturebox_MouseMove);
			this.m_picturebox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_picturebox_MouseUp);
			// 
			// m_panelImage
			// 
			this.m_panelImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_panelImage.Controls.Add(this.m_picturebox);
			this.m_panelImage.Location = new System.Drawing.Point(0, 0);
			this.m_panelImage.Name = "m_panelImage";
			this.m_panelImage.Size = new System.Drawing.Size(531, 521);
			this.m_panelImage.TabIndex = 9;
			// 
			// FullPageView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.m_panelImage);
			this.Controls.Add(this.m_vscrollbar);
			this.Controls.Add(this.m_hscrollbar);
			this.Name = "FullPageView";
			this.Size = new System.Drawing.Size(548, 537);
			((System.ComponentModel.ISupportInitialize)(this.m_picturebox)).EndInit();
			this.m_panelImage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reorders the list with CompareSelectionFrameByVerticalPosition. This method does not
		/// touch Index values, so afterwards list order and Index can differ until
		/// CompactIndexValues or SortSelectionsByIndex is used.
		/// </summary>
		public void SortSelections()
		{
			m_arraylistSelectionFrames.Sort(new CompareSelectionFrameByVerticalPosition());
		}
		
		/// <summary>
		/// Puts the list back in Index order. Mouse up calls this after a new frame is added, so
		/// list order follows Index for later lookups.
		/// </summary>
		public void SortSelectionsByIndex()
		{
			m_arraylistSelectionFrames.Sort(new CompareSelectionFrameByIndex());
		}
		
		/// <summary>
		/// Sets the Index given to frames drawn with the mouse; the field is static, so this
		/// affects every instance.
		/// </summary>
		public static void SetIndex(int a_Idx)
		{
			FullPageView.m_Idx = a_Idx;
		}
		
		/// <summary>
		/// Load selections from the given XML file and create selection
		/// frame objects for them
		/// </summary>
		/// <param name="a_fileName">The name of the XML file</param>
		/// <remarks>
		/// Throws one of the exceptions described for XmlTextReader
		/// if an error is encountered while reading the file
		/// </remarks>
		public virtual void LoadSelectionFromXML(string a_fileName)
		{
		    // Current rectangle
		    int xTop = -1;
		    // -1 for the integers and NaN for the angle mark a field not read yet. A rectangle is
		    // added only when none of these markers remain at its end tag.
		    int yTop = -1;
		    int width = -1;
		    int height = -1;
		    float rotationAngle = float.NaN;
		    
		    // Current edge
		    int startY = 0;
		    // Edge fields default to zero, so an edge that omits START or END is usually dropped
		    // by the start-below-end check at its end tag.
		    int endY = 0;
		    float slope = 0;
		    float y_intercept = 0;
		    bool projection = false;
		    
		    // Current Alphabet Strip
		    int BordertopLeftHeight = 0;
		    // Border fields default to zero, so a rectangle without border elements gets an empty
		    // border rectangle at 0,0.
		    int BordertopLeftWidth = 0;
		    int BorderTop = 0;
		    int BorderLeft = 0;

		    // index of the selection
		    int Idx = 0;
		    // The same two list objects are reused for every rectangle: they are cleared at each
		    // RECTANGLE start tag and handed to AddNewSelectionFrame at its end tag.
		    List<float> AltHorz = new List<float>();
		    List<float> AltVert = new List<float>();

		    // Tracks the element being read: nothing, a RECTANGLE or EDGE, or one of their field
		    // children. Text is routed by it, and end tags step it back one level.
		    FullPageView.ElementType scope = ElementType.eNone;

			// XmlResolver is set to null so the reader does not fetch external resources such as a
			// DTD while parsing.
			XmlTextReader reader = new XmlTextReader(a_fileName);
			reader.XmlResolver = null;
			// The reader is closed when the loop ends, also when a field fails to parse.
			using (reader)
			while (reader.Read())
			{
			    // Element start tags move scope down, text fills the field named by scope, and end
			    // tags move scope back up; other node types are ignored.
			    switch (reader.NodeType)
		        {
		            case XmlNodeType.Element:
		            {
		                // Scope decides which element names are recognised, so a field name
		                // outside its parent, such as WIDTH at top level, is ignored.
		                switch (scope)
		                {
		                    case ElementType.eNone:
		                        // Element names are compared case-insensitively. Rectangle fields
		                        // are reset here so that a rectangle missing a field is caught at
		                        // its end tag, and one without border fields gets an empty border.
		                        if (reader.Name.ToUpper() == "RECTANGLE")
		                        {
		                            scope = ElementType.eRectangle;
		                            xTop = -1;
		                            yTop = -1;
		                            width = -1;
		                            height = -1;
		                            rotationAngle = float.NaN;
		                            BorderLeft = 0;
		                            BorderTop = 0;
		                            BordertopLeftWidth = 0;
		                            BordertopLeftHeight = 0;
		                            AltHorz.Clear();
		                            AltVert.Clear();
		                        }
		                        else if (reader.Name.ToUpper() == "EDGE")
		                        {
		                            scope = ElementType.eEdge;
		                            startY = 0;
		                            endY = 0;
		                            slope = 0.0f;
		                            y_intercept = 0.0f;
		                            projection = false;
		                        }
		                        // Other top-level element names leave scope at eNone, so wrapper
		                        // elements around the rectangles and edges are passed over.
		                        break;
		                    // Inside a rectangle, a known child name moves scope to that field. An
		                    // unknown child leaves scope at eRectangle, so its text is ignored.
		                    case ElementType.eRectangle:
		                        if (reader.Name.ToUpper() == "TOPLEFTX")
		                            scope = ElementType.eTopLeftX;
		                        else if (reader.Name.ToUpper() == "TOPLEFTY")
		                            scope = ElementType.eTopLeftY;
		                        else if (reader.Name.ToUpper() == "WIDTH")
		                            scope = ElementType.eWidth;
		                        else if (reader.Name.ToUpper() == "HEIGHT")
		                            scope = ElementType.eHeight;
		                        else if (reader.Name.ToUpper() == "ANGLE")
		                            scope = ElementType.eAngle;
		                        else if (reader.Name.ToUpper() == "ALTVERTICAL")
		                            scope = ElementType.eAltVert;
		                        else if (reader.Name.ToUpper() == "ALTHORIZONTAL")
		                            scope = ElementType.eAltHorz;
								else if (reader.Name.ToUpper() == "BORDERTOPLEFTX")
									scope = ElementType.eBorderTopLeftX;
								else if (reader.Name.ToUpper() == "BORDERTOPLEFTY")
									scope = ElementType.eBorderTopLeftY;
								else if (reader.Name.ToUpper() == "BORDERWIDTH")
									scope = ElementType.eBorderWidth;
								else if (reader.Name.ToUpper() == "BORDERHEIGHT")
									scope = ElementType.eBorderHeight;
		                        break;
		                        
		                    // Edge children work like rectangle children; names are upper-cased
		                    // first, so "slope" and "Slope" both match.
		                    case ElementType.eEdge:
		                        if (reader.Name.ToUpper() == "PROJECTION")
		                            scope = ElementType.eProjection;
		                        else if (reader.Name.ToUpper() == "SLOPE")
		                            scope = ElementType.eSlope;
		                        else if (reader.Name.ToUpper() == "INTERCEPT")
		                            scope = ElementType.eIntercept;
		                        else if (reader.Name.ToUpper() == "START")
		                            scope = ElementType.eStart;
		                        else if (reader.Name.ToUpper() == "END")
		                            scope = ElementType.eEnd;
		                        break;
		                }
		                break;
		            }
		            
		            // Text is stored only when scope names a field. A parse failure throws out of
		            // the method, and frames and edges added before it remain.
		            case XmlNodeType.Text:
		            {
		                switch (scope)
		                {
		                    case ElementType.eNone:
		                        break;
		                    case ElementType.eRectangle:
		                        break;
		                        
		                    case ElementType.eTopLeftX:
		                        // Integer fields parse with the current culture. The angle,
		                        // offsets, slope and intercept use the invariant culture, so their
		                        // decimal separator is always '.'.
		                        xTop = Int32.Parse(reader.Value);
		                        break;
		                        
		                    case ElementType.eTopLeftY:
		                        yTop = Int32.Parse(reader.Value);
		                        break;
		                        
		                    case ElementType.eWidth:
		                        width = Int32.Parse(reader.Value);
		                        break;
		                        
		                    case ElementType.eHeight:
		                        height = Int32.Parse(reader.Value);
		                        break;
		                        
		                    case ElementType.eAngle:
		                        // The angle is passed to AddNewSelectionFrame unchanged, which
		                        // documents it as radians.
		                        rotationAngle = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
		                        break;

		                    // Each ALTVERTICAL element appends one value, so a rectangle can carry
		                    // any number of them in file order.
		                    case ElementType.eAltVert:
		                        float VertOffset = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
		                        AltVert.Add(VertOffset);
		                        break;

		                    case ElementType.eAltHorz:
		                        float HorzOffset = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
		                        AltHorz.Add(HorzOffset);
		                        break;

							case ElementType.eBorderTopLeftX:
					           BorderLeft = Int32.Parse(reader.Value);
					           break;
		                        
							case ElementType.eBorderTopLeftY:
					           BorderTop = Int32.Parse(reader.Value);
					           break;
		                        
							case ElementType.eBorderWidth:
					           BordertopLeftWidth = Int32.Parse(reader.Value);
					           break;
		                        
							case ElementType.eBorderHeight:
					           BordertopLeftHeight = Int32.Parse(reader.Value);
					           break;
		                        
		                    case ElementType.eEdge:
		                        break;
		                        
		                    case ElementType.eProjection:
		                        // projection becomes true when the text is the number 0 and false
		                        // for any other number.
		                        projection = Int32.Parse(reader.Value) == 0;
		                        break;
		                        
		                    case ElementType.eSlope:
		                        slope = float.Parse(reader.Value, CultureInfo.InvariantCulture);
		                        break;
		                        
		                    case ElementType.eIntercept:
		                        y_intercept = float.Parse(reader.Value, CultureInfo.InvariantCulture);
		                        break;
		                        
		                    case ElementType.eStart:
		                        startY = Int32.Parse(reader.Value);
		                        break;
		                        
		                    case ElementType.eEnd:
		                        endY = Int32.Parse(reader.Value);
		                        break;
		                }
		                break;
		            }
		            
		            // End tags use the current scope, not the tag name, except where RECTANGLE and
		            // EDGE are checked by name.
		            case XmlNodeType.EndElement:
		            {
		                switch (scope)
		                {
		                    case ElementType.eNone:
		                        break;
		                    case ElementType.eRectangle:
		                        // Only the rectangle's own end tag closes it; the end tag of a
		                        // child that is not known leaves it open.
		                        if (reader.Name.ToUpper() != "RECTANGLE")
		                            break;
		                        // A field read as -1 counts as missing. For example, a RECTANGLE
		                        // without ANGLE is skipped silently and Idx does not advance, so
		                        // loaded indexes stay 0, 1, 2 with no gaps.
		                        if (xTop != -1 && yTop != -1 && width != -1 && height != -1 && !float.IsNaN(rotationAngle))
		                        {
		                            Rectangle rectSelection = new Rectangle(xTop, yTop, width, height);
		                            // The border rectangle is built from the four border fields,
		                            // which default to 0 when absent.
		                            Rectangle TopLetterBorderRectangle = new Rectangle(BorderLeft, BorderTop, BordertopLeftWidth, BordertopLeftHeight);
		                            // Loaded frames get the ID "AutoSegment" and indexes counted
		                            // from 0 on each call. No check is made against Index values
		                            // of frames already in the list.
		                            AddNewSelectionFrame("AutoSegment", rectSelection, TopLetterBorderRectangle, rotationAngle, AltHorz, AltVert, Idx);
		                            Idx++;
		                        }
		                        scope = ElementType.eNone;
		                        break;
		                        
		                    case ElementType.eEdge:
		                        // Only the EDGE end tag closes an edge. It is kept only when
		                        // startY is below endY, so start 200 with end 200, or start 300
		                        // with end 100, is dropped.
		                        if (reader.Name.ToUpper() != "EDGE")
		                            break;
		                        // Note: ALWAYS include nonzero y length edges 
		                        if (startY < endY)
									m_EdgeList.Add(new LineSegment(projection, slope, y_intercept, startY, endY));
		                        scope = ElementType.eNone;
		                        break;
		                        
		                    // The end tag of any rectangle field returns scope to eRectangle; its
		                    // name is not checked, so any end tag read while inside a field does
		                    // the same.
		                    case ElementType.eTopLeftX:
		                    case ElementType.eTopLeftY:
		                    case ElementType.eWidth:
		                    case ElementType.eHeight:
		                    case ElementType.eAngle:
		                    case ElementType.eAltVert:
		                    case ElementType.eAltHorz:
							case ElementType.eBorderTopLeftX:
		                    case ElementType.eBorderTopLeftY:
		                    case ElementType.eBorderWidth:
							case ElementType.eBorderHeight:
		                        scope = ElementType.eRectangle;
		                        break;
		                        
		                    // The same one-level step back applies to edge fields, returning scope
		                    // to eEdge.
		                    case ElementType.eProjection:
		                    case ElementType.eSlope:
		                    case ElementType.eIntercept:
		                    case ElementType.eStart:
		                    case ElementType.eEnd:
		                        scope = ElementType.eEdge;
		                        break;
		                }
		                break;
		            }
		            
		            // Read does not report attributes as separate nodes, so this case never runs
		            // and attributes in the file are ignored.
		            case XmlNodeType.Attribute:
		            {
		                break;
		            }
		        }
			}
		}

		/// <summary>
		/// Zoom in the images, if possible
		/// </summary>
		public void ZoomIn()
		{
			// Multiplies by 1.414, about the square root of two, only while the result stays below
			// 10. For example, 7.07 becomes 9.997, and the next step is refused.
			if (CanZoomIn)
				ZoomLevel *= 1.414;
		}

		/// <summary>
		/// Zoom out the images, if possible
		/// </summary>
		public void ZoomOut()
		{
			// Multiplies by 0.707, so one step out after one step in gives 1.414 × 0.707 = 0.99970
			// rather than exactly 1.
			if (CanZoomOut)
				ZoomLevel *= 0.707;
		}

		/// <summary>
		/// Zoom to fit the full page in the area best
		/// </summary>
		public void ZoomToFit()
		{
			// Fits the whole image into the control less the scrollbars. The smaller of the two
			// ratios is used so both dimensions fit.
			if (m_picturebox.Image != null)
			{
				// Available width is the control width less the scrollbar and 3 pixels. For a 548
				// × 537 control and a 2550 × 3300 image, that gives 529 / 2550 ≈ 0.207 across and
				// 518 / 3300 ≈ 0.157 down, so zoom becomes 0.157.
				float xratio = (float)(this.Width - m_vscrollbar.Width - 3) / (float)m_picturebox.Image.Width;
				float yratio = (float)(this.Height - m_hscrollbar.Height - 3) / (float)m_picturebox.Image.Height;
				// Clamping at 0.01 keeps tiny controls inside the setter's range. A ratio above
				// 10, from a very small image, is still refused by the setter, and the zoom stays
				// as it was.
				xratio = Math.Max(xratio, MIN_ZOOM_LEVEL);
				yratio = Math.Max(yratio, MIN_ZOOM_LEVEL);
				ZoomLevel = Math.Min(xratio, yratio);
			}
			else
			{
				// With no image the zoom resets to 1.0, and RescaleControls sizes the picture box
				// to the control.
				ZoomLevel = 1.0;
			}
			// The ZoomLevel setter already rescales when it accepts a value; this call also covers
			// a value the setter refused.
			RescaleControls();
		}

		/// <summary>
		/// Keep the region in the same possition (relative to margins) but 
		/// adjust its size so that the edges line up with edges in the jpeg
		/// </summary>
		private void SnapToEdges()
		{
			// Snap to the closest edge within 3/4 of an inch
		    if (m_picturebox.Image != null)
		    {
		        // Works on the current frame, which mouse down has just set to the newly drawn
		        // frame. Missing image or frame is logged and nothing changes.
		        if (m_selectionframeCurrent != null)
		        {
		            // The cutoff is three quarters of the image's horizontal DPI, in pixels. For
		            // example, 300 DPI gives 225, and the same cutoff is used for horizontal and
		            // vertical edges.
		            float Resolution = m_picturebox.Image.HorizontalResolution;
		            float CutoffDist = Resolution * (3.0f / 4.0f);
		            
		            // The corners are taken once, before any snapping, so every pass below
		            // measures from the frame's original corners even after X, Y, Width or Height
		            // have changed.
		            Point topLeft = new Point(m_selectionframeCurrent.X, 
		                m_selectionframeCurrent.Y);
		            Point bottomRight = new Point(m_selectionframeCurrent.X + m_selectionframeCurrent.Width, 
		                m_selectionframeCurrent.Y + m_selectionframeCurrent.Height);

		            // Snap-to Left Edge
		            float minOrthoDistFittedEdge = CutoffDist;
		            LineSegment FittedEdge = null;
		            // Candidates for the left side are vertical edges whose range covers the
		            // frame's Y span. The edge nearest the top-left corner wins, but only if it is
		            // closer than the cutoff.
		            foreach (LineSegment edge in m_EdgeList)
		            {
		                if (edge.Vertical && edge.CoversInterceptRange(topLeft.Y, bottomRight.Y))
		                {
		                    if (edge.OrthoDistanceFromPoint(topLeft) < minOrthoDistFittedEdge)
		                    {
		                        minOrthoDistFittedEdge = edge.OrthoDistanceFromPoint(topLeft);
		                        FittedEdge = edge;
		                    }
		                }
		            }
		            if (FittedEdge != null)
		            {
		                // For a vertical edge, x = y × Slope + Intercept is evaluated at the top
		                // Y. The frame moves to that X and widens by the shift, so its right side
		                // stays put; for example, X 110 with an edge at x = 100 gives X 100 and
		                // Width + 10.
		                float offsetX = topLeft.Y * FittedEdge.Slope + FittedEdge.Intercept;
		                float deltaWidth = topLeft.X - offsetX;
		                
		                m_selectionframeCurrent.X = (int)offsetX;
		                // Both values are truncated toward zero by the int casts, so fractional
		                // edge positions can leave a one-pixel difference.
		                m_selectionframeCurrent.Width += (int)deltaWidth;
		            }

		            // Snap-to Top Edge
		            minOrthoDistFittedEdge = CutoffDist;
		            FittedEdge = null;
		            // The top side uses horizontal edges whose range covers the frame's X span,
		            // measured from the same original top-left corner.
		            foreach (LineSegment edge in m_EdgeList)
		            {
		                if (!edge.Vertical && edge.CoversInterceptRange(topLeft.X, bottomRight.X))
		                {
		                    if (edge.OrthoDistanceFromPoint (topLeft) < minOrthoDistFittedEdge)
		                    {
		                        minOrthoDistFittedEdge = edge.OrthoDistanceFromPoint (topLeft);
		                        FittedEdge = edge;
		                    }
		                }
		            }
		            if (FittedEdge != null)
		            {
		                // For a horizontal edge, y = x × Slope + Intercept at the left X. Y moves
		                // there and Height grows by the shift, so the bottom stays where it was.
		                float offsetY = topLeft.X * FittedEdge.Slope + FittedEdge.Intercept;
		                float deltaHeight = topLeft.Y - offsetY;

		                m_selectionframeCurrent.Y = (int) offsetY; 
		                m_selectionframeCurrent.Height += (int) deltaHeight;
		            }

		            // Snap-to Bottom Edge
		            minOrthoDistFittedEdge = CutoffDist;
		            FittedEdge = null;
		            // The bottom side changes only Height. Because the top pass kept the bottom
		            // fixed, the original bottomRight still applies; for example, Y 100 and Height
		            // 200 snapped to top 90 and bottom edge 310 give Y 90 and Height 220.
		            foreach (LineSegment edge in m_EdgeList)
		            {
		                if (!edge.Vertical && edge.CoversInterceptRange(topLeft.X, bottomRight.X))
		                {
		                    if (edge.OrthoDistanceFromPoint(bottomRight) < minOrthoDistFittedEdge)
		                    {
		                        minOrthoDistFittedEdge = edge.OrthoDistanceFromPoint(bottomRight);
		                        FittedEdge = edge;
		                    }
		                }
		            }
		            if (FittedEdge != null)
		            {
		                float offsetY = bottomRight.X * FittedEdge.Slope + FittedEdge.Intercept;
		                float deltaHeight = bottomRight.Y - offsetY;
		                
		                m_selectionframeCurrent.Height -= (int) deltaHeight;
		            }

		            // Snap-to Right Edge
		            minOrthoDistFittedEdge = CutoffDist;
		            FittedEdge = null;
		            // The right side changes only Width, by the gap between the original right X
		            // and the vertical edge evaluated at the bottom Y.
		            foreach (LineSegment edge in m_EdgeList)
		            {
		                if (edge.Vertical && edge.CoversInterceptRange(topLeft.Y, bottomRight.Y))
		                {
		                    if (edge.OrthoDistanceFromPoint(bottomRight) < minOrthoDistFittedEdge)
		                    {
		                        minOrthoDistFittedEdge = edge.OrthoDistanceFromPoint(bottomRight);
		                        FittedEdge = edge;
		                    }
		                }
		            }
		            if (FittedEdge != null)
		            {
		                float offsetX = bottomRight.Y * FittedEdge.Slope + FittedEdge.Intercept;
		                float deltaWidth = bottomRight.X - offsetX;
		                
		                m_selectionframeCurrent.Width -= (int) deltaWidth;
		            }
		        }
		        else
		        {
					// Logged rather than thrown, because mouse up calls this after every new
					// frame.
					ErrorLogging.ExceptionLogger.LogException(string.Format("SnapToEdges: m_selectionframeCurrent == null"));
		        }
		    }
		    else
		    {
				ErrorLogging.ExceptionLogger.LogException(string.Format("SnapToEdges: m_picturebox.Image == null"));
		    }
		}

		/// <summary>
		/// Add a new selection to the object
		/// </summary>
		/// <param name="a_strId"></param>
		/// <param name="a_rectangleSelection"></param>
		/// <param name="a_fAngle">The angle, in radians, that the selection is drawn</param>
		public SelectionFrame AddNewSelectionFrame(string a_strId, Rectangle a_rectangleSelection, Rectangle a_BorderRectangle, float a_fAngle, List<float> a_AltHorz, List<float> a_AltVert, int a_Idx)
		{
		    // The border is set before InitFrame and Select, and the frame is styled as inactive.
		    // It does not become current here, so callers that want it selected must do so
		    // themselves.
		    SelectionFrame selectionframeNew = new SelectionFrame(a_AltHorz, a_AltVert);
			selectionframeNew.BorderRectangle = a_BorderRectangle;
		    InitFrame(selectionframeNew);
		    selectionframeNew.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);

		    selectionframeNew.ID = a_strId;
		    selectionframeNew.Select(a_rectangleSelection, a_fAngle);
		    selectionframeNew.Index = a_Idx;
		    // Frames are appended in call order; nothing here compares the new Index with those
		    // already in the list.
		    m_arraylistSelectionFrames.Add(selectionframeNew);
		    selectionframeNew.Refresh();

		    return selectionframeNew;
		}
		
		/// <summary>Remove the current selection</summary>
		public virtual void RemoveSelection()
		{
			// Removes the current frame, renumbers the rest, and selects the frame that takes the
			// removed Index, or the new last one.
			if (m_selectionframeCurrent != null)
			{
				int iCurrentIndex = m_selectionframeCurrent.Index;
				
				m_arraylistSelectionFrames.Remove(m_selectionframeCurrent);
				// CompactIndexValues renumbers in list order. Removing Index 1 of 0 to 3 leaves 0,
				// 1, 2 and selects the new 1; removing Index 3 of 4 leaves three frames and
				// selects Index 2.
				CompactIndexValues();
				if (m_arraylistSelectionFrames.Count > 0)
				{
					foreach (SelectionFrame selectionframeNew in m_arraylistSelectionFrames)
					{
						if (m_arraylistSelectionFrames.Count > iCurrentIndex)
						{
							if (selectionframeNew.Index != iCurrentIndex)
								continue;							
							this.SelectFrame(selectionframeNew);
							break;
						}
						else
						{
							if (selectionframeNew.Index == m_arraylistSelectionFrames.Count - 1)
							{
								this.SelectFrame(selectionframeNew);
								break;
							}
						}
					}					 
				}					 
				else
				{
					// With the list empty, the selection is dropped directly, without SelectFrame,
					// so no SelectionChanged is raised.
					m_selectionframeCurrent = null;
				}
				m_picturebox.Invalidate();
				// Resets the picture-box cursor, since the removed frame's cursor may still be
				// showing.
				m_picturebox.Cursor = Cursors.Default;
			}
		}
		/// <summary>Select the next frame</summary>
		public virtual void SelectNextFrame()
		{
			// Moves to the frame whose Index is one past the current one. When the current frame
			// is last, or there is none, Index 0 is chosen; for example, with three frames,
			// current 2 goes to 0.
			if (m_arraylistSelectionFrames.Count > 0)
			{
				int iSelectIndex = 0;
				if (m_selectionframeCurrent != null)
				if (m_arraylistSelectionFrames.Count > m_selectionframeCurrent.Index + 1)
					{
					iSelectIndex = m_selectionframeCurrent.Index + 1;
				}

				// Frames are looked up by Index, not list position. If no frame has the wanted
				// Index, the selection stays unchanged.
				foreach (SelectionFrame selectionframeNew in m_arraylistSelectionFrames)
				{
					if (selectionframeNew.Index == iSelectIndex)
					{
						this.SelectFrame(selectionframeNew);
						break;
					}
				}
			}
			else
			{
				m_selectionframeCurrent = null;
			}
			m_picturebox.Invalidate();
			m_picturebox.Cursor = Cursors.Default;
		}


		
		/// <summary>
		/// Clear the image
		/// </summary>
		public void ClearImage()
		{
			// The old image is disposed before it is dropped, so callers must not keep using it.
			// Setting null then runs RescaleControls, and the picture box takes the control's
			// size.
			Image imageCurrent = this.Image;
			if (imageCurrent != null)
				imageCurrent.Dispose();
			this.Image = null;
		}

		/// <summary>
		/// Clear the selections
		/// </summary>
		public void ClearSelections()
		{
			// Disposes every frame and also clears the edge list, so edges loaded from XML are
			// lost too. The selection is set to null directly, without raising SelectionChanged.
			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				if (selectionframe != null)
					selectionframe.Dispose();
			}
			m_EdgeList.Clear();
			m_arraylistSelectionFrames.Clear();

			m_selectionframeCurrent = null;
			m_picturebox.Invalidate();
		}

		/// <summary>
		/// Select the frame at the given point (in client coordinates relative to 
		/// the usercontrol)
		/// </summary>
		public void SelectFrameAt(Point a_point)
		{
			// Only a frame whose X and Y equal the point exactly is selected; there is no
			// containment test, and the first exact match in list order wins.
			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				if (selectionframe != null  &&
					selectionframe.X == a_point.X && selectionframe.Y == a_point.Y)
				{
					this.SelectFrame(selectionframe);
					m_picturebox.Invalidate();
					break;
				}
			}
		}
		
		public void RotateSelection()
		{
			if (m_selectionframeCurrent != null)
			{
				m_selectionframeCurrent.Rotate();
			}
		}
		
		/// <summary>
		/// Moves the frame at a_startIndex to a_newIndex and shifts the frames in between by one.
		/// For example, moving 1 to 3 in 0 to 4 gives frame 1 Index 3 and frames 2 and 3 Indexes 1
		/// and 2; moving 3 to 1 gives frames 1 and 2 Indexes 2 and 3.
		/// </summary>
		public void SetIndexValues(int a_startIndex, int a_newIndex)
		{
			if (a_newIndex == a_startIndex)
				return;

			foreach (SelectionFrame frame in m_arraylistSelectionFrames)
			{
				// Every frame holding a_startIndex is moved, and list order is left as it was;
				// SortSelectionsByIndex reorders it.
				if (frame.Index == a_startIndex)
				{
					frame.Index = a_newIndex;
				}
				else if (a_newIndex > a_startIndex)
				{
					if ((frame.Index > a_startIndex) && (frame.Index <= a_newIndex) && (frame.Index > 0))
					{
						frame.Index -= 1;
					}
				}
				else if ((frame.Index < a_startIndex) && (frame.Index >= a_newIndex))
				{
						frame.Index += 1;
				}
			}
		}

		/******************************************************************************
		 * protected methods                                                          *
		 ******************************************************************************/
		/// <summary>
		/// Set the m_selectionframeCurrent member, update all controls
		/// </summary>
		protected virtual void SelectFrame(SelectionFrame a_selectionFrame)
		{
			// The field is set before restyling, so UpdateSelectionFrames colors the new frame as
			// active. Passing null restyles all frames as inactive and raises no event.
			m_selectionframeCurrent = a_selectionFrame;
			UpdateSelectionFrames();

			if (m_selectionframeCurrent != null)
			{
				// The event reports the frame's ID, rectangle and angle with ChangeMode.All, so
				// listeners treat every property as changed.
				this.OnSelectionChanged(new SelectionChangedEventArgs(
					m_selectionframeCurrent.ID,
					m_selectionframeCurrent.Rectangle,
					m_selectionframeCurrent.Angle,
					SelectionFrame.ChangeMode.All));
			}
		}

		protected virtual void OnSelectionChanged(SelectionChangedEventArgs
			a_selectionchangedeventargs)
		{
			if (a_selectionchangedeventargs == null)
				throw new ArgumentNullException();

			// SelectionChanged is raised on the caller's thread; handlers run before this method
			// returns.
			if (SelectionChanged != null)
				SelectionChanged(this, a_selectionchangedeventargs);
		}


		/// <summary>Track changes to the resize event</summary>
		/// <param name="a_eventargs">The event Args</param>
		protected override void OnResize(EventArgs a_eventargs)
		{
			base.OnResize (a_eventargs);
			m_sizeDesigner = this.Size;
		}

		/// <summary>
		/// Perform layout and handle rescaling/repositioning
		/// </summary>
		protected override void OnLayout(LayoutEventArgs a_layouteventargs)
		{
			base.OnLayout (a_layouteventargs);
			
			Rectangle rectangleOld = new Rectangle(this.PointToScreen(m_panelImage.Location), 
				m_panelImage.Size);
			// Every layout pass recomputes the picture box size and scrollbar ranges against the
			// panel, which is anchored to all four sides and resizes with the control.
			RescaleControls();
		}

		/******************************************************************************
	 *  private methods                                                           *
	 ******************************************************************************/
		/// <summary>
		/// Compact the index values of all selectors
		/// </summary>
		private void CompactIndexValues()
		{
			// Renumbers by current list order, not by old Index. For example, a list holding
			// Indexes 0, 2, 5 becomes 0, 1, 2, and a list sorted by vertical position gets Indexes
			// in that order.
			int iNextIndex = 0;
			foreach (SelectionFrame addedIdxFrame in m_arraylistSelectionFrames)
			{
				if (addedIdxFrame.Index != iNextIndex)
				{
					addedIdxFrame.Index = iNextIndex;
				}
				iNextIndex ++;
			}
		}
		/// <summary>
		/// Toggle through all selection frame objects to find the one with
		/// the given selection ID and select it. If no selection is found, or if null
		/// is given, no selection is made.
		/// </summary>
		/// <param name="a_strSelectionID">The ID of the selection to select</param>
		private void Select(string a_strSelectionID)
		{
			// Null clears the selection. Otherwise the first frame in list order with that ID is
			// selected; loaded and drawn frames share the IDs "AutoSegment" and "ManualSegment",
			// so this picks the earliest of them. An unknown ID leaves the selection unchanged.
			if (a_strSelectionID == null)
			{
				SelectFrame(null);
				return;
			}

			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				if (selectionframe.ID == a_strSelectionID)
				{
					SelectFrame(selectionframe);
					break;
				}
			}
		}

		/// <summary>update the position of the picturebox</summary>
		private void m_vscrollbar_Scroll(object a_objectSender, 
		    ScrollEventArgs a_scrolleventargs)
		{
			// Shifts the picture box up inside the panel; for example, value 200 places its top at
			// -200.
			m_picturebox.Top = -m_vscrollbar.Value;
		}

		/// <summary>Update the position of the picturebox</summary>
		private void m_hscrollbar_Scroll(object a_objectSender, 
			ScrollEventArgs a_scrolleventargs)
		{
			m_picturebox.Left = -m_hscrollbar.Value;
		}

		/// <summary>Manipulate the selection frame, if necessary</summary>
		private void m_picturebox_MouseUp(object a_objectSender, 
			MouseEventArgs a_mouseeventargs)
		{
			if (!m_blAllowUserInput)
				return;

			if (!m_blShowSelections)
				return;
				
				// Finishing a new frame snaps it to edges and sorts the list by Index before
				// listeners are told. The current frame's own OnMouseUp runs only afterward.
				if (m_AddingRectangle)
				{
					m_AddingRectangle = false;
					m_updateDisplay = true;
					m_picturebox.Cursor = Cursors.Default;
					this.Cursor = Cursors.Default;
					this.SnapToEdges();
					SortSelectionsByIndex();
					if (FullPageViewAddEvent != null)
					{
						FullPageViewAddEvent(this);
					}
				}
			
			if (m_selectionframeCurrent != null)
			{
				m_selectionframeCurrent.OnMouseUp(a_mouseeventargs);
			}
		}

		/// <summary>
		/// Manipulate the selection frame or change the cursor based on
		/// mouse position.
		/// </summary>
		private void m_picturebox_MouseMove(object a_objectSender, 
			MouseEventArgs a_mouseeventargs)
		{
			// See if the picture is the best place to annotate
			if ((SelectionFrames.Count == 0) && (Image != null))
				{
				// With no frames, movement only records the image-space position and runs the
				// callback. This branch runs even when user input or selections are off.
				Point movePoint = new Point(a_mouseeventargs.X, a_mouseeventargs.Y);
				m_ptImage = TranslateZoomMousePosition(movePoint);
				if (m_delegatePictureBoxMouseMove != null)
					m_delegatePictureBoxMouseMove();
				return;
			}
			
			if (!m_blAllowUserInput)
				return;

			if (!m_blShowSelections)
				return;

				// Hit tests use the untranslated picture-box coordinates; only m_ptImage and the
				// placement of new frames are translated into image pixels.
				Point pointScaled = new Point(a_mouseeventargs.X, a_mouseeventargs.Y);
            
			// Dragging with the left button goes only to the current frame; other frames receive
			// no move events.
			if ((a_mouseeventargs.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (m_selectionframeCurrent != null)
				{
					m_selectionframeCurrent.OnMouseMove(a_mouseeventargs);
					m_updateDisplay = true;
					
				}
			}
			else
			{
				// Change the cursor according to the selectionframe rectangle
				if (AddingRectangle)
				{
					m_picturebox.Cursor = CursorCross;
				}
				else
				{
                    m_picturebox.Cursor = Cursors.Default;
				}
				// The current frame is tested first, so its cursor wins where frames overlap;
				// otherwise the first frame in list order that hits sets the cursor.
				if (m_selectionframeCurrent != null && 
					m_selectionframeCurrent.HitTest(pointScaled))
				{
					m_picturebox.Cursor = m_selectionframeCurrent.Cursor;
					return;                
				}

				foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
				{
					if (selectionframe.HitTest(pointScaled))
					{
						m_picturebox.Cursor = selectionframe.Cursor;
						break;
					}
				}
			}
		}
        
		/// <summary>
		/// Select the selection frame that was clicked on, if any
		/// </summary>
		private void m_picturebox_MouseDown(object a_objectSender, 
			MouseEventArgs a_mouseeventargs)
		{
			if (!m_blAllowUserInput)
				return;

			if (!m_blShowSelections)
				return;

				Point ptScaled = new Point(a_mouseeventargs.X, a_mouseeventargs.Y);
            
			// A press on the current frame goes straight to it, so the selection does not change
			// and adding mode is left as it was.
			if  (m_selectionframeCurrent != null && 
				m_selectionframeCurrent.HitTest (ptScaled))
			{
                m_selectionframeCurrent.OnMouseDown(a_mouseeventargs);
				return;
			}
			
			// Clicking another frame passes it the press, selects it and cancels adding mode, so
			// this click creates no new frame.
			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				if (selectionframe.HitTest (ptScaled))
				{
					selectionframe.OnMouseDown(a_mouseeventargs);
					SelectFrame(selectionframe);
					m_AddingRectangle = false;
					break;
				}				
			}
			
			// Still adding means the click missed every frame, so a 100 × 100 rectangle is placed
			// at the translated point. For example, a click at (50, 80) on a 510 × 660 box showing
			// a 2550 × 3300 image gives (250, 400).
			if (m_AddingRectangle)
			{
				m_picturebox.Cursor = CursorCross;
				SelectionFrame selectionframeNew = new SelectionFrame();
				ptScaled = TranslateZoomMousePosition(ptScaled);
				Rectangle rectNew = new Rectangle(ptScaled.X, ptScaled.Y, 100, 100);
			    // The new frame gets the ID "ManualSegment", the static m_Idx as Index and the
			    // same rectangle as border. It is made current directly, so no SelectionChanged is
			    // raised here.
			    m_selectionframeCurrent = this.AddNewSelectionFrame("ManualSegment", rectNew, rectNew, 0, null, null, m_Idx);
				m_selectionframeCurrent.Scale = this.ZoomLevel;
				// Restyles all frames so the new one shows active colors and full grip size before
				// the drag begins.
				UpdateSelectionFrames();
				m_selectionframeCurrent.DragLowerRight();

			}
		}
		
		/// <summary>Paint ourselves</summary>
		private void m_picturebox_Paint(object a_objectSender, 
			PaintEventArgs a_painteventargs)
		{
			if (!m_blShowSelections)
				return;

			// Frames other than the current one are painted first, and the current one last, so it
			// is drawn on top where frames overlap.
			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				if (selectionframe != m_selectionframeCurrent)
				    selectionframe.OnPaint(a_painteventargs);
			}
			
			if (m_selectionframeCurrent != null)
                m_selectionframeCurrent.OnPaint(a_painteventargs);
		        
		}

		/// <summary>
		/// Initialize a newly created object to use the class data
		/// </summary>
		/// <param name="a_selectionframe"></param>
		private void InitFrame(SelectionFrame a_selectionframe)
		{
			// Resets a frame to the inactive look and copies the control's shared settings into
			// it; UpdateSelectionFrames then overrides the current frame.
			if (a_selectionframe == null)
				throw new ArgumentNullException();
            
            a_selectionframe.BorderColor                        = m_colorInactiveSelectionBorder;
            a_selectionframe.GripSizeColor                      = m_colorInactiveSelectionGripSize;
            a_selectionframe.GripRotateColor                    = m_colorInactiveSelectionGripRotate;
            a_selectionframe.GripSizeOutlineColor               = m_colorInactiveSelectionGripSizeOutline;
            a_selectionframe.GripRotateOutlineColor             = m_colorInactiveSelectionGripRotateOutline;
            
            a_selectionframe.DrawFrameAroundGrips               = false;
            a_selectionframe.AllowRotate                        = AllowUserRotate;
            // One pixel smaller than the active grip; UpdateSelectionFrames gives the current
            // frame the full size back.
            a_selectionframe.GripSize                           = SelectionGripSize - 1;
			a_selectionframe.MinHeight							= m_iSelectionMinHeight;
			a_selectionframe.MinWidth							= m_iSelectionMinWidth;
			// m_dScale is the zoom-derived scale from the last RescaleControls, so frames created
			// between rescales use that value.
			a_selectionframe.Scale								= m_dScale;
			a_selectionframe.Parent								= m_picturebox;
			a_selectionframe.IsSelected							= false;
		}

		/// <summary>
		/// Update the attributes of the selection frame that already exist to match
		/// our current attributes
		/// </summary>
		private void UpdateSelectionFrames()
		{
			// Every frame is reset to inactive first, then the current one is overridden. Any
			// active-only setting must come after this loop, or the loop would undo it.
			foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
			{
				InitFrame(selectionframe);
			}

			// the current one gets some special attributes
		    if (m_selectionframeCurrent != null)
		    {
		        m_selectionframeCurrent.BorderColor                         = ActiveSelectionBorderColor;
		        m_selectionframeCurrent.GripSizeColor                       = ActiveSelectionGripSizeColor;
		        m_selectionframeCurrent.GripRotateColor                     = ActiveSelectionGripRotateColor;
		        m_selectionframeCurrent.GripSizeOutlineColor                = ActiveSelectionGripSizeOutlineColor;
		        m_selectionframeCurrent.GripRotateOutlineColor              = ActiveSelectionGripRotateOutlineColor;
		        
		        m_selectionframeCurrent.DrawFrameAroundGrips                = true;
		        
		        m_selectionframeCurrent.GripSize                            = SelectionGripSize;
				m_selectionframeCurrent.IsSelected							= true;
			}
		}

		/// <summary>
		/// Simply re-raise the event
		/// </summary>
		private void OnSelectionChanged(object a_objectSender, SelectionChangedEventArgs
			a_selectionchangedeventargs)
		{
			// Frame events are passed to the protected overload, so listeners see this control as
			// the sender rather than the frame.
			if (a_selectionchangedeventargs == null)
				throw new ArgumentNullException();

			OnSelectionChanged(a_selectionchangedeventargs);
		}

		/// <summary>
		/// Adjust the size of the picturebox and scrollbars to match the minimum 
		/// zoom factor in order to fit the entire image
		/// </summary>
		private void RescaleControls()
		{
		    // First, calculate new scale factor
		    m_dScale = Math.Min(m_dScaleX, m_dScaleY);
		    // The scale is the smaller of the two factors times the zoom. Both factors stay 1.0 in
		    // this class, so zoom 0.5 with a 2550 × 3300 image sizes the box 1275 × 1650.
		    m_dScale *= m_dCurrentZoom;

		    if (m_picturebox.Image != null)
		        m_picturebox.Size = new Size((int) (m_picturebox.Image.Width * m_dScale), (int) (m_picturebox.Image.Height * m_dScale));
		    else
		        m_picturebox.Size = this.Size;

		    // Each frame gets the new scale, so frames stay in step with the resized picture box.
		    foreach (SelectionFrame selectionframe in m_arraylistSelectionFrames)
		    {
		        selectionframe.Scale = m_dScale;
		    }

		    // Adjust the small/large change to make the scrollbars "feel" like they are synchronized with the mouse

		    // width of hscollbar
		    if (m_picturebox.Width <= m_panelImage.Width)
		    {
		        // When the image fits, the scrollbar is disabled and emptied, and the picture box
		        // is pinned to the left edge.
		        m_hscrollbar.Enabled  = false;
		        m_hscrollbar.Maximum  = 0;
		        m_hscrollbar.Minimum  = 0;
		        m_hscrollbar.LargeChange = 0;
		        m_hscrollbar.SmallChange = 0;
		        m_hscrollbar.Value    = 0;
		        m_picturebox.Left     = 0;
		    }
		    else
		    {
		        m_hscrollbar.Enabled  = true;
		        // Maximum is Range + Visible − 1 and LargeChange is Visible, so the highest value
		        // a user can reach is Range. For example, a 1275-pixel box in a 531-pixel panel
		        // gives Range 744, Maximum 1274 and LargeChange 531.
		        int Range             = m_picturebox.Width - m_panelImage.Width;
		        int Visible           = m_panelImage.Width;
		        m_hscrollbar.Maximum  = Range + Visible - 1;
		        m_hscrollbar.Minimum  = 0;
		        m_hscrollbar.LargeChange = Visible;
		        m_hscrollbar.SmallChange = 1;
		        if (m_hscrollbar.Value < m_hscrollbar.Minimum)          // ensure value...
		            m_hscrollbar.Value = m_hscrollbar.Minimum;
		        // After zooming out, the old value may exceed the new Range; clamping it keeps the
		        // image's far edge against the panel.
		        if (m_hscrollbar.Value > Range)
		            m_hscrollbar.Value = Range;
		        m_picturebox.Left     = -m_hscrollbar.Value;
		    }

		    // height of vscrollbar
		    if (m_picturebox.Height <= m_panelImage.Height)
		    {
		        m_vscrollbar.Enabled  = false;
		        m_vscrollbar.Maximum  = 0;
		        m_vscrollbar.Minimum  = 0;
		        m_vscrollbar.LargeChange = 0;
		        m_vscrollbar.SmallChange = 0;
		        m_vscrollbar.Value    = 0;
		        m_picturebox.Top      = 0;
		    }
		    else
		    {
		        m_vscrollbar.Enabled  = true;
		        // The vertical scrollbar follows the same rule, using heights.
		        int Range             = m_picturebox.Height - m_panelImage.Height;
		        int Visible           = m_panelImage.Height;
		        m_vscrollbar.Maximum  = Range + Visible - 1;
		        m_vscrollbar.Minimum  = 0;
		        m_vscrollbar.LargeChange = Visible;
		        m_vscrollbar.SmallChange = 1;
		        if (m_vscrollbar.Value < m_vscrollbar.Minimum)          // ensure value
		            m_vscrollbar.Value = m_vscrollbar.Minimum;
		        if (m_vscrollbar.Value > Range)
		            m_vscrollbar.Value = Range;
		        m_picturebox.Top      = -m_vscrollbar.Value;
		    }
		    // Passing true invalidates the child controls too, so the picture box and its frames
		    // repaint at the new scale.
		    this.Invalidate(true);
		}

		/// <summary>
		/// Translate a mouse position on the picturebox to a position on the image.
		/// </summary>
		public Point TranslateZoomMousePosition(Point coordinates)
		{
			// test for exceptions
			if (m_picturebox == null)
				return coordinates;
			// Without an image, or with any zero size, the point is returned unchanged rather than
			// dividing by zero.
			if (m_picturebox.Image == null)
				return coordinates;
			if ((m_picturebox.Width == 0) ||
				(m_picturebox.Height == 0) ||
				(m_picturebox.Image.Width == 0) || 
				(m_picturebox.Image.Height == 0))
				return coordinates;

			// Ratios of image size to box size. At scale 0.5 both are 2, so (100, 40) maps to
			// (200, 80); the int casts truncate toward zero.
			double ratioX = (double) m_picturebox.Image.Width / (double) m_picturebox.Width;
			double ratioY = (double) m_picturebox.Image.Height / (double) m_picturebox.Height;
			Point newPoint = new Point((int) ((coordinates.X * ratioX)), (int) ((coordinates.Y * ratioY)));
			return newPoint;
		}

		public bool AddingRectangle
		{
			get {return m_AddingRectangle;}
			// Setting true drops the current selection through SelectFrame(null), which restyles
			// all frames as inactive and raises no event.
			set 
			{
				m_AddingRectangle = value;
				if (m_AddingRectangle)
					SelectFrame(null);
			}
		}
		/******************************************************************************
		 * exported properties                                                        *
		 ******************************************************************************/

		#region Properties

		/// <summary>The image to be displayed</summary>
		[Category("Appearance"), 
		 Description("The image displayed")]
		public Image Image
		{
			get
			{
				return m_picturebox.Image;
			}
			set 
			{
				// Only a different image reference triggers a rescale. The previous image is not
				// disposed here; ClearImage does that.
				if (m_picturebox.Image != value)
				{
					m_picturebox.Image = value;
					RescaleControls();
				}
			}
		}
		
		public string Picture
		{
			set 
			{
				// Loads without an equality check and always rescales. Image.FromFile keeps the
				// file open until the image is disposed.
				m_picturebox.Image = Image.FromFile(value);
				RescaleControls();
			}
		}
		
		public bool myCursor
		{
			set 
			{
				// Sets only the picture-box cursor; the next mouse move may replace it with the
				// default or a frame's cursor.
				if (value)
				{
					m_picturebox.Cursor = CursorCross;
				}
				else
				{
                    m_picturebox.Cursor = Cursors.Default;
				}
			}
		}
		
		/// <summary>
		/// Exposes the flag that drags and new frames set, so callers can poll it and reset it
		/// after refreshing.
		/// </summary>
		public bool updateDisplay
		{
			get
			{
				return m_updateDisplay;
			}
			set
			{
				m_updateDisplay = value;
			}
		}

		/// <summary>The resolution of the image, at baseline</summary>
		[Category("Appearance"), 
		 Description("The resolution of the image.")]
		public int Resolution
		{
			get 
			{
				return m_iResolution;
			}
			set 
			{
				if (m_iResolution != value)
				{
					m_iResolution = value;
					RescaleControls();
				}
			}
		}

		[Category("Appearance"), 
		 Description("The size of the selection frames\' grip handles")]
        public int SelectionGripSize
		{
			get {return m_iSelectionGripSize;}
            set
			{
                // Restyles existing frames only when the value changes; the active frame uses this
                // size, and the others use one less.
                if (m_iSelectionGripSize != value)
				{
                    m_iSelectionGripSize = value;
                    UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the grips are drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the grips that size the active selection")]
		public Color ActiveSelectionGripSizeColor
		{
			get {return m_colorActiveSelectionGripSize;}
			set 
			{
				// Each color setter restyles frames only when the value differs. No repaint is
				// requested, so the new color shows on the next paint.
				if (m_colorActiveSelectionGripSize != value)
				{
					m_colorActiveSelectionGripSize = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the grips are drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the grip that rotate the active selection")]
		public Color ActiveSelectionGripRotateColor
		{
			get {return m_colorActiveSelectionGripRotate;}
			set 
			{
				if (m_colorActiveSelectionGripRotate != value)
				{
					m_colorActiveSelectionGripRotate = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the outline of the rotate grip is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color to highlight the rotate grip of the active selection (between the " + 
		"grip center and the frame outline)")]
		public Color ActiveSelectionGripRotateOutlineColor
		{
			get {return m_colorActiveSelectionGripRotateOutline;}
			set 
			{
				if (m_colorActiveSelectionGripRotateOutline != value)
				{
					m_colorActiveSelectionGripRotateOutline = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the outline of the size grips is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color to highlight the size grips of the active selection (between the " + 
		"grip center and the frame outline)")]
		public Color ActiveSelectionGripSizeOutlineColor
		{
			get {return m_colorActiveSelectionGripSizeOutline;}
			set 
			{
				if (m_colorActiveSelectionGripSizeOutline != value)
				{
					m_colorActiveSelectionGripSizeOutline = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the border is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the border of the active selection")]
		public Color ActiveSelectionBorderColor
		{
			get {return m_colorActiveSelectionBorder;}
			set 
			{
				if (m_colorActiveSelectionBorder != value)
				{
					m_colorActiveSelectionBorder = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the grips are drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the grips that size the inactive selections")]
		public Color InactiveSelectionGripSizeColor
		{
			get {return m_colorInactiveSelectionGripSize;}
			set 
			{
				// Inactive colors reach every frame through InitFrame, then the current frame is
				// recolored with the active set.
				if (m_colorInactiveSelectionGripSize != value)
				{
					m_colorInactiveSelectionGripSize = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the grips are drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the grips that rotate the inactive selections")]
		public Color InactiveSelectionGripRotateColor
		{
			get {return m_colorInactiveSelectionGripRotate;}
			set 
			{
				if (m_colorInactiveSelectionGripRotate != value)
				{
					m_colorInactiveSelectionGripRotate = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the outline of the rotate grip is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color to highlight the rotate grips of the inactive selections (between the " + 
		"grip center and the frame outline)")]
		public Color InactiveSelectionGripRotateOutlineColor
		{
			get {return m_colorInactiveSelectionGripRotateOutline;}
			set 
			{
				if (m_colorInactiveSelectionGripRotateOutline != value)
				{
					m_colorInactiveSelectionGripRotateOutline = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the outline of the size grips is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color to highlight the size grips of the inactive selections (between the " + 
		"grip center and the frame outline)")]
		public Color InactiveSelectionGripSizeOutlineColor
		{
			get {return m_colorInactiveSelectionGripSizeOutline;}
			set 
			{
				if (m_colorInactiveSelectionGripSizeOutline != value)
				{
					m_colorInactiveSelectionGripSizeOutline = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>
		/// The color that the border is drawn in
		/// </summary>
		[Category("Appearance"), 
		 Description("The color for the border of the inactive selections")]
		public Color InactiveSelectionBorderColor
		{
			get {return m_colorInactiveSelectionBorder;}
			set 
			{
				if (m_colorInactiveSelectionBorder != value)
				{
					m_colorInactiveSelectionBorder = value;
					UpdateSelectionFrames();
				}
			}
		}

		[Category("Behavior"), 
		 Description("The minimum allowed width for a selection")]
		public virtual int SelectionMinWidth
		{
			get {return m_iSelectionMinWidth;}
			set 
			{
				// No equality check or range check; every assignment restyles all frames, and
				// existing frames are not resized to the new minimum.
				m_iSelectionMinWidth = value;
				UpdateSelectionFrames();
			}
		}

		[Category("Behavior"), 
		 Description("The minimum allowed height for a selection")]
		public virtual int SelectionMinHeight
		{
			get {return m_iSelectionMinHeight;}
			set 
			{
				m_iSelectionMinHeight = value;
				UpdateSelectionFrames();
			}
		}

		[Category("Behavior"), 
		 Description("The level to zoom at")]
		public double ZoomLevel
		{
			get {return m_dCurrentZoom;}
			set 
			{
				// Values outside 0.01 to 10 inclusive are ignored silently. Any accepted value,
				// even the current one, runs RescaleControls.
				if (value <= (double) MAX_ZOOM_LEVEL && value >= (double) MIN_ZOOM_LEVEL)
				{
					m_dCurrentZoom = value;
					RescaleControls();
				}		
			}
		}

		#endregion

		#region Non-Categorized Properties

		/// <summary>
		/// The ArrayList of SelectionFrame objects
		/// </summary>
		[Browsable(false)]
		public ArrayList SelectionFrames
		{
			// Returns the live list, not a copy, so adding or removing items here bypasses the
			// styling and indexing done by this control.
			get {return m_arraylistSelectionFrames;}
		}

		/// <summary>If true, allow the user to select or manipulate selections</summary>
		[Browsable(false)]
		public bool AllowUserInput
		{
			get {return m_blAllowUserInput;}
			set {m_blAllowUserInput = value;}
		}

		/// <summary>If true, allow the user to rotate selection frames</summary>
		[Browsable(false)]
		public bool AllowUserRotate
		{
			get {return m_blAllowUserRotate;}
			set 
			{
				if (m_blAllowUserRotate != value)
				{
					// Only a change restyles frames, copying the flag into every frame's
					// AllowRotate.
					m_blAllowUserRotate = value;
					UpdateSelectionFrames();
				}
			}
		}

		/// <summary>If true, show any selections that have been made</summary>
		[Browsable(false)]
		public bool ShowSelections
		{
			get {return m_blShowSelections;}
			set 
			{
				if (m_blShowSelections != value)
				{
					// Only repaints; mouse handlers check the flag directly on each event.
					m_blShowSelections = value;
					m_picturebox.Invalidate();
				}
			}
		}

		[Browsable(false)]
		public bool CanZoomIn
		{
			// The check is strict, so zooming in stops below 10; for example, 7.08 × 1.414 = 10.01
			// is refused.
			get {return ZoomLevel * 1.414 < MAX_ZOOM_LEVEL;}
		}

		[Browsable(false)]
		public bool CanZoomOut
		{
			// The check is inclusive. For example, 0.0141 × 0.707 = 0.00997 is refused, while a
			// product of exactly 0.01 is allowed.
			get {return ZoomLevel * 0.707 >= MIN_ZOOM_LEVEL;}
		}

		[Browsable(false)]
		public SelectionFrame CurrentSelectionFrame
		{
			get {return m_selectionframeCurrent;}
			set 
			{
				// Goes through SelectFrame, so it restyles and raises SelectionChanged. The frame
				// is not checked to be in the list.
				if (m_selectionframeCurrent != value)
				{
					SelectFrame(value);
				}
			}
		}

		[Browsable(false)]
		public string CurrentSelection
		{
			get 
			{
				// Reads the current frame's ID, which several frames can share; setting goes
				// through Select, so the first frame with that ID wins.
				if (m_selectionframeCurrent == null)
					return null;
				return m_selectionframeCurrent.ID;
			}
			set
			{
				Select(value);
			}
		}

		#endregion

		/******************************************************************************
		 * private types                                                              *
		 ******************************************************************************/
		/// <summary>The XML element currently being read</summary>
		private enum ElementType
		{
			/// <summary>
			/// Values 2 to 12 are rectangle fields and 14 to 18 are edge fields; the end-tag
			/// handling in LoadSelectionFromXML depends on each field being listed under its
			/// parent.
			/// </summary>
			eNone = 0,
			eRectangle = 1,
			eTopLeftX = 2,
			eTopLeftY = 3,
			eWidth = 4,
			eHeight = 5,
			eAngle = 6,
			eAltVert = 7,
			eAltHorz = 8,
			eBorderTopLeftX = 9,
			eBorderTopLeftY = 10,
			eBorderWidth = 11,
			eBorderHeight = 12,
			eEdge = 13,
			eProjection = 14,
			eSlope = 15,
			eIntercept = 16,
			eStart = 17,
			eEnd = 18,
		}
	}
}
