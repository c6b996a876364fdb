/*
 * Tests the business and government lookup: a search built from a window's name, town and state
 * fields opens a selector of results, and the choice made there fills the alert's output tab.
 * NewAlert loads a window with those fields in group B1 and returns the plug-in's first alert.
 * Lookup registers a callback for the selector and then runs the lookup, so each test acts on the
 * selector inside the callback and asserts afterwards on the values it captured.
 */
using System;
using System.Windows.Forms;
using EVVOVIK.ContactXtend.BGL;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class BGLTests
	{
		const string BGLKEY = "http://ratchetsoft.com/plugins/bgl";
		const string CLAIMS = "http://ratchetsoft.com/claims/BizGovLookup/";

		static AlertControl NewAlert(string name, string city)
		{
			PlugInControl.AppspaceService.ConfigSetValue(BGLKEY, "DefaultLinkState", bool.TrueString);
			PlugInControl.AppspaceService.ConfigSetValue(BGLKEY, "ShowManualAlert", bool.FalseString);
			BGLPlugInControl plugIn = new BGLPlugInControl();
			RegWinDescriptor rwd = Helpers.LoadRegWin(
				Helpers.Snippet("Business", name, CLAIMS + "BGLListingName.xml", "Group='B1'")
				+ Helpers.Snippet("Town", city, CLAIMS + "BGLCity.xml", "Group='B1'")
				+ Helpers.Snippet("St", "IL", CLAIMS + "BGLState.xml", "Group='B1'"));
			plugIn.RegWinFound(rwd.Key);
			return plugIn.AlertControls[0];
		}

		static void Lookup(AlertControl alert, Action<Form> inSelector)
		{
			Helpers.InSelector(inSelector);
			Helpers.Find<RequestorControl>(alert, null).PerformLookup();
		}

		static string Status(Form selector)
		{
			return Helpers.Find<StatusBar>(selector, null).Panels["Message"].Text;
		}

		static void Click(Form selector, string button)
		{
			Helpers.Find<UIButton>(selector, button).PerformClick();
		}

		[Fact]
		public void APizzaPlaceChosenInTheSelectorFillsTheOutputs()
		{
			AlertControl alert = NewAlert("Pizza", "Chicago");
			Assert.Equal("Biz/Gov Lookup - Business", alert.Caption);
			string status = null;

			Lookup(alert, selector =>
			{
				status = Status(selector);
				GridEX grid = Helpers.Find<GridEX>(selector, null);
				// Row 1 is selected and double-clicked to choose it, so its listing fills the
				// output tab asserted below.
				grid.SelectRow(1);
				grid.PerformDoubleClick();
			});

			// 34 Chicago matches fill a first page of 30, so the range shown is 1-30.
			Assert.Matches(@"^1-30 of 34 \(remaining hits = \d+\)$", status);
			Control output = Helpers.Find<TabPage>(alert, "tabPageOutput");
			Assert.Equal("Brick Oven Pizza Kitchen", Helpers.Shown(output, "Name"));
			Assert.Equal("3555 S Poplar Ct", Helpers.Shown(output, "Address"));
			Assert.Equal("Chicago", Helpers.Shown(output, "City"));
			Assert.Equal("IL", Helpers.Shown(output, "State"));
			Assert.Equal("60625", Helpers.Shown(output, "Postal Code"));
			Assert.Equal("312-555-0138", Helpers.Shown(output, "Phone"));
			// The hit count in the status must match the requestor's output. From "(remaining hits
			// = 997)", the text after "= " with ")" trimmed gives "997 hits left".
			Assert.Equal(status.Substring(status.IndexOf("= ") + 2).TrimEnd(')') + " hits left", Helpers.Find<RequestorControl>(alert, null).OutputSource);
		}

		[Fact]
		public void ALaterPageShowsItsRangeAndPageCountAndOnlyPrev()
		{
			string first = null, later = null, pages = null;
			// Each flag starts opposite to what is asserted, so the asserts fail if the callback
			// never runs.
			bool firstPrev = true, firstNext = false, prev = false, next = true;

			Lookup(NewAlert("Pizza", ""), selector =>
			{
				first = Status(selector);
				firstPrev = Helpers.Find<LinkLabel>(selector, "linkLabelPrev").Enabled;
				firstNext = Helpers.Find<LinkLabel>(selector, "linkLabelNext").Enabled;
				// Index 1 is the second page. With 42 statewide matches it holds records 31 to 42,
				// and 42 over 30 rounds up to 2 pages.
				Helpers.Find<UIComboBox>(selector, "uiComboBoxPage").SelectedIndex = 1;
				later = Status(selector);
				pages = Helpers.Find<Label>(selector, "lblPageCount").Text;
				prev = Helpers.Find<LinkLabel>(selector, "linkLabelPrev").Enabled;
				next = Helpers.Find<LinkLabel>(selector, "linkLabelNext").Enabled;
				Click(selector, "btnCancel");
			});

			Assert.Matches(@"^1-30 of 42 ", first);
			Assert.False(firstPrev);
			Assert.True(firstNext);
			Assert.Matches(@"^31-42 of 42 \(remaining hits = \d+\)$", later);
			Assert.Equal("of 2", pages);
			Assert.True(prev);
			Assert.False(next);
		}

		[Fact]
		public void CancelClearsTheOutputs()
		{
			AlertControl alert = NewAlert("Pizza", "Chicago");
			Control output = Helpers.Find<TabPage>(alert, "tabPageOutput");
			Lookup(alert, selector => Click(selector, "btnOK"));
			Assert.Equal("Bella Pizza", Helpers.Shown(output, "Name"));

			// A second lookup ended with Cancel empties the outputs left by the first, while the
			// hit count stays shown.
			Lookup(alert, selector => Click(selector, "btnCancel"));

			Assert.Null(Helpers.Shown(output, "Name"));
			Assert.Null(Helpers.Shown(output, "Phone"));
			Assert.EndsWith(" hits left", Helpers.Find<RequestorControl>(alert, null).OutputSource);
		}

		[Fact]
		public void ASearchWithNoMatchShowsTheServicesResponse()
		{
			string shown = null;
			// Starts true so that the assert fails unless the callback saw the grid hidden.
			bool gridShown = true;

			Lookup(NewAlert("Xylophone", "Chicago"), selector =>
			{
				gridShown = Helpers.Find<GridEX>(selector, null).Visible;
				// Only the form's direct children are checked, and the last visible label found
				// wins.
				foreach (Control control in selector.Controls)
					if (control is Label && control.Visible)
						shown = control.Text;
				Click(selector, "btnCancel");
			});

			Assert.False(gridShown);
			Assert.Equal("No business or governmental listing matches the search", shown);
		}
	}
}
