/*
 * Shows the stored high-score list. When the last game's score (PlayerPrefs "Score") is positive
 * and HighscoreController accepts it as a new high score, OnGUI first shows a name-entry dialog
 * while the iGUI panel is disabled. OK adds the score under the typed name and Cancel discards it.
 * Both reset "Score" to 0, re-enable the panel and show the list.
 */
using UnityEngine;
using BrickIt.Controllers;
using BrickIt.Model;
using iGUI;

/// <summary>
/// This script controls an iGUI Panel in Unity.
/// </summary>
public class Highscore : MonoBehaviour
{
    public GUIStyle Style;
    public GUIStyle HeaderTextStyle;
    public GUIStyle TextField;
    private string Username = string.Empty;

    bool _showNewHighscoreScreen;
    public iGUIPanel _iGuiPanel;

    void Start()
    {
        float score = PlayerPrefs.GetFloat("Score", 0);

        if (score > 0 && HighscoreController.IsNewHighscore(score))
        {
            _showNewHighscoreScreen = true;
            _iGuiPanel.enabled = false;
            LoadHighscoresIntoListbox(false);
        }
        else
        {
            LoadHighscoresIntoListbox(true);
        }
    }

    /// <summary>
    /// List rows 2 to 11 show ranks 1 to 10 and row 1 is cleared, so the list box needs at least 12
    /// items. A rank with no entry gets an empty string.
    /// </summary>
    void LoadHighscoresIntoListbox(bool visible)
    {
        var iGui = iGUICode_Highscore.getInstance();
        iGui.listBox1.items[1].label.text = string.Empty;
        iGui.listBox1.items[2].label.text = GetHighscoreString(0);
        iGui.listBox1.items[3].label.text = GetHighscoreString(1);
        iGui.listBox1.items[4].label.text = GetHighscoreString(2);
        iGui.listBox1.items[5].label.text = GetHighscoreString(3);
        iGui.listBox1.items[6].label.text = GetHighscoreString(4);
        iGui.listBox1.items[7].label.text = GetHighscoreString(5);
        iGui.listBox1.items[8].label.text = GetHighscoreString(6);
        iGui.listBox1.items[9].label.text = GetHighscoreString(7);
        iGui.listBox1.items[10].label.text = GetHighscoreString(8);
        iGui.listBox1.items[11].label.text = GetHighscoreString(9);

        iGui.listBox1.enabled = visible;
    }

    void OnGUI()
    {
        if (_showNewHighscoreScreen)
        {
            // Centres a 400 by 150 box using integer division; a 1025-pixel-wide screen gives x =
            // 312.
            float x = Screen.width / 2 - 200;
            float y = Screen.height / 2 - 75;

            GUI.Box(new Rect(x, y, 400, 150), string.Empty, Style);

            GUI.Label(new Rect(x + 113, y + 15, 400, 20), "NEW HIGHSCORE", HeaderTextStyle);
            Username = GUI.TextField(new Rect(x + 10, y + 50, 380, 20), Username, TextField);
            
            if (GUI.Button(new Rect(x + 90, y + 97, 175, 37), "OK", HeaderTextStyle))
            {
                float score = PlayerPrefs.GetFloat("Score", 0);
                HighscoreController.AddHighScore(new HighScore(score, Username));
                // Resetting Score to 0 means Start's score > 0 check fails next time, so the
                // dialog does not reappear.
                PlayerPrefs.SetFloat("Score", 0);
                PlayerPrefs.Save();
                _showNewHighscoreScreen = false;
                _iGuiPanel.enabled = true;
                LoadHighscoresIntoListbox(true);
            }

            if (GUI.Button(new Rect(x + 250, y + 97, 175, 37), "CANCEL", HeaderTextStyle))
            {
                LoadHighscoresIntoListbox(true);
                PlayerPrefs.SetFloat("Score", 0);
                PlayerPrefs.Save();
                _showNewHighscoreScreen = false;
                _iGuiPanel.enabled = true;
                LoadHighscoresIntoListbox(true);
            }
        }
    }

    private string GetHighscoreString(int number)
    {
        var highscores = HighscoreController.GetHighScores();
        if (highscores.Count > number)
        {
            var highScore = highscores[number];
            // A score below 8 shows only the name; otherwise the row reads like "120.5 - abc".
            if (highScore.Score < 8)
            {
                return highScore.UserName;
            }
            else
            {
                return highScore.Score + " - " + highScore.UserName;
            }
        }
        return string.Empty;
    }
}
