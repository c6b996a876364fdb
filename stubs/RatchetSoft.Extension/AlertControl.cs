// Stand-in for the host SDK's alert base class: one alert of a plug-in, with its caption and
// the notification the host posts when it shows it.
using System;
using System.Windows.Forms;

namespace RatchetSoft.Extension
{
	/// <summary>
	/// The host's watcher of window fields; Reset makes the host read the fields again.
	/// </summary>
	public class SnippetWatcher
	{
		public static readonly SnippetWatcher Host = new SnippetWatcher();

		public event EventHandler ResetDone;

		public void Reset()
		{
			if (ResetDone != null)
				ResetDone(this, EventArgs.Empty);
		}
	}

	public class AlertControl : UserControl
	{
		private PlugInControl _parentPlugIn;
		private string _caption;
		private AlertAuthorization _authorization;
		private string _notification;
		private string _autoRemoveRegWinKey;

		public AlertControl()
		{
		}

		public AlertControl(PlugInControl parentPlugIn, string caption, AlertAuthorization auth)
		{
			_parentPlugIn = parentPlugIn;
			_caption = caption;
			_authorization = auth;
		}

		public PlugInControl ParentPlugIn
		{
			get { return _parentPlugIn; }
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string Notification
		{
			get { return _notification; }
			set { _notification = value; }
		}

		public string AutoRemoveRegWinKey
		{
			get { return _autoRemoveRegWinKey; }
			set { _autoRemoveRegWinKey = value; }
		}

		public SnippetWatcher SnippetWatcher
		{
			get { return SnippetWatcher.Host; }
		}

		/// <summary>
		/// The caption followed by the value of the window's snippet that carries the claim with
		/// that attribute value, when there is one.
		/// </summary>
		protected void DynamicCaptionInit(string claimKey, string caption, RegWinDescriptor rwd, string attributeName, string attributeValue)
		{
			SnippetDescriptor snippet = rwd == null ? null : rwd.GetSnippetByClaimKey(claimKey, attributeName, attributeValue);
			if (snippet != null)
				Caption = string.Format("{0} - {1}", caption, snippet.Value);
		}

		/// <summary>
		/// The host calls this when it shows the alert.
		/// </summary>
		public void ShowAlert()
		{
			OnShowAlert();
		}

		protected virtual void OnShowAlert()
		{
		}
	}
}
