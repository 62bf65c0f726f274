/*
 * Runs the cash withdrawal screen. Show asks the server for withdrawal data, and OnDrawCashInfo
 * stores it in gameInfo, cashQuota and withdraw_list, restarts the name ticker and calls
 * CheckQuota. CheckQuota is the shared refresh step: it rebuilds the amount toggles and picks the
 * withdraw button or the blocked button from bind status, the selected option and its flags. The
 * toggle handlers change selectIndex or accountTypeIndex and then call it again. Withdrawing and
 * binding WeChat each send a request whose callback fetches the data again, so the screen redraws
 * from the server's answer. MessageScrolling rotates three text rows, using infoIndex, which
 * ChooseName shares.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CashWithDrawPopup : Popup
{
    /// <summary>
    /// Weights that Choose can take, one per entry of probMoneyNumber at the same index.
    /// </summary>
    [SerializeField]
    private float[] probMoney = { 0.70f, 0.20f, 0.07f, 0.025f, 0.005f };

    [SerializeField]
    private float[] probMoneyNumber = { 0.30f, 0.50f, 1.50f, 5.00f, 100 };

    [SerializeField]
    private string[] userNames = { "moonlit", "陈晨", "好", "sdfasdfsda", "qwe", "刘一二" };

    public static CashWithDrawPopup Instance;
    public Text moneyText;
    public Button withDrawButton;
    public Button noMoneyButton;
    public Text noMoneyText;

    public Button wxBindButton;
    public Button wxBindButtonOk;
    //滚动用户列表
    public RectTransform[] messageScrollingInfo;
    public ToggleGroup cashGroup;
    public ToggleGroup accountTypeGroup;

    public Text[] cashGroupText;
    /// <summary>
    /// Server-provided withdrawal options, indexed in step with cashGroupText, smallMoneyText and
    /// smallMoneyImage, so each of those needs at least as many entries.
    /// </summary>
    public withdrawData[] cashQuota;
    public string[] withdraw_list;
    public int selectIndex;
    /// <summary>
    /// 1, 2 or 3 as set by SelectCashAccountType, and sent with the withdrawal request. It starts
    /// at 2, the value of the "CashWechat" toggle.
    /// </summary>
    public int accountTypeIndex;
    public Text[] smallMoneyText;
    public Image[] smallMoneyImage;
    /// <summary>
    /// Null until the first OnDrawCashInfo. While it is null, CheckQuota skips the bind check, the
    /// badges and the button choice.
    /// </summary>
    GameDataInfo gameInfo;

    private void Awake()
    {
        Instance = this;
        selectIndex = 0;
        accountTypeIndex = 2;
        // gameInfo is still null here, so this only lays out any cashQuota set in the inspector
        // and the balance.
        CheckQuota();
        infoIndex = 900000;
    }
    /// <summary>
    /// Counts down by one per scroll step from 900000. Modulo 3 it assigns the three rows their
    /// roles, and ChooseName turns it into a list index.
    /// </summary>
    int infoIndex;

    /// <summary>
    /// Runs every 5 s once OnDrawCashInfo schedules it, and needs exactly three rows in
    /// messageScrollingInfo. Two rows tween for 0.75 s to points mapped through a neighbouring
    /// row's transform. The third row is then hidden, moved in 0.02 s, renamed and shown again.
    /// Only after that does infoIndex drop by one, so the next call gives each row the next role.
    /// </summary>
    void MessageScrolling()
    {

        Vector3 firstPoint = messageScrollingInfo[(infoIndex + 1) % 3].transform.TransformPoint(messageScrollingInfo[infoIndex % 3].localPosition);
        Vector3 secondPoint = messageScrollingInfo[(infoIndex + 2) % 3].transform.TransformPoint(messageScrollingInfo[(infoIndex + 1) % 3].localPosition);
        Vector3 thirdPoint = messageScrollingInfo[(infoIndex) % 3].transform.TransformPoint(messageScrollingInfo[(infoIndex + 2) % 3].localPosition);

        Vector3 firstDesPoint = messageScrollingInfo[(infoIndex) % 3].transform.InverseTransformPoint(firstPoint);
        Vector3 secondDesPoint = messageScrollingInfo[(infoIndex + 1) % 3].transform.InverseTransformPoint(secondPoint);
        Vector3 desThirdPoint = messageScrollingInfo[(infoIndex + 2) % 3].transform.InverseTransformPoint(thirdPoint);

        messageScrollingInfo[(infoIndex) % 3].DOAnchorPos(firstDesPoint, 0.75f).SetEase(Ease.OutQuad);
        messageScrollingInfo[(infoIndex + 1) % 3].DOAnchorPos(secondDesPoint, 0.75f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            messageScrollingInfo[(infoIndex + 2) % 3].gameObject.SetActive(false);
            messageScrollingInfo[(infoIndex + 2) % 3].DOAnchorPos(desThirdPoint, 0.02f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                messageScrollingInfo[(infoIndex + 2) % 3].gameObject.SetActive(true);
                string userName = ChooseName(infoIndex + 2);
                messageScrollingInfo[(infoIndex + 2) % 3].GetComponent<Text>().text = userName;
                // Decrementing last keeps the row roles fixed while the callbacks of this step
                // still run.
                infoIndex--;
            });
        });
    }

    /// <summary>
    /// Resets the ticker to its starting layout: rows at y = -100, 0 and 100. Each row takes the
    /// name at its own index, so withdraw_list needs at least as many entries as there are rows.
    /// </summary>
    void SetUserInitName()
    {
        infoIndex = 900000;
        for (int itemIndex = 0; itemIndex < messageScrollingInfo.Length; itemIndex++)
        {
            // A running scroll stops here, so its callbacks don't move the rows after this layout.
            messageScrollingInfo[itemIndex].DOKill();
            messageScrollingInfo[itemIndex].gameObject.SetActive(true);
            messageScrollingInfo[itemIndex].GetComponent<Text>().text = withdraw_list[itemIndex];
            messageScrollingInfo[itemIndex].anchoredPosition = new Vector2(0, 100 * itemIndex - 100);
        }
    }

    /// <summary>
    /// Weighted random pick that returns the probMoneyNumber entry at the chosen weight's index.
    /// Example with the default weights (sum 1.0) and a roll of 0.85: 0.85 is not below 0.70, so
    /// 0.15 remains; 0.15 is below 0.20, so it returns 0.50.
    /// </summary>
    private float Choose(float[] weights)
    {
        float total = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            total += weights[i];
        }
        float randomPoint = UnityEngine.Random.value * total;
        for (int i = 0; i < weights.Length; i++)
        {
            if (randomPoint < weights[i])
            {
                return probMoneyNumber[i];
            }
            else
            {
                randomPoint -= weights[i];
            }
        }
        // Reached when the roll equals the total (Random.value can return 1) or when rounding
        // leaves a remainder.
        return probMoneyNumber[weights.Length - 1];
    }

    /// <summary>
    /// Maps a countdown value to a list index. The first call passes 900002, which gives index 1,
    /// then 2, then 3. Values past the end wrap: with 3 names, 3 becomes 0.
    /// </summary>
    private String ChooseName(int nameIndex)
    {
        nameIndex = (900003) - nameIndex;
        if (withdraw_list.Length <= nameIndex)
        {
            nameIndex = nameIndex % withdraw_list.Length;
        }
        return withdraw_list[nameIndex];
    }

    public void SelectCashAccountType()
    {
        // ActiveToggles yields only toggles that are on. The first one with a known name sets the
        // account type; an unknown name leaves the type unchanged.
        IEnumerable<Toggle> toggles = accountTypeGroup.ActiveToggles();

        foreach (Toggle toggle in toggles)
        {
            Debug.Log(toggle.name + ":" + toggle.isOn);
            if (toggle.isOn == true)
            {
                switch (toggle.name)
                {
                    case "CashWechat":
                        accountTypeIndex = 2;
                        break;
                    case "CashZFB":
                        accountTypeIndex = 1;
                        break;
                    case "CashPaypal":
                        accountTypeIndex = 3;
                        break;
                    default: break;
                }
                break;
            }
        }
        CheckQuota();
    }

    /// <summary>
    /// Maps toggles "Cash1" to "Cash6" onto selectIndex 0 to 5, then redraws so the buttons match
    /// the new option.
    /// </summary>
    public void SelectCashAmount()
    {
        IEnumerable<Toggle> toggles = cashGroup.ActiveToggles();

        foreach (Toggle toggle in toggles)
        {
            Debug.Log(toggle.name + ":" + toggle.isOn);
            if (toggle.isOn == true)
            {
                switch (toggle.name)
                {
                    case "Cash1":
                        selectIndex = 0;
                        break;
                    case "Cash2":
                        selectIndex = 1;
                        break;
                    case "Cash3":
                        selectIndex = 2;
                        break;
                    case "Cash4":
                        selectIndex = 3;
                        break;
                    case "Cash5":
                        selectIndex = 4;
                        break;
                    case "Cash6":
                        selectIndex = 5;
                        break;
                    default: break;
                }
                break;
            }
        }
        CheckQuota();
    }

    public void CheckQuota()
    {
        // Both buttons start hidden, and the checks below decide which one, if any, to show.
        withDrawButton.gameObject.SetActive(false);
        noMoneyButton.gameObject.SetActive(false);
        if (gameInfo != null && gameInfo.bind_status == 0)
        {
            noMoneyButton.gameObject.SetActive(true);
            // This text can be overwritten below by the selected option's buttonContent when that
            // option cannot be withdrawn.
            noMoneyText.text = "微信账号未绑定";
        }

        if (cashQuota != null)
        {
            for (int i = 0; i < cashQuota.Length; i++)
            {
                cashGroupText[i].transform.parent.gameObject.SetActive(true);
                cashGroupText[i].text = cashQuota[i].money + "元";
                if (cashQuota[i].canClick == 0)
                {
                    // canClick of 0 disables the toggle; any other value enables it.
                    cashGroupText[i].transform.parent.GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    cashGroupText[i].transform.parent.GetComponent<Toggle>().interactable = true;
                }
                if (gameInfo != null)
                {
                    // A badge is only turned on here, never off, so it stays visible from an
                    // earlier refresh.
                    if (cashQuota[i].title != "")
                    {
                        smallMoneyImage[i].gameObject.SetActive(true);
                        smallMoneyText[i].text = cashQuota[i].title;
                    }
                    if (selectIndex == i)
                    {
                        if (cashQuota[i].canWithdraw == 1)
                        {
                            // An unbound account keeps the blocked button instead.
                            withDrawButton.gameObject.SetActive(gameInfo.bind_status != 0);
                        }
                        else
                        {
                            noMoneyButton.gameObject.SetActive(true);
                            noMoneyText.text = cashQuota[i].buttonContent;
                        }
                    }
                }
            }
        }
        moneyText.text = Main.cash.ToString();
    }

    /// <summary>
    /// CheckQuota first draws whatever data is already held, and OnDrawCashInfo redraws when the
    /// server answers.
    /// </summary>
    public override void Show()
    {
        base.Show();
        FlowerConnect.SendDrawCashInfo(OnDrawCashInfo);
        CheckQuota();
        FlowerStatEvent.LogStatEvent("index", "balance", "200", ODI.StrToObj("balance:" + Main.cash), null);
        FlowerStatEvent.LogStatPageEvent("wallet");
    }

    public void OnDrawCashInfo(GameDataInfo info)
    {
        gameInfo = info;
        // A null quota or a null name list in the answer keeps the previous one.
        if (info.withdraw_quota != null)
            cashQuota = info.withdraw_quota;
        if (info.withdraw_list != null)
        {
            withdraw_list = info.withdraw_list;  //设置滚动轴用户名
        }
        // Cancelling before InvokeRepeating stops repeated answers from stacking several ticker
        // schedules. The first step comes after 0.1 s, then one every 5 s.
        CancelInvoke("MessageScrolling");
        SetUserInitName();
        InvokeRepeating("MessageScrolling", 0.10f, 5.00f);
        CheckQuota();
        CheckWXBindButton();
        Debug.Log(info.bind_status);
        if (info.withdraw_quota != null && info.withdraw_quota.Length > 1)
        {
            Debug.Log(info.withdraw_quota[0]);
            Debug.Log(info.withdraw_quota[1]);
        }
    }

    /// <summary>
    /// Bind status 0 shows the bind button, 1 shows the bound marker, and any other value shows
    /// neither. Needs gameInfo to be set.
    /// </summary>
    public void CheckWXBindButton()
    {
        wxBindButton.gameObject.SetActive(false);
        wxBindButtonOk.gameObject.SetActive(false);
        if (gameInfo.bind_status == 0)
        {
            wxBindButton.gameObject.SetActive(true);
            return;
        }
        if (gameInfo.bind_status == 1)
        {
            wxBindButtonOk.gameObject.SetActive(true);
        }
    }


    public void Check()
    {
        moneyText.text = Main.cash.ToString();
    }

    public void Collect()
    {
        CollectSuccess();
    }

    public void CollectSuccess()
    {

    }

    /// <summary>
    /// Sends the amount of the selected option with the chosen account type. The result arrives in
    /// onDrawCash.
    /// </summary>
    public void WithDrawButton()
    {
        float money = cashQuota[selectIndex].money;
        FlowerConnect.SendDrawCash(accountTypeIndex, money, onDrawCash);

    }

    public void onDrawCash(GameDataInfo info)
    {
        gameInfo = info;
        List.Instance.ShowPlus("提现成功");
        FlowerConnect.SendDrawCashInfo(OnDrawCashInfo);
        // The logged amount is read from cashQuota at selectIndex as it stands when this callback
        // runs.
        FlowerStatEvent.LogStatEvent("wallet", "get", "200", ODI.StrToObj("balance:" + Main.cash + ",money:" + cashQuota[selectIndex].money), null);
    }


    public void BindWechatButton()
    {
        WXLogin();
    }

    /// <summary>
    /// Without WeChat installed, only a notice is shown and no login starts.
    /// </summary>
    public void WXLogin()
    {
        if (SystemTool.isWechatInstalled() == true)
        {
            SystemTool.WXLogin(onWXLogin);
        }
        else
        {
            List.Instance.ShowPlus("手机未安装微信,请下载安装");
        }
    }

    /// <summary>
    /// Passes the login result on to the server; onBindWX handles the answer.
    /// </summary>
    public void onWXLogin(WeChatInfo info)
    {
        FlowerConnect.SendBindWX(info, onBindWX);
    }

    public void onBindWX(GameDataInfo info)
    {
        // Only the bind status is copied into the existing gameInfo, which must already be set by
        // an earlier OnDrawCashInfo.
        gameInfo.bind_status = info.bind_status;

        CheckWXBindButton();
        FlowerConnect.SendDrawCashInfo(OnDrawCashInfo);
        FlowerStatEvent.LogStatEvent("wallet", "wechat", "200", null, null);
    }


    public void CloseButton()
    {
        // Stops the ticker while hidden; the next Show restarts it through OnDrawCashInfo.
        CancelInvoke("MessageScrolling");
        Hide();
    }

    public void RecordButton()
    {
        CashWithDrawRecordPopup.Instance.Show();
        FlowerStatEvent.LogStatEvent("wallet", "history", "200", null, null);
    }
}
