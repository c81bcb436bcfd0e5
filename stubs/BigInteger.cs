// Stand-in for the game's BigInteger library class (global BigInteger): an immutable big integer whose arithmetic is System.Numerics.BigInteger's.
using System;

public class BigInteger
{
	readonly System.Numerics.BigInteger m_Value;

	public BigInteger(long value)
	{
		m_Value = value;
	}

	// Digits in the given radix (2 to 36), with an optional leading '-'.
	public BigInteger(string value, int radix)
	{
		bool negative = value.StartsWith("-");
		foreach (char c in negative ? value.Substring(1) : value)
		{
			int digit = char.IsDigit(c) ? c - '0' : char.ToLowerInvariant(c) - 'a' + 10;
			if (digit < 0 || digit >= radix)
				throw new ArgumentException("Invalid string in constructor.");
			m_Value = m_Value * radix + digit;
		}
		if (negative)
			m_Value = -m_Value;
	}

	BigInteger(System.Numerics.BigInteger value)
	{
		m_Value = value;
	}

	public BigInteger pow(int exp)
	{
		return new BigInteger(System.Numerics.BigInteger.Pow(m_Value, exp));
	}

	// The lowest 32 bits, as the original library narrows.
	public int IntValue()
	{
		return unchecked((int)(uint)(m_Value & uint.MaxValue));
	}

	public override string ToString()
	{
		return m_Value.ToString();
	}

	public override bool Equals(object obj)
	{
		BigInteger other = obj as BigInteger;
		return (object)other != null && other.m_Value == m_Value;
	}

	public override int GetHashCode()
	{
		return m_Value.GetHashCode();
	}

	public static implicit operator BigInteger(long value)
	{
		return new BigInteger(value);
	}

	public static BigInteger operator +(BigInteger a, BigInteger b)
	{
		return new BigInteger(a.m_Value + b.m_Value);
	}

	public static BigInteger operator -(BigInteger a, BigInteger b)
	{
		return new BigInteger(a.m_Value - b.m_Value);
	}

	public static BigInteger operator -(BigInteger a)
	{
		return new BigInteger(-a.m_Value);
	}

	public static BigInteger operator *(BigInteger a, BigInteger b)
	{
		return new BigInteger(a.m_Value * b.m_Value);
	}

	public static BigInteger operator /(BigInteger a, BigInteger b)
	{
		return new BigInteger(a.m_Value / b.m_Value);
	}

	public static bool operator ==(BigInteger a, BigInteger b)
	{
		return Equals(a, b);
	}

	public static bool operator !=(BigInteger a, BigInteger b)
	{
		return !Equals(a, b);
	}

	public static bool operator <(BigInteger a, BigInteger b)
	{
		return a.m_Value < b.m_Value;
	}

	public static bool operator >(BigInteger a, BigInteger b)
	{
		return a.m_Value > b.m_Value;
	}

	public static bool operator <=(BigInteger a, BigInteger b)
	{
		return a.m_Value <= b.m_Value;
	}

	public static bool operator >=(BigInteger a, BigInteger b)
	{
		return a.m_Value >= b.m_Value;
	}
}
