/*
 * Drives the UI. Awake finds the named child texts and panels, so those children must exist.
 * Setters show or hide the panels and update the time and score. Score changes and floating popups
 * are animated by a coroutine that grows a Text's scale to a maximum and then shrinks it back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Settings for one pop animation; as a struct, each coroutine gets its own copy.
    /// </summary>
    private struct TextPopObject
    {
        public Text Text;
        public Vector2 FadePos;
        public float StartScale;
        public float MaxScale;
        public float NormalScale;
        public float PopSpeed;
    }

    public Text TextPopPrefab;
    private Text _timeText;
    private Text _scoreText;
    private RectTransform _mainMenu;
    private RectTransform _gameOver;
    private Text _gameOverScoreText;

    private void Awake()
    {
        _timeText = transform.FindChild("TimeText").GetComponent<Text>();
        _scoreText = transform.FindChild("ScoreText").GetComponent<Text>();
        _mainMenu = transform.FindChild("MainMenuPanel").GetComponent<RectTransform>();
        _gameOver = transform.FindChild("GameOverPanel").GetComponent<RectTransform>();
        _gameOverScoreText = _gameOver.transform.FindChild("GameOverScoreText").GetComponent<Text>();
    }

    public void SetScoreTextActive(bool active)
    {
        _scoreText.gameObject.SetActive(active);
    }


    public void SetMainMenuActive(bool active)
    {
        _mainMenu.gameObject.SetActive(active);
    }

    public void SetGameOverActive(bool active)
    {
        _gameOver.gameObject.SetActive(active);
    }

    public void SetGameOverScore(int score)
    {
        _gameOverScoreText.text = score.ToString();
    }

    public void SetTime(float time)
    {
        // Shows one decimal place, e.g. 12.34 becomes "Time: 12.3".
        _timeText.text = "Time: " + string.Format("{0:0.0}", time);
    }

    public void SetScore(int score)
    {
        _scoreText.text = score.ToString();
        PopText(_scoreText);
    }

    public void PopText(string text, Vector2 pos)
    {
        PopText(text, pos, pos);
    }

    /// <summary>
    /// Pops from the Text's current scale. Each call starts a separate coroutine, so overlapping
    /// pops on the same Text each add their step every frame.
    /// </summary>
    public void PopText(Text text)
    {
        TextPopObject tpo = new TextPopObject();
        tpo.Text = text;
        tpo.StartScale = 1.0f;
        tpo.MaxScale = 1.2f;
        tpo.NormalScale = 1.0f;
        tpo.PopSpeed = 5;
        StartCoroutine(Pop(tpo));
    }

    /// <summary>
    /// Spawns a copy of TextPopPrefab under this object at pos, shrinks it to half size, pops it up
    /// to 1.2 and settles it near 1.
    /// </summary>
    public void PopText(string text, Vector2 pos, Vector2 fadePos)
    {
        var go = Instantiate(TextPopPrefab, pos, Quaternion.identity) as Text;
        go.rectTransform.SetParent(transform);
        go.text = text;
        TextPopObject tpo;
        tpo.Text = go;
        tpo.FadePos = fadePos;
        tpo.StartScale = 0.5f;
        tpo.MaxScale = 1.2f;
        tpo.NormalScale = 1.0f;
        tpo.PopSpeed = 5;
        go.transform.localScale = Vector2.one * tpo.StartScale;
        StartCoroutine(Pop(tpo));
    }

    private IEnumerator Pop(TextPopObject textObject)
    {
        // Grows by PopSpeed per second until x reaches MaxScale; at speed 5, going from 1.0 to 1.2
        // takes about 0.04 s. The x axis alone decides both loops.
        while (textObject.Text.transform.localScale.x < textObject.MaxScale)
        {
            Vector2 newScale = textObject.Text.transform.localScale;
            newScale.x += (Time.deltaTime * textObject.PopSpeed);
            newScale.y += (Time.deltaTime * textObject.PopSpeed);
            textObject.Text.transform.localScale = newScale;

            yield return null;
        }

        // Steps are not clamped, so the scale stops at the first value at or below NormalScale and
        // can end slightly under it.
        while (textObject.Text.transform.localScale.x > textObject.NormalScale)
        {
            Vector2 newScale = textObject.Text.transform.localScale;
            newScale.x -= (Time.deltaTime * textObject.PopSpeed);
            newScale.y -= (Time.deltaTime * textObject.PopSpeed);
            textObject.Text.transform.localScale = newScale;

            yield return null;
        }
    }
}
