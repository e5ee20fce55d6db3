namespace BridaFen
{
	/// <summary>
	/// A reading of a server clock in its own units (the lobby clock counts milliseconds). Zero, the
	/// default, is no reading. A value type: a copy that is moved back leaves the original as it was.
	/// </summary>
	public struct Timestamp
	{
		public long Value;

		public bool isValid
		{
			get { return Value > 0; }
		}

		public static implicit operator Timestamp(long value)
		{
			return new Timestamp { Value = value };
		}

		public static bool operator ==(Timestamp a, Timestamp b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(Timestamp a, Timestamp b)
		{
			return a.Value != b.Value;
		}

		public override bool Equals(object other)
		{
			return other is Timestamp && ((Timestamp)other).Value == Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
