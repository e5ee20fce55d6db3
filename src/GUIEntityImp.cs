/*
 * Draws the floating health display for one game entity and pops damage numbers above it.
 * SetTarget receives an IntentEntity, shows its name and full health, attaches the display to the
 * entity's model (now, or once ModelLoaded fires) and subscribes to StaminaChanged. Each stamina
 * change then runs SetHealth, which tweens the bars, restarts the fade-out and, when health drops,
 * starts a Flyoff animation. OnReturnToPool and OnDestroy remove both subscriptions and stop the
 * tweens this object started, so a reused instance keeps no link to its previous entity.
 */
using UnityEngine;
using GalleniaCommon;
using System;

using Holoville.HOTween;

public class GUIEntityImp : GUIEntityInterface
{
    [Serializable]
    public class Flyoff
    {
        public UILabel label;
        /// <summary>
        /// Number currently shown; set when a hit is displayed and reset to 0 by the callback at
        /// the end of the sequence.
        /// </summary>
        [HideInInspector] public int value;

        public Color positiveAffinity = Color.green;
        public Color negativeAffinity = Color.red;
        public Color neutralAffinity = Color.black;

        Transform transform;
        Vector3 startAt;
        public Vector3 offset = new Vector3(0, 20, 0);

        public float initialDelay = 0.2f;
        public float animValueTime = 0.3f;
        public float animSizeTime = 0.3f;
        public float presentTime = 0.3f;
        public float hideTime = 0.3f;
        public float shrinkScale = 0.5f;

        /// <summary>
        /// Filled with the flavor's enum name and a roll from 1 to numFlavors, so a roll of 2 gives
        /// "damageFlavor_&lt;flavor&gt;_2".
        /// </summary>
        public string flavorKey = "damageFlavor_{0}_{1}";
        public int numFlavors = 3;

        Holoville.HOTween.Sequence sequence;

        /// <summary>
        /// Hides the label and records its resting position, so every flyoff starts from the same
        /// local position.
        /// </summary>
        public void Start()
        {
            if (label == null)
                return;

            label.alpha = 0;

            transform = label.transform;
            startAt = transform.localPosition;
        }

        /// <summary>
        /// The kills at the start, including the previous sequence, let a quick second hit restart
        /// the animation instead of stacking a second one. With the default timings the shrink runs
        /// from 0.2 to 0.5 s, the label holds until 0.8 s, and the move and fade both run from 0.8
        /// to 1.1 s.
        /// </summary>
        public void ShowDamage(int baseValue, int enhancedValue, GUIEntityInterface.DamageAffinity affinity, GUIEntityInterface.DamageFlavor flavor)
        {
            if (label == null)
                return;

            // stop all
            Holoville.HOTween.HOTween.Kill(this);
            Holoville.HOTween.HOTween.Kill(label);
            if (transform != null)
                Holoville.HOTween.HOTween.Kill(transform);

            float scale = 1;
            // Negative hits start at 0.75 scale and positive ones at 1.5, and both tween to
            // shrinkScale, so a positive hit shrinks from 1.5 to 0.5 while a neutral one shrinks
            // from 1 to 0.5.
            switch (affinity)
            {
                case DamageAffinity.Negative:
                    scale = 0.75f;
                    label.color = negativeAffinity;
                    break;

                case DamageAffinity.Positive:
                    scale = 1.5f;
                    label.color = positiveAffinity;
                    break;

                default:
                    label.color = neutralAffinity;
                    break;
            }

            var key = string.Format(flavorKey, flavor, UnityEngine.Random.Range(1, numFlavors + 1));
            string output;
            // With no translation for the key, the label falls back to a bare "{0}" template that
            // holds only the parameter.
            if (!PerSceneSingleton<TranslateScene>.Instance.TryGet(key, out output))
                output = "{0}";

            label.text = output;

            var t = initialDelay;

            if (sequence != null)
                sequence.Kill();

            sequence = new Holoville.HOTween.Sequence();

            value = enhancedValue;
            ChangeFlyoff();
            // Setting the scale after the kills keeps an interrupted flyoff from starting at a
            // half-shrunk size.
            transform.localScale = Vector3.one * scale;
            sequence.Insert(t, HOTween.To(transform, animSizeTime,
                new TweenParms().Prop("localScale", new Vector3(shrinkScale, shrinkScale, 1), false)));

            t += animSizeTime;

            t += presentTime;

            transform.localPosition = startAt;
            // The final true makes offset relative, so the label moves by (0, 20, 0) from startAt
            // rather than to that point.
            sequence.Insert(t, HOTween.To(transform, hideTime,
                new TweenParms().Prop("localPosition", offset, true)));

            label.alpha = 1;
            sequence.Insert(t, HOTween.To(label, hideTime,
                new TweenParms().Prop("alpha", 0)));

            // Appended after the last inserted tween, so it runs once the fade ends and clears
            // value for the next hit.
            sequence.AppendCallback(delegate()
            {
                value = 0;
            });

            sequence.Play();
        }

