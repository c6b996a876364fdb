/*
 * Shows an address-verification alert. Input parameters are built from the snippets that the
 * descriptor holds for one group, a lookup runs off the UI thread through the
 * USAddressVerification proxy, and the result appears as output parameters on the embedded
 * requestor control. A lookup starts either when the alert is shown or when the requestor raises
 * LookupRequested. BeginLookup runs Lookup asynchronously through a delegate, and Lookup stores an
 * ADDResult in the shared field. InvocationCallback then moves back to the UI thread, reads that
 * result and fills either the error output or the address outputs.
 */
using System;
using System.Windows.Forms;
using RatchetSoft.Extension;

namespace EVVOVIK.ContactXtend.ADD
{
	public partial class ADDAlertControl : AlertControl
	{
		/// <summary>
		/// Claim keys used both to find snippets in the descriptor and as keys of the requestor's
		/// input and output parameters, so inputs and outputs share the same five keys.
		/// </summary>
		private const string CLAIM_ADDRESS1 = "http://ratchetsoft.com/claims/AddressVerification/ADDAddress1.xml";
		private const string CLAIM_ADDRESS2 = "http://ratchetsoft.com/claims/AddressVerification/ADDAddress2.xml";
		private const string CLAIM_CITY = "http://ratchetsoft.com/claims/AddressVerification/ADDCity.xml";
		private const string CLAIM_STATE = "http://ratchetsoft.com/claims/AddressVerification/ADDState.xml";
		private const string CLAIM_POSTALCODE = "http://ratchetsoft.com/claims/AddressVerification/ADDZip.xml";

		/// <summary>
		/// Signature of Lookup, so it can be started with BeginInvoke and ended with EndInvoke in
		/// InvocationCallback.
		/// </summary>
		public delegate void LookupDelegate();

		/// <summary>
		/// Cached cast of ParentPlugIn, filled on the first read of ParentADDPlugIn.
		/// </summary>
		private ADDPlugInControl _parentADDPlugIn;
		private string _group;
		/// <summary>
		/// Written by Lookup on the worker thread and read by InvocationCallback on the UI thread;
		/// null until the first lookup finishes, which OnShowAlert uses to decide whether to look
		/// up.
		/// </summary>
		private ADDResult _addResult;
		private USAddressVerification _proxy;
		private RegWinDescriptor _rwd;
		private bool _isInvokeInProgress = false;

		/// <summary>
		/// Runs only the designer setup; group, descriptor, proxy and requestor inputs are not set
		/// here.
		/// </summary>
		public ADDAlertControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// InitializeComponent must run first because every later step uses the controls it
		/// creates.
		/// </summary>
		public ADDAlertControl(string group, RegWinDescriptor rwd, PlugInControl parentPlugIn, string caption, AlertAuthorization auth)
			: base(parentPlugIn, caption, auth)
		{
			InitializeComponent();
			_group = group;
			_rwd = rwd;
			DynamicCaptionInit("http://ratchetsoft.com/claims/AddressVerification/ADDDynamicCaption.xml", ParentPlugIn.Caption, _rwd, "Group", _group);
			pictureBoxPoweredBy.Image = ResourceManager.GetImage("PoweredByStrikeIron.bmp");
			// Sets a notification prefix only when the plug-in's NotificationControl setting
			// equals that exact text.
			if (ParentADDPlugIn.NotificationControl == "Alert Created")
			{
				Notification = "ADD:";
			}
			// Without a descriptor no auto-remove key is set.
			AutoRemoveRegWinKey = rwd != null ? rwd.Key : null;
			pictureBoxPoweredBy.Image = ResourceManager.GetBitmap("PoweredByStrikeIron.bmp");
			requestorControl1.AlertControl = this;
			// With a null _rwd, GetSnippet returns null for each parameter, so the inputs are
			// created without snippets.
			FillInputParameters();
			requestorControl1.Link = ParentADDPlugIn.DefaultLinkState;
			requestorControl1.LookupRequested += new EventHandler(RequestorControl1_LookupRequested);
			_proxy = new USAddressVerification();
		}

		/// <summary>
		/// A ParentPlugIn of another type makes the explicit cast throw InvalidCastException on
		/// first access.
		/// </summary>
		public ADDPlugInControl ParentADDPlugIn
		{
			get
			{
				if (_parentADDPlugIn == null)
				{
					_parentADDPlugIn = (ADDPlugInControl)ParentPlugIn;
				}
				return _parentADDPlugIn;
			}
		}

