/*
 * Clickable grid cell holding an integer value, a shown text and a set of small flag texts that
 * replace the value while the cell is flagged. Clicks reach the single onSelect handler unless the
 * cell is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectItem : MonoBehaviour, IPointerClickHandler
{
	public int value;
	public Text text_value;
	public int group;

	[SerializeField]
	public Position2 index;
	public SelectType selectType;
	public bool isError;
	public bool isFlag;
	public System.Action<UISelectItem> onSelect;


	public Text[] flag_texts;
	public GameObject flagRoot;

	public void OnPointerClick(PointerEventData eventData)
	{
		if(onSelect != null && selectType != SelectType.Disable)
		{
			onSelect(this);
		}
	}

	public void SetClickEvent(System.Action<UISelectItem> onSelect)
	{
		this.onSelect = onSelect;
	}

	public void SetTextValue(string value)
	{
		text_value.text = value;
		// "*" leaves the stored value unchanged and empty text stores 0. Text that is not an
		// integer makes int.Parse throw.
		if(value != "*")
		this.value = int.Parse(value == string.Empty ? "0" : value);
		
	}

	/// <summary>
	/// 设置底色
	/// </summary>
	/// <param name="color"></param>
	public void SetColor(Color color)
	{
		GetComponent<Image>().color = color;
	}

	public void SetTextColor(Color color)
	{
		text_value.color = color;
	}

	public void SetFlagColors(Color color)
	{
		foreach(Text t in flag_texts)
		{
			t.color = color;
		}
	}

	public void SetFlagValue(int index, string value)
	{
		isFlag = true;
		text_value.text = string.Empty;
		// Index is one-based, so 1 writes flag_texts[0].
		flag_texts[index-1].text = value;
	}

	public void CancleFlag()
	{
		text_value.text = string.Empty;
		isFlag = false;
		foreach(Text t in flag_texts)
		{
			t.text = string.Empty;
		}
	}

	public string[] GetFlagValue()
	{
		string[] strs = new string[flag_texts.Length];
		for(int i = 0; i< flag_texts.Length; i++)
		{
			strs[i] = flag_texts[i].text;
		}
		return strs;
	}
	void Start()
	{
		if(flagRoot!= null)
		{
			// Replaces the inspector array with the Text components under flagRoot.
			flag_texts = flagRoot.GetComponentsInChildren<Text>();
		}
	}


	void Update()
	{

	}
}
