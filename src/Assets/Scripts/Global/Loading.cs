using System.Collections;
using TinyFrameWork;
using UnityEngine;

/// <summary>
/// The loading screen: loads the lobby, then shows the top bar and the window GlobalManager has set as the next one,
/// and goes.
/// </summary>
public class Loading : MonoBehaviour
{
    public UISlider progressBar;

    public void LoadScene(string strSceneName)
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(_LoadScene(strSceneName));
    }

    IEnumerator _LoadScene(string strSceneName)
    {
        AsyncOperation op = Application.LoadLevelAsync(strSceneName);
        while (!op.isDone)
        {
            if (progressBar != null)
                progressBar.value = op.progress;
            yield return null;
        }
        UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);     //the lobby's bar, over whichever window comes next
        UIManager.GetInstance().ShowWindow(GlobalManager.Instance.nextWindow);
        Destroy(gameObject);
    }
}
