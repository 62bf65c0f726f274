/*
 * One withdrawal history row: it starts blank, and SetText fills in the amount with a "元" suffix,
 * the creation text and the remark.
 */
using UnityEngine;
using UnityEngine.UI;

public class CashWithDrawRecord : MonoBehaviour
{
    public Text moneyText;
    public Text createDataText;
    public Text remarkText;

    void Awake()
    {
        moneyText.text = "";
        createDataText.text = "";
        remarkText.text = "";
    }

    public void SetText(DithdrawRecord info)
    {
        moneyText.text = info.money + "元";
        createDataText.text = info.created;
        remarkText.text = info.remark;
    }
}
