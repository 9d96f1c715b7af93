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
                base.Image = value;
                if (ImageChanged != null)
                {
                    ImageChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
