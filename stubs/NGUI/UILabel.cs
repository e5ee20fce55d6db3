// Stands in for NGUI's UILabel: a widget holding a text. The game's labels hold a (translated) format
// text and take its parameters through SetLocalizationParameters; processedText is what would be
// shown.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	[SerializeField] string mText = "";
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;

	object[] mParameters;

	/// <summary>
	/// The label's text as set: a format such as "{0} gold" when parameters are given.
	/// </summary>
	public string text
	{
		get { return mText; }
		set
		{
			if (mText != value)
			{
				mText = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The shown text: text formatted with the localization parameters, or text itself when there are
	/// none.
	/// </summary>
	public string processedText
	{
		get
		{
			if (mParameters == null || mParameters.Length == 0 || string.IsNullOrEmpty(mText)) return mText;
			return string.Format(mText, mParameters);
		}
	}

	/// <summary>
	/// Sets the values that fill the text's {0}, {1}, ... placeholders.
	/// </summary>
	public void SetLocalizationParameters (params object[] parameters)
	{
		mParameters = parameters;
		MarkAsChanged();
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; MarkAsChanged(); }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; MarkAsChanged(); }
	}
}
