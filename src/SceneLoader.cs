/*
 * Loads SampleScene from a UI event handler.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void Selectscene()
    {
        SceneManager.LoadScene("SampleScene");
    }
}
