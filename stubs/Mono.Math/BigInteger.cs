// Stand-in for Mono.Math (Mono's BigInteger library): the mutable BigInteger, ConfidenceFactor and the
// primality test the project's prime generators call; the arithmetic is handed on to System.Numerics.BigInteger.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using NumericsBigInteger = System.Numerics.BigInteger;

namespace Mono.Math
{
    public class BigInteger
    {
        private NumericsBigInteger value;

        /// <summary>The primes below 5000, smallest first (index 10 is 31, the smallest prime above 29).</summary>
        public static readonly uint[] smallPrimes = MakeSmallPrimes(5000);

        public BigInteger()
        {
            value = NumericsBigInteger.Zero;
        }

        public BigInteger(BigInteger bi)
        {
            if (bi == null)
            {
                throw new ArgumentNullException("bi");
            }
            value = bi.value;
        }

        public BigInteger(uint ui)
        {
            value = ui;
        }

        public BigInteger(ulong ul)
        {
            value = ul;
        }

        private BigInteger(NumericsBigInteger v)
        {
            if (v.Sign < 0)
            {
                throw new ArithmeticException("Mono.Math.BigInteger holds no negative values");
            }
            value = v;
        }

        /// <summary>The value as System.Numerics.BigInteger.</summary>
        public NumericsBigInteger Value
        {
            get { return value; }
        }

        public static BigInteger FromNumerics(NumericsBigInteger v)
        {
            return new BigInteger(v);
        }

        /// <summary>A random number of exactly <paramref name="bits"/> bits (the top bit is set).</summary>
        public static BigInteger GenerateRandom(int bits)
        {
            if (bits <= 0)
            {
                throw new ArgumentOutOfRangeException("bits");
            }
            byte[] bytes = new byte[(bits + 7) / 8 + 1];
            RandomNumberGenerator.Fill(bytes);
            bytes[bytes.Length - 1] = 0;
            NumericsBigInteger v = new NumericsBigInteger(bytes);
            v &= (NumericsBigInteger.One << bits) - 1;
            v |= NumericsBigInteger.One << (bits - 1);
            return new BigInteger(v);
        }

        public void SetBit(uint bitNum)
        {
            value |= NumericsBigInteger.One << (int)bitNum;
        }

        public void ClearBit(uint bitNum)
        {
            value &= ~(NumericsBigInteger.One << (int)bitNum);
        }

        public bool TestBit(uint bitNum)
        {
            return !(value & (NumericsBigInteger.One << (int)bitNum)).IsZero;
        }

        public int BitCount()
        {
            return value.IsZero ? 0 : (int)value.GetBitLength();
        }

        /// <summary>Adds 2 in place.</summary>
        public void Incr2()
        {
            value += 2;
        }

        public static uint operator %(BigInteger bi, uint ui)
        {
            return (uint)(bi.value % ui);
        }

        public static BigInteger operator %(BigInteger bi1, BigInteger bi2)
        {
            return new BigInteger(bi1.value % bi2.value);
        }

        public static BigInteger operator +(BigInteger bi1, BigInteger bi2)
        {
            return new BigInteger(bi1.value + bi2.value);
        }

        public static BigInteger operator -(BigInteger bi1, BigInteger bi2)
        {
            return new BigInteger(bi1.value - bi2.value);
        }

        public static BigInteger operator *(BigInteger bi1, BigInteger bi2)
        {
            return new BigInteger(bi1.value * bi2.value);
        }

        public static BigInteger operator /(BigInteger bi1, BigInteger bi2)
        {
            return new BigInteger(bi1.value / bi2.value);
        }

        public static implicit operator BigInteger(uint value)
        {
            return new BigInteger(value);
        }

        public BigInteger ModPow(BigInteger exp, BigInteger n)
        {
            return new BigInteger(NumericsBigInteger.ModPow(value, exp.value, n.value));
        }

        public bool IsProbablePrime()
        {
            return Prime.PrimalityTests.RabinMillerTest(this, Prime.ConfidenceFactor.Medium);
        }

        public override bool Equals(object obj)
        {
            BigInteger other = obj as BigInteger;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }

        public string ToString(uint radix)
        {
            if (radix == 10)
            {
                return value.ToString();
            }
            if (radix == 16)
            {
                string s = value.ToString("X").TrimStart('0');
                return s.Length == 0 ? "0" : s;
            }
            const string digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            if (radix < 2 || radix > 36)
            {
                throw new ArgumentOutOfRangeException("radix");
            }
            if (value.IsZero)
            {
                return "0";
            }
            List<char> chars = new List<char>();
            NumericsBigInteger v = value;
            while (!v.IsZero)
            {
                chars.Add(digits[(int)(v % radix)]);
                v /= radix;
            }
            chars.Reverse();
            return new string(chars.ToArray());
        }

        private static uint[] MakeSmallPrimes(int below)
        {
            bool[] composite = new bool[below];
            List<uint> primes = new List<uint>();
            for (int i = 2; i < below; i++)
            {
                if (composite[i])
                {
                    continue;
                }
                primes.Add((uint)i);
                for (int j = i * i; j < below; j += i)
                {
                    composite[j] = true;
                }
            }
            return primes.ToArray();
        }
    }
}
