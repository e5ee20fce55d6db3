namespace TaltaDor.DataModel
{
	/// <summary>
	/// A string id, as the data model and the profile hold it, told apart by type.
	/// </summary>
	public struct CharacterId
	{
		public string Value;

		public override bool Equals (object obj)
		{
			return obj is CharacterId && this == (CharacterId)obj;
		}

		public override int GetHashCode ()
		{
			return Value == null ? 0 : Value.GetHashCode ();
		}

		public override string ToString ()
		{
			return Value;
		}

		public static implicit operator CharacterId (string id)
		{
			return new CharacterId () { Value = id };
		}

		public static bool operator ==(CharacterId x, CharacterId y)
		{
			return x.Value == y.Value;
		}

		public static bool operator !=(CharacterId x, CharacterId y)
		{
			return !(x == y);
		}
	}
}
