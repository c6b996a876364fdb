namespace EVVOVIK.ContactXtend.EMV
{
	/// <summary>
	/// Summary description for EMVResult.
	/// </summary>
	public class EMVResult
	{
		/// <summary>
		/// "VALID" or "INVALID", or the error text when the service call failed.
		/// </summary>
		public string Result;

		public string Reason;

		public string OutputMessage;

		public EMVResult(string result, string reason, string outputMessage)
		{
			Result = result;
			Reason = reason;
			OutputMessage = outputMessage;
		}
	}
}
