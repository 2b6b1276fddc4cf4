using System;
using System.Drawing;

namespace PicFind
{
	/// <summary>
	/// Tells the host how a selection frame changed. A frame reports ChangeMode.None only from
	/// OnMouseUp, when a drag or an addition is finished: that is a VERSION change, after which the
	/// host rebuilds its thumbnails. Every other mode is a plain CHANGE.
	/// </summary>
	public class SelectionChangedEventArgs : EventArgs
	{
		public enum change
		{
			CHANGE,
			VERSION
		}

		private change m_change;

		public SelectionChangedEventArgs(string a_strID, Rectangle a_rectangle, float a_fAngle, SelectionFrame.ChangeMode a_changemode)
		{
			m_change = (a_changemode == SelectionFrame.ChangeMode.None) ? change.VERSION : change.CHANGE;
		}

		public change TypeOfChange
		{
			get { return m_change; }
		}
	}
}
