using System;
using System.Drawing;
using System.Windows.Forms;

namespace StickyNotes
{
    public class NotifyingPictureBox : PictureBox
    {
        public event EventHandler ImageChanged;

        public new Image Image
        {
            get { return base.Image; }
            set
            {
                Image previous = base.Image;
                base.Image = value;
                // The box owns its picture: the one it drops is released, so its file isn't held.
                if (previous != null && previous != value)
                {
                    previous.Dispose();
                }
                if (ImageChanged != null)
                {
                    ImageChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
