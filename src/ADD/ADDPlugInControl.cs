using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend.ADD
{
	/// <summary>
	/// Plug-in control for address verification.
	/// </summary>
	public class ADDPlugInControl : PlugInControlCX
	{
		private System.ComponentModel.IContainer components = null;

		public ADDPlugInControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			GroupCaption = "Contact Xtend";
			Caption = "Address Verification";
			Key = "http://ratchetsoft.com/plugins/add";
			Image = ResourceManager.GetImage("add.gif");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ADDPlugInControl";
			this.Size = new System.Drawing.Size(216, 224);
		}
		#endregion

		/// <summary>
		/// A manual alert has no window, so its address is typed. It returns null when
		/// authorization is refused.
		/// </summary>
		public override AlertControl GetManualAlert()
		{
			AlertAuthorization auth = AlertAuthorization.Authorize(LOOKUPCONTROLCHOICEMANUAL, typeof(ADDAlertControl));
			if (auth == null)
				return null;

			return new ADDAlertControl(null, null, this, "Address Verification - Manual", auth);
		}

		public override int GetRemainingHits()
		{
			USAddressVerification proxy = new USAddressVerification();
			proxy.Timeout = TimeoutInMilliseconds;
			proxy.Url = GetURLWithSSLOption(proxy.Url);
			proxy.LicenseInfoValue = new LicenseInfo();
			proxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
			proxy.LicenseInfoValue.RegisteredUser.UserID = UserID;
			proxy.LicenseInfoValue.RegisteredUser.Password = Password;
			proxy.GetRemainingHits();
			return proxy.SubscriptionInfoValue.RemainingHits;
		}

		/// <summary>
		/// One alert per snippet carrying the first address line's claim; unknown windows and
		/// unauthorized snippets are skipped.
		/// </summary>
		protected override void OnRegWinFound(string key)
		{
			RegWinDescriptor rwd = PlugInControl.AppspaceDescriptors.GetRegWinByKey(key);
			if (rwd == null)
				return;
			string claimKey = "http://ratchetsoft.com/claims/AddressVerification/ADDAddress1.xml";

			foreach (SnippetDescriptor sn in rwd.GetSnippetsByClaimKey(claimKey))
			{
				AlertAuthorization auth = AlertAuthorization.Authorize(sn.Key, typeof(ADDAlertControl));
				if (auth == null)
					continue;

				// An empty or "0" group names the snippet's ID in the caption instead.
				string group = sn.Claims.GetByKey(claimKey).GetValue("Group", "");
				ADDAlertControl alertControl = new ADDAlertControl(group, rwd, this, string.Format("Address Verification - {0}",
					(group == "" || group == "0") ? sn.ID : group), auth);
				AlertControls.Add(alertControl);
			}
		}
	}
}
