/*
 * Scrolls a wrapping cloud band: the first Clouds instance becomes the static one and clones
 * itself one width to the left as a child, and Update slides it right by t of its width, so the
 * clone covers the gap when t resets.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    public static Clouds clouds;
    public float speed=1;
    private Vector3 pos;
    private float t;
    private float width;
    void Start()
    {
        if(clouds==null)
        {
            clouds=this;
        }
        else
        {
            return;
        }
        pos=transform.position;
        t=0;
        // Calling Update here sets width before the clone is placed; the clone's Start and Update
        // return early because clouds is already set.
        Update();
        GameObject copy=Instantiate(gameObject);
        copy.transform.position=transform.position+Vector3.left*width;
        copy.transform.SetParent(transform);
        copy.transform.localScale=Vector2.one;
        
    }

    void Update()
    {
        if(clouds!=this)
        {
            return;
        }
        if(GetComponent<SpriteRenderer>()!=null)
        {
            width=GetComponent<SpriteRenderer>().bounds.size.x;
        }
        if(GetComponent<UnityEngine.UI.Image>()!=null)
        {
            width=1920*Camera.main.pixelHeight/1080;
        }
        // At speed 1, one full cycle takes 50 seconds.
        t+=Time.deltaTime*0.02f*speed;
        if(t>=1)
        {
            t=0;
        }
        transform.position=pos+Vector3.right*t*width;
    }
}
