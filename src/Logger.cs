/*
 * Collects debug lines in a static buffer and mirrors it into the Text of the current Logger
 * instance. The buffer outlives any panel, so Awake shows lines logged before the instance
 * existed. The other methods dim or highlight the background, clear the log, and swap visibility
 * between the panel and its log button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Logger : MonoBehaviour
{
    #region Static

    private static string buffer = string.Empty;

    private static Logger instance = null;

    #endregion

    #region Serializables

    [SerializeField]
    private Image background = null;

    [SerializeField]
    private Toggle ghostToggle = null; // Whether it should be transparency

    [SerializeField]
    private GameObject logButton = null;

    [SerializeField]
    private Text text = null;

    #endregion

    #region Interface

    public static void DEV_Log (string format, params object[] args)
    {
        // string.Format applies args to format, and the appended newline keeps each call on its
        // own line.
        buffer += string.Format (format + "\n", args);

        // Be safe :)
        if (instance != null)
        {
            instance.text.text = buffer;
        }
    }

    public void ToggleGhost (bool isOn)
    {
        // When on, the background is near-opaque and blocks clicks; when off, it is half
        // transparent and clicks pass through to what lies behind.
        if (isOn)
        {
            // Easy way to draw focus on this thing
            Color bgColor = background.color;
            bgColor.a = 0.89453125f; // Hack it out

            background.color = bgColor;
            background.raycastTarget = true;
        }
        else
        {
            // Lower focus
            Color bgColor = background.color;
            bgColor.a = 0.5f;

            background.color = bgColor;
            background.raycastTarget = false;
        }
    }

    public void Clear ()
    {
        buffer = string.Empty;
        text.text = string.Empty;
    }

    public void Hide ()
    {
        // Hide this gameObject
        this.gameObject.SetActive (false);
        logButton.SetActive (true);
    }

    public void ToggleVisibility ()
    {
        var visible = !this.gameObject.activeSelf;
        this.gameObject.SetActive (visible);
        // The log button is shown exactly when the panel is hidden.
        logButton.SetActive (!visible);
    }

    #endregion

    #region Unity Callbacks

    void Awake ()
    {
        instance = this;

        // Load the buffer if any
        text.text = buffer;
    }

    #endregion
}
