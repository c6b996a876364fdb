/*
 * Creates reverse phone lookup alerts and queries the account of the lookup service. When a
 * registered window is found, it makes one authorized alert for each snippet carrying the phone
 * claim, with the group taken from that claim. GetManualAlert makes a single alert with no window,
 * snippet or group. GetRemainingHits builds a fresh proxy with the plug-in's timeout, SSL-adjusted
 * URL and credentials, in the same way as the alert's Lookup.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;

using RatchetSoft.Extension;

using RatchetSoft.EVVOVIK.RPL.RPLWS;

namespace EVVOVIK.ContactXtend.RPL
{
	public class RPLPlugInControl : PlugInControlCX
	{
		private System.ComponentModel.IContainer components = null;
		#region "public methods"
		public RPLPlugInControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.GroupCaption = "Contact Xtend";
			this.Caption = "Reverse Phone Lookup";
			this.Key = "http://ratchetsoft.com/plugins/rpl";
			this.Image = ResourceManager.GetImage("rpl.gif");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "RPLPlugInControl";
			this.Size = new System.Drawing.Size(216, 224);
		}
		#endregion

		protected override void OnRegWinFound(string key)
		{
			RegWinDescriptor rwd = RatchetSoft.Extension.PlugInControl.AppspaceDescriptors.GetRegWinByKey(key);
			// An unknown window key creates no alerts.
			if(rwd == null)
			{
				return;
			}
			string claimsKey = "http://ratchetsoft.com/claims/ReversePhoneLookup/RPLPhone.xml";  

			foreach (SnippetDescriptor snippet in rwd.GetSnippetsByClaimKey(claimsKey))
			{
				AlertAuthorization auth = AlertAuthorization.Authorize(snippet.Key, typeof(RPLAlertControl));
				// Authorize returns null for a snippet that may not get an alert, and that snippet
				// is skipped.
				if (auth != null)
				{
					ClaimDescriptor claimDescriptor = snippet.Claims.GetByKey(claimsKey);
					// A claim without a "Group" value gives the empty group "".
					string group = claimDescriptor.GetValue("Group","");

					// A snippet whose ID is "Home" gets the caption "Rev Phone Lookup - Home".
					RPLAlertControl ac = new RPLAlertControl(group, snippet, rwd, this, string.Format("Rev Phone Lookup - {0}", snippet.ID), auth);
					if(ac != null)
					{
						this.AlertControls.Add(ac);
					}
				}
			}
		}

		public override int GetRemainingHits()
		{
			ReversePhoneLookup proxy = new ReversePhoneLookup();
			proxy.Timeout = TimeoutInMilliseconds;
            proxy.Url = this.GetURLWithSSLOption(proxy.Url);

			proxy.LicenseInfoValue = new RatchetSoft.EVVOVIK.RPL.RPLWS.LicenseInfo();
			proxy.LicenseInfoValue.RegisteredUser = new RatchetSoft.EVVOVIK.RPL.RPLWS.RegisteredUser();
			proxy.LicenseInfoValue.RegisteredUser.UserID = UserID;
			proxy.LicenseInfoValue.RegisteredUser.Password = Password;

			// Called for its effect on SubscriptionInfoValue, which is read on the next line.
			proxy.GetRemainingHits();
			
			return proxy.SubscriptionInfoValue.RemainingHits;
		}

		public override AlertControl GetManualAlert()
		{
			AlertAuthorization auth = AlertAuthorization.Authorize(PlugInControl.LOOKUPCONTROLCHOICEMANUAL, typeof(RPLAlertControl));
			
			if(auth == null)
			{
				return null;
			}
			
			// With all three nulls, the alert has no dynamic caption, notification or auto-remove
			// key, and its phone input has no snippet.
			return new RPLAlertControl(null, null, null, this, "Rev Phone Lookup - Manual", auth);
		}
	}
	#endregion
}
