using System.Drawing;
using System.Windows.Forms;

namespace QuavoRix.Controls
{
    /// <summary>
    /// An embedded image drawn by its owner control and hit-tested against the rectangle it was
    /// last drawn in.
    /// </summary>
    class ImageButton
    {
        public delegate void OnClick();
        public event OnClick onClick;

        /// <summary>
        /// The control to repaint after a click; null when the caller repaints itself.
        /// </summary>
        private Control parent;
        private SimpleImage simpleImage;
        private Rectangle rect;

        public ImageButton(Control parent, string imageName)
        {
            this.parent = parent;
            simpleImage = new SimpleImage(0, 0, imageName);
        }

        public SimpleImage SimpleImage
        {
            get { return simpleImage; }
        }

        public void Draw(Graphics gr, Rectangle rect)
        {
            this.rect = rect;
            simpleImage.X = rect.X;
            simpleImage.Y = rect.Y;
            simpleImage.Draw(gr);
        }

        /// <summary>
        /// Raises onClick when the point lies in the last drawn rectangle.
        /// </summary>
        public bool Test(Point point)
        {
            if (!rect.Contains(point))
                return false;
            if (parent != null)
                parent.Invalidate();
            if (onClick != null)
                onClick();
            return true;
        }
    }
}
