/*
 * Animates a found item, then hides it: it joins the player's foundobjects on Start and leaves
 * them on destroy, while Disable removes the same-named entry from the player's items and
 * foundobjects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FoundObject : MonoBehaviour
{
    private float t;
    void Start()
    {
        Player.player.foundobjects.Add(gameObject);
        gameObject.transform.SetAsLastSibling();
    }

    private void OnDestroy()
    {
        Player.player.foundobjects.Remove(gameObject);
    }

    void Update()
    {
        // With t rising 0.9 per second, scale grows 1 to 1.5 by t 0.2, wobbles by 0.1 through 1.5
        // sine cycles until 0.7, then shrinks to 0 while spinning 1440 degrees per second.
        t+=Time.deltaTime*0.9f;
        float amount=0;
        if(t<0.2f)
        {
            amount=0.5f*t/0.2f+1;
        }
        else if(t<0.7f)
        {
            amount=0.1f*Mathf.Sin((t-0.2f)/0.5f*3*Mathf.PI)+1.5f;
        }
        else if(t<1f)
        {
            amount=1.5f*(1-t)/0.3f;
            transform.eulerAngles-=Vector3.forward*Time.deltaTime*720*2;
        }
        else
        {
            Disable();
        }
        transform.localScale=new Vector2(amount,amount);
    }

    void Disable()
    {
        GameObject item=Player.player.items.Find((GameObject o)=>{return o.name==gameObject.name;});
        if(item!=null)
        {
            Player.player.items.Remove(item);
        }
        if(item!=null)
        {
            Player.player.foundobjects.Remove(item);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivation from anywhere runs the same list removal.
    /// </summary>
    private void OnDisable()
    {
        Disable();
    }
}
