/*
 * Two comparers put SelectionFrame objects in ascending order, one by Y and one by Index. They
 * implement the non-generic IComparer explicitly, so they are used through that interface, for
 * example by ArrayList.Sort.
 */
using System;
using System.Windows.Forms;

namespace PicFind {
    public class CompareSelectionFrameByVerticalPosition : System.Collections.IComparer {
        int System.Collections.IComparer.Compare(object A, object B) {
            // Both arguments must be SelectionFrame instances, because any other object becomes
            // null here.
            SelectionFrame selectionFrame = A as SelectionFrame;
            SelectionFrame selectionFrame2 = B as SelectionFrame;

            // This returns 1, 0 or -1, so a frame with Y 40 sorts after a frame with Y 10.
            if (selectionFrame.Y > selectionFrame2.Y)
                return 1;

            if (selectionFrame.Y == selectionFrame2.Y)
                return 0;
            else
                return -1;
        }
    }

    public class CompareSelectionFrameByIndex : System.Collections.IComparer {
        int System.Collections.IComparer.Compare(object A, object B) {
            // The same rule applies here: both arguments must be SelectionFrame instances.
            SelectionFrame selectionFrame = A as SelectionFrame;
            SelectionFrame selectionFrame2 = B as SelectionFrame;

            // Frames with equal Index values compare as 0, so the sort may leave them in either
            // order.
            if (selectionFrame.Index > selectionFrame2.Index)
                return 1;

            if (selectionFrame.Index == selectionFrame2.Index)
                return 0;
            else
                return -1;
        }
    }
}
