using UnityEngine;

public class Wrong : MonoBehaviour
{
    private CanvasGroup cg;

    // Start is called before the first frame update
    void Start()
    {
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0.0f;
    }

    private float t = 0.0f;

    // Update is called once per frame
    void Update()
    {
        // Lasts about 0.67 s. Alpha follows sin(tπ)·2, which is at least 1 for t between 1/6 and
        // 5/6, while the scale grows from 0 to 1.
        t += Time.deltaTime * 1.5f;

        if (t >= 1.0f)
        {
            t = 1.0f;

            Destroy(this.gameObject);
        }

        cg.alpha = Mathf.Sin(t * Mathf.PI) * 2.0f;

        transform.localScale = new Vector2(t, t);
    }
}
