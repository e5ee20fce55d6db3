// Stand-in for the platform SDK (LCD.User): the store that a user buys through.
namespace LCD.User
{
	public class StoreAccount
	{
		public enum StoreType
		{
			Amazon,
			Apple,
			Google,
			Unity_Editor,
		}

		public readonly StoreType storeType;

		public StoreAccount(StoreType p_storeType)
		{
			storeType = p_storeType;
		}
	}
}
