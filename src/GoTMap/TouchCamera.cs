/*
 * Turns touch and mouse input on a map into camera zoom, camera glides and panel changes, working
 * through several serialized UI scripts. OnEnable hooks the LeanTouch and orientation events to
 * the handlers, and OnDisable removes them. A double tap starts two coroutines together: one lerps
 * the zoom, and the other glides the camera pivot toward the tap point, clamped to the map for the
 * target zoom. A short tap on the scene raycasts into it, and the hit object's tag and name decide
 * whether to open character info, switch panel screens, or fill and highlight the info panel.
 * After a pinch, a scroll or a scale animation, the label size is reset by zoom band.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean.Touch;
using UnityEngine.EventSystems;
using MaterialUI;

namespace GoTMap{

	public class TouchCamera : MonoBehaviour
    {
        /// <summary>
        /// Length of the zoom animation in seconds, at a time scale of 1.
        /// </summary>
        private const float ANIMATION_DURATION = 0.3f;
        private const float TEXT_SCALE_DIVISOR = 100f;
        /// <summary>
        /// Longest finger age, in seconds, for a finger-up to count as a tap.
        /// </summary>
        private const float MAX_TAP_TIME = 1.5f;
        /// <summary>
        /// Half-width and half-height of the map in world units, which checkMapBorders reads.
        /// </summary>
        private const float widthBorder = 36.2f;
        private const float heightBorder = 25.5f;

        [SerializeField]
        private Map_2D selectInfoTextScript;
		/// <summary>
		/// Label highlighted green by the last settlement tap; the next scene tap turns it back to
		/// white.
		/// </summary>
		private TextMeshProUGUI colliderText;
        [SerializeField]
        private GUIMenu_2D guiScript;
        [SerializeField]
        private ScreenView panelViewScript;
        [SerializeField]
        private ScreenView singleScreenViewScript;
        [SerializeField]
        private LeanCameraZoomSmooth leanCameraZoomSmoothScript;
        [SerializeField]
        private GameObject infoPanelText;
        [SerializeField]
        private GameObject infoPanelHeaderText;
        [SerializeField]
        private GameObject cameraPivot;

        /// <summary>
        /// Rewritten on every checkMapBorders call, so they only hold the bounds for the last zoom
        /// checked.
        /// </summary>
        private float minX, maxX, minY, maxY;

        /// <summary>
        /// Picks which panel screen OnFingerDown opens when a touch lands off the GUI.
        /// </summary>
        public bool smallInfoPanelVisible;

        private float firstTouchTime = 0f;

        /// <summary>
        /// With a time scale of 1, t reaches 1 after about 0.3 s. Label sizes are only updated
        /// once, after the last frame. At zoom 5 and above they use zoom * cityImageScale / 100.
        /// Between 1 and 2 they use zoom / 40, so zoom 2 gives 0.05. Between 2 and 5, and below 1,
        /// they are left as they were.
        /// </summary>
        IEnumerator ScaleTransition(float initialCameraSize, float finalCameraSize) {
            float t = 0;
            while (t < 1) {
                t += Time.deltaTime * (Time.timeScale / ANIMATION_DURATION);
                leanCameraZoomSmoothScript.Zoom = Mathf.Lerp(initialCameraSize, finalCameraSize, t);
                yield return null;
            }
            if (leanCameraZoomSmoothScript.Zoom >= 5)
            {
                guiScript.ScaleTextObjects((leanCameraZoomSmoothScript.Zoom * selectInfoTextScript.cityImageScale) / TEXT_SCALE_DIVISOR);
            } else if (leanCameraZoomSmoothScript.Zoom <= 2 && leanCameraZoomSmoothScript.Zoom >= 1) {
                guiScript.ScaleTextObjects(leanCameraZoomSmoothScript.Zoom / 40);
            }
        }

        /// <summary>
        /// t grows by one per second of scaled time, and each frame lerps from the pivot's current
        /// position. This makes the glide ease in toward the target and land on it exactly once t
        /// reaches 1.
        /// </summary>
        IEnumerator ZoomTransition(Vector3 fingerPosition, float finalCameraSize) {
            float t = 0;
            // The borders use the zoom the scale animation ends at.
            Vector2 clampedVector = checkMapBorders(new Vector2(fingerPosition.x, fingerPosition.y), finalCameraSize);
            fingerPosition.x = clampedVector.x;
            fingerPosition.y = clampedVector.y;
            while (t < 1) {
				t += Time.deltaTime * Time.timeScale;
                cameraPivot.transform.position = Vector3.Lerp(cameraPivot.transform.position, fingerPosition, t);
                yield return null;
            }
        }

		/// <summary>
		/// Treats the given zoom as the view's half-height and zoom * aspect as its half-width, and
		/// clamps the pivot so the view edge stays inside the map. At zoom 5 on 1920x1080, x is kept
		/// in [-27.31, 27.31] and y in [-20.5, 20.5].
		/// </summary>
		Vector2 checkMapBorders(Vector2 clampedVector, float cameraSize){
            // The horizontal half-extent follows the screen aspect, so the allowed x range shrinks
            // on wider screens.
            float halfWidth = cameraSize * Screen.width / Screen.height;
            minX = halfWidth - widthBorder;
            maxX = widthBorder - halfWidth;
			minY = cameraSize - heightBorder;
			maxY = heightBorder - cameraSize;
            clampedVector.x = Mathf.Clamp(clampedVector.x, minX, maxX);
            clampedVector.y = Mathf.Clamp(clampedVector.y, minY, maxY);
            return clampedVector;
		}

        public void changeOrientation(DeviceOrientation orientation) {
            // The panels' collapsed heights are chosen by this; face up or down keeps the last one.
            if (orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight) {
                guiScript.currentOrientation = "Landscape";
            } else if (orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown) {
                guiScript.currentOrientation = "Portrait";
            }
            // Runs even for orientations that don't change currentOrientation.
            guiScript.resizeCharacters();
        }

        #region Input Set Functions
        /// <summary>
        /// Each handler added here is removed in OnDisable. Without that, a disabled camera would
        /// keep reacting to touches.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Hook events
            LeanTouch.OnGesture += OnGesture;
            LeanTouch.OnFingerTap += OnFingerTap;
            LeanTouch.OnFingerUp += OnFingerUp;
            LeanTouch.OnFingerDown += OnFingerDown;
            LeanTouch.OnFingerSwipe += OnFingerSwipe;
            DeviceChange.OnOrientationChange += changeOrientation;
        }

        protected virtual void OnDisable()
        {
            // Unhook events
            LeanTouch.OnGesture -= OnGesture;
            LeanTouch.OnFingerTap -= OnFingerTap;
            LeanTouch.OnFingerUp -= OnFingerUp;
            LeanTouch.OnFingerDown -= OnFingerDown;
            LeanTouch.OnFingerSwipe -= OnFingerSwipe;
            DeviceChange.OnOrientationChange -= changeOrientation;
        }

        public void OnGesture(List<LeanFinger> fingers)
        {
			// Only two-finger gestures (pinches) change label size, using the same zoom bands as
			// ScaleTransition.
			if (fingers.Count == 2) {
                if (leanCameraZoomSmoothScript.Zoom >= 5)
                {
                    guiScript.ScaleTextObjects((leanCameraZoomSmoothScript.Zoom * selectInfoTextScript.cityImageScale) / TEXT_SCALE_DIVISOR);
                }
                else if (leanCameraZoomSmoothScript.Zoom <= 2 && leanCameraZoomSmoothScript.Zoom >= 1)
                {
                    guiScript.ScaleTextObjects(leanCameraZoomSmoothScript.Zoom / 40);
                }
            }
        }

        public void OnFingerUp(LeanFinger finger)
        {
            if (finger.StartedOverGui == false)
            {
                // Runs for every finger that didn't start over the GUI, tap or not.
                guiScript.HideShowObjects();

                if (!finger.Set && finger.Age < MAX_TAP_TIME) {
                    RaycastHit hit;

                    // A world hit is used only when the UI raycast at the same point finds
                    // nothing. This stops a tap through a panel from selecting a map object.
                    bool raycast = Physics.Raycast(Camera.main.ScreenPointToRay(finger.ScreenPosition), out hit);
                    PointerEventData pointerEvents = new PointerEventData(EventSystem.current);
                    pointerEvents.position = finger.ScreenPosition;
                    List<RaycastResult> fieldsOfPointerUI = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(pointerEvents, fieldsOfPointerUI);
                    if (raycast && fieldsOfPointerUI.Count == 0)
                    {
                        if (hit.transform.gameObject.tag == "CharBubbleObject")
                        {
                            // noPortraitCharacterNames and noPortraitCharacterID are read as
                            // parallel arrays, and the first matching name wins.
                            for (int i = 0; i < guiScript.noPortraitCharacterID.Length; i++) {
                                if (hit.transform.gameObject.name == guiScript.noPortraitCharacterNames[i]) {
                                    guiScript.getCharInfo(guiScript.noPortraitCharacterID[i], true);
                                    break;
                                }
                            }
                        }else if (hit.transform.gameObject.tag == "SceneObject") {
                            panelViewScript.Transition(2);
                        }
                        else {
                            // The old highlight is cleared before the header search, even if the
                            // new hit matches nothing.
                            if (colliderText != null)
                            {
                                colliderText.color = Color.white;
                            }
                            // The hit name is matched against infoHeader, with infoType2 read at
                            // the same index. Area and Area12 hits get an area description and no
                            // label highlight, and the loop doesn't break for them. Settlements
                            // get the settlement text, a green child label, and a break.
                            for (int i = 0; i < guiScript.infoHeader.Length; i++) {
                                if (hit.transform.gameObject.name == guiScript.infoHeader[i])
                                {
                                    panelViewScript.Transition(1);
                                    if (hit.transform.gameObject.tag != "Area" && hit.transform.gameObject.tag != "Area12") {
                                        infoPanelText.GetComponent<TextMeshProUGUI>().text = selectInfoTextScript.getSettlementDescription(guiScript.language, hit.transform.gameObject.name);
                                    } else {
                                        infoPanelText.GetComponent<TextMeshProUGUI>().text = selectInfoTextScript.getAreaDescription(guiScript.language, hit.transform.gameObject.name);
                                    }
                                    infoPanelHeaderText.GetComponent<Text>().text = guiScript.infoHeader[i] + " - " + guiScript.infoType2[i];
                                    if (hit.transform.gameObject.tag != "Area" && hit.transform.gameObject.tag != "Area12"){
										colliderText = hit.transform.GetComponentInChildren<TextMeshProUGUI> ();
										colliderText.color = Color.green;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Checked on every finger-up, including touches that started over the GUI. When
            // nothing is selected, reading the name throws, and the exception is caught and
            // logged.
            if (panelViewScript.currentScreen == 2 && guiScript.sceneDirection == false && singleScreenViewScript.currentScreen == 0) {
                try
                {
                    if (EventSystem.current.currentSelectedGameObject.name == "TVRecapSlider")
                    {
                        guiScript.syncSlider(guiScript.transTime);
                    }
                }
                catch (System.Exception e) { Debug.Log("OnFingerUp TVRecapSlider " + e); }
            }
        }

        public void OnFingerTap(LeanFinger finger)
        {
			if (!finger.IsOverGui && finger.TapCount == 2)
            {
                // A double tap halves the zoom, unless that would go below 0.15, the scroll
                // minimum. In that case it zooms out by 4, e.g. 0.25 becomes 1.
                // The glide starts first, so both read the zoom before the scale animation changes it.
                if ((leanCameraZoomSmoothScript.Zoom / 2) >= 0.15f)
                {
                    StartCoroutine(ZoomTransition(finger.GetWorldPosition(0), leanCameraZoomSmoothScript.Zoom / 2));
                    StartCoroutine(ScaleTransition(leanCameraZoomSmoothScript.Zoom, leanCameraZoomSmoothScript.Zoom / 2));
                }
                else
                {
                    StartCoroutine(ZoomTransition(finger.GetWorldPosition(0), leanCameraZoomSmoothScript.Zoom * 4));
                    StartCoroutine(ScaleTransition(leanCameraZoomSmoothScript.Zoom, leanCameraZoomSmoothScript.Zoom * 4));
                }
                // Hides or shows the objects right after both animations are queued, before any
                // zoom has changed.
                guiScript.HideShowObjects();
            }
        }

        public void OnFingerDown(LeanFinger finger)
        {
            // A touch off the GUI opens screen 0, or screen 2 while the small info panel is
            // visible. A touch over the GUI changes no screen.
            if (finger.IsOverGui == false && smallInfoPanelVisible == false)
            {
                panelViewScript.Transition(0);
            } else if (finger.IsOverGui == false && smallInfoPanelVisible == true)
            {
                panelViewScript.Transition(2);
            }

            if (singleScreenViewScript.currentScreen == 1) {
				// Looks for a link in the description text under the touch, passing no camera. A
				// result of -1 means no link was hit, and any link found opens the same
				// moreInfoLink.
				int index = TMP_TextUtilities.FindIntersectingLink(guiScript.singleCharDescriptionEndText, finger.LastScreenPosition, null);
				if (index != -1) {
                    Application.OpenURL(guiScript.moreInfoLink);
				}
			}
        }

        public void OnFingerSwipe(LeanFinger finger)
        {
            // A swipe that starts on the selected object named Bar invokes onClick on every Button
            // under it, inactive ones included.
            if (finger.StartedOverGui == true && EventSystem.current.currentSelectedGameObject != null)
            {
                if (EventSystem.current.currentSelectedGameObject.name == "Bar")
                {
                    Button[] buttons = EventSystem.current.currentSelectedGameObject.GetComponentsInChildren<Button>(true);
                    foreach (Button b in buttons.Where(ob => ob != transform))
                    {
                        b.onClick.Invoke();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Scrolling changes the zoom in proportion to itself, then clamps it to [0.15, 20]. For
        /// example, zoom 10 with a scroll value of 0.1 becomes 9. Label sizes then use the same
        /// bands as the pinch and the animation.
        /// </summary>
        protected virtual void LateUpdate()
        {
            //Mouse controls
            if (Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                leanCameraZoomSmoothScript.Zoom -= leanCameraZoomSmoothScript.Zoom * Input.GetAxis("Mouse ScrollWheel");
                leanCameraZoomSmoothScript.Zoom = Mathf.Clamp(leanCameraZoomSmoothScript.Zoom, 0.15f, 20);
                guiScript.HideShowObjects();
                if (leanCameraZoomSmoothScript.Zoom >= 5) {
                    guiScript.ScaleTextObjects((leanCameraZoomSmoothScript.Zoom * selectInfoTextScript.cityImageScale) / TEXT_SCALE_DIVISOR);
                } else if (leanCameraZoomSmoothScript.Zoom <= 2 && leanCameraZoomSmoothScript.Zoom >= 1) {
                    guiScript.ScaleTextObjects(leanCameraZoomSmoothScript.Zoom / 40);
                }
            }
        }
	}
}
