namespace InsolationAnalysis
{
    /// <summary>
    /// helper class that stores the information about a image
    /// </summary>
    public class ImageSizeInfo
    {
        public int Width;
        public int Height;
        public ulong UnCompressedImageSize;
    }
}
