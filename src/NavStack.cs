/*
 * Keeps a stack of screen Handlers whose top is the last list entry; Push, Pop and Swap change the
 * list and then tell the old top to Hide and the new top to Show with a Situation, while the
 * Request methods only forward to the handler. Clear empties the list without calling either, and
 * every change sets modified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen;

public class NavStack : Singleton<NavStack> {
  #region Interface
  public interface Handler {
    void Show(Situation situation);
    void Hide(Situation situation);
    string Name();
    void RequestPush();
    bool IsPopValid();
    void RequestPop();
  }
  #endregion

  #region Public
  public enum Situation {
    Push,
    Pop,
    Swap,
    Pass,
  }

  public static Handler current {
    get {
      NavStack stack = Singleton<NavStack>.FindInstance();
      if (stack == null) return null;
      if (stack.list.Count < 1) return null;
      return stack.list[stack.list.Count - 1];
    }
  }

  /// <summary>
  /// The entry under the top, or null with fewer than two entries.
  /// </summary>
  public static Handler previous {
    get {
      NavStack stack = Singleton<NavStack>.FindInstance();
      if (stack == null) return null;
      if (stack.list.Count < 2) return null;
      return stack.list[stack.list.Count - 2];
    }
  }

  public static void RequestPush(Handler handler) {
    if (handler == null)
      return;

    Log.Debug<NavStack>("RequestPush {0}", handler.Name());
    handler.RequestPush();
  }

  public static void Push(Handler handler, bool willBeTopmost = true) {
    Log.Debug<NavStack>("Push {0}", handler.Name());
    NavStack stack = Singleton<NavStack>.Instance;

    // Read before Add, since afterwards current would return the new handler.
    Handler oldTop = current;
    Handler newTop = handler;
    stack.list.Add(handler);
    stack.modified = true;
    // With willBeTopmost false, both handlers see Pass instead of Push.
    Situation situation = willBeTopmost ? Situation.Push : Situation.Pass;
    if (oldTop != null) oldTop.Hide(situation);
    newTop.Show(situation);
  }

  /// <summary>
  /// True only when a stack exists, has a top, and that top allows the pop.
  /// </summary>
  public static bool IsPopValid() {
    Handler top = current;
    if (top == null) return false;
    if (!top.IsPopValid()) return false;
    NavStack stack = Singleton<NavStack>.FindInstance();
    if (stack == null) return false;
    return true;
  }

  public static void RequestPop() {
    if (!IsPopValid()) {
      if (current != null)
        Log.Debug<NavStack>("RequestPop not valid from {0}", current.Name());
      else
        Log.Debug<NavStack>("RequestPop not valid (no controller)");
      return;
    }

    Handler top = current;
    if (top == null) return;
    Log.Debug<NavStack>("RequestPop {0}", top.Name());
    top.RequestPop();
  }

  public static void Pop() {
    if (!IsPopValid()) {
      return;
    }

    NavStack stack = Singleton<NavStack>.Instance;
    // A single entry is not popped since nothing would be revealed; popEmptyStackProc, when set,
    // runs instead and the list is left unchanged.
    if (stack.list.Count >= 2) {
      Handler top = stack.list[stack.list.Count - 1];
      Handler revealed = stack.list[stack.list.Count - 2];
      stack.list.RemoveAt(stack.list.Count - 1);
      stack.modified = true;
      Log.Debug<NavStack>("Pop {0}, reveal {1}", top.Name(), revealed.Name());
      if (top != null) top.Hide(Situation.Pop);
      revealed.Show(Situation.Pop);
    } else if (stack.popEmptyStackProc != null) {
      stack.popEmptyStackProc();
    }
  }

  public static void Swap(Handler handler) {
    NavStack stack = Singleton<NavStack>.Instance;

    // Taken before the top entry is removed, so it is still the handler being replaced.
    Handler oldTop = current;
    Handler newTop = handler;
    stack.list.RemoveAt(stack.list.Count - 1);
    stack.list.Add(handler);
    stack.modified = true;
    Log.Debug<NavStack>("Swap {0}, reveal {1}", oldTop.Name(), newTop.Name());
    if (oldTop != null) oldTop.Hide(Situation.Swap);
    newTop.Show(Situation.Swap);
  }

  public static void Clear() {
    NavStack stack = Singleton<NavStack>.FindInstance();
    if (stack == null) return;
    // Handlers get no Hide call here.
    stack.list.Clear();
    stack.modified = true;
    Log.Debug<NavStack>("Clear all");
  }

  /// <summary>
  /// Called by Pop when fewer than two handlers remain.
  /// </summary>
  public Action popEmptyStackProc;
  #endregion

  #region Code
  List<Handler> list = new List<Handler>(5);
  public bool modified = true;

  /// <summary>
  /// Exposes the live list itself, not a copy.
  /// </summary>
  public List<Handler> inspectorList { get { return list; } }
  #endregion
}