        /// <summary>
        /// Passes value to the label as its single localization parameter, which fills the template
        /// set in ShowDamage.
        /// </summary>
        void ChangeFlyoff()
        {
            if (label == null)
                return;

            label.SetLocalizationParameters(value.ToString());
        }

        /// <summary>
        /// Stops every tween this Flyoff may own, including the sequence, so none outlives the
        /// label.
        /// </summary>
        public void OnDestroy()
        {
            if (this == null)
                return;

            HOTween.Kill(this);
            if (transform != null)
                HOTween.Kill(transform);
            if (label != null)
                HOTween.Kill(label);

            if (sequence != null)
                HOTween.Kill(sequence);
        }
    }

    [Serializable]
    public class Storage
    {
        public GameObject deadIndicator;
        public GameObject observingIndicator;
        public GameObject afkIndicator;
    }

    public UIWidget fadeWidget;
    public UILabel nameLabel;
    public UILabel nameLabel2;
    public Transform anchorTransform;

    /// <summary>
    /// Seconds the health widget stays fully visible after a change before it fades out over
    /// healthFadeTime.
    /// </summary>
    public float healthFadeDelay = 5.0f;
    public float healthFadeTime = 0.3f;
    /// <summary>
    /// healthBlade starts moving this many seconds after healthBar, so with the defaults the second
    /// bar trails the first by 1 s.
    /// </summary>
    public float healthAnimDelay = 1.0f;
    public float healthAnimTime = 0.3f;

    IntentEntity target;
    protected IntentEntity Target
    {
        get { return target; }
        set { SetTarget(value); }
    }

    public bool startVisible;

    public Transform worldChunk;

    public UIProgressBar healthBar;
    public UIProgressBar healthBlade;
    public ComicRound healthBar2;

    /// <summary>
    /// Health from the previous SetHealth call; a value above the new one marks damage for the
    /// flyoff.
    /// </summary>
    float lastHealth;

    public Flyoff flyoff;
    public Storage storage;

    void Awake()
    {
        if (fadeWidget == null)
            fadeWidget = GetComponent<UIWidget>();

        if (flyoff != null)
            flyoff.Start();
    }

    /// <summary>
    /// The SetHealth(1, 1) call also sets lastHealth to 1 without a flyoff, since current equals
    /// max.
    /// </summary>
    public void SetTarget(IntentEntity target)
    {
        this.target = target;

        if (target == null)
            return;

        var name = target.GetName();
        SetName(name);

        SetHealth(1.0f, 1.0f);

        fadeWidget.alpha = startVisible ? 1 : 0;

        // If the model isn't loaded yet, SetRoot is deferred to the ModelLoaded event; otherwise
        // it runs now.
        if (target.modelObject == null)
            target.ModelLoaded += SetRoot;
        else SetRoot(target.modelObject.transform);

        target.StaminaChanged += OnEntityStaminaChange;
    }

    /// <summary>
    /// GUIGameImp calls this before pooling the object; unsubscribing keeps the old entity's events
    /// from driving a reused display.
    /// </summary>
    public void OnReturnToPool()
    {
        Clear();

        if (target != null)
        {
            target.ModelLoaded -= SetRoot;
            target.StaminaChanged -= OnEntityStaminaChange;
        }

        target = null;
    }

    /// <summary>
    /// Ties the display to the entity's model: worldChunk is passed to the model transform's
    /// MakeChild, and the AnchorTransform among this object's children follows that model through
    /// the camera that renders its layer.
    /// </summary>
    protected void SetRoot(Transform t)
    {
        if (t == null)
            return;

        if (worldChunk != null)
            t.MakeChild(worldChunk);

        var anchor = gameObject.GetComponentInChildren<AnchorTransform>();
        if (anchor == null)
            return;

        anchor.masterCamera = NGUITools.FindCameraForLayer(t.gameObject.layer);

        anchor.masterTransform = t;
    }

    protected void SetName(string name)
    {
        if (nameLabel != null)
        {
            nameLabel.text = name;
        }

        if (nameLabel2 != null)
        {
            nameLabel2.text = name;
        }
    }

    public override void StartPlay()
    {
    }

    /// <summary>
    /// Stopping tweens on disable is what the note in SetHealth relies on.
    /// </summary>
    void OnDisable()
    {
        if (GUIGameImp.Instance != null)
            GUIGameImp.Instance.RemoveEntity(this, anchorTransform);

        Clear();
    }

