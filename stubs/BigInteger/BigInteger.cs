// Stands in for the global-namespace BigInteger class (string + radix constructor) that src/ counts mail ids and
// level points with; the arithmetic is System.Numerics.BigInteger's.
public class BigInteger
{
	readonly System.Numerics.BigInteger mValue;

	BigInteger(System.Numerics.BigInteger value) { mValue = value; }

	public BigInteger(string value, int radix)
	{
		foreach (char c in value.Trim())
			mValue = mValue * radix + (char.IsDigit(c) ? c - '0' : char.ToLowerInvariant(c) - 'a' + 10);
	}

	public static implicit operator BigInteger(int value) { return new BigInteger(value); }
	public static implicit operator BigInteger(long value) { return new BigInteger(value); }
	public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.mValue + b.mValue); }
	public override string ToString() { return mValue.ToString(); }
}
