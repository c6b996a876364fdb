// Stand-in for the host SDK's alert authorization: the host's permission for an alert. The
// stand-in grants it; only a test's own call to Refuse makes it refuse.
using System;

namespace RatchetSoft.Extension
{
	public class AlertAuthorization
	{
		private static bool _refused;

		public static bool Refused
		{
			get { return _refused; }
			set { _refused = value; }
		}

		public static AlertAuthorization Authorize(string key, Type alertType)
		{
			return _refused ? null : new AlertAuthorization();
		}
	}
}
