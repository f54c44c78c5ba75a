/*
 * Helpers for scrolled UI panels: delayed callbacks, converting a RectTransform to a screen
 * rectangle, and snapping a panel's "viewport/content" child onto a cell grid. Snap moves the
 * content a frame's step of 200 units per second toward the nearest cell and returns that cell's
 * index, so it has to be called on repeated frames to arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIElement : MonoBehaviour
{
    public UnityAction callback;
    public List<UIWindow> windows;

    public bool snapMoving;

    public void Start()
    {
    }

    public UnityAction waitCallback;

    private IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction cback)
    {
        yield return new WaitForSeconds(time);

        if(cback != null)
            cback();
    }

    public void DoCallback()
    {
        // Runs waitCallback after a 0.01 second delay rather than at once, and skips it if it is
        // null.
        StartCoroutine(waitThenCallback(0.01f, waitCallback));
    }

    public static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        // Screen y is flipped to a top-left origin, then the pivot offset moves the corner to the
        // top left.
        Rect rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
        rect.x -= (transform.pivot.x * size.x);
        rect.y -= ((1.0f - transform.pivot.y) * size.y);
        return rect;
    }

    public bool CanSnap()
    {
        // Snapping is allowed while the left button is up, or while the message box is shown even
        // if the button is held.
        if (!Input.GetMouseButton(0) || (MessageBox.wnd != null && MessageBox.wnd.gameObject.activeSelf))
            return true;

        return false;
    }

    public int Snap(GameObject panel, float dy, bool horizontal = false, bool disableScale = false)
    {
        snapMoving = false;

        if (panel.transform.Find("viewport") == null)
            return 0;

        if (!horizontal)
        {
            // Cell size scales with screen width against a 1920 reference, and disableScale drops
            // that factor.
            float mCellSize = dy * Camera.main.pixelWidth / 1920.0f * this.transform.localScale.y;

            if (disableScale)
                mCellSize = dy * this.transform.localScale.y;

            float y = panel.transform.Find("viewport").transform.position.y;
            GameObject obj = panel.transform.Find("viewport/content").gameObject;

            Vector3 p = obj.transform.position;
            Vector3 pos = p;

            int k = (int)((pos.y - y) / mCellSize);

            // Rounds to the nearest cell: an offset of 2.6 cells truncates to 2, and the 0.6
            // remainder raises it to 3.
            if ((pos.y - y) / mCellSize - k > 0.5f)
                k++;

            pos.y = mCellSize * k + y;

            if (p.y > pos.y)
            {
                p.y -= Time.deltaTime * 200.0f;

                if (p.y < pos.y)
                    p.y = pos.y;
            }
            else
                if (p.y < pos.y)
            {
                p.y += Time.deltaTime * 200.0f;

                if (p.y > pos.y)
                    p.y = pos.y;
            }

            obj.transform.position = p;

            return k;
        }
        else
        {
            int mCellSize = (int)(dy * Camera.main.pixelHeight / 1080.0f);

            float x = panel.transform.Find("viewport").transform.position.x;
            GameObject obj = panel.transform.Find("viewport/content").gameObject;

            Vector3 p = obj.transform.position;
            Vector3 pos = p;

            int k = (int)((pos.x - x) / mCellSize);

            // Here rounding only acts on negative offsets: -2.6 truncates to -2 and the -0.6
            // remainder makes it -3, while +2.6 stays 2.
            if ((pos.x - x) / mCellSize - k < -0.5f)
                k--;

            pos.x = mCellSize * k + x;

            if (p.x > pos.x)
            {
                p.x -= Time.deltaTime * 200.0f;

                if (p.x < pos.x)
                    p.x = pos.x;
            }
            else
                if (p.x < pos.x)
                {
                    p.x += Time.deltaTime * 200.0f;

                    if (p.x > pos.x)
                        p.x = pos.x;
                }

            obj.transform.position = p;

            return k;
        }
    }
}
