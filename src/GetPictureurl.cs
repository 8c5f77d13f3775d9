/*
 * Reads the image file picked in FileChoose, decodes it into a texture and puts it on the first
 * material of the object named Sphere when the scene starts. Pressing Space returns to Scene1.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class GetPictureurl : MonoBehaviour
{
    // Start is called before the first frame update

    void Start()
    {
        // The path comes from the static field set before this scene loaded; an empty path makes
        // OpenRead throw.
        FileStream picturestream = System.IO.File.OpenRead(FileChoose.pictureurl);     //FileStream读取文件流。
        int length = (int)picturestream.Length;
        byte[] picturebytes = new byte[length];        //注意：若照片较大，可以在此修改。
        picturestream.Read(picturebytes, 0, length);
        Debug.Log(string.Format("长度为{0}",length));
        picturestream.Close();
        // LoadImage replaces this 5×5 starting size with the decoded image's own width and height.
        Texture2D texture = new Texture2D(5, 5);//从图片文件中直接加载字节数组
        texture.LoadImage(picturebytes);
        Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        Debug.Log(string.Format("宽度为{0}，高度为{1}", texture.width, texture.height));
        GameObject.Find("Sphere").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", texture);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SceneManager.LoadScene("Scene1");
        }

    }
}
