using System;
using System.Diagnostics;

namespace EVVOVIK.ContactXtend
{
	/// <summary>
	/// Opens addresses in the default browser.
	/// </summary>
	public class Browser
	{
		public const string STRIKEIRONHOME = "http://www.strikeiron.com";

		public static void Open(string url)
		{
			// Mono on Linux and Unix has no shell to open addresses: xdg-open does it there.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				Process.Start("xdg-open", "\"" + url + "\"");
			else
				Process.Start(url);
		}

		public static void OpenStrikeIronHome()
		{
			Open(STRIKEIRONHOME);
		}
	}
}
