/*
 * Steps through the rewards in a gacha response as a book of turning pages. For each reward it
 * picks a subcontroller template and clones it for on-page display. It can also clone the template
 * again offscreen, where per-side cameras draw into render textures shown on the turning page.
 * Pages come from a ring, so a page's render textures go back to a pool once a later page has
 * turned over it. The reveal coroutine waits on asset readiness, then on the subcontroller's own
 * continue flag, then on the shared allowContinue flag set by OnContinue. Textures are released
 * and leftover offscreen clones destroyed when the component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaltaDor.Gacha;
using TaltaDor.Profile;

public class NewRevealController : GachaRevealController {
  /// <summary>
  /// Depth buffer bits passed to the RenderTexture constructor in MakeTexture.
  /// </summary>
  public int textureDepth;
  /// <summary>
  /// Width and height of every square render texture created by MakeTexture.
  /// </summary>
  public int textureSize = 512;
  /// <summary>
  /// Base offset for offscreen clones, multiplied by content index + 1 so each clone sits apart;
  /// e.g. index 2 goes to (0,-6000,0).
  /// </summary>
  public Vector3 offscreenSpot = new Vector3(0,-2000,0);
  /// <summary>
  /// When false, no offscreen clone or render texture is made and each turning page shows the
  /// template's backTexture instead.
  /// </summary>
  public bool useRenderTexture = false;
  /// <summary>
  /// Read only when an offscreen clone exists; it hides the clone's flat widgets while the onscreen
  /// copy is live, and they are re-enabled before the clone moves to lastContent.
  /// </summary>
  public bool useFlatDisplay = false;
  
  /// <summary>
  /// Pool of render textures handed back by CleanupPage and reused by MakeTexture; allTextures
  /// keeps every texture ever made so OnDisable can release pooled and in-use ones alike.
  /// </summary>
  private Queue<RenderTexture> availableTextures = new Queue<RenderTexture>(4);
  private List<RenderTexture> allTextures = new List<RenderTexture>(4);
  /// <summary>
  /// Offscreen clones whose textures may still be shown on a turned page; ClearLastContent destroys
  /// them one page later, or on disable.
  /// </summary>
  private List<GameObject> lastContent = new List<GameObject>();

  private void Start() {
    // don't do this in Awake; gachaManager.Show was triggering init/destroy
    leftPage.gameObject.SetActive(false);
    rightPage.gameObject.SetActive(false);
    
    foreach ( var it in firstPageAnims ) {
      it.gameObject.SetActive(false);
    }
    foreach ( var it in firstPageChunks ) {
      it.SetActive(false);
    }
    foreach ( var it in templates ) {
      it.template.gameObject.SetActive(false);
    }
    
    // The clip names are stored as ids before the fields are replaced by the created instances;
    // OnDestroy treats a non-empty id as proof that an instance was made.
    Singleton<StartupManager>.Instance.Callback( delegate {
      // after AudioManager has instantiated
      if( pageFlipSfx != null ) {
        pageFlipSfxId = pageFlipSfx.name;
        pageFlipSfx = AudioManager.CreateInstance(pageFlipSfx, transform);
      }
      if( revealSfx != null ) {
        revealSfxId = revealSfx.name;
        revealSfx = AudioManager.CreateInstance(revealSfx, transform);
      }
    });
    
    // The light stays off until ShowGachaResponse turns it on and is switched off again when the
    // reveal ends or the component is disabled.
    directionalLight.enabled = false;
  }
  
  /// <summary>
  /// Resetting curContentIndex to -1 lets NextContent's pre-increment start at reward 0, and
  /// curPageIndex 0 makes NextPage start at the first page.
  /// </summary>
  public override IEnumerator ShowGachaResponse(GachaRewards response) {
    Log.Debug("GachaRevealController.ShowGachaResponse");
    
    this.response = response;
    curContentIndex = -1;
    curPageIndex = 0;
    directionalLight.enabled = true;
    HideSubscreenOnLoad.Show(gameObject);
    renderCamera.enabled = false;
    
    // initialize starting state
    foreach ( var it in firstPageAnims ) {
      it.gameObject.SetActive(false);
    }
    foreach ( var it in firstPageChunks ) {
      it.SetActive(false);
    }
    confirmButton.SetActive(false);
    foreach ( var it in pages ) {
      it.turnPage.GotoStart();
      it.turnPage.gameObject.SetActive(false);
    }
    
    Page nextPage = null;
    Page curPage = null;
    Page lastPage = null;
    // Built once and reused for every page; it is null when autoContinue is zero or less, which
    // makes AutoContinue end at once so only OnContinue can advance.
    WaitForSeconds autoContinue = null;
    if ( this.autoContinue > 0 ) {
      autoContinue = new WaitForSeconds(this.autoContinue);
    }
    bool isFirstPage = true;
    
    // The first page is taken before the loop so its front shows the cover; each pass turns
    // curPage and readies nextPage, so curPage's back and nextPage's front form one reward's
    // spread.
    nextPage = NextPage();
    nextPage.SetFront(coverTexture);
  
    // step through each rendered reward page
    while ( true ) {
      var template = NextContent();
      if ( template == null ) {
        break;
      }
      
      RevealSubcontroller onscreen;
      PrepareOnscreenRendering(template, out onscreen);
      
      RevealSubcontroller offscreen;
      PrepareOffscreenRendering(template, out offscreen);
      
      if ( offscreen != null ) {
        // begin rendering offscreen content and wait till all the images are loaded and rendering
        offscreen.SetReward(response, response.Rewards[curContentIndex], false);
        yield return StartCoroutine(WaitForContent(offscreen));
      }
      
      // lastPage holds the page turned in the previous pass so its textures are pooled only once
      // this turn covers it.
      lastPage = curPage;
      curPage = nextPage;
      nextPage = NextPage();
      
      // if this is the first page, we can set the front and back from the front back sides
      // if we've rendered content offscreen, assign those textures to be rendered in flip animation
      if (isFirstPage || offscreen == null) {
        // On the first page, the backTexture pair is used during the turn even when offscreen
        // textures exist; the render textures are swapped in after the first-page animations
        // finish.
        curPage.SetBack(template.left.backTexture);
        nextPage.SetFront(template.right.backTexture);
      }
      else {
        curPage.SetBack(offscreen.left.rTexture);
        nextPage.SetFront(offscreen.right.rTexture);
      }
      
      // when the page is the start page, we want to play special initial animations
      if (isFirstPage) {
        PlayFirstPageAnims();
      }

      // A pending timer from the previous reward is stopped so it cannot skip this page, and the
      // shared flag is cleared before the turn starts.
      if ( autoContinueCoroutine != null ) {
        StopCoroutine(autoContinueCoroutine);
        autoContinueCoroutine = null;
      }
      allowContinue = false;
      
      // flip the page over and wait for it to finish
      var anim = AnimPlaybackHandler.Play(this, curPage.turnPage, curPage.turnPage.clip, turnDelay);
      // Only the WaitForContinue point of the playback is awaited here; WaitForCompletion is
      // awaited after the onscreen content has been set up.
      yield return StartCoroutine(anim.WaitForContinue());
      
      if ( revealSfx != null && MasterAudio.Instance != null) {
        // play sound, delaying for the first page so it syncs w/ blast of yellow
        var delay = isFirstPage ? 0.6f : 0;
        AudioManager.Instance.PlaySoundPositional(revealSfxId, transform, delay );
      }

      // Once curPage has turned it covers lastPage, whose render textures go back to the pool;
      // destroying the previous offscreen clones also removes their cameras, which were made under
      // the clone's widgets.
      if ( lastPage != null ) {
        CleanupPage(lastPage);
      }
      ClearLastContent();
      
      // Blocks until each first-page animation has stopped; after they finish, this passes at once
      // on later pages.
      foreach ( var it in firstPageAnims ) {
        while( it.isPlaying ) {
          yield return 0;
        }
      }
      
      if ( offscreen != null ) {
        // before we let an offscreen controller's content be displayed/active/doing stuff...
        // point the page camera at its offscreen render texture
        curPage.SetBack(offscreen.left.rTexture);
        nextPage.SetFront(offscreen.right.rTexture);
        
        // Hiding the clone's flats while the onscreen copy is shown keeps the same content from
        // rendering twice.
        if ( useFlatDisplay ) {
          offscreen.left.flat.gameObject.SetActive(false);
          offscreen.right.flat.gameObject.SetActive(false);
        }
      }
      
      // The onscreen clone is activated only after the turn has begun, and Reset runs before
      // SetReward so subclass setup starts from cleared flip items.
      onscreen.gameObject.SetActive(true);
      onscreen.Reset();
      onscreen.SetReward(response, response.Rewards[curContentIndex], true);

      // Onscreen assets are awaited only when an offscreen copy exists; otherwise the reveal goes
      // on without waiting.
      if ( offscreen != null ) {
        yield return StartCoroutine(WaitForContent(onscreen));
      }
      
      yield return StartCoroutine(anim.WaitForCompletion());
      
      // OnPageFlipComplete runs only after the turn animation has completed.
      onscreen.OnPageFlipComplete();
      
      // Handshake: the flag is cleared, then the subcontroller decides; the base class sets it at
      // once, while RevealNewSuit may wait for its AllowContinue.
      onscreen.allowContinue = false;
      onscreen.OnReadyToContinue();
      while (!onscreen.allowContinue) {
        yield return 0;
      }

      // After the subcontroller agrees, the confirm button and the auto-continue timer both lead
      // to the shared allowContinue flag.
      confirmButton.SetActive(true);
      autoContinueCoroutine = AutoContinue(autoContinue);
      StartCoroutine(autoContinueCoroutine);
        
      while( !allowContinue ) {
        yield return 0;
      }
      
      confirmButton.SetActive(false);

      // The onscreen clone goes at once, but the offscreen clone is kept in lastContent because
      // its textures stay on the pages until the next turn covers them.
      Destroy(onscreen.gameObject);
      if ( offscreen != null ) {
        offscreen.left.flat.gameObject.SetActive(true);
        offscreen.right.flat.gameObject.SetActive(true);
        lastContent.Add(offscreen.gameObject);
      }

      isFirstPage = false;
      // loop to next page & content 
    }
    
    // Reached when NextContent finds no further displayable reward.
    Time.timeScale = 1f;
    
    // here, we've gone through all the pages but the last, which is already playing (hopefully)
    // leave it going and then go back to the main menu... 
    Log.Debug("Reveal animation complete!");
    
    directionalLight.enabled = false;
  }
  
  /// <summary>
  /// Activates and rewinds the next page in the ring; the index wraps, so with 3 pages the order is
  /// 0,1,2,0..., and more rewards than pages can be shown.
  /// </summary>
  private Page NextPage() {
    var page = pages[curPageIndex];
    page.turnPage.gameObject.SetActive(true);
    page.turnPage.GotoStart();
    
    // and move to next page for next time
    curPageIndex = (curPageIndex + 1) % pages.Length;
    return page;
  }
  
  // find the most appropriate controller to render the next content in rewards
  private RevealSubcontroller NextContent() {
    // With no rewards, null is returned and the reveal loop ends before any page turns.
    if ( response.Rewards == null || response.Rewards.Count <= 0 ) {
      return null;
    }

    Display template = null;
    
    // if we can't find the exact one, continue through the list of contents until we find one that matches
    curContentIndex++;
    while( curContentIndex < response.Rewards.Count && template == null ) {
      var type = this.response.Rewards[curContentIndex].RewardType;
      var situation = this.response.Rewards[curContentIndex].MainSituation;
      
      // first try an exact match
      template = System.Array.Find(templates, it => {
        if ( it.type != type ) return false;
        if ( it.situation != situation ) return false;
        return true;
      });
      
      // if we can't find one with a matching situation, fall back to the type's NewChar template
      if ( template == null ) {
        template = System.Array.Find(templates, it => {
          if ( it.type != type ) return false;
          return it.situation == RewardSituation.NewChar;
        });
      }
      
      if ( template != null ) {
        break;
      }
      
      curContentIndex++;
    }
    
    // haven't found a reward we're prepared to render, so we have nothing to display; end.
    if ( template == null ) {
      return null;
    }

    return template.template;
  }
  
  /// <summary>
  /// Clones the template far offscreen and gives each side its own camera and render texture, so
  /// the turning page can show rendered content.
  /// </summary>
  private void PrepareOffscreenRendering(RevealSubcontroller template, out RevealSubcontroller offscreen) {
    if (!useRenderTexture) {
      offscreen = null;
      return;
    }
    
    offscreen = template.transform.parent.InstantiateAsChild(template.transform).FindComponent<RevealSubcontroller>();
    offscreen.gameObject.name = string.Format("{0}. offscreen content", curContentIndex);
    offscreen.transform.localPosition = offscreenSpot * (curContentIndex + 1);
    offscreen.gameObject.SetActive(true);
    offscreen.Reset();
        
    // The right flat is placed beside the left one by half of each page's width; e.g. widths 600
    // and 600 put it 600 units to the right.
    offscreen.right.flat.transform.localPosition = offscreen.left.flat.transform.localPosition + new Vector3((leftPage.width/2)+(rightPage.width/2),0,0);
        
    LineUpPage(offscreen.left.flat, offscreen.left.background, true);
    LineUpPage(offscreen.right.flat, offscreen.right.background, true);
    LineUpPage(offscreen.left.flat, offscreen.left.overlay, true);
    LineUpPage(offscreen.right.flat, offscreen.right.overlay, true);
    
    // Cameras are cloned from renderCamera, which ShowGachaResponse disables; MakeCamera enables
    // each clone.
    offscreen.left.camera = MakeCamera(offscreen.left.background, leftRenderOffset);
    offscreen.right.camera = MakeCamera(offscreen.right.background, rightRenderOffset);
        
    var texture = MakeTexture();
    texture.name = string.Format("{0} left", curContentIndex);
    offscreen.left.rTexture = texture;
    offscreen.left.camera.targetTexture = texture;
        
    texture = MakeTexture();
    texture.name = string.Format("{0} right", curContentIndex);
    offscreen.right.rTexture = texture;
    offscreen.right.camera.targetTexture = texture;
        
    // A full viewport makes each camera fill its whole texture.
    offscreen.left.camera.rect = new Rect(0,0,1,1);
    offscreen.right.camera.rect = new Rect(0,0,1,1);
  }
  
  /// <summary>
  /// Clones the template for live display, aligns its flats and overlays with the visible page
  /// widgets, and gives each AnchorTransform the camera that renders its layer.
  /// </summary>
  private void PrepareOnscreenRendering(RevealSubcontroller template, out RevealSubcontroller onscreen) {
    onscreen = template.transform.parent.InstantiateAsChild(template.transform).FindComponent<RevealSubcontroller>();
    onscreen.gameObject.name = string.Format("{0}. onscreen content", curContentIndex);
    
    LineUpPage(leftPage, onscreen.left.flat, true);
    LineUpPage(rightPage, onscreen.right.flat, true);
    onscreen.right.flat.transform.localPosition = onscreen.left.flat.transform.localPosition + new Vector3((leftPage.width/2)+(rightPage.width/2),0,0);
    
    LineUpPage(leftPage, onscreen.left.overlay, true);
    LineUpPage(rightPage, onscreen.right.overlay, true);
    
    foreach (var it in onscreen.GetComponentsInChildren<AnchorTransform>(true) ) {
      var layer = it.gameObject.layer;
      it.slaveCamera = NGUITools.FindCameraForLayer( layer );
    }
  }
  
  /// <summary>
  /// Puts the camera at the target, then backs it off along local z so the target's height fills
  /// the vertical field of view: distance = height / (2·tan(fov/2)); e.g. height 512 at 60° gives
  /// about 443. camOffset is added after.
  /// </summary>
  private Camera MakeCamera(UIWidget target, Vector3 camOffset) {
    var cam = target.transform.parent.InstantiateAsChild(renderCamera.gameObject).camera;
    cam.gameObject.name = string.Format("RenderCam {0}", target.gameObject.name);
    cam.enabled = true;
    cam.transform.position = target.transform.position;
    var distance = target.height / (2f * Mathf.Tan(cam.fieldOfView / 2f * Mathf.Deg2Rad));
    cam.transform.localPosition += new Vector3(0,0,-distance) + camOffset;
    return cam;
  }
  
  /// <summary>
  /// Reuses a pooled texture, discarding its old contents, before creating a new one; every new
  /// texture is recorded in allTextures for release in OnDisable.
  /// </summary>
  private RenderTexture MakeTexture() {
    RenderTexture tex = null;
    if (availableTextures.Count > 0) {
      tex = availableTextures.Dequeue();
      tex.DiscardContents();
      return tex;
    }
    
    tex = new RenderTexture(textureSize, textureSize, textureDepth);
    tex.generateMips = false;
    tex.useMipMap = false;
    allTextures.Add(tex);

    return tex;
  }
  
  /// <summary>
  /// Only RenderTextures are pooled, so the cover or a template backTexture is skipped. Clearing
  /// both references stops a page reused from the ring from queuing the same texture twice.
  /// </summary>
  private void CleanupPage(Page page) {
    page.turnPage.gameObject.SetActive(false);
    var tex = page.frontTex as RenderTexture;
    if (tex != null) {
      availableTextures.Enqueue(tex);
    }
    tex = page.backTex as RenderTexture;
    if (tex != null) {
      availableTextures.Enqueue(tex);
    }
    
    page.frontTex = page.backTex = null;
  }

  /// <summary>
  /// GetComponentsInChildren lists only active proxies, and the activeInHierarchy check stops
  /// waiting on one deactivated meanwhile; IsReady is then polled last.
  /// </summary>
  private IEnumerator WaitForContent(RevealSubcontroller controller) {
    foreach ( var it in controller.GetComponentsInChildren<UISpriteProxy>() ) {
      while ( !it.isReady && it.gameObject.activeInHierarchy ) {
        yield return 0;
      }
    }
    foreach ( var it in controller.GetComponentsInChildren<PrefabProxy>() ) {
      while ( !it.isReady && it.gameObject.activeInHierarchy )  {
        yield return 0;
      }
    }
    
    // give subclass a chance to delay reveal even (e.g., wait for a model to load)
    while ( !controller.IsReady() ) {
      yield return 0;
    }
  }
  
  /// <summary>
  /// Activates the first-page animations and chunks and plays the flip sound after 0.1 s, or logs a
  /// warning when it cannot.
  /// </summary>
  private void PlayFirstPageAnims() {
    foreach ( var it in firstPageAnims ) {
      it.gameObject.SetActive(true);
    }
    foreach ( var it in firstPageChunks ) {
      it.SetActive(true);
    }
    if ( pageFlipSfx != null && MasterAudio.Instance != null ) {
      AudioManager.Instance.PlaySoundPositional(pageFlipSfxId, transform, 0.1f );
    }
    else {
      Log.Warning("{0} has no page flip sound or MasterAudio is not available", GetType().Name);
    }
  }
  
  private IEnumerator VerifyTexture(RenderTexture tex) {
    while(true) {
      yield return 0;
      if (!tex.IsCreated()) {
        Log.Warning("Texture dumped!");
      }
    }
  }
  
  private IEnumerator ForceUpdate(GameObject group) {
    while(true) {
      var widgets = group.GetComponentsInChildren<UIWidget>();
      foreach ( var it in widgets) {
        it.MarkAsChanged();
      }
      var panels = group.GetComponentsInChildren<UIPanel>();
      foreach (var panel in panels) {
        panel.Refresh();
        panel.SendMessage("UpdateSelf");
      }
      Log.Debug("ForceUpdate on {0}", group.PathName());
      yield return 0;
    }
  }
  
  /// <summary>
  /// Releases every texture made, including ones still on pages, empties the pool and destroys
  /// leftover offscreen clones.
  /// </summary>
  private void OnDisable() {
    directionalLight.enabled = false;
    availableTextures.Clear();
    foreach ( var it in allTextures) {
      it.Release();
    }
    allTextures.Clear();
    ClearLastContent();
  }
  
  /// <summary>
  /// The null check skips entries Unity has already destroyed.
  /// </summary>
  private void ClearLastContent() {
    for (int i = 0; i < lastContent.Count; i++) {
      if ( lastContent[i] != null ) {
        Destroy(lastContent[i]);
      }
    }
    lastContent.Clear();
  }
  
  /// <summary>
  /// Sets the flag that ShowGachaResponse waits on before leaving a page.
  /// </summary>
  private void OnContinue() {
    allowContinue = true;
  }
  
  /// <summary>
  /// A null delay ends at once, leaving continuation to OnContinue from elsewhere.
  /// </summary>
  protected IEnumerator AutoContinue ( WaitForSeconds delay ) {
    if ( delay == null ) {
      yield break;
    }
    yield return delay;
    OnContinue();
  }
  
  /// <summary>
  /// The ids are non-empty only when Start's callback created audio instances, so RemoveItems is
  /// called only on those.
  /// </summary>
  public override void OnDestroy() {
    if ( !string.IsNullOrEmpty(pageFlipSfxId) ) {
      pageFlipSfx.RemoveItems();
    }
    if ( !string.IsNullOrEmpty(revealSfxId) ) {
      revealSfx.RemoveItems();
    }
    base.OnDestroy();
  }
}
