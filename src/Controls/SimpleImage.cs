using QuavoRix.Chart;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;

namespace QuavoRix.Controls
{
    /// <summary>
    /// An embedded image drawn with its top-left pixel colour as transparent.
    /// </summary>
    class SimpleImage
    {
        /// <summary>
        /// ImageAttributes.
        /// </summary>
        private ImageAttributes imageAttr;

        /// <summary>
        /// Image 
        /// </summary>
        private Image img ;
	
        /// <summary>
        /// Rectangle associated with this image.
        /// </summary>
        private Rectangle rc ;
	
        /// <summary>
        /// Loads the image from the embedded resources.
        /// </summary>
        /// <param name="x">X axis position of the image.</param>
        /// <param name="y">Y axis position of the image.</param>
        /// <param name="resourceName">File name of the embedded image.</param>
        public SimpleImage(int x,int y, string resourceName )
        {
           
            //load in resource
            string fullResourceName = "QuavoRix.Images."+resourceName;

            // A missing resource returns a null stream and the Bitmap constructor then throws, so
            // a wrong file name fails at construction.
            img = new System.Drawing.Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(fullResourceName));
            
            imageAttr = new ImageAttributes();
            
            // A second bitmap copy is made only to read the corner pixel and the size; it is
            // disposed once they are read.
            Bitmap bm = new Bitmap(img);
            
            // The top-left pixel colour becomes the transparent colour, so images must use their
            // background colour in that corner.
            System.Drawing.Color transparent = bm.GetPixel(0,0);

            imageAttr.SetColorKey(transparent,transparent);
            
            // Size comes from the image and cannot be changed afterwards; only X and Y are
            // settable.
            rc = new System.Drawing.Rectangle(x,y,bm.Width, bm.Height);
            bm.Dispose();
            
        }
        
        /// <summary>
        /// Sets or gets the X axis position of the image.
        /// </summary>
        public int X
        {
            get
            {
                return rc.X;
            }
            set
            {
                rc.X = value;
            }
        }
        
        /// <summary>
        /// Sets or gets the Y axis position of the image.
        /// </summary>
        public int Y
        {
            get
            {
                return rc.Y;
            }
            set
            {
                rc.Y = value;
            }
        }
        
        /// <summary>
        /// Retrieves the height of the image.
        /// </summary>
        public int Height
        {
            get
            {
                return rc.Height;
            }
        }
        
        /// <summary>
        /// Retrieves the width of the image.
        /// </summary>
        public int Width
        {
            get
            {
                return rc.Width;
            }
        }

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="gr">Graphics object.</param>
        public void Draw(Graphics gr)
        {
            // Draws at the image's own size, using the colour key so every pixel matching the
            // corner colour is skipped.
            gr.DrawImage(img,rc,0,0,rc.Width, rc.Height, System.Drawing.GraphicsUnit.Pixel, imageAttr);
        }

    }
}
