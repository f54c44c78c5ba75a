/*
 * Runs a word-search puzzle. Start sizes the grid and word count from the player's difficulty,
 * writes randomly chosen localized words into a character grid across or down, possibly reversed,
 * fills the remaining cells with letters from those words and creates one Text object per cell.
 * Update turns a mouse drag into a selection bar snapped to a row or column and, on release,
 * compares the covered cells with each unfound word's cells. A match removes that word, leaves a
 * colored copy of the bar and passes it to AddBonus. Each placed word is tracked by a dummy
 * GameObject in the player's items until found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Grid cells of one placed word in reading order, its text, and the dummy object standing for it
/// in the player's items.
/// </summary>
class WordLetters
{
    public List<Vector2> pos;
    public string word;
    public GameObject dummy;
}

public class Word : MonoBehaviour
{
    public static Word puzzle;

    /// <summary>
    /// Cell size in local UI units. It is used to lay out the letters and to size both the window
    /// and the selection bar.
    /// </summary>
    private int mCellSize = 50;
    private int mW, mH;
    private int mWordCount;
    /// <summary>
    /// Grid characters in row-major order at index y * mW + x, where '\0' marks a cell no word has
    /// claimed yet.
    /// </summary>
    private List<char> mData;
    /// <summary>
    /// Letter objects in the same row-major order as mData, so one index addresses both.
    /// </summary>
    private List<GameObject> mObjData;
    private List<bool> mWordFound;
    private List<string> mWords;
    /// <summary>
    /// Words not yet found. Found words are removed, and Hint picks among those left.
    /// </summary>
    private List<WordLetters> mWordsPositions;
    public GameObject letter;
    public GameObject selection;
    public GameObject window;

    /// <summary>
    /// Grid cells where the drag began and where it currently ends. A startX of -1 means the press
    /// began outside the grid.
    /// </summary>
    int startX, startY;
    int endX, endY;
    private bool selecting;

    private void Start()
    {
        puzzle = this;

        Player.player.playmode = 0;

        int diff = Player.player.difficulty;

        if (diff < 0)
            diff = 0;

        if (diff > 8)
            diff = 8;
        
        // Difficulty is clamped to 0..8, so difficulty 3 gives 9 words on an 11 by 11 grid. At 8
        // the word count caps at 12 and the grid becomes 16 wide by 15 high.
        mWordCount = 6 + diff;

        if (mWordCount > 12)
            mWordCount = 12;

        mW = 8 + diff;
        mH = 8 + diff;

        if (mW > 20)
            mW = 20;

        if (mH > 15)
            mH = 15;

        letter.SetActive(false);
        selection.SetActive(false);

        mData = new List<char>();

        for (int y = 0; y < mH; y++)
        {
            for (int x = 0; x < mW; x++)
            {
                mData.Add('\0');
            }
        }

        mObjData = new List<GameObject>();

        mWordsPositions = new List<WordLetters>();

        List<string> defaultWords = new List<string>();

        mWords = new List<string>();
        mWordFound = new List<bool>();

        List<char> letters = new List<char>();

        // Scans up to 100 localization keys. Words shorter than the grid width become candidates,
        // and their distinct letters form the filler alphabet.
        for (int w = 0; w < 100; w++)
        {
            string wd = LocalizedString.Localize("puzzle_5_word_" + (w + 1).ToString(), true);
            wd = wd.ToUpper();

            if (wd.Length > 0)
            {
                if (wd.Length < mW)
                {
                    // Stores the key suffix, not the text, and the text is looked up again when
                    // the word is placed.
                    defaultWords.Add("word_" + (w + 1).ToString());

                    for (int l = 0; l < wd.Length; l++)
                        if (!letters.Contains(wd[l]))
                            letters.Add(wd[l]);
                }
            }
        }

        // Caps the attempts at 1000, so fewer than mWordCount words may be placed if placements
        // keep failing.
        int safety = 0;

        while (mWords.Count < mWordCount && safety < 1000)
        {
            safety++;

            int id = Random.Range(0, defaultWords.Count);

            string wd = LocalizedString.Localize("puzzle_5_" + defaultWords[id], true);
            wd = wd.ToUpper();

            int posX = 0, posY = 0, deltaX = 0, deltaY = 0;

            // A key that already names an item in the player's items is skipped, so the dummy
            // added below keeps the same key from being placed twice.
            if (Player.player.items.Find(n => n.name == defaultWords[id]) == null)
            {
                if (FindWordPlacement(wd, out posX, out posY, out deltaX, out deltaY))
                {
                    GameObject dummy = new GameObject();
                    dummy.name = defaultWords[id];
                    Player.player.items.Add(dummy);

                    mWords.Add(wd);
                    mWordFound.Add(false);

                    defaultWords.Remove(wd);

                    WordLetters wl = new WordLetters();
                    wl.pos = new List<Vector2>();
                    wl.word = wd;
                    wl.dummy = dummy;

                    // Writes the letters along the step direction. A letter lands on an already
                    // filled cell only where FindWordPlacement found the same letter there.
                    for (int l = 0; l < wd.Length; l++)
                    {
                        wl.pos.Add(new Vector2(posX, posY));
                        mData[posY * mW + posX] = wd[l];

                        posX += deltaX;
                        posY += deltaY;
                    }

                    mWordsPositions.Add(wl);
                }
            }
        }

        int k = 0;
    
        for (int y = 0; y < mH; y++)
        {
            for (int x = 0; x < mW; x++)
            {
                GameObject obj = Instantiate(letter);
                obj.SetActive(true);
                obj.transform.SetParent(this.transform);
                // Centers the grid on this transform. With mW 8 and cell 50, x runs from -175 to
                // 175, and row 0 sits lowest.
                obj.transform.localPosition = new Vector2(x * mCellSize - mW * mCellSize / 2 + mCellSize / 2, y * mCellSize - mH * mCellSize / 2 + mCellSize / 2);

                Text letterText = obj.GetComponent<Text>();

                // Unclaimed cells get a random letter from the candidate words' alphabet.
                if (mData[k] == '\0')
                    mData[k] = letters[Random.Range(0, letters.Count)];

                letterText.text = mData[k].ToString();
                // Font size scales with screen height against a 1080 reference, giving 47 at 1080
                // pixels.
                letterText.fontSize = 47 * Camera.main.pixelHeight / 1080;
                
                mObjData.Add(obj);

                k++;
            }
        }

        // Leaves 60 units of margin on each side of the grid.
        window.GetComponent<RectTransform>().sizeDelta = new Vector2(mW * mCellSize + 120, mH * mCellSize + 120);
    }

    private IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction callback)
    {
        yield return new WaitForSeconds(time);

        callback();
    }

    /// <summary>
    /// Colors the letters of a random unfound word green, then back to white three seconds later.
    /// </summary>
    public void Hint()
    {
        if (mWordsPositions.Count > 0)
        {
            List<Text> letters = new List<Text>();

            WordLetters wl = mWordsPositions[Random.Range(0, mWordsPositions.Count)];

            foreach (Vector2 i in wl.pos)
            {
                Text letter = mObjData[(int)i.y * mW + (int)i.x].GetComponent<Text>();
                letter.color = Color.green;
                letters.Add(letter);
            }

            StartCoroutine(waitThenCallback(3.0f, () =>
            {
                foreach (Text i in letters)
                    i.color = Color.white;
            }));
        }
    }

    /// <summary>
    /// Tries up to 100 random starts and directions. A position fits when each cell is empty or
    /// already holds the same letter, so words can cross. On success the out values give the first
    /// cell and the per-letter step. The grid itself is not changed here.
    /// </summary>
    private bool FindWordPlacement(string mStr, out int mCellX, out int mCellY, out int mDeltaX, out int mDeltaY)
    {
        int mLength = mStr.Length;

        // Default Values
        mCellX = 0;
        mCellY = 0;
        mDeltaX = 0;
        mDeltaY = 0;

        int safety = 100;

        while (safety-- > 0)
        {
            // Integer Random.Range excludes the upper bound, so this picks 0 or 1.
            if (Random.Range(0, 2) == 0)
            {
                // Either horizontal
                mCellX = Random.Range(0, mW - mLength - 1);
                mCellY = Random.Range(0, mH);

                mDeltaX = 1;
                mDeltaY = 0;
            }
            else
            {
                // Or vertical
                mCellX = Random.Range(0, mW - 1);
                mCellY = Random.Range(0, mH - mLength - 1);

                mDeltaX = 0;
                mDeltaY = 1;
            }

            // Reversing keeps the same cells: the start moves to the far end and the step flips,
            // so the word reads backwards. This happens for 49 of the 100 possible values.
            if (Random.Range(0, 100) > 50)
            {
                // Start from back of word
                mCellX = mCellX + mDeltaX * (mLength - 1);
                mCellY = mCellY + mDeltaY * (mLength - 1);

                mDeltaX = -mDeltaX;
                mDeltaY = -mDeltaY;
            }

            int testX = mCellX;
            int testY = mCellY;

            bool success = true;

            for (int i = 0; i < mLength; i++)
            {
                if (mData[testY * mW + testX] != '\0')
                {
                    if (mData[testY * mW + testX] != mStr[i])
                    {
                        success = false;
                        break;
                    }
                }

                testX += mDeltaX;
                testY += mDeltaY;
            }

            if (success)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps the mouse to a grid cell. The spacing between the first and last letters, divided by mW
    /// - 1 and mH - 1, gives one cell's size. A point more than half a cell outside the grid
    /// returns (-1, -1), and any other point rounds to the nearest cell.
    /// </summary>
    private Vector2 GetPositionFromMouse()
    {
        Vector3 pos1 = mObjData[0].transform.position;
        Vector3 pos2 = mObjData[mObjData.Count-1].transform.position;

        float mulx = (pos2.x - pos1.x) / (mW - 1);
        float muly = (pos2.y - pos1.y) / (mH - 1);

        Vector3 p = Input.mousePosition;

        p = p - pos1;

        float dx = p.x / mulx;
        float dy = p.y / muly;

        // With a spacing of 50, a mouse 120 units right of the first letter gives dx 2.4, which
        // rounds to column 2.
        if (dx > -0.5f && dx < mW - 0.5f && dy > -0.5f && dy < mH - 0.5f)
        {
            if (dx >= mW)
                dx = mW - 1;

            if (dy >= mH)
                dy = mH - 1;

            if (dx < 0)
                dx = 0;

            if (dy < 0)
                dy = 0;

            return new Vector2(Mathf.Floor(dx + 0.5f), Mathf.Floor(dy + 0.5f));
        }
        else
            return new Vector2(-1, -1);
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!selecting)
            {
                Vector2 p = GetPositionFromMouse();

                if (p.x != -1 && p.y != -1)
                {
                    startX = (int)p.x;
                    startY = (int)p.y;

                    endX = startX;
                    endY = startY;
                }
                else
                {
                    startX = -1;
                    startY = -1;
                }
            }

            selecting = true;

            if (startX != -1 && startY != -1)
            {
                selection.SetActive(true);

                Vector2 p = GetPositionFromMouse();

                if (p.x != -1 && p.y != -1)
                {
                    endX = (int)p.x;
                    endY = (int)p.y;
                }

                // The bar snaps to the dominant axis. A drag of 3 columns and 1 row stays on the
                // start row, and a tie also stays horizontal.
                int ex = endX;
                int ey = startY;

                float ang = 0.0f;

                if (Mathf.Abs(endX - startX) < Mathf.Abs(endY - startY))
                {
                    ex = startX;
                    ey = endY;
                    ang = 90.0f;
                }

                Vector2 pos1 = mObjData[startY * mW + startX].transform.position;
                Vector2 pos2 = mObjData[ey * mW + ex].transform.position;
                selection.transform.position = (pos2 - pos1) / 2.0f + pos1;
                selection.transform.eulerAngles = new Vector3(0.0f, 0.0f, ang);

                // Clamped to 1 so a single-cell bar still has a length. The bar spans both centers
                // plus one cell.
                float d = (pos2 - pos1).magnitude;

                if (d < 1)
                    d = 1;

                // Scales the distance by 1080 over the screen height, the inverse of the factor
                // applied to the font size.
                float ds = 1080.0f / Camera.main.pixelHeight;

                selection.GetComponent<RectTransform>().sizeDelta = new Vector2(d * ds + mCellSize, mCellSize);
            }
        }
        else
        {
            // On release, the selection is rebuilt with the same dominant-axis rule as the bar, so
            // the cells checked match what was shown.
            if (startX != -1 && endX != -1)
            {
                int ex = endX;
                int ey = startY;

                // Counts both ends: start column 2 and end column 5 give 4 cells with a step of
                // +1.
                int selectedCount = Mathf.Abs(ex - startX) + 1;
                int dx = ex > startX ? 1 : -1;
                int dy = 0;

                if (Mathf.Abs(endX - startX) < Mathf.Abs(endY - startY))
                {
                    ex = startX;
                    ey = endY;
                    selectedCount = Mathf.Abs(ey - startY) + 1;
                    dx = 0;
                    dy = ey > startY ? 1 : -1;
                }

                if (selectedCount > 0)
                {
                    foreach (WordLetters wl in mWordsPositions)
                    {
                        int x = startX;
                        int y = startY;

                        // Cells are compared as a set, so a drag in either direction matches a
                        // word. The count equals selectedCount only when the selection covers
                        // exactly that word's cells.
                        if (wl.pos.Count == selectedCount)
                        {
                            int count = 0;

                            for (int k = 0; k < selectedCount; k++)
                            {
                                foreach (Vector2 p in wl.pos)
                                {
                                    if (p.x == x && p.y == y)
                                        count++;
                                }

                                x += dx;
                                y += dy;
                            }

                            if (count == selectedCount)
                            {
                                Player.player.items.Remove(wl.dummy);
                                Destroy(wl.dummy);

                                // The break below stops the foreach right after this removal, so
                                // enumeration does not continue over the changed list.
                                mWordsPositions.Remove(wl);

                                // A copy of the bar stays as the found-word highlight, while the
                                // live bar is hidden below and reused for the next drag.
                                GameObject obj = Instantiate(selection);
                                obj.transform.SetParent(selection.transform.parent);
                                obj.transform.position = selection.transform.position;
                                obj.transform.localScale = selection.transform.localScale;
                                obj.transform.eulerAngles = selection.transform.eulerAngles;

                                RectTransform barRect = selection.GetComponent<RectTransform>();
                                RectTransform copyRect = obj.GetComponent<RectTransform>();
                                copyRect.sizeDelta = barRect.sizeDelta;

                                List<Color> colors = new List<Color>();

                                float a = 0.3f;
                                colors.Add(new Color(1.0f, 0.0f, 0.0f, a));
                                colors.Add(new Color(1.0f, 0.0f, 1.0f, a));
                                colors.Add(new Color(0.0f, 0.0f, 1.0f, a));
                                colors.Add(new Color(1.0f, 1.0f, 0.0f, a));
                                colors.Add(new Color(0.0f, 1.0f, 1.0f, a));
                                colors.Add(new Color(0.0f, 0.0f, 1.0f, a));

                                obj.GetComponent<Image>().color = colors[Random.Range(0, colors.Count)];

                                // First sibling is drawn before its siblings, so the copy sits
                                // behind them.
                                obj.transform.SetAsFirstSibling();

                                HOInterface.gui.AddBonus(obj, 100);

                                AudioManager.Sfx("found");

                                break;
                            }
                        }
                    }
                }
            }

            // Reset on every release, so the next press starts a new selection.
            startX = -1;
            startY = -1;

            selecting = false;

            selection.SetActive(false);
        }
    }
}
