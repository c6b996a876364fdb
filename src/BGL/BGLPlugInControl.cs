/*
 * Registers the lookup plugin and creates its alerts. When a registered window is found, it
 * creates one BGLAlertControl for each authorized snippet that carries the listing-name claim. On
 * demand it creates a manual alert with no descriptor. It also asks the lookup web service for the
 * subscription's remaining hits and restricts the lookup combo to the manual choice.
 */
using System.Drawing;
using System.Windows.Forms;
using RatchetSoft.Extension;
using EVVOVIK.ContactXtend.BGL;

namespace EVVOVIK.ContactXtend.BGL
{
	/// <summary>
	/// PlugIn user to integration business and governmental listings into CAD apps.
	/// </summary>
	public class BGLPlugInControl : PlugInControlCX
	{
		private System.ComponentModel.IContainer components = null;

		public BGLPlugInControl()
		{
			InitializeComponent();
			GroupCaption = "Contact Xtend";
			Caption = "Biz/Gov Lookup";
			Key = "http://ratchetsoft.com/plugins/bgl"; 
			Image = ResourceManager.GetImage("bgl.gif");
		}
		
 
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			// 
			// BGLPlugInControl
			// 
			this.Name = "BGLPlugInControl";
			this.Size = new System.Drawing.Size(216, 192);
		}
		#endregion

		/// <summary>
		/// An unknown key yields no alerts. Each snippet with the claim is authorized separately
		/// and unauthorized ones are skipped. Group defaults to "" when the claim lacks it, and a
		/// snippet ID of "Main" gives the caption "Biz/Gov Lookup - Main".
		/// </summary>
		protected override void OnRegWinFound(string key)
		{
			RegWinDescriptor rwd = AppspaceDescriptors.GetRegWinByKey(key);

			if (rwd == null)
				return;
	
			string claim = "http://ratchetsoft.com/claims/BizGovLookup/BGLListingName.xml";
			AlertAuthorization auth;
			ClaimDescriptor cd;
			
			string group;
			string caption;
			BGLAlertControl ac;

			foreach (SnippetDescriptor sd in rwd.GetSnippetsByClaimKey(claim))
			{
				auth = AlertAuthorization.Authorize(sd.Key, typeof(BGLAlertControl));
				if (auth != null)
				{
					cd = sd.Claims.GetByKey(claim);
					group = cd.GetValue("Group", "");
					caption = string.Format("Biz/Gov Lookup - {0}", sd.ID);
					ac = new BGLAlertControl(group, rwd, this, caption, auth);
					if (ac != null)
						AlertControls.Add(ac);
				}
			}	
		}

		public override AlertControl GetManualAlert()
		{
			AlertAuthorization auth = AlertAuthorization.Authorize(LOOKUPCONTROLCHOICEMANUAL, typeof(BGLAlertControl));
			
			if (auth == null)
				return null;

			// A null group and descriptor leave every parameter snippet in the alert null.
			return new BGLAlertControl(null, null, this, "Biz/Gov Lookup - Manual", auth);
		}
		/// <summary>
		/// Builds a service proxy with the plugin's timeout, an SSL-adjusted URL and the user's
		/// credentials. It calls GetRemainingHits and then reads the count from
		/// SubscriptionInfoValue. Service errors are not caught here.
		/// </summary>
		public override int GetRemainingHits()
		{
			BusinessOrGovernmentalLookup bgl = new BusinessOrGovernmentalLookup();
			bgl.Timeout = TimeoutInMilliseconds;
			bgl.Url = GetURLWithSSLOption(bgl.Url);

			bgl.LicenseInfoValue = new LicenseInfo();
			bgl.LicenseInfoValue.RegisteredUser = new RegisteredUser();
			bgl.LicenseInfoValue.RegisteredUser.UserID = UserID;
			bgl.LicenseInfoValue.RegisteredUser.Password = Password;
			bgl.GetRemainingHits();

			return bgl.SubscriptionInfoValue.RemainingHits;
		}
		protected override void FillLookupCombo()
		{
			// Clearing first keeps repeated calls from adding duplicate entries.
			uiComboBoxLookupControl.Items.Clear();
			uiComboBoxLookupControl.Items.Add(LOOKUPCONTROLCHOICEMANUAL);
		}
	}
}
