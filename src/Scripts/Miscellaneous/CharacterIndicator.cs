/*
 * Shows an indicator image for each AI kart and keeps it placed and sized on screen. Start caches
 * the Image and CharacterIndicatorInfo of each child, gives the first children sprites and
 * character names that match the competitor list, hides the children left over, then starts three
 * endless coroutines. EnableImages turns an indicator on or off from race position and distance
 * gap. ScaleImages shrinks it as the gap grows, and MoveImage slides it sideways by the kart's
 * camera-space x. After Start, indicators are matched to karts by name, not by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterIndicator : MonoBehaviour
{
	/// <summary>
	/// Parallel to indInfo: entry i of each array comes from the same child i.
	/// </summary>
	private Image[] spriteContainers;
	private CharacterIndicatorInfo[] indInfo; 
	/// <summary>
	/// SetCharacterSprites picks entries by fixed index 0 to 7, so the order here must follow its
	/// cases.
	/// </summary>
	public List<Sprite> characterSprites = new List<Sprite>();
	private List<GameObject> currentContainers = new List<GameObject>();
	public Canvas canvas;
	/// <summary>
	/// Full size of an indicator; ScaleImages multiplies it by a factor between 0.5 and 1.
	/// </summary>
	private Vector3 defaultScale = new Vector3(1.5f, 1.5f, 1.5f);
	private Rank playerRank;

	/// <summary>
	/// Upper bound of the gap (player distance minus kart distance) within which an indicator may
	/// show; minEnableDistance is the lower bound.
	/// </summary>
	public float enableDistance = 30f;
	public float minEnableDistance = 2f;

	void Start()
	{
		// Rank of the main kart; every coroutine measures each AI rank against this one.
		playerRank = MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.kartScriptMain.gameObject);
		

		spriteContainers = new Image[transform.childCount];
		indInfo = new CharacterIndicatorInfo[transform.childCount];

		for (int i = 0; i < transform.childCount; i++)
		{
			spriteContainers[i] = transform.GetChild(i).GetComponent<Image>();
			indInfo[i] = transform.GetChild(i).GetComponent<CharacterIndicatorInfo>();
		}

		// Sprites are given by index first, then TurnOffContainers hides children whose index has
		// no competitor.
		SetCharacterSprites();

		TurnOffContainers();

		StartCoroutine(EnableImages());
		StartCoroutine(ScaleImages());
		StartCoroutine(MoveImage());
	}

	void Update()
	{
		
	}

	/// <summary>
	/// Maps the kart's x in camera space to the indicator's local x: x = 5 gives 5/10 = 0.5, then
	/// 350; x = 15 clamps to 1 and gives 700.
	/// </summary>
	private IEnumerator MoveImage()
	{
		while (true)
		{
			for (int i = 0; i < indInfo.Length; i++)
			{
				if (indInfo[i].gameObject.activeSelf)
				{
					for (int j = 0; j < MonoSingleton<RaceManager>.Instance.aiCompetitors.Count; j++)
					{
						if (indInfo[i].character == MonoSingleton<RaceManager>.Instance.aiCompetitors[j].name)
						{
							float tempX = Camera.main.transform.InverseTransformPoint(MonoSingleton<RaceManager>.Instance.aiCompetitors[j].transform.position).x;

							tempX = tempX / 10f;
							tempX = Mathf.Clamp(tempX, -1f, 1f);
							tempX = (700 * tempX);

							Vector3 tempPos = spriteContainers[i].rectTransform.localPosition;

							tempPos.x = tempX;

							spriteContainers[i].rectTransform.localPosition = tempPos;
						}	
					}
				}
			}

			// Waits roughly one frame between passes.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	private IEnumerator ScaleImages()
	{
		while (true)
		{
			for (int i = 0; i < indInfo.Length; i++)
			{
				if (indInfo[i].gameObject.activeSelf)
				{
					for (int j = 0; j < MonoSingleton<RaceManager>.Instance.aiCompetitors.Count; j++)
					{
						if (indInfo[i].character == MonoSingleton<RaceManager>.Instance.aiCompetitors[j].name)
						{
							// Positive when the player's distance value is greater than this
							// kart's.
							float fTemp = playerRank.distance - MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.aiCompetitors[j]).distance;

							// A gap of 2 gives 1 and a gap of 16 gives 0.5; larger gaps clamp to
							// 0.5, so the scale stays between 0.75 and 1.5.
							float tempScale = (fTemp - 30f) / -28f;
							tempScale = Mathf.Clamp(tempScale, 0.5f, 1f);
							Vector3 tempS = defaultScale * tempScale; 

							// Moves 30% of the way toward the target every 0.25 s, so size changes
							// ease in over several passes.
							spriteContainers[i].rectTransform.localScale = Vector3.Lerp(spriteContainers[i].rectTransform.localScale, tempS, 0.3f);
						}
					}
				}
			}

			yield return new WaitForSeconds(0.25f);
		}
	}

	private IEnumerator EnableImages()
	{
		while (true)
		{
			for (int i = 0; i < indInfo.Length; i++)
			{
				if (!indInfo[i].gameObject.activeSelf)
				{
					for (int j = 0; j < MonoSingleton<RaceManager>.Instance.aiCompetitors.Count; j++)
					{	
						if (indInfo[i].character == MonoSingleton<RaceManager>.Instance.aiCompetitors[j].name)
						{
							Rank rTemp = MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.aiCompetitors[j]);

							// Shown only while the player's racePosition value is lower than the
							// kart's.
							if (playerRank.racePosition < rTemp.racePosition) 
							{
								float tempDist = playerRank.distance - rTemp.distance;

								// Both bounds are exclusive: a gap of exactly 2 or 30 does not
								// turn an indicator on.
								if (tempDist > minEnableDistance && tempDist < enableDistance)
								{
									indInfo[i].gameObject.SetActive(true);
								}
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < MonoSingleton<RaceManager>.Instance.aiCompetitors.Count; j++)
					{
						if (indInfo[i].character == MonoSingleton<RaceManager>.Instance.aiCompetitors[j].name)
						{
							Rank rTemp = MonoSingleton<RaceManager>.Instance.GetRankScript(MonoSingleton<RaceManager>.Instance.aiCompetitors[j]);

							if (playerRank.racePosition < rTemp.racePosition) 
							{
								float tempDist = playerRank.distance - rTemp.distance;

								// A gap of exactly 2 or 30 also fails this test, so an indicator
								// that is already shown stays shown at the bounds.
								if (tempDist < minEnableDistance || tempDist > enableDistance)
								{
									indInfo[i].gameObject.SetActive(false);
								}
							}
							else
							{
								// Hidden as soon as the position test fails, whatever the gap.
								indInfo[i].gameObject.SetActive(false);
							}
						}
					}
				}
			}

			yield return new WaitForSeconds(0.2f);
		}
	}
	
	private void TurnOffContainers()
	{
		for (int i = 0; i < spriteContainers.Length; i++)
		{
			// Needs at least as many children as competitors; children with no matching competitor
			// are hidden and left out of currentContainers.
			if (i >= MonoSingleton<RaceManager>.Instance.aiCompetitors.Count)
			{
				spriteContainers[i].gameObject.SetActive(false);
			}
			else
			{
				currentContainers.Add(spriteContainers[i].gameObject);
			}
		}
	}

	private void SetCharacterSprites()
	{
		// Child i takes the sprite and name for competitor i; a name that matches no case leaves
		// that child unchanged.
		for (int i = 0; i < MonoSingleton<RaceManager>.Instance.aiCompetitors.Count; i++)
		{
			switch(MonoSingleton<RaceManager>.Instance.aiCompetitors[i].name)
			{				
				case "Chavo":
				spriteContainers[i].sprite = characterSprites[0];
				indInfo[i].character = "Chavo";
				break;

				case "Quico":
				spriteContainers[i].sprite = characterSprites[1];
				indInfo[i].character = "Quico";
				break;

				case "Popis":
				spriteContainers[i].sprite = characterSprites[2];
				indInfo[i].character = "Popis";
				break;

				case "Ramon":
				spriteContainers[i].sprite = characterSprites[3];
				indInfo[i].character = "Ramon";
				break;

				case "Barriga":
				spriteContainers[i].sprite = characterSprites[4];
				indInfo[i].character = "Barriga";
				break;

				case "Cleotilde":
				spriteContainers[i].sprite = characterSprites[5];
				indInfo[i].character = "Cleotilde";
				break;

				case "Jirafales":
				spriteContainers[i].sprite = characterSprites[6];
				indInfo[i].character = "Jirafales";
				break;

				case "Florinda":
				spriteContainers[i].sprite = characterSprites[7];
				indInfo[i].character = "Florinda";
				break;
			}
		}
	}
}
