/*
 * Bundles a Listing with a result string and an output message; the constructor sets all three,
 * and the public fields can be reassigned later.
 */
using RatchetSoft.EVVOVIK.RPL.RPLWS;

namespace EVVOVIK.ContactXtend.RPL
{
	/// <summary>
	/// Summary description for RPLResult.
	/// </summary>
	public class RPLResult
	{
		public Listing Listing;

		public string Result;

		public string OutputMessage;

		public RPLResult(Listing listing, string result, string outputMessage)
		{
			Listing = listing;
			Result = result;
			OutputMessage = outputMessage;
		}
	}
}
