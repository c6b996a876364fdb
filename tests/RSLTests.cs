/*
 * Tests the residential listing search. NewAlert loads a last name, first name and state in group
 * P1 and returns the newest alert. The lookup opens a modal listing selector and blocks until it
 * closes, so Lookup arms InSelector first, and its timer callback reads and closes the selector.
 * Found reads the match count from the status text and cancels. NewPlugIn writes the three match
 * options before construction.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EVVOVIK.ContactXtend.RSL;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class RSLTests
	{
		const string RSLKEY = "http://ratchetsoft.com/plugins/rsl";
		const string CLAIMS = "http://ratchetsoft.com/claims/ResidentialLookup/";

		static RSLPlugInControl NewPlugIn(bool firstInitial, bool similarFirst, bool similarLast)
		{
			PlugInControl.AppspaceService.ConfigSetValue(RSLKEY, "DefaultLinkState", bool.TrueString);
			PlugInControl.AppspaceService.ConfigSetValue(RSLKEY, "ShowManualAlert", bool.FalseString);
			PlugInControl.AppspaceService.ConfigSetValue(RSLKEY, RSLPlugInControl.MATCHFIRSTINITIALKEY, firstInitial.ToString());
			PlugInControl.AppspaceService.ConfigSetValue(RSLKEY, RSLPlugInControl.MATCHSIMILARFIRSTNAMESKEY, similarFirst.ToString());
			PlugInControl.AppspaceService.ConfigSetValue(RSLKEY, RSLPlugInControl.MATCHSIMILARLASTNAMESKEY, similarLast.ToString());
			return new RSLPlugInControl();
		}

		static AlertControl NewAlert(RSLPlugInControl plugIn)
		{
			RegWinDescriptor rwd = Helpers.LoadRegWin(
				Helpers.Snippet("Last", "Smith", CLAIMS + "RSLLastName.xml", "Group='P1'")
				+ Helpers.Snippet("First", "John", CLAIMS + "RSLFirstName.xml", "Group='P1'")
				+ Helpers.Snippet("St", "IL", CLAIMS + "RSLState.xml", "Group='P1'"));
			plugIn.RegWinFound(rwd.Key);
			return plugIn.AlertControls[plugIn.AlertControls.Count - 1];
		}

		static void Lookup(AlertControl alert, Action<Form> inSelector)
		{
			Helpers.InSelector(inSelector);
			Helpers.Find<RequestorControl>(alert, null).PerformLookup();
		}

		/// <summary>
		/// How many listings the alert's search finds, as the selector's status gives it.
		/// </summary>
		static int Found(AlertControl alert)
		{
			string status = "";
			Lookup(alert, selector =>
			{
				status = Helpers.Find<StatusBar>(selector, null).Panels["Message"].Text;
				Helpers.Find<UIButton>(selector, "btnCancel").PerformClick();
			});
			// For a status such as "1-6 of 6 (remaining hits = 42)", the group captures 6. A
			// status without that pattern gives "" and int.Parse throws.
			return int.Parse(Regex.Match(status, @" of (\d+) ").Groups[1].Value);
		}

		static void Option(AlertControl alert, string caption, bool check)
		{
			// These are the alert's own checkboxes, so changing them affects only the next lookup
			// of this alert.
			Helpers.Find<CheckBox>(alert, caption).Checked = check;
		}

		[Fact]
		public void AJohnSmithChosenInTheSelectorFillsTheOutputs()
		{
			AlertControl alert = NewAlert(NewPlugIn(true, true, false));
			Assert.Equal("Residential Lookup - P1", alert.Caption);
			string status = null;

			Lookup(alert, selector =>
			{
				status = Helpers.Find<StatusBar>(selector, null).Panels["Message"].Text;
				Helpers.Find<GridEX>(selector, null).SelectRow(4);
				Helpers.Find<UIButton>(selector, "btnOK").PerformClick();
			});

			Assert.Matches(@"^1-6 of 6 \(remaining hits = \d+\)$", status);
			Control output = Helpers.Find<TabPage>(alert, "tabPageOutput");
			Assert.Equal("Smith", Helpers.Shown(output, "Last Name"));
			Assert.Equal("Jon", Helpers.Shown(output, "First Name"));
			Assert.Equal("4111 S Elm St", Helpers.Shown(output, "Address"));
			Assert.Equal("Chicago", Helpers.Shown(output, "City"));
			Assert.Equal("IL", Helpers.Shown(output, "State"));
			Assert.Equal("60625", Helpers.Shown(output, "Postal Code"));
			Assert.Equal("773-555-0108", Helpers.Shown(output, "Phone"));
			// The hit figure is taken from the status end, e.g. "= 42)" gives "42" and "42 hits
			// left", which must equal the requestor's source.
			Assert.Equal(status.Substring(status.IndexOf("= ") + 2).TrimEnd(')') + " hits left", Helpers.Find<RequestorControl>(alert, null).OutputSource);
		}

		[Fact]
		public void TheMatchOptionsWidenWhatIsFound()
		{
			AlertControl alert = NewAlert(NewPlugIn(false, false, false));
			// Exact matching finds 2 listings, and similar first names raise that to 3.
			Assert.Equal(2, Found(alert));

			Option(alert, "Similar First Name Match", true);
			Assert.Equal(3, Found(alert));
			Option(alert, "Similar Last Name Match", true);
			// Adding similar last names raises the count to 6.
			Assert.Equal(6, Found(alert));

			Option(alert, "Similar First Name Match", false);
			Option(alert, "Similar Last Name Match", false);
			Option(alert, "First Initial Match", true);
			// First-initial matching alone also finds 6.
			Assert.Equal(6, Found(alert));
		}

		[Fact]
		public void TheDefaultSearchOptionsAreSavedAndStartANewAlertsOptions()
		{
			RSLPlugInControl plugIn = NewPlugIn(false, false, false);
			// The panel saves what the user changes once it has read its settings (as for an alert).
			NewAlert(plugIn);
			Helpers.Find<UICheckBox>(plugIn, "uiCheckBoxMatchSimilarFirstNames").Checked = true;

			// A new plug-in takes the saved default as its alert's starting options.
			AlertControl alert = NewAlert(new RSLPlugInControl());

			Assert.True(Helpers.Find<CheckBox>(alert, "Similar First Name Match").Checked);
			Assert.False(Helpers.Find<CheckBox>(alert, "First Initial Match").Checked);
			// The count matches the similar-first-name result of the previous test.
			Assert.Equal(3, Found(alert));
		}
	}
}
