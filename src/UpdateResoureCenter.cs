using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.UI;
using DG.Tweening;

public class UpdateResoureCenter : MonoBehaviour
{
    public bool OnUpdateSet;

    public DownView down;

    public AssetBundle getReasourData()
    {
        if (Main.update_source_conf.oldFileSign != "")
        {
            string old_list = Config.Ins.cachePath + "/" + Main.update_source_conf.oldFileSign;
            if (Directory.Exists(old_list))
            {
                Debug.Log("加载旧资源");
                AssetBundle data = null;
                string dataPath = Config.Ins.cachePath + "/" + Main.update_source_conf.oldFileSign + "/AssetBundles/" + Config.Ins.Platform + "/ui/plantdata.unity3d";
                if (File.Exists(dataPath))
                {
                    data = AssetBundle.LoadFromFile(dataPath);
                }
                else
                {
                    Directory.Delete(old_list, true);
                }

                return data;
            }
            else
            {
                string list = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign;
                if (Directory.Exists(list))
                {
                    Debug.Log("加载新资源");
                    AssetBundle data = null;
                    string dataPath = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign + "/AssetBundles/" + Config.Ins.Platform + "/ui/plantdata.unity3d";
                    if (File.Exists(dataPath))
                    {
                        data = AssetBundle.LoadFromFile(dataPath);
                    }
                    else
                    {
                        Directory.Delete(list, true);
                    }
                    return data;
                }
                else
                {
                    return null;
                }
            }
        }
        else if (Main.update_source_conf.newFileSign != "")
        {
            string list = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign;
            if (Directory.Exists(list))
            {
                AssetBundle data = null;
                string dataPath = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign + "/AssetBundles/" + Config.Ins.Platform + "/ui/plantdata.unity3d";
                if (File.Exists(dataPath))
                {
                    data = AssetBundle.LoadFromFile(dataPath);
                }
                else
                {
                    Directory.Delete(list, true);
                }
                return data;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public void UpdateInfos()
    {

        if (Main.update_source_conf.oldFileSign != "")
        {
            if (Directory.Exists(Config.Ins.cachePath + "/" + Main.update_source_conf.oldFileSign))
            {
                downZip();
            }
            else
            {
                if (!Directory.Exists(Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign))
                {
                    downZip();
                }
            }
        }
        else
        {
            if (Main.update_source_conf.newFileSign != "")
            {
                if (!Directory.Exists(Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign))
                {
                    downZip();
                }
            }
        }
    }

    public void downZip()
    {
        OnUpdateSet = true;
        down.getNetworkZip();
    }
}
