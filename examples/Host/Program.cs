// The example host: the host program's part and no more. It creates the plug-ins, shows their
// settings panels, "finds" the windows of the RegWin XML file named on its command line, shows
// their fields, and shows the alerts the plug-ins add and the notifications they post.
using System;
using System.Windows.Forms;

namespace ExampleHost
{
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new HostForm(args.Length > 0 ? args[0] : null));
		}
	}
}
