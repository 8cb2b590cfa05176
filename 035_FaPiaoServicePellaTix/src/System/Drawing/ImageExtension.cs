/*
 * Extension methods that Base64-encode an Image by saving it into an in-memory stream, either in a
 * chosen format or in the image's own RawFormat.
 */
using System.Drawing;

namespace System.Drawing
{
    public static class ImageExtension
    {
        public static string ToBase64String(this Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                image.Save(stream, format);
                var bytes = new byte[stream.Length];
                // Saving leaves the stream positioned at its end, so it is rewound before the
                // bytes are read out.
                stream.Position = 0;
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();
                return Convert.ToBase64String(bytes);
            }
        }

        public static string ToBase64String(this Image image)
        {
            return ToBase64String(image, image.RawFormat);
        }
    }
}
