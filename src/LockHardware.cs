/*
 * On start, checks that info.txt in streaming assets holds exactly the embedded contact text, by
 * comparing encrypted forms; if it does not, the application quits. If the file matches and a
 * network is reachable, a coroutine fetches the public IP and builds a device identity. If a login
 * request then succeeds, it reports the identity, IP and start time to the server. It then reads
 * three flags: the first decides whether six home ad images are downloaded into the Canvas, and
 * the other two are kept in static fields that UrlTextControl and UrlPictureControl read in their
 * Start.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;

public class LockHardware : MonoBehaviour
{

    /// <summary>
    /// Holds the raw server reply. Only the exact string "1" turns ads on in later scenes, and "0"
    /// remains until the coroutine replaces it.
    /// </summary>
    public static string advertisestr = "0";//广告文件管理
    public static string advertisepic = "0";//广告图管理
    private string path;
    string encrypt = string.Empty;
    string desEncrypt = string.Empty;
    readonly string key = "REPLACE_WITH_32_CHAR_SECRET_KEY!";    //密钥
    readonly string contactinfo = "Author:DemoAuthor,Email:author@vrviewer.example,support@vrviewer.example";
    private string WANIpstr = string.Empty;

    void Start()
    {
        // Reference ciphertext of the embedded contact text, computed again on each run.
        desEncrypt = DataEncryption.DESEncrypt.Encrypt(contactinfo, key);   //加密得到的密文格式为string类型，编码格式为base64
        path = Application.streamingAssetsPath + "/info.txt";
        // Encrypt is deterministic for a given key, so the ciphertexts match only when the file
        // text equals the contact text exactly, including any trailing newline.
        if(DataEncryption.DESEncrypt.Encrypt(ReadTxt(),key)==desEncrypt)
        {
            //网络可控
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                //协程控制
               StartCoroutine(GetWANIp());
            }
            else
            {
                Debug.Log("没有联网");
            }
        }
        else
        {
            // Quit is ignored in the Editor, so nothing after this relies on execution stopping.
            Application.Quit();
        }
    }
    //网页可达

    public static bool WebRequestTest(string url)
    {
        try
        {
            WebRequest request = WebRequest.Create(url);
            request.GetResponse().Close();
        }
        catch (WebException)
        {
            return false;
        }
        return true;
    }

    public IEnumerator GetWANIp()
    {
        // The reply is used as raw text, including any trailing newline, and is only URL-escaped
        // before being sent on.
        UnityWebRequest uwr = UnityWebRequest.Get("http://icanhazip.com/");
        yield return uwr.SendWebRequest();
        string WANIp = uwr.downloadHandler.text;
        uwr.Dispose();

        //采集当前系统时间
        int nowHour = System.DateTime.Now.Hour;
        int nowMinute = System.DateTime.Now.Minute;
        int nowSecond = System.DateTime.Now.Second;
        int nowYear = System.DateTime.Now.Year;
        int nowMonth = System.DateTime.Now.Month;
        int nowDay = System.DateTime.Now.Day;

        // Puts the time before the date, each field zero-padded. For example, hour 9, minute 5 and
        // second 3 give "09:05:03", followed by a yyyy/MM/dd date.
        string Start_time = string.Format("{0:D2}:{1:D2}:{2:D2} {3:D4}/{4:D2}/{5:D2}",
     nowHour, nowMinute, nowSecond,
      nowYear, nowMonth, nowDay);


        //全局身份赋值
        //检索系统设备识别码
        string unity_unique_id = SystemInfo.deviceUniqueIdentifier + GetMacAddress();
        Debug.Log("身份制定成功：" + unity_unique_id);
      
        // Only whether this request succeeds matters, since its reply is not read. All reporting
        // and ad setup below run only on success.
        if (WebRequestTest("http://www.vrad.example/login.php?name=vr_user&password=YOUR_PASSWORD_HERE"))
        {
            Debug.Log("服务器登录成功:");
      
            // Each value is URL-escaped because the time contains spaces, colons and slashes and
            // the IP text may end in a newline.
            uwr = UnityWebRequest.Get("http://www.vrad.example/InsertUserInfo.php?UserID=" + UnityWebRequest.EscapeURL(unity_unique_id) + "&UserIP=" + UnityWebRequest.EscapeURL(WANIp) + "&BeginTime=" + UnityWebRequest.EscapeURL(Start_time));
            yield return uwr.SendWebRequest();
            print(uwr.downloadHandler.text);
            uwr.Dispose();
    


            //Ad1
            UnityWebRequest uwr1 = UnityWebRequest.Get("http://www.vrad.example/advertisecontrol1.php");
            yield return uwr1.SendWebRequest();
            string advertisehome = uwr1.downloadHandler.text;
            uwr1.Dispose();

            //Ad2
            UnityWebRequest uwr2 = UnityWebRequest.Get("http://www.vrad.example/advertisecontrol2.php");
            yield return uwr2.SendWebRequest();
            // Stored in a static field for UrlTextControl; advertisepic below works the same way
            // for UrlPictureControl.
            advertisestr = uwr2.downloadHandler.text;
            uwr2.Dispose();

            //Ad3
            UnityWebRequest uwr3 = UnityWebRequest.Get("http://www.vrad.example/advertisecontrol3.php");
            yield return uwr3.SendWebRequest();
            advertisepic = uwr3.downloadHandler.text;
            uwr3.Dispose();



            // Equals is an exact comparison, so a reply with surrounding whitespace counts as off.
            if (advertisehome.Equals("1"))
            {
                print("打出主页6个图片广告");
                // The six images download one after another. Each success replaces the sprite of
                // the matching Canvas image and tints it white; a failure leaves that image
                // unchanged.
                UnityWebRequest uwrad1 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad1.png");
                yield return uwrad1.SendWebRequest();
                if (uwrad1.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_1 = DownloadHandlerTexture.GetContent(uwrad1);
                    Sprite img = Sprite.Create(t2d_1, new Rect(0, 0, t2d_1.width, t2d_1.height), Vector2.zero);
                    GameObject.Find("Canvas/Image1").GetComponent<Image>().sprite = img;
                    GameObject.Find("Canvas/Image1").GetComponent<Image>().color = Color.white;
                }
                uwrad1.Dispose();

                UnityWebRequest uwrad2 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad2.png");
                yield return uwrad2.SendWebRequest();
                if (uwrad2.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_2 = DownloadHandlerTexture.GetContent(uwrad2);
                    Sprite img2 = Sprite.Create(t2d_2, new Rect(0, 0, t2d_2.width, t2d_2.height), Vector2.zero);
                    GameObject.Find("Canvas/Image2").GetComponent<Image>().sprite = img2;
                    GameObject.Find("Canvas/Image2").GetComponent<Image>().color = Color.white;
                }
                uwrad2.Dispose();

                UnityWebRequest uwrad3 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad3.png");
                yield return uwrad3.SendWebRequest();
                if (uwrad3.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_3 = DownloadHandlerTexture.GetContent(uwrad3);
                    Sprite img3 = Sprite.Create(t2d_3, new Rect(0, 0, t2d_3.width, t2d_3.height), new Vector2(0.5f, 0.5f));
                    GameObject.Find("Canvas/Image3").GetComponent<Image>().sprite = img3;
                    GameObject.Find("Canvas/Image3").GetComponent<Image>().color = Color.white;
                }
                uwrad3.Dispose();

                UnityWebRequest uwrad4 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad4.png");
                yield return uwrad4.SendWebRequest();
                if (uwrad4.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_4 = DownloadHandlerTexture.GetContent(uwrad4);
                    Sprite img4 = Sprite.Create(t2d_4, new Rect(0, 0, t2d_4.width, t2d_4.height), new Vector2(0.5f, 0.5f));
                    GameObject.Find("Canvas/Image4").GetComponent<Image>().sprite = img4;
                    GameObject.Find("Canvas/Image4").GetComponent<Image>().color = Color.white;
                }
                uwrad4.Dispose();

                UnityWebRequest uwrad5 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad5.png");
                yield return uwrad5.SendWebRequest();
                if (uwrad5.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_5 = DownloadHandlerTexture.GetContent(uwrad5);
                    Sprite img5 = Sprite.Create(t2d_5, new Rect(0, 0, t2d_5.width, t2d_5.height), new Vector2(0.5f, 0.5f));
                    GameObject.Find("Canvas/Image5").GetComponent<Image>().sprite = img5;
                    GameObject.Find("Canvas/Image5").GetComponent<Image>().color = Color.white;
                }
                uwrad5.Dispose();

                UnityWebRequest uwrad6 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ad6.png");
                yield return uwrad6.SendWebRequest();
                if (uwrad6.result == UnityWebRequest.Result.Success)
                {
                    Texture2D t2d_6 = DownloadHandlerTexture.GetContent(uwrad6);
                    Sprite img6 = Sprite.Create(t2d_6, new Rect(0, 0, t2d_6.width, t2d_6.height), new Vector2(0.5f, 0.5f));
                    GameObject.Find("Canvas/Image6").GetComponent<Image>().sprite = img6;
                    GameObject.Find("Canvas/Image6").GetComponent<Image>().color = Color.white;
                }
                uwrad6.Dispose();
            }
            else
            {
                print("此时无声胜有声");
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        print("on destroy!");
    }

    //MAC地址查询
    static string GetMacAddress()
    {
        string MACAddress = "";
        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface adapter in nics)
        {
            if (adapter.Name == "en0")   //判断是否是etherne的网卡
            {
                MACAddress = adapter.GetPhysicalAddress().ToString();//返回48位MAC地址
                break;
            }
            else
            {
                MACAddress = adapter.GetPhysicalAddress().ToString();//返回48位MAC地址
            }
            if (MACAddress != "")//取到非空的MAC地址即停止
            {
                break;
            }
        }
        return MACAddress;
    }

    /// <summary>
    /// Overwrites an existing file line by line. If the file is missing, it requests quit instead
    /// of creating it.
    /// </summary>
    public void WriteTxt(string[] contents)
    {
        if (File.Exists(path))
        {
            //Create connection to create Text file    
            StreamWriter sw = new StreamWriter(path); // false overwrite it

            //Write in text file
            foreach (string s in contents)
            {
                sw.WriteLine(s);
            }

            //Close the writing
            sw.Close();

        }
        else
        {
            Application.Quit();
        }
    }
    /// <summary>
    /// Returns the whole file text. If the file is missing, it requests quit and returns an empty
    /// string, which then fails the comparison in Start.
    /// </summary>
    private string ReadTxt()
    {
        string str = string.Empty;
        //Check is have file or not
        if (File.Exists(path))
        {
            //Create connection to access file
            StreamReader srA = new StreamReader(path);
            str = srA.ReadToEnd();
            srA.Close();
        }
        else
        {
            Application.Quit();
        }
        return str;
    }

}
