/*
 * Base for prime generators, with defaults a subclass can override: medium confidence, the
 * Rabin-Miller test and a trial-division bound of 4000. PostTrialDivisionTests runs that test at
 * that confidence.
 */
using System;

namespace Mono.Math.Prime.Generator
{
	public abstract class PrimeGeneratorBase
	{
		protected PrimeGeneratorBase() {}

		public virtual ConfidenceFactor Confidence {
			get { return ConfidenceFactor.Medium; }
		}

		public virtual PrimalityTest PrimalityTest {
			get { return new PrimalityTest(PrimalityTests.RabinMillerTest); }
		}

		public virtual int TrialDivisionBounds {
			get { return 4000; }
		}

		public abstract BigInteger GenerateNewPrime(int bits);

		protected bool PostTrialDivisionTests(BigInteger bi)
		{
			return PrimalityTest(bi, Confidence);
		}
	}
}
