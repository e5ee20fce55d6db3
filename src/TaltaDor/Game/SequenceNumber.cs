namespace TaltaDor.Game
{
	/// <summary>
	/// The sequence number an event list was sent with, and the local time it arrived.
	/// </summary>
	public class SequenceNumber
	{
		public int Value;

		public float receivedTimestamp;

		public static explicit operator SequenceNumber (int value)
		{
			return new SequenceNumber () { Value = value };
		}

		public static bool operator <(SequenceNumber x, SequenceNumber y)
		{
			return x.Value < y.Value;
		}

		public static bool operator >(SequenceNumber x, SequenceNumber y)
		{
			return x.Value > y.Value;
		}
	}
}
