/*
 * Rewards gallery subscreen that switches between its leaderboard and event-points tabs by
 * activating one tab object and deactivating the other. OnReady sets the home screen's subscreen
 * title, and NavEntry points navigation at the gallery scene.
 */
using UnityEngine;

public class GalleryController : MySubscreen<GalleryController> {

  public GameObject leaderBoardTab;
  public GameObject eventPointsTab;

  //---------------------------------------------
  // Events
  //---------------------------------------------

  public void OnReady() {
    HomeController.ShowSubscreenTitle(HomeController.SubscreenName.RewardsGallery);
  }


  public void OnEventPointsTab() {
    eventPointsTab.SetActive(true);
    leaderBoardTab.SetActive(false);
  }

  public void OnLeaderBoardTab() {
    eventPointsTab.SetActive(false);
    leaderBoardTab.SetActive(true);
  }

  //---------------------------------------------
  // Navigation
  //---------------------------------------------

  public class NavEntry : BaseNavEntry {
    public NavEntry() {
      myScene = SceneRegistry.Scene.GalleryScene;
    }
  }

}
