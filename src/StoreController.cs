/*
 * Runs the store subscreen, which has four tab groups: basic gacha, premium gacha, item store and
 * currency purchase. OnReady picks a group from the tab held by the current NavEntry, and
 * ActivateGroup switches to it. Each group is filled on its first activation by Group.Fill, which
 * instantiates one advert per offer and loads its prefab, and then offer displays are bound in the
 * same order. A successful gacha choice blocks input until the lobby's GachaRewards response
 * arrives; then Results plays the reveal and shows the rewards. OnResponseConfirm waits for
 * re-polled store data and refills the current tab. Input blocks are counted so that OnDestroy can
 * release every outstanding one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LCD.Bank;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;
using TaltaDor;

public class StoreController : MySubscreen<StoreController>
{
	/// <summary>
	/// Navigation entry for the store scene that records which tab to show; Name appends the tab,
	/// so entries for different tabs get different names.
	/// </summary>
	public class NavEntry : BaseNavEntry
	{
		public Tab tab;

		public NavEntry()
		{
			myScene = SceneRegistry.Scene.StoreSubscreen;
		}

		public override string Name()
		{
			return string.Format("{0}-{1}", base.Name(), tab);
		}

		public override void Show(NavStack.Situation situation)
		{
			// When the entry below this one is also a store entry, the stack is popped and the
			// earlier entry is reused. If the tab differs, it takes this entry's tab and OnReady
			// is sent to the existing controller, so the scene is not shown again. If the tabs
			// match, nothing further happens.
			NavEntry navEntry = NavStack.previous as NavEntry;
			if (navEntry != null) {
				NavStack.Pop();
				if (navEntry.tab != tab) {
					navEntry.tab = tab;
					Subscreen<StoreController>.Instance.SendMessage("OnReady", navEntry);
				}
				return;
			}
			base.Show(situation);
		}

		public override void Hide(NavStack.Situation situation)
		{
			// The reveal scene is deactivated so it cannot stay visible after leaving the store.
			if (Subscreen<GachaRevealController>.Instance != null) {
				Subscreen<GachaRevealController>.Instance.gameObject.SetActive(false);
			}
			base.Hide(situation);
		}

		public override void RequestPop()
		{
			// Back navigation is ignored from a successful gacha response until OnResponseConfirm
			// finishes.
			if (Subscreen<StoreController>.Instance != null && Subscreen<StoreController>.Instance.disableBackButton) {
				return;
			}
			base.RequestPop();
		}
	}

	/// <summary>
	/// UI configuration for one tab: where its adverts go, how they are sized, and the button that
	/// marks the tab as selected.
	/// </summary>
	[Serializable]
	public class Group
	{
		public GameObject parent;
		
		public Transform contentParent;
		
		public UIToggle tabButton;
		
		public GameObject advertTemplate;

		public UIWidget advertPane;
		
		public bool scrollable;

		public CamScroller advertScroller;
		
		[NonSerialized]
		public GameObject[] contents;

		/// <summary>
		/// Layout work is done only on the first Fill; later fills of a scrollable group wait for
		/// the scroller to report a valid size instead.
		/// </summary>
		private bool firstTime = true;

		/// <summary>
		/// Coroutine run on the owner. The scroll camera stays disabled until Show, and for
		/// scrollable groups the scroller's contents replace contentParent. Fill waits until that
		/// parent is active in the hierarchy, so the group must be activated before the coroutine
		/// can make progress.
		/// </summary>
		public IEnumerator Fill(string[] prefabPaths, StoreController owner)
		{
			if (scrollable) {
				Camera scrollCam = advertScroller.camera;
				scrollCam.enabled = false;
				contentParent = advertScroller.contents;
			}
			
			while (!contentParent.gameObject.activeInHierarchy) {
				yield return 0;
			}
			int pathIndex = 0;
			contents = HierarchyExtensions.CreateOrInstantiateAsTemplate(advertTemplate, prefabPaths.Length, "item{0:00}");
			// prefabPaths is indexed in step with contents, so there must be no more contents than
			// paths.
			foreach (GameObject go in contents) {
				PrefabProxy p = go.GetComponentInChildren<PrefabProxy>();
				p.ChangeAsset(prefabPaths[pathIndex]);
				pathIndex++;
				// Each asset load is awaited before the next one starts, so prefabs load one at a
				// time in order.
				yield return owner.StartCoroutine(p.WaitForLoad());
			}
			
			if (scrollable) {
				if (firstTime) {
					// The first time, the scroller is sized to fill advertPane and then reset to
					// page 0 at the local origin.
					yield return owner.StartCoroutine(NGUIExtras.ResizeAndExpandToFillParent(advertScroller, advertPane, null));
					advertScroller.SetPage(0);
					advertScroller.transform.localPosition = Vector3.zero;
				} else while (!advertScroller.validSize) yield return 0;
				
				// Pointing each link at the scroller lets dragging an advert scroll the pane.
				foreach (ScrollerLink link in contentParent.GetComponentsInChildren<ScrollerLink>())
				{
					link.draggableCamera = advertScroller;
				}
			} else if (firstTime) {
				// In a non-scrollable group, each child widget and each grid cell is sized to the
				// pane, so one advert fills the pane.
				foreach (Transform t in contentParent) {
					UIWidget widget = t.FindComponent<UIWidget>();
					if (widget == null) {
						continue;
					}
					widget.width = advertPane.width;
					widget.height = advertPane.height;
				}
				UIGrid grid = contentParent.GetComponentInChildren<UIGrid>();
				if (grid != null) {
					grid.cellWidth = advertPane.width;
					grid.cellHeight = advertPane.height;
					grid.Reposition();
				}
			}

			// Buttons, including inactive ones, that have no target are pointed at the owner, so
			// their messages reach StoreController.
			foreach (UIButtonMessage msg in contentParent.GetComponentsInChildren<UIButtonMessage>(true)) if (msg.target == null) msg.target = owner.gameObject;
			if (tabButton != null) {
				tabButton.value = true;
			}
			firstTime = false;
		}

		/// <summary>
		/// Re-enables the scroll camera that Fill disabled; callers call it only after the offer
		/// displays are bound.
		/// </summary>
		public void Show()
		{
			if (scrollable) {
				Camera scrollCam = advertScroller.camera;
				scrollCam.enabled = true;
			}
		}
	}

	/// <summary>
	/// Reward results panel. Awake must run before the other methods because it sets owner;
	/// StoreController.Awake calls it.
	/// </summary>
	[Serializable]
	public class Results
	{
		public void Awake()
		{
			owner = Subscreen<StoreController>.Instance;
			parent.SetActive(false);
			template.SetActive(false);
			flair.SetActive(false);
		}

		/// <summary>
		/// Results derives from nothing, so its coroutines run on the controller instance.
		/// </summary>
		private Coroutine StartCoroutine(IEnumerator content)
		{
			return Subscreen<StoreController>.Instance.StartCoroutine(content);
		}

		/// <summary>
		/// Full reveal sequence. It hides the tab bar and current tab, plays the reveal scene if
		/// one loaded, then builds one result item per reward and plays their animations in turn.
		/// </summary>
		public IEnumerator ShowGachaResponse(GachaRewards response)
		{
			Log.Debug("StoreController.ShowGachaResponse", new object[0]);
			StringBuilder sb = new StringBuilder();
			foreach (Reward reward in response.Rewards)
			{
				// Each reward is logged as text shaped like a C# Reward initializer, with
				// situations joined like "RewardSituation.A, RewardSituation.B".
				sb.AppendFormat("\t\t\t\t\tnew Reward {{\n\t\t\t\t\t\tRewardType = RewardType.{0},\n\t\t\t\t\t\tRewardId = \"{1}\",\n\t\t\t\t\t\tRewardValue = {2},\n\t\t\t\t\t\tSituation = new List<RewardSituation>{{ {3} }},\n\t\t\t\t\t}},\n", reward.RewardType, reward.RewardId, reward.RewardValue, string.Join(", ", reward.Situation.ConvertAll((RewardSituation it) => "RewardSituation." + it).ToArray()));
			}
			Log.Debug("Given reward:\n" + sb, new object[0]);
			Singleton<AnalyticsReporting>.Instance.GachaEvent(response.Rewards);
			// Input stays blocked while the scene is awaited and the tabs transition out, and is
			// released after a 0.3-second pause just before the reveal plays.
			owner.StartBlockingInput();
			HomeController.HideGlobalNavigation();
			flair.SetActive(false);
			Future<GachaRevealController> ready = GachaRevealController.WaitForScene();
			while (!ready.isDone) yield return 0;
			owner.premiumModelCamera.gameObject.SetActive(false);
			owner.basicModelCamera.gameObject.SetActive(false);
			yield return StartCoroutine(SceneHelper.DoTransitionOut(new GameObject[]{owner.tabBar, owner.curTab}, null));
			// A reveal scene that failed to load is skipped; the results below still show.
			if (ready.value != null) {
				ready.value.gameObject.SetActive(true);
				ready.value.Reset();
			}
			yield return new WaitForSeconds(0.3f);
			owner.StopBlockingInput();
			if (ready.value != null) {
				yield return StartCoroutine(ready.value.ShowGachaResponse(response));
				ready.value.gameObject.SetActive(false);
			}
			StartCoroutine(SceneHelper.DoTransitionIn(new GameObject[]{ parent }, null));
			// The staggering below uses WaitForSeconds, which runs on scaled time, so any other
			// time scale would slow it down, speed it up or stall it.
			Time.timeScale = 1f;
			GameObject[] items = HierarchyExtensions.CreateOrInstantiateAsTemplate(template, response.Rewards.Count, "item{0:00}");
			int rewardIndex = 0;
			for (int i = 0; i < items.Length; i++) {
				GameObject go = items[i];
				Animation a = go.GetComponent<Animation>();
				if (a != null) {
					// Each item's animation is rewound to its start so the item stays in its
					// initial pose until it is played below.
					a.GotoStart(null);
				}
				StoreResultItem resLink = go.GetComponent<StoreResultItem>();
				if (resLink == null) {
					continue;
				}
				// rewardIndex advances only for items that have a StoreResultItem, so rewards are assigned
				// in order to those items alone.
				resLink.SetResult(response.Rewards[rewardIndex]);
				rewardIndex++;
			}
			
			// After repositioning, the grid is moved left by its bounds' x extent and up by its y
			// extent; for 400 by 200 bounds it ends at (-200, 100).
			UIGrid grid = parent.GetComponentInChildren<UIGrid>();
			if (grid != null) {
				grid.Reposition();
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform);
				grid.transform.localPosition = new Vector3(-bounds.extents.x, bounds.extents.y);
			}

			// The wait object is created once and reused, so a later change to revealDelay does
			// not take effect.
			if (revealDelayWait == null)
			{
				revealDelayWait = new WaitForSeconds(revealDelay);
			}

			// Animations start revealDelay apart. With 5 items and 0.3 s, the last one starts 1.2
			// s after the first and the coroutine ends 0.3 s after that.
			foreach (GameObject target in items)
			{
				Animation a = target.GetComponent<Animation>();
				if (a != null)
				{
					a.Play();
				}
				yield return revealDelayWait;
			}
		}

		/// <summary>
		/// Transitions the results out and the tab bar and current tab back in; only after the
		/// transition completes are the results and flair hidden and both model cameras re-enabled.
		/// </summary>
		public void OnResponseConfirm()
		{
			StartCoroutine(SceneHelper.DoTransitionOut(new GameObject[]{ parent }, null));
			StartCoroutine(SceneHelper.DoTransitionIn(new GameObject[]{
				owner.tabBar, 
				owner.curTab
			}, delegate {
				parent.SetActive(false);
				flair.SetActive(false);
				owner.basicModelCamera.gameObject.SetActive(true);
				owner.premiumModelCamera.gameObject.SetActive(true);
			}));
			HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Store);
		}

		public GameObject parent;

		public GameObject template;

		public GameObject flair;

		public float revealDelay = 0.3f;

		private StoreController owner;

		private WaitForSeconds revealDelayWait;
	}

	/// <summary>
	/// Default resolves to Premium or Basic in OnDefaultTab; Asc selects the currency tab.
	/// </summary>
	public enum Tab
	{
		Default,
		Basic,
		Premium,
		Items,
		Asc
	}

	private NavEntry curNavEntry;

	/// <summary>
	/// One tracker is shared by every offer display on every tab.
	/// </summary>
	private PurchaseTracker purchaseTracker = new PurchaseTracker(PurchaseEvent.UserChoseStoreTab);

	/// <summary>
	/// Maps each activated group's parent to its setup proc. Presence of a key means that group has
	/// been filled, and the keys are also the set of groups that ActivateGroup toggles.
	/// </summary>
	private Dictionary<GameObject, Action> tabSetupProcs = new Dictionary<GameObject, Action>(6);

	public GameObject tabBar;

	public string lastTutorialSectionId = "section_ftue_05";

	private bool disableBackButton;

	public Group basicGacha = new Group();

	public Group premiumGacha = new Group();

	public Group itemStore = new Group();

	public Group currencyPurchase = new Group();

	private GameObject curTab;

	public Results results = new Results();

	/// <summary>
	/// Number of StartBlockingInput calls not yet matched by StopBlockingInput.
	/// </summary>
	private int inputBlockingLevel;

	public Camera basicModelCamera;

	public Camera premiumModelCamera;

	/// <summary>
	/// The groups are deactivated so their first ActivateGroup call passes the activeSelf check and
	/// runs setup.
	/// </summary>
	public override void Awake()
	{
		disableBackButton = false;
		base.Awake();
		basicGacha.parent.SetActive(false);
		currencyPurchase.parent.SetActive(false);
		itemStore.parent.SetActive(false);
		results.Awake();
	}

	private void Start()
	{
		// Deferred until startup completes: registers the GachaRewards handler and, if the current
		// entry is not a store entry, pushes one with Tab.Default.
		Singleton<StartupManager>.Instance.Callback(delegate {
			Singleton<SessionManager>.Instance.lobbyResponseProcessor.AddHandler(GachaConstants.moduleId, TaltaDor.Gacha.MessageType.GachaRewards, HandleGachaRewardsResponse);
			if (NavStack.current as NavEntry == null) {
				NavStack.RequestPush(new NavEntry());
			}
		});
	}

	public override void OnDestroy()
	{
		Singleton<SessionManager>.Instance.lobbyResponseProcessor.RemoveHandler(GachaConstants.moduleId, TaltaDor.Gacha.MessageType.GachaRewards, HandleGachaRewardsResponse);
		// Releases every outstanding input block so UICamera is not left blocking after the store
		// goes away.
		while (inputBlockingLevel > 0) {
			StopBlockingInput();
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Reads the entry from NavStack.current rather than from any message argument, saves the
	/// profile, and dispatches to the tab's handler.
	/// </summary>
	private IEnumerator OnReady()
	{
		curNavEntry = (NavStack.current as NavEntry);
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Store);
		Singleton<SessionManager>.Instance.SaveProfile();
		Log.Debug("Starting on tab {0}", curNavEntry.tab);
		switch (curNavEntry.tab) {
			case Tab.Default: OnDefaultTab(); break;
			case Tab.Basic: OnBasicTab(); break;
			case Tab.Items: OnItemTab(); break;
			case Tab.Asc: OnCurrencyTab(); break;
			case Tab.Premium: OnPremiumTab(); break;
		}
		yield return 0;
	}

	private void OnDefaultTab()
	{
		// Premium is chosen only when at least one premium offer is active and the tutorial
		// section is completed; otherwise Basic is chosen.
		bool hasPremiumOffer = Singleton<PolledStatsManager>.Instance.store.PremiumOffers.Exists((PremiumGachaOffer offer) => offer.IsActive);
		if (hasPremiumOffer && CinemaManager.Instance.IsSectionCompleted(this.lastTutorialSectionId))
			OnPremiumTab();
		else
			OnBasicTab();
	}
	
	private void OnBasicTab()
	{
		Log.Debug("OnBasicTab");
		if (curNavEntry != null) {
			curNavEntry.tab = Tab.Basic;
		}
		if (basicGacha.tabButton != null) {
			basicGacha.tabButton.value = true;
		}
		this.ActivateGroup(basicGacha.parent, this.PrepareBasicTab);
	}

	private void PrepareBasicTab()
	{
		Log.Debug("PrepareBasicTab");
		StartCoroutine(FillBasicGacha());
		// The returned future is discarded; ShowGachaResponse asks for the scene again and waits
		// on it.
		GachaRevealController.WaitForScene();
	}

	/// <summary>
	/// The model camera stays off until the displays are bound. The loop waits for store data,
	/// which HandleGachaRewardsResponse clears after each spin.
	/// </summary>
	private IEnumerator FillBasicGacha()
	{
		basicModelCamera.gameObject.SetActive(false);
		while (Singleton<PolledStatsManager>.Instance.store == null) {
			yield return 0;
		}
		List<BasicGachaOffer> offers = Singleton<PolledStatsManager>.Instance.store.BasicOffers;
		
		List<TaltaDor.DataModel.Gacha> gachas = Model.Instance.Gacha.Values.ToList<TaltaDor.DataModel.Gacha>();
		gachas.Sort((TaltaDor.DataModel.Gacha x, TaltaDor.DataModel.Gacha y) => x.DisplayOrder.CompareTo(y.DisplayOrder));
		
		// The join keeps the gacha DisplayOrder sequence and drops offers that have no matching
		// gacha. The result is the list the panels are built from, so the index offerIndex lines up with
		// it.
		offers = gachas.Join(offers, (TaltaDor.DataModel.Gacha g) => g.GachaId, (BasicGachaOffer o) => o.Basics.GachaId, (TaltaDor.DataModel.Gacha g, BasicGachaOffer o) => o).ToList();
		
		// For PrefabAsset "Hero", the path is "Assets/Asset Bundles/Store/Basic/Hero.prefab".
		List<string> prefabList = offers.ConvertAll((BasicGachaOffer it) => string.Format("Assets/Asset Bundles/Store/Basic/{0}.prefab", it.Basics.PrefabAsset));
		
		yield return StartCoroutine(basicGacha.Fill(prefabList.ToArray(), this));
		
		Profile player = Singleton<SessionManager>.Instance.UserProfile;
		int offerIndex = 0;
		// offerIndex advances for every content even when it has no display, keeping content i
		// paired with offer i.
		foreach (GameObject go in basicGacha.contents) {
			BasicGachaDisplay bgd = go.GetComponentInChildren<BasicGachaDisplay>();
			if (bgd != null) {
				bgd.SetOffer(offers[offerIndex], player, this.purchaseTracker).SetDoneProc(OnBasicPlayerChoice);
				AnchorBasicModel(bgd.modelDisplay);
			}
			offerIndex++;
		}
		yield return 0;
		basicGacha.Show();
		basicModelCamera.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only a successful choice blocks input; HandleGachaRewardsResponse releases that block when
	/// the response arrives.
	/// </summary>
	private void OnBasicPlayerChoice(Future<PurchaseTracker> choice)
	{
		if (choice.isError) {
			Log.Error("Player choice errored? {0}", choice.error);
			return;
		}
		this.StartBlockingInput();
	}

	private void OnPremiumTab()
	{
		Log.Debug("OnPremiumTab");
		if (curNavEntry != null) {
			curNavEntry.tab = Tab.Premium;
		}
		if (premiumGacha.tabButton != null) {
			premiumGacha.tabButton.value = true;
		}
		this.ActivateGroup(premiumGacha.parent, this.PreparePremiumTab);
	}

	private void PreparePremiumTab()
	{
		Log.Debug("PreparePremiumTab");
		StartCoroutine(this.FillPremiumGacha());
		GachaRevealController.WaitForScene();
	}

	/// <summary>
	/// Same flow as the basic tab, but only active offers are kept, and each display also receives
	/// its gacha's remaining time.
	/// </summary>
	private IEnumerator FillPremiumGacha()
	{
		premiumModelCamera.gameObject.SetActive(false);
		while (Singleton<PolledStatsManager>.Instance.store == null) {
			yield return 0;
		}
		List<PremiumGachaOffer> offers = Singleton<PolledStatsManager>.Instance.store.PremiumOffers;
		List<PremiumGachaOffer> filtered = new List<PremiumGachaOffer>();
		
		foreach (PremiumGachaOffer offer in offers)
			if (offer.IsActive)
				filtered.Add(offer);
		
		List<TaltaDor.DataModel.Gacha> gachas = Model.Instance.Gacha.Values.ToList<TaltaDor.DataModel.Gacha>();
		gachas.Sort((TaltaDor.DataModel.Gacha x, TaltaDor.DataModel.Gacha y) => x.DisplayOrder.CompareTo(y.DisplayOrder));
		
		filtered = gachas.Join(filtered, (TaltaDor.DataModel.Gacha g) => g.GachaId, (PremiumGachaOffer o) => o.Basics.GachaId, (TaltaDor.DataModel.Gacha g, PremiumGachaOffer o) => o).ToList();
		
		Dictionary<string, long> gachaTime = Singleton<PolledStatsManager>.Instance.store.GachaTimeLeft;
		List<string> prefabList = filtered.ConvertAll((PremiumGachaOffer it) => string.Format("Assets/Asset Bundles/Store/Premium/{0}.prefab", it.Basics.PrefabAsset));
		
		yield return StartCoroutine(premiumGacha.Fill(prefabList.ToArray(), this));
		
		// When gachaTime is null, t stays 0 for every offer; for a missing key, TryGetValue writes
		// 0.
		long t = 0L;
		Profile player = Singleton<SessionManager>.Instance.UserProfile;
		int index = 0;
		foreach (GameObject go in premiumGacha.contents) {
			StepUpGachaDisplay sugd = go.GetComponentInChildren<StepUpGachaDisplay>();
			if (sugd != null) {
				if (gachaTime != null) {
					gachaTime.TryGetValue(filtered[index].Basics.GachaId, out t);
				}
				sugd.SetOffer(filtered[index], t, player, this.purchaseTracker).SetDoneProc(new Future<PurchaseTracker>.DoneProc(this.OnStepUpPlayerChoice));
				AnchorPremiumModel(sugd.modelDisplay);
			}
			index++;
		}
		yield return 0;
		premiumGacha.Show();
		premiumModelCamera.gameObject.SetActive(true);
	}

	private void OnStepUpPlayerChoice(Future<PurchaseTracker> choice)
	{
		if (choice.isError) {
			Log.Error("Player choice errored? {0}", choice.error);
		}
		else {
			StartBlockingInput();
		}
	}

	private void OnItemTab()
	{
		Log.Debug("OnItemTab");
		if (curNavEntry != null) {
			curNavEntry.tab = Tab.Items;
		}
		if (itemStore.tabButton != null) {
			itemStore.tabButton.value = true;
		}
		this.ActivateGroup(itemStore.parent, this.PrepareItemTab);
	}

	private void PrepareItemTab()
	{
		Log.Debug("PrepareItemTab");
		StartCoroutine(FillItemStore());
	}

	private IEnumerator FillItemStore()
	{
		// Item offers come from the model rather than polled data, so there is no wait. They are
		// sorted by ascending Value and all use the same prefab.
		List<StoreItem> offers = Model.Instance.StoreItems.Values.ToList<StoreItem>();
		offers.Sort((StoreItem x, StoreItem y) => x.Value.CompareTo(y.Value));
		
		List<string> prefabList = offers.ConvertAll((StoreItem it) => string.Format("Assets/Asset Bundles/Store/Items/Normal.prefab"));
		
		yield return StartCoroutine(itemStore.Fill(prefabList.ToArray(), this));
		
		Profile player = Singleton<SessionManager>.Instance.UserProfile;
		int offerIndex = 0;
		foreach (GameObject go in itemStore.contents) {
			// Template children are activated explicitly so each advert's parts are visible.
			foreach (Transform child in go.transform) {
				child.gameObject.SetActive(true);
			}
			ItemStoreDisplay issd = go.GetComponentInChildren<ItemStoreDisplay>();
			if (issd != null) {
				issd.SetOffer(offers[offerIndex], player, this.purchaseTracker).SetDoneProc(new Future<PurchaseTracker>.DoneProc(OnItemPurchase));
			}
			offerIndex++;
		}
		yield return 0;
		itemStore.Show();
	}

	/// <summary>
	/// Item and currency purchases only log errors; they never block input or wait for a gacha
	/// response.
	/// </summary>
	private void OnItemPurchase(Future<PurchaseTracker> choice)
	{
		if (choice.isError) {
			Log.Error("Player choice errored? {0}", choice.error);
		}
	}
	
	public void OnCurrencyTab()
	{
		Log.Debug("OnCurrencyTab");
		if (curNavEntry != null) {
			curNavEntry.tab = Tab.Asc;
		}
		if (currencyPurchase.tabButton != null) {
			currencyPurchase.tabButton.value = true;
		}
		this.ActivateGroup(currencyPurchase.parent, this.PrepareCurrencyTab);
		// The analytics event fires on every call, even when the group is already active and
		// ActivateGroup returns early.
		Singleton<AnalyticsReporting>.Instance.ASCPurchaseOppEvent("store", "currency_store");
	}

	private void PrepareCurrencyTab()
	{
		Log.Debug("PrepareCurrencyTab");
		StartCoroutine(FillCurrencyStore());
	}

	private IEnumerator FillCurrencyStore()
	{
		while (Singleton<PolledStatsManager>.Instance.vcBundles == null) {
			yield return 0;
		}
		List<VCBundle> offers = Singleton<PolledStatsManager>.Instance.vcBundles;
		// List.Sort reorders the polled vcBundles list itself, not a copy.
		offers.Sort((VCBundle x, VCBundle y) => x.value.CompareTo(y.value));
		
		List<string> prefabList = offers.ConvertAll((VCBundle it) => string.Format("Assets/Asset Bundles/Store/Currency/Normal.prefab"));
		
		yield return StartCoroutine(currencyPurchase.Fill(prefabList.ToArray(), this));
		
		Profile player = Singleton<SessionManager>.Instance.UserProfile;
		int offerIndex = 0;
		foreach (GameObject go in currencyPurchase.contents) {
			foreach (Transform child in go.transform) {
				child.gameObject.SetActive(true);
			}
			CurrencyStoreDisplay csd = go.GetComponentInChildren<CurrencyStoreDisplay>();
			if (csd != null) {
				csd.SetOffer(offers[offerIndex], player, this.purchaseTracker).SetDoneProc(OnCurrencyPurchase);
			}
			offerIndex++;
		}
		yield return 0;
		currencyPurchase.Show();
	}

	private void OnCurrencyPurchase(Future<PurchaseTracker> choice)
	{
		if (choice.isError) {
			Log.Error("Player choice errored? {0}", choice.error);
		}
	}

	/// <summary>
	/// Does nothing when the group is already active. Otherwise it records it as curTab, hides
	/// every other registered group, shows this one, and runs setup only on first activation. For
	/// example, going Basic, Items, Basic does not refill Basic.
	/// </summary>
	private void ActivateGroup(GameObject group, Action setupProc)
	{
		if (group.activeSelf) {
			return;
		}
		this.curTab = group;
		foreach (KeyValuePair<GameObject, Action> pair in tabSetupProcs) {
			pair.Key.SetActive(pair.Key == group);
		}
		group.SetActive(true);
		if (!tabSetupProcs.ContainsKey(group)) {
			tabSetupProcs[group] = setupProc;
			setupProc();
		}
	}

	private void HandleGachaRewardsResponse(MessageRegistry.Message m)
	{
		// The block taken when the player chose is released first, so a failed or malformed
		// response also frees input.
		this.StopBlockingInput();
		GachaRewards gachaRewards = m.body as GachaRewards;
		if (gachaRewards == null) {
			Log.Error("Response was not of expected type. {0}", m.body.GetType());
			return;
		}
		if (!gachaRewards.Success) {
			Log.Error("Response flagged error.");
			if (string.IsNullOrEmpty(gachaRewards.Error)) {
				// A failed response with no error text shows the "store_gacha_spin_failed" key in
				// a modal.
				gachaRewards.Error = "store_gacha_spin_failed";
			}
			PopupManager.Show(Modals.One(gachaRewards.Error, null));
			return;
		}
		// Clearing store and re-requesting it makes OnResponseConfirm and the fill coroutines wait
		// for fresh offer data.
		Singleton<PolledStatsManager>.Instance.store = null;
		Singleton<PolledStatsManager>.Instance.StartRequest();
		this.disableBackButton = true;
		StartCoroutine(results.ShowGachaResponse(gachaRewards));
	}

	/// <summary>
	/// Shows a loader until re-polled store data arrives, reruns the current tab's setup to rebuild
	/// its offers, then restores the tabs and re-enables back navigation.
	/// </summary>
	public IEnumerator OnResponseConfirm()
	{
		int loader = LoadingPopupManager.Show(0.3f, string.Empty);
		while (Singleton<PolledStatsManager>.Instance.store == null) {
			yield return 0;
		}
		Action proc;
		if (this.tabSetupProcs.TryGetValue(this.curTab, out proc)) {
			// The tab is activated before its setup runs because Group.Fill waits for its parent
			// to be active in the hierarchy.
			this.curTab.SetActive(true);
			proc();
		}
		results.OnResponseConfirm();
		LoadingPopupManager.Hide(loader);
		disableBackButton = false;
	}

	private void StartBlockingInput()
	{
		UICamera.StartBlockingInput();
		inputBlockingLevel++;
	}

	private void StopBlockingInput()
	{
		UICamera.StopBlockingInput();
		inputBlockingLevel--;
	}

	/// <summary>
	/// The same camera is set as both master and slave, so the model display is anchored within the
	/// basic model camera's view.
	/// </summary>
	private void AnchorBasicModel(GameObject modelDisplay)
	{
		AnchorTransform component = modelDisplay.GetComponent<AnchorTransform>();
		component.masterCamera = basicModelCamera;
		component.slaveCamera = basicModelCamera;
	}

	private void AnchorPremiumModel(GameObject modelDisplay)
	{
		AnchorTransform component = modelDisplay.GetComponent<AnchorTransform>();
		component.masterCamera = premiumModelCamera;
		component.slaveCamera = premiumModelCamera;
	}
}
