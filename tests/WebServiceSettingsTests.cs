/*
 * Tests the settings panel of the reverse phone lookup plug-in. Values changed in one plug-in's
 * panel must be read back by the next one constructed. The tests also check that the notification
 * setting reaches alerts created after it changes, that the remaining-hits count drops by one per
 * lookup, and that the powered-by picture opens the configured home page. NewPlugIn reads
 * NotificationControl so the settings are loaded before any test touches the panel.
 */
using System.IO;
using System.Windows.Forms;
using EVVOVIK.ContactXtend;
using EVVOVIK.ContactXtend.RPL;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX.EditControls;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class WebServiceSettingsTests
	{
		const string RPLKEY = "http://ratchetsoft.com/plugins/rpl";

		static RPLPlugInControl NewPlugIn()
		{
			RPLPlugInControl plugIn = new RPLPlugInControl();
			// Settings are read when the host shows the panel, or on their first use.
			Assert.NotNull(plugIn.NotificationControl);
			return plugIn;
		}

		[Fact]
		public void SettingsChangedInThePanelAreReadBackByANewPlugIn()
		{
			RPLPlugInControl plugIn = NewPlugIn();
			Helpers.Find<UIComboBox>(plugIn, "uiComboBoxLookupControl").SelectedValue = "Manually Lookup";
			Helpers.Find<UIComboBox>(plugIn, "uiComboBoxNotificationControl").SelectedValue = "Alert Created";
			EditBox userID = Helpers.Find<EditBox>(plugIn, "editBoxUserID");
			userID.Text = "someone";
			// The edit box saves only when focus leaves it, so OnLeave is raised after the text is
			// set.
			Helpers.Raise(userID, "OnLeave");
			Helpers.Find<UICheckBox>(plugIn, "uiCheckBoxDefaultLinkState").Checked = false;
			Helpers.Find<UICheckBox>(plugIn, "uiCheckBoxUseSSL").Checked = true;
			Helpers.Find<UICheckBox>(plugIn, "uiCheckBoxShowManualAlert").Checked = true;
			Assert.Equal("Rev Phone Lookup - Manual", plugIn.AlertControls[0].Caption);

			RPLPlugInControl next = NewPlugIn();
			Assert.False(next.AutoLookup);
			Assert.Equal("Alert Created", next.NotificationControl);
			Assert.Equal("someone", next.UserID);
			Assert.False(next.DefaultLinkState);
			// With SSL on, an http address comes back as https; with SSL off, https comes back as
			// http.
			Assert.Equal("https://ws.test/x", next.GetURLWithSSLOption("http://ws.test/x"));
			Assert.Equal(1, next.AlertControls.Count);

			Helpers.Find<UICheckBox>(next, "uiCheckBoxUseSSL").Checked = false;
			Assert.Equal("http://ws.test/x", next.GetURLWithSSLOption("https://ws.test/x"));
			next.Enabled = false;
			Assert.Equal(0, next.AlertControls.Count);
			Helpers.Find<UICheckBox>(next, "uiCheckBoxShowManualAlert").Checked = false;
			// Once the box is unchecked, a new plug-in starts with no manual alert.
			Assert.False(new RPLPlugInControl().AlertControls.Count > 0);
		}

		[Fact]
		public void AlertCreatedMakesEachNewAlertPostItsNotification()
		{
			// Starting from "None", the first alert has no notification. The change to "Alert
			// Created" affects only alerts created after it, which post "RPL: " followed by the
			// number.
			PlugInControl.AppspaceService.ConfigSetValue(RPLKEY, "NotificationControl", "None");
			RPLPlugInControl plugIn = NewPlugIn();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Helpers.Snippet("Phone", "773-555-0137",
				"http://ratchetsoft.com/claims/ReversePhoneLookup/RPLPhone.xml", "Group='C'"));
			plugIn.RegWinFound(rwd.Key);
			Assert.Null(plugIn.AlertControls[0].Notification);

			Helpers.Find<UIComboBox>(plugIn, "uiComboBoxNotificationControl").SelectedValue = "Alert Created";
			plugIn.RegWinFound(rwd.Key);
			Assert.Equal("RPL: 773-555-0137", plugIn.AlertControls[1].Notification);
		}

		[Fact]
		public void RemainingHitsAreShownAndCountDownWithEachLookup()
		{
			RPLPlugInControl plugIn = NewPlugIn();
			LinkLabel remainingHits = Helpers.Find<LinkLabel>(plugIn, "linkLabelRemainingHits");
			Label shown = Helpers.Find<Label>(plugIn, "labelRemainingHits");
			// The label is filled when the link is clicked, and "N hits left" is parsed back to N.
			Helpers.ClickLink(remainingHits);
			int before = int.Parse(shown.Text.Replace(" hits left", ""));

			AlertControl manual = plugIn.GetManualAlert();
			Helpers.Find<TextBox>(manual, "Phone").Text = "773-555-0137";
			Helpers.Find<RequestorControl>(manual, null).PerformLookup();
			Helpers.WaitFor(() => !((RPLAlertControl)manual).IsInvokeInProgress);
			Helpers.ClickLink(remainingHits);
			// One manual lookup must use exactly one hit.
			Assert.Equal(string.Format("{0} hits left", before - 1), shown.Text);
		}

		[Fact]
		public void ThePoweredByPictureOpensTheProvidersHomePage()
		{
			AlertControl alert = NewPlugIn().GetManualAlert();
			string log = Helpers.NewBrowserLog();
			Helpers.Raise(Helpers.Find<PictureBox>(alert, "pictureBoxPoweredBy"), "OnClick");
			// The opened address must equal the constant exactly, with surrounding whitespace
			// trimmed by BrowserOpened.
			Assert.Equal(Browser.STRIKEIRONHOME, Helpers.BrowserOpened(log));
		}
	}
}
