/*
 * Holds one lookup outcome. NumberData is null when the lookup failed, leaving only the Result
 * text.
 */
namespace EVVOVIK.ContactXtend.DNC
{
	/// <summary>
	/// Summary description for DNCResult.
	/// </summary>
	public class DNCResult
	{
		public NumberData NumberData;


		public string OutputSource;

		public string Result;
		public DNCResult(NumberData numberData, string result, string outputMessage)
		{
			NumberData = numberData;
			OutputSource = outputMessage;
			Result = result;
		}
	}
}
