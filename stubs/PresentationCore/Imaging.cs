// Stand-in for the WPF imaging types the ribbon code uses (PresentationCore): a bitmap source made from a GDI bitmap.
using System;
using System.Windows.Media.Imaging;

namespace System.Windows.Media
{
    public abstract class ImageSource
    {
        public abstract double Width { get; }
        public abstract double Height { get; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSizeOptions
    {
        private BitmapSizeOptions() { }
        public static BitmapSizeOptions FromEmptyOptions() => new BitmapSizeOptions();
    }

    /// <summary>A copy of a GDI bitmap's pixels.</summary>
    public class BitmapSource : ImageSource
    {
        internal BitmapSource(System.Drawing.Bitmap bitmap) { Bitmap = bitmap; }
        public System.Drawing.Bitmap Bitmap { get; }
        public int PixelWidth => Bitmap.Width;
        public int PixelHeight => Bitmap.Height;
        public override double Width => PixelWidth;
        public override double Height => PixelHeight;
    }
}

namespace System.Windows.Interop
{
    public static class Imaging
    {
        /// <summary>Copies the bitmap behind the handle (the source rectangle when it is not empty).</summary>
        public static BitmapSource CreateBitmapSourceFromHBitmap(IntPtr bitmap, IntPtr palette, Int32Rect sourceRect, BitmapSizeOptions sizeOptions)
        {
            using (var image = System.Drawing.Image.FromHbitmap(bitmap))
            {
                var rect = sourceRect.IsEmpty ? new System.Drawing.Rectangle(0, 0, image.Width, image.Height)
                    : new System.Drawing.Rectangle(sourceRect.X, sourceRect.Y, sourceRect.Width, sourceRect.Height);
                return new BitmapSource(image.Clone(rect, image.PixelFormat));
            }
        }
    }
}
