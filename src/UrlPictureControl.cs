/*
 * Shows the roof and ground ad images only when LockHardware stored the exact flag "1" before this
 * scene loaded, and downloads their sprites in a coroutine; otherwise both objects are hidden.
 * Update counts time from scene start and hides both once it passes Adopentime, whether or not the
 * downloads have finished.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using System;

using System.Collections;



public class UrlPictureControl : MonoBehaviour
{
    public GameObject roofpicobj = null;
    public GameObject groundpicobj = null;
    private float Adtimer;    //广告计时
    /// <summary>
    /// Seconds the ads stay visible. At the default 5 and 60 frames per second, they are hidden
    /// after about 300 frames.
    /// </summary>
    public float Adopentime = 5f;   //广告持续时间

    // Start is called before the first frame update
    void Start()
    {
        if (LockHardware.advertisepic.Equals("1"))
        {
            roofpicobj.SetActive(true);
            groundpicobj.SetActive(true);
            
             print("打出广告");
            //广告处理写入
            StartCoroutine(GeturlPicture());
        }
        else
        {
            roofpicobj.SetActive(false);
            groundpicobj.SetActive(false);
        }
      


    }

    /// <summary>
    /// The downloads run in sequence; a failed one leaves that Image's existing sprite in place.
    /// </summary>
    public IEnumerator GeturlPicture()
    {
        UnityWebRequest uwrad1 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Roof.jpg");
        yield return uwrad1.SendWebRequest();
        if (uwrad1.result == UnityWebRequest.Result.Success)
        {
            Texture2D t2d_1 = DownloadHandlerTexture.GetContent(uwrad1);
            Sprite img = Sprite.Create(t2d_1, new Rect(0, 0, t2d_1.width, t2d_1.height), Vector2.zero);
            roofpicobj.GetComponent<Image>().sprite = img;
        }
        uwrad1.Dispose();

        UnityWebRequest uwrad2 = UnityWebRequestTexture.GetTexture("http://www.vrad.example/Ground.png");
        yield return uwrad2.SendWebRequest();
        if (uwrad2.result == UnityWebRequest.Result.Success)
        {
            Texture2D t2d_2 = DownloadHandlerTexture.GetContent(uwrad2);
            Sprite img2 = Sprite.Create(t2d_2, new Rect(0, 0, t2d_2.width, t2d_2.height), Vector2.zero);
            groundpicobj.GetComponent<Image>().sprite = img2;
        }
        uwrad2.Dispose();
    }
    // Update is called once per frame
    void Update()
    {
        //计时器
        Adtimer = Adtimer + Time.deltaTime;
        // Keeps running every frame after the limit, hiding both objects again even when ads were
        // never shown.
        if (Adtimer > Adopentime)
        {
            roofpicobj.SetActive(false);
            groundpicobj.SetActive(false);
        }
    }
}
