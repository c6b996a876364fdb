using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RatchetSoft.Extension;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// What the tests share: the host's part (windows loaded from RegWin XML, the windows found),
	/// finding a control inside an alert or panel, and the addresses the browser stand-in saw.
	/// </summary>
	public static class Helpers
	{
		public static RegWinDescriptor LoadRegWin(string snippetsXml)
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "<RegWins><RegWin Key='test' Title='Test'>" + snippetsXml + "</RegWin></RegWins>");
			PlugInControl.AppspaceDescriptors.Load(file);
			File.Delete(file);
			return PlugInControl.AppspaceDescriptors.GetRegWinByKey("test");
		}

		public static string Snippet(string id, string value, string claimKey, string attributes)
		{
			return string.Format("<Snippet Key='{0}' ID='{0}' Value='{1}'><Claim Key='{2}' {3} /></Snippet>", id, value, claimKey, attributes);
		}

		public static T Find<T>(Control root, string name) where T : Control
		{
			foreach (Control control in root.Controls)
			{
				if (control is T && (name == null || control.Name == name))
					return (T)control;
				T found = Find<T>(control, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// The value shown for an output caption in an alert's requestor.
		/// </summary>
		public static string Shown(Control alert, string caption)
		{
			Label value = Find<Label>(alert, caption);
			return value == null ? null : value.Text;
		}

		/// <summary>
		/// Raises a control's event as the user's action would, e.g. "OnClick" or "OnLeave".
		/// </summary>
		public static void Raise(Control control, string method)
		{
			Raise(control, method, EventArgs.Empty);
		}

		public static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(control, new object[] { e });
		}

		public static void ClickLink(LinkLabel link)
		{
			Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
		}

		public static void WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 100 && !condition(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(condition());
		}

		/// <summary>
		/// While the modal listing selector runs (BGL's or RSL's), a timer runs act on it once its
		/// search is done; act ends with the click that closes it. A selector whose search is not
		/// done within 10 seconds, or that act fails on, is closed.
		/// </summary>
		public static void InSelector(Action<Form> act)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			DateTime end = DateTime.Now.AddSeconds(10);
			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form selector = Application.OpenForms["ListingSelectorForm"];
				bool done = selector != null && selector.Visible
					&& (Find<StatusBar>(selector, null).Panels["Message"].Text.Length > 0 || !Find<Control>(selector, "gridEX1").Visible);
				if (!done && DateTime.Now < end)
					return;
				timer.Dispose();
				try
				{
					if (done)
						act(selector);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
				}
				if (selector != null && selector.Visible)
					selector.Close();
			};
			timer.Start();
		}

		/// <summary>
		/// Points the browser stand-in at a new log and returns its path.
		/// </summary>
		public static string NewBrowserLog()
		{
			string log = Path.GetTempFileName();
			File.Delete(log);
			Environment.SetEnvironmentVariable("BROWSER_STANDIN_LOG", log);
			return log;
		}

		public static string BrowserOpened(string log)
		{
			WaitFor(() => File.Exists(log) && File.ReadAllText(log).Length > 0);
			return File.ReadAllText(log).Trim();
		}
	}
}