    void OnDestroy()
    {
        Clear();

        if (target != null)
        {
            target.StaminaChanged -= OnEntityStaminaChange;
            target.ModelLoaded -= SetRoot;
        }

        if (GUIGameImp.Instance != null)
            GUIGameImp.Instance.RemoveEntity(this, anchorTransform);

        if (flyoff != null)
            flyoff.OnDestroy();
    }

    /// <summary>
    /// Stops tweens on both bars and the fade widget; the Flyoff's tweens keep running.
    /// </summary>
    void Clear()
    {
        if (healthBar != null)
            Holoville.HOTween.HOTween.Kill(healthBar);

        if (healthBlade != null)
            Holoville.HOTween.HOTween.Kill(healthBlade);

        if (fadeWidget != null)
            Holoville.HOTween.HOTween.Kill(fadeWidget);
    }

    /// <summary>
    /// A max below 1 counts as 1, so a max of 0 can't divide by zero; for example, current 30 and
    /// max 120 give a bar target of 0.25.
    /// </summary>
    protected void SetHealth(float current, float max)
    {
        // values are killed automatically when entity is disabled
        if (healthBar == null)
            return;

        if (current > 0)
        {
            if (!healthBar.gameObject.activeSelf)
                healthBar.gameObject.SetActive(true);
            if (!healthBlade.gameObject.activeSelf)
                healthBlade.gameObject.SetActive(true);

            var dest = current / Mathf.Max(max, 1.0f);

            HOTween.To(healthBar, healthAnimTime, new TweenParms()
                .Prop ("value", dest));

            HOTween.To(healthBlade, healthAnimTime, new TweenParms()
                .Prop("value", dest).Delay (healthAnimDelay));

            StartWidgetFade(healthFadeDelay);
        }
        else
        {
            // At zero or less health the pending tweens are killed before the bars are zeroed, so
            // none can move them again; then both bars are hidden and the widget fades after 0.3
            // s.
            HOTween.Kill(healthBar);
            HOTween.Kill(healthBlade);

            healthBar.value = 0;
            healthBlade.value = 0;

            healthBar.gameObject.SetActive(false);
            healthBlade.gameObject.SetActive(false);

            StartWidgetFade(0.3f);
        }

        if (healthBar2 != null)
        {
            // The arc start grows as health falls: 30 of 120 gives 360 - 90 = 270. A larger
            // arcStart (a loss) is tweened linearly, while a smaller one (a heal) is applied at
            // once.
            var dest = 360.0f - (current / Mathf.Max (max, 1.0f) * 360.0f);
            if (dest > healthBar2.arcStart)
                HOTween.To(healthBar2, healthAnimTime, new TweenParms()
                    .Prop("arcStart", dest).Ease(EaseType.Linear));
            else healthBar2.arcStart = dest;
        }

        if (flyoff != null)
        {
            // Shows only drops below the previous value, never at full health; a fall from 80 to
            // 62.6 gives round(17.4) = 17.
            if (current != max && lastHealth > current)
            {
                var affinity = DamageAffinity.Neutral;
                // target.lastDamageMult chooses the colour and the starting scale, and exactly 1
                // stays neutral.
                if (target.lastDamageMult > 1.0f)
                    affinity = DamageAffinity.Positive;
                else if (target.lastDamageMult < 1.0f)
                    affinity = DamageAffinity.Negative;

                var baseAmount = Mathf.RoundToInt(lastHealth - current);
                var enhancedAmount = baseAmount;

                // Flavor is a random integer from 0 to 5 cast to DamageFlavor; the call goes
                // through the override below, which checks that the flyoff has a label.
                ShowDamage(baseAmount, enhancedAmount, affinity, (DamageFlavor)UnityEngine.Random.Range(0, 6));
            }
        }

        lastHealth = current;
    }
    /// <summary>
    /// Shows the widget at full alpha, then fades it to 0 after delay; killing first drops any
    /// earlier fade, so the new delay counts from now.
    /// </summary>
    void StartWidgetFade(float delay)
    {
        fadeWidget.alpha = 1;

        HOTween.Kill(fadeWidget);
        HOTween.To(fadeWidget, healthFadeTime, new TweenParms()
            .Prop("alpha", 0).Delay(delay));
    }

    /// <summary>
    /// Signature matches StaminaChanged; only the new and max values are used.
    /// </summary>
    void OnEntityStaminaChange(IntentEntity entity, float oldVal, float newVal, float maxValue)
    {
        SetHealth(newVal, maxValue);
    }

    /// <summary>
    /// Returns without doing anything when there is no flyoff label to animate.
    /// </summary>
    public override void ShowDamage(int baseValue, int enhancedValue, GUIEntityInterface.DamageAffinity affinity,
        GUIEntityInterface.DamageFlavor flavor)
    {
        if (flyoff == null || flyoff.label == null)
            return;

        flyoff.ShowDamage(baseValue, enhancedValue, affinity, flavor);
    }
}
