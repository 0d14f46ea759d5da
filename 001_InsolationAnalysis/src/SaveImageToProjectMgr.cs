using System;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    /// <summary>
    /// Holds one ImageExportOptions that the dialog, the name checks, the size estimate and the
    /// final save all share and mutate. Any call here can change ViewName, Zoom, PixelSize or
    /// ImageResolution that a later call relies on.
    /// </summary>
    public class SaveImageToProjectMgr
    {
        /// <summary>
        /// The image export options
        /// </summary>
        private ImageExportOptions m_ImageExportOptions = null;

        /// <summary>
        /// The last image resolution and size options for screen
        /// </summary>
        private int m_LastPixelSize = 0;
        /// <summary>
        /// Cache of the last screen-mode estimate, valid only while PixelSize still equals
        /// m_LastPixelSize. Both start at zero and null, so an export with PixelSize 0 before any
        /// estimate would hand back a null size info.
        /// </summary>
        private ImageSizeInfo m_LastImageSizeInfoForScreen = null;

        /// <summary>
        /// The last image resolution and size options for printer
        /// </summary>
        private ImageSizeInfo m_LastImageSizeInfoForPrinter = null;

        /// <summary>
        /// The prefix of the image name
        /// </summary>
        private string m_ImageNamePrefix = Resources.ImagePrefix;

        /// <summary>
        /// The constructor
        /// </summary>
        public SaveImageToProjectMgr()
        {
            // Both file types are set to PNG, so every view type is exported as PNG. This matches
            // the temp file name used in GetImageSizeInfo.
            m_ImageExportOptions = new ImageExportOptions();
            m_ImageExportOptions.ShouldCreateWebSite = false;
            // Only the visible region of the current view is exported, so the snapshot matches
            // what is on screen.
            m_ImageExportOptions.ExportRange = ExportRange.VisibleRegionOfCurrentView;
            m_ImageExportOptions.ShadowViewsFileType = ImageFileType.PNG;
            m_ImageExportOptions.HLRandWFViewsFileType = ImageFileType.PNG;
        }

        /// <summary>
        /// Set the printer option of image resolution and size
        /// </summary>
        /// <param name="imageResolution">The image resolution</param>
        public void SetResolutionAsPrinterOption(ImageResolution imageResolution)
        {
            // Printer mode fixes the zoom at 100 percent, so the output size depends only on the
            // chosen resolution.
            m_ImageExportOptions.ZoomType = ZoomFitType.Zoom;
            m_ImageExportOptions.Zoom = 100;
            m_ImageExportOptions.ImageResolution = imageResolution;
        }

        /// <summary>
        /// Set the screen option of image resolution and size
        /// </summary>
        /// <param name="viewWidth">The view width</param>
        /// <param name="viewHeight">The view height</param>
        public void SetResolutionAsScreenOption(int viewWidth, int viewHeight)
        {
            // Screen mode fits the image to a pixel size along the longer side of the view, so the
            // export keeps the view's on-screen proportions. On a tie the height and vertical fit
            // are used.
            m_ImageExportOptions.ZoomType = ZoomFitType.FitToPage;
            m_ImageExportOptions.Zoom = 1;
            if (viewWidth > viewHeight)
            {
                m_ImageExportOptions.PixelSize = viewWidth;
                m_ImageExportOptions.FitDirection = FitDirectionType.Horizontal;
            }
            else
            {
                m_ImageExportOptions.PixelSize = viewHeight;
                m_ImageExportOptions.FitDirection = FitDirectionType.Vertical;
            }
        }

        /// <summary>
        /// Save image to project
        /// </summary>
        /// <param name="doc">The Revit document</param>
        public void SaveToProject(Document doc)
        {
            //Show the Dialog for saving image
            FormSaveImageToProject saveImageToProjectForm = new FormSaveImageToProject(doc, this);
            // The dialog works on this same instance through the constructor argument, so the name
            // and resolution it picks are already in m_ImageExportOptions when it closes.
            if (saveImageToProjectForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The options are checked again before raising the event, because the dialog may
                // have left a name or setting that Revit rejects. If the check fails, the save is
                // skipped without any message.
                if (ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc))
                {
                    InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
                    // The save runs through the external event, since Revit document changes are
                    // not allowed from a modal form callback.
                    model.ExternalEventMgr.Raise(ExternalEventTaskType.SaveImageToProject, doc, m_ImageExportOptions);
                }
            }
        }

        /// <summary>
        /// Return the image export options
        /// </summary>
        public ImageExportOptions ImageExportOptions
        {
            get { return m_ImageExportOptions; }
        }

        /// <summary>
        /// Get valid image view name
        /// </summary>
        /// <param name="doc">The Revit document</param>
        /// <returns>A valid image view name</returns>
        public string GetValidImageViewName(Document doc)
        {
            // Tries prefix_1, prefix_2 and so on until Revit accepts the name. The first free
            // suffix is left in ViewName as a side effect. The loop ends only when some name
            // passes, so any cause of rejection other than a taken name would keep it looping.
            int index = 1;
            m_ImageExportOptions.ViewName = m_ImageNamePrefix + "_" + index.ToString();
            while (!ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc))
            {
                index++;
                m_ImageExportOptions.ViewName = m_ImageNamePrefix + "_" + index.ToString();
            }

            return m_ImageExportOptions.ViewName;
        }

        /// <summary>
        /// To verify whether the image view name is valid
        /// </summary>
        /// <param name="doc">The Revit document</param>
        /// <param name="imageViewName">The image view name</param>
        /// <returns>True if valid.Otherwise,return false.</returns>
        public bool IsValidImageViewName(Document doc, string imageViewName)
        {
            // Overwrites the shared ViewName even when the name is rejected. Callers must set a
            // valid name before SaveToProject.
            m_ImageExportOptions.ViewName = imageViewName;
            return ImageExportOptions.IsValidForSaveToProjectAsImage(m_ImageExportOptions, doc);
        }

        /// <summary>
        /// Get size info of the output image
        /// </summary>
        /// <param name="doc">The Revit document</param>
        /// <param name="imageSizeInfo">The image size info</param>
        /// <returns>True if succeed,otherwise return false </returns>
        public bool GetImageSizeInfo(Document doc, out ImageSizeInfo imageSizeInfo)
        {
            imageSizeInfo = new ImageSizeInfo();

            // The printer cache is measured at DPI_72. Each step up doubles the linear size
            // relative to 72, for example 150 DPI gives 2 and 600 DPI gives 8. Memory scales with
            // the square, so at 300 DPI it is 16 times larger.
            double scaleForLargerImageResolution = 1;

            if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_150)
            {
                scaleForLargerImageResolution = 2;
            }
            else if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_300)
            {
                scaleForLargerImageResolution = 4;
            }
            else if (m_ImageExportOptions.ImageResolution == ImageResolution.DPI_600)
            {
                scaleForLargerImageResolution = 8;
            }

            //Check whether the zoom type is FitToPage
            if (m_ImageExportOptions.ZoomType == ZoomFitType.FitToPage)
            {
                //Check whether the pixel size is changed
                if (m_LastPixelSize == m_ImageExportOptions.PixelSize)
                {
                    // Reuses the cached result only when PixelSize has not changed since the last
                    // screen export. This avoids a slow export for every dialog refresh.
                    imageSizeInfo = m_LastImageSizeInfoForScreen;
                    return true;
                }
            }
            else
            {
                if (m_LastImageSizeInfoForPrinter != null)
                {
                    imageSizeInfo.Width = (int)(m_LastImageSizeInfoForPrinter.Width * scaleForLargerImageResolution);
                    imageSizeInfo.Height = (int)(m_LastImageSizeInfoForPrinter.Height * scaleForLargerImageResolution);
                    // The uncompressed size grows with area, so the scale is applied twice. For
                    // example, 1000 KB measured at 72 DPI becomes 4000 KB at 150 DPI.
                    imageSizeInfo.UnCompressedImageSize = (ulong)(Math.Round(m_LastImageSizeInfoForPrinter.UnCompressedImageSize * scaleForLargerImageResolution * scaleForLargerImageResolution));
                    return true;
                }
            }

            int scaleFactorForRealSizeImage = 1;
            int pixelSize = 0;
            //Change zoom factor to 50%
            if (m_ImageExportOptions.ZoomType == ZoomFitType.Zoom)
            {
                // Exports at 2 percent zoom and 72 DPI so the probe export stays small, then
                // multiplies by 100/2 = 50 to estimate full size. This leaves the shared options
                // at Zoom 2 and DPI_72, so SetResolutionAsPrinterOption must run again before a
                // real save.
                m_ImageExportOptions.Zoom = 2;
                scaleFactorForRealSizeImage = 100 / m_ImageExportOptions.Zoom;
                m_ImageExportOptions.ImageResolution = ImageResolution.DPI_72;
            }
            else
            {
                m_ImageExportOptions.Zoom = 1;
                // The requested pixel size is kept for the cache key before it is halved for a
                // faster probe. The measured image is doubled back afterwards. PixelSize stays
                // halved in the shared options.
                pixelSize = m_ImageExportOptions.PixelSize;
                m_ImageExportOptions.PixelSize = m_ImageExportOptions.PixelSize / 2;
                scaleFactorForRealSizeImage = 2;
            }

            // A fixed temp name means a stale file from an earlier run would be read as this
            // export's result, so it is deleted first.
            m_ImageExportOptions.FilePath = Path.GetTempPath() + "InsolationTempImage.PNG";
            if (File.Exists(m_ImageExportOptions.FilePath))
            {
                File.Delete(m_ImageExportOptions.FilePath);
            }

            // If Revit writes no file, the check below leaves isSucceed false.
            doc.ExportImage(m_ImageExportOptions);

            // Get output image size
            bool isSucceed = false;

            if (File.Exists(m_ImageExportOptions.FilePath))
            {
                try
                {
                    // Image.FromFile locks the file until the image is disposed, so Dispose must
                    // come before the File.Delete in the finally block. If an exception occurs
                    // first, the image is still open when Delete runs.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(m_ImageExportOptions.FilePath);
                    imageSizeInfo.Width = img.Width * scaleFactorForRealSizeImage;
                    imageSizeInfo.Height = img.Height * scaleFactorForRealSizeImage;
                    // Assumes 3 bytes per pixel (24-bit RGB), converted to KB. For example, a
                    // 400×300 probe at factor 2 gives 400·300·3·4/1024 ≈ 1406 KB.
                    imageSizeInfo.UnCompressedImageSize = (ulong)(Math.Round((double)img.Width * (double)img.Height * 3 * scaleFactorForRealSizeImage * scaleFactorForRealSizeImage / 1024));
                    if (m_ImageExportOptions.ZoomType == ZoomFitType.Zoom)
                    {
                        m_LastImageSizeInfoForPrinter = imageSizeInfo;
                    }
                    else
                    {
                        m_LastPixelSize = pixelSize;
                        m_LastImageSizeInfoForScreen = imageSizeInfo;
                    }
                    img.Dispose();
                    isSucceed = true;
                }
                finally
                {
                    File.Delete(m_ImageExportOptions.FilePath);
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// Reset the cache for image
        /// </summary>
        public void ResetCache()
        {
            // Call this whenever the view or model changes, so the next estimate does a fresh
            // export instead of using a stale cached size.
            m_LastPixelSize = 0;
            m_LastImageSizeInfoForScreen = null;
            m_LastImageSizeInfoForPrinter = null;
        }
    }
}
