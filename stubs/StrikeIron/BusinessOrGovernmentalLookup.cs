// Stand-in for the StrikeIron Business or Governmental Lookup web service client: searches the
// business (B) and governmental (G) rows of listings.txt in-process.
using System;
using System.Collections.Generic;
using System.Linq;
using StrikeIron.StandIn;

namespace EVVOVIK.ContactXtend.BGL
{
	public enum USState { AL, AK, AZ, AR, CA, CO, CT, DE, DC, FL, GA, HI, ID, IL, IN, IA, KS, KY, LA, ME, MD, MA, MI, MN, MS, MO, MT, NE, NV, NH, NJ, NM, NY, NC, ND, OH, OK, OR, PA, RI, SC, SD, TN, TX, UT, VT, VA, WA, WV, WI, WY }

	public class RegisteredUser
	{
		public string UserID { get; set; }
		public string Password { get; set; }
	}

	public class LicenseInfo
	{
		public RegisteredUser RegisteredUser { get; set; }
	}

	public class Listing
	{
		public string ListingName { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		public USState State { get; set; }
		public string PostalCode { get; set; }
		public string PhoneNumber { get; set; }
	}

	public class BusinessOrGovernmentalResult
	{
		public Listing[] Listing { get; set; }
		public int CountOfMatchFound { get; set; }
		public int CountOfMatchReturned { get; set; }
	}

	public class BusinessOrGovernmentalLookup : ServiceClient<LicenseInfo>
	{
		public BusinessOrGovernmentalLookup()
			: base("BusinessOrGovernmentalLookup")
		{
		}

		/// <summary>
		/// One page (30) of the listings that match, from the 1-based startingRecord. The name
		/// matches when each of its words begins a word of the listing name ("pizza" finds "Tony's
		/// Pizza"), or sounds like one with similarWords; exactName wants the whole name instead.
		/// Empty filters match any. Response is "Success", or says that nothing matched.
		/// </summary>
		public BusinessOrGovernmentalResult Lookup(string name, bool exactName, bool similarWords, string address, string city, USState state, string postalCode, bool sortByName, string startingRecord)
		{
			Call(true);
			string[] wanted = Words(name);
			List<Entry> found = Shared.Find(e => !e.IsPerson && (exactName
				? Shared.Same(e.Name, name)
				: wanted.All(w => Words(e.Name).Any(h => h.StartsWith(w) || (similarWords && Shared.Soundex(w).Length > 0 && Shared.Soundex(h) == Shared.Soundex(w))))),
				address, city, state.ToString(), postalCode, sortByName);
			Listing[] page = Shared.Page(found, startingRecord).Select(e => new Listing
			{
				ListingName = e.Name,
				Address = e.Address,
				City = e.City,
				State = (USState)Enum.Parse(typeof(USState), e.State),
				PostalCode = e.Zip5,
				PhoneNumber = e.Phone
			}).ToArray();
			if (found.Count == 0)
			{
				Respond("No business or governmental listing matches the search");
			}
			return new BusinessOrGovernmentalResult { Listing = page, CountOfMatchFound = found.Count, CountOfMatchReturned = page.Length };
		}

		private static string[] Words(string text)
		{
			return (text ?? string.Empty).ToUpperInvariant().Replace("'", string.Empty)
				.Split(" &-.,/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
