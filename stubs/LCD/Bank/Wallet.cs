// Stand-in for the platform SDK's bank (LCD.Bank): the player's wallet of the game's premium
// currency. It is empty.
using System;

namespace LCD.Bank
{
	public class Wallet
	{
		public readonly string currency;
		public readonly int balance;

		public Wallet(string p_currency, int p_balance)
		{
			currency = p_currency;
			balance = p_balance;
		}

		public static void GetCurrentBalance(Action<Wallet, LCDError> p_callback)
		{
			p_callback(new Wallet("ASC", 0), null);
		}
	}
}
