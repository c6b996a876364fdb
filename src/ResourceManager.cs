using System;
using System.Drawing;
using System.IO;

namespace EVVOVIK.ContactXtend
{
	/// <summary>
	/// The plug-ins' images, embedded in this assembly under their file names.
	/// </summary>
	public class ResourceManager
	{
		public static Image GetImage(string name)
		{
			return GetBitmap(name);
		}

		public static Bitmap GetBitmap(string name)
		{
			using (Stream stream = typeof(ResourceManager).Assembly.GetManifestResourceStream(name))
			{
				// The bitmap keeps no hold on the stream once copied.
				return new Bitmap(new Bitmap(stream));
			}
		}
	}
}
