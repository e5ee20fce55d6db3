/*
 * Wraps a currency string in a value type that compares and hashes by that string and converts
 * implicitly from string.
 */
namespace TaltaDor.Profile
{
	public struct CurrencyId
	{
		public string Value;

		public bool isValid {
			// A default CurrencyId has a null Value and is therefore invalid.
			get { return !string.IsNullOrEmpty (Value); }
		}

		public override bool Equals (object obj)
		{
			return obj is CurrencyId && this == (CurrencyId)obj;
		}

		public override int GetHashCode ()
		{
			// A null Value hashes to 0, which matches == treating two null Values as equal.
			return Value == null ? 0 : Value.GetHashCode ();
		}

		public static implicit operator CurrencyId (string path)
		{
			return new CurrencyId () { Value = path };
		}

		public static bool operator ==(CurrencyId x, CurrencyId y)
		{
			return x.Value == y.Value;
		}

		public static bool operator !=(CurrencyId x, CurrencyId y)
		{
			return !(x == y);
		}
	}
}
