/*
 * Verifies addresses with the e-mail verification alert. Verify sets manual lookup, so showing the
 * alert looks nothing up, which the null EMVResult confirms. It then checks All Servers, runs the
 * lookup, and waits. The tests read the Result label's text and colour.
 */
using System.Drawing;
using System.Windows.Forms;
using EVVOVIK.ContactXtend.EMV;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class EMVTests
	{
		static EMVAlertControl Verify(string email)
		{
			PlugInControl.AppspaceService.ConfigSetValue("http://ratchetsoft.com/plugins/emv", "LookupControl", "Manually Lookup");
			EMVPlugInControl plugIn = new EMVPlugInControl();
			RegWinDescriptor rwd = Helpers.LoadRegWin(Helpers.Snippet("Mail", email,
				"http://ratchetsoft.com/claims/EmailVerification/EMVEmail.xml", "Group='Sales'"));
			plugIn.RegWinFound(rwd.Key);
			EMVAlertControl alert = (EMVAlertControl)plugIn.AlertControls[0];
			Assert.Equal("Email Verification - Sales", alert.Caption);
			alert.ShowAlert();
			Assert.Null(alert.EMVResult);

			// The option is set on the alert before PerformLookup, so this lookup uses it.
			Helpers.Find<CheckBox>(alert, "All Servers").Checked = true;
			Helpers.Find<RequestorControl>(alert, null).PerformLookup();
			Helpers.WaitFor(() => !alert.IsInvokeInProgress);
			return alert;
		}

		[Fact]
		public void AKnownMailboxIsValidInGreenWithTheServersReason()
		{
			EMVAlertControl alert = Verify("john.smith@example.com");
			Assert.Equal("VALID", Helpers.Shown(alert, "Result"));
			Assert.Equal(Color.Green, Helpers.Find<Label>(alert, "Result").ForeColor);
			Assert.Contains("exists", Helpers.Shown(alert, "Reason"));
		}

		[Fact]
		public void AnUnknownMailboxIsInvalidInRed()
		{
			EMVAlertControl alert = Verify("nobody@example.com");
			Assert.Equal("INVALID", Helpers.Shown(alert, "Result"));
			Assert.Equal(Color.Red, Helpers.Find<Label>(alert, "Result").ForeColor);
		}
	}
}
