/*
 * Holds an integer width and height, passed to the constructor height first.
 */
namespace FenroNia
{
    public class Size
    {
        public int Height;
        public int Width;

        public Size(int height, int width)
        {
            this.Height = height;
            this.Width = width;
        }
    }
}
