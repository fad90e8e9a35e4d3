/*
 * Generates a prime by scanning odd numbers upward from a random start of the requested bit size.
 * Each candidate first gets cheap divisibility checks, then trial division by small primes up to
 * TrialDivisionBounds, then IsPrimeAcceptable, and only then the probabilistic PrimalityTest. A
 * rejected candidate is advanced by 2. Subclasses change the start through GenerateSearchBase and
 * the filter through IsPrimeAcceptable.
 */
using System;

namespace Mono.Math.Prime.Generator
{
	public class SequentialSearchPrimeGeneratorBase : PrimeGeneratorBase
	{
		public SequentialSearchPrimeGeneratorBase()
			: base()
		{
		}

		protected virtual BigInteger GenerateSearchBase(int bits, Object context)
		{
			BigInteger r = BigInteger.GenerateRandom(bits);
			r.SetBit(0);
			return r;
		}

		public override BigInteger GenerateNewPrime(int bits)
		{
			return GenerateNewPrime(bits, null);
		}

		public virtual BigInteger GenerateNewPrime(int bits, Object context)
		{
			BigInteger curVal = GenerateSearchBase(bits, context);
			// RESIDUE is curVal modulo this constant, and the checks against 3 through 29 run on
			// this uint instead of on curVal.
			uint RESIDUE = curVal % 0xC0CFD797;

			int BOUND = TrialDivisionBounds;
			uint[] SMALL_PRIMES = BigInteger.smallPrimes;

			while(true)
			{
				if(RESIDUE % 3 == 0)
				{
				}
				else if(RESIDUE % 5 == 0)
				{
				}
				else if(RESIDUE % 7 == 0)
				{
				}
				else if(RESIDUE % 11 == 0)
				{
				}
				else if(RESIDUE % 13 == 0)
				{
				}
				else if(RESIDUE % 17 == 0)
				{
				}
				else if(RESIDUE % 19 == 0)
				{
				}
				else if(RESIDUE % 23 == 0)
				{
				}
				else if(RESIDUE % 29 == 0)
				{
				}
				else
				{
					// Note: 10 is the index of the smallest prime > 29
					int i = 10;
					bool divisible = false;
					for(; (i < SMALL_PRIMES.Length) && (SMALL_PRIMES[i] <= BOUND); ++i)
					{
						if(curVal % SMALL_PRIMES[i] == 0)
						{
							divisible = true;
							break;
						}
					}

					if(!divisible && IsPrimeAcceptable(curVal, context))
					{
						if(PrimalityTest(curVal, Confidence))
						{
							return curVal;
						}
					}
				}

				// Adds 2 and wraps around, keeping step with Incr2 below.
				RESIDUE += 2;
				if(RESIDUE >= 0xC0CFD797)
					RESIDUE -= 0xC0CFD797;

				curVal.Incr2();
			}
		}

		protected virtual bool IsPrimeAcceptable(BigInteger bi, Object context)
		{
			return true;
		}
	}
}
