/*
 * Shows the withdrawal history. Show asks the server for the records, and OnDrawCashInfo destroys
 * the rows from the previous answer and creates one row per record under the scroll view's
 * content. recordList holds the live rows so the next answer can remove them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CashWithDrawRecordPopup : Popup
{
    public static CashWithDrawRecordPopup Instance;
    public GameObject recordPrefabs;
    public ScrollRect scrollRect;
    public List<CashWithDrawRecord> recordList;
    

    void Awake()
    {
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        FlowerConnect.SendDrawCashProgress(OnDrawCashInfo);
        FlowerStatEvent.LogStatPageEvent("history");
    }

    public void OnDrawCashInfo(GameDataInfo info)
    {
        if (recordList == null)
        {
            recordList = new List<CashWithDrawRecord>();
        }
        // DestroyImmediate removes the old rows at once, so they are gone before the new rows are
        // added in the same frame.
        for (int itemIndex = 0; itemIndex < recordList.Count; itemIndex++)
        {
            DestroyImmediate(recordList[itemIndex].gameObject);
        }
        recordList.Clear();
        // A null list leaves the history empty, because the old rows are already removed.
        if (info.list != null)
        {
            for (int itemIndex = 0; itemIndex < info.list.Length; itemIndex++)
            {
                // The prefab must carry a CashWithDrawRecord component, which is read twice below.
                GameObject item = GameObject.Instantiate(recordPrefabs, scrollRect.content);
                DithdrawRecord record = info.list[itemIndex];
                item.GetComponent<CashWithDrawRecord>().SetText(record);
                recordList.Add(item.GetComponent<CashWithDrawRecord>());
            }
            if (info.list.Length > 0)
            {
                Debug.Log(info.list[0].created);
                Debug.Log(info.list[0].money);
                Debug.Log(info.list[0].remark);
            }
        }
    }

    public void CloseButton()
    {
        Hide();
        FlowerStatEvent.LogStatEvent("history", "back", "200", null, null);
    }
}
