/*
 * Base for one reward's page content, with left and right sides whose widgets the reveal
 * controller aligns and renders. The virtual hooks are called by the reveal in this order: Reset,
 * SetReward, IsReady (polled), OnPageFlipComplete, then OnReadyToContinue. The default allows
 * continuing at once.
 */
using UnityEngine;
using TaltaDor.Gacha;
using TaltaDor.Profile;

public class RevealSubcontroller : MonoBehaviour {
  [System.Serializable] 
  public class Side {
    public Texture backTexture;
    public UIWidget background;
    public UIWidget flat;
    public UIWidget overlay;
    
    /// <summary>
    /// Runtime-only; camera and rTexture are filled by the reveal controller only for offscreen
    /// clones.
    /// </summary>
    [System.NonSerialized] public Camera camera;
    [System.NonSerialized] public Vector3 start;
    [System.NonSerialized] public RenderTexture rTexture;
  }
  
  public Side left;
  public Side right; 
 
  public GameObject[] flipStartingItems;
  // items to enable/disable upon completion of flip animation
  public GameObject[] flipEndedItems;

  [System.NonSerialized] private Vector3 leftStart;
  [System.NonSerialized] public Vector3 rightStart;
  
  public bool allowContinue = false;

  /// <summary>
  /// Records both flats' starting positions, then hides the flip items through Reset.
  /// </summary>
  virtual protected void Awake() {
    leftStart = left.flat.transform.position;
    rightStart = right.flat.transform.position;
    Reset();
  }
  
  public virtual void Reset() {
    foreach ( var it in flipStartingItems ) {
      it.SetActive(false);
    }
    foreach ( var it in flipEndedItems ) {
      it.SetActive(false);
    }
  }
 
  public virtual void SetReward(GachaRewards allRewards, Reward reward, bool onscreen) {
  }
  
  // polled until images/resources have completed loading
  public virtual bool IsReady() {
    return true;
  }
  
  public virtual void OnPageFlipStarting() {
    foreach( var it in flipStartingItems ) {
      it.SetActive(true);
    }
  }

  public virtual void OnPageFlipComplete() {
    foreach( var it in flipEndedItems ) {
      it.SetActive(true);
    }
  }
  
  public virtual void OnReadyToContinue() {
    allowContinue = true;
  }
}
