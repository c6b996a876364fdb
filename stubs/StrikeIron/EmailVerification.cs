// Stand-in for the StrikeIron Email Verification web service client: answers in-process from
// mail.txt (mail domains and the mailboxes that exist on them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using StrikeIron.StandIn;

namespace EVVOVIK.ContactXtend.EMV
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

	public class ValidateEmailResult
	{
		/// <summary>"VALID" or "INVALID".</summary>
		public string IsValid { get; set; }
		/// <summary>The reason, worded as a mail server's reply.</summary>
		public string SmtpResponse { get; set; }
	}

	public class EmailVerification : ServiceClient<LicenseInfo>
	{
		private static readonly Lazy<ILookup<string, string>> _mailboxes = new Lazy<ILookup<string, string>>(
			() => Shared.Read("mail.txt").ToLookup(f => f[0].ToLowerInvariant(), f => f[1].ToLowerInvariant()));

		public EmailVerification()
			: base("EmailVerification")
		{
		}

		/// <summary>
		/// Checks the form of the address and that its domain receives mail. The mailbox itself is
		/// asked for only with allServers, which queries the domain's mail servers; a domain
		/// listed with mailbox "*" accepts any mailbox.
		/// </summary>
		public ValidateEmailResult ValidateEmail(string email, bool allServers)
		{
			Call(true);
			email = (email ?? string.Empty).Trim();
			Match match = Regex.Match(email, @"^([A-Za-z0-9_%+'-]+(?:\.[A-Za-z0-9_%+'-]+)*)@((?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,})$");
			if (!match.Success)
			{
				return Answer(false, "501 Malformed address: \"" + email + "\"");
			}
			string mailbox = match.Groups[1].Value.ToLowerInvariant();
			string domain = match.Groups[2].Value.ToLowerInvariant();
			if (!_mailboxes.Value.Contains(domain))
			{
				return Answer(false, "No mail server found for domain " + domain);
			}
			if (!allServers)
			{
				return Answer(true, "250 Domain " + domain + " accepts mail (mailbox not checked without All Servers)");
			}
			IEnumerable<string> mailboxes = _mailboxes.Value[domain];
			if (mailboxes.Contains("*") || mailboxes.Contains(mailbox))
			{
				return Answer(true, "250 Mailbox " + mailbox + "@" + domain + " exists");
			}
			return Answer(false, "550 No such mailbox: " + mailbox + "@" + domain);
		}

		private static ValidateEmailResult Answer(bool valid, string reason)
		{
			return new ValidateEmailResult { IsValid = valid ? "VALID" : "INVALID", SmtpResponse = reason };
		}
	}
}
