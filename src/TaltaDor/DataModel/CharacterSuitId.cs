namespace TaltaDor.DataModel
{
	/// <summary>
	/// A string id, as the data model and the profile hold it, told apart by type.
	/// </summary>
	public struct CharacterSuitId
	{
		public string Value;

		/// <summary>
		/// Both null and empty count as invalid.
		/// </summary>
		public bool isValid {
			get { return !string.IsNullOrEmpty (Value); }
		}

		public override bool Equals (object obj)
		{
			return obj is CharacterSuitId && this == (CharacterSuitId)obj;
		}

		public override int GetHashCode ()
		{
			return Value == null ? 0 : Value.GetHashCode ();
		}

		public override string ToString ()
		{
			return Value;
		}

		public static implicit operator CharacterSuitId (string id)
		{
			return new CharacterSuitId () { Value = id };
		}

		public static bool operator ==(CharacterSuitId x, CharacterSuitId y)
		{
			return x.Value == y.Value;
		}

		public static bool operator !=(CharacterSuitId x, CharacterSuitId y)
		{
			return !(x == y);
		}
	}
}
