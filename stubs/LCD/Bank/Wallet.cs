// Stand-in for the platform SDK's bank (LCD.Bank): the player's wallet of the game's premium
// currency. It is empty: only a test's own call may put something in it.
using System;

namespace LCD.Bank
{
	public class Wallet
	{
		/// <summary>What GetCurrentBalance answers; only tests set it.</summary>
		public static Wallet current = new Wallet("ASC", 0);

		public readonly string currency;
		public readonly int balance;

		public Wallet(string p_currency, int p_balance)
		{
			currency = p_currency;
			balance = p_balance;
		}

		public static void GetCurrentBalance(Action<Wallet, LCDError> p_callback)
		{
			p_callback(current, null);
		}
	}
}
