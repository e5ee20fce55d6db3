// Stand-in for the platform SDK's bank (LCD.Bank): the bundles of premium currency sold for real
// money. The bank offers none, and no purchase is paid: only a test's own call may set otherwise.
using System;
using System.Collections.Generic;

namespace LCD.Bank
{
	public class VCBundle
	{
		/// <summary>The bundles GetAsList answers; none unless a test adds some.</summary>
		public static readonly List<VCBundle> offered = new List<VCBundle>();

		/// <summary>Whether purchases are paid; only tests set it.</summary>
		public static bool paymentsComplete;

		public string sku;
		public string title;
		public string detail;
		public string currency;
		/// <summary>Currency units given.</summary>
		public int value;
		public double price;
		public string priceCode;
		public string displayPrice;
		public double usdPrice;

		public static void GetAsList(Action<List<VCBundle>, LCDError> p_callback)
		{
			p_callback(new List<VCBundle>(offered), null);
		}

		/// <summary>Unpaid, it answers as a purchase the player cancelled; paid, it credits the wallet.</summary>
		public void Purchase(Action<Wallet, LCDError> p_callback)
		{
			if (!paymentsComplete) {
				p_callback(null, new LCDError(LCDError.ErrorType.CANCEL, 0, "Purchase of " + sku + " not paid"));
				return;
			}
			Wallet.current = new Wallet(Wallet.current.currency, Wallet.current.balance + value);
			p_callback(Wallet.current, null);
		}
	}
}
