/*
 * Pages a scroller forward on a timer: Awake hooks the scroller's events, each OnEnable starts the
 * Action coroutine, and any user interaction pauses paging until movement settles and a longer
 * delay passes.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AutoScroller : MonoBehaviour {
  public float pageDelay = 5.0f;
  public float animSecs = .5f;
  public float userDelay = 15.0f;
  public BaseScroller scroller;
  public bool lastMatchesFirst = false;

  private WaitForSeconds pageWait;
  private WaitForSeconds extraWait;
  private WaitForSeconds animWait;
  private bool userMoved;
  private bool scrollerMoved;

  private void Awake() {
    scroller.userStartedInteraction += OnUserInteraction;
    scroller.valueChanged += OnValueChange;

    pageWait = new WaitForSeconds(pageDelay);
    // Extra pause after user input; the loop then still waits pageWait, so the total pause is
    // userDelay, e.g. 10 + 5 = 15 seconds.
    extraWait = new WaitForSeconds(userDelay - pageDelay);
    animWait = new WaitForSeconds(animSecs);
  }

  private void OnDestroy() {
    scroller.userStartedInteraction -= OnUserInteraction;
    scroller.valueChanged -= OnValueChange;
  }

  private void OnEnable() {
    StartCoroutine(Action());
  }

  private void OnValueChange(BaseScroller scroller) {
    scrollerMoved = true;
  }

  private void OnUserInteraction(BaseScroller scroller) {
    userMoved = true;
  }

  private void LogDebug(string format, params object[] args) {
  }

  private IEnumerator Action() {
    while (true) {
      if (userMoved) {
        // Wait until touch input stops
        while (userMoved || scrollerMoved) {
          userMoved = false;
          scrollerMoved = false;
          yield return 0;
        }

        // Take up more time than usual so the user can see what's going on
        LogDebug("User movement complete. Restarting timer");
        yield return extraWait;
        continue;
      }

      yield return pageWait;

      if (userMoved)
        continue;

      int page = scroller.page;
      // With lastMatchesFirst, the last page jumps instantly to 0 and the tween goes on to page 1;
      // e.g. with 4 pages, page 3 leads to 1, while otherwise 3 wraps to 0.
      if (lastMatchesFirst && page >= scroller.numPages - 1) {
        scroller.SetPage(0);
        page = 0;
      }

      ++page;
      if (page >= scroller.numPages)
        page = 0;

      LogDebug("Moving to {0}", page);

      HOTween.To(scroller, animSecs, new TweenParms().Prop("value", page * scroller.pageAt).Ease(EaseType.EaseInOutQuad));
      yield return animWait;
    }
  }
}
