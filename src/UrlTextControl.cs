/*
 * Shows four 3D text ads, one per side, only when LockHardware stored the exact flag "1" before
 * this scene loaded, and fills each with downloaded text in a coroutine. Otherwise all four are
 * hidden at start. Update counts time from scene start and hides all four after Adopentime
 * seconds, even if a download is still pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UrlTextControl : MonoBehaviour
{
    public GameObject fronttextobj = null;
    public GameObject backtextobj = null;
    public GameObject lefttextobj = null;
    public GameObject righttextobj = null;

    private float Adtimer;    //广告计时
    public float Adopentime = 5f;   //广告持续时间


    // Start is called before the first frame update
    void Start()
    {
        // advertisestr still holds "0" if LockHardware's coroutine had not reached its flag
        // requests before this scene loaded.
        if(LockHardware.advertisestr.Equals("1"))
        {
            fronttextobj.SetActive(true);
            backtextobj.SetActive(true);
            lefttextobj.SetActive(true);
            righttextobj.SetActive(true);

         
            print("打出广告");
            //广告处理写入
            StartCoroutine(GeturlText());
        }
        else
        {
            fronttextobj.SetActive(false);
            backtextobj.SetActive(false);
            lefttextobj.SetActive(false);
            righttextobj.SetActive(false);
        }



    }


    /// <summary>
    /// Requests run one after another, and a failed one leaves that object's existing text. Each
    /// object must carry a TextMesh component.
    /// </summary>
    public IEnumerator GeturlText()
    {
        UnityWebRequest uwr1 = UnityWebRequest.Get("http://www.vrad.example/FrontText.txt");
        yield return uwr1.SendWebRequest();
        if (uwr1.result == UnityWebRequest.Result.Success)
        {
            // The reply body is shown exactly as received, line breaks included.
            fronttextobj.GetComponent<TextMesh>().text = uwr1.downloadHandler.text;
        }
        uwr1.Dispose();

        UnityWebRequest uwr2 = UnityWebRequest.Get("http://www.vrad.example/BackText.txt");
        yield return uwr2.SendWebRequest();
        if (uwr2.result == UnityWebRequest.Result.Success)
        {
            backtextobj.GetComponent<TextMesh>().text = uwr2.downloadHandler.text;
        }
        uwr2.Dispose();

        UnityWebRequest uwr3 = UnityWebRequest.Get("http://www.vrad.example/LeftText.txt");
        yield return uwr3.SendWebRequest();
        if (uwr3.result == UnityWebRequest.Result.Success)
        {
            lefttextobj.GetComponent<TextMesh>().text = uwr3.downloadHandler.text;
        }
        uwr3.Dispose();

        UnityWebRequest uwr4 = UnityWebRequest.Get("http://www.vrad.example/RightText.txt");
        yield return uwr4.SendWebRequest();
        if (uwr4.result == UnityWebRequest.Result.Success)
        {
            righttextobj.GetComponent<TextMesh>().text = uwr4.downloadHandler.text;
        }
        uwr4.Dispose();

    }


    // Update is called once per frame
    void Update()
    {
        //计时器
        Adtimer = Adtimer + Time.deltaTime;
        // Adtimer starts at zero with the component, so at the default 5 the ads vanish about five
        // seconds after scene start. Text that arrives later lands on hidden objects.
        if (Adtimer > Adopentime)
        {
            fronttextobj.SetActive(false);
            backtextobj.SetActive(false);
            lefttextobj.SetActive(false);
            righttextobj.SetActive(false);
        }
    }


}
