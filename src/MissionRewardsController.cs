/*
 * Shows each squad member's XP gain and level-ups after a mission. Start captures the profile
 * cached before the mission and the current profile once startup finishes. Display records whether
 * the mission succeeded and runs DisplaySquadRewards, which sizes the scroller, builds and lays
 * out one item per squad member, fills each item, then starts every item's animation at once and
 * waits for them all. Continuing returns to the default scene and, after a failed mission, shows
 * an advert.
 */
using System.Collections;
using UnityEngine;
using TaltaDor.Game;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using TaltaDor.Common;

public class MissionRewardsController : MySubscreen<MissionRewardsController> {
	private TaltaDor.Profile.Profile oldProfile;
	private TaltaDor.Profile.Profile newProfile;
	private bool missionSuccess;
	
	
	public class Model {
		public Rewards rewards;
	}
	
	public CamScroller myScroller;
	public UIWidget scrollerPane;
	public GameObject squadTemplate;
	
	public static IEnumerator Load() {
		return Load(SceneRegistry.Scene.MissionRewardsSubscreen);
	}
	
	/// <summary>
	/// Makes this subscreen destroyed when it is transitioned out.
	/// </summary>
	protected override bool ShouldDestroyOnTransitionOut() {return true;}
	
	public virtual void Start() {
		squadTemplate.SetActive(false);
		StartupManager.Instance.Callback(() => {
			oldProfile = SessionManager.Instance.GetCachedProfile();
			newProfile = SessionManager.Instance.UserProfile;
			myScroller.SyncBounds();
			myScroller.JumpToValue(0f);
		});
	}
	
	public virtual IEnumerator Display(Model situation, bool missionSuccessStatus) {
		missionSuccess = missionSuccessStatus;
		HideSubscreenOnLoad.Show(gameObject);

		yield return StartCoroutine(DisplaySquadRewards(situation));
	}
	
	public void OnContinue() {
		System.Action after = null;
		if(!missionSuccess) {
			// The advert is only queued after a failure, and it is shown only when a last mission
			// id is recorded.
			after = () => {
				if(!string.IsNullOrEmpty(SessionManager.Instance.lastMissionId))
					PopupManager.Show(GachaAdvertPopupController.Popup("mission_fail_advert"));
				else
					Log.Warning("mission_fail_advert can't show");
			};
		}
		SceneHelper.PushToSceneAndDo(SceneRegistry.Scene.Default, after);
	}
	
	private IEnumerator DisplaySquadRewards(Model situation) {
		Subscreen<BackgroundController>.Instance.FadeIn();
		
		yield return StartCoroutine(NGUIExtras.ResizeAndExpandToFillParent(myScroller, scrollerPane));
		
		// The item count comes from the old profile, so Start's startup callback must have set
		// oldProfile before this runs.
		GameObject[] list = squadTemplate.CreateOrInstantiateAsTemplate(oldProfile.Squad.Count, "item{0:00}");
		UIAutoLayout layout = NGUITools.FindInParents<UIAutoLayout>(squadTemplate);
		layout.children = System.Array.ConvertAll(list, it=>it.FindComponent<UIWidget>());
		layout.Force();
		
		int i = 0;
		foreach(GameObject display in list) {
			RewardSquadMember handler = display.GetComponent<RewardSquadMember>();
			if(handler != null) {
				handler.SetMember(i, oldProfile, newProfile, situation.rewards);
			}
			++i;
		}
		
		// The coroutines run in parallel.
		Coroutine[] waiting = new Coroutine[list.Length];
		
		for(i = 0; i < list.Length; ++i) {
			waiting[i] = StartCoroutine(list[i].GetComponent<RewardSquadMember>().StartAnimation());
		}
		
		// Waiting on each coroutine in turn ends when the slowest one finishes, because all of
		// them are already running.
		for(i = 0; i < waiting.Length; ++i) {
			if(waiting[i] != null) {
				yield return waiting[i];
			}
		}
	}
}
