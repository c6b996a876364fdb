/*
 * Drives the do-not-call plug-in the way the host would. Each test loads a window of phone fields,
 * shows the plug-in and the alerts it creates on a form, waits for their lookups, and then reads
 * back labels, Actions menu items and stamped field values. NewPlugIn rewrites the settings before
 * each construction, so the tests do not depend on what an earlier test saved. Offered and Click
 * both open the menu through Actions, and Click answers any dialog an action opens from a timer
 * while the click runs. Helpers turns off parallel test runs, so the shared settings, lists and
 * cache are not raced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EVVOVIK.ContactXtend;
using EVVOVIK.ContactXtend.DNC;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The stand-in's private and EBR lists last for the whole run, so each test uses numbers of
	/// its own.
	/// </summary>
	public class DNCTests
	{
		/// <summary>
		/// The settings key of this plug-in; every ConfigSetValue in NewPlugIn writes under it.
		/// </summary>
		const string DNCKEY = "http://ratchetsoft.com/plugins/dnc";
		/// <summary>
		/// Exact menu texts, embedded quotes included, that Offered must return for the list
		/// actions.
		/// </summary>
		const string EBR = "Add To \"Existing Business Relationship\" List";
		const string PDNC = "Add To \"Private Do Not Call\" List";

		/// <summary>
		/// The settings are written before the constructor runs. The new plug-in then sees
		/// automatic lookup, candidate notification, no manual alert and SSL off, whatever an
		/// earlier test saved.
		/// </summary>
		static DNCPlugInControl NewPlugIn()
		{
			PlugInControl.AppspaceService.ConfigSetValue(DNCKEY, PlugInControlCX.LOOKUPCONTROL, PlugInControlCX.LOOKUPCONTROLCHOICEAUTO);
			PlugInControl.AppspaceService.ConfigSetValue(DNCKEY, PlugInControlCX.NOTIFICATIONCONTROL, PlugInControlCX.NOTIFICATIONCONTROLCHOICECANDIDATE);
			// With the manual alert off, AlertControls starts empty and holds only the alerts of
			// found windows, which Found's index range relies on.
			PlugInControl.AppspaceService.ConfigSetValue(DNCKEY, PlugInControlCX.SHOWMANUALALERT, bool.FalseString);
			PlugInControl.AppspaceService.ConfigSetValue(DNCKEY, PlugInControlCX.USESSL, bool.FalseString);
			return new DNCPlugInControl();
		}

		/// <summary>
		/// Group is set to the id so each field gets its own alert. For example, id "Home" yields
		/// the caption "Do Not Call - Home" that the first test checks.
		/// </summary>
		static string Phone(string id, string value, string attributes)
		{
			return Helpers.Snippet(id, value, DNCPlugInControl.PhoneClaimKey, "Group='" + id + "' " + attributes);
		}

		/// <summary>
		/// As the host does: the plug-in and its alerts on a shown form, each alert shown when
		/// added; returns the alerts the window gave, once their lookups are done.
		/// </summary>
		static List<DNCAlertControl> Found(Form host, DNCPlugInControl plugIn, RegWinDescriptor rwd)
		{
			// Only the first call on a host wires it up. Later calls reuse the form, so the Added
			// handler is attached once; two handlers would add and show each alert twice.
			if (host.Controls.Count == 0)
			{
				host.Controls.Add(plugIn);
				// Each new alert is parented to the form and shown as soon as it is created, so
				// its lookup starts during RegWinFound.
				plugIn.AlertControls.Added += delegate(object sender, EventArgs e)
				{
					host.Controls.Add((Control)sender);
					((AlertControl)sender).ShowAlert();
				};
				host.Show();
			}
			// Alerts from earlier calls stay in the collection, so only indices from before upward
			// belong to this window. For example, the second Found in the first test sees before =
			// 2 and returns indices 2 and 3.
			int before = plugIn.AlertControls.Count;
			plugIn.RegWinFound(rwd.Key);
			List<DNCAlertControl> alerts = new List<DNCAlertControl>();
			for (int i = before; i < plugIn.AlertControls.Count; i++)
				alerts.Add((DNCAlertControl)plugIn.AlertControls[i]);
			// WaitFor pumps messages and polls up to 100 times, 50 ms apart, then asserts. A
			// lookup still running after about five seconds fails the test.
			Helpers.WaitFor(() => alerts.All(a => !a.IsInvokeInProgress));
			return alerts;
		}

		/// <summary>
		/// Opens the requestor's output menu as clicking its link would. The text assert makes sure
		/// the link found is the Actions link.
		/// </summary>
		static Janus.Windows.UI.CommandBars.UIContextMenu Actions(DNCAlertControl alert)
		{
			RequestorControl requestor = Helpers.Find<RequestorControl>(alert, null);
			LinkLabel link = Helpers.Find<LinkLabel>(requestor, "linkLabelOutputOption");
			Assert.Equal("Actions", link.Text);
			// The point is relative to the link, so the menu opens just below its bottom-left
			// corner.
			requestor.OutputContextMenu.Show(link, new Point(0, link.Height));
			return requestor.OutputContextMenu;
		}

		/// <summary>
		/// The texts of the enabled items of the Actions menu.
		/// </summary>
		static string Offered(DNCAlertControl alert)
		{
			// The menu is opened as the user would open it and closed again before its items are
			// read. Only enabled items count, so an alert with nothing enabled gives "".
			ContextMenuStrip menu = Actions(alert).ContextMenuStrip;
			menu.Close();
			// Item texts are joined in menu order, e.g. the stamp item, then " | ", then the list
			// action.
			return string.Join(" | ", menu.Items.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => i.Text));
		}

		/// <summary>
		/// Clicks an action; a dialog it opens is answered with OK, and closed if it stays open
		/// (a service error). Waits for the lookup that may follow.
		/// </summary>
		static void Click(DNCAlertControl alert, string command)
		{
			// On the first tick that finds an open, undecided dialog, OK is pressed and answered
			// is set. If a later tick still finds one open and undecided, it is closed so the
			// click can return.
			bool answered = false;
			// This is a Windows Forms timer, so it ticks on the UI thread. Its ticks still run
			// inside the modal dialog's message loop while PerformClick is blocked there.
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// Only the private-list and business-relationship dialogs are answered; other open
				// forms are left alone.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PDNCForm || f is EBRForm);
				// A dialog whose DialogResult is already set is closing, so it is not pressed
				// again.
				if (dialog != null && dialog.Visible && dialog.DialogResult == DialogResult.None)
				{
					if (answered)
						dialog.Close();
					else
						Helpers.Find<Button>(dialog, "btnOK").PerformClick();
					answered = true;
				}
			};
			timer.Start();
			// The menu's PerformClick must return true for the command key.
			Assert.True(Actions(alert).PerformClick(command));
			// The timer is disposed once the click returns, so it cannot act on a dialog from a
			// later step.
			timer.Dispose();
			// Waits for the lookup that an action may start again.
			Helpers.WaitFor(() => !alert.IsInvokeInProgress);
		}

		/// <summary>
		/// The source label reads "N hits left" after a service call and "*Cached" when the answer
		/// came from the plug-in's cache.
		/// </summary>
		static string Source(DNCAlertControl alert)
		{
			return Helpers.Find<Label>(alert, "labelOutputSource").Text;
		}

		/// <summary>
		/// The same window is found twice on one host. The second pass must give the same answers,
		/// and both alerts are marked as cached.
		/// </summary>
		[Fact]
		public void TheCheckShowsStatusResultReasonAndHitsAndTheSameNumberAgainComesFromTheCache()
		{
			DNCPlugInControl plugIn = NewPlugIn();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Phone("Home", "773-555-0102", "") + Phone("Work", "312-555-0146", ""));
			using (Form host = new Form())
			{
				List<DNCAlertControl> alerts = Found(host, plugIn, rwd);
				Assert.Equal(new[] { "Do Not Call - Home", "Do Not Call - Work" }, alerts.Select(a => a.Caption));
				Assert.Equal("DNC:", alerts[0].Notification);

				Assert.Equal("Unsafe to Call", Helpers.Shown(alerts[0], "Status"));
				Assert.Equal(Color.Red, Helpers.Find<Label>(alerts[0], "Status").ForeColor);
				Assert.Equal("DNC database match", Helpers.Shown(alerts[0], "Result"));
				Assert.Equal("On the national do-not-call list since 2011-02-02", Helpers.Shown(alerts[0], "Reason"));
				Assert.Equal("Safe to Call", Helpers.Shown(alerts[1], "Status"));
				Assert.Equal(Color.Green, Helpers.Find<Label>(alerts[1], "Status").ForeColor);
				Assert.Equal("Clean", Helpers.Shown(alerts[1], "Result"));
				// The label's count must equal what GetRemainingHits reports once the lookups are
				// done.
				Assert.Equal(plugIn.GetRemainingHits() + " hits left", Source(alerts[1]));

				// No new handler is attached here, because the host already holds controls.
				List<DNCAlertControl> again = Found(host, plugIn, rwd);
				Assert.Equal("Unsafe to Call", Helpers.Shown(again[0], "Status"));
				Assert.Equal("*Cached", Source(again[0]));
				Assert.Equal("*Cached", Source(again[1]));
			}
		}

		/// <summary>
		/// Both fields hold the same number, but only Phone is stampable. The counter tallies host
		/// resets, and after the first stamp exactly one is expected.
		/// </summary>
		[Fact]
		public void TheActionsStampTheFieldOnceAndChangeTheListsAfterWhichTheNumberIsLookedUpAgain()
		{
			DNCPlugInControl plugIn = NewPlugIn();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Phone("Phone", "773-555-0190", "Stampable='Yes'") + Phone("Mobile", "773-555-0190", ""));
			SnippetDescriptor field = PlugInControl.AppspaceDescriptors.GetSnippetByKey("Phone");
			int resets = 0;
			EventHandler counter = delegate { resets++; };
			SnippetWatcher.Host.ResetDone += counter;
			using (Form host = new Form())
			{
				DNCAlertControl alert = Found(host, plugIn, rwd)[0];

				// An unsafe answer stamps " [DNC]" after the bare number.
				Click(alert, "CommandStamp");
				Assert.Equal("773-555-0190 [DNC]", field.Value);
				Assert.Equal(1, resets);

				// Adding the number to the business-relationship list and looking it up again
				// turns it safe.
				Click(alert, "CommandEBR");
				Assert.Equal("Safe to Call", Helpers.Shown(alert, "Status"));
				Assert.Equal("EBR Override of DNC", Helpers.Shown(alert, "Result"));
				// The stamp replaces the earlier one instead of adding to it: the field reads
				// "773-555-0190 [OK]", not "[DNC] [OK]".
				Click(alert, "CommandStamp");
				Assert.Equal("773-555-0190 [OK]", field.Value);

				// The private list makes the number unsafe again. The hit count in the source
				// shows that this answer came from the service, not the cache.
				Click(alert, "CommandPDNC");
				Assert.Equal("Unsafe to Call", Helpers.Shown(alert, "Status"));
				Assert.Equal("Private DNC", Helpers.Shown(alert, "Result"));
				Assert.Equal(plugIn.GetRemainingHits() + " hits left", Source(alert));

				// The re-lookup replaced the cached answer; the other field still holds the bare number.
				DNCAlertControl again = Found(host, plugIn, rwd)[1];
				// Index 1 is the Mobile alert, which reads the number's cached answer, and that
				// answer now reflects the private list.
				Assert.Equal("Private DNC", Helpers.Shown(again, "Result"));
				Assert.Equal("*Cached", Source(again));

				// A business relationship overrides the private list too.
				Click(alert, "CommandEBR");
				// The business-relationship result wins even though the number is also on the
				// private list.
				Assert.Equal("EBR Override of DNC", Helpers.Shown(alert, "Result"));
			}
			// The event is static and outlives this test, so the counter is detached before later
			// tests raise it.
			SnippetWatcher.Host.ResetDone -= counter;
		}

		/// <summary>
		/// Seven fields cover a clean number, a national match, a private-list match, a too-short
		/// number, text that is not a number, a clean number that may not be stamped, and custom
		/// stamp texts.
		/// </summary>
		[Fact]
		public void TheActionsOfferedFollowTheAnswerAndTheField()
		{
			// The number is put on the private list before the plug-in exists, so its first lookup
			// already sees it.
			new DoNotCallRegistry().AddToPrivateList("312-555-0178");
			DNCPlugInControl plugIn = NewPlugIn();
			RegWinDescriptor rwd = Helpers.LoadRegWin(
				Phone("Clean", "312-555-0177", "Stampable='Yes'")
				+ Phone("National", "773-555-0132", "Stampable='Yes'")
				+ Phone("Private", "312-555-0178", "Stampable='Yes'")
				+ Phone("Invalid", "312-555-01", "Stampable='Yes'")
				+ Phone("Malformed", "call me", "Stampable='Yes'")
				+ Phone("Unstampable", "312-555-0177", "Stampable='no'")
				+ Phone("OwnStamps", "773-555-0132", "Stampable='Yes' SafeStamp=' (ok)' UnsafeStamp=' (no!)'"));
			using (Form host = new Form())
			{
				List<DNCAlertControl> alerts = Found(host, plugIn, rwd);
				// A safe answer offers the " [OK]" stamp and the private-list action.
				Assert.Equal("Stamp Phone Number With \" [OK]\" | " + PDNC, Offered(alerts[0]));
				Assert.Equal("Stamp Phone Number With \" [DNC]\" | " + EBR, Offered(alerts[1]));
				Assert.Equal("Stamp Phone Number With \" [DNC]\" | " + EBR, Offered(alerts[2]));
				// The too-short and non-numeric values offer no action at all.
				Assert.Equal("", Offered(alerts[3]));
				Assert.Equal("", Offered(alerts[4]));
				// Stampable='no' removes only the stamp item; the list action stays.
				Assert.Equal(PDNC, Offered(alerts[5]));
				// UnsafeStamp replaces the default " [DNC]" text, and SafeStamp goes unused for an
				// unsafe answer.
				Assert.Equal("Stamp Phone Number With \" (no!)\" | " + EBR, Offered(alerts[6]));

				// The manual alert looks up a typed number and never stamps.
				DNCAlertControl manual = (DNCAlertControl)plugIn.GetManualAlert();
				host.Controls.Add(manual);
				Helpers.Find<TextBox>(manual, "Phone").Text = "312-555-0177";
				Helpers.Find<RequestorControl>(manual, null).PerformLookup();
				Helpers.WaitFor(() => !manual.IsInvokeInProgress);
				Assert.Equal("Clean", Helpers.Shown(manual, "Result"));
				// A typed number belongs to no field, so the clean answer offers only the
				// private-list action.
				Assert.Equal(PDNC, Offered(manual));
			}
		}

		/// <summary>
		/// Code 12 is the last one with a text. Both 13 and -1 fall outside the range and give
		/// "Unknown".
		/// </summary>
		[Fact]
		public void ACodeOutsideZeroToTwelveShowsUnknown()
		{
			DNCAlertControl alert = new DNCAlertControl();
			Assert.Equal("Tier C Phone Company", alert.TranslateResult(new NumberData { ResultCode = 12 }));
			Assert.Equal("Unknown", alert.TranslateResult(new NumberData { ResultCode = 13 }));
			Assert.Equal("Unknown", alert.TranslateResult(new NumberData { ResultCode = -1 }));
		}

		/// <summary>
		/// Reflection reaches the private static hit table on DoNotCallRegistry's base type. A 0
		/// entry for the service makes its next call report an exhausted subscription.
		/// </summary>
		[Fact]
		public void AFailedCallShowsItsErrorOffersNoActionAndIsNotCached()
		{
			// The only failure the stand-in gives for a number is an exhausted subscription.
			Dictionary<string, int> hits = (Dictionary<string, int>)typeof(DoNotCallRegistry).BaseType
				.GetField("_hits", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			DNCPlugInControl plugIn = NewPlugIn();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Phone("Phone", "312-555-0179", "Stampable='Yes'"));
			using (Form host = new Form())
			{
				// The entry is set only after the plug-in exists, so only Found's lookup meets the
				// zero.
				hits["DoNotCallRegistry"] = 0;
				DNCAlertControl failed;
				try
				{
					failed = Found(host, plugIn, rwd)[0];
				}
				finally
				{
					// The entry is removed in finally, so later lookups get hits again even if
					// Found throws.
					hits.Remove("DoNotCallRegistry");
				}
				Assert.Equal("No hits remain on this subscription to DoNotCallRegistry", Helpers.Shown(failed, "Result"));
				// A failed call leaves no Status label at all, which is why Shown returns null
				// instead of a text.
				Assert.Null(Helpers.Shown(failed, "Status"));
				Assert.Equal("", Offered(failed));

				// Looking the same number up again reaches the service and comes back clean, which
				// shows the failure was not cached.
				DNCAlertControl again = Found(host, plugIn, rwd)[0];
				Assert.Equal("Clean", Helpers.Shown(again, "Result"));
				Assert.Equal(plugIn.GetRemainingHits() + " hits left", Source(again));
			}
		}
	}
}
