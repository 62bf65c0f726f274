/*
 * Gathers device, app and location identifiers into one set of common request parameters. init
 * fills its fields from DeviceInfo, SystemTool and Slat, and puts the generated uuid in place of
 * any empty hardware or advertising id. It then calls ReplaceToPlus, which strips '+' from the
 * string fields that are not on a fixed exclusion list. uid, authkey, token, text, sig, ts and
 * stay_time are not set by init.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using WP_SigCheck;
public class CommParamInfo
{

    public string uuid;
    public int uid;
    public string idfa;
    public string authkey;
    public string token;
    public string imei;
    public string oaid;
    public String imei_sub;
    public String device_id;
    public string device_name;
    public string device_model;
    public string os_version;
    public string rom_version;
    public string time_zone;
    public string language;
    public string county;
    public string screen_size;
    public string network_state;
    public string longitude;
    public string latitude;
    public string ctime;
    public int stay_time;
    public string app_id;
    public string app_version;
    public string sc;
    public string scene;
    public string perform;
    public string vs;
    public string text;
    public string sig;
    public string ts;

    public void init()
    {
        this.uuid = DeviceInfo.GetUUID ();

        this.device_name = DeviceInfo.GetDeviceName ();
        this.device_model = DeviceInfo.GetDeviceModel ();
        this.os_version = DeviceInfo.GetOperatingSystem ();
        this.time_zone = DeviceInfo.GetTimeZone ();
        this.language = DeviceInfo.GetLanguage ();
        this.county = DeviceInfo.GetCountry ();
        this.screen_size = DeviceInfo.GetScreenResolutionRatio ();
        this.network_state = DeviceInfo.getNets();
        this.ctime = Slat.GetTimeStamp ();
        

        this.app_id = "1";

        this.app_version = DeviceInfo.GetVersion ();
       
        this.scene = "50000";

        this.imei = "";
        this.imei_sub = "";

        this.device_id = "";
        this.oaid = "";
        this.idfa = "";

        this.sc = SystemTool.getChannel().ToString();
        this.longitude = SystemTool.getLongitude().ToString();
        this.latitude = SystemTool.getLatitude().ToString();

        // The callback may set oaid after init has moved on; if it runs after the empty check
        // below, the real id replaces the uuid fallback.
        SystemTool.getOAID((string id)=>{
            this.oaid = id;
        });

        this.imei = SystemTool.getIMEI();
        this.imei_sub = SystemTool.getIMEISub();
        this.device_id = SystemTool.getDeviceID();
        this.rom_version = SystemTool.getRomVersion();

        // Each id left empty falls back to uuid, so requests carry the uuid rather than an empty
        // value; for example an empty device_id becomes the uuid.
        this.imei = (this.imei == "")?uuid:this.imei;
        this.imei_sub = (this.imei_sub == "")?uuid:this.imei_sub;
        this.device_id = (this.device_id == "")?uuid:this.device_id;
        this.oaid = (this.oaid == "")?uuid:this.oaid;

        // idfa was set to empty above and nothing in between changes it, so it takes uuid here.
        if(this.idfa == ""){
            this.idfa = uuid;
        }

        this.vs = "1"; 
        this.perform = DeviceInfo.GetPackageName();
        // Runs last so the cleanup sees the final values, including the uuid fallbacks.
        ReplaceToPlus();

        Debug.Log("Unity+oaid"+this.oaid.ToString()+"/"+this.uuid.ToString()+"/"+this.imei.ToString());
    }

    /// <summary>
    /// Removes every '+' from the public string fields except the names in filterDict; for example
    /// a time_zone of '+08:00' becomes '08:00'. Null fields are skipped, and the type check skips
    /// non-string fields such as uid and stay_time. Fields declared as String are the same type as
    /// string, so imei_sub and device_id are cleaned too.
    /// </summary>
    public void ReplaceToPlus(){

        Dictionary<string, bool> filterDict = new Dictionary<string, bool>();
        filterDict["authkey"] = true;
        filterDict["token"] = true;
        filterDict["sig"] = true;
        filterDict["text"] = true;
        filterDict["uid"] = true;

        FieldInfo[] fields = typeof(CommParamInfo).GetFields();
        foreach (FieldInfo fInfo in fields) 
        {
            if(fInfo.GetValue(this) != null){
                if(filterDict.ContainsKey(fInfo.Name) || fInfo.FieldType != typeof(string)){
                    continue;
                }

                string bodyValuestr = fInfo.GetValue(this).ToString().Replace("+","");
                fInfo.SetValue(this,bodyValuestr);
            }
        }
    }
}
