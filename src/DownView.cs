/*
 * Downloads a resource zip on a worker thread, extracts it into a cache folder named by the
 * expected MD5, and checks the zip against that name. getNetworkZip polls getDown each second
 * until the update flag and network state allow it, and down then resets state and starts the
 * DownOpr coroutine. DownOpr runs DownSync and then UnzipBook, each on its own thread, and waits
 * for them by polling the shared complete and isErro fields every frame. Once extraction has run,
 * downComplete is called whatever its outcome, and a successful run destroys the view object
 * first.
 */
using System;
using System.Threading;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;

public class DownView : MonoBehaviour
{
    /// <summary>
    /// Sign of the new resource set, used both as the cache folder name and as the expected
    /// lowercase MD5 of the AssetBundles.zip in that folder.
    /// </summary>
    private string md5Path;
    /// <summary>
    /// Sign of the previous set; its folder is deleted after a new zip passes the hash check,
    /// unless this is empty.
    /// </summary>
    private string md5PathOld;
    public static string checkCode = "ed9f116ba5b87d20ad3ea17ca094ff4f";
    public static Action downComplete = null;

    int downMod;
    Thread downThread;
    string downInfo;
    string downProgress;

    HttpWebRequest request;
    HttpWebRequest requestGetCount;
    FileStream fs;
    Stream dwnRes;
    string downUrl;
    string saveFile;
    /// <summary>
    /// complete and isErro are written by the worker threads and polled by DownOpr. complete marks
    /// the end of one attempt and isErro tells whether it failed, and every path sets isErro before
    /// or together with complete.
    /// </summary>
    bool complete;
    bool isErro;
    /// <summary>
    /// Cleared by Close to stop the read loop in DownSync; down sets it back to true.
    /// </summary>
    bool downing;
    /// <summary>
    /// Fraction from 0 to 1 of the bytes on disk over the reported content length.
    /// </summary>
    double Progress;
    /// <summary>
    /// Hashes the downloaded zip and compares it with md5Path. If the zip is missing,
    /// GetMD5HashFromFile throws, and UnzipBook's catch handles that as an extraction failure.
    /// </summary>
    bool checkCodeInfo()
    {
        if (GetMD5HashFromFile(Config.Ins.cachePath + "/" + md5Path + "/AssetBundles.zip") != md5Path)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the MD5 as 32 lowercase hex digits, two per byte from the "x2" format; any failure
    /// to open or read is rethrown with only the inner message kept.
    /// </summary>
    public static string GetMD5HashFromFile(string fileName)
    {
        try
        {
            FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();


            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
        }
    }

    /// <summary>
    /// Called by InvokeRepeating and does nothing until both the update flag and the network state
    /// are set. It then captures both signs before down uses them and cancels all getDown polling.
    /// </summary>
    public void getDown()
    {
        if (GamePlay.Instance.updateRes.OnUpdateSet && FlowerConnect.networkVerson)
        {
            md5Path = Main.update_source_conf.newFileSign;
            md5PathOld = Main.update_source_conf.oldFileSign;
            down();
            CancelInvoke("getDown");
        }
    }

    public void getNetworkZip()
    {
        // The first check comes after one second, then one every second until getDown cancels it.
        InvokeRepeating("getDown", 1f, 1f);
    }
    public void down()
    {
        
        string _url = Main.update_source_conf.sourceUrl;
        Uri uri = new Uri(_url);
        Debug.LogError("down:" + _url);

        Progress = 0d;
        complete = false;
        isErro = false;
        downing = true;
        string cachePath = Config.Ins.cachePath + "/" + md5Path;
        if (!Directory.Exists(cachePath))
        {
            Directory.CreateDirectory(cachePath);
        }


        // Uri.AbsolutePath drops the query string, so for a URL ending in res/AssetBundles.zip?v=2
        // the saved file is AssetBundles.zip inside the md5Path folder; the hash check later reads
        // that exact name.
        string fileName = Path.GetFileName(uri.AbsolutePath);
        string filePath = Path.Combine(cachePath, fileName);

        downUrl = _url;
        saveFile = filePath;
        StartCoroutine(DownOpr());
    }
    /// <summary>
    /// Runs on a worker thread. complete is set in finally so DownOpr always stops waiting, and
    /// isErro reports a bad hash or any exception.
    /// </summary>
    void UnzipBook()
    {
        Debug.Log("下载解压2");
        downInfo = "解压资源。。。";
        string downpath = saveFile;
        string toPath = Config.Ins.cachePath + "/" + md5Path;
        try
        {
            Progress = 0d;
            complete = false;
            isErro = false;
            Debug.LogError("unzip Path:" + toPath);
            using (FileStream fileStreamIn = File.Open(downpath, System.IO.FileMode.Open))
            {
                ZipInputStream zipInStream = new ZipInputStream(fileStreamIn);
                ZipEntry entry = zipInStream.GetNextEntry();
                var buffer = new byte[40960];
                // The trailing separator keeps a sibling folder whose name starts with the same
                // text, like cache/abc2 against cache/abc, from passing the prefix test below.
                string baseFullPath = Path.GetFullPath(toPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                while (entry != null)
                {
                    string entryName = entry.Name;
                    string filePath = Path.GetFullPath(Path.Combine(toPath, entryName));
                    // An entry such as ../x.txt resolves outside the target folder and is skipped
                    // instead of written.
                    if (!filePath.StartsWith(baseFullPath, StringComparison.Ordinal))
                    {
                        Debug.LogError("skip entry outside unzip path:" + entryName);
                        entry = zipInStream.GetNextEntry();
                        continue;
                    }
                    string directoryPath = Path.GetDirectoryName(filePath);
                    if (directoryPath.Length > 0)
                    {
                        Directory.CreateDirectory(directoryPath);
                    }
                    // Directory entries only create folders above; file entries are copied through
                    // the shared 40 KB buffer.
                    if (entry.IsFile)
                    {
                        downInfo = "提取资源：" + entryName;
                        using (FileStream writer = File.Create(filePath))
                        {
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipInStream, writer, buffer);
                        }
                    }
                    entry = zipInStream.GetNextEntry();
                }

                // The hash is taken after extraction, from the zip still sitting in the target
                // folder.
                if (checkCodeInfo())
                {
                    downInfo = "解压完成";
                    Debug.Log(downInfo);
                    if (md5PathOld != "")
                    {
                        string deletePath = Config.Ins.cachePath + "/" + md5PathOld;
                        if (Directory.Exists(deletePath))
                        {
                            Directory.Delete(deletePath, true);
                        }
                    }
                }
                else
                {
                    downInfo = "资源无效，重新下载";
                    Debug.Log(downInfo);
                    isErro = true;
                    // Deleting the whole folder, zip included, makes the next download start from
                    // zero rather than resume a bad file.
                    Directory.Delete(toPath, true);
                }
            }
        }
        catch (System.Exception e)
        {
            isErro = true;
            complete = true;
            downInfo = "解压失败_请清理空间重新尝试";
            Debug.Log(downInfo);
            Directory.Delete(toPath, true);
            Debug.LogException(e);
        }
        finally
        {
            complete = true;
        }
    }
    /// <summary>
    /// Runs on the main thread with up to three download attempts, and a failed attempt is followed
    /// by a ten second wait; setting i to 4 ends the loop on success. If every attempt fails it
    /// stops without extracting or calling downComplete.
    /// </summary>
    IEnumerator DownOpr()
    {
        downMod = 1;
        Debug.Log("下载" + downMod);
        for (int i = 0; i < 3; ++i)
        {
            complete = false;
            // complete is cleared here as well as inside DownSync, so the loop below cannot read
            // the previous attempt's true value before the new thread runs.
            new Thread(DownSync).Start();
            while (true)
            {
                if (complete)
                {
                    if (isErro)
                    {
                        yield return new WaitForSeconds(10f);
                    }
                    else
                    {
                        i = 4;
                    }
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
        }
        if (isErro)
            yield break;
        complete = false;
        downMod = 2;
        downThread = new Thread(UnzipBook);
        downThread.Start();
        while (true)
        {
            if (complete)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        // Only a clean extraction waits a second and destroys this object, but downComplete still
        // runs after a failed one.
        if (!isErro)
        {
            yield return new WaitForSeconds(1f);
            Destroy(gameObject);
        }
        if (downComplete != null)
        {
            downComplete();
        }
        GC.Collect();
    }
    /// <summary>
    /// Downloads downUrl to saveFile and resumes from a partial file. A separate request reads the
    /// content length first, and if the file on disk is already at least that long, the attempt
    /// ends as a success without downloading.
    /// </summary>
    void DownSync()
    {
        try
        {
            complete = false;
            isErro = false;
            string _reqUri = downUrl;
            long totalLength = 0;
            request = WebRequest.Create(_reqUri) as HttpWebRequest;
            requestGetCount = WebRequest.Create(_reqUri) as HttpWebRequest;

            request.KeepAlive = false;
            requestGetCount.KeepAlive = false;
            totalLength = requestGetCount.GetResponse().ContentLength;
            requestGetCount.Abort();
            Debug.LogError("ContentLength:" + totalLength);
            long exists = 0;
            if (File.Exists(saveFile))
            {
                fs = File.OpenWrite(saveFile);
                exists = fs.Length;
                Debug.LogError(totalLength + " " + exists + " ");
                if (totalLength - exists <= 0)
                {
                    fs.Close();
                    if (request != null)
                    {
                        request.Abort();
                        request = null;
                    }
                    Debug.LogError("已经下载完成");
                    complete = true;
                    return;
                }
                // OpenWrite starts at position 0, so seeking by exists from the current position
                // places writes at the end of the partial file.
                fs.Seek(exists, SeekOrigin.Current);
            }
            else
            {
                fs = new FileStream(saveFile, FileMode.Create);
            }
            if (exists > 0)
            {
                Debug.LogError("add Range ");
                // With 4194304 bytes on disk of a 10485760 byte file, the request asks for bytes
                // from 4194304 onward and the loop appends the rest.
                request.AddRange((int)exists);
            }
            Debug.LogError("get ReponseStream ");
            ServicePointManager.DefaultConnectionLimit = 100;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (exists > 0 && response.StatusCode != HttpStatusCode.PartialContent)
            {
                // The server sent the whole file, not the rest of it: start the file over.
                fs.SetLength(0);
            }
            dwnRes = response.GetResponseStream();
            int c_buffer = 1024 * 10;
            byte[] buffer = new byte[c_buffer];
            int buffSize = dwnRes.Read(buffer, 0, c_buffer);
            while (buffSize > 0 && downing)
            {
                if (fs == null)
                    break;
                fs.Write(buffer, 0, buffSize);
                buffSize = dwnRes.Read(buffer, 0, c_buffer);
                // With 4194304 of 10485760 bytes written, Progress is 0.4 and the text shows
                // 4.00mb/10.00mb 40.00%.
                Progress = ((double)fs.Length) / totalLength;
                downInfo = "正在下载资源:" + ((double)fs.Length / 1024d / 1024d).ToString("F2") + "mb/" + ((double)totalLength / 1024d / 1024d).ToString("F2") + "mb    " + ((double)fs.Length / totalLength * 100d).ToString("F2") + "%";
                fs.Flush();
            }
            // Success needs a known length and an exact size match. A Close during the loop or a
            // short stream leaves the file smaller and marks the attempt failed, keeping the bytes
            // for the next resume.
            bool done = totalLength > 0 && totalLength == fs.Length;
            fs.Close();
            request.Abort();
            if (done)
            {
                complete = true;
            }
            else
            {
                isErro = true;
                complete = true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            downInfo = "发生网络错误";
            if (fs != null)
                fs.Close();
            if (dwnRes != null)
                dwnRes.Close();
            isErro = true;
            complete = true;
        }
    }
    /// <summary>
    /// Stops the read loop, hides the view and drops the static callback, so downComplete is not
    /// invoked after closing.
    /// </summary>
    public void Close()
    {
        downing = false;
        gameObject.SetActive(false);
        downComplete = null;
    }

    void OnDestroy()
    {

    }

    public void loadBegin()
    {

    }
}
