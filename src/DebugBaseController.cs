/*
 * A debug menu popup that shows the actions a subclass returns from BuildTaskList as rows cloned
 * from a template. RebuildList sorts the entries, reuses or creates rows named by their index
 * under the template's parent, stores each index in the row's ReferenceKey, and hides the rows
 * left over. OnEntrySelected reads that index back to find the entry and run its actions. A static
 * flag lets ShowDebugMenu open at most one such popup, and only while playing. Dispose clears that
 * flag.
 */
using System;
using UnityEngine;


public abstract class DebugBaseController : PopupController
{
    /// <summary>
    /// When an entry is selected, proc and altProc both run if they are set, with altParam passed
    /// to altProc.
    /// </summary>
    protected struct Entry
    {
        public string     title;
        public string     subtitle;
        public string     sortOrder;

        public Action     proc;
        public Action<object> altProc;
        public object     altParam;
    };

    protected abstract Entry[] BuildTaskList();

    protected void ShowStatus(string format, params object[] args)
    {
        string formattedText = string.Format(format, args);
        Log.Info(formattedText);
        if(statusLine != null)
        {
            statusLine.text = formattedText;
        }
    }

    #region fields
    /// <summary>
    /// This flag is static, so all subclasses share it. ShowDebugMenu sets it and Dispose clears
    /// it.
    /// </summary>
    static bool             isVisible = false;

    // table entry
    //
    Entry[]                 tasks;
    #endregion

    public GameObject       template;
    public CamScrollerUtils scroller;
    public UILabel         statusLine;

    #region api
    protected void RebuildList()
    {
        var entryParent = template.transform.parent;
        var grid        = entryParent.GetComponentInChildren<UIGrid>();

        tasks = BuildTaskList();
        // Entries sort by sortOrder first, and ties fall back to title. string.Compare puts a null
        // before any non-null string.
        Array.Sort(tasks, delegate (Entry x, Entry y)
        {
            int result = string.Compare(x.sortOrder, y.sortOrder);
            if(result != 0) return result;

            return string.Compare(x.title, y.title);
        });

        // The count starts at -1 and goes up at the top of each pass, so the first entry is 0. Its
        // row name is item00, then item01, and so on. From 100 on the name has three digits, such
        // as item100.
        int count = -1;
        foreach(Entry entry in tasks)
        {
            count++;
            string entryName    = string.Format("item{0:00}", count);
            Transform entryObj  = entryParent.transform.FindChild(entryName);
            if(entryObj == null)
            {
                entryObj        = entryParent.InstantiateAsChild(template).transform;
                entryObj.gameObject.name = entryName;
            }

            entryObj.gameObject.SetActive(true);
            ReferenceKey entryKey   = entryObj.GetComponent<ReferenceKey>();
            // The key stores the index after sorting, so it matches the position in `tasks` that
            // OnEntrySelected parses back.
            entryKey.key            = count.ToString();

            UILabel entryTitle      = entryObj.FindChild<UILabel>("1. title");
            entryTitle.text         = entry.title;

            UILabel entrySubtitle   = entryObj.FindChild<UILabel>("2. subtitle");
            entrySubtitle.text      = entry.subtitle;
        }

        // With 3 entries, the count ends at 2 and becomes 3 here, so rows item03 and higher are
        // deactivated. The template itself is a child, so the child count covers every row created
        // earlier.
        count++;
        for(;count < entryParent.childCount; count++)
        {
            string entryName    = string.Format("item{0:00}", count);
            Transform entryObj  = entryParent.transform.FindChild(entryName);
            if(entryObj == null) continue;

            entryObj.gameObject.SetActive(false);
        }

        // Clones get SetActive(true) above, so hiding the template here leaves only the rows
        // visible.
        template.SetActive(false);

        // The grid is laid out first so the scroller's bounds sync to the new row positions before
        // it jumps to the top.
        grid.Reposition();
        scroller.SyncBounds();
        scroller.JumpToTopLeft();
    }
    #endregion

    #region listeners
    void Start()
    {
        RebuildList();
    }

    void OnEntrySelected(GameObject sender)
    {
        ReferenceKey key    = sender.GetComponent<ReferenceKey>();
        // This index is only valid against the `tasks` array built by the most recent RebuildList.
        int index           = int.Parse(key.key);
        Entry entry         = tasks[index];
        ShowStatus("Starting {0}", entry.title);

        if(entry.proc != null) entry.proc();
        if(entry.altProc != null) entry.altProc(entry.altParam);
    }

    public override void Dispose()
    {
        isVisible = false;
        base.Dispose();
    }
    #endregion

    public static void ShowDebugMenu()
    {
        // Outside play mode, or while a menu is already open, the call returns without opening
        // anything.
        if(!UnityEngine.Application.isPlaying)
        {
            return;
        }

        if(isVisible)
        {
            return;
        }

        isVisible   = true;

        var config    = new PopupController.Model{ scene = SceneRegistry.Scene.DebugScene };
        PopupManager.Show(config);
    }
}
