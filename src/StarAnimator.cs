/*
 * Grows an image from nothing to full size and opacity over its first second, then keeps it there.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarAnimator : MonoBehaviour
{
    float t = 0;
    
    void Start()
    {}
    
    void Update()
    {
        t += Time.deltaTime;
        // For example, after half a second the scale and alpha are both 0.5.
        float x = t;
        if (x > 1f) x = 1f;
        transform.localScale = new Vector2(x, x);
        GetComponent<Image>().color = new Color(1f, 1f, 1f, x);
    }} // StarAnimator
