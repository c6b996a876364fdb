// Stand-in for the StrikeIron U.S. Address Verification web service client: verifies addresses
// in-process against the addresses in listings.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StrikeIron.StandIn;

namespace EVVOVIK.ContactXtend.ADD
{
	public enum casingEnum { Proper, Upper, Lower }

	public class RegisteredUser
	{
		public string UserID { get; set; }
		public string Password { get; set; }
	}

	public class LicenseInfo
	{
		public RegisteredUser RegisteredUser { get; set; }
	}

	public class USAddress
	{
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string ZipPlus4 { get; set; }
	}

	public class USAddressVerification : ServiceClient<LicenseInfo>
	{
		private static readonly string[] _unitWords = { "APT", "STE", "UNIT", "RM", "FL" };

		public USAddressVerification()
			: base("USAddressVerification")
		{
		}

		/// <summary>
		/// The standardized address with its ZIP+4, in the casing asked for. cityStateZip is
		/// "City,ST Zip" (the state by code or name; the zip may be missing, and stands in for a
		/// missing city). A unit at the end of addressLine1 ("Apt 2") moves to AddressLine2.
		/// firmName and urbanization are accepted and not used. Throws a fault whose message
		/// starts with 402 for an unknown city or state and with 404 for an unknown street address.
		/// </summary>
		public USAddress VerifyAddressUSA(string addressLine1, string addressLine2, string cityStateZip, string firmName, string urbanization, casingEnum casing)
		{
			Call(true);
			string text = cityStateZip ?? string.Empty;
			int comma = text.LastIndexOf(',');
			Match stateZip = Regex.Match(comma < 0 ? string.Empty : text.Substring(comma + 1), @"^\s*(.*?)\s*(\d{5}(?:-\d{4})?)?\s*$");
			string city = comma < 0 ? string.Empty : text.Substring(0, comma).Trim();
			string state = Shared.StateCode(stateZip.Groups[1].Value);
			string zip = stateZip.Groups[2].Value;
			List<Entry> inCity = Shared.Listings.FindAll(e => e.State == state
				&& (city.Length > 0 ? Shared.Same(e.City, city) : zip.Length > 0 && e.Zip5 == zip.Substring(0, 5)));
			if (state == null || inCity.Count == 0)
			{
				throw Shared.Fault("402: Unknown city or state \"" + city + ", " + stateZip.Groups[1].Value + "\"");
			}

			List<string> words = Shared.NormalizeStreet(addressLine1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			int unitAt = words.Count < 2 ? -1 : words.FindIndex(1, w => _unitWords.Contains(w) || w.StartsWith("#"));
			string unit = unitAt < 0 ? string.Empty : string.Join(" ", words.Skip(unitAt));
			string street = string.Join(" ", unitAt < 0 ? words : words.Take(unitAt));
			Entry found = inCity.Find(e => Shared.NormalizeStreet(e.Address) == street);
			if (found == null)
			{
				throw Shared.Fault("404: Street address \"" + addressLine1 + "\" not found in " + inCity[0].City + ", " + state);
			}
			return new USAddress
			{
				AddressLine1 = Case(found.Address, casing),
				AddressLine2 = Case((unit + " " + Shared.NormalizeStreet(addressLine2)).Trim(), casing),
				City = Case(found.City, casing),
				State = casing == casingEnum.Lower ? state.ToLowerInvariant() : state,
				ZipPlus4 = found.Zip4
			};
		}

		/// <summary>
		/// Proper casing capitalizes each word but keeps directions (N, SW) and units with digits
		/// ("4B") upper case and ordinal endings ("2nd") lower case.
		/// </summary>
		private static string Case(string text, casingEnum casing)
		{
			if (casing == casingEnum.Upper)
			{
				return text.ToUpperInvariant();
			}
			if (casing == casingEnum.Lower)
			{
				return text.ToLowerInvariant();
			}
			return Regex.Replace(text.ToUpperInvariant(), @"\S+", m =>
			{
				string word = m.Value;
				if (Regex.IsMatch(word, @"^\d+(ST|ND|RD|TH)$"))
				{
					return word.Substring(0, word.Length - 2) + word.Substring(word.Length - 2).ToLowerInvariant();
				}
				if (word.Any(char.IsDigit) || Regex.IsMatch(word, "^([NSEW]|NE|NW|SE|SW)$"))
				{
					return word;
				}
				return word.Substring(0, 1) + word.Substring(1).ToLowerInvariant();
			});
		}
	}
}
