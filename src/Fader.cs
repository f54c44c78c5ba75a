/*
 * Fade overlay: while fadein is false it fades out at one unit per second and stops catching input
 * at zero; when true it blocks input at once and reaches full opacity within a second.
 */
using UnityEngine;

public class Fader : MonoBehaviour
{
    public static Fader fader;
    public bool fadein;
    public CanvasGroup cg;

    void Awake()
    {
        fader=this;
    }

    void Start()
    {
        cg=GetComponent<CanvasGroup>();
    }
    void Update()
    {
        if(!fadein)
        {
            cg.alpha-=Time.deltaTime;
            if(cg.alpha<=0)
            {
                cg.alpha=0;
                cg.blocksRaycasts=false;
                cg.interactable=false;
            }
        }
        else
        {
            cg.blocksRaycasts=true;
            cg.interactable=true;
            cg.alpha+=Time.deltaTime;
            if(cg.alpha>1)
            {
                cg.alpha=1;
            }
        }
    }
}
