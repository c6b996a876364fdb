/*
 * Tests the map launcher. MapIt loads a window of address fields in group G1, runs the alert's
 * lookup, and returns the address the browser was sent, read from the log file that NewBrowserLog
 * names. NewPlugIn writes the image source, manual-alert and link-template settings before
 * construction. The other tests cover state-name conversion, the panel's map image, and when the
 * manual alert exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EVVOVIK.ContactXtend;
using EVVOVIK.ContactXtend.MAP;
using Janus.Windows.EditControls;
using RatchetSoft.Extension;
using Xunit;

namespace Tests
{
	public class MAPTests
	{
		const string MAPKEY = "http://ratchetsoft.com/plugins/map";
		const string CLAIMS = "http://ratchetsoft.com/claims/MapLauncher/";

		static MAPPlugInControl NewPlugIn(string imageSource)
		{
			PlugInControl.AppspaceService.ConfigSetValue(MAPKEY, "ImageSource", imageSource);
			PlugInControl.AppspaceService.ConfigSetValue(MAPKEY, "ShowManualAlert", bool.FalseString);
			// The placeholders in braces are filled from the fields whose claims match their
			// names.
			PlugInControl.AppspaceService.ConfigSetValue(MAPKEY, "LinkTemplate", "http://maps.test/?a={Address}&c={City}&s={State}&z={Zip}");
			return new MAPPlugInControl();
		}

		static string MapIt(MAPPlugInControl plugIn, string snippets)
		{
			RegWinDescriptor rwd = Helpers.LoadRegWin(snippets);
			plugIn.RegWinFound(rwd.Key);
			// The newest alert belongs to the window just found.
			AlertControl alert = plugIn.AlertControls[plugIn.AlertControls.Count - 1];
			Assert.Equal("Map Launcher - G1", alert.Caption);
			// The log is set up before the lookup, and BrowserOpened waits until the launch has
			// written to it.
			string log = Helpers.NewBrowserLog();
			Helpers.Find<RequestorControl>(alert, null).PerformLookup();
			return Helpers.BrowserOpened(log);
		}

		[Fact]
		public void MapItOpensTheTemplateFilledFromTheWindowsFields()
		{
			string link = MapIt(NewPlugIn("file:///nonexistent.gif"),
				Helpers.Snippet("Street", "12 Main St", CLAIMS + "MAPAddress.xml", "Group='G1'")
				+ Helpers.Snippet("Town", "Springfield", CLAIMS + "MAPCity.xml", "Group='G1'")
				+ Helpers.Snippet("St", "Illinois", CLAIMS + "MAPState.xml", "Group='G1'")
				+ Helpers.Snippet("Zip", "62701", CLAIMS + "MAPZip.xml", "Group='G1'"));

			// The value is form-encoded ("12 Main St" becomes "12+Main+St"), and "Illinois" is
			// converted to "IL".
			Assert.Equal("http://maps.test/?a=12+Main+St&c=Springfield&s=IL&z=62701", link);
		}

		[Fact]
		public void AMissingFieldLeavesItsPlaceInTheTemplateEmpty()
		{
			string link = MapIt(NewPlugIn("file:///nonexistent.gif"),
				Helpers.Snippet("Street", "12 Main St", CLAIMS + "MAPAddress.xml", "Group='G1'")
				+ Helpers.Snippet("Town", "Springfield", CLAIMS + "MAPCity.xml", "Group='G1'")
				+ Helpers.Snippet("St", "IL", CLAIMS + "MAPState.xml", "Group='G1'"));

			// With no Zip field, the placeholder becomes empty ("z=") instead of staying as
			// literal braces.
			Assert.Equal("http://maps.test/?a=12+Main+St&c=Springfield&s=IL&z=", link);
		}

		[Fact]
		public void StateConverterGivesTheTwoLetterCodeOfAFullStateName()
		{
			// Matching ignores case, a two-letter code passes through unchanged, and an unknown
			// name comes back as given.
			Assert.Equal("IL", PlugInControlCX.StateConverter("Illinois"));
			Assert.Equal("NY", PlugInControlCX.StateConverter("new york"));
			Assert.Equal("IL", PlugInControlCX.StateConverter("IL"));
			Assert.Equal("Atlantis", PlugInControlCX.StateConverter("Atlantis"));
		}

		[Fact]
		public void TheImageSourceIsShownAndAnUnreadableOneGivesTheBundledImage()
		{
			string file = Path.GetTempFileName();
			new Bitmap(40, 10).Save(file, System.Drawing.Imaging.ImageFormat.Png);
			// The size read back (40x10) shows that the file itself was loaded.
			Assert.Equal(new Size(40, 10), NewPlugIn(new Uri(file).AbsoluteUri).MapImage.Size);
			File.Delete(file);

			// An unreadable source falls back to the bundled image, compared here by size.
			Assert.Equal(ResourceManager.GetImage("mapLaunch.gif").Size, NewPlugIn("file:///nonexistent.gif").MapImage.Size);

			// A source typed into the shown panel is downloaded again, and only this (the UI) thread
			// touches the picture.
			MAPPlugInControl plugIn = NewPlugIn("file:///nonexistent.gif");
			// Without a handle, InvokeRequired would report false on any thread, so the handle is
			// created first to make the thread check mean something.
			plugIn.CreateControl();
			PictureBox picture = Helpers.Find<PictureBox>(plugIn, "pictureBoxLink");
			bool offUIThread = false;
			// The flag is or-ed in, so a single invalidation from another thread keeps it true.
			picture.Invalidated += delegate { offUIThread |= picture.InvokeRequired; };
			// The same file gets a 20x30 image, so the new size proves the panel read the source
			// again instead of keeping the old image.
			new Bitmap(20, 30).Save(file, System.Drawing.Imaging.ImageFormat.Png);
			Helpers.Find<Control>(plugIn, "editBoxMapImageSource").Text = new Uri(file).AbsoluteUri;
			Helpers.Raise(Helpers.Find<Control>(plugIn, "editBoxMapImageSource"), "OnLeave");
			File.Delete(file);
			Assert.Equal(new Size(20, 30), plugIn.MapImage.Size);
			Assert.False(offUIThread);
		}

		[Fact]
		public void TheManualAlertFollowsItsSettingAndEnabledAndTheSettingIsReadBack()
		{
			MAPPlugInControl plugIn = NewPlugIn("file:///nonexistent.gif");
			UICheckBox showManual = Helpers.Find<UICheckBox>(plugIn, "uiCheckBoxShowManualAlert");

			// Checking the box adds the manual alert at once. Disabling the plug-in removes it,
			// and enabling it brings it back.
			showManual.Checked = true;
			Assert.Equal("Map Launcher - Manual", plugIn.AlertControls[0].Caption);
			plugIn.Enabled = false;
			Assert.Equal(0, plugIn.AlertControls.Count);
			plugIn.Enabled = true;
			Assert.Equal(1, plugIn.AlertControls.Count);

			// A plug-in built afterwards reads the saved setting and starts with the manual alert.
			MAPPlugInControl next = new MAPPlugInControl();
			Assert.True(next.IsManualEntryEnabled);
			Assert.Equal(1, next.AlertControls.Count);

			showManual.Checked = false;
			Assert.Equal(0, plugIn.AlertControls.Count);
			Assert.False(new MAPPlugInControl().IsManualEntryEnabled);
		}
	}
}
