/*
 * Each click flips a flag and sets the info panel active to match, so the first click shows it.
 */
using UnityEngine;

public class InfoCTRL : MonoBehaviour
{
    /// <summary>
    /// 这个脚本是用于InfoButton的信息框的控制的
    /// </summary>
    public GameObject info;//信息框
    private bool isClick = false;


    public void Onus()//用于onclick事件，使信息框出来和消失
    {
        isClick = !isClick;
        info.SetActive(isClick);
    }
}
