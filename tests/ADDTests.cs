/*
 * Tests that the address-verification alert checks a Ship address when it is shown. Verify
 * configures automatic lookup, loads a window with address, city, state and ZIP fields in group
 * Ship, and takes the plug-in's first alert. It gives both controls window handles, shows the
 * alert and waits for ADDResult, and starts no lookup of its own.
 */
using System.Windows.Forms;
using EVVOVIK.ContactXtend.ADD;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class ADDTests
	{
		const string CLAIMS = "http://ratchetsoft.com/claims/AddressVerification/ADD";

		static ADDAlertControl Verify(string address1, string city)
		{
			PlugInControl.AppspaceService.ConfigSetValue("http://ratchetsoft.com/plugins/add", "LookupControl", "Automatically Lookup");
			PlugInControl.AppspaceService.ConfigSetValue("http://ratchetsoft.com/plugins/add", "DefaultLinkState", bool.TrueString);
			ADDPlugInControl plugIn = new ADDPlugInControl();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Helpers.Snippet("Line1", address1, CLAIMS + "Address1.xml", "Group='Ship'")
				+ Helpers.Snippet("City", city, CLAIMS + "City.xml", "Group='Ship'")
				+ Helpers.Snippet("State", "IL", CLAIMS + "State.xml", "Group='Ship'")
				+ Helpers.Snippet("Zip", "60602", CLAIMS + "Zip.xml", "Group='Ship'"));
			plugIn.RegWinFound(rwd.Key);
			ADDAlertControl alert = (ADDAlertControl)plugIn.AlertControls[0];
			Assert.Equal("Address Verification - Ship", alert.Caption);
			// As in the host, the panel and the alert have their windows, made on this thread.
			plugIn.CreateControl();
			alert.CreateControl();
			bool offUIThread = false;
			// Any cursor change raised off the thread that made the alert's handle sets the flag,
			// and |= keeps it set for the rest of the lookup.
			alert.CursorChanged += delegate { offUIThread |= alert.InvokeRequired; };
			alert.ShowAlert();
			Helpers.WaitFor(() => alert.ADDResult != null && !alert.IsInvokeInProgress);
			Assert.False(offUIThread);
			Assert.Equal(Cursors.Default, alert.Cursor);
			return alert;
		}

		[Fact]
		public void TheWindowsAddressIsVerifiedWhenShownAndCorrectedWithTheZipPlus4()
		{
			// The spelled-out lower-case street is expected back standardized, with the listing's
			// ZIP+4 in the Zip field.
			ADDAlertControl alert = Verify("502 north linden boulevard", "Chicago");
			Assert.Equal("502 N Linden Blvd", Helpers.Shown(alert, "Address1"));
			Assert.Equal("Chicago", Helpers.Shown(alert, "City"));
			Assert.Equal("60602-5406", Helpers.Shown(alert, "Zip"));
			Assert.Matches("^[0-9]+ hits left$", Helpers.Find<RequestorControl>(alert, null).OutputSource);
		}

		[Fact]
		public void AnUnknownStreetOrCityShowsTheServicesErrorInWords()
		{
			// The unknown house number and the misspelled city meet the stub's 404 and 402 faults,
			// and each is expected as its own phrase.
			Assert.Equal("No listing found", Helpers.Shown(Verify("503 N Linden Blvd", "Chicago"), "Error"));
			Assert.Equal("City or State Invalid", Helpers.Shown(Verify("502 N Linden Blvd", "Chicgo"), "Error"));
		}
	}
}
