/*
 * Opens the native Windows open-file dialog through comdlg32 interop, owned by the active window
 * and filtered for video files or JPEG images. When the user confirms a pick, the full path goes
 * into a static field and then a scene is loaded whose script reads that field in Start. The
 * dialog classes are sequential-layout mirrors of native structures, passed [In, Out] so the
 * dialog's results are copied back into them.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FileChoose : MonoBehaviour
{
    /// <summary>
    /// Static fields survive scene loads, so GetVideourl and GetPictureurl can read these in Start.
    /// They stay empty until a selection succeeds.
    /// </summary>
    public static string videourl = string.Empty;
    public static string pictureurl = string.Empty;

    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();
    //获取用户当前活动窗口的句柄
    public void Onselect()
    {
        OpenDialogFile ofn = new OpenDialogFile();//windows选择文件的打开文件窗口类
        // The native call uses structSize to recognise the structure layout, so it must be set
        // before calling.
        ofn.structSize = Marshal.SizeOf(ofn);//结构体大小
        // Entries are description and pattern pairs separated by '\0'. The trailing '\0' plus the
        // marshalled string's own terminator ends the list.
        ofn.filter = "全景视频文件(*.mp4;*.mov;*.mpg;*.mpeg;*.avi;*.asf)\0*.mp4;*.mov;*.mpg;*.mpeg;*.avi;*.asf\0";//查找文件类型要求
        // The 256 null characters are the output buffer for the chosen path, and maxFile tells the
        // dialog its capacity. A path needing more room makes the call fail.
        ofn.file = new string(new char[256]);//预声明返回值字符组为256长度
        ofn.maxFile = ofn.file.Length;//ofn.maxFile设置为返回值长度
        ofn.fileTitle = new string(new char[64]);//预创建文件标题字符组为64个长度
        ofn.maxFileTitle = ofn.fileTitle.Length;//ofn.maxFileTitle设置为返回值长度
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//预打开路径为可执行程序的视频文件目录
        ofn.title = "全景视频文件选择";
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;

        ofn.dlgOwner = GetActiveWindow();
        // Returns false on cancel or error; nothing is then stored and no scene loads.
        if (DllOpenFileDialog.GetOpenFileName(ofn) == true)
        {
            Debug.Log("filePath" + ofn.file);
            Debug.Log("fileName" + ofn.fileTitle);
            videourl = ofn.file;
            // videourl is set before this load because GetVideourl reads it in its Start.
            SceneManager.LoadScene("SampleScene");
        }
    }
    public void OnPicOpen()
    {
        OpenDialogFile ofn = new OpenDialogFile();//windows选择文件的打开文件窗口类
        ofn.structSize = Marshal.SizeOf(ofn);//结构体大小
        ofn.filter = "jpg文件(*.jpg; *.jpeg)\0*.jpg; *.jpeg\0";//查找文件类型要求
        ofn.file = new string(new char[256]);//预声明返回值字符组为256长度
        ofn.maxFile = ofn.file.Length;//ofn.maxFile设置为返回值长度
        ofn.fileTitle = new string(new char[64]);//预创建文件标题字符组为64个长度
        ofn.maxFileTitle = ofn.fileTitle.Length;//ofn.maxFileTitle设置为返回值长度
        ofn.initialDir = Application.streamingAssetsPath.Replace('/', '\\');//预打开路径为可执行程序的视频文件目录
        ofn.title = "模型文件选择窗口";
        ofn.flags = 0x00080000 | 0x00001000 | 0x00000800 | 0x00000008;

        ofn.dlgOwner = GetActiveWindow();
        if (DllOpenFileDialog.GetOpenFileName(ofn) == true)
        {
            Debug.Log("filePath" + ofn.file);
            Debug.Log("fileName" + ofn.fileTitle);
            pictureurl = ofn.file;
            // pictureurl is set first because GetPictureurl opens that file in its Start.
            SceneManager.LoadScene("PictureScene");
        }
    }
}
/// <summary>
/// Field order and types must follow the native open-file structure exactly, since sequential
/// layout marshals them in this order.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogFile
{
    public int structSize = 0;
    public System.IntPtr dlgOwner = System.IntPtr.Zero;
    public System.IntPtr instance = System.IntPtr.Zero;
    public string filter = null;
    public string customFilter = null;
    public int maxCustFilter = 0;
    public int filterIndex = 0;
    public string file = null;
    public int maxFile = 0;
    public string fileTitle = null;
    public int maxFileTitle = 0;
    public string initialDir = null;
    public string title = null;
    public int flags = 0;
    public short fileOffset = 0;
    public short fileExtension = 0;
    public string defExt = null;
    public IntPtr custData = System.IntPtr.Zero;
    public System.IntPtr hook = System.IntPtr.Zero;
    public string templateName = null;
    public System.IntPtr reservedPtr = System.IntPtr.Zero;
    public int reservedInt = 0;
    public int flagsEx = 0;
}
/// <summary>
/// Sequential mirror of the native folder-browse structure that SHBrowseForFolder takes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenDialogDir
{
    public IntPtr hwndOwner = System.IntPtr.Zero;
    public IntPtr pidlRoot = System.IntPtr.Zero;
    public string pszDisplayName = "123";
    public string lpszTitle = null;
    public uint ulFlags = 0;
    public IntPtr lpfn = System.IntPtr.Zero;
    public IntPtr lParam = System.IntPtr.Zero;
    public int iImage = 0;
}
public class DllOpenFileDialog
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenDialogFile ofn);
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetSaveFileName([In, Out] OpenDialogFile ofn);

    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern System.IntPtr SHBrowseForFolder([In, Out] OpenDialogDir ofn);
    [DllImport("shell32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool SHGetPathFromIDList([In] System.IntPtr pidl, [In, Out] char[] fileName);
}
