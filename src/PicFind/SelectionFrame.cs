/*
 * Keeps a rotatable rectangular selection over a parent control, paints it with grips and turns
 * mouse input into moves, edge or corner resizes and rotations. The shape is held twice:
 * m_rectangle in whole unscaled units, and m_rectanglef in scaled floats, which GetRotatedPath
 * turns about m_pointfPivot into m_graphicspath. Changes flow through UpdateFromSelectionBase to
 * UpdateFromSelectionUser, which rebuilds the path. UpdateFromPath then reads grips, angle and
 * size back from it, recomputes limits, rewrites m_rectangle and raises SelectionChanged. The host
 * calls HitTest on hover, then OnMouseDown, OnMouseMove and OnMouseUp, and OnPaint from its paint
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace PicFind
{
	#region SelectionChangedEventHandler delegate

	/// <summary>
	/// Receives the sending frame and arguments built from the frame's ID, its unscaled rectangle,
	/// its angle and a ChangeMode; OnMouseUp sends None and NotifyChanged reports Rotate as All.
	/// </summary>
	public delegate void SelectionChangedEventHandler( object a_objSender, SelectionChangedEventArgs a_eventargs );

	#endregion // SelectionChangedEventHandler delegate

	/// <summary>
	/// Summary description for SelectionFrame.
	/// </summary>
	public class SelectionFrame : IDisposable
	{

		#region Selection Change Mode enum

		/// <summary>
		/// Names what a drag will change: one of the eight size grips, Move for the body, or
		/// Rotate. HitTest picks one from the mouse position, and the mode in place during a
		/// rebuild is what NotifyChanged reports, which is why Select and the setters set a mode
		/// temporarily.
		/// </summary>
		public enum ChangeMode
		{
			None = 0,
			TopLeft,
			Top,
			TopRight,
			Right,
			BottomRight,
			Bottom,
			BottomLeft,
			Left,
			Move,
			Rotate,
			All
		};

		#endregion // Selection Change Mode enum

		#region Public Constants

		public static readonly Color DEFAULT_COLOR_GRIPSIZE = Color.White;
		public static readonly Color DEFAULT_COLOR_GRIPROTATE = Color.LightGreen;
		/// <summary>
		/// The outline defaults equal the fill defaults, so the one-pixel inner ring OnPaint draws
		/// matches the grip fill until a different outline color is set.
		/// </summary>
		public static readonly Color DEFAULT_COLOR_GRIPSIZEOUTLINE = SelectionFrame.DEFAULT_COLOR_GRIPSIZE;
		public static readonly Color DEFAULT_COLOR_GRIPROTATEOUTLINE = SelectionFrame.DEFAULT_COLOR_GRIPROTATE;
		public static readonly Color DEFAULT_COLOR_BORDER = Color.Black;
		/// <summary>
		/// Side in pixels of each grip square; UpdateFromPath also places the rotate grip two grip
		/// sizes beyond the bottom-right corner along the diagonal.
		/// </summary>
		public static readonly int DEFAULT_GRIP_SIZE = 16;

		#endregion // Public Constants

		#region Private Constants

		/// <summary>
		/// Loaded from the embedded cursor resource when the type is first used and shared by all
		/// frames; HitTest shows it over the rotate grip and the rotate zone of the body.
		/// </summary>
		private static readonly Cursor CursorRotate = new Cursor( Assembly.GetExecutingAssembly().GetManifestResourceStream( "PicFind.Resources.rotate.cur" ) );

		#endregion // Private Constants

		#region Private Members

		private SelectionChangedEventHandler	m_selectionChanged;

		/// <summary>
		/// Factor from unscaled m_rectangle units to the parent's drawing units. Conversions
		/// multiply by it going in and divide by it coming back out, and the alternates are
		/// multiplied by it before comparison.
		/// </summary>
		private double			m_dScale = 1;

		private int m_Idx;						// Index of this frame

		/// <summary>
		/// Dash of 3 and gap of 6 pen widths, used for the border while the user is dragging.
		/// </summary>
		float[]					m_afDashPattern = new float[] { 3, 6 };
		private string m_strID;
		/// <summary>
		/// Unscaled, whole-number rectangle before rotation: its location is the rotated shape's
		/// top-left corner, not the axis-aligned bounds of the rotated shape. This is what
		/// SelectionChanged reports.
		/// </summary>
		private Rectangle		m_rectangle = Rectangle.Empty;
		/// <summary>
		/// Second rectangle used only by SwapBorderFrame; its setter rebuilds nothing.
		/// </summary>
		private Rectangle		m_BorderRectangle = Rectangle.Empty;
		/// <summary>
		/// Scaled float form of m_rectangle; GetRotatedPath turns it about m_pointfPivot by
		/// m_fAngle degrees to give m_graphicspath.
		/// </summary>
		private RectangleF		m_rectanglef = (RectangleF) Rectangle.Empty;
		private Cursor			m_cursor;

		private Control			m_controlParent;

		private ChangeMode		m_changemode = ChangeMode.None;

		private PointF			m_pointfLastMouse;
		/// <summary>
		/// Offset from the scaled X,Y of m_rectangle to the mouse at mouse down, so Move keeps the
		/// frame where it was grabbed.
		/// </summary>
		private PointF			m_pointGrabOffset;

		/// <summary>
		/// Degrees; since screen y grows downward, a positive angle turns the frame clockwise on
		/// screen.
		/// </summary>
		private float			m_fAngle;

		/// <summary>
		/// Move clamps the scaled top-left into these bounds; CalcLimits rederives them from the
		/// grip points when the path or the parent's size changes.
		/// </summary>
		private float			m_fMinX;
		private float			m_fMaxX;
		private float			m_fMinY;
		private float			m_fMaxY;
		/// <summary>
		/// Written by the MinWidth, MinHeight and Scale setters and by CalcLimits, in scaled units.
		/// </summary>
		private float			m_fMinHeight;
		private float			m_fMaxHeightResizeTop;
		private float			m_fMaxHeightResizeBottom;
		private float			m_fMinWidth;
		private float			m_fMaxWidthResizeRight;
		private float			m_fMaxWidthResizeLeft;
		
		private bool			m_blDrawFrameAroundGrips = true;

		private int				m_iGripSize = SelectionFrame.DEFAULT_GRIP_SIZE;

		/// <summary>
		/// Current rotated outline, owned by this frame: UpdateFromSelectionUser disposes and
		/// replaces it on each rebuild and Dispose releases it. OnPaint and OnMouseMove do nothing
		/// while it is null.
		/// </summary>
		private GraphicsPath	m_graphicspath;

		private Color			m_colorBorder = SelectionFrame.DEFAULT_COLOR_BORDER;
		private Color			m_colorGripSize = SelectionFrame.DEFAULT_COLOR_GRIPSIZE;
		private Color			m_colorGripRotate = SelectionFrame.DEFAULT_COLOR_GRIPROTATE;
		private Color			m_colorGripSizeOutline = SelectionFrame.DEFAULT_COLOR_GRIPSIZEOUTLINE;
		private Color			m_colorGripRotateOutline = SelectionFrame.DEFAULT_COLOR_GRIPROTATEOUTLINE;

		/// <summary>
		/// Screen positions of the four corners as read from the path, the edge midpoints, the
		/// rotate grip and the pivot. The corner labels follow whichever edge UpdateFromPath finds
		/// nearest horizontal.
		/// </summary>
		private PointF			m_pointfGripTopLeft;
		private PointF			m_pointfGripTop;
		private PointF			m_pointfGripTopRight;
		private PointF			m_pointfGripRight;
		private PointF			m_pointfGripBottomRight;
		private PointF			m_pointfGripBottom;
		private PointF			m_pointfGripBottomLeft;
		private PointF			m_pointfGripLeft;
		private PointF			m_pointfGripRotate;
		private PointF			m_pointfPivot;

		/// <summary>
		/// Squares of GripSize around the points above, used for hit testing and painting;
		/// CreateGripRects must run after the points change.
		/// </summary>
		private RectangleF		m_rectanglefGripTopLeft;
		private RectangleF		m_rectanglefGripTop;
		private RectangleF		m_rectanglefGripTopRight;
		private RectangleF		m_rectanglefGripRight;
		private RectangleF		m_rectanglefGripBottomRight;
		private RectangleF		m_rectanglefGripBottom;
		private RectangleF		m_rectanglefGripBottomLeft;
		private RectangleF		m_rectanglefGripLeft;
		private RectangleF		m_rectanglefGripRotate;
		private RectangleF		m_rectanglefPivot;

		/// <summary>
		/// The four edges stored as intercepts of lines at the current angle: top and bottom as
		/// y-intercepts of lines parallel to the top edge, left and right as x-intercepts of lines
		/// parallel to the sides. A resize replaces one or two of them and
		/// ConstructRectangleFromProjectedEdges intersects them back into a rectangle.
		/// </summary>
		private float			m_rectProjectedTop;
		private float			m_rectProjectedBottom;
		private float			m_rectProjectedLeft;
		private float			m_rectProjectedRight;

		private bool			m_blAllowRotate;

		/// <summary>
		/// Cleared by the Scale setter around its rebuild so a scale change raises no
		/// SelectionChanged.
		/// </summary>
		private bool			m_blNotifyChanged = true;
		/// <summary>
		/// Set by a drag move, BeginRotate or DragLowerRight until mouse up or EndRotate; while
		/// set, OnPaint draws only a dashed outline and rotation rebuilds skip UpdateFromPath.
		/// </summary>
		private bool			m_blUserChangingBox;

		/// <summary>
		/// Angle of the diagonal from the pivot to the bottom-right corner, measured from the top
		/// edge; Rotate subtracts it because the rotate grip lies on that diagonal.
		/// </summary>
		private float			m_fRotateAngleOffset;

		/// <summary>
		/// Tell UpdateFromPath who called it: from the base rectangle it leaves m_rectangle alone
		/// unless it rederived the geometry, and outside a user update it always rederives angle
		/// and size from the path.
		/// </summary>
		private bool			m_blUpdatingFromSelectionBase;
		private bool			m_blUpdatingFromSelectionUser;

		private bool			m_blIsSelected = false;

		/// <summary>
		/// Snap targets in unscaled units, compared with projected intercepts in OnMouseMove; the
		/// other two constructors leave them null, and then no snapping occurs.
		/// </summary>
		private List<float>		m_VerticalAlternates;
		private List<float>		m_HorizontalAlternates;

		#endregion // Private Members

		#region Constructors

		public SelectionFrame()
		{
		}

		/// <summary>
		/// Copies the given lists so later changes to the caller's lists do not affect snapping; a
		/// null list becomes an empty one.
		/// </summary>
		public SelectionFrame( List<float> a_AltHorz, List<float> a_AltVert )
		{
			if( null != a_AltHorz )
			{
				m_HorizontalAlternates = new List<float>( a_AltHorz );
			}
			else
			{
				m_HorizontalAlternates = new List<float>();
			}

			if( null != a_AltVert )
			{
				m_VerticalAlternates = new List<float>( a_AltVert );
			}
			else
			{
				m_VerticalAlternates = new List<float>();
			}
		}

		/// <summary>
		/// Parent is set first so the size handler is attached, then Select builds the path, grips
		/// and limits. No handler can be attached yet, so this rebuild raises no event.
		/// </summary>
		public SelectionFrame( Control a_controlParent, string a_strID, Rectangle a_rectangle, float a_fAngle, int a_Idx )
		{
			this.Parent = a_controlParent;
			m_strID = a_strID;

			this.Select( a_rectangle, a_fAngle );
			m_Idx = a_Idx;

		} // SelectionFrame()

		#endregion // Constructors

		#region IDisposable Members

		/// <summary>
		/// Releases the path and detaches from the parent's SizeChanged; a new delegate removes the
		/// old subscription because delegates with the same target and method compare equal.
		/// </summary>
		public void Dispose()
		{
			if( null != m_graphicspath )
			{
				m_graphicspath.Dispose();
				m_graphicspath = null;
			}

			if( null != this.Parent )
			{
				this.Parent.SizeChanged -= new System.EventHandler( this.Parent_SizeChanged );
			}
		}

		#endregion // IDisposable Members

		#region Methods

		#region public methods

		/// <summary>
		/// Swap the content of m_rectangle and m_BorderRectangle
		/// </summary>
		public void SwapBorderFrame()
		{
			// If the incoming rectangle is Rectangle.Empty, UpdateFromSelectionBase returns at
			// once and the path keeps the previous geometry.
			Rectangle exchange = m_rectangle;
			m_rectangle = m_BorderRectangle;
			m_BorderRectangle = exchange;
			UpdateFromSelectionBase();
		}

		/// <summary>
		/// Swaps width and height about the same corner, and only when the swapped shape at the
		/// current angle fits inside the parent's client area. BottomRight is in place during the
		/// rebuild so the notification reports a bottom-right resize.
		/// </summary>
		public void Rotate()
		{
			if( this.IsFlipable )
			{
				ChangeMode prevChangeMode = m_changemode;

				m_changemode = ChangeMode.BottomRight;
				m_rectangle = new Rectangle( m_rectangle.Location, new Size( m_rectangle.Height, m_rectangle.Width ) );

				UpdateFromSelectionBase();

				m_changemode = prevChangeMode;
			}
		}

		/// <summary>
		/// Enters a bottom-right resize as if that grip had been grabbed. Projecting the edges
		/// first lets later OnMouseMove calls change only the bottom and right edges;
		/// m_pointfLastMouse is left as it was.
		/// </summary>
		public void DragLowerRight()
		{
			this.ComputeProjectedEdges();

			m_changemode = ChangeMode.BottomRight;

			m_blUserChangingBox = true;

			m_cursor = Cursors.SizeNWSE;
		}

		/// <summary>
		/// While this rotation lasts, RotateTo rebuilds only the path and notifies; grips, limits
		/// and m_rectangle are not recomputed until EndRotate.
		/// </summary>
		public void BeginRotate()
		{
			m_changemode = ChangeMode.Rotate;
			m_blUserChangingBox = true;
		}

		/// <summary>
		/// UpdateFromPath runs with no user update flagged, so angle, size, grips, limits and
		/// m_rectangle are all rederived from the path.
		/// </summary>
		public void EndRotate()
		{
			m_blUserChangingBox = false;

			this.UpdateFromPath();
		}

		/// <summary>
		/// Tries the requested angle; if the frame's bounds then leave the parent's client area, it
		/// steps back toward the starting angle in 0.1 degree steps until one fits. If none fits,
		/// the starting angle is rebuilt. Needs Parent, and returns the angle actually kept.
		/// </summary>
		public float RotateTo( float a_fAngle )
		{
			if( m_fAngle == a_fAngle )
			{
				return m_fAngle;
			}

			// Direction comes from quadrants, with 0 after 3 treated as the wrap. Example: start
			// 80 and target 100 give quadrants 0 and 1, so the flag is set and the loop tries
			// 99.9, 99.8 and so on, breaking once the angle drops below 80.
			int iQuadMove = QuadrantFromAngle( a_fAngle );
			int iQuadThis = QuadrantFromAngle( m_fAngle );

			bool blCounterClockwise;
			if( iQuadMove == 0 && iQuadThis == 3 )
			{
				blCounterClockwise = true;
			}
			else if( iQuadMove == 3 && iQuadThis == 0 )
			{
				blCounterClockwise = false;
			}
			else
			{
				blCounterClockwise = ( iQuadMove > iQuadThis );
			}

			float fStartingAngle = m_fAngle;
			m_fAngle = a_fAngle;

			// When both angles share a quadrant the flag is false and the angle steps upward.
			// Example: start 10 and target 30 try 30.1, which fails the while test 30.1 <= 10, so
			// the loop ends and 10 is restored.
			int i = 0;
			do
			{
				this.UpdateFromSelectionUser();

				if( this.Parent.ClientRectangle.Contains( this.FrameBounds ) )
				{
					return m_fAngle;
				}

				if( blCounterClockwise )
				{
					--i;
				}
				else
				{
					++i;
				}

				// Recomputed from the target each step rather than accumulated, so float error
				// does not build up; i reaching 3600 or -3600 means a full 360 degrees was swept.
				m_fAngle = a_fAngle + i / 10.0F;

				if( i % 3600 == 0 || blCounterClockwise && m_fAngle < fStartingAngle )
				{
					break;
				}

			} while ( blCounterClockwise || m_fAngle <= fStartingAngle );

			// No angle fitted: rebuild at the starting angle so the path matches m_fAngle again.
			m_fAngle = fStartingAngle;
			this.UpdateFromSelectionUser();

			return m_fAngle;
		}

		/// <summary>
		/// Replaces rectangle and angle in one rebuild, with All in place so the SelectionChanged
		/// it raises says everything changed; an empty rectangle leaves the path untouched.
		/// </summary>
		public void Select( Rectangle a_rectangle, float a_fAngle )
		{
			ChangeMode changemodePrevious = m_changemode;
			m_changemode = ChangeMode.All;
			m_rectangle = a_rectangle;
			m_fAngle = a_fAngle;
			this.UpdateFromSelectionBase();
			m_changemode = changemodePrevious;
		}


		/// <summary>
		/// Sets m_changemode and the cursor for the point and returns whether any part was hit.
		/// Grips are tried in a fixed order, so where grips of a small frame overlap the earlier
		/// one wins; the rotate grip counts only when rotation is allowed.
		/// </summary>
		public bool HitTest( Point a_point )
		{
			// Find out what cursor to show depending on where the mouse is...
			if( m_rectanglefGripTopLeft.Contains( a_point ) )
			{
				m_changemode = ChangeMode.TopLeft;
				m_cursor = Cursors.SizeNWSE;
			} // if
			else if( m_rectanglefGripTop.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeNS;
				m_changemode = ChangeMode.Top;
			} // else if
			else if( m_rectanglefGripTopRight.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeNESW;
				m_changemode = ChangeMode.TopRight;
			} // else if
			else if( m_rectanglefGripRight.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeWE;
				m_changemode = ChangeMode.Right;
			} // else if
			else if( m_rectanglefGripBottomRight.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeNWSE;
				m_changemode = ChangeMode.BottomRight;
			} // else if
			else if( m_rectanglefGripBottom.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeNS;
				m_changemode = ChangeMode.Bottom;
			} // else if
			else if( m_rectanglefGripBottomLeft.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeNESW;
				m_changemode = ChangeMode.BottomLeft;
			} // else if
			else if( m_rectanglefGripLeft.Contains( a_point ) )
			{
				m_cursor = Cursors.SizeWE;
				m_changemode = ChangeMode.Left;
			} // else if
			else if( m_rectanglefGripRotate.Contains( a_point ) && m_blAllowRotate )
			{
				m_cursor = SelectionFrame.CursorRotate;
				m_changemode = ChangeMode.Rotate;
			} // else if
			else
			{
				m_cursor = Cursors.Default;
				m_changemode = ChangeMode.None;

				// Determine what cursor to show for the rest of the rectangle...

				using ( GraphicsPath graphicspath = new GraphicsPath() )
				using ( GraphicsPathIterator graphicspathit = new GraphicsPathIterator( m_graphicspath ) )
				{
					// The path is copied section by section between markers into a scratch path,
					// and the first section containing the point decides between Move and Rotate.
					graphicspathit.Rewind();

					for( int i = 0; i < graphicspathit.SubpathCount; i++ )
					{
						graphicspathit.NextMarker( graphicspath );

						if( graphicspath.IsVisible( a_point ) )
						{
							// Inside the body, points right of and below a spot a third of the
							// width and height back from the rotate grip rotate instead of moving.
							// Example: rotate grip at (200,150) and a 120 by 90 frame give x above
							// 160 and y above 120.
							if( a_point.Y > m_pointfGripRotate.Y - ( 1 * m_rectanglef.Height / 3 ) && a_point.X > m_pointfGripRotate.X - ( 1 * m_rectanglef.Width / 3 ) && m_blAllowRotate )
							{
								m_cursor = SelectionFrame.CursorRotate;
								m_changemode = ChangeMode.Rotate;
							} // if
							else
							{
								m_cursor = Cursors.SizeAll;
								m_changemode = ChangeMode.Move;
							} // else

							break;
						} // if
					} // for
				} // using using
			} // else

			if( m_changemode == ChangeMode.None )
			{
				return false;
			}

			return true;

		} // HitTest()

		/// <summary>
		/// Queues a repaint of Bounds only, which covers the outline, the grips and the rotate
		/// grip.
		/// </summary>
		public void Invalidate()
		{
			if( this.Parent != null )
			{
				this.Parent.Invalidate( this.Bounds );
			} // if
		} // Invalidate()

		/// <summary>
		/// Also makes the parent paint at once; UpdateFromPath relies on this so old grips are not
		/// left drawn.
		/// </summary>
		public void Refresh()
		{
			if( this.Parent != null )
			{
				this.Parent.Invalidate( this.Bounds );
				this.Parent.Update();
			} // if
		} // Refresh()

		#endregion // public methods

		#region Events

		#region System.Windows.Forms.Control events

		/// <summary>
		/// During a drag only a dashed border is drawn. Otherwise the border is antialiased and,
		/// when selected, the grips are filled, optionally framed in the border color, and given a
		/// ring inset by one pixel in the outline color.
		/// </summary>
		public void OnPaint( PaintEventArgs a_painteventargs )
		{
			if( null != m_graphicspath )
			{
				if( m_blUserChangingBox )
				{
					using( Pen pen = new Pen( this.BorderColor, 2 ) )
					{
						pen.DashPattern = m_afDashPattern;
						a_painteventargs.Graphics.DrawPath( pen, m_graphicspath );
					} // using
				} // if
				else
				{
					a_painteventargs.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

					using( Pen pen = new Pen( this.BorderColor, 2 ) )
					{
						a_painteventargs.Graphics.DrawPath( pen, m_graphicspath );

						if( m_blAllowRotate && m_blIsSelected)
						{
							// Connects the bottom-right grip to the rotate grip, which
							// UpdateFromPath places further out on the same diagonal.
							a_painteventargs.Graphics.DrawLine( pen, m_pointfGripBottomRight, m_pointfGripRotate );
						} // if
					} // using

					if ( m_blIsSelected ) {
						using( SolidBrush solidbrush = new SolidBrush( this.GripSizeColor ) )
						{
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripTopLeft );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripTop );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripTopRight );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripRight );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripBottomRight );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripBottom );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripBottomLeft );
							a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripLeft );
						} // using

						if( m_blAllowRotate )
						{
							using( SolidBrush solidbrush = new SolidBrush( this.GripRotateColor ) )
							{
								a_painteventargs.Graphics.FillEllipse( solidbrush, m_rectanglefGripRotate );
							} // using
						} // if

						if( m_blDrawFrameAroundGrips )
						{
							using( Pen pen = new Pen( this.BorderColor, 1 ) )
							{
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTopLeft );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTop );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTopRight );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripRight );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottomRight );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottom );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottomLeft );
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripLeft );

								if( m_blAllowRotate )
								{
									a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripRotate );
								} // if
							} // using
						} // if

						using( Pen pen = new Pen( this.GripSizeOutlineColor, 1 ) )
						{
							// Insetting by one pixel on each side keeps this ring inside the frame
							// drawn around the grip.
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTopLeft.X + 1, m_rectanglefGripTopLeft.Y + 1, m_rectanglefGripTopLeft.Width - 2, m_rectanglefGripTopLeft.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTop.X + 1, m_rectanglefGripTop.Y + 1, m_rectanglefGripTop.Width - 2, m_rectanglefGripTop.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripTopRight.X + 1, m_rectanglefGripTopRight.Y + 1, m_rectanglefGripTopRight.Width - 2, m_rectanglefGripTopRight.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripRight.X + 1, m_rectanglefGripRight.Y + 1, m_rectanglefGripRight.Width - 2, m_rectanglefGripRight.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottomRight.X + 1, m_rectanglefGripBottomRight.Y + 1, m_rectanglefGripBottomRight.Width - 2, m_rectanglefGripBottomRight.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottom.X + 1, m_rectanglefGripBottom.Y + 1, m_rectanglefGripBottom.Width - 2, m_rectanglefGripBottom.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripBottomLeft.X + 1, m_rectanglefGripBottomLeft.Y + 1, m_rectanglefGripBottomLeft.Width - 2, m_rectanglefGripBottomLeft.Height - 2 );
							a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripLeft.X + 1, m_rectanglefGripLeft.Y + 1, m_rectanglefGripLeft.Width - 2, m_rectanglefGripLeft.Height - 2 );
						} // using

						if( m_blAllowRotate )
						{
							using( Pen pen = new Pen( this.GripRotateOutlineColor, 1 ) )
							{
								a_painteventargs.Graphics.DrawEllipse( pen, m_rectanglefGripRotate.X + 1, m_rectanglefGripRotate.Y + 1, m_rectanglefGripRotate.Width - 2, m_rectanglefGripRotate.Height - 2 );
							} // using
						} // if
					} // if ( m_blIsSelected )
				} // else
			} // if
		} // OnPaint()

		/// <summary>
		/// Ends a drag: with the flag already cleared UpdateFromPath rederives angle and size and
		/// notifies, then one more SelectionChanged with None marks completion. Nothing happens
		/// when no drag was in progress.
		/// </summary>
		public void OnMouseUp( MouseEventArgs a_mouseeventargs )
		{
			if( m_blUserChangingBox )
			{
				m_blUserChangingBox = false;
				this.UpdateFromPath();
				this.OnSelectionChanged( new SelectionChangedEventArgs( m_strID, m_rectangle, m_fAngle, ChangeMode.None ) );
			}
		} // OnMouseUp()

		/// <summary>
		/// Only the left button counts. For rotation only the press point is kept; for moves and
		/// resizes the offset is taken against the scaled X and Y of m_rectangle. Example: mouse
		/// (60,40), X 10, Y 20 and scale 2 give an offset of (40,0).
		/// </summary>
		public void OnMouseDown( MouseEventArgs a_mouseeventargs )
		{
			if( ( a_mouseeventargs.Button & MouseButtons.Left ) == MouseButtons.Left )
			{
				switch( m_changemode )
				{
				case ChangeMode.None:
					break;

				case ChangeMode.Rotate:
					m_pointfLastMouse = a_mouseeventargs.Location;
					break;

				default:
					m_pointfLastMouse = a_mouseeventargs.Location;
					m_pointGrabOffset = new PointF( (float)(m_pointfLastMouse.X - X * m_dScale), (float)(m_pointfLastMouse.Y - Y * m_dScale) );
					// Projecting also rebuilds m_rectanglef from the edges and resets the pivot to
					// its corner, so the path and the edges agree before the first move.
					this.ComputeProjectedEdges();
					break;
				} // switch
			} // if
		} // OnMouseDown()

		public void OnMouseMove( MouseEventArgs a_mouseeventargs )
		{
			if( null == m_graphicspath )
			{
				return;
			}

			// Holding Ctrl turns off snapping to the alternates.
			bool blControlPressed = ( Control.ModifierKeys & Keys.Control ) == Keys.Control;

			if( ( a_mouseeventargs.Button & MouseButtons.Left ) == MouseButtons.Left )
			{
				if( m_changemode == ChangeMode.None )
				{
					return;
				}

				// From here OnPaint draws the dashed outline and rotation rebuilds skip
				// UpdateFromPath until mouse up.
				m_blUserChangingBox = true;

				// Detect when mouse goes out of bounds of drawing area
				// This bit of code is to stop the control from restricting movement when closer than one pixel to the border
				PointF	mouse = a_mouseeventargs.Location;
				if( null != m_controlParent )
				{
					// If the last point lay exactly on the parent's edge and the mouse has now
					// left the client area, the last point is reused so the frame holds still
					// there. Example: parent 400 wide, last (400,120), now (430,150) keeps
					// (400,120).
					if ( ( m_pointfLastMouse.X == m_controlParent.Width ) || ( m_pointfLastMouse.X == 0 ) || ( m_pointfLastMouse.Y == m_controlParent.Height ) || ( m_pointfLastMouse.Y == 0 ) )
					{
						if ( m_controlParent.ClientRectangle.Contains( a_mouseeventargs.Location ) == false )
						{
							mouse = m_pointfLastMouse;
						}
					}
				}

				if( null != m_controlParent )
				{
					// Otherwise a point outside is pulled onto the border, and an axis still
					// inside takes the last mouse value. Example: parent 400 by 300, last
					// (390,120), now (430,150) gives (400,120).
					if ( mouse.X > m_controlParent.Width || mouse.X < 0 )
					{
						if ( mouse.X > m_controlParent.Width )
						{
							mouse.X = m_controlParent.Width;
						}
						else
						{
							mouse.X = 0;
						}

						if ( mouse.Y > m_controlParent.Height || mouse.Y < 0 )
						{
							if ( mouse.Y > m_controlParent.Height )
							{
								mouse.Y = m_controlParent.Height;
							}
							else
							{
								mouse.Y = 0;
							}
						}
						else
						{
							mouse.Y = m_pointfLastMouse.Y;
						}
					} 
					else if ( mouse.Y > m_controlParent.Height || mouse.Y < 0 )
					{
						mouse.X = m_pointfLastMouse.X;
						if ( mouse.Y > m_controlParent.Height )
						{
							mouse.Y = m_controlParent.Height;
						}
						else
						{
							mouse.Y = 0;
						}
					}
				}

				PointF	unProjected;
				// Turns the point into the two intercepts used for edges: at angle 0 they are just
				// x and y; at 45 degrees the point (10,10) gives a vertical intercept of 20 and a
				// horizontal one of 0.
				float	verticalIntercept		= ProjectVertical( mouse );
				float	horizontalIntercept		= ProjectHorizontal( mouse );

				if ( blControlPressed )
				{
					unProjected = new PointF( verticalIntercept, horizontalIntercept );
				}
				else
				{
					// Each intercept snaps to the nearest scaled alternate less than 30 units
					// away, otherwise it stays as computed.
					float closestAltVert		= ClosestAltVertical( verticalIntercept );
					float closestAltHorz		= ClosestAltHorizontal( horizontalIntercept );
					unProjected = new PointF( closestAltVert, closestAltHorz );
				}

				switch( m_changemode )
				{
				// Move uses the clamped point and the grab offset, not the intercepts.
				case ChangeMode.Move:
					this.Move( mouse );
					this.UpdateFromSelectionUser();
					break;

				// Each resize case replaces only the edges its grip controls and rebuilds from all
				// four, so the opposite edges stay put.
				case ChangeMode.TopLeft:
					m_rectProjectedTop = unProjected.Y;
					m_rectProjectedLeft = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.Top:
					m_rectProjectedTop = unProjected.Y;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.TopRight:
					m_rectProjectedTop = unProjected.Y;
					m_rectProjectedRight = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.Right:
					m_rectProjectedRight = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.BottomRight:
					m_rectProjectedBottom = unProjected.Y;
					m_rectProjectedRight = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.Bottom:
					m_rectProjectedBottom = unProjected.Y;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.BottomLeft:
					m_rectProjectedBottom = unProjected.Y;
					m_rectProjectedLeft = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.Left:
					m_rectProjectedLeft = unProjected.X;
					ConstructRectangleFromProjectedEdges();
					this.UpdateFromSelectionUser();
					break;

				case ChangeMode.Rotate:
					// Rotation uses the raw event coordinates, not the clamped point.
					this.Rotate( a_mouseeventargs.X, a_mouseeventargs.Y );
					break;

				case ChangeMode.None:
					break;
				} // switch

				// The clamped point is kept so the next call's border checks compare against where
				// the frame was last driven.
				m_pointfLastMouse = mouse;
			} // if
		} // OnMouseMove()

		#endregion // System.Windows.Forms.Control events

		#region public events

		[Description( "This event will be raised when the selection has changed." )]
		public event SelectionChangedEventHandler SelectionChanged
		{
			// Combines with a snapshot and publishes only if the field still holds that snapshot;
			// if another thread changed it meanwhile, retries with the value CompareExchange
			// returned.
			add
			{
				SelectionChangedEventHandler evHndlr = m_selectionChanged;
				SelectionChangedEventHandler evHndlrComp;
				SelectionChangedEventHandler evHndlrNew;
				do
				{
					evHndlrComp = evHndlr;
					evHndlrNew = (SelectionChangedEventHandler) Delegate.Combine( evHndlr, value );
					evHndlr = System.Threading.Interlocked.CompareExchange<SelectionChangedEventHandler>( ref m_selectionChanged, evHndlrNew, evHndlrComp );
				} while( (object) evHndlr != (object) evHndlrComp );
			} // add

			// Same loop with Delegate.Remove; removing a handler never added leaves the list as it
			// was.
			remove
			{
				SelectionChangedEventHandler evHndlr = m_selectionChanged;
				SelectionChangedEventHandler evHndlrComp;
				SelectionChangedEventHandler evHndlrNew;
				do
				{
					evHndlrComp = evHndlr;
					evHndlrNew = (SelectionChangedEventHandler) Delegate.Remove( evHndlr, value );
					evHndlr = System.Threading.Interlocked.CompareExchange<SelectionChangedEventHandler>( ref m_selectionChanged, evHndlrNew, evHndlrComp );
				} while( (object) evHndlr != (object) evHndlrComp );
			} // remove
		} // SelectionChanged

		#endregion // public events

		/// <summary>
		/// Handlers run synchronously on the calling thread; from NotifyChanged that is in the
		/// middle of a rebuild.
		/// </summary>
		protected virtual void OnSelectionChanged( SelectionChangedEventArgs a_selectionchangedeventargs )
		{
			if( null == a_selectionchangedeventargs )
			{
				throw new ArgumentNullException();
			}

			if( null != m_selectionChanged )
			{
				m_selectionChanged( this, a_selectionchangedeventargs );
			} // if
		} // OnSelectionChanged()

		#endregion // Events

		#region private methods

		/// <summary>
		/// Tangent of the angle in degrees: 0 gives 0 and 45 gives 1. The projections and the edge
		/// reconstruction all use it.
		/// </summary>
		private float Slope()
		{
			return (float) Math.Tan( m_fAngle * Math.PI / 180 );
		} // Slope()

		/// <summary>
		/// Top and left are intercepts of the lines through the top-left corner; bottom and right
		/// add height and width divided by cos of the angle, the gap between parallel lines that
		/// far apart. Example at angle 0 with (10,20,100,50): top 20, left 10, bottom 70, right
		/// 110.
		/// </summary>
		private void ComputeProjectedEdges()
		{
			m_rectProjectedTop = m_rectanglef.Top - Slope() * m_rectanglef.X;
			m_rectProjectedLeft = m_rectanglef.Left + Slope() * m_rectanglef.Y;
			m_rectProjectedBottom = m_rectProjectedTop + (float) (m_rectanglef.Height / Math.Cos( m_fAngle * Math.PI / 180 ) );
			m_rectProjectedRight = m_rectProjectedLeft + (float) ( m_rectanglef.Width / Math.Cos( m_fAngle * Math.PI / 180 ) );

			Console.WriteLine("TopLeft at {0},{1}", m_rectanglef.X,m_rectanglef.Y);
			Console.WriteLine("Width = {0}", m_rectanglef.Width);
			Console.WriteLine("Height = {0}", m_rectanglef.Height);
			Console.WriteLine("ProjectedTop = {0}", m_rectProjectedTop);
			Console.WriteLine("ProjectedBottom = {0}", m_rectProjectedBottom);
			Console.WriteLine("ProjectedLeft = {0}", m_rectProjectedLeft);
			Console.WriteLine("ProjectedRight = {0}", m_rectProjectedRight);

			// Rebuilding at once resets the pivot to the corner, so the path and the edges agree
			// before any drag move.
			ConstructRectangleFromProjectedEdges();
		}

		/// <summary>
		/// Intersects x + s*y = left or right with y - s*x = top or bottom: y = (s*xIntercept +
		/// yIntercept)/(1 + s*s), x = xIntercept - s*y. Example at 45 degrees with top 0, left 0
		/// and right 20: top-left (0,0), top-right (10,10), so width is about 14.14.
		/// </summary>
		private void ConstructRectangleFromProjectedEdges()
		{
			// Find a Slope 'a' and point 'P' on a line perpendicular to the
			// grips that goes through m_rectanglef.X, m_rectanglef.Y

			float yIntercept = m_rectProjectedLeft;
			float slope = Slope();

			float perpY1 = (slope * yIntercept + m_rectProjectedTop) / (1 + slope * slope);
			float perpX1 = yIntercept - slope * perpY1;

			yIntercept = m_rectProjectedRight;

			float perpY2 = (slope * yIntercept + m_rectProjectedTop) / (1 + slope * slope);
			float perpX2 = yIntercept - slope * perpY2;

			yIntercept = m_rectProjectedLeft;

			float perpY3 = (slope * yIntercept + m_rectProjectedBottom) / (1 + slope * slope);
			float perpX3 = yIntercept - slope * perpY3;

			m_rectanglef.X = perpX1;
			m_rectanglef.Y = perpY1;
			// GetRotatedPath rotates about the pivot, so it follows the new top-left corner.
			m_pointfPivot = m_rectanglef.Location;
			m_rectanglef.Width = (float) Math.Sqrt( ( perpX2 - perpX1 ) * ( perpX2 - perpX1 ) + ( perpY2 - perpY1 ) * ( perpY2 - perpY1 ) );
			m_rectanglef.Height = (float) Math.Sqrt( ( perpX3 - perpX1 ) * ( perpX3 - perpX1 ) + ( perpY3 - perpY1 ) * ( perpY3 - perpY1 ) );

			Console.WriteLine("Reconstructed TopLeft at {0},{1}", m_rectanglef.X,m_rectanglef.Y);
			Console.WriteLine("Reconstructed Width, Height {0},{1}", m_rectanglef.Width, m_rectanglef.Height);
		}

		// Given a straight line located at angle m_fAngle rotated about the pivot point
		// determine the y intercept
		private float ProjectHorizontal( PointF a_pt )
		{
			// A line through the point parallel to the top edge, y = s*x + c, meets x = 0 at c.
			float yIntercept = a_pt.Y - Slope() * a_pt.X;

			return yIntercept;
		}

		private float ProjectVertical( PointF a_pt )
		{
			// For side edges: a line through the point along the rotated vertical keeps x + s*y
			// constant, its x-intercept at y = 0.
			float xIntercept = a_pt.X + Slope() * a_pt.Y;

			return xIntercept;
		}

		/// <summary>
		/// Returns the scaled alternate nearest the intercept if less than 30 units away, else the
		/// intercept. Example: alternates 100 and 200 at scale 0.5 with intercept 60 give distances
		/// 10 and 40, so 50 is returned.
		/// </summary>
		private float ClosestAltVertical( float a_intercept )
		{
			float closest = a_intercept;
			float difference = 30f;

			if( null == m_VerticalAlternates )
			{
				return closest;
			}

			foreach( float alt in m_VerticalAlternates )
			{
				float newAlt = (float)alt;
				float diff = (float) Math.Abs( newAlt * m_dScale - a_intercept );
				if ( diff < difference )
				{
					difference = diff;
					closest = (float) ( newAlt * m_dScale );
				}
			}
			return closest;
		}

		/// <summary>
		/// Same search over the horizontal alternates, applied to y-intercepts for the top and
		/// bottom edges.
		/// </summary>
		private float ClosestAltHorizontal( float a_intercept )
		{
			float closest = a_intercept;
			float difference = 30f;

			if( null == m_HorizontalAlternates )
			{
				return closest;
			}

			foreach( float alt in m_HorizontalAlternates )
			{
				float newAlt = (float)alt;
				float diff = (float) Math.Abs( newAlt * m_dScale - a_intercept );
				if ( diff < difference )
				{
					difference = diff;
					closest = (float)( newAlt * m_dScale );
				}
			}
			return closest;
		}

		/// <summary>
		/// Rebuilds hit and paint squares from the grip points, including one for the pivot that
		/// OnPaint does not draw.
		/// </summary>
		private void CreateGripRects()
		{
			m_rectanglefGripTopLeft = this.GripRectFromGripPoint( m_pointfGripTopLeft );
			m_rectanglefGripTop = this.GripRectFromGripPoint( m_pointfGripTop );
			m_rectanglefGripTopRight = this.GripRectFromGripPoint( m_pointfGripTopRight );
			m_rectanglefGripRight = this.GripRectFromGripPoint( m_pointfGripRight );
			m_rectanglefGripBottomRight = this.GripRectFromGripPoint( m_pointfGripBottomRight );
			m_rectanglefGripBottom = this.GripRectFromGripPoint( m_pointfGripBottom );
			m_rectanglefGripBottomLeft = this.GripRectFromGripPoint( m_pointfGripBottomLeft );
			m_rectanglefGripLeft = this.GripRectFromGripPoint( m_pointfGripLeft );
			m_rectanglefGripRotate = this.GripRectFromGripPoint( m_pointfGripRotate );
			m_rectanglefPivot = this.GripRectFromGripPoint( m_pointfPivot );
		} // CreateGripRects()

		/// <summary>
		/// Parent size feeds the max limits, so they are recomputed; the frame itself is not moved.
		/// </summary>
		private void Parent_SizeChanged( object a_objectSender, EventArgs a_eventargs )
		{
			this.CalcLimits();
		} // Parent_SizeChanged

		/// <summary>
		/// Move the frame 
		/// </summary>
		/// <param name="newPoint">new mouse position</param>
		private void Move( PointF newPoint )
		{
			// Min checks run before max checks, so if a max is below its min the max wins.
			// Example: mouse (120,80) with offset (40,0) gives a top-left of (80,80) before
			// clamping.
			m_rectanglef.X = (float) ( newPoint.X - m_pointGrabOffset.X );
			m_rectanglef.Y = (float) ( newPoint.Y - m_pointGrabOffset.Y );

			if ( m_rectanglef.X < m_fMinX)
			{
				m_rectanglef.X = m_fMinX;
			}

			if ( m_rectanglef.X > this.m_fMaxX )
			{
				m_rectanglef.X = this.m_fMaxX;
			}
		
			if ( m_rectanglef.Y < this.m_fMinY )
			{
				m_rectanglef.Y = this.m_fMinY;
			}

			if ( m_rectanglef.Y > this.m_fMaxY )
			{
				m_rectanglef.Y = this.m_fMaxY;
			}

			// The pivot follows the corner, so the rebuilt path turns about the frame's own
			// top-left and the move is a pure translation.
			m_pointfPivot = new PointF( m_rectanglef.X, m_rectanglef.Y );

		} // Move()

		/// <summary>
		/// Rotate the frame
		/// </summary>
		/// <param name="a_iMouseX">mouse x position</param>
		/// <param name="a_iMouseY">mouse y position</param>
		private void Rotate( int a_iMouseX, int a_iMouseY )
		{
			float fAngle;

			// Straight below the pivot is 90 and straight above 270; otherwise atan gives -90 to
			// 90 and 180 is added left of the pivot. Example: pivot (100,100), mouse (200,200)
			// gives 45, and a square's diagonal offset of 45 makes the new angle 0.
			if( a_iMouseX == m_pointfPivot.X )
			{
				if( a_iMouseY > m_pointfPivot.Y )
				{
					fAngle = 90;
				} // if
				else
				{
					fAngle = 270;
				} // else
			} // if
			else
			{
				fAngle = (float) ( 180 / Math.PI * Math.Atan( (double) ( a_iMouseY - m_pointfPivot.Y ) / ( a_iMouseX - m_pointfPivot.X ) ) );
				if( a_iMouseX - m_pointfPivot.X < 0 )
				{
					fAngle += 180;
				} // if
			} // else

			float fNewAngle = fAngle - m_fRotateAngleOffset;

			RotateTo( fNewAngle );
		} // Rotate()

		/// <summary>
		/// Calculate the min and max limits for the frame depending on everything round it
		/// </summary>
		private void CalcLimits()
		{
			// Without a parent the old limits stay.
			if( null == Parent )
			{
				return;
			}

			// Calculate left and top boundaries
			m_fMinX = m_pointfGripTopLeft.X - m_pointfGripBottomLeft.X;
			// Negative offsets are raised to 0. The top-left may come no closer to the left or top
			// edge than the bottom-left lies left of it, or the top-right above it. Example: angle
			// 30 and height 100 put bottom-left 50 left of top-left, so MinX is 50.
			if( m_fMinX < 0 )
			{
				m_fMinX = 0;
			} // if

			m_fMinY = m_pointfGripTopLeft.Y - m_pointfGripTopRight.Y;
			if( m_fMinY < 0 )
			{
				m_fMinY = 0;
			} // if

			// Calculate the right and bottom boundaries
			m_fMaxX = Math.Min( Parent.Width - ( m_pointfGripTopRight.X - m_pointfGripTopLeft.X ), Parent.Width - ( m_pointfGripBottomRight.X - m_pointfGripTopLeft.X ) );
			// Max X and Y leave room for the farther of two corners right of and below the
			// top-left. Example: angle 0, width 100, parent 400 wide gives MaxX 300.
			m_fMaxY = Math.Min( Parent.Height - ( m_pointfGripBottomLeft.Y - m_pointfGripTopLeft.Y ), Parent.Height - ( m_pointfGripBottomRight.Y - m_pointfGripTopLeft.Y ) );

			// This is the maximum width/height when their is no rotation...
			if( m_fAngle == 0 )
			{
				// Unrotated, the resize limits are plain distances to the opposite grip or the
				// parent edge.
				m_fMaxWidthResizeLeft = m_pointfGripRight.X;
				m_fMaxHeightResizeTop = m_pointfGripBottom.Y;
				m_fMaxWidthResizeRight = Parent.Width - m_pointfGripLeft.X;
				m_fMaxHeightResizeBottom = Parent.Height - m_pointfGripTop.Y;
			} // if
			else
			{
				// Rotated, each limit is the smaller of two corner-to-edge distances, each divided
				// by sin or cos to become a length along the frame's side; negative and positive
				// angles use different corners.
				double dCos = Math.Abs( Math.Cos( m_fAngle * Math.PI / 180 ) );
				double dSin = Math.Abs( Math.Sin( m_fAngle * Math.PI / 180 ) );

				if( m_fAngle < 0 )
				{
					m_fMaxHeightResizeTop = (float) ( m_pointfGripBottomRight.Y / dCos );
					m_fMaxHeightResizeTop = (float) Math.Min( m_fMaxHeightResizeTop, m_pointfGripBottomLeft.X / dSin );

					m_fMaxHeightResizeBottom = (float) ( ( Parent.Width - m_pointfGripTopRight.X ) / dSin );
					m_fMaxHeightResizeBottom = (float) Math.Min( m_fMaxHeightResizeBottom, ( Parent.Height - m_pointfGripTopLeft.Y ) / dCos );

					m_fMaxWidthResizeRight = (float) ( m_pointfGripTopLeft.Y / dSin );
					m_fMaxWidthResizeRight = (float) Math.Min( m_fMaxWidthResizeRight, ( Parent.Width - m_pointfGripBottomLeft.X ) / dCos );

					m_fMaxWidthResizeLeft = (float) ( m_pointfGripTopRight.X / dCos );
					m_fMaxWidthResizeLeft = (float) Math.Min( m_fMaxWidthResizeLeft, ( Parent.Height - m_pointfGripBottomRight.Y ) / dSin );
				} // if
				else
				{
					m_fMaxHeightResizeTop = (float) ( ( Parent.Width - m_pointfGripBottomRight.X ) / dSin );
					m_fMaxHeightResizeTop = (float) Math.Min( m_fMaxHeightResizeTop, m_pointfGripBottomLeft.Y / dCos );

					m_fMaxHeightResizeBottom = (float) ( ( Parent.Height - m_pointfGripTopRight.Y ) / dCos );
					m_fMaxHeightResizeBottom = (float) Math.Min( m_fMaxHeightResizeBottom, m_pointfGripTopLeft.X / dSin );

					m_fMaxWidthResizeRight = (float) ( ( Parent.Width - m_pointfGripTopLeft.X ) / dCos );
					m_fMaxWidthResizeRight = (float) Math.Min( m_fMaxWidthResizeRight, ( Parent.Height - m_pointfGripBottomLeft.Y ) / dSin );

					m_fMaxWidthResizeLeft = (float) ( m_pointfGripTopRight.Y / dSin );
					m_fMaxWidthResizeLeft = (float) Math.Min( m_fMaxWidthResizeLeft, m_pointfGripBottomRight.X / dCos );
				} // else

			} // else
		} // CalcLimits()

		/// <summary>
		/// Determine quadrant 
		/// </summary>
		private int QuadrantFromAngle( float a_fAngle )
		{
			// Negative angles are shifted by 360 first, so -30 is quadrant 3; anything left
			// outside 0 to 360 falls through to 0.
			int iQuadMove = 0;
			float fAbsolute = a_fAngle;
			if( fAbsolute < 0 )
			{
				fAbsolute += 360;
			} // if

			if( 0 <= fAbsolute && fAbsolute < 90 )
			{
				iQuadMove = 0;
			} // if
			else if( 90 <= fAbsolute && fAbsolute < 180 )
			{
				iQuadMove = 1;
			} // else if
			else if( 180 <= fAbsolute && fAbsolute < 270 )
			{
				iQuadMove = 2;
			} // else if
			else if( 270 <= fAbsolute && fAbsolute < 360 )
			{
				iQuadMove = 3;
			} // else if

			return iQuadMove;
		} // QuadrantFromAngle()

		/// <summary>
		/// Returns a new path the caller must dispose: the rectangle, each side at least 1, turned
		/// about m_pointfPivot, which need not be its corner. AddRectangle lists location, then
		/// right, bottom-right and bottom-left, so points start in that order.
		/// </summary>
		private GraphicsPath GetRotatedPath( RectangleF a_rectanglef, float a_fAngle )
		{
			if( a_rectanglef.Width < 1 )
			{
				a_rectanglef.Width = 1;
			}
			if( a_rectanglef.Height < 1 )
			{
				a_rectanglef.Height = 1;
			}

			GraphicsPath graphicspathRotatedPath;

			using( Matrix matrixRotate = new Matrix() )
			using( GraphicsPath graphicspath = new GraphicsPath() )
			{
				graphicspath.AddRectangle( a_rectanglef );

				matrixRotate.RotateAt( a_fAngle, m_pointfPivot );
				graphicspath.Transform( matrixRotate );

				// Rotating about its own corner must not move that corner, so the exact pivot
				// replaces the transformed first point.
				if( a_rectanglef.Location == m_pointfPivot )
				{
					PointF[] apointf = new PointF[] { m_pointfPivot, graphicspath.PathPoints[ 1 ], graphicspath.PathPoints[ 2 ], graphicspath.PathPoints[ 3 ] };
					graphicspathRotatedPath = new GraphicsPath( apointf, graphicspath.PathTypes );
				} // if
				else
				{
					// Copies of points and types let the returned path outlive the scratch path
					// disposed here.
					graphicspathRotatedPath = new GraphicsPath( graphicspath.PathPoints, graphicspath.PathTypes );
				} // else
			} // using using

			return graphicspathRotatedPath;
		} // GetRotatedPath()

		private void UpdateFromSelectionBase()
		{
			// An empty rectangle stops here, keeping whatever path and grips exist.
			if( m_rectangle == Rectangle.Empty )
			{
				return;
			}

			// Lets UpdateFromPath keep m_rectangle unless it rederived the geometry, so the
			// caller's whole numbers are not rounded again.
			m_blUpdatingFromSelectionBase = true;

			// Example: (10,20,100,50) at scale 2 gives (20,40,200,100); the pivot is reset to that
			// corner so the path turns about it.
			m_rectanglef = new RectangleF( (float) ( m_rectangle.X * m_dScale ), (float) ( m_rectangle.Y * m_dScale ), (float) ( m_rectangle.Width * m_dScale ), (float) ( m_rectangle.Height * m_dScale ) );
			m_pointfPivot = m_rectanglef.Location;

			this.UpdateFromSelectionUser();

			m_blUpdatingFromSelectionBase = false;
		}

		private void UpdateFromSelectionUser()
		{
			Console.WriteLine("UpdateFromSelectionUser... ");
			m_blUpdatingFromSelectionUser = true;

			if( null != m_graphicspath )
			{
				// Old bounds are read before disposing because Bounds measures the path; that area
				// is invalidated so the old outline and grips are erased.
				Rectangle rectangle = this.Bounds;

				m_graphicspath.Dispose();
				m_graphicspath = null;

				if( null != this.Parent )
				{
					this.Parent.Invalidate( rectangle );
				}
			}

			m_graphicspath = GetRotatedPath( m_rectanglef, m_fAngle );

			// During a rotation only a repaint and notification happen; grips, limits and
			// m_rectangle wait for UpdateFromPath at mouse up or EndRotate.
			if( m_blUserChangingBox && m_changemode == ChangeMode.Rotate )
			{
				this.Invalidate();
				this.NotifyChanged();
			}
			else
			{
				this.UpdateFromPath();
			}

			m_blUpdatingFromSelectionUser = false;
		}

		/// <summary>
		/// Updates the object state depending on the path
		/// </summary>
		private void UpdateFromPath()
		{
			// Reads corners, midpoints, pivot, angle, size and rotate grip back from the path,
			// then grip squares, limits and m_rectangle, and notifies. Needs a non-null path.
			if( m_graphicspath.PointCount == 0 )
			{
				return;
			}

			int iTopLeftIndex;
			bool blDidSomethingChange = false;

			PointF[] apointfPath = m_graphicspath.PathPoints;

			//
			//	Find the top left coordinates
			//
			iTopLeftIndex = -1;
			// The top-left is the first point whose edge to the next goes right at no more than 45
			// degrees. Example: at 60 degrees only the bottom-left to top-left edge qualifies, at
			// -30, so that corner becomes top-left and width and height are exchanged.
			for( int i = 0; i < 4; i++ )
			{
				if( apointfPath[ i ].X < apointfPath[ ( i + 1 ) % 4 ].X )
				{
					double dSlope = ( Math.Atan( (double) ( apointfPath[ ( i + 1 ) % 4 ].Y - apointfPath[ i ].Y ) / ( apointfPath[ ( i + 1 ) % 4 ].X - apointfPath[ i ].X ) ) ) * 180 / Math.PI;
					if( -45 <= dSlope && dSlope <= 45 )
					{
						iTopLeftIndex = i;
						break;
					} // if
				}
			} // for

			// If rounding leaves no qualifying edge, the grips from the previous pass stay.
			if ( iTopLeftIndex == -1 )
			{
				return;
			}

			//
			//	Set the path points thaat are grips
			//
			m_pointfGripTopLeft = apointfPath[ iTopLeftIndex ];
			m_pointfGripTopRight = apointfPath[ iTopLeftIndex = ( iTopLeftIndex + 1 ) % 4 ];
			m_pointfGripBottomRight = apointfPath[ iTopLeftIndex = ( iTopLeftIndex + 1 ) % 4 ];
			m_pointfGripBottomLeft = apointfPath[ iTopLeftIndex = ( iTopLeftIndex + 1 ) % 4 ];

			// Side grips sit at the midpoints of their edges.
			m_pointfGripTop = new PointF( m_pointfGripTopLeft.X + ( m_pointfGripTopRight.X - m_pointfGripTopLeft.X )/2, m_pointfGripTopLeft.Y + ( m_pointfGripTopRight.Y - m_pointfGripTopLeft.Y )/2 );
			m_pointfGripRight = new PointF( m_pointfGripBottomRight.X + ( m_pointfGripTopRight.X - m_pointfGripBottomRight.X )/2, m_pointfGripBottomRight.Y + ( m_pointfGripTopRight.Y - m_pointfGripBottomRight.Y )/2 );
			m_pointfGripBottom = new PointF( m_pointfGripBottomLeft.X + ( m_pointfGripBottomRight.X - m_pointfGripBottomLeft.X )/2, m_pointfGripBottomLeft.Y + ( m_pointfGripBottomRight.Y - m_pointfGripBottomLeft.Y )/2 );
			m_pointfGripLeft = new PointF( m_pointfGripBottomLeft.X + ( m_pointfGripTopLeft.X - m_pointfGripBottomLeft.X )/2, m_pointfGripBottomLeft.Y + ( m_pointfGripTopLeft.Y - m_pointfGripBottomLeft.Y )/2);

			//
			//	Set the pivot to the grip Top Left
			//
			m_pointfPivot = m_pointfGripTopLeft;

			// The corner choice above keeps this run positive and the slope between -45 and 45
			// degrees.
			double	slopeRadians		= Math.Atan( ( m_pointfGripTopRight.Y - m_pointfPivot.Y ) / ( m_pointfGripTopRight.X - m_pointfPivot.X ) );
			float	fSlope				= (float)( ( slopeRadians ) * ( 180 / Math.PI ) );

			// Size and location are reset from the corners when the measured top edge angle
			// differs from m_fAngle by more than 0.01 degree, or outside a user update.
			if ( m_fAngle > fSlope + 0.01 || m_fAngle < fSlope - 0.01 || m_blUpdatingFromSelectionUser == false )
			{
				m_fAngle = fSlope;

				blDidSomethingChange = true;

				m_rectanglef.Width = (float) Math.Sqrt( Math.Pow( m_pointfGripTopRight.X - m_pointfGripTopLeft.X, 2 ) + Math.Pow( m_pointfGripTopRight.Y - m_pointfGripTopLeft.Y, 2 ) );
				m_rectanglef.Height = (float) Math.Sqrt( Math.Pow( m_pointfGripBottomLeft.X - m_pointfGripTopLeft.X, 2 ) + Math.Pow( m_pointfGripBottomLeft.Y - m_pointfGripTopLeft.Y, 2 ) );

				m_rectanglef.Location = m_pointfGripTopLeft;
			} // if

			// The diagonal angle atan(height/width) is added to the frame angle, and the grip sits
			// the diagonal length plus two grip sizes along it. Example: 300 by 400 at angle 0
			// with grip 16 gives about 53.13 degrees and 532, so the grip lands near pivot +
			// (319.2, 425.6).
			m_fRotateAngleOffset = (float)( Math.Atan( m_rectanglef.Height / m_rectanglef.Width ) * (180/Math.PI) );

			double dAngle = ( m_fAngle + m_fRotateAngleOffset ) * Math.PI / 180;
			double dDistancePivotRotate = Math.Sqrt( Math.Pow( m_pointfGripBottomRight.X - m_pointfPivot.X, 2 ) + Math.Pow( m_pointfGripBottomRight.Y - m_pointfPivot.Y, 2 ) );
			dDistancePivotRotate = dDistancePivotRotate + (2 * m_iGripSize ) ;
			m_pointfGripRotate = new PointF( m_pointfPivot.X + (float) ( dDistancePivotRotate * Math.Cos( dAngle ) ), m_pointfPivot.Y + (float) ( dDistancePivotRotate * Math.Sin( dAngle ) ) );

			//
			//	Create the grip rectangles
			//
			this.CreateGripRects();

			//
			//	This Refresh ensures that the grips aren't over drawn
			//
			Refresh();

			//
			//	Calculate the bounds
			//
			this.CalcLimits();

			//
			//	Set m_rectangle to final perimiter
			//
			if( !m_blUpdatingFromSelectionBase || blDidSomethingChange )
			{
				// Unrotated rectangle divided by the scale, floored location and ceiled size, then
				// kept no further left or up than the min limits. Example: (20.6, 40.4, 199.1,
				// 99.9) at scale 2 gives (10,20,100,50).
				m_rectangle = this.GetBoundingRectangle( new RectangleF( (float) ( m_rectanglef.X / m_dScale ), (float) ( m_rectanglef.Y / m_dScale ), (float) ( m_rectanglef.Width / m_dScale ), (float) ( m_rectanglef.Height / m_dScale ) ) );

				if ( m_rectangle.X < m_fMinX / m_dScale )
				{
					m_rectangle.X = (int) Math.Ceiling( m_fMinX / m_dScale );
				}

				if ( m_rectangle.Y < m_fMinY / m_dScale )
				{
					m_rectangle.Y = (int) Math.Ceiling( m_fMinY / m_dScale );
				}
			} // if

			this.NotifyChanged();
		} // UpdateFromPath()

		#region Send update messages

		private void NotifyChanged()
		{
			// Notification is suspended while the scale is being changed.
			if ( m_blNotifyChanged )
			{
				// Rotate is reported as All; other modes, None included, pass through.
				this.OnSelectionChanged( new SelectionChangedEventArgs( m_strID, m_rectangle, m_fAngle, m_changemode == ChangeMode.Rotate ? ChangeMode.All : m_changemode ) );
			}
		} // NotifyChanged()

		#endregion // Send update messages

		private RectangleF GripRectFromGripPoint( PointF a_pointf )
		{
			// The corner sits at the point minus GripSize/2 in integer division, so 16 centres the
			// square exactly and 15 leaves it half a pixel off.
			return ( new RectangleF( a_pointf.X - m_iGripSize/2, a_pointf.Y - m_iGripSize/2, m_iGripSize, m_iGripSize ) );
		} // GripRectFromGripPoint()

		private Rectangle GetBoundingRectangle( RectangleF a_rectanglef )
		{
			// Example: (10.6, 20.2, 99.1, 49.9) gives (10,20,100,50).
			return ( new Rectangle()
			{
				X = (int) Math.Floor( a_rectanglef.X ),
				Y = (int) Math.Floor( a_rectanglef.Y ),
				Height = (int) Math.Ceiling( a_rectanglef.Height ),
				Width = (int) Math.Ceiling( a_rectanglef.Width )
			} );
		}

		#endregion // private methods

		#endregion // Methods

		#region Properties

		#region Public properties

		[Browsable( false )]
		public Rectangle FrameBounds
		{
			get
			{
				// Axis-aligned pixel bounds of the rotated outline, without grips; needs the path
				// to exist.
				return ( this.GetBoundingRectangle( m_graphicspath.GetBounds() ) );
			}
		}

		[Browsable( false )]
		public Rectangle Bounds
		{
			get
			{
				Rectangle rectangle;

				bool blExtendedBottom = false;
				bool blExtendedRight = false;

				// Grows FrameBounds by half a grip plus a pixel on each side, 9 for grip 16, then
				// widens left or right and down one pixel at a time to reach the rotate grip's
				// centre. It then adds half a grip plus a pixel on the side that grew sideways, or
				// on the right, and below if it grew down.
				rectangle = this.FrameBounds;
				rectangle.X -= ( this.m_iGripSize / 2 + 1 );
				rectangle.Y -= ( this.m_iGripSize / 2 + 1 );
				rectangle.Width += ( this.m_iGripSize + 2 );
				rectangle.Height += ( this.m_iGripSize + 2 );

				while( rectangle.X > m_pointfGripRotate.X )
				{
					blExtendedRight = true;
					rectangle.X--;
					rectangle.Width++;
				} // while

				while( rectangle.Right < m_pointfGripRotate.X )
				{
					blExtendedRight = false;
					rectangle.Width++;
				} // while

				while( rectangle.Bottom < m_pointfGripRotate.Y )
				{
					blExtendedBottom = true;
					rectangle.Height++;
				} // while

				if( blExtendedBottom )
				{
					rectangle.Height += ( this.m_iGripSize / 2 + 1 );
				} // if
				if( blExtendedRight )
				{
					rectangle.X -= ( this.m_iGripSize / 2 + 1 );
					rectangle.Width += ( this.m_iGripSize / 2 + 1 );
				} // if
				else
				{
					rectangle.Width += ( this.m_iGripSize / 2 + 1 );
				} // else

				return ( rectangle );
			}
		}

		[Browsable( false )]
		public bool IsUserChanging
		{
			get
			{
				return ( m_blUserChangingBox );
			}
		}

		[Browsable( false )]
		public Control	Parent
		{
			get
			{
				return ( m_controlParent );
			}
			// Moves the SizeChanged subscription from the old parent to the new one, then
			// recomputes limits; a null parent only detaches.
			set
			{
				if( null != m_controlParent )
				{
					m_controlParent.SizeChanged -= new System.EventHandler( this.Parent_SizeChanged );
				}

				m_controlParent = value;

				if( null != m_controlParent )
				{
					m_controlParent.SizeChanged += new System.EventHandler( this.Parent_SizeChanged );
				}

				this.CalcLimits();
			}
		} // Parent

		/// <summary>
		/// Cursor chosen by the last HitTest or DragLowerRight; the frame does not apply it to the
		/// parent itself.
		/// </summary>
		[Browsable( false )]
		public Cursor Cursor
		{
			get
			{
				return ( m_cursor );
			}
		} // Cursor

		[Browsable( false )]
		public bool IsFlipable
		{
			get
			{
				GraphicsPath graphicspathFlipped;

				// Test path with width and height exchanged at the same location and angle, turned
				// about the current pivot.
				RectangleF rectanglefFlipped = new RectangleF( m_rectanglef.Location, new SizeF( m_rectanglef.Height, m_rectanglef.Width ) );

				graphicspathFlipped = GetRotatedPath( rectanglefFlipped, m_fAngle );

				// This checks whether swapping width and height at the current angle would still
				// fit inside the parent. Parent must be set. The test path is disposed once read.
				bool ret = this.Parent.ClientRectangle.Contains( this.GetBoundingRectangle( graphicspathFlipped.GetBounds() ) );
				graphicspathFlipped.Dispose();

				return ( ret );
			} // get
		} // IsFlipable

		public bool AllowRotate
		{
			get
			{
				return ( m_blAllowRotate );
			} // get

			set
			{
				// Repaints so the rotate grip and connector appear or vanish; HitTest reads the
				// flag on its next call.
				if( m_blAllowRotate != value )
				{
					m_blAllowRotate = value;
					this.Invalidate( );
				} // if
			} // set
		} // AllowRotate

		#region Proxy properties of SelectionRectangle

		/// <summary>
		/// Unscaled and unrotated; for a rotated frame its location is the labelled top-left
		/// corner, not the screen bounds.
		/// </summary>
		[Browsable( false )]
		public Rectangle Rectangle
		{
			get
			{
				return ( m_rectangle );
			}
		}

		[Browsable( false )]
		public int Width
		{
			get
			{
				return ( m_rectangle.Width );
			}
			set
			{
				// Equal values return without rebuild or notification; otherwise Right is in place
				// during the rebuild so SelectionChanged reports it. Height, X and Y follow the
				// same pattern with Bottom and Move.
				if( m_rectangle.Width == value )
				{
					return;
				}

				ChangeMode changemodePrevious = m_changemode;
				m_changemode = ChangeMode.Right;
				m_rectangle.Width = value;
				this.UpdateFromSelectionBase();
				m_changemode = changemodePrevious;
			}
		}

		[Browsable( false )]
		public int Height
		{
			get
			{
				return ( m_rectangle.Height );
			}
			set
			{
				if( m_rectangle.Height == value )
				{
					return;
				}

				ChangeMode changemodePrevious = m_changemode;
				m_changemode = ChangeMode.Bottom;
				m_rectangle.Height = value;
				this.UpdateFromSelectionBase();
				m_changemode = changemodePrevious;
			}
		}

		[Browsable( false )]
		public int X
		{
			get
			{
				return ( m_rectangle.X );
			}
			set
			{
				if( m_rectangle.X == value )
				{
					return;
				}

				ChangeMode changemodePrevious = m_changemode;
				m_changemode = ChangeMode.Move;
				m_rectangle.X = value;
				this.UpdateFromSelectionBase();
				m_changemode = changemodePrevious;
			}
		}

		[Browsable( false )]
		public int Y
		{
			get
			{
				return ( m_rectangle.Y );
			}
			set
			{
				if( m_rectangle.Y == value )
				{
					return;
				}

				ChangeMode changemodePrevious = m_changemode;
				m_changemode = ChangeMode.Move;
				m_rectangle.Y = value;
				this.UpdateFromSelectionBase();
				m_changemode = changemodePrevious;
			}
		}

		#endregion // Proxy properties of SelectionRectangle

		/// <summary>
		/// As last set or as rederived by UpdateFromPath, which can differ from the request after
		/// relabelling corners.
		/// </summary>
		[Browsable( false )]
		public float Angle
		{
			get
			{
				return ( m_fAngle );
			}
		}

		/// <summary>
		/// Sent with each SelectionChangedEventArgs this frame raises.
		/// </summary>
		[Browsable( false )]
		public string ID
		{
			get
			{
				return ( m_strID );
			}
			set
			{
				m_strID = value;
			}
		}
		
		[Browsable( false )]
		public int	MinWidth
		{
			set
			{
				// Stored in scaled units: 50 at scale 2 becomes 100; the Scale setter rescales it.
				m_fMinWidth = (float)( value * m_dScale );
			}
		}

		[Browsable( false )]
		public int	MinHeight
		{
			set
			{
				m_fMinHeight = (float)( value * m_dScale );
			}
		}

		[Category( "Appearence" )]
		[Description( "The size of the grip handles" )]
		public int GripSize
		{
			get
			{
				return ( m_iGripSize );
			} // get

			set
			{
				// Only the grip squares are rebuilt here; the rotate grip's distance, which uses
				// the grip size, changes at the next UpdateFromPath.
				if( m_iGripSize != value )
				{
					m_iGripSize = value;
					this.CreateGripRects();
					this.Invalidate();
				} // if
			} // set
		} // GripSize

		[Category( "Appearence" )]
		[Description( "Whether or not to draw the frame around the grips" )]
		public bool DrawFrameAroundGrips
		{
			get
			{
				return ( m_blDrawFrameAroundGrips );
			} // get

			set
			{
				if( m_blDrawFrameAroundGrips != value )
				{
					m_blDrawFrameAroundGrips = value;
					this.Invalidate();
				} // if
			} // set
		} // DrawFrameAroundGrips


		#region Colors

		[Category( "Appearence" )]
		[Description( "The color for the grips that size the box" )]
		public Color GripSizeColor
		{
			get
			{
				return ( m_colorGripSize );
			} // get
			set
			{
				// Each color setter repaints only when the value changes.
				if( m_colorGripSize != value )
				{
					m_colorGripSize = value;
					this.Invalidate();
				} // if
			} // set
		} // GripSizeColor

		[Category( "Appearence" )]
		[Description( "The color for the grip that rotates the box" )]
		public Color GripRotateColor
		{
			get
			{
				return ( m_colorGripRotate );
			}
			set
			{
				if( m_colorGripRotate != value )
				{
					m_colorGripRotate = value;
					this.Invalidate();
				} // if
			} // set
		} // GripRotateColor

		[Category( "Appearence" )]
		[Description( "The color to highlight the rotate grip (between the grip center and the frame outline)" )]
		public Color GripRotateOutlineColor
		{
			get
			{
				return ( m_colorGripRotateOutline );
			}
			set
			{
				if( m_colorGripRotateOutline != value )
				{
					m_colorGripRotateOutline = value;
					this.Invalidate();
				} // if
			} // set
		} // GripRotateOutlineColor

		[Category( "Appearence" )]
		[Description( "The color to highlight the size grips (between the grip center and the frame outline)" )]
		public Color GripSizeOutlineColor
		{
			get
			{
				return ( m_colorGripSizeOutline );
			}
			set
			{
				if( m_colorGripSizeOutline != value )
				{
					m_colorGripSizeOutline = value;
					this.Invalidate();
				} // if
			} // set
		} // GripSizeOutlineColor

		[Category( "Appearence" )]
		[Description( "The color for the border" )]
		public Color BorderColor
		{
			get
			{
				return ( m_colorBorder );
			}
			set
			{
				if( m_colorBorder != value )
				{
					m_colorBorder = value;
					this.Invalidate();
				} // if
			} // set
		} // BorderColor 

		#endregion // Colors

		[Browsable( false )]
		public double Scale
		{
			get
			{
				return ( m_dScale );
			}
			set
			{
				// Mins are rescaled by new over old: 100 at scale 2 becomes 50 at scale 1. The
				// rebuild then rescales m_rectangle into m_rectanglef with notification off, so
				// listeners hear nothing of the scale change.
				if( m_dScale != value )
				{
					m_fMinHeight = (float)( this.m_fMinHeight * ( value / m_dScale ) );
					m_fMinWidth = (float) ( this.m_fMinWidth * ( value / this.m_dScale ) );

					m_dScale = value;

					m_blNotifyChanged = false;
					UpdateFromSelectionBase();
					m_blNotifyChanged = true;
				}
			}
		}

		//
		//	Determines if the frame is currently selected
		//
		public bool IsSelected
		{
			// OnPaint draws grips and the rotate connector only when set; setting it does not
			// repaint.
			set { m_blIsSelected = value; }
			get { return m_blIsSelected; }
		}

		//
		//	This is the outside border for the object in the bordered template
		//
		[Browsable( false )]
		public Rectangle BorderRectangle
		{
			get { return m_BorderRectangle; }
			set { m_BorderRectangle = value; }
		}

		[Browsable( false )]
		public int Index
		{
			get { return m_Idx; }
			set { m_Idx = value; }
		}
		#endregion // Public properties

		#region Private properties

		#endregion // Private properties

		#endregion // Properties

	} // SelectionFrame
}
