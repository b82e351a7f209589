using System;

using System.Drawing;
using System.Windows.Forms;
using ImageUtilities;
using System.Drawing.Imaging;
using System.IO;


namespace ImageViewer
{
    /// <summary>
    /// hilfreiche Funktionen
    /// </summary>
    static public class Utils
    {
        /// <summary>
        /// Bildgrößenanpassung an den Zoom
        /// </summary>
        /// <param name="src"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        public static Rectangle AdjustRectangle(RectangleF src, ImageBox.ImageBox box)
        {
            Rectangle result = new Rectangle();

            // Zoom is a percentage: source point 50 at zoom 200 gives 100 view pixels.
            float x2 = src.X * box.Zoom / 100;
            float y2 = src.Y * box.Zoom / 100;
            Rectangle sourceRegion = box.GetSourceImageRegion();
            Rectangle viewPort = box.GetImageViewPort();
            // View position = viewport origin - scrolled source offset * zoom + scaled point. With
            // viewport X 10, source X 20, zoom 200 and point 50 this gives 10 - 40 + 100 = 70.
            result.X = (int)(viewPort.X - sourceRegion.X * box.Zoom / 100 + x2);
            result.Y = (int)(viewPort.Y - sourceRegion.Y * box.Zoom / 100 + y2);
            float w = (src.Width * box.Zoom) / 100F;
            float h = (src.Height * box.Zoom) / 100F;
            // Casting truncates, so fractional sizes round toward zero.
            result.Width = (int)w;
            result.Height = (int)h;
            return result;
        }


        /// <summary>
        /// Anpassen der Position an den Zoom für mousedown
        /// </summary>
        /// <param name="X"></param>
        ///<param name="Y"></param>
        ///<param name="imageBox"></param>
        /// <returns></returns>
        public static Point AdjustMousePosition(int X, int Y, ImageBox.ImageBox imageBox)
        {
            Point sourceP = new Point(X, Y);
            return AdjustMousePosition(sourceP, imageBox);
        }
        /// <summary>
        /// Anpassen der Position an den Zoom
        /// </summary>
        /// <param name="e"></param>
        ///<param name="imageBox"></param>
        /// <returns></returns>
        public static Point AdjustMousePosition(Point e, ImageBox.ImageBox imageBox)
        {
            // Inverse of AdjustRectangle: view pixel back to image pixel. A zoom of 0 divides by
            // zero, giving infinity or NaN.
            int zoom = imageBox.Zoom;
            Rectangle sourceRegion = imageBox.GetSourceImageRegion();
            Rectangle viewPort = imageBox.GetImageViewPort();


            float offsetX = sourceRegion.X * -1;
            float offsetY = sourceRegion.Y * -1;

            // The source offset is negated and scaled, so subtracting it below adds the scrolled
            // distance back in view pixels.
            offsetX = (offsetX * zoom) / 100.0F;
            offsetY = (offsetY * zoom) / 100.0F;

            float X = e.X - offsetX;
            float Y = e.Y - offsetY;

            X -= viewPort.X;
            Y -= viewPort.Y;


            // For example, at zoom 200, viewport X 10, source X 20 and mouse X 70: 70 + 40 - 10 =
            // 100, and 100 * 100 / 200 = 50. Multiplying first keeps whole pixels exact.
            float x2 = (X * 100.0F) / zoom;
            float y2 = (Y * 100.0F) / zoom;

            return new Point((int)x2, (int)y2);


        }





        /// <summary>
        /// Image aus String holen, erstellen
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public static Image GetImageFromString(string base64String)
        {
            // Reverses the {{EQUAL}} escape that GetStringFromImage writes for ini files; invalid
            // Base64 throws FormatException.
            if (base64String.Contains("{{EQUAL}}")) base64String = base64String.Replace("{{EQUAL}}", "=");
            byte[] imageBytes = Convert.FromBase64String(base64String);
            if (imageBytes != null)
            {
                ImageConverter converter = new ImageConverter();
                return converter.ConvertFrom(imageBytes) as Image;
            }
            return null;
        }

        /// <summary>
        /// Image in string konvertieren
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string GetStringFromImage(Image image, bool iniSave)
        {
            if (image != null)
            {
                ImageConverter cnv = new System.Drawing.ImageConverter();
                byte[] imageBytes = (byte[])cnv.ConvertTo(image, typeof(byte[]));
                string base64String = Convert.ToBase64String(imageBytes, Base64FormattingOptions.None);
                // '=' padding is escaped because an ini file uses '=' to separate key and value.
                if (iniSave == true) base64String = base64String.Replace("=", "{{EQUAL}}");
                return base64String;
            }
            return null;
        }


        /// <summary>
        /// Hash erstellen
        /// </summary>
        /// <returns></returns>

        public static string CreateHash()
        {
            // A new random GUID in its default hyphenated form; it is unique, not a hash of any
            // content.
            return string.Format("{0}", Guid.NewGuid());
        }

        /// <summary>
        /// Bilddatei speichern
        /// </summary>
        /// <param name="file"></param>
        /// <param name="image"></param>
        public static void SaveImage(string file, System.Drawing.Image image)
        {
            FileInfo f = new FileInfo(file);
            // Other extensions are silently not saved, and the check ignores case.
            if (f.Extension.ToLower() == ".jpg" || f.Extension.ToLower() == ".jpeg") image.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
            if (f.Extension.ToLower() == ".png") image.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            if (f.Extension.ToLower() == ".gif") image.Save(file, System.Drawing.Imaging.ImageFormat.Gif);
        }
    }

    /// <summary>
    /// Stellt die Daten zur verfügung 
    /// </summary>
    public class RatioData
    {
        public double r_width = 0;
        public double r_height = 0;
    }

}
