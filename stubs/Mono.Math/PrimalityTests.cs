// Stand-in for Mono.Math.Prime (Mono's BigInteger library): ConfidenceFactor, the PrimalityTest delegate and
// PrimalityTests.RabinMillerTest, a real Miller-Rabin test with the number of rounds the confidence asks for.
using System;
using System.Security.Cryptography;
using NumericsBigInteger = System.Numerics.BigInteger;

namespace Mono.Math.Prime
{
    public enum ConfidenceFactor
    {
        ExtraLow,
        Low,
        Medium,
        High,
        ExtraHigh,
        Provable
    }

    public delegate bool PrimalityTest(BigInteger bi, ConfidenceFactor confidence);

    public sealed class PrimalityTests
    {
        private PrimalityTests()
        {
        }

        /// <summary>Miller-Rabin rounds for a number of this size and the wanted confidence.</summary>
        private static int GetSPPRounds(BigInteger bi, ConfidenceFactor confidence)
        {
            int bc = bi.BitCount();
            int rounds;
            if (bc <= 100) rounds = 27;
            else if (bc <= 150) rounds = 18;
            else if (bc <= 200) rounds = 15;
            else if (bc <= 250) rounds = 12;
            else if (bc <= 300) rounds = 9;
            else if (bc <= 350) rounds = 8;
            else if (bc <= 400) rounds = 7;
            else if (bc <= 500) rounds = 6;
            else if (bc <= 600) rounds = 5;
            else if (bc <= 800) rounds = 4;
            else if (bc <= 1250) rounds = 3;
            else rounds = 2;

            switch (confidence)
            {
                case ConfidenceFactor.ExtraLow:
                    rounds >>= 2;
                    return rounds != 0 ? rounds : 1;
                case ConfidenceFactor.Low:
                    rounds >>= 1;
                    return rounds != 0 ? rounds : 1;
                case ConfidenceFactor.Medium:
                    return rounds;
                case ConfidenceFactor.High:
                    return rounds << 1;
                case ConfidenceFactor.ExtraHigh:
                    return rounds << 2;
                case ConfidenceFactor.Provable:
                    throw new Exception("The Rabin-Miller test can not be executed in a way such that its results are provable");
                default:
                    throw new ArgumentOutOfRangeException("confidence");
            }
        }

        public static bool RabinMillerTest(BigInteger n, ConfidenceFactor confidence)
        {
            NumericsBigInteger value = n.Value;
            if (value < 2)
            {
                return false;
            }
            if (value < 4)
            {
                return true;
            }
            if (value.IsEven)
            {
                return false;
            }

            int rounds = GetSPPRounds(n, confidence);

            // n - 1 = 2^s * d with d odd
            NumericsBigInteger nMinus1 = value - 1;
            NumericsBigInteger d = nMinus1;
            int s = 0;
            while (d.IsEven)
            {
                d >>= 1;
                s++;
            }

            int byteCount = nMinus1.ToByteArray().Length;
            byte[] buffer = new byte[byteCount + 1];
            for (int round = 0; round < rounds; round++)
            {
                // random witness a in [2, n - 2]
                NumericsBigInteger a;
                do
                {
                    RandomNumberGenerator.Fill(buffer);
                    buffer[buffer.Length - 1] = 0;
                    a = new NumericsBigInteger(buffer) % (value - 3) + 2;
                }
                while (a < 2 || a > value - 2);

                NumericsBigInteger x = NumericsBigInteger.ModPow(a, d, value);
                if (x.IsOne || x == nMinus1)
                {
                    continue;
                }
                bool witness = true;
                for (int r = 1; r < s; r++)
                {
                    x = NumericsBigInteger.ModPow(x, 2, value);
                    if (x == nMinus1)
                    {
                        witness = false;
                        break;
                    }
                    if (x.IsOne)
                    {
                        return false;
                    }
                }
                if (witness)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
