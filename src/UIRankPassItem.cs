/*
 * One row of a pass ranking that shows its rank number and tints the name badge and corner marker
 * by position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRankPassItem : MonoBehaviour
{
	
		public Image img_name;
		public Image img_upleft;

		public Text text_upleft;

		public Image img_userHead;
		public Text txt_rank;
		public Text txt_nickName;
		public Text txt_totalScore;

		public Text txt_passinfo;
		
		public Color defaultColor;
		public Color selectColor;

		public Sprite spriteDefault;
		public Sprite spriteSelect;
		void Start ()
		{
			
		}

		/// <summary>
		/// These two methods swap the background sprite, not a colour.
		/// </summary>
		public void SetDefaultColor()
		{
			GetComponent<Image>().sprite = spriteDefault;
		}

		public void SetSelectColor()
		{
			GetComponent<Image>().sprite = spriteSelect;
		}

		void Update ()
		{
			
		}

		public void SetIndex(int i, bool isMine)
		{
			text_upleft.text = i + string.Empty;
			if (isMine)
			{
				img_name.enabled = false;
			}
			else
			{
				img_name.enabled = true;
				txt_rank.color = Color.white;
				// For other players, rank 1 uses selectColor, ranks 2 and 3 use defaultColor, and
				// any later rank hides the name badge. The player's own row always hides it.
				if (i == 1)
				{
					img_name.color = selectColor;
					img_upleft.color = selectColor;
				}
				else if (i == 2)
				{
					img_name.color = defaultColor;
					img_upleft.color = defaultColor;
				}
				else if (i == 3)
				{
					img_name.color = defaultColor;
					img_upleft.color = defaultColor;
				}
				else
				{
					img_name.enabled = false;
					img_upleft.color = defaultColor;
					txt_rank.color = Color.white;
				}
			}
		
		}
}
