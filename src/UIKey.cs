/*
 * A clickable key button that holds a string value, shows a label and an optional flag image, and
 * forwards clicks to the handlers registered through SetOnClickEvent. The lock state swaps the
 * label and background colours and makes those handlers ignore clicks. TipsColor and InitColor
 * apply the same two colour schemes without changing the lock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIKey : MonoBehaviour, IPointerClickHandler
{

	public string key;
	public Text text;
	public Image img_flag;
	public bool isFlag;

	public Color lockColor;
	public Color normalColor;

	private bool isLock;
	private OnKeyClick onKeyClick;//按键点击方法


	/// <summary>
	/// Locked gives the text lockColor on a normalColor background. Unlocked reverses the pair,
	/// which is also what InitColor sets.
	/// </summary>
	public bool IsLock
	{
		get
		{
			return isLock;
		}

		set
		{
			isLock = value;
			if (value)
			{
				text.color = lockColor;
				GetComponent<Image>().color = normalColor;
			}
			else
			{
				GetComponent<Image>().color = lockColor;
				text.color = normalColor;
			}
		}
	}

	public void TipsColor()
	{
		text.color = lockColor;
		GetComponent<Image>().color = normalColor;
	}

	public void InitColor()
	{
		GetComponent<Image>().color = lockColor;
		text.color = normalColor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// With no handler registered, a click does nothing.
		if (onKeyClick != null)
		{
			onKeyClick(this);
		}
	}

	public void SetOnClickEvent(System.Action<UIKey> onclick)
	{
		// Each call adds another wrapper, so registering twice runs the callback twice per click.
		// The lock is read at click time, not when the handler is registered.
		onKeyClick +=
			(uikey) =>
			{
				if (!isLock)
				{
					onclick(uikey);
				}
			};
	}

	/// <summary>
	/// 设置按键的值和文本
	/// </summary>
	/// <param name="value"></param>
	public void SetTextValue(string value)
	{
		text.text = value;
		this.key = value;
	}

	public void SetText(string value)
	{
		text.text = value;
	}

	public void SetValue(string value)
	{
		this.key = value;
	}

	/// <summary>
	/// 设置按键背景色
	/// </summary>
	/// <param name="_color"></param>
	public void SetColor(Color _color)
	{
		GetComponent<Image>().color = _color;
	}

	public void SetSprite(Sprite sprite)
	{
		GetComponent<Image>().sprite = sprite;
	}

	/// <summary>
	/// 设置标记
	/// </summary>
	/// <param name="_color"></param>
	public void SetFlag(Color _color)
	{
		img_flag.gameObject.SetActive(true);
		img_flag.color = _color;
	}

	public void SetFlag(Sprite sprite)
	{
		img_flag.gameObject.SetActive(true);
		img_flag.sprite = sprite;
	}

	/// <summary>
	/// 设置标记的颜色 
	/// 必须在显示状态下可用
	/// </summary>
	/// <param name="_color"></param>
	public void SetFlagColor(Color _color)
	{
		img_flag.color = _color;
	}
	/// <summary>
	/// 隐藏标记
	/// </summary>
	public void HideFlag()
	{
		img_flag.gameObject.SetActive(false);
	}

	void Start()
	{
	}

	void Update() { }
	private delegate void OnKeyClick(UIKey key);
}
