// Stand-in for the StrikeIron Reverse Phone Lookup web service client: answers in-process from
// listings.txt.
using StrikeIron.StandIn;

namespace RatchetSoft.EVVOVIK.RPL.RPLWS
{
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
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string PostalCode { get; set; }
		public string PhoneNumber { get; set; }
	}

	public class ReversePhoneLookup : ServiceClient<LicenseInfo>
	{
		public ReversePhoneLookup()
			: base("ReversePhoneLookup")
		{
		}

		/// <summary>
		/// The listing holding the number, or null with ResponseInfoValue.Response saying why.
		/// </summary>
		public Listing Lookup(string phoneNumber)
		{
			Call(true);
			string digits = Shared.PhoneDigits(phoneNumber);
			if (digits == null || !Shared.IsPhoneText(phoneNumber))
			{
				Respond("Invalid phone number: " + phoneNumber);
				return null;
			}
			Entry entry = Shared.Listings.Find(e => e.PhoneDigits == digits);
			if (entry == null)
			{
				Respond("No listing found for " + phoneNumber);
				return null;
			}
			return new Listing
			{
				ListingName = entry.ListingName,
				LastName = entry.Last,
				FirstName = entry.First,
				Address = entry.Address,
				City = entry.City,
				State = entry.State,
				PostalCode = entry.Zip5,
				PhoneNumber = entry.Phone
			};
		}
	}
}
