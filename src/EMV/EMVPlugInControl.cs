/*
 * Creates the email-verification alerts: one manual alert with no snippet, or one alert for each
 * snippet on a found registered window that carries the email-verification claim. Each alert must
 * pass authorization before it is created. It also asks the service for the remaining hit count,
 * using the same timeout, SSL option and credentials the alerts use. Each alert uses this control
 * as its parent for these settings and for the shared result cache.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RatchetSoft.Extension;
namespace EVVOVIK.ContactXtend.EMV
{
	/// <summary>
	/// Plug-in control for email verification.
	/// </summary>
	public class EMVPlugInControl : PlugInControlCX
	{
		private System.ComponentModel.IContainer components = null;

		public EMVPlugInControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			GroupCaption = "Contact Xtend";
            Caption = "Email Verification";
			Key = "http://ratchetsoft.com/plugins/emv";
            Image = ResourceManager.GetImage("emv.gif");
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
			this.Name = "EMVPlugInControl";
			this.Size = new System.Drawing.Size(216, 276);
		}
		#endregion

		/// <summary>
		/// Returns null when the manual lookup choice is not authorized. The manual alert has no
		/// snippet or window.
		/// </summary>
		public override AlertControl GetManualAlert()
		{
			AlertAuthorization auth = AlertAuthorization.Authorize(LOOKUPCONTROLCHOICEMANUAL, typeof(EMVAlertControl));
			if (auth == null)
				return null;
			return new EMVAlertControl(null, null, this, "Email Verification - Manual", "", auth);
		}
        /// <summary>
        /// A blocking service call; any exception it raises reaches the caller, since nothing is
        /// caught here.
        /// </summary>
        public override int GetRemainingHits()
        {
            EmailVerification emvService = new EmailVerification();
            emvService.Timeout = TimeoutInMilliseconds;
            emvService.Url = GetURLWithSSLOption(emvService.Url);
            emvService.LicenseInfoValue = new LicenseInfo();
            emvService.LicenseInfoValue.RegisteredUser = new RegisteredUser();
            emvService.LicenseInfoValue.RegisteredUser.UserID = UserID;
            emvService.LicenseInfoValue.RegisteredUser.Password = Password;
            emvService.GetRemainingHits();
            // The count is read from the subscription info the proxy holds after GetRemainingHits.
            return emvService.SubscriptionInfoValue.RemainingHits;
        }
		protected override void OnRegWinFound(string key)
		{
			RegWinDescriptor rwd = PlugInControl.AppspaceDescriptors.GetRegWinByKey(key);
			// Does nothing when the key matches no registered window.
			if (rwd == null)
				return;
			string claimKey = "http://ratchetsoft.com/claims/EmailVerification/EMVEmail.xml";

			foreach (SnippetDescriptor sn in rwd.GetSnippetsByClaimKey(claimKey))
			{
				// A snippet that fails authorization gets no alert.
				AlertAuthorization auth = AlertAuthorization.Authorize(sn.Key, typeof(EMVAlertControl));
				if (auth != null)
				{
					// use the group value as the caption if set, default to ID value
					ClaimDescriptor cd = sn.Claims.GetByKey(claimKey);
					// For example, group "Work" gives the caption "Email Verification - Work",
					// while an empty group or "0" falls back to the snippet ID.
					string grouping = cd.GetValue("Group", "");
					EMVAlertControl ac = new EMVAlertControl(sn, rwd, this, string.Format("Email Verification - {0}", 
						((grouping == "") || (grouping == "0")) ? sn.ID: grouping), grouping, auth);
					if (ac != null)
						AlertControls.Add(ac);
				}

			}
		}

	}
}
