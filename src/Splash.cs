/*
 * Shows up to two splash images from streaming assets, each fading in, holding and fading out over
 * three seconds. LoadNextSplash loads splash0.jpg and then splash1.jpg, and Update runs the
 * brightness curve for each. Once a file is missing or the last image ends, the object hides, the
 * fader alpha is set to 1 and Settings.settings.menuVisited is set. When menuVisited is already
 * set, the object hides as soon as the next image arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.IO;

public class Splash : MonoBehaviour
{
    Image splash;
    float t = 0;
    int splashid = 0;
    
    public IEnumerator LoadSprite(string filename, UnityAction<Sprite> fnc) 
    {
        Texture texture = null;
        Sprite sprite = null;
        string filepath = Path.Combine(Application.streamingAssetsPath, filename);
        string url = "file://" + filepath;
        var localFile = new WWW(url);
        // Execution resumes only after the request finishes, so the texture can be read.
        yield return localFile;
        texture = localFile.texture;
        // A missing or unreadable file gives a null sprite, which the callback treats as the end
        // of the splash sequence.
        if (localFile != null && localFile.texture != null) {
            sprite = Sprite.Create(texture as Texture2D, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        
        if (fnc != null) {
            fnc(sprite);
        }
    }
    
    void Start()
    {
        splash = gameObject.GetComponent<Image>();
        // The image starts black until the first sprite arrives.
        splash.color = new Color(0, 0, 0);
        splashid = 0;
        t = 0f;
        
        LoadNextSplash();
        
    }
    void LoadNextSplash()
    {
        StartCoroutine(LoadSprite("splash" + splashid.ToString() + ".jpg", (sprite) => {
            splash.sprite = sprite;
            t = 0;
            if (sprite == null) {
                gameObject.SetActive(false);
                Fader.fader.cg.alpha = 1;
                Settings.settings.menuVisited = true;
            }
            if (Settings.settings.menuVisited) {
                gameObject.SetActive(false);
            }
        }));
    }
    void Update()
    {
        // Update does nothing until a sprite has loaded.
        if (splash.sprite != null) {
            var ot = t;
            t += Time.deltaTime;
            float x = 1f;
            // Brightness rises from 0 to 1 over the first second and holds until second 2. It then
            // falls as 3 - t; for example, t = 2.5 gives 0.5.
            if (t < 1) x = t;
            if (t > 2f) x = 3f - t;
            
            // The switch fires only on the frame t crosses 3, so each image advances once.
            if (ot < 3f && t >= 3f) {
                x = 0f;
                t = 0;
                splash.sprite = null;
                splashid += 1;
                if (splashid < 2) 
                    LoadNextSplash();
                else {
                    gameObject.SetActive(false);
                    Fader.fader.cg.alpha = 1;
                    Settings.settings.menuVisited = true;
                }
            }
            splash.color = new Color(x, x, x);
        }
    }} // Splash
