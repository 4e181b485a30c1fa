/*
 * Measures frame rate over windows of about half a second and draws it in the top-right text
 * style, colored by speed. Update counts frames and recomputes the text, and OnGUI only draws it.
 * Timing uses realtimeSinceStartup, so a Time.timeScale of 0 does not stop the readings.
 */
using UnityEngine;

public class SimpleFps : MonoBehaviour
{
  private float updateInterval = 0.5f;
  public bool showFps = false;
  public int textSize = 14;

  private float prevTime;
  private float frames;
  private float fps;
  private string format;
  private GUIStyle textStyle = new GUIStyle();

  void Start()
  {
    prevTime = Time.realtimeSinceStartup;
    frames = 0;

    // Scales the font against 160 dpi; at 320 dpi, 14 becomes 28. If Screen.dpi is unknown it
    // reads 0, and a fontSize of 0 makes GUIStyle use its default size.
    float densityScale = Screen.dpi / 160;
    textStyle.alignment = TextAnchor.UpperRight;
    textStyle.wordWrap = true;
    textStyle.padding = new RectOffset(0, 0, 0, 0);
    textStyle.fontStyle = FontStyle.Bold;
    textStyle.fontSize = (int)System.Math.Round(densityScale * textSize);
    textStyle.normal.textColor = Color.green;
  }

  void OnGUI()
  {
    if (!showFps)
      return;

    if (fps < 10f)
    {
      textStyle.normal.textColor = Color.red;
    }
    else if (fps < 30f)
    {
      textStyle.normal.textColor = Color.yellow;
    }
    else
    {
      textStyle.normal.textColor = Color.green;
    }
    GUI.Label(new Rect(20, 40, 300, 110), format, textStyle);
  }

  void Update()
  {
    float time = Time.realtimeSinceStartup;
    frames++;
    float fTime = time - prevTime;
    // For example, 31 frames over 0.52 s gives about 59.62 fps and 16.774 ms per frame, after
    // which the window restarts.
    if (fTime > updateInterval)
    {
      fps = frames / fTime;
      format = string.Format("{0:F2} fps  {1:F3}ms", fps, (fTime / frames) * 1000.0f);

      prevTime = time;
      frames = 0;
    }
  }
}
