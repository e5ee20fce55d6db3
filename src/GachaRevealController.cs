/*
 * Plays a book-style reveal of gacha rewards: each reward that has a matching template is laid out
 * on a subcontroller, rendered by per-content cameras into temporary render textures, and those
 * textures are shown on the material faces of turning-page animations. ShowGachaResponse drives
 * the loop: PreparePage picks and readies the next reward, NextPage cycles through the pages
 * array, SwapTexture and UpdateSides render both faces, and the page turn plays before waiting for
 * OnContinue or an auto-continue timer. Page.Side objects carry the textures between these steps
 * and must be released through ClearSide. ShowGachaResponse sets curContentIndex to -1 and
 * curPageIndex to 0 before calling Reset, which hands out the first page.
 */
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaRevealController : MySubscreen<GachaRevealController>
{
    /// <summary>
    /// Maps a reward type to the subcontroller that displays it; PreparePage takes the first entry
    /// whose type matches, so later duplicates are never used.
    /// </summary>
    [Serializable]
    public class Display
    {
        public RewardType type;
        public RevealSubcontroller template;
        public RewardSituation situation;
    }

    /// <summary>
    /// One turnable page; frontSideIndex and backSideIndex choose which material slot on the
    /// renderer under turnPage shows each face.
    /// </summary>
    [Serializable]
    public class Page
    {
        public Animation turnPage;
        public int frontSideIndex = 1;
        public int backSideIndex = 0;

        public Texture frontTex;
        public Texture backTex;

        // To keep track of current sides
        public Side front, back;

        /// <summary>
        /// Stores the texture and writes it to the front material slot, renaming the material after
        /// it; the texture must not be null because its name is read.
        /// </summary>
        public void SetFront(Texture texture)
        {
            frontTex = texture;
            var r = turnPage.FindComponent<Renderer>();
            r.materials[frontSideIndex].mainTexture = texture;
            r.materials[frontSideIndex].name = texture.name;
        }

        public void SetBack(Texture texture)
        {
            backTex = texture;
            var r = turnPage.FindComponent<Renderer>();
            r.materials[backSideIndex].mainTexture = texture;
            r.materials[backSideIndex].name = texture.name;
        }

        /// <summary>
        /// Per-face texture holder: texture is what ApplyTextures puts on the material, and
        /// movingTexture keeps an earlier render while a new one is made.
        /// </summary>
        [Obsolete]
        public class Side
        {
            // Controls what image is on the side
            [NonSerialized]
            public Texture texture;

            // Used for overlapping when texture is being replaced
            [NonSerialized]
            public Texture movingTexture;
        }
    }

    public Display[] templates;
    public Page[] pages;
    public UIWidget leftPage, rightPage;
    public ParticleSystem[] firstPageAnims;
    public GameObject[] firstPageChunks;

    public Texture2D coverTexture;
    public GameObject confirmButton;

    public Camera renderCamera;
    public Light directionalLight;
    public Vector3 leftRenderOffset, rightRenderOffset;

    public DynamicSoundGroupCreator pageFlipSfx;
    public DynamicSoundGroupCreator revealSfx;
    /// <summary>
    /// Index into response.Rewards of the reward currently shown; PreparePage advances it.
    /// </summary>
    protected int curContentIndex;
    /// <summary>
    /// Index of the page NextPage will hand out next; it wraps around pages.Length.
    /// </summary>
    protected int curPageIndex;
    protected GachaRewards response;
    protected IEnumerator autoContinueCoroutine;

    protected string pageFlipSfxId;
    protected string revealSfxId;

    /// <summary>
    /// Polled by ShowGachaResponse after each turn and set by OnContinue.
    /// </summary>
    protected bool allowContinue;
    /// <summary>
    /// Number of frames UpdateSides re-renders both faces after each SwapTexture.
    /// </summary>
    public int extraUpdates = 3;
    public float turnDelay = 0.6f;
    /// <summary>
    /// Seconds before a page continues by itself; zero or less turns the timer off.
    /// </summary>
    public float autoContinue = 10f;

    public static Future<GachaRevealController> WaitForScene()
    {
        return WaitForScene(SceneRegistry.Scene.GachaRevealScene);
    }

    /// <summary>
    /// The sound instances are created in a StartupManager callback; each prefab's name is saved as
    /// its id before the field is replaced by the created instance, and OnDestroy relies on that id
    /// to know an instance exists.
    /// </summary>
    private void Start()
    {
        leftPage.gameObject.SetActive(false);
        rightPage.gameObject.SetActive(false);
        foreach (var fpa in firstPageAnims)
        {
            fpa.gameObject.SetActive(false);
        }

        foreach (var fpc in firstPageChunks)
        {
            fpc.SetActive(false);
        }
        
        Singleton<StartupManager>.Instance.Callback(() =>
        {
            if (pageFlipSfx != null)
            {
                pageFlipSfxId = pageFlipSfx.name;
                pageFlipSfx = AudioManager.CreateInstance(pageFlipSfx, transform);
            }

            if (revealSfx != null)
            {
                revealSfxId = revealSfx.name;
                revealSfx = AudioManager.CreateInstance(revealSfx, transform);
            }
        });

        directionalLight.enabled = false;
    }

    /// <summary>
    /// Releases every temporary render texture held by page sides; ClearSide skips sides that
    /// NextPage never created.
    /// </summary>
    public void OnDisable()
    {
        foreach (var page in pages)
        {
            ClearSide(page.back);
            ClearSide(page.front);
        }
        directionalLight.enabled = false;
    }

    /// <summary>
    /// Only render textures are released; the cover texture is a Texture2D, so it is just dropped
    /// from the side.
    /// </summary>
    static void ClearTexture(Page.Side side)
    {
        if ((side.texture as RenderTexture) != null)
        {
            RenderTexture.ReleaseTemporary(side.texture as RenderTexture);
        }
        side.texture = null;
    }

    static void ClearSide(Page.Side side)
    {
        if (side == null)
        {
            return;
        }

        if ((side.movingTexture as RenderTexture) != null)
        {
            RenderTexture.ReleaseTemporary(side.movingTexture as RenderTexture);

        }
        side.movingTexture = null;
        
        ClearTexture(side);
    }

    /// <summary>
    /// Shows the subscreen, hides effects and the confirm button, rewinds and hides every page,
    /// then returns the first page from NextPage, which reactivates it.
    /// </summary>
    public Page Reset()
    {
        HideSubscreenOnLoad.Show(gameObject);

        renderCamera.enabled = false;
        foreach (var fpa in firstPageAnims)
        {
            fpa.gameObject.SetActive(false);
        }

        foreach (var fpc in firstPageChunks)
        {
            fpc.SetActive(false);
        }

        confirmButton.SetActive(false);

        foreach (var page in pages)
        {
            page.turnPage.GotoStart();
            page.turnPage.gameObject.SetActive(false);
        }

        return NextPage();
    }

    public virtual IEnumerator ShowGachaResponse(GachaRewards response)
    {
        Log.Debug("GachaRevealController.ShowGachaResponse");
        directionalLight.enabled = true;

        this.response = response;
        curContentIndex = -1;
        curPageIndex = 0;

        var nextPage = Reset();
        Page curPage = null;
        Page lastPage = null;

        // Shadows the float field; built once and reused for every page, and left null when the
        // field is zero or less, so AutoContinue ends at once and only OnContinue advances.
        WaitForSeconds autoContinue = null;
        if (this.autoContinue > 0)
        {
            autoContinue = new WaitForSeconds(this.autoContinue);
        }

        bool isFirstPage = true;
        while (true)
        {
            // PreparePage runs as its own coroutine; a null result means no rewards remain and
            // ends the loop.
            var curContent = new Promise<RevealSubcontroller>();
            StartCoroutine(PreparePage(curContent));
            while (!curContent.isDone)
            {
                yield return 0;
            }

            if (curContent.value == null) { break; }

            // The panel above the left flat widget is rebuilt through ResetPanel before each
            // render.
            var panel = curContent.value.left.flat.gameObject.FindInParents<UIPanel>();

            // Pages rotate: with three pages, Reset hands out pages[0], the first pass takes
            // pages[1] as nextPage, and the second pass turns pages[1] with pages[2] next while
            // pages[0] becomes lastPage.
            lastPage = curPage;
            curPage = nextPage;
            nextPage = NextPage();

           
            ResetPanel(panel);            
            // The left content is rendered onto the back of the turning page and the right content
            // onto the front of the page beneath it.
            SwapTexture(curPage, false, curContent.value.left, leftRenderOffset);
            SwapTexture(nextPage, true, curContent.value.right, rightRenderOffset);
            ApplyTextures(curPage);
            ApplyTextures(nextPage);


            // Re-renders for a few frames so content that settles after the first render is
            // captured on the pages.
            StartCoroutine(UpdateSides(curPage.back, nextPage.front,
                curContent.value.left, curContent.value.right));
            curContent.value.OnPageFlipStarting();

            if (isFirstPage)
            {
                foreach (var p in firstPageAnims)
                {
                    p.gameObject.SetActive(true);
                }

                foreach (var p in firstPageChunks)
                {
                    p.SetActive(true);
                }

                if (pageFlipSfx != null && MasterAudio.Instance != null)
                {

                    AudioManager.Instance.PlaySoundPositional(pageFlipSfxId, this.transform, 0.1f);
                }
                else
                {
                    Log.Warning("{0} has no page flip sound or MasterAudio is not available", GetType().Name);
                }

            }

            // Stops the previous page's timer so it cannot set allowContinue during this page.
            if (autoContinueCoroutine != null) 
            {
                StopCoroutine(autoContinueCoroutine);
                autoContinueCoroutine = null;
            }

            allowContinue = false;
            // The first wait lasts until the handler's continue point; the reveal sound, the
            // hiding of the previous page and the second render happen before the animation
            // completes.
            var anim = AnimPlaybackHandler.Play(this, curPage.turnPage, curPage.turnPage.clip, turnDelay);
            yield return StartCoroutine(anim.WaitForContinue());

            if (revealSfx != null && MasterAudio.Instance != null)
            {
                // On the first page the reveal sound is delayed by 0.6 seconds.
                var delay  = isFirstPage ? 0.6f : 0;
                AudioManager.Instance.PlaySoundPositional(revealSfxId, this.transform, delay);
            }

            if (lastPage != null)
            {
                lastPage.turnPage.gameObject.SetActive(false);
            }
     
            // Waits until every first-page particle system has stopped playing.
            foreach (var p in firstPageAnims)
            {
                while (p.isPlaying)
                {
                    yield return 0;
                }
            }

            // The current renders move to movingTexture and texture is cleared, so the next
            // SwapTexture allocates fresh temporaries instead of overwriting them.
            curPage.back.movingTexture = curPage.back.texture;
            curPage.back.texture = null;

            nextPage.front.movingTexture = nextPage.front.texture;
            nextPage.front.texture = null;

            // The flats are deactivated, moved to the world positions of leftPage and rightPage
            // and reactivated, with the panel rebuilt on both sides of the move, before both faces
            // are rendered again.
            curContent.value.left.flat.gameObject.SetActive(false);
            curContent.value.right.flat.gameObject.SetActive(false);

            // now need to render textures to screen
            ResetPanel(panel);

            curContent.value.left.flat.transform.position = leftPage.transform.position;
            curContent.value.right.flat.transform.position = rightPage.transform.position;

            curContent.value.left.flat.gameObject.SetActive(true);
            curContent.value.right.flat.gameObject.SetActive(true);

            ResetPanel(panel);

            SwapTexture(curPage, false, curContent.value.left, leftRenderOffset);
            SwapTexture(nextPage, true, curContent.value.right, rightRenderOffset);
            ApplyTextures(curPage);
            ApplyTextures(nextPage);


            StartCoroutine(UpdateSides(curPage.back, nextPage.front,
                curContent.value.left, curContent.value.right));

            // After completion the subcontroller is told, the confirm button appears and the timer
            // starts; the loop then waits for OnContinue from the timer or any other caller.
            yield return StartCoroutine(anim.WaitForCompletion());
            curContent.value.OnPageFlipComplete();

            confirmButton.SetActive(true);
            autoContinueCoroutine = AutoContinue(autoContinue);
            StartCoroutine(autoContinueCoroutine);

            while (!allowContinue)
            {
                yield return 0;
            }

            confirmButton.SetActive(false);

            // Releases the second render on each face and puts the earlier render back on the
            // material.
            ClearTexture(curPage.back);
            curPage.back.texture = curPage.back.movingTexture;
            curPage.back.movingTexture = null;
            ClearTexture(nextPage.front);
            nextPage.front.texture = nextPage.front.movingTexture;
            nextPage.front.movingTexture = null;

            ApplyTextures(curPage);
            ApplyTextures(nextPage);

            curContent.value.Reset();

            isFirstPage = false;
        }

        // Time scale is restored to normal speed once no rewards remain.
        Time.timeScale = 1f;
        Log.Debug("Reveal animation complete!");
        directionalLight.enabled = false;
    }

   

    /// <summary>
    /// Finds the next reward with a template, lays out its subcontroller and waits until its assets
    /// are ready. Example: rewards of types A, X, B with templates only for A and B: the first call
    /// moves the index from -1 to 0, the second skips 1 and stops at 2, and the third reaches 3,
    /// past the count, and succeeds with null. It fails only when the matched template has no
    /// controller.
    /// </summary>
    IEnumerator PreparePage(Promise<RevealSubcontroller> ret)
    {
        if (response.Rewards == null || response.Rewards.Count <= 0)
        {
            ret.Succeed(null);
            yield break;
        }

        Display template = null;
        curContentIndex++;
        while (curContentIndex < response.Rewards.Count && template == null)
        {
            var type = response.Rewards[curContentIndex].RewardType;
            template = Array.Find(templates, it => it.type == type);
            if (template != null) break;
            else curContentIndex++;
        }

        if (template == null)
        {
            ret.Succeed(null);
            yield break;
        }
        
        var controller = template.template;
        if (controller == null)
        {
            ret.Fail("template {0} contained no controller?!?", template.type);
            yield break;
        }
        // The template's subcontroller is shared by every reward of its type, so it is reset
        // before reuse.
        controller.Reset();

        LineUpPage(leftPage, controller.left.flat, false);
        LineUpPage(rightPage, controller.right.flat, false);
        // Places the right flat beside the left one; with both page widths at 400 the offset is
        // 200 + 200 = 400 to the right.
        controller.right.flat.transform.localPosition = controller.left.flat.transform.localPosition +
            new Vector3(leftPage.width / 2 + rightPage.width / 2, 0, 0);

        LineUpPage(controller.left.flat, controller.left.background);
        LineUpPage(controller.right.flat, controller.right.background);

        LineUpPage(leftPage, controller.left.overlay);
        LineUpPage(rightPage, controller.right.overlay);

        // The reward is set only after layout, then proxies and the controller are polled each
        // frame until ready.
        controller.SetReward(response, response.Rewards[curContentIndex], true);

        foreach (var sprite in controller.GetComponentsInChildren<UISpriteProxy>())
        {
            while (!sprite.isReady)
            {
                yield return 0;
            }
        }

        foreach (var effect in controller.GetComponentsInChildren<PrefabProxy>())
        {
            while (!effect.isReady)
            {
                yield return 0;
            }
        }


        while (!controller.IsReady())
        {
            yield return 0;
        }

        ret.Succeed(controller);
    }

    /// <summary>
    /// Copies pivot and size, and the world position only when positionToo is true.
    /// </summary>
    protected void LineUpPage(UIWidget source, UIWidget dest, bool positionToo = true)
    {
        dest.pivot = source.pivot;
        dest.width = source.width;
        dest.height = source.height;

        if (positionToo)
        {
            dest.transform.position = source.transform.position;
        } 
    }

    /// <summary>
    /// Takes pages[curPageIndex], rewinds and activates it, creates its sides on first use,
    /// releases old renders and shows the cover on both faces; with three pages the index goes 0,
    /// 1, 2, 0.
    /// </summary>
    Page NextPage()
    {
        var ret = pages[curPageIndex];
        ret.turnPage.gameObject.SetActive(true);
        ret.turnPage.GotoStart();
        if (ret.front == null)
        {
            ret.front = new Page.Side();
        }
        if (ret.back == null)
        {
            ret.back = new Page.Side();
        }
        ClearSide(ret.front);
        ClearSide(ret.back);
        ret.front.texture = coverTexture;
        ret.back.texture = coverTexture;
        curPageIndex = (curPageIndex + 1) % pages.Length;

        ApplyTextures(ret);
        return ret;
    }

    /// <summary>
    /// Reuses the side's render texture after discarding its contents, or takes a 512x512 temporary
    /// with no depth buffer when the side holds none, such as the cover. Each content gets its own
    /// camera once, cloned from renderCamera under the flat's parent.
    /// </summary>
    void SwapTexture(Page page, bool frontSide, RevealSubcontroller.Side content, Vector3 camOffset)
    {
        var side = frontSide ? page.front : page.back;
        var texture = side.texture as RenderTexture;
        if (texture == null)
        {
            texture = RenderTexture.GetTemporary(512, 512, 0);
               
            if (texture == null) return;
            side.texture = texture; // Assign as soon as possible
        } 
        else
        {
            texture.DiscardContents();
        }

        // Null in editor
        if (content.camera == null)
        {
            var go = content.flat.transform.parent.InstantiateAsChild(renderCamera.gameObject);
            content.camera = go.camera;
            content.camera.gameObject.name = string.Format("RenderCam {0}", content.flat.gameObject.name);
        }

        var cam = content.camera;
        cam.transform.position = content.background.transform.position;

        // Distance at which the background's height fills the vertical field of view, h / (2
        // tan(fov/2)); for a height of 512 and 60 degrees that is 512 / 1.155, about 443.
        var farClip = content.background.height / (2.0f * Mathf.Tan(cam.fieldOfView / 2 * Mathf.Deg2Rad));
        cam.transform.localPosition += new Vector3(0, 0, -farClip) + camOffset;

        cam.targetTexture = texture;
        cam.Render();
        cam.targetTexture = null; // At this point, the texture is ready
        side.texture = texture;
    }

    /// <summary>
    /// Re-renders into the side's existing texture; does nothing if the side holds no render
    /// texture or the content has no camera.
    /// </summary>
    void UpdateTexture(Page.Side side, RevealSubcontroller.Side content)
    {
        var texture = side.texture as RenderTexture;
        var cam = content.camera;
        if (texture == null || cam == null)
        {
            return;
        }

        cam.targetTexture = texture;
        cam.Render();
        cam.targetTexture = null; // At this point, the texture is ready
    }

    /// <summary>
    /// Unlike SetFront and SetBack, this neither renames materials nor updates frontTex and
    /// backTex.
    /// </summary>
    void ApplyTextures(Page page)
    {
        var r = page.turnPage.FindComponent<Renderer>();
        r.materials[page.frontSideIndex].mainTexture = page.front.texture;
        r.materials[page.backSideIndex].mainTexture = page.back.texture;      
    }

    /// <summary>
    /// Waits one frame before each render, so extraUpdates of zero renders nothing.
    /// </summary>
    IEnumerator UpdateSides(Page.Side left, Page.Side right, RevealSubcontroller.Side leftContent,
        RevealSubcontroller.Side rightContent)
    {
        int attempts = 0;
        while (attempts < extraUpdates)
        {
            yield return 0;
            UpdateTexture(left, leftContent);
            UpdateTexture(right, rightContent);
            attempts++;
        }
    }

    /// <summary>
    /// Frees inactive draw calls, changes the clip offset and sets it back to zero, then refreshes
    /// the panel and sends it UpdateSelf.
    /// </summary>
    void ResetPanel(UIPanel panel)
    {
        UIDrawCall.ReleaseInactive();
        panel.clipOffset = Vector2.one;
        panel.clipOffset = Vector2.zero;
        panel.Refresh();
        panel.SendMessage("UpdateSelf");
    }

    void OnContinue()
    {
        allowContinue = true;
    }

    /// <summary>
    /// A null delay ends at once without continuing.
    /// </summary>
    protected IEnumerator AutoContinue(WaitForSeconds delay)
    {
        if (delay == null)
        {
            yield break;
        }

        yield return delay;
        OnContinue();
    }

    /// <summary>
    /// The ids are set only when Start's callback created the instances, so RemoveItems runs only
    /// on those.
    /// </summary>
    public override void OnDestroy() 
    {
        if (!string.IsNullOrEmpty(pageFlipSfxId)) 
        {
            pageFlipSfx.RemoveItems();
        }

        if (!string.IsNullOrEmpty(revealSfxId)) 
        {
            revealSfx.RemoveItems();
        }

        base.OnDestroy();
    }

    /// <summary>
    /// The back button is ignored on this screen.
    /// </summary>
    public override void OnBackButton()
    {
    }


}
