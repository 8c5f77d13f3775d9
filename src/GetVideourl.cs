using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class GetVideourl : MonoBehaviour
{
    // Start is called before the first frame update

    void Start()
    {
        Debug.Log("videourl的start");
        VideoPlayer vp = this.gameObject.GetComponent<VideoPlayer>();
        Debug.Log(FileChoose.videourl);
        // The VideoPlayer must sit on this same GameObject, or GetComponent returns null.
        vp.url = FileChoose.videourl;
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
