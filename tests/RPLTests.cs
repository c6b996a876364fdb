/*
 * Tests the reverse phone lookup alert. ShowAlert sets automatic lookup, loads a phone field and
 * an empty city field in group C, and shows the first alert, which starts its lookup.
 * WaitForLookup waits that out. The tests cover a listed number, reuse of the cached answer, an
 * unlisted number and an empty field.
 */
using System.Drawing;
using System.Threading;
using EVVOVIK.ContactXtend.RPL;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class RPLTests
	{
		const string CLAIMS = "http://ratchetsoft.com/claims/ReversePhoneLookup/RPL";

		static RPLAlertControl ShowAlert(string phone)
		{
			PlugInControl.AppspaceService.ConfigSetValue("http://ratchetsoft.com/plugins/rpl", "LookupControl", "Automatically Lookup");
			PlugInControl.AppspaceService.ConfigSetValue("http://ratchetsoft.com/plugins/rpl", "DefaultLinkState", bool.TrueString);
			RPLPlugInControl plugIn = new RPLPlugInControl();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Helpers.Snippet("Phone", phone, CLAIMS + "Phone.xml", "Group='C'")
				+ Helpers.Snippet("Town", "", CLAIMS + "City.xml", "Group='C'"));
			plugIn.RegWinFound(rwd.Key);
			RPLAlertControl alert = (RPLAlertControl)plugIn.AlertControls[0];
			Assert.Equal("Rev Phone Lookup - Phone", alert.Caption);
			alert.ShowAlert();
			return alert;
		}

		static void WaitForLookup(RPLAlertControl alert)
		{
			Helpers.WaitFor(() => !alert.IsInvokeInProgress);
		}

		[Fact]
		public void AKnownNumberIsLookedUpWhenShownThenCachedThenAskedAgainOnLookup()
		{
			RPLAlertControl alert = ShowAlert("773-555-0137");
			WaitForLookup(alert);
			Assert.Equal("Smith, Jane", Helpers.Shown(alert, "Listing"));
			Assert.Equal("Jane", Helpers.Shown(alert, "First Name"));
			Assert.Equal("1419 S Main St", Helpers.Shown(alert, "Address"));
			Assert.Equal("60622", Helpers.Shown(alert, "Postal Code"));
			Assert.Matches("^[0-9]+ hits left$", Helpers.Find<RequestorControl>(alert, null).OutputSource);

			// "test" is the key LoadRegWin always gives. Finding the window again on the same
			// plug-in adds a second alert at index 1, whose answer comes from the cache.
			alert.ParentPlugIn.RegWinFound("test");
			RPLAlertControl second = (RPLAlertControl)alert.ParentPlugIn.AlertControls[1];
			second.ShowAlert();
			WaitForLookup(second);
			Assert.Equal("*Cached", Helpers.Find<RequestorControl>(second, null).OutputSource);

			// An explicit lookup goes to the service again even though a cached answer exists.
			Helpers.Find<RequestorControl>(second, null).PerformLookup();
			WaitForLookup(second);
			Assert.Matches("hits left$", Helpers.Find<RequestorControl>(second, null).OutputSource);
		}

		[Fact]
		public void AnUnknownNumberShowsThePhoneAndTheErrorInRed()
		{
			RPLAlertControl alert = ShowAlert("312-555-0100");
			WaitForLookup(alert);
			Assert.Equal("312-555-0100", Helpers.Shown(alert, "Phone"));
			Assert.Contains("No listing found", Helpers.Shown(alert, "Error"));
			Assert.Equal(Color.Red, Helpers.Find<System.Windows.Forms.Label>(alert, "Error").ForeColor);
		}

		[Fact]
		public void AnEmptyPhoneFieldMakesNoAutomaticLookup()
		{
			RPLAlertControl alert = ShowAlert("");
			// There is no condition to poll for, so a fixed pause gives any lookup time to start
			// before both checks show none ran.
			Thread.Sleep(300);
			Assert.False(alert.IsInvokeInProgress);
			Assert.Null(alert.RPLResult);
		}
	}
}
