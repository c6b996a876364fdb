using System.ComponentModel;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend.DNC
{
	/// <summary>
	/// Summary description for DNCPlugInControl.
	/// </summary>
	public class DNCPlugInControl : PlugInControlCX
	{
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Must match the claim key literal used in DNCAlertControl, or phone snippets are not
        /// found.
        /// </summary>
        public const string PhoneClaimKey = "http://ratchetsoft.com/claims/DoNotCall/DNCPhone.xml";
	
  		public DNCPlugInControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            
            GroupCaption = "Contact Xtend";
			Caption = "Do Not Call";
			Key = "http://ratchetsoft.com/plugins/dnc";
			Image = ResourceManager.GetImage("dnc.gif");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.Name = "DNCPlugInControl";
			this.Size = new System.Drawing.Size(216, 220);
		}
		#endregion



		public override AlertControl GetManualAlert()
		{
			// Returns null when manual lookup is not authorized. The manual alert has no snippet,
			// so it never stamps.
			AlertAuthorization auth = RatchetSoft.Extension.AlertAuthorization.Authorize(PlugInControl.LOOKUPCONTROLCHOICEMANUAL, typeof(DNCAlertControl));
			if (auth == null)
			{
				return null;
			}
			return new DNCAlertControl(null, null, this,"Do Not Call - Manual", null, auth);
				
		}

        /// <summary>
        /// Uses the same credential header as a lookup; the count is read from the response header
        /// after the call, and service errors reach the caller.
        /// </summary>
        public override int GetRemainingHits()
        {
            DoNotCallRegistry proxy = new DoNotCallRegistry();
            proxy.Timeout = TimeoutInMilliseconds;
            proxy.Url = GetURLWithSSLOption(proxy.Url);

            // Create an authentication header and set the UserId and Password properties with the 
            // credentials that you used when you registered for this web service
            proxy.LicenseInfoValue = new LicenseInfo();
            proxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
            proxy.LicenseInfoValue.RegisteredUser.UserID = UserID;
            proxy.LicenseInfoValue.RegisteredUser.Password = Password;
            proxy.GetRemainingHits();
            return proxy.SubscriptionInfoValue.RemainingHits;
        }

        /// <summary>
        /// Creates one alert per phone snippet in the found window; unknown windows and
        /// unauthorized snippets are skipped silently.
        /// </summary>
        protected override void OnRegWinFound(string key)
        {
            RegWinDescriptor rwd = AppspaceDescriptors.GetRegWinByKey(key);
            if (rwd == null)
            {
                return;
            }
            SnippetDescriptorCollection snippetDescriptors = rwd.GetSnippetsByClaimKey(PhoneClaimKey);
            foreach (SnippetDescriptor sd in snippetDescriptors)
            {
                AlertAuthorization auth = AlertAuthorization.Authorize(sd.Key, typeof(DNCAlertControl));
                if (auth == null)
                {
                    continue;
                }
                ClaimDescriptor phoneClaim = sd.Claims.GetByKey(PhoneClaimKey);
                string group = phoneClaim.GetValue("Group", "");
                // An empty group or "0" falls back to the snippet ID, so group "2" gives "Do Not
                // Call - 2".
                string caption = string.Format("Do Not Call - {0}", group == "" || group == "0"? sd.ID : group);
                DNCAlertControl ac = new DNCAlertControl(sd, rwd, this, caption, group, auth);
                if (ac != null)
                {
                    AlertControls.Add(ac);
                }
            }
        }


    }
}