		public bool IsInvokeInProgress
		{
			get { return _isInvokeInProgress; }
			set { _isInvokeInProgress = value; }
		}

		public string Group
		{
			get { return _group; }
			set { _group = value; }
		}

		public ADDResult ADDResult
		{
			get { return _addResult; }
			set { _addResult = value; }
		}

		/// <summary>
		/// Looks up at most once automatically: after any lookup, even a failed one, ADDResult is
		/// non-null and this is skipped.
		/// </summary>
		protected override void OnShowAlert()
		{
			if (this.ADDResult == null && ParentADDPlugIn.AutoLookup && requestorControl1.CanLookup())
			{
				BeginLookup(true, false);
			}
		}

		public void BeginLookup(bool useCache, bool showError)
		{
			IsInvokeInProgress = true;
			// Set here on the UI thread; InvocationCallback resets it there.
			this.Cursor = Cursors.WaitCursor;
			// Lookup runs on a thread-pool thread; the delegate itself is passed as async state so
			// the callback can call EndInvoke on it.
			LookupDelegate lookup = new LookupDelegate(Lookup);
			lookup.BeginInvoke(new AsyncCallback(InvocationCallback), lookup);
		}

		/// <summary>
		/// Called on the worker thread when Lookup ends; if invoking is required it re-enters
		/// itself on the UI thread through Invoke and returns, so the rest runs only there.
		/// </summary>
		public void InvocationCallback(IAsyncResult ar)
		{
			if (ParentPlugIn.InvokeRequired)
			{
				Invoke(new AsyncCallback(InvocationCallback), new object[] { ar });
				return;
			}

			// EndInvoke turns an exception that Lookup did not catch into a result, so a result
			// always exists here; a null Address means the call failed and Message holds the error
			// text.
			try
			{
				((LookupDelegate)ar.AsyncState).EndInvoke(ar);
			}
			catch (Exception ex)
			{
				this.ADDResult = new ADDResult(null, ex.Message);
			}
			this.Cursor = Cursors.Default;
			// A failed call gives ADDResult(null, message), so the message is shown; a success
			// gives ADDResult(address, null), so the address fields are shown.
			if (this.ADDResult.Address == null)
			{
				FillOutputParameters(this.ADDResult.Message);
			}
			else
			{
				FillOutputParameters(this.ADDResult.Address);
			}
			IsInvokeInProgress = false;
		}

		/// <summary>
		/// Runs on the worker thread; proxy settings are refreshed from the plug-in on each call so
		/// a changed timeout, credentials or SSL option apply to the next lookup.
		/// </summary>
		public void Lookup()
		{
			_proxy.Timeout = ParentADDPlugIn.TimeoutInMilliseconds;
			_proxy.Url = ParentADDPlugIn.GetURLWithSSLOption(_proxy.Url);
			_proxy.LicenseInfoValue = new LicenseInfo();
			_proxy.LicenseInfoValue.RegisteredUser = new RegisteredUser();
			_proxy.LicenseInfoValue.RegisteredUser.UserID = ParentADDPlugIn.UserID;
			_proxy.LicenseInfoValue.RegisteredUser.Password = ParentADDPlugIn.Password;

			// City Springfield, State IL and Zip 62701 give "Springfield,IL 62701"; a blank input
			// becomes null, which Format writes as empty text, as in ",IL 62701".
			string cityStateZip = string.Format("{0},{1} {2}", GetInputString(CLAIM_CITY), GetInputString(CLAIM_STATE), GetInputString(CLAIM_POSTALCODE));
			try
			{
				// Any exception here is stored as a result with its message instead of being
				// thrown.
				USAddress address = _proxy.VerifyAddressUSA(GetInputString(CLAIM_ADDRESS1), GetInputString(CLAIM_ADDRESS2), cityStateZip, null, null, casingEnum.Proper);
				this.ADDResult = new ADDResult(address, null);
			}
			catch (Exception ex)
			{
				requestorControl1.HideWorkingMessage();
				this.ADDResult = new ADDResult(null, ex.Message);
			}
		}

		private void RequestorControl1_LookupRequested(object sender, EventArgs e)
		{
			BeginLookup(false, true);
		}

		/// <summary>
		/// Returns null when there is no descriptor; otherwise returns the snippet for the claim
		/// key whose "Group" value matches group.
		/// </summary>
		private SnippetDescriptor GetSnippet(string claimKey, string group)
		{
			return _rwd == null ? null : _rwd.GetSnippetByClaimKey(claimKey, "Group", group);
		}

