/*
 * Shows one dot per scroller page. The dots are built when the scroller's range changes and
 * highlighted on each value change.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
	public BaseScroller scroller;
	public string onImage = "pageOn";
	public string offImage = "pageOff";
	public UISprite template;
	public int spacerPels = 6;
	public bool lastMatchesFirst;

	private GameObject[] list;

	void Start() {
		scroller.rangeChanged += OnRangeChange;
		scroller.valueChanged += OnValueChange;
		template.gameObject.SetActive(false);
	}

	void OnDestroy() {
		scroller.rangeChanged -= OnRangeChange;
		scroller.valueChanged -= OnValueChange;
	}
	
	void OnRangeChange(BaseScroller scroller)
	{
		// A pageAt of zero means no paging, so nothing is built.
		if( Mathf.Approximately(scroller.pageAt, 0) ) return;

		int num = scroller.numPages;
		// With lastMatchesFirst, the final page shares the first dot.
		if(lastMatchesFirst) num --;
		list = HierarchyExtensions.CreateOrInstantiateAsTemplate(template.gameObject, num, "item{0:00}");
		if( num <= 0 ) return;
		// get width and height ...
		UIWidget widget = list[0].GetComponentInChildren<UIWidget>();
		if(widget == null) return;
		Vector3 curpos = new Vector3(widget.width + spacerPels, widget.height + spacerPels, 0);
		// Centres the row. For example, width 10, spacer 6 and three dots span 42, starting at -16
		// and stepping 16 to 0 and 16.
		Vector3 startpos = new Vector3(widget.width*num + spacerPels*(num-1), widget.height*num + spacerPels*(num-1), 0);
		startpos *= -0.5f;
		startpos.x += widget.width *0.5f;
		startpos.y += widget.height * 0.5f;

		bool horz = true;
		widget = GetComponent<UIWidget>();
		// Orientation follows this object's widget shape. Without a widget the row is horizontal.
		if(widget != null) horz = widget.width > widget.height;
		if(horz) {
			startpos.y = curpos.y = 0;
		} else {
			startpos.x = curpos.x = 0;
		}

		foreach( var go in list ) {
			go.transform.localPosition = startpos;
			startpos += curpos;
		}
	}
	
	void OnValueChange(BaseScroller scroller)
	{
		if( Mathf.Approximately(scroller.pageAt, 0) ) return;

		int curpage = scroller.page;
		// When the last page matches the first, it lights dot 0.
		if(lastMatchesFirst && curpage >= scroller.numPages-1) {
			curpage = 0;
		}
		int cnt = -1;
		foreach( var go in list ) {
			cnt++;
			UISprite sprite = go.GetComponentInChildren<UISprite>();
			if(sprite == null) continue;
			sprite.spriteName = cnt == curpage ? onImage : offImage;
		}
	}
}
