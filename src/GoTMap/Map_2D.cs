/*
 * Builds the map's settlement markers and area labels from SimpleSQL queries, and records each
 * one's name and types in parallel arrays on GUIMenu_2D. Start opens the icons asset bundle that
 * both loaders read sprites from. getSettlementInfo advances the progress bar and instantiates one
 * prefab per located settlement row. It then starts getAreaInfo, which enlarges the same arrays,
 * builds each area's collider, canvas and text in code, and finally starts
 * GUIMenu_2D.CreateCharacter. The shared infoIndex carries on between the two coroutines, so area
 * entries are written after the settlement entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;
using SimpleSQL;
using MaterialUI;
using ParticlePlayground;


namespace GoTMap
{
	public class Map_2D : MonoBehaviour
	{
		public SimpleSQLManager dbManager;
		/// <summary>
		/// Loaded once in Start; supplies settlement type sprites and the forest image, looked up
		/// by asset name.
		/// </summary>
		public AssetBundle iconsAssetBundle;

		[SerializeField] private LinearProgressIndicator LPI;
		[SerializeField] private GUIMenu_2D gotGUIScript;
		[SerializeField] private TextMeshProUGUI loadingText;

		/// <summary>
		/// Write position into gotGUIScript's info arrays. getSettlementInfo resets it to 0 and
		/// getAreaInfo continues from its final value.
		/// </summary>
		private int infoIndex;
		[SerializeField]
		private GameObject mapSettlementPrefab;

		/// <summary>
		/// Gets one entry per object added to settlements: "City" for custom rows, otherwise the
		/// TYPE, and the tag for each area.
		/// </summary>
		public List<string> settlementTypes = new List<string>();
		public List<string> areaNames = new List<string>();
		public List<string> settlementNames = new List<string>();
		/// <summary>
		/// Holds the settlement objects first, then the area objects, so its indices match
		/// settlementTypes but not settlementNames or areaNames on their own.
		/// </summary>
		public List<GameObject> settlements = new List<GameObject>();

		/// <summary>
		/// Applied only to each area's canvas scale, never to the settlement prefabs.
		/// </summary>
		public float cityImageScale = 1f;

		// Start is called before the first frame update
		void Start()
		{
			// Opened synchronously from StreamingAssets/icons. Both loader coroutines read sprites
			// from it, so they need Start to have run first.
			iconsAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "icons"));
		}

		/// <summary>
		/// Loops over every returned row, so the last match wins; returns null when no row has this
		/// language and name.
		/// </summary>
		public string getSettlementDescription(string language, string name)
		{
			List<infoTextData> options =
					dbManager.Query<infoTextData>("select b.description from xxgot_towns_tl b where b.language = ? and b.name = ?", language, name);

			string description = null;
			foreach (infoTextData option in options)
			{
				description = option.DESCRIPTION;
			}

			return description;
		}

		// This is where Settlement Locations start to appear
		public IEnumerator getSettlementInfo(string language)
		{
			// Settlements visuals
			loadingText.text = "Loading Settlements...";
			// Progress is 0.4 here and 0.6 in getAreaInfo. The short wait yields frames so the
			// label and bar can update before the blocking query.
			LPI.SetProgress(0.4f, true);
			yield return new WaitForSeconds(.2f);

			// Reset so that a repeated load writes from index 0 again.
			infoIndex = 0;

			// Settlements visuals
			List<infoTextData> options =
				dbManager.Query<infoTextData>("select a.id, a.X_AXIS, a.Y_AXIS, a.Z_AXIS, b.name, a.TYPE, a.IS_CUSTOM, TEXT_POSITION from xxgot_towns a join xxgot_towns_tl b on a.code = b.town_code where b.language = ? and (x_axis <> '' and x_axis is not null)", language);

			// Sized to the settlement rows only, which exclude rows whose x_axis is empty or null.
			// getAreaInfo later enlarges these arrays.
			gotGUIScript.infoHeader = new string[options.Count];
			gotGUIScript.infoType = new string[options.Count];
			gotGUIScript.infoType2 = new string[options.Count];

			foreach (infoTextData option in options)
			{
				gotGUIScript.infoHeader[infoIndex] = option.NAME;

				// infoType shows custom rows as "City", while infoType2 always keeps the raw TYPE;
				// for example, a custom "Castle" row gives "City" and "Castle".
				if (option.IS_CUSTOM == 1)
				{
					gotGUIScript.infoType[infoIndex] = "City";
				} 
				else
				{
					gotGUIScript.infoType[infoIndex] = option.TYPE;
				}
				
				gotGUIScript.infoType2[infoIndex] = option.TYPE;

				// Parented to this map without keeping world position, then placed in world space
				// at z -0.14, the same depth used for areas.
				GameObject SettlementGameObject = Instantiate(mapSettlementPrefab, transform, false);
				Settlement settlement = SettlementGameObject.GetComponent<Settlement>();

				SettlementGameObject.name = option.NAME;
				SettlementGameObject.transform.position = new Vector3(option.X_AXIS, option.Y_AXIS, -0.14f);
				// TEXT_POSITION multiplies a 0.7 offset: 1 puts the label 0.7 above the marker, -1
				// puts it 0.7 below, and 0 centres it.
				settlement.textPosition.localPosition = new Vector3(0, 0.7f * option.TEXT_POSITION, 0);

				// Castle rows keep the prefab's own sprite; every other type needs a bundle asset
				// named exactly like its TYPE.
				if (option.TYPE != "Castle")
				{
					settlement.image.sprite = iconsAssetBundle.LoadAsset <Sprite>(option.TYPE);
				}
				
				settlement.textMeshPRO.text = option.NAME;

				if (option.IS_CUSTOM == 1)
				{
					settlementTypes.Add("City");
				} else
				{
					settlementTypes.Add(option.TYPE);
				}

				// Ruins and Town rows, custom or not, get a 0.3 collider and a 0.2 canvas scale.
				// Other non-custom types except City get 0.2 and 0.1. City or custom rows keep the
				// prefab sizes and are only activated.
				if (option.TYPE == "Ruins" || option.TYPE == "Town")
				{
					settlement.boxCollider.size = new Vector3(0.3f, 0.3f, 1f);
					settlement.canvasScale.localScale = new Vector3(0.2f, 0.2f, 1f);
				} else if (option.TYPE != "City" && option.TYPE != "Ruins" && option.TYPE != "Town" && option.IS_CUSTOM == 0)
				{
					settlement.boxCollider.size = new Vector3(0.2f, 0.2f, 1f);
					settlement.canvasScale.localScale = new Vector3(0.1f, 0.1f, 1f);
				}
				else
				{
					SettlementGameObject.SetActive(true);
				}

				// Tests the display type, so a custom row of any TYPE also joins the cities list.
				if (gotGUIScript.infoType[infoIndex] == "City") // Only if it's marked as important do we need to add to String
				{
					gotGUIScript.cities.Add(SettlementGameObject);
				}

				settlementNames.Add(option.NAME);
				settlements.Add(SettlementGameObject);
				infoIndex++;
			}

			// Areas are loaded only after every settlement exists, since they append to the arrays
			// sized above.
			StartCoroutine(getAreaInfo(language));
		}

		// All the Area stuff starts here
		public string getAreaDescription(string language, string name)
		{
			// Uses the same last-row-wins lookup as getSettlementDescription, run against the
			// areas translation table.
			List<infoTextData> options =
					dbManager.Query<infoTextData>("select b.description from xxgot_areas_tl b where b.language = ? and b.name = ? ", language, name);

			string description = null;
			foreach (infoTextData option in options)
			{
				description = option.DESCRIPTION;
			}

			return description;
		}

		/// <summary>
		/// Expects the arrays and infoIndex that getSettlementInfo left behind.
		/// </summary>
		public IEnumerator getAreaInfo(string language)
		{
			LPI.SetProgress(0.6f, true);
			loadingText.text = "Loading Areas...";
			yield return new WaitForSeconds(.2f);

			List<areaData> options =
				dbManager.Query<areaData>("select atl.NAME, AREA_TYPE, X, Y, Z, FONT_SIZE, FONT_TYPE, MATERIAL_TYPE, ROTATION, CURVE from xxgot_areas a join xxgot_areas_tl atl on a.code = atl.area_code where atl.language = ? and x is not null", language);

			// Array.Resize copies the existing settlement entries into the larger arrays, so the
			// slots from infoIndex onward are free for the areas.
			System.Array.Resize(ref gotGUIScript.infoHeader, gotGUIScript.infoHeader.Length + options.Count);
			System.Array.Resize(ref gotGUIScript.infoType, gotGUIScript.infoType.Length + options.Count);
			System.Array.Resize(ref gotGUIScript.infoType2, gotGUIScript.infoType2.Length + options.Count);

			foreach (areaData option in options)
			{
				gotGUIScript.infoHeader[infoIndex] = option.NAME;

				// Each area is built in code: a root object with a BoxCollider, a world-space
				// Canvas child, a TextMeshPro grandchild and, for forests, an Image.
				GameObject areaGameObject = new GameObject(option.NAME);
				areaGameObject.tag = "Area";
				areaGameObject.transform.parent = transform;
				areaGameObject.transform.position = new Vector3(option.X, option.Y, -0.14f);
				areaGameObject.transform.rotation = Quaternion.Euler(0, 0, option.ROTATION);

				BoxCollider areaCollider = areaGameObject.AddComponent<BoxCollider>();

				float width = 1.5f;
				float height = 1f;

				// For a name over 7 chars with font 20 or more, width is ceil(len/7)*2; 15 chars
				// gives 3*2 = 6. For over 7 chars with font under 20, it is ceil(len/7)*font/8; 10
				// chars at font 16 gives 2*16/8 = 4. The third branch is reached only for names of
				// 7 chars or fewer with font 7 or less. Other areas keep 1.5.
				if (option.NAME.Length > 7 && option.FONT_SIZE >= 20) // Very long names, like Great River Mountains
				{
					width = Mathf.Ceil(option.NAME.Length / 7f) * 2;
				} else if (option.NAME.Length > 7 && option.FONT_SIZE <= 20) // Medium sized names
				{
					width = Mathf.Ceil(option.NAME.Length / 7f) * option.FONT_SIZE / 8f;
				}
				else if (option.NAME.Length <= 10 && option.FONT_SIZE <= 7) // Short small names, like The Dornish Sea
				{
					width = 0.5f;
				}

				// Height follows font size below 20, for example font 10 gives 0.5; font 20 and
				// above use 1.5.
				if (option.FONT_SIZE >= 20) // Font size gets too big and messes up clickable area
				{
					height = 1.5f;
				}
				else
				{
					height = option.FONT_SIZE / 20f;
				}
				areaCollider.size = new Vector3(width, height, 1);


				GameObject canvasGameObject = new GameObject("Canvas");
				canvasGameObject.transform.parent = areaGameObject.transform;
				canvasGameObject.transform.localPosition = Vector3.zero;
				// Scales the text and any forest image, but not the collider on the parent.
				canvasGameObject.transform.localScale = new Vector3(cityImageScale, cityImageScale, 1);

				Canvas areaCanvas = canvasGameObject.AddComponent<Canvas>();
				areaCanvas.renderMode = RenderMode.WorldSpace;

				GameObject areaTextGameObject = new GameObject("Text");
				areaTextGameObject.transform.parent = canvasGameObject.transform;
				areaTextGameObject.transform.localPosition = Vector3.zero;
				areaTextGameObject.transform.localScale = new Vector3(0.3f, 0.3f, 1);
				// Sets world rotation, so the text ends up with the same z rotation as its parent
				// rather than twice that angle.
				areaTextGameObject.transform.rotation = Quaternion.Euler(0, 0, option.ROTATION);
				TMP_Text areaTextMeshPro = areaTextGameObject.AddComponent<TextMeshPro>();
				areaTextMeshPro.text = option.NAME;
				areaTextMeshPro.alignment = TextAlignmentOptions.Center;
				areaTextMeshPro.fontSize = option.FONT_SIZE;
				// Font 12 and above retags the area as "Area12". That tag is what infoType and
				// settlementTypes record, and it decides visibility below.
				if (option.FONT_SIZE >= 12)
				{
					areaGameObject.tag = "Area12";
				}
				gotGUIScript.infoType[infoIndex] = areaGameObject.tag;
				gotGUIScript.infoType2[infoIndex] = option.AREA_TYPE;

				// Set custom font
				areaTextMeshPro.font = Resources.Load("Fonts/" + option.FONT_TYPE, typeof(TMP_FontAsset)) as TMP_FontAsset;
				// Both assets load by name from Resources/Fonts; the as casts yield null when no
				// asset of that type exists.
				areaTextMeshPro.fontSharedMaterial = Resources.Load("Fonts/" + option.MATERIAL_TYPE, typeof(Material)) as Material;

				settlements.Add(areaGameObject);
				settlementTypes.Add(areaGameObject.tag);
				WarpTextAround WarpScript = areaTextGameObject.AddComponent<WarpTextAround>();
				WarpScript.CurveScale = option.CURVE;
			
				// CREATE IMAGE OBJECTS IF FOREST
				if (option.AREA_TYPE == "Forest")
				{
					GameObject areaImageGameObject = new GameObject("Image");
					areaImageGameObject.transform.parent = canvasGameObject.transform;
					// Offset and size scale with font; for example, font 15 gives a y offset of
					// 0.3 and a scale of 0.5.
					areaImageGameObject.transform.localPosition = new Vector3(0, 0.1f * option.FONT_SIZE/5f, 0.1f);
					areaImageGameObject.transform.localScale = new Vector3(option.FONT_SIZE/30f, option.FONT_SIZE/30f, 1);
					Image areaImage = areaImageGameObject.AddComponent<Image>();
					areaImage.sprite = iconsAssetBundle.LoadAsset <Sprite>("forest");
					// A one-unit rect, so the localScale above alone sets the drawn size.
					areaImage.rectTransform.sizeDelta = Vector2.one;
				}

				// Only "Area" tagged areas start hidden; "Area12" ones stay visible.
				if (areaGameObject.tag == "Area") // only set those to inactive which have small font, otherwise they would be deactivated as well
				{
					areaGameObject.SetActive(false); // make area inactive
				}

				areaNames.Add(option.NAME);
				infoIndex++;
			}

			// Character creation starts only after the last area has been placed.
			StartCoroutine(gotGUIScript.CreateCharacter());
		}
	}
}
