/*
 * Builds the level selection screen from the maps array and puts each level into one of two
 * scrolling lists: the names in mapsTop go to the top list and all others go to the main list. The
 * selected slot is kept in Player.player.activeSlot and the scroll offset in
 * Player.player.mapPosition, so reopening the screen restores both. The arrow buttons slide the
 * main content one slot at a time, and the play buttons open a mode dialog or a message saying
 * more stars are needed. Every scene change first starts the fader and then loads after a one
 * second delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Map : UIElement
{
	GameObject list, list_top;
	Text about, stars, score;
	/// <summary>
	/// Set in Start so other windows can reach the current map screen.
	/// </summary>
	public static Map wnd;
	public string[] maps, mapsTop;

	GameObject content;
	/// <summary>
	/// This is the distance one arrow press scrolls, and it also sets the speed: MoveUpdate covers
	/// 450 units at 1800 units per second, which takes about 0.25 s.
	/// </summary>
	float slotSize = 450f;
	/// <summary>
	/// True while MoveUpdate is sliding the content, and Update does not snap the list during that
	/// time.
	/// </summary>
	bool moving;
	Button left, right;
	List<GameObject> slots;
	GameObject star;
	GameObject shopbutton;
	bool fullversion;
	GameObject emptyslot;

	void Start ()
	{
		if (MusicManager.manager != null)
		{
			MusicManager.manager.PlayMusic("menu");
		}
		Player.player.pause = false;
		// The hidden template that PopulateList clones for each level slot.
		emptyslot = transform.Find("slot").gameObject;
		emptyslot.SetActive(false);

		// The first visit to the map records "gamestart", so from then on Menu's play button comes
		// straight here instead of going to the intro.
		if (!Player.player.settings.Contains("gamestart"))
		{
			Player.player.settings.Add("gamestart");
			Player.player.Save();
		}

		star = transform.Find("star").gameObject;
		star.SetActive(false);

		wnd = this;
		list = transform.Find("list").gameObject;
		list_top = transform.Find("list_top").gameObject;
		stars = transform.Find("top/count").GetComponent<Text>();
		score = transform.Find("score/count").GetComponent<Text>();
		score.text = Player.player.score.ToString();

		about = transform.Find("about/text").GetComponent<Text>();
		// PopulateList fills slots and content, which the arrow handlers and Update rely on.
		PopulateList();
		UpdateStars();

		left = transform.Find("left").GetComponent<Button>();
		left.onClick.AddListener(
			() =>
			{
				AudioManager.Sfx("btn");
				// Moving content to the right shows earlier slots, so the selection index goes
				// down and stops at 0.
				MoveContent(Vector3.right);
				foreach (GameObject a in slots)
				{
					a.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.01f);
				}
				Player.player.activeSlot--;
				if (Player.player.activeSlot < 0)
					Player.player.activeSlot = 0;
				slots[Player.player.activeSlot].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6156863f);
			});

		right = transform.Find("right").GetComponent<Button>();
		right.onClick.AddListener(
			() =>
			{
				AudioManager.Sfx("btn");
				MoveContent(Vector3.left);
				
				foreach (GameObject a in slots)
				{
					a.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.01f);
				}
				Player.player.activeSlot++;
				// The index stops at the last slot, so it stays valid for slots[].
				if (Player.player.activeSlot > slots.Count - 1)
					Player.player.activeSlot = slots.Count - 1;
				slots[Player.player.activeSlot].GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6156863f);
			});

		Button close = transform.Find("close").GetComponent<Button>();
		close.onClick.AddListener(() =>
		{
			AudioManager.Sfx("btn");
			Fader.fader.fadein = true;
			// Turning off the button stops a second click from queuing another delayed scene load.
			transform.Find("close").GetComponent<Button>().interactable = false;
			StartCoroutine(waitThenCallback(1f, () =>
					{
					SceneManager.LoadScene("menu");
					}));
		});

		fullversion = Settings.settings.fullversion;
		shopbutton = transform.Find("shopbutton").gameObject;
		shopbutton.SetActive(false);
	}

	void MoveContent(Vector3 v)
	{
		StartCoroutine(MoveUpdate(v));
	}

	/// <summary>
	/// t counts the distance travelled, and each frame adds the same step it applies to the
	/// position. The loop therefore ends once about slotSize has been covered, and the last frame
	/// can overshoot a little. Each step is also stored in mapPosition so PopulateList can restore
	/// it.
	/// </summary>
	IEnumerator MoveUpdate(Vector3 v)
	{
		float t = 0;
		moving = false;

		while (t < slotSize)
		{
			t += Time.deltaTime * slotSize * 4f;
			moving = true;

			if (content != null)
			{
				Vector3 localPos = content.transform.localPosition;
				localPos += v * slotSize * Time.deltaTime * 4f;
				content.transform.localPosition = localPos;
				Player.player.mapPosition = localPos;
			}

			yield return new WaitForFixedUpdate();
		}
		moving = false;
	}

	/// <summary>
	/// Flies the star from where it is to v in a straight line over about one second. It bows
	/// sideways along the way and spins at 360 degrees per second, then returns to its start,
	/// hides, runs fnc and clears moving.
	/// </summary>
	IEnumerator MoveStar(Vector3 v, UnityEngine.Events.UnityAction fnc)
	{
		float t = 0;
		Vector3 defaultPos = star.transform.position;
		star.SetActive(true);
		// Random.Range over ints gives 0 to 99, so 49 out of 100 values bow the path to the left.
		bool lr = Random.Range(0, 100) > 50;

		while (t < 1)
		{
			t += Time.deltaTime;

			Vector3 localPos = v * slotSize * Time.deltaTime * 4f;

			// The sideways offset is zero at both ends and largest at t = 0.5, where it equals
			// 0.005 of the distance between defaultPos and localPos.
			float tt = Mathf.Sin(t * Mathf.PI) * (defaultPos - localPos).magnitude * 0.005f;

			star.transform.position = (v - defaultPos) * t + defaultPos + (lr ? Vector3.left * tt : Vector3.right * tt);
			star.transform.eulerAngles -= Vector3.forward * Time.deltaTime * 360f;

			yield return new WaitForFixedUpdate();
		}
		star.transform.position = defaultPos;
		star.SetActive(false);
		fnc();
		moving = false;
	}

	void UpdateStars()
	{
		stars.text = Player.player.stars.ToString();
	}

	/// <summary>
	/// Checks for an exact string match against every name in mapsTop.
	/// </summary>
	bool IsTopLocation(string lvl)
	{
		foreach (string a in mapsTop)
		{
			if (lvl == a)
				return true;
		}

		return false;
	}

	void PopulateList()
	{
		slots = new List<GameObject>();

		content = list.transform.Find("viewport/content").gameObject;
		Transform content_top = list_top.transform.Find("viewport/content");

		// Only a nonzero selection restores the saved scroll position, so slot 0 keeps the
		// content's default position.
		if (Player.player.activeSlot != 0)
		{
			content.transform.localPosition = Player.player.mapPosition;
		}
		// Delete all children
		foreach (Transform a in content.transform)
		{
			Destroy(a.gameObject);
		}

		int i = 0;

		foreach (string lvlName in maps)
		{
			// When no preview texture exists, spr stays null and the slot keeps the template's
			// image.
			Texture2D tex = Resources.Load("scenes/" + lvlName) as Texture2D;
			GameObject slot = Instantiate(emptyslot);

			Sprite spr = null;
			if (tex)
			{
				GameObject preview = slot.transform.Find("preview").gameObject;
				spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
				preview.GetComponent<Image>().sprite = spr;
			}

			// Top locations still go into slots and still advance i, so slot indices follow the
			// order of maps and not the list they are shown in.
			if (!IsTopLocation(lvlName))
			{
				slot.transform.SetParent(content.transform);
			}
			else
			{
				slot.transform.SetParent(content_top);
			}

			slot.transform.localScale = emptyslot.transform.localScale;

			slot.SetActive(true);
			Button b = slot.transform.Find("play").GetComponent<Button>();
			Button selection = slot.transform.Find("selection").GetComponent<Button>();
			GameObject padlock = slot.transform.Find("lock").gameObject;
			slots.Add(selection.gameObject);

			Player.player.NewLevel(lvlName, 0);
			if (Player.player.difficulty == -1)
			{
				Player.player.UnlockLevel(lvlName);
				Player.player.NewLevel(lvlName, 0);
			}

			// Integer division puts levels in groups of four that share one threshold: indices 0
			// to 3 need 0 stars, 4 to 7 need 4 and 8 to 11 need 8, so with 3 stars the level at
			// index 6 is locked.
			padlock.SetActive(Player.player.stars < (i / 4) * 4);

			// Only the slot at activeSlot keeps the template's highlight, and the rest are set to
			// a nearly invisible black.
			if (i != Player.player.activeSlot)
			{
				selection.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.01f);
			}

			// This is a fresh copy for each pass of the loop, because a lambda that captured i
			// would see its final value.
			int id = i;

			selection.onClick.AddListener(
				delegate
				{
					AudioManager.Sfx("btn");
					foreach (GameObject g in slots)
					{
						g.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.01f);
					}

					Player.player.activeSlot = id;
					selection.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.6156863f);

					about.text = LocalizedString.Localize("scene_" + lvlName + "_desc");
				}
			);

			slot.transform.Find("name").GetComponent<Text>().text = LocalizedString.Localize("scene_" + lvlName + "_name");

			b.onClick.AddListener(delegate
					{
						AudioManager.Sfx("btn");
						if (padlock.activeSelf)
						{
							MessageBox.wnd.Show("morestars", false, null, null);
						}
						else
						{
							// Once a mode is chosen, the fader starts and one of track1 to track3
							// plays. After one second the level is unlocked, set up with the
							// chosen difficulty and loaded by its scene name.
							SelectGameMode.wnd.Show("scene_" + lvlName + "_name", spr, (int _difficulty) =>
									{
									Fader.fader.fadein = true;
									
									
									if (MusicManager.manager != null)
									{
									MusicManager.manager.PlayMusic("track"+Random.Range(1,4));
									}
									
									
									StartCoroutine(waitThenCallback(1f, () =>
										{
										Player.player.UnlockLevel(lvlName);
										// Mode 3 from the dialog is stored as difficulty 4.
										if (_difficulty == 3)
											_difficulty = 4;
										Player.player.NewLevel(lvlName, _difficulty);
										HiddenObjectScene.ho = null; // Fix for null reference clicks

										SceneManager.LoadScene(lvlName);
										}));
									}
									); 

						}
					});
			i++;
		}

		var size = content.GetComponent<RectTransform>().sizeDelta;
		content.GetComponent<RectTransform>().sizeDelta = size;
	}

	IEnumerator waitThenCallback(float time, UnityEngine.Events.UnityAction callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	void Update()
	{
		if (!Input.GetMouseButton(0) && !moving)
		{
			Snap(list, slotSize);
		}

		// The left arrow is hidden while content is within 100 units of its start.
		if (content.transform.localPosition.x >= -100)
			left.gameObject.SetActive(false);
		else
			left.gameObject.SetActive(true);

		// The right arrow is hidden at or beyond -450 × 18 = -8100 units.
		if (content.transform.localPosition.x <= -slotSize * 18)
			right.gameObject.SetActive(false);
		else
			right.gameObject.SetActive(true);
	}
}
