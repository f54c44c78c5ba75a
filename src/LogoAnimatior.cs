/*
 * Loads logo.png from the streaming assets folder into a sprite for this object's Image, then
 * makes the object gently pulse in size every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LogoAnimatior : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		StartCoroutine(LoadSprite());
	}
	
	public IEnumerator LoadSprite()
	{
		string url;
		Texture texture = null;
		string source_path = System.IO.Path.Combine(Application.streamingAssetsPath, "logo.png");
		url = "file://" + source_path;
	
		WWW localFile = new WWW(url);
		yield return localFile;
		texture = localFile.texture;

		if(localFile != null && localFile.texture != null)
			GetComponent<Image>().sprite = Sprite.Create(texture as Texture2D, new Rect(0, 0, texture.width, texture.height), new Vector2());
	}	

	// Update is called once per frame
	void Update()
	{
		// The scale swings between 0.97 and 1.03 and repeats every pi seconds; at a fixedTime of
		// about 0.785 the sine is 1, so the scale is 1.03.
		float f = Mathf.Sin(Time.fixedTime * 2.0f) * 0.03f + 1.0f;
		transform.localScale = new Vector3(f, f, f);
	}
}
