// Stand-in for what the six StrikeIron web service clients (generated SOAP proxies) share: call
// settings, license and subscription headers, and the embedded data files the services answer from.
// Nothing is contacted; every call is answered in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;

namespace StrikeIron.StandIn
{
	public class SubscriptionInfo
	{
		public int RemainingHits { get; set; }
	}

	public class ResponseInfo
	{
		public string Response { get; set; }
	}

	/// <summary>
	/// Base of every client. Credentials are carried but not checked. Each service has its own hit
	/// count, shared by all its client objects, which every lookup lowers by one.
	/// </summary>
	public abstract class ServiceClient<TLicense> where TLicense : class
	{
		private const int StartingHits = 1000;
		private static readonly object _hitsLock = new object();
		private static readonly Dictionary<string, int> _hits = new Dictionary<string, int>();
		private readonly string _service;

		protected ServiceClient(string service)
		{
			_service = service;
			Url = "http://ws.strikeiron.com/StrikeIron/" + service;
			Timeout = 100000;
		}

		public int Timeout { get; set; }
		public string Url { get; set; }
		public TLicense LicenseInfoValue { get; set; }
		public SubscriptionInfo SubscriptionInfoValue { get; set; }
		public ResponseInfo ResponseInfoValue { get; set; }

		/// <summary>
		/// Fills SubscriptionInfoValue without spending a hit.
		/// </summary>
		public void GetRemainingHits()
		{
			Call(false);
		}

		/// <summary>
		/// Starts a call: checks the URL, spends a hit when asked, and answers "Success" unless the
		/// lookup then says otherwise. Throws when no hit is left.
		/// </summary>
		protected void Call(bool spend)
		{
			Uri uri;
			if (!Uri.TryCreate(Url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				throw new InvalidOperationException("The request URL is not a valid http or https address: " + Url);
			}
			int hits;
			lock (_hitsLock)
			{
				if (!_hits.TryGetValue(_service, out hits))
				{
					hits = StartingHits;
				}
				if (spend && hits > 0)
				{
					hits--;
				}
				else if (spend)
				{
					SubscriptionInfoValue = new SubscriptionInfo { RemainingHits = 0 };
					throw Shared.Fault("No hits remain on this subscription to " + _service);
				}
				_hits[_service] = hits;
			}
			SubscriptionInfoValue = new SubscriptionInfo { RemainingHits = hits };
			Respond("Success");
		}

		protected void Respond(string response)
		{
			ResponseInfoValue = new ResponseInfo { Response = response };
		}
	}

	/// <summary>
	/// One row of listings.txt: a person (P), business (B) or governmental office (G).
	/// </summary>
	internal sealed class Entry
	{
		public string Kind, Name, First, Last, Address, City, State, Zip4, Phone, PhoneDigits;

		public bool IsPerson { get { return Kind == "P"; } }
		public string ListingName { get { return IsPerson ? Last + ", " + First : Name; } }
		public string Zip5 { get { return Zip4.Substring(0, 5); } }
	}

	internal static class Shared
	{
		public const int PageSize = 30;

		private static readonly Lazy<List<Entry>> _listings = new Lazy<List<Entry>>(() => Read("listings.txt")
			.Select(f => new Entry { Kind = f[0], Name = f[1], First = f[2], Last = f[3], Address = f[4], City = f[5], State = f[6], Zip4 = f[7], Phone = f[8], PhoneDigits = PhoneDigits(f[8]) })
			.ToList());

		private static readonly Dictionary<string, string> _abbreviations = Pairs(
			"STREET ST AVENUE AVE AV AVE ROAD RD BOULEVARD BLVD DRIVE DR LANE LN COURT CT PLACE PL PARKWAY PKWY TERRACE TER " +
			"HIGHWAY HWY CIRCLE CIR SQUARE SQ NORTH N SOUTH S EAST E WEST W NORTHEAST NE NORTHWEST NW SOUTHEAST SE SOUTHWEST SW " +
			"SUITE STE APARTMENT APT ROOM RM FLOOR FL");

		private static readonly string[] _states = ("AL Alabama,AK Alaska,AZ Arizona,AR Arkansas,CA California,CO Colorado,CT Connecticut," +
			"DE Delaware,DC District of Columbia,FL Florida,GA Georgia,HI Hawaii,ID Idaho,IL Illinois,IN Indiana,IA Iowa,KS Kansas," +
			"KY Kentucky,LA Louisiana,ME Maine,MD Maryland,MA Massachusetts,MI Michigan,MN Minnesota,MS Mississippi,MO Missouri," +
			"MT Montana,NE Nebraska,NV Nevada,NH New Hampshire,NJ New Jersey,NM New Mexico,NY New York,NC North Carolina," +
			"ND North Dakota,OH Ohio,OK Oklahoma,OR Oregon,PA Pennsylvania,RI Rhode Island,SC South Carolina,SD South Dakota," +
			"TN Tennessee,TX Texas,UT Utah,VT Vermont,VA Virginia,WA Washington,WV West Virginia,WI Wisconsin,WY Wyoming").Split(',');

		public static List<Entry> Listings { get { return _listings.Value; } }

		public static SoapException Fault(string message)
		{
			return new SoapException(message, SoapException.ClientFaultCode);
		}

