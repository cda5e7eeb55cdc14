/*
 * A debug component that destroys its own GameObject as soon as it wakes. Its Update measures the
 * frame rate over short time windows.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class DebugController : MonoBehaviour
{
    public GUIStyle customButton;

    public int UnlockedLevels;
    public bool unlockLevels;
    bool disableRest;

    private int m_frameCounter = 0;
    private float m_timeCounter = 0.0f;
    private float m_lastFramerate = 0.0f;
    private float m_refreshTime = 0.1f;

    enum Weather { Rain, Snow, None };
    private Weather currentWeather;
    bool langActive = false;

    private float scaledWidth { get { return Screen.width / 1600f; } }
    private float scaledHeight { get { return Screen.height / 900f; } }

    void Awake()
    {
        // Only for local debugging so do not enable on release
        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // Counts frames until m_refreshTime has passed, then stores frames divided by elapsed time
        // and starts a new window. For example, 6 frames in 0.1 s gives 60.
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
            
        else
        {
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }
}
