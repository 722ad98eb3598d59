/*
 * Places one recap's location markers, scene bubbles and character bubbles on the map from
 * SimpleSQL queries, with the book flag switching each query between chapter and episode tables.
 * The parameterised constructor keeps the database manager the generate methods query through, and
 * creates a particle marker per distinct location, recording its coordinates in bCoords.
 * GenerateSceneBubbles refills the info arrays and replaces the scene bubbles.
 * GenerateSceneCharacterBubbles rings character portraits around a given point and returns the
 * queried rows. Each Destroy method removes the objects held in its list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ParticlePlayground;

namespace GoTMap
{
	public class Recap
	{
		/// <summary>
		/// Set only by the parameterised constructor.
		/// </summary>
		private SimpleSQL.SimpleSQLManager dbManager;
		/// <summary>
		/// These arrays are parallel. In episode mode they are indexed by created-bubble position.
		/// In book mode they have one slot. GenerateSceneBubbles rebuilds them.
		/// </summary>
		public string[] infoSceneHeader;
		public string[] infoSceneLocation;
		public string[] infoSceneSynopsis;
		public string[] infoSceneTranscript;
		public string[] infoSceneName;
		public string[] infoSceneShort;
		/// <summary>
		/// Indexed by SCENE_ORDER - 1 rather than bubble position, and only rebuilt in episode
		/// mode.
		/// </summary>
		public int[] infoSceneID;
		/// <summary>
		/// After construction it holds one entry per location marker. Episode-mode
		/// GenerateSceneBubbles rebuilds it with one entry per scene bubble, while book mode
		/// overwrites entry 0.
		/// </summary>
		public List<bubbleCoords> bCoords = new List<bubbleCoords>();

		/// <summary>
		/// Filled by the constructor. DestroyLocations destroys these objects but keeps the
		/// entries.
		/// </summary>
		private List<GameObject> locations = new List<GameObject>();
		private List<GameObject> charBubbles = new List<GameObject>();
		public List<GameObject> sceneBubbles = new List<GameObject>();
		/// <summary>
		/// Leaves dbManager null; the generate methods query through it.
		/// </summary>
		public Recap() { }

		public Recap(bool book, int recapEpisode, GameObject particleParent, GameObject locationPrefab, SimpleSQL.SimpleSQLManager db)
		{
			dbManager = db;
			locations.Clear();
			
			List<sceneBubbleCountData> sceneBubbleOptions = new List<sceneBubbleCountData>();

			if (book)
			{
				// Book mode looks up the location of the chapter whose id is recapEpisode; the
				// episode number is concatenated into the SQL text.
				sceneBubbleOptions =
					dbManager.Query<sceneBubbleCountData>(
							"select distinct X_AXIS, Y_AXIS from xxgot_chapters sc join xxgot_locations l on l.id = sc.location_id where sc.id = " + recapEpisode + "");
			}
			else
			{
				// Episode mode keeps only rows for the episode's lowest-id scene at each x/y pair.
				// A place used by several scenes therefore gets a single marker, ordered by scene
				// order.
				sceneBubbleOptions =
					dbManager.Query<sceneBubbleCountData>(
							"select distinct X_AXIS, Y_AXIS, Z_AXIS, count(1) as BUBBLE_COUNT from xxgot_scenes sc join xxgot_scenes_tl stl on stl.scene_id=sc.id join xxgot_locations l on l.id = sc.location_id where episode_id = " + recapEpisode + " and scene_id = (select min(s1.id) from xxgot_scenes s1 join xxgot_locations l1 on l1.id = s1.location_id where s1.episode_id = sc.episode_id and l.x_axis = l1.x_axis and l.y_axis = l1.y_axis) group by x_axis, y_axis order by stl.scene_order");

			}

			// Numbers the markers from 1 in query order: "Location 1", "Location 2" and so on.
			int i = 1;

			// With no coordinates the GUI's InfoWindow is shown, and the loop below creates
			// nothing.
			if (sceneBubbleOptions.Count == 0)
			{
				GameObject.Find("GUIMenu/Canvas").transform.Find("InfoWindow").gameObject.SetActive(true);
			}

			foreach (sceneBubbleCountData option in sceneBubbleOptions)
			{
				// Markers sit at local z -1 under particleParent, with particle size fixed between
				// 10 and 20.
				GameObject ParticleGameObject =
						UnityEngine.Object.Instantiate(locationPrefab, particleParent.transform, false);
				ParticleGameObject.name = "Location " + i;
				ParticleGameObject.tag = "Location";
				ParticleGameObject.GetComponent<PlaygroundParticlesC>().sizeMin = 10;
				ParticleGameObject.GetComponent<PlaygroundParticlesC>().sizeMax = 20;
				// Added in the same order as locations, so index i-1 in both lists refers to the
				// same marker.
				bCoords.Add(new bubbleCoords() { X = option.X_AXIS, Y = option.Y_AXIS});
				ParticleGameObject.transform.localPosition = new Vector3(option.X_AXIS, option.Y_AXIS, -1);
				locations.Add(ParticleGameObject);
				i++;
			}
		}

		/// <summary>
		/// Creates a bubble per result row unless a bubble with that location+order name is already
		/// found under BubbleParent. Each bubble's label is its order number, and
		/// currentSceneParticle moves to the chapter or to scene 1.
		/// </summary>
		public void GenerateSceneBubbles(bool book, int episodeID, string language, GameObject sceneBubblePrefab, GameObject bubbleParent, GameObject currentSceneParticle)
		{
			List<sceneInfoData> sceneInfoOptions = new List<sceneInfoData>();
			List<singleChapterData> chapterInfoOptions = new List<singleChapterData>();

			if (book)
			{
				chapterInfoOptions =
					dbManager.Query<singleChapterData>(
						"select ch.ID, ch.CHAPTER_ORDER, loc.LOCATION, loc.X_AXIS, loc.Y_AXIS, ch.CHAPTER_NAME, ch.CHAPTER_CHRONOLOGY, ch.SHORT_SYNOPSIS, ch.FULL_SYNOPSIS " +
						"from xxgot_chapters ch join xxgot_locations loc on loc.id = ch.LOCATION_ID where ch.id = " + episodeID + "");

				// Book mode allocates one slot per array and writes index 0, so with several rows
				// the last one created wins. infoSceneTranscript stays null and infoSceneID is
				// left unchanged.
				infoSceneHeader = new string[1];
				infoSceneSynopsis = new string[1];
				infoSceneShort = new string[1];
				infoSceneLocation = new string[1];
				infoSceneTranscript = new string[1];
				infoSceneName = new string[1];
				// Old bubbles are removed before the Find checks below, so they do not block new
				// bubbles with the same names.
				DestroySceneBubbles();
				sceneBubbles.Clear();
				foreach (singleChapterData sceneOption in chapterInfoOptions)
				{
					// The name is location plus order; for example, location "Keep" with chapter
					// order 3 gives "Keep3".
					if (GameObject.Find("BubbleParent/" + sceneOption.LOCATION + sceneOption.CHAPTER_ORDER) == null)
					{
						GameObject SceneInfoGameObject =
								UnityEngine.Object.Instantiate(sceneBubblePrefab, bubbleParent.transform, false);
						SceneInfoGameObject.name = sceneOption.LOCATION + sceneOption.CHAPTER_ORDER;

						infoSceneName[0] = sceneOption.LOCATION + sceneOption.CHAPTER_ORDER;
						infoSceneHeader[0] = "Chapter " + sceneOption.CHAPTER_ORDER;
						infoSceneShort[0] = sceneOption.SHORT_SYNOPSIS;
						infoSceneLocation[0] = sceneOption.LOCATION;
						infoSceneSynopsis[0] = sceneOption.FULL_SYNOPSIS;

						SceneInfoGameObject.transform.position =
							new Vector3(sceneOption.X_AXIS, sceneOption.Y_AXIS, -1);
						// Overwrites the first coordinate from the constructor instead of adding
						// one, so bCoords keeps its count.
						bCoords[0].X = sceneOption.X_AXIS;
						bCoords[0].Y = sceneOption.Y_AXIS;

						currentSceneParticle.transform.localPosition =
							new Vector3(sceneOption.X_AXIS, sceneOption.Y_AXIS, -1);
						TMP_Text SceneText = SceneInfoGameObject.GetComponentInChildren<TextMeshProUGUI>();
						SceneText.text = "" + sceneOption.CHAPTER_ORDER;

						sceneBubbles.Add(SceneInfoGameObject);
						SceneInfoGameObject.SetActive(true);
					}
				}
			}
			else
			{
				sceneInfoOptions =
					dbManager.Query<sceneInfoData>(
						"select SC.ID, SCENE_SYNOPSIS, SCENE_SHORT, SCENE_TRANSCRIPT, SCENE_ORDER, X_AXIS, Y_AXIS, Z_AXIS, LOCATION from xxgot_scenes sc " +
						"join xxgot_scenes_tl stl on stl.scene_id = sc.id join xxgot_locations l on l.id = sc.location_id where episode_id = " + episodeID + " and stl.language = ? " +
						"order by scene_order", language);

				// j advances only when a bubble is created, so a skipped row leaves a trailing
				// null slot in each array.
				int j = 0;

				infoSceneHeader = new string[sceneInfoOptions.Count];
				infoSceneSynopsis = new string[sceneInfoOptions.Count];
				infoSceneShort = new string[sceneInfoOptions.Count];
				infoSceneLocation = new string[sceneInfoOptions.Count];
				infoSceneTranscript = new string[sceneInfoOptions.Count];
				infoSceneName = new string[sceneInfoOptions.Count];
				infoSceneID = new int[sceneInfoOptions.Count];

				DestroySceneBubbles();
				sceneBubbles.Clear();
				// Unlike book mode, bCoords is rebuilt here, with one entry per created bubble in
				// scene order.
				bCoords.Clear();
				foreach (sceneInfoData sceneOption in sceneInfoOptions)
				{
					if (GameObject.Find("BubbleParent/" + sceneOption.LOCATION + sceneOption.SCENE_ORDER) == null)
					{
						GameObject SceneInfoGameObject =
								UnityEngine.Object.Instantiate(sceneBubblePrefab, bubbleParent.transform, false);
						SceneInfoGameObject.name = sceneOption.LOCATION + sceneOption.SCENE_ORDER;

						infoSceneName[j] = sceneOption.LOCATION + sceneOption.SCENE_ORDER;
						infoSceneHeader[j] = "Scene " + sceneOption.SCENE_ORDER;
						infoSceneShort[j] = sceneOption.SCENE_SHORT;
						infoSceneLocation[j] = sceneOption.LOCATION;
						infoSceneSynopsis[j] = sceneOption.SCENE_SYNOPSIS;

						// Null or empty transcripts are replaced by a fixed message.
						if (sceneOption.SCENE_TRANSCRIPT == null || sceneOption.SCENE_TRANSCRIPT == string.Empty)
						{
							infoSceneTranscript[j] = "Transcript not available";
						}
						else
						{
							infoSceneTranscript[j] = sceneOption.SCENE_TRANSCRIPT;
						}

						// Requires orders from 1 up to the row count; for example, order 3 writes
						// slot 2 whatever j is.
						infoSceneID[(sceneOption.SCENE_ORDER - 1)] = sceneOption.ID;

						j++;

						SceneInfoGameObject.transform.position =
							new Vector3(sceneOption.X_AXIS, sceneOption.Y_AXIS, -1);
						bCoords.Add(new bubbleCoords() { X = sceneOption.X_AXIS, Y = sceneOption.Y_AXIS });

						// Only scene 1 moves the current-scene particle and is activated; other
						// bubbles keep the prefab's active state.
						if (sceneOption.SCENE_ORDER == 1)
						{
							currentSceneParticle.transform.localPosition =
								new Vector3(sceneOption.X_AXIS, sceneOption.Y_AXIS, -1);
						}
						TMP_Text SceneText = SceneInfoGameObject.GetComponentInChildren<TextMeshProUGUI>();
						SceneText.text = "" + sceneOption.SCENE_ORDER;

						sceneBubbles.Add(SceneInfoGameObject);

						if (sceneOption.SCENE_ORDER == 1)
						{
							SceneInfoGameObject.SetActive(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// The book query aliases MAIN_CHARACTER to the MAIN_CHARCTER spelling that
		/// sceneBubbleCharacterData maps, so both modes fill the same property.
		/// </summary>
		public List<sceneBubbleCharacterData> GenerateSceneCharacterBubbles(bool book, int sceneID, float sceneX, float sceneY, GameObject sceneCharBubblePrefab, GameObject bubbleCharParent, AssetBundle characterAssetBundle, AssetBundle miscAssetBundle)
		{
			List<sceneBubbleCharacterData> sceneBubbleCharacterOptions = new List<sceneBubbleCharacterData>();

			if (book)
			{
				sceneBubbleCharacterOptions =
					dbManager.Query<sceneBubbleCharacterData>(
						"select c.NAME, c.PORTRAIT, SC.MAIN_CHARACTER as MAIN_CHARCTER, sc.CHARACTER_ID, sc.DEAD from xxgot_chapter_characters sc join xxgot_characters c on c.id = sc.character_id where chapter_id = " + sceneID + "");
			}
			else
			{
				sceneBubbleCharacterOptions =
					dbManager.Query<sceneBubbleCharacterData>(
						"select c.NAME, c.PORTRAIT, SC.MAIN_CHARCTER, sc.CHARACTER_ID, sc.DEAD from xxgot_scene_characters sc join xxgot_characters c on c.id = sc.character_id where scene_id = " + sceneID + "");
			}

			// Destroy is deferred to the end of the frame, but the list is cleared now so it
			// tracks only the new bubbles.
			DestroyCharBubbles();
			charBubbles.Clear();

			int j = 1;

			// Radius is 0.02 per character with a floor of five; 3 characters give 0.1 and 8 give
			// 0.16.
			int minChars = sceneBubbleCharacterOptions.Count;

			if (minChars < 5) // if less than 5 characters, make it 5, so it creates 5 bubbles in a perfect circle and doesn't look ridiculous
			{
				minChars = 5;
			}

			float radius = (minChars * 0.02f); // create a cirlce around the location marker, radius will depend on amount of characters

			foreach (sceneBubbleCharacterData sceneBubbleCharacterOption in sceneBubbleCharacterOptions)
			{
				GameObject CharInfoGameObject =
						UnityEngine.Object.Instantiate(sceneCharBubblePrefab, bubbleCharParent.transform, false);
				CharInfoGameObject.name = sceneBubbleCharacterOption.NAME;
				
				// Angles divide the circle by the real count, not minChars. With 4 characters, j =
				// 1 to 4 gives 4/4, 3/4, 2/4 and 1/4 of 2π. The first bubble sits at angle 0, to
				// the right, and the rest follow clockwise. Bubbles sit at z -1.01, just off the
				// scene bubbles' -1.
				float posX = sceneX + (radius * Mathf.Cos((sceneBubbleCharacterOptions.Count - j + 1) * 1f / sceneBubbleCharacterOptions.Count * Mathf.PI * 2f));
				float posY = sceneY + (radius * Mathf.Sin((sceneBubbleCharacterOptions.Count - j + 1) * 1f / sceneBubbleCharacterOptions.Count * Mathf.PI * 2f));
				CharInfoGameObject.transform.position = new Vector3(posX, posY, -1.01f);

				// Requires the portrait Image on the first child three levels down in the prefab.
				Image charPortraitImage = CharInfoGameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();

				// "unknown" portraits come from the misc bundle; every other portrait loads from
				// the character bundle by name.
				if (sceneBubbleCharacterOption.PORTRAIT == "unknown")
				{
					charPortraitImage.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
				} else
				{
					charPortraitImage.sprite = characterAssetBundle.LoadAsset<Sprite>(sceneBubbleCharacterOption.PORTRAIT);
				}
				

				charBubbles.Add(CharInfoGameObject);
				j++;
			}

			return sceneBubbleCharacterOptions;
		}

		/// <summary>
		/// Resets every info array except infoSceneLocation to length zero. Only charBubbles is
		/// cleared; locations and sceneBubbles keep their entries.
		/// </summary>
		public void DestroyEverything()
		{
			infoSceneHeader = new string[0];
			infoSceneSynopsis = new string[0];
			infoSceneShort = new string[0];
			infoSceneTranscript = new string[0];
			infoSceneName = new string[0];
			infoSceneID = new int[0];

			DestroyLocations();
			DestroySceneBubbles();
			DestroyCharBubbles();
			charBubbles.Clear();
		}

		/// <summary>
		/// Removal is deferred to the end of the frame and the list is not cleared.
		/// </summary>
		public void DestroyLocations()
		{
			foreach (var location in locations)
			{
				UnityEngine.Object.Destroy(location);
			}
		}

		/// <summary>
		/// Uses DestroyImmediate, unlike the other two methods, so the names are free for
		/// GenerateSceneBubbles' GameObject.Find checks in the same frame.
		/// </summary>
		public void DestroySceneBubbles()
		{
			foreach (var sceneBubble in sceneBubbles)
			{
				UnityEngine.Object.DestroyImmediate(sceneBubble);
			}
		}

		public void DestroyCharBubbles()
		{
			foreach (var charBubble in charBubbles)
			{
				UnityEngine.Object.Destroy(charBubble);
			}
		}

	}
}
