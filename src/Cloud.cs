/*
 * Drifts a cloud along offset at a random speed from 10 to 30, and once it passes 1.3 screen
 * heights moves it to its start minus twice its travel, so it re-enters from behind.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Cloud : MonoBehaviour 
{
    public Vector3 offset=new Vector3(1,1);
    private float speed=1;
    private Vector3 defaultPos;

    void Start()
    {
        defaultPos=transform.localPosition;
        speed=Random.Range(0.5f,1.5f)*20;
    }

    void Update()
    {
        transform.localPosition+=offset*Time.deltaTime*speed;
        if(transform.position.y>Camera.main.pixelHeight*1.3f)
        {
            transform.localPosition-=(transform.localPosition-defaultPos)*3;
        }
    }
}
