/// <summary>
/// What the user chose that costs something; PurchaseTracker names it in its not-enough message
/// ("cannot_" plus the name in underscores).
/// </summary>
public enum PurchaseEvent
{
	UserChoseStoreTab,
	UserChoseFreeBasicGachaOffer,
	UserChoseSmallBasicGachaOffer,
	UserChoseLargeBasicGachaOffer,
	UserChoseStepUpGachaOffer,
	UserChoseCurrencyOffer,
	UserChoseCurrencyItemOffer,
}