		/// <summary>
		/// Builds the five inputs with their snippets; GetInputString later reads values back by
		/// claim key.
		/// </summary>
		private void FillInputParameters()
		{
			RequestorParameterCollection parameters = new RequestorParameterCollection();
			parameters.Add(new RequestorParameterString(CLAIM_ADDRESS1, GetSnippet(CLAIM_ADDRESS1, Group), "Address1", true));
			parameters.Add(new RequestorParameterString(CLAIM_ADDRESS2, GetSnippet(CLAIM_ADDRESS2, Group), "Address2", false));
			parameters.Add(new RequestorParameterString(CLAIM_CITY, GetSnippet(CLAIM_CITY, Group), "City", true));
			parameters.Add(new RequestorParameterString(CLAIM_STATE, GetSnippet(CLAIM_STATE, Group), "State", true));
			parameters.Add(new RequestorParameterString(CLAIM_POSTALCODE, GetSnippet(CLAIM_POSTALCODE, Group), "Zip", false));
			requestorControl1.InputParameters = parameters;
		}

		/// <summary>
		/// Messages containing "404" or "402" are replaced by short text, checked in that order, so
		/// a message with both becomes "No listing found". Other messages appear unchanged in a
		/// single Error output without a snippet.
		/// </summary>
		private void FillOutputParameters(string error)
		{
			if (error.IndexOf("404") >= 0)
			{
				error = "No listing found";
			}
			else if (error.IndexOf("402") >= 0)
			{
				error = "City or State Invalid";
			}

			RequestorParameterCollection parameters = new RequestorParameterCollection();
			parameters.Add(new RequestorParameterString("Error", (SnippetDescriptor)null, "Error", false, error));
			requestorControl1.OutputParameters = parameters;
			// The remaining-hits source is shown only when the proxy holds subscription info.
			requestorControl1.OutputSource = _proxy.SubscriptionInfoValue != null
				? string.Format("{0} hits left", _proxy.SubscriptionInfoValue.RemainingHits)
				: null;
		}

		/// <summary>
		/// Shows the verified fields under the same claim keys and snippets as the inputs; Zip
		/// takes the ZIP+4 value.
		/// </summary>
		private void FillOutputParameters(USAddress address)
		{
			string group = Group;
			// InvocationCallback passes only non-null addresses here; a null address clears the
			// outputs.
			if (address == null)
			{
				requestorControl1.OutputParameters = null;
				return;
			}

			RequestorParameterCollection parameters = new RequestorParameterCollection();
			parameters.Add(new RequestorParameterString(CLAIM_ADDRESS1, GetSnippet(CLAIM_ADDRESS1, group), "Address1", false, address.AddressLine1));
			parameters.Add(new RequestorParameterString(CLAIM_ADDRESS2, GetSnippet(CLAIM_ADDRESS2, group), "Address2", false, address.AddressLine2));
			parameters.Add(new RequestorParameterString(CLAIM_CITY, GetSnippet(CLAIM_CITY, group), "City", false, address.City));
			parameters.Add(new RequestorParameterString(CLAIM_STATE, GetSnippet(CLAIM_STATE, group), "State", false, address.State));
			parameters.Add(new RequestorParameterString(CLAIM_POSTALCODE, GetSnippet(CLAIM_POSTALCODE, group), "Zip", false, address.ZipPlus4));
			requestorControl1.OutputParameters = parameters;
			requestorControl1.OutputSource = string.Format("{0} hits left", _proxy.SubscriptionInfoValue.RemainingHits);
		}

		/// <summary>
		/// Both a missing value and an empty string become null, so blank fields reach the service
		/// as null rather than empty text.
		/// </summary>
		private string GetInputString(string key)
		{
			object value = requestorControl1.InputParameters.GetByKey(key).Value;
			if (value == null)
			{
				return null;
			}
			if ((string)value == string.Empty)
			{
				return null;
			}
			return (string)value;
		}

		private void pictureBoxPoweredBy_Click(object sender, EventArgs e)
		{
			Browser.OpenStrikeIronHome();
		}
	}

	/// <summary>
	/// Carries one lookup outcome: Address on success with Message null, or a null Address with the
	/// error text in Message.
	/// </summary>
	public class ADDResult
	{
		public USAddress Address;
		public string Message;

		public ADDResult(USAddress address, string message)
		{
			this.Address = address;
			Message = message;
		}
	}
}
