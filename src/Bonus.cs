/*
 * Flies a bonus sprite to the target given by SetTargetPosition, then plays a sound once, shrinks
 * it away and adds its amount to the player's score and gamescore.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    private Vector3 pos;
    private int amount;
    private float scale;
    private bool finished;
    void Start()
    {
        scale=1.5f;
        finished=false;
        transform.localScale=new Vector2(scale,scale);
    }

    public void SetTargetPosition(Vector3 tpos, int tamount)
    {
        pos=tpos;
        amount=tamount;
    }

    void Update()
    {
        float d=(pos-transform.position).magnitude;
        if(d>5)
        {
            // Speed scales with screen height, 750 units per second at 1080 pixels, and is clamped
            // so it never overshoots the target.
            float step=Time.deltaTime*500*Camera.main.pixelHeight/1080*1.5f;
            if(step>d)
            {
                step=d;
            }
            transform.position+=(pos-transform.position).normalized*step;
        }
        else
        {
            if(finished==false)
            {
                AudioManager.Sfx("bonus");
                finished=true;
            }
            // Shrinking from 1.5 at 2 per second takes about 0.75 seconds; finished keeps the
            // sound to a single play.
            scale-=Time.deltaTime*2;
            transform.localScale=new Vector2(scale,scale);
            if(scale<0.01f)
            {
                Destroy(gameObject);
                Player.player.score+=amount;
                Player.player.gamescore+=amount;
            }
        }
    }
}
