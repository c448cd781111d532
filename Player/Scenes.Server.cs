/*
 * Builds the main scene's server-backed menu panels and a separate Canvas_Main window, and
 * provides List and Footer, the scroll-view helpers shared by the list panels here, the
 * unfinished-games panel and the online rank. BuildMenuPanels takes the menu window from
 * BuildMenu. Each panel is added inactive, the fields its script needs are set, Fill covers the
 * rest, and the panel gets a back button to Shut and a Panel_Main button to Display.
 * BuildServerPanels finds Panel_Main by path, so it must run after BuildMenu. Row templates are
 * registered through Prefab under their names, among them UIRankPassItem.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's menu panels that talk to the game's server.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// window is the UIMainWindow from BuildMenu, and Panel_Main already carries its UIPanelMainUI.
    /// </summary>
    static void BuildMenuPanels(UIController ui, UIMainWindow window)
    {
        GameObject w = window.gameObject;
        GameObject m = window.transform.Find("Panel_Main").gameObject;
        UIPanelMainUI main = m.GetComponent<UIPanelMainUI>();
        Btn(m, "Button_ChangeName", main.ShowChangeNamePanel);
        // The close button hides changeNamePanel directly; no panel Shut is involved.
        Btn(main.changeNamePanel, "Button_Close", () => main.changeNamePanel.SetActive(false));
        Btn(m, "Button_AD", main.ShowAD);

        UIPanelChangeAvatar avatar = Add<UIPanelChangeAvatar>(w, "Panel_ChangeAvatar", false);
        avatar.toggleRoot = Add<UIToggleRoot>(avatar.gameObject, "toggleRoot");
        // Eighteen plain buttons, numbered from 1, e.g. Toggle_7 shows Texture/Avatar/7.
        for (int i = 1; i <= 18; i++)
        {
            Add<Button>(avatar.toggleRoot.gameObject, "Toggle_" + i).gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Avatar/" + i);
        }
        // Fill comes after toggleRoot is set, so the toggle root made here is kept.
        Fill(avatar);
        Btn(avatar.gameObject, "Button_Back", avatar.Shut);
        Btn(m, "Button_Avatar", avatar.Display);

        UIPanelEmail mail = Add<UIPanelEmail>(w, "Panel_Email", false);
        GameObject p = mail.gameObject;
        mail.uilistEmial = List(p, "uilistEmial", Prefab("UIEmailItem", go =>
        {
            // Fill returns the item, so sprites is set after filling: index 0 is mail_gold and
            // index 1 is mail.
            Fill(go.AddComponent<UIEmailItem>()).sprites = new[] { Resources.Load<Sprite>("Texture/mail_gold"), Resources.Load<Sprite>("Texture/mail") };
        }));
        mail.dontMail = Label(p, "dontMail", "暂无邮件").gameObject;
        // The detail view starts hidden, and its reward block, nested inside, also starts hidden.
        mail.emailContent = Child(p, "emailContent", false);
        Label(mail.emailContent, "Text_Title", "");
        Label(mail.emailContent, "Text_MailContent", "");
        mail.rewardContent = Child(mail.emailContent, "rewardContent", false);
        Label(Child(mail.rewardContent, "RewardItem"), "Text_count", "");
        mail.buttonReceive = TextButton(mail.emailContent, "buttonReceive", "领取");
        mail.buttonBack = TextButton(mail.emailContent, "buttonBack", "返回");
        mail.buttonDeleteEmail = TextButton(mail.emailContent, "buttonDeleteEmail", "删除");
        Btn(p, "Button_Back", mail.Shut);
        Btn(m, "Button_Mail", mail.Display);

        UIPanelRankZhengdian rank = Add<UIPanelRankZhengdian>(w, "Panel_Rank", false);
        p = rank.gameObject;
        // The rank row template registered here is the one the online rank panel also uses by the
        // name UIRankPassItem.
        rank.listview = List(p, "listview", Prefab("UIRankPassItem", go =>
        {
            go.AddComponent<Image>();
            UIRankPassItem item = Fill(go.AddComponent<UIRankPassItem>());
            item.spriteDefault = Resources.Load<Sprite>("Texture/rank_item");
            item.spriteSelect = Resources.Load<Sprite>("Texture/rank_item_mine");
            item.defaultColor = Color.white;
            item.selectColor = new Color(1, 0.8f, 0, 1);
        }));
        // The footer is made while content is still empty, so it is content's first child when
        // built.
        rank.bottom = Footer(rank.listview);
        // The second toggle root selects nothing (its callback is empty), so it stays hidden.
        rank.toggleRoot = Add<UIToggleRoot>(p, "toggleRoot", false);
        // Three tabs: pass, hourly and duel.
        rank.toggleRootRank = Add<UIToggleRoot>(p, "toggleRootRank");
        TextButton(rank.toggleRootRank.gameObject, "Toggle_GuoGuan", "过关");
        TextButton(rank.toggleRootRank.gameObject, "Toggle_Zhengdian", "整点");
        TextButton(rank.toggleRootRank.gameObject, "Toggle_Duizhan", "对战");
        // The rename form starts hidden, and its cancel button only hides it again.
        rank.panel_ChangeName = Child(p, "panel_ChangeName", false);
        rank.input_changeName_name = Add<InputField>(rank.panel_ChangeName, "input_changeName_name");
        rank.btn_changeName_submit = TextButton(rank.panel_ChangeName, "btn_changeName_submit", "确定");
        rank.btn_changeName_cancle = Btn(rank.panel_ChangeName, "btn_changeName_cancle", () => rank.panel_ChangeName.SetActive(false));
        Fill(rank);
        Btn(p, "Button_Back", rank.Shut);
        Btn(m, "Button_Rank", rank.Display);

        // A plain object carrying both UIPanel and UIPanelRankReward. items holds just one row,
        // Item_0, with two labels.
        GameObject reward = Child(w, "Panel_RankReward", false);
        reward.AddComponent<UIPanel>();
        GameObject row = Child(reward, "Item_0");
        Label(row, "Text", "");
        Label(row, "Text (1)", "");
        reward.AddComponent<UIPanelRankReward>().items = new[] { row };
        // Back and open both go through the UIPanel on the same object.
        Btn(reward, "Button_Back", reward.GetComponent<UIPanel>().Shut);
        Btn(m, "Button_RankReward", reward.GetComponent<UIPanel>().Display);

        // Fill returns its argument, so the new panel can be added and filled in one line.
        UIPanelZ profile = Fill(Add<UIPanelZ>(w, "Panel_Z", false));
        Btn(profile.gameObject, "Button_Back", profile.Shut);
        Btn(m, "Button_Profile", profile.Display);

        UIPanelSearch search = Add<UIPanelSearch>(w, "Panel_Search", false);
        p = search.gameObject;
        // Two mode tabs: local, and online, which is labelled as hourly.
        search.tr_mode = Add<UIToggleRoot>(p, "tr_mode");
        TextButton(search.tr_mode.gameObject, "Toggle_Local", "本地");
        TextButton(search.tr_mode.gameObject, "Toggle_Online", "整点");
        search.tr_level = Add<UIToggleRoot>(p, "tr_level");
        string[] levels = { "四宫", "六宫", "普通", "专家", "大师", "导师", "隐士", "国手" };
        // Level tabs are named Toggle_0 to Toggle_7, one per label in order.
        for (int i = 0; i < levels.Length; i++)
        {
            TextButton(search.tr_level.gameObject, "Toggle_" + i, levels[i]);
        }
        search.input_sort = Add<InputField>(p, "input_sort");
        search.tipsText = Label(p, "tipsText", "输入整点挑战的关卡编号").gameObject;
        search.btn_search = TextButton(p, "btn_search", "查找");
        search.btn_back = Btn(p, "btn_back", search.Shut);
        Fill(search);
        Btn(m, "Button_Search", search.Display);
    }

    /// <summary>
    /// Canvas_Main, the window of the two panels whose OnShut shuts their window too (so they cannot
    /// sit in the menu's window): the hourly challenge list and the feedback board, with their
    /// buttons on the main menu.
    /// </summary>
    static void BuildServerPanels(UIController ui)
    {
        // A new root window, separate from Canvas_Main_New. Panel_Main is still looked up in the
        // menu window.
        GameObject w = Add<HWindowBase>(null, "Canvas_Main").gameObject;
        GameObject m = GameObject.Find("Canvas_Main_New/Panel_Main");

        UIPanelZhengDian hourly = Add<UIPanelZhengDian>(w, "Panel_zhngdianlist", false);
        GameObject p = hourly.gameObject;
        hourly.listview = List(p, "listview", Prefab("UIZhengdianItem", go =>
        {
            // Fill runs first because the "开始" label goes onto item.btn_start, which this template
            // only gets from Fill.
            UIZhengdianItem item = Fill(go.AddComponent<UIZhengdianItem>());
            Label(item.btn_start.gameObject, "Text", "开始");
            // Four rank rows, Rank_0 to Rank_3. The first three are active and have an avatar;
            // Rank_3 starts inactive and has none.
            for (int i = 0; i < 4; i++)
            {
                GameObject r = Child(go, "Rank_" + i, i < 3);
                Label(r, "Text_Name", "");
                Label(r, "Text_Time", "");
                if (i < 3)
                {
                    Child(r, "Image_Avatar").AddComponent<Image>();
                }
                item.ranks.Add(r);
            }
        }));
        hourly.bottom = Footer(hourly.listview);
        Fill(hourly);
        Btn(p, "Button_Back", hourly.Shut);
        // Five buttons. The copy keeps each button's own type, 0 to 4, and the level code is set
        // before the panel is shown.
        for (int i = 0; i < 5; i++)
        {
            int type = i;
            Btn(m, "Button_ZhengdianList_" + type, () =>
            {
                hourly.SetLevelCode(type);
                hourly.Display();
            });
        }

        UIPanelFeedBack feedback = Add<UIPanelFeedBack>(w, "Panel_FeedBack", false);
        p = feedback.gameObject;
        // The feedback row template has only its three labels, with no script component.
        feedback.listview = List(p, "listview", Prefab("FeedBackItem", go =>
        {
            Label(go, "Text_username", "");
            Label(go, "Text_date", "");
            Label(go, "Text_Content", "");
        }));
        feedback.submit = TextButton(p, "submit", "提交");
        Fill(feedback);
        Btn(p, "Button_Back", feedback.Shut);
        Btn(m, "Button_FeedBack", feedback.Display);
    }

    /// <summary>
    /// A scroll view with its content and a UIListView on the same object (drags reach both).
    /// </summary>
    static UIListView List(GameObject parent, string name, GameObject itemPrefab)
    {
        // The ScrollRect sits on a new child, with content as that child's own child.
        ScrollRect sr = Add<ScrollRect>(parent, name);
        sr.content = (RectTransform)Child(sr.gameObject, "content").transform;
        UIListView list = sr.gameObject.AddComponent<UIListView>();
        list.scrollRect = sr;
        list.contentRect = sr.content;
        list.itemPrefab = itemPrefab;
        return list;
    }

    /// <summary>
    /// The "more" footer the list panels keep last in their list's content.
    /// </summary>
    static RectTransform Footer(UIListView list)
    {
        // The footer goes under the list's content object.
        GameObject go = Child(list.scrollRect.content.gameObject, "bottom");
        Label(go, "Text", "查看更多");
        return (RectTransform)go.transform;
    }
}
