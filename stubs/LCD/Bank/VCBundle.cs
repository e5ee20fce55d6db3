// Stand-in for the platform SDK's bank (LCD.Bank): the bundles of premium currency sold for real
// money. The bank offers none, and no purchase is paid.
using System;
using System.Collections.Generic;

namespace LCD.Bank
{
	public class VCBundle
	{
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
			p_callback(new List<VCBundle>(), null);
		}

		/// <summary>Unpaid: it answers as a purchase the player cancelled.</summary>
		public void Purchase(Action<Wallet, LCDError> p_callback)
		{
			p_callback(null, new LCDError(LCDError.ErrorType.CANCEL, 0, "Purchase of " + sku + " not paid"));
		}
	}
}
