/*
 * Shows subtitles in a TextMeshPro label over a background image, timing them from the moment
 * DisplayNewSubtitle is called. Each Update asks the parser for the block at the elapsed time,
 * then hides everything and drops the parser once it returns null.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SubtitleDisplay : MonoBehaviour
{
    public static SubtitleDisplay Instance;
    public TextMeshProUGUI subtitleText;
    public Image bg;

    SRTParser parser;
    SubtitleBlock currentSubtitle;

    float initTime;

    void Awake()
    {
        // Only the first instance becomes Instance; later ones still run but are not registered.
        if(Instance == null)
        {
            Instance = this;
        }

        subtitleText.text = string.Empty;
        bg.enabled = false;
    }

    public void DisplayNewSubtitle(TextAsset text, Transform source)
    {
        parser = new SRTParser(text);
        initTime = Time.time;
    }

    void Update()
    {
        if(parser != null)
        {
            bg.enabled = true;
            currentSubtitle = parser.GetForTime(Time.time - initTime);
            if (currentSubtitle != null)
                subtitleText.text = currentSubtitle.Text;
            else
            {
                bg.enabled = false;
                parser = null;
                subtitleText.text = string.Empty;
            }
        }
    }

}
