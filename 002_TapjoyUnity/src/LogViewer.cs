/*
 * Captures every Unity log message while the component is enabled and, once SetToggle turns it on,
 * draws them in a draggable window newest first, tinted by severity, with buttons to clear the
 * list, scroll to the top and collapse repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogViewer : MonoBehaviour
{
  struct ConsoleMessage
  {
    public readonly string message;
    public readonly string stackTrace;
    public readonly LogType type;

    public ConsoleMessage(string message, string stackTrace, LogType type)
    {
      this.message = message;
      this.stackTrace = stackTrace;
      this.type = type;
    }
  }
    
  private List<ConsoleMessage> entries = new List<ConsoleMessage>();
  private Vector2 scrollPos;

  private static readonly float width = 0.8f;
  private static readonly float height = 0.8f;
  /// <summary>
  /// Centred window covering 80% of each screen dimension, computed once at creation; e.g. a
  /// 1920-wide screen gives x = (1920 - 1536) * 0.5 = 192 and width 1536.
  /// </summary>
  Rect windowRect = new Rect((Screen.width - Screen.width * width) * 0.5f, (Screen.height - Screen.height * height) * 0.5f, Screen.width * width, Screen.height * height);

  private bool show = false;
  private bool collapse = false;


  // Visual elements:

  GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
  GUIContent topLabel = new GUIContent("Lastest", "Show the lastest contents.");
  GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

  void OnEnable()
  {
    Application.logMessageReceived += HandleLog;
  }

  void OnDisable()
  {
    Application.logMessageReceived -= HandleLog;
  }

  void OnGUI()
  {
    if (!show)
      return;

    // Feeding the returned rect back keeps the position after a drag.
    windowRect = GUILayout.Window(123456, windowRect, ConsoleWindow, "Console");
  }

  public void SetToggle()
  {
    show = !show;
  }

  void ConsoleWindow(int windowID)
  {
    scrollPos = GUILayout.BeginScrollView(scrollPos);

    // Go through each logged entry:
    for (int i = entries.Count - 1; i >= 0; i--) {
      ConsoleMessage entry = entries[i];

      // Compares with the next older entry, so in a run of identical consecutive messages only the
      // oldest is drawn; repeats separated by other messages still show.
      if (collapse && i > 0 && entry.message == entries[i - 1].message)
        continue;

      switch (entry.type) {
        case LogType.Error:
        case LogType.Exception:
          GUI.contentColor = Color.red;
          break;
        case LogType.Warning:
          GUI.contentColor = Color.yellow;
          break;
        default:
          GUI.contentColor = Color.white;
          break;
      }


      // Display the entry (red if it is an error):
      GUILayout.Label(entry.message);

    }

    // Resets the tint so the buttons are not drawn in the last entry's colour.
    GUI.contentColor = Color.white;

    GUILayout.EndScrollView();

    // At the bottom of the window, display some buttons:
    GUILayout.BeginHorizontal();
    if (GUILayout.Button(clearLabel)) {
      entries.Clear();
    } else if (GUILayout.Button(topLabel)) {
      // Entries are drawn newest first, so the scroll origin shows the latest ones.
      scrollPos = new Vector2(0, 0);
    }

    collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));

    GUILayout.EndHorizontal();
    // Only the top 20 pixels act as a drag handle, across any window width.
    GUI.DragWindow(new Rect(0, 0, 10000, 20));
  }

  void HandleLog(string message, string stackTrace, LogType type)
  {
    ConsoleMessage entry = new ConsoleMessage(message, stackTrace, type);
    entries.Add(entry);
  }
}
