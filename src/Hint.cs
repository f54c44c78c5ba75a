/*
 * Shows a spinning image that fades in over its first 0.5 s, stays opaque, fades out over its last
 * second, and destroys itself at maxTime seconds. Example: with maxTime 4, t = 3.5 gives alpha
 * 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hint : MonoBehaviour {
    public float maxTime = 4;
    public float speed = 360;

    private Image img;
    private float t;

    // Use this for initialization
    void Start() {
        img = GetComponent<Image>();
        t = 0;
        img.color = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    void Update() {
        t += Time.deltaTime;
        float alpha = 1;
        if (t < 0.5f)
            alpha = t / 0.5f;
        else if (t > maxTime - 1f)
            alpha = (maxTime - t);
        if (t > maxTime) {
            t = maxTime;
            Destroy(gameObject);
        }

        // Spins clockwise at speed degrees per second.
        transform.eulerAngles -= Vector3.forward * Time.deltaTime * speed;
        img.color = new Color(1, 1, 1, alpha);
    }
}
