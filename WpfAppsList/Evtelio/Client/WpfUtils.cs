/*
 * Encodes a WinForms image as in-memory PNG and decodes it as a WPF bitmap.
 */
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evtelio.Client
{
	public static class WpfUtils
	{
		/// <summary>A WinForms image as a WPF image source; null for null.</summary>
		public static ImageSource SystemDrawingImageToSystemWindowsMediaImageSource(System.Drawing.Image image)
		{
			if (image == null)
				return null;
			MemoryStream ms = new MemoryStream();
			image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			ms.Seek(0, SeekOrigin.Begin);
			BitmapImage bmp = new BitmapImage();
			bmp.BeginInit();
			// OnLoad decodes the whole stream during EndInit, so the bitmap no longer needs it.
			bmp.CacheOption = BitmapCacheOption.OnLoad;
			bmp.StreamSource = ms;
			bmp.EndInit();
			// Frozen, it can be used from any thread.
			bmp.Freeze();
			return bmp;
		}
	}
}
