/*
 * Turns Icon and Bitmap images into COM IPictureDisp objects. It subclasses AxHost only to reach
 * AxHost's protected static GetIPictureDispFromPicture helper, and any conversion failure is
 * written to the add-in log.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using stdole;
using SelleNo.Outlook;

namespace PrivoLor.Utils
{
    public sealed class ConvertImage : AxHost
    {
        /// <summary>
        /// The private constructor passes a null class id to AxHost and stops instances from being
        /// made outside the class, so only the static members are used.
        /// </summary>
        private ConvertImage() : base(null) { }

        static IPictureDisp Convert(Image image)
        {
            return (IPictureDisp)GetIPictureDispFromPicture(image);
        }

        /// <summary>
        /// Gets the image from given resource data.
        /// </summary>
        public static IPictureDisp GetImage(Icon icon)
        {
            // Adding the icon to an ImageList lets it be read back as an Image, which is the type
            // Convert accepts; the list is disposed once the picture has been produced.
            using (ImageList imageList = new ImageList())
            {
                imageList.Images.Add(icon);
                return Convert(imageList.Images[0]);
            }
        }
        public static IPictureDisp GetImage(Bitmap resourceImage)
        {
            
            IPictureDisp image = null;
            MemoryStream outStream = null;

            try
            {
                outStream = new MemoryStream();
                // The bitmap is written to a PNG stream and reloaded from it before conversion. On
                // any exception the error is logged and null is returned instead of throwing.
                resourceImage.Save(outStream, ImageFormat.Png);
                using (Image tempImage = Image.FromStream(outStream))
                    image = Convert(tempImage);
            }
            catch (Exception e)
            {
                TBOutlookAddInErrors.WriteToLog(e);
            }
            finally
            {
                if (outStream != null)
                    outStream.Close();
            }

            return image;
        }
    }
}
