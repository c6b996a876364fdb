// Stand-in for the StrikeIron Residential Lookup web service client: searches the person (P) rows
// of listings.txt in-process.
using System;
using System.Collections.Generic;
using System.Linq;
using StrikeIron.StandIn;

namespace EVVOVIK.ContactXtend.RSL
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
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		public USState State { get; set; }
		public string PostalCode { get; set; }
		public string PhoneNumber { get; set; }
	}

	public class ResidentialResult
	{
		public Listing[] Listing { get; set; }
		public int CountOfMatchFound { get; set; }
		public int CountOfMatchReturned { get; set; }
	}

	public class ResidentialLookup : ServiceClient<LicenseInfo>
	{
		/// <summary>Groups of first names taken as similar: variants and nicknames.</summary>
		private static readonly string[][] _similarFirstNames = ("John Jon Johnny Jonathan Jack|William Will Bill Billy Liam|" +
			"Robert Rob Bob Bobby Robbie|Katherine Catherine Kathryn Kate Katie Kathy Cathy|Elizabeth Liz Beth Betsy Betty Eliza|" +
			"Michael Mike Mikhail Mick Mickey|James Jim Jimmy Jamie|Richard Rick Dick Rich Ricky|Steven Stephen Steve|" +
			"Christopher Chris Kris|Thomas Tom Tommy|Daniel Dan Danny|Susan Sue Suzanne Susie|Patricia Pat Patty Trish|" +
			"Patrick Pat Paddy|Margaret Peggy Maggie Meg|Mary Maria Marie Molly|Joseph Joe Joey|Anthony Tony|Jane Jean Janet Jenny")
			.ToUpperInvariant().Split('|').Select(g => g.Split(' ')).ToArray();

		public ResidentialLookup()
			: base("ResidentialLookup")
		{
		}

		/// <summary>
		/// One page (30) of the people that match, from the 1-based startingRecord. Names match
		/// whole and ignoring case; matchFirstInitial matches any first name with the same first
		/// letter, matchSimilarFirstNames also takes the name's variants and nicknames (Jon for
		/// John), matchSimilarLastNames also takes last names that sound alike (Soundex: Smyth for
		/// Smith). Empty filters match any. Response is "Success", or says that nothing matched.
		/// </summary>
		public ResidentialResult Lookup(string firstName, bool matchFirstInitial, bool matchSimilarFirstNames, string lastName, bool matchSimilarLastNames, string address, string city, USState state, string postalCode, bool sortByName, string startingRecord)
		{
			Call(true);
			string first = (firstName ?? string.Empty).Trim().ToUpperInvariant();
			string last = (lastName ?? string.Empty).Trim().ToUpperInvariant();
			List<Entry> found = Shared.Find(e => e.IsPerson
				&& (first.Length == 0 || e.First.ToUpperInvariant() == first
					|| (matchFirstInitial && e.First.ToUpperInvariant()[0] == first[0])
					|| (matchSimilarFirstNames && _similarFirstNames.Any(g => g.Contains(first) && g.Contains(e.First.ToUpperInvariant()))))
				&& (last.Length == 0 || e.Last.ToUpperInvariant() == last
					|| (matchSimilarLastNames && Shared.Soundex(e.Last) == Shared.Soundex(last))),
				address, city, state.ToString(), postalCode, sortByName);
			Listing[] page = Shared.Page(found, startingRecord).Select(e => new Listing
			{
				ListingName = e.ListingName,
				FirstName = e.First,
				LastName = e.Last,
				Address = e.Address,
				City = e.City,
				State = (USState)Enum.Parse(typeof(USState), e.State),
				PostalCode = e.Zip5,
				PhoneNumber = e.Phone
			}).ToArray();
			if (found.Count == 0)
			{
				Respond("No residential listing matches the search");
			}
			return new ResidentialResult { Listing = page, CountOfMatchFound = found.Count, CountOfMatchReturned = page.Length };
		}
	}
}
