// Stand-in for the host SDK's plug-in base class: the plug-in's settings panel, its alerts,
// the windows the host found and the host's settings service.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace RatchetSoft.Extension
{
	public class AlertControlCollection : CollectionBase
	{
		public event EventHandler Added;
		public event EventHandler Removed;

		public void Add(AlertControl alertControl)
		{
			List.Add(alertControl);
			if (Added != null)
				Added(alertControl, EventArgs.Empty);
		}

		public void Remove(AlertControl alertControl)
		{
			if (!List.Contains(alertControl))
				return;
			List.Remove(alertControl);
			if (Removed != null)
				Removed(alertControl, EventArgs.Empty);
		}

		public AlertControl this[int index]
		{
			get { return (AlertControl)List[index]; }
		}
	}

	public class PlugInControl : UserControl
	{
		public const string LOOKUPCONTROLCHOICEMANUAL = "Manually Lookup";

		private static AppspaceDescriptors _appspaceDescriptors = new AppspaceDescriptors();
		private static AppspaceService _appspaceService = new AppspaceService();

		private string _groupCaption;
		private string _caption;
		private string _key;
		private Image _image;
		private AlertControlCollection _alertControls = new AlertControlCollection();

		public static AppspaceDescriptors AppspaceDescriptors
		{
			get { return _appspaceDescriptors; }
		}

		public static AppspaceService AppspaceService
		{
			get { return _appspaceService; }
		}

		/// <summary>
		/// Puts the text into the window field behind the snippet key.
		/// </summary>
		public static void Paste(string snippetKey, string text, TimeSpan timeout)
		{
			SnippetDescriptor snippet = _appspaceDescriptors.GetSnippetByKey(snippetKey);
			if (snippet != null)
				snippet.Value = text;
		}

		public string GroupCaption
		{
			get { return _groupCaption; }
			set { _groupCaption = value; }
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}

		public AlertControlCollection AlertControls
		{
			get { return _alertControls; }
		}

		/// <summary>
		/// The host calls this when a registered window appears.
		/// </summary>
		public void RegWinFound(string key)
		{
			OnRegWinFound(key);
		}

		protected virtual void OnRegWinFound(string key)
		{
		}

		/// <summary>
		/// The host enables and disables a plug-in through its own Enabled. The window its panel
		/// sits in being disabled (Mono does that to the owner of a modal dialog) is not that, so
		/// it raises no EnabledChanged here.
		/// </summary>
		protected override void OnParentEnabledChanged(EventArgs e)
		{
		}
	}
}
