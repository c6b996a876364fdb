// Stand-in for the StrikeIron Do Not Call web service client: answers in-process from dnc.txt (the
// national do-not-call list) and from the private do-not-call and existing-business-relationship
// (EBR) lists, which it keeps in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using StrikeIron.StandIn;

namespace EVVOVIK.ContactXtend.DNC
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

	public class NumberData
	{
		public bool NumberCanBeCalled { get; set; }
		/// <summary>1 clean, 2 EBR overrides the national or private list, 3 EBR on a clean number, 4 EBR
		/// expired on a listed number, 6 invalid, 7 malformed, 9 private list, 10 national list.</summary>
		public int ResultCode { get; set; }
		public string Reason { get; set; }
	}

	public class DoNotCallRegistry : ServiceClient<LicenseInfo>
	{
		/// <summary>An existing business relationship lets a listed number be called for this long.</summary>
		public const int EBRMonths = 18;

		private static readonly object _listsLock = new object();
		private static readonly Dictionary<string, DateTime> _privateList = new Dictionary<string, DateTime>();
		private static readonly Dictionary<string, DateTime> _ebrList = new Dictionary<string, DateTime>();
		private static readonly Lazy<Dictionary<string, string>> _nationalList = new Lazy<Dictionary<string, string>>(
			() => Shared.Read("dnc.txt").ToDictionary(f => Shared.PhoneDigits(f[0]), f => f[1]));

		public DoNotCallRegistry()
			: base("DoNotCallRegistry")
		{
		}

		public NumberData CheckNumber(string phoneNumber)
		{
			Call(true);
			return Check(phoneNumber);
		}

		/// <summary>
		/// Puts the number on the private do-not-call list (again is harmless), ending any business
		/// relationship with it, and returns its new status. Throws for an invalid or malformed
		/// number.
		/// </summary>
		public NumberData AddToPrivateList(string phoneNumber)
		{
			Call(true);
			string digits = ValidDigits(phoneNumber);
			lock (_listsLock)
			{
				if (!_privateList.ContainsKey(digits))
				{
					_privateList[digits] = DateTime.Today;
				}
				_ebrList.Remove(digits);
			}
			return Check(phoneNumber);
		}

		/// <summary>
		/// Records an existing business relationship begun on relationshipDate (a later date
		/// replaces an earlier one), which overrides the national and the private list, and returns
		/// the number's new status. Throws for an invalid or malformed number or a date in the
		/// future.
		/// </summary>
		public NumberData AddToEBRList(string phoneNumber, DateTime relationshipDate)
		{
			Call(true);
			string digits = ValidDigits(phoneNumber);
			if (relationshipDate.Date > DateTime.Today)
			{
				throw Shared.Fault("The business relationship date " + relationshipDate.ToString("yyyy-MM-dd") + " is in the future");
			}
			lock (_listsLock)
			{
				DateTime known;
				if (!_ebrList.TryGetValue(digits, out known) || known < relationshipDate.Date)
				{
					_ebrList[digits] = relationshipDate.Date;
				}
			}
			return Check(phoneNumber);
		}

		private static string ValidDigits(string phoneNumber)
		{
			NumberData data = Check(phoneNumber);
			if (data.ResultCode == 6 || data.ResultCode == 7)
			{
				throw Shared.Fault(data.Reason);
			}
			return Shared.PhoneDigits(phoneNumber);
		}

		private static NumberData Check(string phoneNumber)
		{
			if (!Shared.IsPhoneText(phoneNumber))
			{
				return Answer(false, 7, "Malformed number \"" + phoneNumber + "\": only digits, spaces and ( ) - . + are allowed");
			}
			string digits = Shared.PhoneDigits(phoneNumber);
			if (digits == null)
			{
				return Answer(false, 6, "Invalid number \"" + phoneNumber + "\": a US number has 10 digits and an area code from 200 up");
			}
			DateTime added, ebr;
			bool onPrivateList, hasEBR;
			lock (_listsLock)
			{
				onPrivateList = _privateList.TryGetValue(digits, out added);
				hasEBR = _ebrList.TryGetValue(digits, out ebr);
			}
			bool current = hasEBR && ebr.AddMonths(EBRMonths) >= DateTime.Today;
			string relationship = "business relationship since " + ebr.ToString("yyyy-MM-dd");
			string registered;
			string listed = onPrivateList ? "On the private do-not-call list since " + added.ToString("yyyy-MM-dd")
				: _nationalList.Value.TryGetValue(digits, out registered) ? "On the national do-not-call list since " + registered : null;
			if (listed != null)
			{
				if (current)
				{
					return Answer(true, 2, listed + ", overridden by a " + relationship);
				}
				if (hasEBR)
				{
					return Answer(false, 4, listed + "; the " + relationship + " is older than " + EBRMonths + " months");
				}
				return Answer(false, onPrivateList ? 9 : 10, listed);
			}
			if (current)
			{
				return Answer(true, 3, "Not on a do-not-call list; " + relationship);
			}
			return Answer(true, 1, "Not on the national or private do-not-call list");
		}

		private static NumberData Answer(bool canBeCalled, int resultCode, string reason)
		{
			return new NumberData { NumberCanBeCalled = canBeCalled, ResultCode = resultCode, Reason = reason };
		}
	}
}
