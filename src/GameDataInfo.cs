/*
 * Holds game, reward, ad and withdrawal data as public fields, plus small nested data types. The
 * setters for money, cash_number and sunshine also copy the value into static fields on Main.
 * SetBonus and SetADData copy selected fields from another instance only when that instance
 * carries a nonzero id or show flag. Ad data is also indexed by slot in adDict for later lookup
 * and removal, and toLogString builds a debug dump of the fields that are not at their default
 * values.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
public class GameDataInfo{

    public float money; 
    public int cash_number;

    public Double sunshine;
    public Double init_sunshine;
    public int init_level; 

    public int account_type;
    public int level;
    
    public int land_number;

    public int online_time;

    public string ad_slot; 
    public int duration;
    public int close_by_btn;
    public int ad_valid;
    public int ad_show;
    public string ad_platform;
    public string ad_type;
    public string ad_code_id;

    public int new_bonus; //new green hand bonus 
    public int bonus_id; //bonus id
    public double bonus_half; 
    public int bonus_type; //bonus type
    public double bonus;
    public int nonce;
    public int uid;
    public string authkey;
    public string token;
    public int is_new;
    public int is_guide;
    public int red_bag_alert;
    public int quick_level_button;
    public int flower_full_lv_ab;
    public int free_speed_ab;
    public int[] flower_full_time_range;
    public int free_speed_get_time;
    public int shine_lack_alert;
    public int speed_radical_ab;
    public speedConf speed_conf;
    public updateInfo update_source_conf;
    public string text;
    
    public string access_token;
    public string union_id;
    public string nickname;
    public int bonus_cnt;
    public int bonus_frequency;

    public int bind_status;
    public float small_quota;
    public int small_cnt;
    public string[] withdraw_list;
    public withdrawData[] withdraw_quota;

    /// <summary>
    /// SetADData creates this dictionary on first use; until then it is null.
    /// </summary>
    public Dictionary<string,GameDataInfo> adDict;

    public ConfigInfo generate;
    public ConfigInfo sun;
    public TimeRedCash countdown_bonus;

    public DithdrawRecord[] list;
    public GameStatADParam statADParam;
    public void SetNewbonus(int value){
        new_bonus = value;
    }

    /// <summary>
    /// Copies the four bonus fields together only when the source has a nonzero bonus_id, so a
    /// response without a bonus leaves the current one in place.
    /// </summary>
    public void SetBonus(GameDataInfo gameData){
        if(gameData.bonus_id != 0 ){
            bonus = gameData.bonus;
            bonus_type = gameData.bonus_type;
            bonus_id = gameData.bonus_id;
            bonus_half = gameData.bonus_half;
        }
    }

    /// <summary>
    /// Keeps this object and Main.cash in step; assigning money directly skips the static copy.
    /// </summary>
    public void SetMoney(float value){
        money = value;
        Main.cash = value;
    }

    public void SetCashNumber(int value){
        cash_number = value;
        Main.cashPack = value;
    }

    public void SetSunshine(Double value){
        sunshine = value;
        Main.bubbles = value;
    }

    /// <summary>
    /// Copies the ad fields only when ad_show is nonzero, then stores the whole source object under
    /// its ad_slot unless the slot is empty. A second object for the same slot replaces the first.
    /// </summary>
    public void SetADData(GameDataInfo gameData){
        if(gameData.ad_show != 0 ){
            ad_show = gameData.ad_show;
            ad_platform = gameData.ad_platform;
            ad_code_id = gameData.ad_code_id;
            ad_slot = gameData.ad_slot;
            ad_type = gameData.ad_type;
            if(adDict == null){
                adDict = new Dictionary<string,GameDataInfo>();
            }

            if(gameData.ad_slot != ""){
                adDict[gameData.ad_slot] = gameData;
            }
        }
    }

    public GameDataInfo GetADData(string ad_slot){
        if(adDict.ContainsKey(ad_slot)){
            return adDict[ad_slot];
        }else{
            return null;
        }
    }

    /// <summary>
    /// Removes the slot entry if it is present and returns null in both cases.
    /// </summary>
    public GameDataInfo DelADData(string ad_slot){
        if(adDict.ContainsKey(ad_slot)){
            adDict.Remove(ad_slot);
        }
        return null;
    }

    /* log */
    public string toLogString(){
        string resStr = "GameDataInfo: \n";
        FieldInfo[] fields = typeof(GameDataInfo).GetFields();

        foreach (FieldInfo fInfo in fields) 
        {
            // Skips null values and zero or empty defaults: boxed int 0, empty string, 0d and 0f.
            // For example, money of 0f is left out while a level of 3 prints as 'level : 3'.
            if(fInfo.GetValue(this) != null && !fInfo.GetValue(this).Equals((0)) && !fInfo.GetValue(this).Equals(("")) && !fInfo.GetValue(this).Equals((0d)) && !fInfo.GetValue(this).Equals((0f))){
                resStr += fInfo.Name +" : "+ fInfo.GetValue(this) +"\n";
            }
        }
        return resStr;
    }

}
public class DithdrawRecord{
    public string money;
    public string created;
    public string remark;

}
public class TimeRedCash{
    public int[] init;
    public int normal;
}

public class withdrawData{
    public string buttonContent;
    public int canClick;
    public int canWithdraw;
    public float money;
    public string title;

}
public class speedConf{
    public int colling_time;
    public int speed_time;

}
/// <summary>
/// Each property reads and writes PlayerPrefs directly, so values persist between sessions, all
/// instances share the same three keys, and an unset key reads as an empty string.
/// </summary>
public class updateInfo{
    public string oldFileSign{
        set{
            PlayerPrefs.SetString("oldFileSign",value);
        }
        get{
            return PlayerPrefs.GetString("oldFileSign","");
        }
    }

    public string newFileSign{
        set{
            PlayerPrefs.SetString("newFileSign",value);
        }
        get{
            return PlayerPrefs.GetString("newFileSign","");
        }
    }

    public string sourceUrl{
        set{
            PlayerPrefs.SetString("sourceUrl",value);
        }
        get{
            return PlayerPrefs.GetString("sourceUrl","");
        }
    }
}
public class HideModules{
    public int ad;
    public int cash;
}
public class StatEventInfo{
    public float number; 


    /// <summary>
    /// Works like GameDataInfo.toLogString: number is printed only when it is not 0f.
    /// </summary>
    public string toLogString(){
        string resStr = "StatEventInfo: \n";
        FieldInfo[] fields = typeof(StatEventInfo).GetFields();

        foreach (FieldInfo fInfo in fields) 
        {
            if(fInfo.GetValue(this) != null && !fInfo.GetValue(this).Equals((0)) && !fInfo.GetValue(this).Equals(("")) && !fInfo.GetValue(this).Equals((0d)) && !fInfo.GetValue(this).Equals((0f))){
                resStr += fInfo.Name +" : "+ fInfo.GetValue(this) +"\n";
            }
        }
        return resStr;
    }

}
