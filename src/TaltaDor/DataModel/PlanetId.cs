namespace TaltaDor.DataModel
{
	/// <summary>
	/// A string id, as the data model and the profile hold it, told apart by type.
	/// </summary>
	public struct PlanetId
	{
		public string Value;

		public override bool Equals (object obj)
		{
			return obj is PlanetId && this == (PlanetId)obj;
		}

		public override int GetHashCode ()
		{
			return Value == null ? 0 : Value.GetHashCode ();
		}

		public override string ToString ()
		{
			return Value;
		}

		public static implicit operator PlanetId (string id)
		{
			return new PlanetId () { Value = id };
		}

		public static bool operator ==(PlanetId x, PlanetId y)
		{
			return x.Value == y.Value;
		}

		public static bool operator !=(PlanetId x, PlanetId y)
		{
			return !(x == y);
		}
	}
}
