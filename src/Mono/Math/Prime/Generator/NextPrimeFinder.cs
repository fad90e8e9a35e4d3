/*
 * Searches upward for a prime from a BigInteger passed as context, setting bit 0 so the start is
 * odd; a null context throws.
 */
using System;

namespace Mono.Math.Prime.Generator
{
	public class NextPrimeFinder : SequentialSearchPrimeGeneratorBase
	{
		public NextPrimeFinder()
			: base()
		{
		}

		protected override BigInteger GenerateSearchBase(int bits, Object Context)
		{
			if(Context == null)
			{
				throw new ArgumentNullException("Context");
			}

			BigInteger r = new BigInteger((BigInteger)Context);
			r.SetBit(0);
			return r;
		}
	}
}