		/// <summary>
		/// The rows of an embedded tab-separated file, without its "#" comment lines and header line.
		/// </summary>
		public static List<string[]> Read(string file)
		{
			System.Reflection.Assembly assembly = typeof(Shared).Assembly;
			string name = assembly.GetManifestResourceNames().First(n => n.EndsWith("." + file, StringComparison.OrdinalIgnoreCase));
			List<string[]> rows = new List<string[]>();
			bool header = true;
			using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(name)))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Trim().Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					if (!header)
					{
						rows.Add(line.Split('\t'));
					}
					header = false;
				}
			}
			return rows;
		}

		/// <summary>
		/// Only digits, spaces and ( ) - . + may make up a phone number.
		/// </summary>
		public static bool IsPhoneText(string phone)
		{
			// A stamp in brackets after the number, such as " [DNC]", is not part of it.
			return phone != null && Regex.Replace(phone, @"\[[^\]]*\]", "").All(c => char.IsDigit(c) || " ()-.+".IndexOf(c) >= 0);
		}

		/// <summary>
		/// The 10 digits of a US number (a leading 1 dropped), or null when it has no valid 10.
		/// </summary>
		public static string PhoneDigits(string phone)
		{
			if (phone == null)
			{
				return null;
			}
			string digits = new string(phone.Where(char.IsDigit).ToArray());
			if (digits.Length == 11 && digits[0] == '1')
			{
				digits = digits.Substring(1);
			}
			return digits.Length == 10 && digits[0] >= '2' ? digits : null;
		}

		/// <summary>
		/// Upper case, no punctuation, single spaces, and the common abbreviations:
		/// "1420 West Oak Street" gives "1420 W OAK ST".
		/// </summary>
		public static string NormalizeStreet(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			string[] words = Regex.Replace(text.ToUpperInvariant().Replace("#", " #"), @"[.,]", " ")
				.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			string abbreviation;
			for (int i = 0; i < words.Length; i++)
			{
				if (_abbreviations.TryGetValue(words[i], out abbreviation))
				{
					words[i] = abbreviation;
				}
			}
			return string.Join(" ", words);
		}

		/// <summary>
		/// The two-letter code of a state given by code or by name, or null.
		/// </summary>
		public static string StateCode(string state)
		{
			state = Regex.Replace((state ?? string.Empty).Trim(), @"\s+", " ");
			string found = _states.FirstOrDefault(s => s.Substring(0, 2).Equals(state, StringComparison.OrdinalIgnoreCase)
				|| s.Substring(3).Equals(state, StringComparison.OrdinalIgnoreCase));
			return found == null ? null : found.Substring(0, 2);
		}

		public static bool Same(string value, string wanted)
		{
			return string.IsNullOrWhiteSpace(wanted)
				|| string.Equals(Regex.Replace(value.Trim(), @"\s+", " "), Regex.Replace(wanted.Trim(), @"\s+", " "), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The directory search shared by the business and residential lookups: listings of the
		/// state, in the city, under the postal code (a 5-digit code matches every ZIP+4 in it) and
		/// at an address holding every word asked for; empty filters match any.
		/// </summary>
		public static List<Entry> Find(Func<Entry, bool> match, string address, string city, string state, string postalCode, bool sortByName)
		{
			string[] streetWords = NormalizeStreet(address).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string zip = new string((postalCode ?? string.Empty).Where(char.IsDigit).ToArray());
			IEnumerable<Entry> found = Listings.Where(e => e.State == state && Same(e.City, city)
				&& e.Zip4.Replace("-", string.Empty).StartsWith(zip)
				&& streetWords.All(w => NormalizeStreet(e.Address).Split(' ').Contains(w))
				&& match(e));
			if (sortByName)
			{
				found = found.OrderBy(e => e.ListingName, StringComparer.OrdinalIgnoreCase).ThenBy(e => e.City).ThenBy(e => e.Address);
			}
			return found.ToList();
		}

		/// <summary>
		/// Up to PageSize entries from the 1-based startingRecord; none past the end.
		/// </summary>
		public static List<Entry> Page(List<Entry> found, string startingRecord)
		{
			int start;
			if (!int.TryParse(startingRecord, out start) || start < 1)
			{
				throw Fault("The starting record must be a whole number from 1 up, not \"" + startingRecord + "\"");
			}
			return found.Skip(start - 1).Take(PageSize).ToList();
		}

		/// <summary>
		/// American Soundex: "Smith", "Smyth" and "Schmidt" all give S530.
		/// </summary>
		public static string Soundex(string word)
		{
			const string codes = "01230120022455012623010202";
			StringBuilder result = new StringBuilder();
			char last = ' ';
			foreach (char c in (word ?? string.Empty).ToUpperInvariant())
			{
				if (c < 'A' || c > 'Z')
				{
					continue;
				}
				char code = codes[c - 'A'];
				if (result.Length == 0)
				{
					result.Append(c);
				}
				else if (code != '0' && code != last)
				{
					result.Append(code);
				}
				if (c != 'H' && c != 'W')
				{
					last = code;
				}
			}
			return result.Length == 0 ? string.Empty : result.ToString().PadRight(4, '0').Substring(0, 4);
		}

		private static Dictionary<string, string> Pairs(string list)
		{
			string[] words = list.Split(' ');
			Dictionary<string, string> pairs = new Dictionary<string, string>();
			for (int i = 0; i + 1 < words.Length; i += 2)
			{
				pairs[words[i]] = words[i + 1];
			}
			return pairs;
		}
	}
}
