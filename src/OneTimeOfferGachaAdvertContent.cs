/*
 * Advert content whose recruit tap acts like the advert tap and whose buy tap closes the popup and
 * opens the premium store tab.
 */
using UnityEngine;

public class OneTimeOfferGachaAdvertContent : GachaAdvertContent {

  public void OnRecruitTap() {
    OnAdvertTap();
  }

  public void OnBuyTap() {
    Log.Debug("TAKE ME TO THE SPIDER-MAN STORE!");
    OnCloseTap();

    NavStack.RequestPush(new StoreController.NavEntry { tab = StoreController.Tab.Premium });
  }

}
