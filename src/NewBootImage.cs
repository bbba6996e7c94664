using System.Drawing;

namespace oneganizer
{
    /// <summary>
    /// A picture of the boot menu (background, marker or tile) loaded from an image file.
    /// </summary>
    public class NewBootImage
    {
        private Image image;

        public NewBootImage(string sPath)
        {
            image = Image.FromFile(sPath);
        }

        public Image Image
        {
            get { return image; }
        }

        public int Width
        {
            get { return image.Width; }
        }

        public int Height
        {
            get { return image.Height; }
        }
    }
}
