/*
 * Modal dialog for choosing a difficulty. Show fills in the text and preview, resets the choice to
 * mode 0 and rewires the OK button so the caller's action receives the chosen index. Both OK and
 * close set the closing flag. Update moves t between 0.8 and 1.0 and maps it to scale and alpha,
 * so the dialog grows in after Show and shrinks out after closing, then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectGameMode : MonoBehaviour
{
    public static SelectGameMode wnd;

    private Button bok;
    public Button[] modes;

    private void Start()
    {
        wnd = this;
        this.gameObject.SetActive(false);

        bok = transform.Find("msgboxok").GetComponent<Button>();
        transform.Find("close").GetComponent<Button>().onClick.AddListener(OK);

        for (int i=0; i<modes.Length; i++)
        {
            // Copied on each iteration so each lambda captures its own index, not the shared loop
            // variable.
            int _difficulty = i;
            modes[i].onClick.AddListener(() =>
            {
                SetDifficulty(_difficulty);
            });
        }
    }

    private void SetDifficulty(int d)
    {
        difficulty = d;

        foreach (Button b in modes)
        {
            b.gameObject.GetComponent<Outline>().enabled = false;
        }

        modes[difficulty].gameObject.GetComponent<Outline>().enabled = true;

        Text mode = transform.Find("desc").GetComponent<Text>();
        // The description key is one-based, so difficulty 0 reads "mode1".
        mode.text = LocalizedString.Localize("mode" + (difficulty + 1).ToString(), false);
    }

    private float t = 0.0f;

    private bool close = false;

    public void Show(string text, Sprite sprite, UnityAction<int> ok = null)
    {
        transform.SetAsLastSibling();

        this.gameObject.SetActive(true);

        transform.Find("text").GetComponent<Text>().text = LocalizedString.Localize(text, false);
        transform.Find("preview").GetComponent<Image>().sprite = sprite;

        SetDifficulty(0);

        close = false;
        t = 0.8f;

        // Listeners are cleared on each Show so callbacks from an earlier Show don't fire again.
        bok.onClick.RemoveAllListeners();
        bok.onClick.AddListener(OK);

        if (ok != null)
        {
            bok.onClick.AddListener(() =>
            {
                ok(difficulty);
            });
        }
        // t of 0.8 gives alpha 0 and scale 0.8, and t of 1.0 gives alpha 1 and full scale.
        this.gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
        transform.localScale = new Vector2(t, t);
    }

    int difficulty = 0;

    private void OK()
    {
        AudioManager.Sfx("btn");
        close = true;
    }

    private void Update()
    {
        if (!close)
        {
            t += Time.deltaTime;

            if (t > 1.0f)
                t = 1.0f;
        }
        else
        {
            t -= Time.deltaTime;

            if (t < 0.8f)
            {
                t = 0.8f;

                this.gameObject.SetActive(false);
            }
        }

        this.gameObject.GetComponent<CanvasGroup>().alpha = (t - 0.8f) / 0.2f;
        transform.localScale = new Vector2(t, t);
    }
}
