/*
 * Turns press, drag and wheel input into one float value with momentum, spring-back to its range
 * and optional page snapping. Press, Drag and Scroll are called from outside and feed momentum and
 * wheel state, which Update applies each frame. Every change goes through SetValue, which
 * subclasses override and which raises the change events.
 */
using UnityEngine;
using Holoville.HOTween;


public class BaseScroller : MonoBehaviour {

	public Vector2 scale = Vector2.one;
	public float minValue;
	public float maxValue = 1;
	private float _value;
	
	public float DebugValue;		// debug
	
	//New properties
	public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
	public bool smoothDragStart = true;
	public float scrollWheelFactor = 0;
	public float momentumAmount = 35f;
	public float pageAt = 0;
	
	public float value { 
		get { return _value; } 
		set { SetValue(value); }
	}

	private bool mPressed = false;
	private Vector2 mMomentum = Vector2.zero;
	private float mScroll = 0f;
	private UIRoot mRoot;
	private bool mDragStarted = false;

	public Vector2 currentMomentum {
		get { return mMomentum; }
		set { mMomentum = value; }
	}
	
	
	
	public virtual void Start ()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	
	
	public delegate void ScrollerDelegateProc( BaseScroller scroller );

	public event ScrollerDelegateProc rangeChanged = delegate { };
	public event ScrollerDelegateProc valueChanged = delegate { };
	public event ScrollerDelegateProc userStartedInteraction = delegate { };

	float wasMin = -1f;
	float wasMax;
	/// <summary>
	/// wasMin starts at -1, so the first call normally raises rangeChanged. After that it fires
	/// only when the bounds differ from the last call, and always before valueChanged.
	/// </summary>
	protected virtual void SetValue( float value ) {
		_value = value;
		DebugValue = value;		// debug
		if( minValue != wasMin || maxValue != wasMax ) {
			rangeChanged( this );
			wasMin = minValue;
			wasMax = maxValue;
		}
		valueChanged( this );
	}

	public void AnimateValue( float value ) {
		// Tweens the public value property, so every frame passes through SetValue and any
		// override. Press kills these tweens.
		HOTween.To( this, 0.3f, new TweenParms().Prop( "value", value ) );
	}
	
	public void JumpToValue( float value ) {
		SetValue( value );
	}


	public int page { 
		get {
			if( pageAt == 0 ) return 0;
			// Example: minValue 0, pageAt 100, value 140 gives round(1.4) = 1, then clamped to
			// 0..numPages-1.
			int page = Mathf.RoundToInt((value - minValue)/pageAt);
			int npage = numPages;
			if( page < 0 ) page = 0;
			if( page >= npage ) page = npage -1;
			return page;
		}
	}

	public int numPages { 
		get {
			if( pageAt == 0 ) return 0;
			float offset = float.Epsilon;
			if( pageAt > 400 ) offset = 2;
			else if( pageAt > 40 ) offset = 1;
			// Example: minValue 0, maxValue 250, pageAt 100 takes offset 1, giving round(349/100)
			// = 3 pages.
			return Mathf.RoundToInt((maxValue - minValue + pageAt -offset)/pageAt);
		}
	}
	
	public void SetPage( int page ) {
		SetValue( page * pageAt );
	}

	public void AnimatePage( int page ) {
		AnimateValue( page * pageAt );
	}
	
	
		
	
	
	//Momentum and Springs

	public float momentumMinimum = 0.01f;
	public float momentumPageAdjust = 10;
	
	protected virtual void DragDone() {
		if( pageAt != 0 ) {
			// Projects the release momentum forward and snaps to a page multiple. For example,
			// value 130, momentum (0,3) and adjust 10 give 160, which rounds to page 2 = 200 and
			// is then clamped to the range.
			float change = GetChange(mMomentum) * momentumPageAdjust;
			AnimateValue( Mathf.Clamp( Mathf.Round((value+change)/pageAt) * pageAt, minValue, maxValue ) );
		}
	}
	

	/// <summary>
	/// Summing both axes lets a scale with one zero component pick out the other axis.
	/// </summary>
	private float GetChange (Vector2 diff) {
		return diff.x + diff.y;
	}
	
	/// <summary>
	/// Returns true when the value was out of range. With immediate it is clamped now; otherwise it
	/// is animated back to the nearer bound.
	/// </summary>
	public bool ConstrainToBounds (bool immediate) {
	
		if (immediate)
		{
			float val = Mathf.Clamp( value, minValue, maxValue );
			if( val != value ) {
				SetValue(val);
				return true;
			}
		}
		if (value < minValue) {
			AnimateValue( minValue );
			return true;
		} 
		if (value > maxValue) {
			AnimateValue( maxValue );
			return true;
		}
		return false;
	}

	

	public void Press (bool isPressed) {
		if( !enabled ) return;
		if( isPressed ) mDragStarted = false;
		mPressed = isPressed;
		// A press clears momentum and wheel and stops tweens. A release with MomentumAndSpring
		// springs back if out of range, or else snaps to a page.
		if( isPressed ) {
			mMomentum = Vector2.zero;
			mScroll = 0f;
			HOTween.Kill( this );		// stop animating (especially since we are now touching)
			userStartedInteraction( this );
		} else if( (dragEffect == UIDragObject.DragEffect.MomentumAndSpring) && !ConstrainToBounds( false ) ) {
			DragDone();
		}
	}
	
	public void Drag ( Vector2 delta ) {
		if( !enabled ) return;
		// With smoothDragStart, the first drag delta after a press is dropped.
		if ( smoothDragStart && !mDragStarted ) {
			mDragStarted = true;
			return;
		}
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		
		if (mRoot != null) delta *= mRoot.pixelSizeAdjustment;

		Vector2 offset = Vector2.Scale(delta, -scale);

		SetValue( value + GetChange(offset) );

		// Adds 0.67 × 0.01 × momentumAmount of the offset to momentum. With the default 35, that
		// is about 0.23 × offset.
		mMomentum = Vector2.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
		if ( (dragEffect != UIDragObject.DragEffect.MomentumAndSpring) && ConstrainToBounds(true) )
		{
			mMomentum = Vector2.zero;
			mScroll = 0f;
		}
	}

	public void Scroll (float delta) {
		if( !enabled ) return;
		if ( enabled && NGUITools.GetActive(gameObject) ) {
			// Wheel input accumulates while its direction holds and restarts when it reverses.
			// With scrollWheelFactor 0 it has no effect.
			if ( Mathf.Sign(mScroll) != Mathf.Sign(delta) ) mScroll = 0f;
			mScroll += delta * scrollWheelFactor;
		}
	}

	void Update ()
	{
		float delta = RealTime.deltaTime;
		
		if ( mPressed ) {
			mScroll = 0f;
		} else {
			// When released, the wheel amount becomes momentum and decays. Momentum moves the
			// value until it drops to momentumMinimum, and then a started drag gets one DragDone.
			mMomentum += scale * (mScroll * 20f);
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
			
			if ( mMomentum.magnitude > momentumMinimum ) {
				value += GetChange(NGUIMath.SpringDampen (ref mMomentum, 9f, delta));
				
				ConstrainToBounds(dragEffect == UIDragObject.DragEffect.None);
				return;
			} else {
				mScroll = 0f;
				if ( mDragStarted ){
					mDragStarted = false;
					DragDone();
				}
			}
		}
		
		// Still decays momentum while pressed or below the minimum.
		NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
	}
}
