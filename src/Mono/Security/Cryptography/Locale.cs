using System;

namespace Mono.Security.Cryptography {

	internal sealed class Locale {

		public Locale ()
		{
		}

		// get texts without any need for System.Security (and References) or Resources
		static public string GetText (string msg)
		{
			// Messages come back unchanged, with no resource lookup.
			return msg;
		}

		static public string GetText (string msg, params object[] args)
		{
			// The args must match the placeholders in msg, or String.Format throws.
			return String.Format (GetText (msg), args);
		}
	}
}
