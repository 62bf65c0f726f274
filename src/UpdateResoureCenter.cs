/*
 * Decides whether a cached resource set is usable and loads its plantdata bundle, or starts a
 * download through a DownView. Both methods read the old and new signs from
 * Main.update_source_conf, and each sign names a folder under Config.Ins.cachePath. downZip sets
 * OnUpdateSet, which DownView.getDown polls before starting, and asks the view to begin polling.
 */
using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.UI;
using DG.Tweening;

public class UpdateResoureCenter : MonoBehaviour
{
    /// <summary>
    /// Read by DownView.getDown; nothing downloads until it is true.
    /// </summary>
    public bool OnUpdateSet;

    public DownView down;

    /// <summary>
    /// Prefers the old set's folder, then the new one, and loads
    /// AssetBundles/&lt;Platform&gt;/ui/plantdata.unity3d from it. A folder that exists but lacks
    /// that bundle is deleted and null is returned, so it counts as absent next time. Null also
    /// means no folder exists or no sign is set.
    /// </summary>
    public AssetBundle getReasourData()
    {
        if (Main.update_source_conf.oldFileSign != "")
        {
            string oldDir = Config.Ins.cachePath + "/" + Main.update_source_conf.oldFileSign;
            if (Directory.Exists(oldDir))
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
                    Directory.Delete(oldDir, true);
                }

                return data;
            }
            else
            {
                string newDir = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign;
                if (Directory.Exists(newDir))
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
                        Directory.Delete(newDir, true);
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
            string newDir = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign;
            if (Directory.Exists(newDir))
            {
                AssetBundle data = null;
                string dataPath = Config.Ins.cachePath + "/" + Main.update_source_conf.newFileSign + "/AssetBundles/" + Config.Ins.Platform + "/ui/plantdata.unity3d";
                if (File.Exists(dataPath))
                {
                    data = AssetBundle.LoadFromFile(dataPath);
                }
                else
                {
                    Directory.Delete(newDir, true);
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

    /// <summary>
    /// An existing old folder always triggers a download, and UnzipBook removes that folder once
    /// the new zip passes its hash check. Otherwise a download starts only when the new folder is
    /// missing, and with both signs empty nothing happens.
    /// </summary>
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
