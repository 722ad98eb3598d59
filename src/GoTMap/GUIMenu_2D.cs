/*
 * Runs the map app's main screen. At startup it loads the texture asset bundles, hands off to the
 * map script to load settlements, then builds the character list from the SimpleSQL database and
 * restores settings saved as ES2 keys. The recap flow starts in clickRecapButton, which builds a
 * Recap for an episode or book chapter. clickPlayButton then creates the scene bubbles, and
 * syncSlider flies the camera to whichever scene tvRecapSlider selects by way of SceneTransition.
 * Every transition starts from the cameraSize and currentCameraPosition snapshot taken just before
 * it, and ends by forcing HideShowObjects to switch map labels around zoom 4. The same component
 * also handles interstitial ads, purchases, dark-mode recolouring, list search, lazy card display
 * and the Android back and menu keys.
 */
using SA.Analytics.Google;

using GoTMap;
using LitJson;
using MaterialUI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using TMPro;
using UnityEngine.SceneManagement;

namespace GoTMap
{
    /// <summary>
    /// One MonoBehaviour holds every UI reference and all the shared recap state, so its methods
    /// talk to each other through fields rather than parameters. Coroutines started on it are
    /// cancelled by its own StopAllCoroutines calls, while those started on touchCameraScript
    /// survive.
    /// </summary>
    public class GUIMenu_2D : MonoBehaviour
    {
        /// <summary>
        /// Source of every query in this class. Most queries also pass the current language as a
        /// parameter, so what is shown depends on that setting.
        /// </summary>
        [SerializeField]
        SimpleSQL.SimpleSQLManager dbManager;
        /// <summary>
        /// Loading progress bar. It is set to 0.2 while the bundles load, 0.8 while the characters
        /// load, and 1 when loading completes.
        /// </summary>
        [SerializeField]
        LinearProgressIndicator LPI;
        /// <summary>
        /// Rounded scrollbar value at which LateUpdate last changed which character cards are
        /// expanded. It starts at 1, the top of a vertical scroll view.
        /// </summary>
        double lastScrollbarValue = 1;
        /// <summary>
        /// infoHeader, infoType and infoType2 are parallel arrays read together by showPanelOnMap.
        /// The same index i is also used on scriptMap2D.settlements, so all four must stay in the
        /// same order.
        /// </summary>
        public string[] infoHeader;
        public string[] infoType;
        public string[] infoType2;
        /// <summary>
        /// Filled by CreateCharacter only for characters that have a portrait, in the same order as
        /// the characters card list. hideShowCharacters relies on that shared index.
        /// </summary>
        public string[] characterNames;
        /// <summary>
        /// Receives every queried character, with or without a portrait, in query order. The
        /// portrait-only arrays receive a subset.
        /// </summary>
        public string[] noPortraitCharacterNames;
        public int[] characterID;
        public int[] noPortraitCharacterID;
        [SerializeField]
        Scrollbar charScrollbar;
        [SerializeField]
        MaterialSlider volumeSlider;
        [SerializeField]
        AudioSource audioSource;
        /// <summary>
        /// Name of the area or settlement whose detail page was opened last. showPanelOnMap
        /// compares it with infoHeader.
        /// </summary>
        [SerializeField]
        string showPOIMap;
        [SerializeField]
        MaterialNavDrawer navDrawer;
        /// <summary>
        /// The three ScreenView fields are checked in LateUpdate through currentScreen, where 0
        /// means the view is at its base screen.
        /// </summary>
        [SerializeField]
        ScreenView singleScreenViewScript;
        [SerializeField]
        ScreenView screenViewScript;
        [SerializeField]
        ScreenView panelViewScript;
        [SerializeField]
        TouchCamera touchCameraScript;
        [SerializeField]
        Lean.Touch.LeanCameraZoomSmooth leanCameraZoomSmoothScript;
        [SerializeField]
        InputField searchCharacterInputText;
        [SerializeField]
        InputField searchAreaInputText;
        [SerializeField]
        InputField searchSettlementsInputText;
        [SerializeField]
        RectTransform singleArea;
        [SerializeField]
        RectTransform singleSettlement;
        [SerializeField]
        RectTransform singleCharHistoryContent;
        [SerializeField]
        RectTransform singleCharDescriptionContent;
        [SerializeField]
        RectTransform singleSeasonContent;
        [SerializeField]
        RectTransform miniPanelHeight;
        [SerializeField]
        RectTransform miniSceneHeight;
        [SerializeField]
        RectTransform miniPanelContent;
        [SerializeField]
        RectTransform miniSceneContent;
        [SerializeField]
        RectTransform singleBookContent;
        [SerializeField]
        RectTransform bookContent;
        [SerializeField]
        Text singleCharHeader;
        [SerializeField]
        Text singleAreaHeader;
        [SerializeField]
        Text singleSettlementHeader;
        [SerializeField]
        Text sceneNextEpisodeText;
        [SerializeField]
        Text seasonHeader;
        [SerializeField]
        Text singleEpisodeHeader;
        [SerializeField]
        Text bookHeader;
        [SerializeField]
        TextMeshProUGUI singleCharDescription;
        [SerializeField]
        TextMeshProUGUI singleCharHistory;
        [SerializeField]
        TextMeshProUGUI singleAreaText;
        [SerializeField]
        TextMeshProUGUI singleSettlementText;
        [SerializeField]
        TextMeshProUGUI seasonDescription;
        [SerializeField]
        TextMeshProUGUI singleEpisodeText;
        [SerializeField]
        TextMeshProUGUI bookDescription;
        [SerializeField]
        TextMeshProUGUI loadingText;
        public TextMeshProUGUI singleCharDescriptionEndText;
        [SerializeField]
        Toggle switchToggle;
        [SerializeField]
        Toggle darkToggle;
        [SerializeField]
        Image singleEpisodeImage;
        [SerializeField]
        Image singleSeasonImage;
        [SerializeField]
        Image singleBookImage;
        [SerializeField]
        GameObject locationPrefab;
        [SerializeField]
        GameObject m_CharItemPrefab;
        [SerializeField]
        GameObject m_QuoteItemPrefab;
        [SerializeField]
        GameObject areaPrefab;
        [SerializeField]
        GameObject settlementPrefab;
        [SerializeField]
        GameObject episodePrefab;
        [SerializeField]
        GameObject sceneBubblePrefab;
        [SerializeField]
        GameObject sceneCharBubblePrefab;
        [SerializeField]
        GameObject sceneCharPrefab;
        [SerializeField]
        GameObject currentSceneParticle;
        [SerializeField]
        GameObject particleParent;
        [SerializeField]
        GameObject menuButton;
        [SerializeField]
        GameObject sceneText;
        [SerializeField]
        GameObject scenePreviousButton;
        [SerializeField]
        GameObject sceneNextButton;
        [SerializeField]
        GameObject sceneNextEpisode;
        [SerializeField]
        GameObject previousButton;
        [SerializeField]
        GameObject miniSceneScrollbar;
        [SerializeField]
        GameObject characterParent;
        [SerializeField]
        GameObject areaParent;
        [SerializeField]
        GameObject settlementParent;
        [SerializeField]
        GameObject quoteParent;
        [SerializeField]
        GameObject goToEpisodeButton;
        [SerializeField]
        GameObject loadingParent;
        [SerializeField]
        GameObject sceneHeaderText;
        [SerializeField]
        GameObject tvSeriesParent;
        /// <summary>
        /// Slider that selects the current scene in TV mode or the current chapter in book mode.
        /// Its maxValue is set in clickPlayButton.
        /// </summary>
        public GameObject tvRecapSlider;
        [SerializeField]
        GameObject miniPanelScrollbar;
        [SerializeField]
        GameObject infoPanelText;
        [SerializeField]
        GameObject infoPanelHeaderText;
        [SerializeField]
        GameObject infoPanelArrow;
        [SerializeField]
        GameObject infoSceneArrow;
        [SerializeField]
        GameObject sceneButtonContent;
        [SerializeField]
        GameObject sceneMainCharsText;
        [SerializeField]
        GameObject sceneBGCharsText;
        [SerializeField]
        GameObject sceneMainChars;
        [SerializeField]
        GameObject sceneBGChars;
        [SerializeField]
        GameObject sceneButtonContentText;
        [SerializeField]
        GameObject chapterContent;
        [SerializeField]
        GameObject bubbleParent;
        [SerializeField]
        GameObject bubbleCharParent;
        [SerializeField]
        GameObject nextButton;
        [SerializeField]
        GameObject playButton;
        [SerializeField]
        GameObject stopButton;
        [SerializeField]
        GameObject menu2Button;
        [SerializeField]
        GameObject ratePopup;
        /// <summary>
        /// The pivot the camera follows. Every transition and every go-to action moves this object
        /// rather than the camera itself.
        /// </summary>
        [SerializeField]
        GameObject cameraPivot;
        [SerializeField]
        GameObject map;
        /// <summary>
        /// Shown and hidden together with map by ShowMapBehind and HideMapBehind.
        /// </summary>
        [SerializeField]
        GameObject coll;
        /// <summary>
        /// miniScene and infoPanel are the two sliding panels that swipeScene and swipePanel resize
        /// between expanded and collapsed.
        /// </summary>
        public RectTransform miniScene;
        public RectTransform infoPanel;

        /// <summary>
        /// Id of the episode or book chapter being recapped. It is saved as lastEpisode or
        /// lastBookChapter so it can be resumed later.
        /// </summary>
        int recapEpisode = 12;
        /// <summary>
        /// Page index used by LateUpdate to expand or collapse character cards in blocks.
        /// checkSearch resets it to 1.
        /// </summary>
        int pos = 1;
        int currentSeason = 1;
        /// <summary>
        /// Number of chapters returned for book 1 by createBookChapters. It caps clickNextButton
        /// and becomes the slider maximum in book mode.
        /// </summary>
        int bookChaptersCount;
        int later;
        /// <summary>
        /// Recomputed from the zoom distance at the start of each transition, so the value it
        /// starts with is never read.
        /// </summary>
        float transitionDuration = 1.5f;
        /// <summary>
        /// Zoom captured just before a transition starts. PlayTransition and SceneTransition use it
        /// as the starting point for their zoom interpolation.
        /// </summary>
        float cameraSize = 5f;
        /// <summary>
        /// Scene transition time. Only 0.7 and 0 are produced by toggleTransitions, and 0 makes
        /// SceneTransition jump straight to the scene.
        /// </summary>
        public float transTime = 0.7f;
        float singleAreaFontSize;
        float singleAreaX;
        float singleAreaY;
        float singleSettlementX;
        float singleSettlementY;
        /// <summary>
        /// Start point of each camera interpolation. It is refreshed from the pivot before every
        /// transition.
        /// </summary>
        Vector3 currentCameraPosition = new Vector3(-20f, 0f, 0f);
        /// <summary>
        /// Target position of the current scene, taken from the recap coordinates.
        /// </summary>
        Vector3 sceneCameraPosition = Vector3.zero;
        /// <summary>
        /// Fixed overview position that the camera zooms out to between scenes.
        /// </summary>
        Vector3 mainCameraPosition = new Vector3(-20f, 0f, 0f);
        /// <summary>
        /// Records which label state HideShowObjects applied last. True means the zoomed-in state
        /// was applied, and the transitions set it on purpose so the next call is forced to switch.
        /// </summary>
        bool runOnce = true;
        /// <summary>
        /// True while the mini scene panel is expanded. It also decides whether a scene shows its
        /// full synopsis or its short text.
        /// </summary>
        public bool sceneDirection;
        public bool dark;
        /// <summary>
        /// True while the info panel is expanded.
        /// </summary>
        public bool panelDirection;
        /// <summary>
        /// True while the scene text shows the transcript instead of the synopsis.
        /// </summary>
        bool switchTranSyn;
        bool isBook;
        /// <summary>
        /// Gates interstitial ads. It is set false when an ad is shown and back to true 120 seconds
        /// later by StartTimer.
        /// </summary>
        bool timer = true;
        /// <summary>
        /// firstStateChange and firstHide limit the WarpText calls in DoChangeObjectState to the
        /// first activation and the first hide.
        /// </summary>
        bool firstStateChange = true;
        bool firstHide = true;
        /// <summary>
        /// Set once an interstitial fails to load. It disables every later attempt to show an ad
        /// for the rest of the session.
        /// </summary>
        bool interstitialFailed;
        /// <summary>
        /// Set when the exit button shows an ad, so the ad-closed handler quits the app afterwards.
        /// </summary>
        bool isExiting;
        /// <summary>
        /// Current recap. Start creates an empty one so that DestroyEverything and the infoScene
        /// arrays can be used before any recap has been chosen.
        /// </summary>
        Recap recapInstance;

        [SerializeField]
        Map_2D scriptMap2D;
        /// <summary>
        /// Language passed to every translated query. loadInfo replaces it with the saved value.
        /// </summary>
        public string language = "English";
        public string currentOrientation = "Portrait";
        public string moreInfoLink;

        /// <summary>
        /// Objects resized by ScaleTextObjects. This class only reads the list and never adds to
        /// it.
        /// </summary>
        public List<GameObject> cities = new List<GameObject>();
        /// <summary>
        /// One card per character that has a portrait, in CreateCharacter order. LateUpdate and the
        /// search filter show and hide the cards' child 1 by index.
        /// </summary>
        List<GameObject> characters = new List<GameObject>();
        List<GameObject> areas = new List<GameObject>();
        List<GameObject> settlements = new List<GameObject>();
        /// <summary>
        /// Quote rows of the open character page. They are destroyed and rebuilt on every
        /// getCharInfo call.
        /// </summary>
        List<GameObject> singleQuoteRows = new List<GameObject>();
        /// <summary>
        /// Character entries of the current scene. They are rebuilt by recapGenerateSceneCharacters
        /// and destroyed by clearEverything.
        /// </summary>
        List<GameObject> charSceneInfo = new List<GameObject>();
        List<GameObject> episodeItems = new List<GameObject>();
        /// <summary>
        /// Chapter list items created by createBookChapters.
        /// </summary>
        List<GameObject> bookChapters = new List<GameObject>();
        List<characterData> charData = new List<characterData>();
        List<seasonData> ssData = new List<seasonData>();
        List<episodeData> epData = new List<episodeData>();
        List<bookData> bData = new List<bookData>();
        List<checkEpisodeData> checkEpData = new List<checkEpisodeData>();
        List<checkEpisodeExists> checkEpExists = new List<checkEpisodeExists>();

        /// <summary>
        /// UI elements registered for dark mode. darkModeHid recolours every entry in these lists.
        /// </summary>
        public List<Image> darkModeImage = new List<Image>();
        public List<Image> inverseDarkModeImage = new List<Image>();
        public List<Text> darkModeText = new List<Text>();
        public List<TextMeshProUGUI> darkModeTextMeshPRO = new List<TextMeshProUGUI>();
        public List<MaterialInputField> darkModeMUI = new List<MaterialInputField>();
        public List<VectorImage> darkModeIcons = new List<VectorImage>();

        /// <summary>
        /// Asset bundles opened once in LoadTextures. Every sprite lookup in this class goes
        /// through them, and misc holds the "unknown" placeholder.
        /// </summary>
        AssetBundle characterAssetBundle;
        AssetBundle seasonAssetBundle;
        AssetBundle episodeAssetBundle;
        AssetBundle miscAssetBundle;
        AssetBundle bookAssetBundle;

        void Awake()
        {
            // Caps rendering at 30 frames per second.
            Application.targetFrameRate = 30;
            InitLandscapeSupport();
            UM_AdManager.ResetActions();
            UM_AdManager.OnInterstitialLoaded += HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail += HandleOnInterstitialLoadFail;
            UM_AdManager.OnInterstitialClosed += HandleOnInterstitialClosed;
            // Connects to billing in a coroutine so that a thrown connection error is only logged.
            StartCoroutine(ConnectBillingClient());

            GA_Manager.StartTracking();

            // Register service connection callback
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
            // Registering purchase callback
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        }

        /// <summary>
        /// Re-applies the orientation rules each time the app resumes.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                InitLandscapeSupport();
            }
        }

        /// <summary>
        /// Portrait is always allowed. Upside-down portrait and both landscape orientations follow
        /// the permission returned by AllowAutorotation.
        /// </summary>
        void InitLandscapeSupport()
        {
            bool allowReverseLandscape = AndroidRotationLockUtil.AllowAutorotation();
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = allowReverseLandscape;
            Screen.autorotateToLandscapeLeft = allowReverseLandscape;
            Screen.autorotateToLandscapeRight = allowReverseLandscape;
        }

        /// <summary>
        /// Loads the next interstitial after each close. When the close follows clickExitButton,
        /// isExiting makes it quit the app.
        /// </summary>
        void HandleOnInterstitialClosed()
        {
            Debug.Log("Interstitial Ad was closed");
            UM_AdManager.LoadInterstitialAd();

            if (isExiting)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Detaches all three ad handlers and sets interstitialFailed, which blocks every later
        /// attempt to show an ad in clickStopButton, goToNextEpisode and clickExitButton.
        /// </summary>
        void HandleOnInterstitialLoadFail()
        {
            Debug.Log("Interstitial failed to load");
            UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
            UM_AdManager.OnInterstitialClosed -= HandleOnInterstitialClosed;
            interstitialFailed = true;
        }

        /// <summary>
        /// Detaches only the load and fail handlers. The close handler stays attached so closing
        /// still reloads the ad or quits on exit.
        /// </summary>
        void HandleOnInterstitialLoaded()
        {
            Debug.Log("Interstitial ad content ready");
            UM_AdManager.OnInterstitialLoaded -= HandleOnInterstitialLoaded;
            UM_AdManager.OnInterstitialLoadFail -= HandleOnInterstitialLoadFail;
        }

        /// <summary>
        /// Logs the dismissal error and then quits the app.
        /// </summary>
        void OnInterstitialDismissed(AMN_InterstitialDismissedResult result)
        {
            Debug.Log(result.Error_message);
            Application.Quit();
        }
    
        // Reporting whether ir there was a service connection error and that the shop was successfully loaded or not
        void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
        {
            // Detaches itself, so only the first connection result is ever logged.
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

            if (result.isSuccess)
            {
                // Service connection was successfull
                Debug.Log("Connected");
            }
            else
            {
                // Service connection failed
                Debug.Log("Failed to connect");
            }
        }

        // Completion of a purchase
        void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
        {
            // Cheking if it was a successful purchase
            if (result.isSuccess)
            {
                // Our purchase was successful
                Debug.Log("Product " + result.product.id + " purchase Success");
                // Marks the product as owned by saving a value under a key built from its id.
                // Start and the ad checks test the key built from "adfr", so buying a product with
                // that id turns interstitials off.
                ES2.Save("t", "settings.gal?tag=" + result.product.id);
                // Tells the user the purchase succeeded.
                ToastMessage("Product purchased successfully!");
            }
        }

        /// <summary>
        /// Requests a fixed address and passes true to the callback only when the request ends with
        /// no error. Any error at all counts as having no connection.
        /// </summary>
        public IEnumerator DoInternetCheck(Action<bool> action)
        {
            WWW www = new WWW("http://www.appmaker.example/checkConnection");
            yield return www;

            if (www.error != null)
            {
                action(false);
            }

            else
            {
                action(true);
            }
        }

        /// <summary>
        /// Starts a purchase only after the connectivity check passes; otherwise shows a toast.
        /// </summary>
        public void purchaseItem(string productID)
        {
            StartCoroutine(DoInternetCheck((bool isConnected) => {
                if (isConnected)
                    UM_InAppPurchaseManager.Client.Purchase(productID);
                else
                    ToastMessage("An internet connection is necessary to purchase the item.");
            }));
        }

        /// <summary>
        /// After the connectivity check, re-saves the ownership key for every known product that
        /// the connected client reports as purchased. One toast reports whether anything was found.
        /// </summary>
        public void restorePurchase()
        {
            StartCoroutine(DoInternetCheck((bool isConnected) => {
                if (isConnected)
                {
                    bool purchaseFound = false;
                    foreach (UM_InAppProduct item in UM_InAppPurchaseManager.InAppProducts)
                    {
                        // Both checks run for each product, so a disconnected client restores
                        // nothing and the user sees the "no products" toast.
                        if (UM_InAppPurchaseManager.Client.IsConnected && UM_InAppPurchaseManager.Client.IsProductPurchased(item.id))
                        {
                            // Item is purchased, just save it again
                            ES2.Save("t", "settings.gal?tag=" + item.id);
                            purchaseFound = true;
                        }
                    }
                    if (purchaseFound)
                        ToastMessage("Purchased items have been restored.");
                    else
                        ToastMessage("No products have been found for this account.");
                }
                else
                    ToastMessage("An internet connection is necessary to restore purchased items.");
            }));
        }

        /// <summary>
        /// Connect is wrapped in try so that a failing billing service only logs. The single yield
        /// exists because StartCoroutine needs an iterator.
        /// </summary>
        IEnumerator ConnectBillingClient()
        {
            try
            {
                UM_InAppPurchaseManager.Client.Connect();
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
            yield return null;
        }

        // This wait and StartTimer run on the camera's script, so that the recap's StopAllCoroutines
        // does not cancel them.
        IEnumerator delayedRatePopup()
        {
            // 60 seconds of delay
            yield return new WaitForSeconds(60f);
            // Shows the rating popup after the wait, unless something has stopped the coroutine on
            // the camera script first.
            ratePopup.SetActive(true);
        }

        /// <summary>
        /// Zooms and pans back to the overview. It lasts |20 − cameraSize| / 10 seconds of scaled
        /// time: from zoom 0.5 that is 1.95 s, and at zoom 20 the duration is 0, so t becomes
        /// infinite and the first step already lands at the end.
        /// </summary>
        IEnumerator PlayTransition(int episodeID)
        {
            float t = 0.0f;
            transitionDuration = Mathf.Abs(20f - cameraSize) / 10f;
            while (t < 1.0f)
            {
                // Dividing by the duration makes t reach 1 after exactly transitionDuration scaled
                // seconds at any frame rate.
                t += Time.deltaTime * (Time.timeScale / transitionDuration);
                cameraPivot.transform.position = Vector3.Lerp(currentCameraPosition, mainCameraPosition, t);
                leanCameraZoomSmoothScript.Zoom = Mathf.Lerp(cameraSize, 20f, t);
                // Rescales the city labels every frame to match the changing zoom.
                ScaleObjects();
                yield return null;
            }
            // Forcing runOnce to true makes HideShowObjects take its zoom ≥ 4 branch at zoom 20
            // and show the overview labels.
            runOnce = true;
            HideShowObjects();
        }

        /// <summary>
        /// Moves the camera to sceneCameraPosition. A transitionTime of 0 jumps straight there at
        /// zoom 0.5. Any other value only selects the animated path, because the durations are
        /// recomputed from the zoom.
        /// </summary>
        IEnumerator SceneTransition(float transitionTime)
        {
            float t = 0.0f;
            if (transitionTime == 0)
            {
                cameraPivot.transform.position = sceneCameraPosition;
                leanCameraZoomSmoothScript.Zoom = 0.5f;
            }

            else
            {
                transitionDuration = Mathf.Abs(20f - cameraSize) / 10f;
                // Applies the overview label state before the animation starts, so labels do not
                // switch in the middle of the flight.
                HideObjects();
                while (t < 1.0f)
                {
                    t += Time.deltaTime * (Time.timeScale / transitionDuration);
                    // A scene more than 4 units away, or a zoom above 5, makes phase one zoom out
                    // to 20 at the overview. Otherwise phase one pans straight to the scene.
                    // Example: starting at zoom 2 and 10 units away, phase one zooms out over 1.8
                    // s.
                    if ((currentCameraPosition - sceneCameraPosition).magnitude > 4f || cameraSize > 5f)
                    {
                        cameraPivot.transform.position = Vector3.Lerp(currentCameraPosition, mainCameraPosition, t);
                        leanCameraZoomSmoothScript.Zoom = Mathf.Lerp(cameraSize, 20f, t);
                    }

                    else
                    {
                        cameraPivot.transform.position = Vector3.Lerp(currentCameraPosition, sceneCameraPosition, t);
                    }
                    yield return null;
                }
                // Phase two starts from the overview position and the zoom reached in phase one.
                // Its duration is |10 − zoom| / 11, so from zoom 20 it lasts about 0.91 s while
                // zooming in to 0.5.
                t = 0.0f;
                Vector3 oldCurrentCameraPosition = currentCameraPosition;
                currentCameraPosition = mainCameraPosition;
                cameraSize = leanCameraZoomSmoothScript.Zoom;
                transitionTime = Mathf.Abs(10f - cameraSize) / 11f;
                while (t < 1.0f)
                {
                    t += Time.deltaTime * (Time.timeScale / transitionTime);
                    // The same distance test is made against the saved starting position. A nearby
                    // scene therefore skips the zoom-in, and phase two only waits out its
                    // duration.
                    if ((oldCurrentCameraPosition - sceneCameraPosition).magnitude > 4f || cameraSize > 5f)
                    {
                        cameraPivot.transform.position = Vector3.Lerp(currentCameraPosition, sceneCameraPosition, t);
                        leanCameraZoomSmoothScript.Zoom = Mathf.Lerp(cameraSize, 0.5f, t);
                    }
                    yield return null;
                }
            }
            // Setting runOnce to false makes HideShowObjects take its zoom < 4 branch at zoom 0.5
            // and switch to the close-up labels.
            runOnce = false;
            HideShowObjects();
        }

        void Start()
        {
            // Ads are set up only when the "adfr" key has never been saved.
            if (!ES2.Exists("settings.gal?tag=adfr"))
            {
                UM_AdManager.Init();
                UM_AdManager.LoadInterstitialAd();
            }
            
            if(ES2.Exists("settings.gal?tag=volume"))
            {
                // The slider runs from 0 to 30, so a saved volume of 0.5 puts it at 15.
                audioSource.volume = ES2.Load<float>("settings.gal?tag=volume");
                volumeSlider.slider.value = (audioSource.volume) * 30;
                volumeSlider.OnSliderValueChanged(1);
            }
            // An empty Recap lets clickRecapButton call DestroyEverything, and the buttons read
            // infoSceneName, before a real recap exists.
            recapInstance = new Recap();
            StartCoroutine(LoadTextures());
        }

        IEnumerator LoadTextures()
        {
            // The progress and text are set, then the 0.1 s wait lets them draw before the
            // synchronous LoadFromFile calls block the frame.
            LPI.SetProgress(0.2f, true);
            loadingText.text = "Loading Textures...";

            yield return new WaitForSeconds(0.1f);
            characterAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "characters"));
            seasonAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "seasons"));
            episodeAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "episodes"));
            miscAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "misc"));
            bookAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "book"));
            // Loading continues in the map script. This class only resumes in CreateCharacter,
            // which it never starts itself.
            StartCoroutine(scriptMap2D.getSettlementInfo(language));
        }

        /// <summary>
        /// Counts app launches, decides whether to schedule the rating popup, and restores or
        /// creates the language, transition and dark-mode settings.
        /// </summary>
        public void loadInfo()
        {
            if (ES2.Exists("settings.gal?tag=timesopened"))
            {
                ES2.Save((ES2.Load<int>("settings.gal?tag=timesopened") + 1), "settings.gal?tag=timesopened");
            }

            else
            {
                ES2.Save(1, "settings.gal?tag=timesopened");
            }

            // With no rating and no postponement saved, the popup is scheduled. After a
            // postponement it is scheduled only on the launch whose count equals ratelater:
            // "Later" on launch 5 saves 8, so the popup returns on launch 8.
            if (!ES2.Exists("settings.gal?tag=rating") && !ES2.Exists("settings.gal?tag=ratelater"))
            {
                touchCameraScript.StartCoroutine(delayedRatePopup());
            }
            else if (ES2.Exists("settings.gal?tag=ratelater"))
            {
                if (ES2.Load<int>("settings.gal?tag=ratelater") == ES2.Load<int>("settings.gal?tag=timesopened"))
                {
                    touchCameraScript.StartCoroutine(delayedRatePopup());
                }
            }

            // The language key stands for the whole settings group, because createNewOptions
            // writes all three keys together.
            if (ES2.Exists("settings.gal?tag=language"))
            {
                language = ES2.Load<string>("settings.gal?tag=language");
                transTime = ES2.Load<float>("settings.gal?tag=transTime");
                dark = ES2.Load<bool>("settings.gal?tag=dark");
                // The transitions toggle is on only when the saved time is exactly 0.7, the value
                // toggleTransitions writes.
                switchToggle.isOn = transTime == 0.7f;
                darkToggle.isOn = dark;
                if (dark)
                {
                    darkModeHid(true);
                    // Dark input-field colours are applied a second time after a 2 s delay.
                    StartCoroutine(delayedDarkInputFields());
                }
                else
                {
                    darkModeHid(false);
                }
            }

            else
            {
                // On the first launch the defaults are saved and light mode is applied. That also
                // builds the area and settlement lists through darkModeHid.
                createNewOptions();
            }
        }

        void createNewOptions()
        {
            ES2.Save(dark, "settings.gal?tag=dark");
            darkModeHid(false);
            ES2.Save(language, "settings.gal?tag=language");
            ES2.Save(transTime, "settings.gal?tag=transTime");
        }

        public void syncVolume()
        {
            // Maps the 0–30 slider to a 0–1 volume, so 15 gives 0.5, and saves it for Start to
            // restore.
            audioSource.volume = volumeSlider.slider.value / 30;
            ES2.Save(audioSource.volume, "settings.gal?tag=volume");
        }

        // Rate button
        public void clickRateButton()
        {
            try
            {
                // Opens the store page for this app. Any exception is only logged.
                Application.OpenURL("market://details?id=com.example.gotmap");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        public void clickGoToPROButton()
        {
            try
            {
                // Opens the store page for the other app. Any exception is only logged.
                Application.OpenURL("market://details?id=com.example.gotmappro");
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Switches the current scene's text between synopsis and transcript. The button label
        /// names the mode it switches to next.
        /// </summary>
        public void clickSwitchButton()
        {
            if (switchTranSyn)
            {
                sceneButtonContentText.GetComponent<Text>().text = "Switch to Transcript";
                switchTranSyn = false;
                for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
                {
                    // The current scene is the entry whose header equals "Scene " plus the slider
                    // value, so slider value 3 matches "Scene 3".
                    if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value))
                    {
                        sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneSynopsis[i];
                    }
                }
            }

            else
            {
                sceneButtonContentText.GetComponent<Text>().text = "Switch to Synopsis";
                switchTranSyn = true;
                for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
                {
                    if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value))
                    {
                        sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneTranscript[i];
                    }
                }
            }
        }

        public void clickRecapButton(bool book)
        {
            if (ES2.Exists("settings.gal?tag=currentSeason"))
            {
                // Restores the season last browsed, if one was saved.
                currentSeason = ES2.Load<int>("settings.gal?tag=currentSeason");
            }
            // The UNION always adds a row holding 0, and a 1 is added only when the episode has a
            // translation row. Count is therefore 2 for an episode that can be shown and 1
            // otherwise.
            checkEpExists = dbManager.Query<checkEpisodeExists>("select 1 from xxgot_episodes a join xxgot_episodes_tl b on b.episode_id = a.id where a.id = ? union select 0", recapEpisode);

            if (book)
            {
                isBook = true;
                // Book chapters have no transcript, so the switch button's container is hidden.
                // The saved chapter is what the resume dialog reads.
                sceneButtonContentText.transform.parent.parent.gameObject.SetActive(false);
                ES2.Save(recapEpisode, "settings.gal?tag=lastBookChapter");
            }

            else if (checkEpExists.Count > 1)
            {
                isBook = false;
                sceneButtonContentText.transform.parent.parent.gameObject.SetActive(true);
                ES2.Save(recapEpisode, "settings.gal?tag=lastEpisode");

            }

            // Closes the current screen and every recap control before the new recap is built.
            screenViewScript.Transition(0);
            stopButton.SetActive(false);
            nextButton.SetActive(false);
            previousButton.SetActive(false);
            tvRecapSlider.SetActive(false);
            clearEverything();
            recapInstance.DestroyEverything();
            // Snapshots the zoom and camera position that PlayTransition starts from.
            cameraSize = leanCameraZoomSmoothScript.Zoom;
            currentCameraPosition = cameraPivot.transform.position;
            // When the id is neither a book chapter nor a valid episode, the scene is cleared but
            // no recap, play button or transition follows.
            if (isBook || checkEpExists.Count > 1)
            {
                playButton.SetActive(true);
                // The new Recap receives the map prefabs and the database, so its coordinates and
                // scene arrays exist before Play is pressed.
                recapInstance = new Recap(book, recapEpisode, particleParent, locationPrefab, dbManager);
                StartCoroutine(PlayTransition(recapEpisode));
            }
        }

        public void ToastMessage(string errorMessage)
        {
            ToastManager.Show(errorMessage, null);
        }

        /// <summary>
        /// Starts playback. It shows the scene controls, builds the bubbles or chapter data,
        /// configures the slider and flies to the first scene.
        /// </summary>
        public void clickPlayButton()
        {
            stopButton.SetActive(true);
            nextButton.SetActive(true);
            previousButton.SetActive(true);
            tvRecapSlider.SetActive(true);
            panelViewScript.Transition(2);
            playButton.SetActive(false);
            // Everything depends on the recap having at least one coordinate. Without one, only
            // the buttons and lists change.
            if (recapInstance.bCoords.Count > 0)
            {
                clearEverything();
                recapInstance.DestroyLocations();
                if (!isBook)
                {
                    // TV mode creates one bubble per scene and starts at scene 1.
                    recapInstance.GenerateSceneBubbles(isBook, recapEpisode, language, sceneBubblePrefab, bubbleParent, currentSceneParticle);
                    tvRecapSlider.GetComponent<Slider>().value = 1;
                }
                else
                {
                    // createBookChapters(1) rebuilds the chapters of book 1 to set
                    // bookChaptersCount. The list items it creates are destroyed a few lines
                    // below.
                    createBookChapters(1);
                    tvRecapSlider.GetComponent<Slider>().value = recapEpisode;
                }
                sceneCameraPosition = new Vector3(recapInstance.bCoords[0].X,
                                                 recapInstance.bCoords[0].Y, 0f);

                if (isBook)
                {
                    tvRecapSlider.GetComponent<Slider>().maxValue = bookChaptersCount;
                }

                else
                {
                    // In TV mode the slider runs over the scene ids, so 8 scenes gives a range of
                    // 1–8.
                    tvRecapSlider.GetComponent<Slider>().maxValue = recapInstance.infoSceneID.Length;
                }
                tvRecapSlider.GetComponent<MaterialSlider>().OnSliderValueChanged(1);
                tvRecapSlider.GetComponent<MaterialSlider>().RebuildDots();
                tvRecapSlider.SetActive(true);
                // Flies to the first scene using the user's transition setting.
                syncSlider(transTime);
            }

            menu2Button.SetActive(true);
            menuButton.SetActive(false);
            // The chapter and episode list items are not needed during playback, so they are
            // destroyed.
            NoCorDestroyObjects(bookChapters);
            bookChapters.Clear();
            StartCoroutine(DoDestroyObjects(episodeItems));
            episodeItems.Clear();
        }

        public void clickFacebookButton()
        {
            Application.OpenURL("fb://profile/exampleapps");
        }

        public void clickTwitterButton()
        {
            Application.OpenURL("twitter://user?screen_name=exampleappsdev");
        }

        /// <summary>
        /// Ends playback. It hides the scene controls, clears the recap, zooms back to the overview
        /// and may show an interstitial.
        /// </summary>
        public void clickStopButton()
        {
            stopButton.SetActive(false);
            playButton.SetActive(false);
            nextButton.SetActive(false);
            sceneNextEpisode.SetActive(false);
            previousButton.SetActive(false);
            tvRecapSlider.GetComponent<MaterialSlider>().OnSliderValueChanged(1);
            tvRecapSlider.GetComponent<MaterialSlider>().RebuildDots();
            tvRecapSlider.SetActive(false);
            setSmallSceneBool(false);
            menu2Button.SetActive(false);
            menuButton.SetActive(true);
            clearEverything();
            recapInstance.DestroyEverything();
            StartCoroutine(PlayTransition(recapEpisode));
            // An ad appears only without the "adfr" key, with no earlier load failure, with an ad
            // ready and with the 120 s timer elapsed. The timer restarts on the camera script, out
            // of reach of StopAllCoroutines here.
            if (!ES2.Exists("settings.gal?tag=adfr") && !interstitialFailed && GoogleMobileAd.IsInterstitialReady && timer)
            {
                UM_AdManager.ShowInterstitialAd();
                timer = false;
                touchCameraScript.StartCoroutine(StartTimer());
            }
        }

        /// <summary>
        /// Moves to the next scene or chapter. In book mode recapEpisode stops advancing once it
        /// equals bookChaptersCount.
        /// </summary>
        public void clickNextButton()
        {
            if (isBook && recapEpisode != bookChaptersCount)
            {
                recapEpisode++;
                ES2.Save(recapEpisode, "settings.gal?tag=lastBookChapter");
            }
            else if (!isBook)
            {
                ES2.Save(recapEpisode, "settings.gal?tag=lastEpisode");
            }
            // Stops any transition still running before the new one begins.
            StopAllCoroutines();
            // The post-increment passes the old value to the MaterialSlider and raises the slider
            // by one, so slider 3 shows scene 4 in syncSlider below.
            tvRecapSlider.GetComponent<MaterialSlider>().OnSliderValueChanged(tvRecapSlider.GetComponent<Slider>().value++);
            
            syncSlider(transTime);
            tvRecapSlider.GetComponent<MaterialSlider>().RebuildDots();
            panelViewScript.Transition(2);
        }

        /// <summary>
        /// Mirror of clickNextButton. In book mode the chapter does not go below 1, and the slider
        /// drops by one through the post-decrement.
        /// </summary>
        public void clickPreviousButton()
        {
            if (isBook && recapEpisode != 1)
            {
                recapEpisode--;
                ES2.Save(recapEpisode, "settings.gal?tag=lastBookChapter");
            }

            else if (!isBook)
            {
                ES2.Save(recapEpisode, "settings.gal?tag=lastEpisode");
            }
            StopAllCoroutines();
            tvRecapSlider.GetComponent<MaterialSlider>().OnSliderValueChanged(tvRecapSlider.GetComponent<Slider>().value--);
            syncSlider(transTime);
            tvRecapSlider.GetComponent<MaterialSlider>().RebuildDots();
            panelViewScript.Transition(2);
        }

        /// <summary>
        /// Stops this component's coroutines, destroys the scene's character entries, resets map
        /// labels, moves the scene particle off-screen to (−100, −100) and snapshots the camera for
        /// the next transition.
        /// </summary>
        void clearEverything()
        {
            StopAllCoroutines();
            StartCoroutine(DoDestroyObjects(charSceneInfo));
            charSceneInfo.Clear();
            HideObjects();
            currentSceneParticle.transform.localPosition = new Vector3(-100f, -100f, -1f);
            cameraSize = leanCameraZoomSmoothScript.Zoom;
            currentCameraPosition = cameraPivot.transform.position;
        }

        /// <summary>
        /// Flies to the scene the slider points at and fills the header, text and character lists.
        /// transitionTime is passed on to SceneTransition, where 0 means jump.
        /// </summary>
        public void syncSlider(float transitionTime)
        {
            if (isBook)
            {
                // In book mode the bubbles are rebuilt for the chapter number, and scene data is
                // always read from index 0.
                recapInstance.GenerateSceneBubbles(isBook, (int)tvRecapSlider.GetComponent<Slider>().value, language, sceneBubblePrefab, bubbleParent, currentSceneParticle);
                cameraSize = leanCameraZoomSmoothScript.Zoom;
                currentCameraPosition = cameraPivot.transform.position;
                sceneCameraPosition = new Vector3(recapInstance.bCoords[0].X,
                                             recapInstance.bCoords[0].Y, 0f);
                currentSceneParticle.transform.localPosition = new Vector3(recapInstance.bCoords[0].X,
                                                                          recapInstance.bCoords[0].Y,
                                                                          -1f);
                StartCoroutine(SceneTransition(transitionTime));
                // 0.025 × 20 gives the city objects a scale of 0.5 for the close-up view.
                ScaleTextObjects(0.025f);
                sceneHeaderText.GetComponent<Text>().text = "Chapter " + tvRecapSlider.GetComponent<Slider>().value + " - " + recapInstance.infoSceneLocation[0];
                if (sceneDirection)
                {
                    sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneSynopsis[0];
                }
                else
                {
                    sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneShort[0];
                }
                recapGenerateSceneCharacters(recapInstance.GenerateSceneCharacterBubbles(isBook, (int)tvRecapSlider.GetComponent<Slider>().value, recapInstance.bCoords[0].X,
                    recapInstance.bCoords[0].Y, sceneCharBubblePrefab, bubbleCharParent, characterAssetBundle, miscAssetBundle));
            }
            
            else
            {
                // Reverts to synopsis mode before moving, so a new scene never opens showing a
                // transcript.
                if (switchTranSyn)
                {
                    clickSwitchButton();
                }

                for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
                {
                    // Finds the scene matching the slider value. Only that scene's bubble stays
                    // active. If no header matches, nothing changes.
                    if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value))
                    {
                        for (int i2 = 0; i2 < recapInstance.infoSceneName.Length; i2++)
                        {
                            if (i2 != i)
                            {
                                recapInstance.sceneBubbles[i2].SetActive(false);
                            }

                            else
                            {
                                recapInstance.sceneBubbles[i2].SetActive(true);
                            }
                        }
                        cameraSize = leanCameraZoomSmoothScript.Zoom;
                        currentCameraPosition = cameraPivot.transform.position;
                        sceneCameraPosition = new Vector3(recapInstance.bCoords[i].X,
                                                     recapInstance.bCoords[i].Y, 0f);
                        currentSceneParticle.transform.localPosition = new Vector3(recapInstance.bCoords[i].X,
                                                                                  recapInstance.bCoords[i].Y,
                                                                                  -1f);
                        StartCoroutine(SceneTransition(transitionTime));
                        ScaleTextObjects(0.025f);
                        sceneHeaderText.GetComponent<Text>().text = tvRecapSlider.GetComponent<Slider>().value + " - " + recapInstance.infoSceneLocation[i];
                        if (sceneDirection)
                        {
                            sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneSynopsis[i];
                        }
                        else
                        {
                            sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneShort[i];
                        }
                        // Scene ids are indexed from 0 while the slider starts at 1, so slider
                        // value 1 reads infoSceneID[0].
                        recapGenerateSceneCharacters(recapInstance.GenerateSceneCharacterBubbles(isBook, recapInstance.infoSceneID[(int)tvRecapSlider.GetComponent<Slider>().value - 1], recapInstance.bCoords[i].X,
                            recapInstance.bCoords[i].Y, sceneCharBubblePrefab, bubbleCharParent, characterAssetBundle, miscAssetBundle));
                    }
                }
            }
        }

        /// <summary>
        /// Updates only the header and text for the slider value, without moving the camera. Any
        /// exception is logged and then ignored.
        /// </summary>
        public void syncOnlySlider()
        {
            try
            {
                if (!isBook)
                {
                    for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
                    {
                        if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value))
                        {
                            sceneHeaderText.GetComponent<Text>().text = tvRecapSlider.GetComponent<Slider>().value + " - " + recapInstance.infoSceneLocation[i];
                            if (sceneDirection)
                            {
                                sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneSynopsis[i];
                            }
                            else
                            {
                                sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneShort[i];
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        /// <summary>
        /// Follows the toggle by flipping transTime between 0.7 and 0. Any other stored value is
        /// left as it is, but it is saved again either way.
        /// </summary>
        public void toggleTransitions()
        {
            if (transTime == 0f && switchToggle.isOn)
            {
                transTime = 0.7f;

            }

            else if (transTime == 0.7f && !switchToggle.isOn)
            {
                transTime = 0f;
            }
            ES2.Save(transTime, "settings.gal?tag=transTime");
        }

        /// <summary>
        /// Switches the info panel between full screen and a bar along the bottom edge.
        /// </summary>
        public void swipePanel()
        {
            if (!panelDirection)
            {
                // Expanded: anchors stretch over the whole parent and the offsets are zeroed, so
                // the panel fills the screen.
                infoPanel.anchorMin = new Vector2(0f, 0f);
                infoPanel.anchorMax = new Vector2(1f, 1f);
                infoPanel.pivot = new Vector2(1f, 1f);
                infoPanel.offsetMax = new Vector2(0f, 0f);
                infoPanel.offsetMin = new Vector2(0f, 0f);
                infoPanelArrow.GetComponent<RectTransform>().transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                miniPanelHeight.offsetMax = new Vector2(miniPanelHeight.offsetMax.x, 2.41f);
                miniPanelHeight.offsetMin = new Vector2(miniPanelHeight.offsetMin.x, -55f);
                miniPanelContent.offsetMax = new Vector2(miniPanelContent.offsetMax.x, 0f);
                miniPanelScrollbar.SetActive(true);
                panelDirection = true;
            }

            else
            {
                // Collapsed: both vertical anchors sit at the bottom, so offsetMax.y becomes the
                // bar height, 85 in landscape and 104 in portrait.
                infoPanel.anchorMin = new Vector2(0f, 0f);
                infoPanel.anchorMax = new Vector2(1f, 0f);
                infoPanel.pivot = new Vector2(1f, 1f);
                if (currentOrientation == "Landscape")
                {
                    infoPanel.offsetMax = new Vector2(infoPanel.offsetMax.x, 85f);
                }
                else
                {
                    infoPanel.offsetMax = new Vector2(infoPanel.offsetMax.x, 104f);
                }
                infoPanelArrow.GetComponent<RectTransform>().transform.localEulerAngles = new Vector3(0f, 0f, 270f);
                miniPanelContent.offsetMax = new Vector2(miniPanelContent.offsetMax.x, 0f);
                miniPanelHeight.offsetMax = new Vector2(miniPanelHeight.offsetMax.x, -14.2f);
                miniPanelHeight.offsetMin = new Vector2(miniPanelHeight.offsetMin.x, -55f);
                panelDirection = false;
                miniPanelScrollbar.SetActive(false);
            }
        }

        /// <summary>
        /// Switches the mini scene panel between expanded and collapsed and swaps its text. The
        /// text change is applied before sceneDirection flips.
        /// </summary>
        public void swipeScene()
        {
            for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
            {
                // In book mode the isBook test matches every entry, so the text of the last entry
                // is the one left on screen.
                if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value) || isBook)
                {
                    // Still expanded means the panel is about to collapse, so the short text is
                    // shown. A collapsed panel gets the full synopsis.
                    if (sceneDirection)
                    {
                        sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneShort[i];
                    }

                    else
                    {
                        sceneText.GetComponent<TextMeshProUGUI>().text = recapInstance.infoSceneSynopsis[i];
                    }
                }
            }
            if (!sceneDirection)
            {
                miniScene.anchorMin = new Vector2(0f, 0f);
                miniScene.anchorMax = new Vector2(1f, 1f);
                miniScene.pivot = new Vector2(1f, 1f);
                miniScene.offsetMax = new Vector2(0f, 0f);
                miniScene.offsetMin = new Vector2(0f, 0f);
                infoSceneArrow.GetComponent<RectTransform>().transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                miniSceneHeight.offsetMax = new Vector2(miniSceneHeight.offsetMax.x, 2.41f);
                miniSceneHeight.offsetMin = new Vector2(miniSceneHeight.offsetMin.x, -55f);
                miniSceneContent.offsetMax = new Vector2(miniSceneContent.offsetMax.x, 0f);
                miniSceneScrollbar.SetActive(true);
                sceneDirection = true;
                // Only the expanded panel shows the switch button and the main and background
                // character lists.
                sceneButtonContent.SetActive(true);
                sceneMainCharsText.SetActive(true);
                sceneBGCharsText.SetActive(true);
                sceneMainChars.SetActive(true);
                sceneBGChars.SetActive(true);
            }

            else
            {
                miniScene.anchorMin = new Vector2(0f, 0f);
                miniScene.anchorMax = new Vector2(1f, 0f);
                miniScene.pivot = new Vector2(1f, 1f);
                if (currentOrientation == "Landscape")
                {
                    // The collapsed bar height is 104 in landscape and 122 in portrait.
                    miniScene.offsetMax = new Vector2(miniScene.offsetMax.x, 104f);
                }
                else
                {
                    miniScene.offsetMax = new Vector2(miniScene.offsetMax.x, 122f);
                }
                infoSceneArrow.GetComponent<RectTransform>().transform.localEulerAngles = new Vector3(0f, 0f, 270f);
                miniSceneHeight.offsetMax = new Vector2(miniSceneHeight.offsetMax.x, -14.2f);
                miniSceneHeight.offsetMin = new Vector2(miniSceneHeight.offsetMin.x, -55f);
                miniSceneContent.offsetMax = new Vector2(miniSceneContent.offsetMax.x, 0f);
                miniSceneScrollbar.SetActive(false);
                sceneDirection = false;
                sceneButtonContent.SetActive(false);
                sceneMainCharsText.SetActive(false);
                sceneBGCharsText.SetActive(false);
                sceneMainChars.SetActive(false);
                sceneBGChars.SetActive(false);
            }
            for (int i = 0; i < recapInstance.infoSceneName.Length; i++)
            {
                if (recapInstance.infoSceneHeader[i] == ("Scene " + tvRecapSlider.GetComponent<Slider>().value) || isBook)
                {
                    if (isBook)
                    {
                        sceneHeaderText.GetComponent<Text>().text = "Chapter " + tvRecapSlider.GetComponent<Slider>().value + " - " + recapInstance.infoSceneLocation[i];
                    }
                    else
                    {
                        sceneHeaderText.GetComponent<Text>().text = tvRecapSlider.GetComponent<Slider>().value + " - " + recapInstance.infoSceneLocation[i];
                    }
                }
            }
        }

        /// <summary>
        /// Builds one card for every character that has a portrait. Cards are sorted by how many
        /// scenes the character appears in, and the loading screen is hidden when done.
        /// </summary>
        public IEnumerator CreateCharacter()
        {
            LPI.SetProgress(0.8f, true);
            loadingText.text = "Loading Characters...";

            yield return new WaitForSeconds(0.2f);
            // Runs launch counting and the settings restore first, so dark and language are set
            // before the query and card colours use them.
            loadInfo();

            var i = 0;
            // The sixth column, CNT, counts scene appearances, so "order by 6 desc" puts the most
            // frequent characters first.
            charData = dbManager.Query<characterData>("select distinct a.ID, a.NAME, a.PORTRAIT, a.ACTOR_NAME, b.SHORT_DESC, (select count(1) from xxgot_scene_characters sc where sc.character_id = a.id) as CNT from xxgot_characters a join xxgot_characters_tl b on a.id = b.character_id where b.language = ? order by 6 desc", language);
            // All four arrays are sized to every row. With 10 rows and 7 portraits,
            // characterNames[7..9] stay null while the other two arrays are filled completely.
            characterID = new int[charData.Count];
            characterNames = new string[charData.Count];
            noPortraitCharacterID = new int[charData.Count];
            noPortraitCharacterNames = new string[charData.Count];
            var j = 0;
            foreach (characterData cData in charData)
            {
                // A null portrait means no card. The character is still recorded in the arrays
                // that cover every character.
                if (cData.PORTRAIT != null)
                {
                    GameObject newItemObject = Instantiate(m_CharItemPrefab, characterParent.transform, false);
                    newItemObject.name = cData.NAME;
                    // The id is copied into a local so each card's listener opens its own
                    // character.
                    int tID = cData.ID;
                    Character characterScript = newItemObject.GetComponent<Character>();
                    characterScript.charButton.onClick.AddListener(() => getCharInfo(tID, false));
                    characterScript.charGO.SetActive(false);
                    // The portrait name "unknown" selects the placeholder from the misc bundle
                    // instead of a character sprite.
                    if (cData.PORTRAIT != "unknown")
                    {
                        characterScript.image.sprite = characterAssetBundle.LoadAsset<Sprite>(cData.PORTRAIT);
                    }
                    else
                    {
                        characterScript.image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                    }
                    characterScript.textMeshPRO.text = "\n";
                    // The actor line is added only when an actor name is stored.
                    if (cData.ACTOR_NAME != null)
                    {
                        characterScript.textMeshPRO.text += "<size=16>Played by <b>" + cData.ACTOR_NAME + "</b>\n\n</size>";
                    }
                    characterScript.textMeshPRO.text += "<size=15>" + cData.SHORT_DESC + "</size>";
                    characterScript.textMeshPROName.text = cData.NAME;
                    characters.Add(newItemObject);
                    if (dark)
                    {
                        characterScript.darkmodeImage.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                        characterScript.textMeshPRO.color = new Color(1f, 1f, 1f, 1.0f);
                    }

                    else
                    {
                        characterScript.darkmodeImage.color = new Color(1f, 1f, 1f, 1.0f);
                        characterScript.textMeshPRO.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                    }

                    newItemObject.SetActive(true);
                    // i advances only for portrait characters, which keeps characterNames aligned
                    // with the characters list.
                    characterID[i] = cData.ID;
                    characterNames[i] = cData.NAME;
                    i++;
                    noPortraitCharacterID[j] = cData.ID;
                    noPortraitCharacterNames[j] = cData.NAME;
                    j++;
                }
                else
                {
                    noPortraitCharacterID[j] = cData.ID;
                    noPortraitCharacterNames[j] = cData.NAME;
                    j++;
                }
            }
            LPI.SetProgress(1f, true);
            loadingText.text = "Loading Complete!";
            loadingParent.SetActive(false);
        }

        /// <summary>
        /// Waits one frame so the card text has a laid-out height. Each card then gets a minimum
        /// height of max(text height, 114) + 14: text 200 gives 214, and text 80 gives 128.
        /// </summary>
        IEnumerator resizeCharCoroutine()
        {
            yield return null;
            for (int i = 0; i < characters.Count; i++)
            {
                try
                {
                    characters[i].GetComponent<LayoutElement>().minHeight = Mathf.Max(characters[i].transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().rect.height,114) + 14;
                }
                catch (Exception e)
                {
                    // A card without the expected children is logged and skipped, and the rest are
                    // still resized.
                    Debug.Log("error resizing character " + i + " " + e.ToString());
                }
            }
        }

        public void resizeCharacters()
        {
            StartCoroutine(resizeCharCoroutine());
        }

        /// <summary>
        /// Opens a character page: description, history, link and a rebuilt list of quote rows.
        /// </summary>
        public void getCharInfo(int char_id, bool isScene)
        {
            // Resets both scroll views to the top before new content is loaded.
            singleCharHistoryContent.offsetMax = new Vector2(singleCharHistoryContent.offsetMax.x, 0f);
            singleCharDescriptionContent.offsetMax = new Vector2(singleCharDescriptionContent.offsetMax.x, 0f);

            List<singleCharData> sCData = dbManager.Query<singleCharData>("select a.ID, a.NAME, a.PORTRAIT, b.MORE_INFO, b.DESCRIPTION, b.HISTORY from xxgot_characters a join xxgot_characters_tl b on a.id = b.character_id where b.language = ? and a.id = ?", language, char_id);
            singleScreenViewScript.Transition("SingleChar");
	        foreach (singleCharData scData in sCData)
	        {
                singleCharHeader.text = scData.NAME;
                singleCharDescription.text = scData.DESCRIPTION + "\n\n";
                singleCharHistory.text = scData.HISTORY;
                moreInfoLink = scData.MORE_INFO;
                List<characterQuoteData> cQData = dbManager.Query<characterQuoteData>("select cq.CHARACTER_ID_1, cq.CHARACTER_ID_2, c1.PORTRAIT as PORTRAIT1, c2.PORTRAIT as PORTRAIT2, cq.QUOTE, " +
                    "cq.QUOTE_SOURCE, c1.NAME as NAME1, c2.NAME as NAME2 " +
                    "from xxgot_characters_quotes cq " +
                    "join xxgot_characters c1 on c1.id = cq.character_id_1 " +
                    "left join xxgot_characters c2 on c2.id = cq.character_id_2 " +
                    "where cq.CHARACTER_ID = ?", scData.ID);
                // Rows from the previously opened character are destroyed immediately, so the new
                // list never mixes with them.
                for (int i = 0; i < singleQuoteRows.Count; i++)
                {
                    DestroyImmediate(singleQuoteRows[i]);
                }
                singleQuoteRows.Clear();
                quoteParent.GetComponent<RectTransform>().offsetMax = new Vector2(quoteParent.GetComponent<RectTransform>().offsetMax.x, 0f);
                var j = 1;
                foreach (characterQuoteData cQData2 in cQData)
                {
                    GameObject newItemObject = Instantiate(m_QuoteItemPrefab, quoteParent.transform, false);
                    newItemObject.name = "Quote Row " + j;
                    int tID = 0;
                    // An empty or null id leaves the id at 0, and 0 means no click listener for
                    // that portrait slot.
                    if (cQData2.CHARACTER_ID_1 != null && cQData2.CHARACTER_ID_1 != String.Empty)
                    {
                        tID = int.Parse(cQData2.CHARACTER_ID_1);
                    }
                    if (tID != 0)
                    {
                        newItemObject.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Button>().onClick.AddListener(() => getCharInfo(tID, false));
                    }
                    int tID2 = 0;
                    if (cQData2.CHARACTER_ID_2 != null && cQData2.CHARACTER_ID_2 != String.Empty)
                    {
                        tID2 = int.Parse(cQData2.CHARACTER_ID_2);
                    }
                    if (tID2 != 0)
                    {
                        newItemObject.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() => getCharInfo(tID2, false));
                    }

                    Image image = newItemObject.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
                    try
                    {
                        // The first slot shows the placeholder for id "0", is hidden when there is
                        // no id (the row drops to 128 high), shows the placeholder when there is
                        // no portrait, and otherwise loads the portrait sprite.
                        if (cQData2.CHARACTER_ID_1 == "0")
                        {
                            image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                        }
                        else if (cQData2.CHARACTER_ID_1 == null || cQData2.CHARACTER_ID_1 == String.Empty)
                        {
                            newItemObject.transform.GetChild(2).GetChild(0).GetChild(0).gameObject.SetActive(false);
                            newItemObject.GetComponent<LayoutElement>().minHeight = 128f;
                        }
                        else if (cQData2.PORTRAIT1 == null)
                        {
                            image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                        }
                        else
                        {
                            image.sprite = characterAssetBundle.LoadAsset<Sprite>(cQData2.PORTRAIT1);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while loading the sprite falls back to the placeholder.
                        Debug.Log(e);
                        image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                    }

                    Image image2 = newItemObject.transform.GetChild(2).GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>();
                    try
                    {
                        // The second slot follows the same rules as the first, using the second
                        // character's id and portrait.
                        if (cQData2.CHARACTER_ID_2 == "0")
                        {
                            image2.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                        }
                        else if (cQData2.CHARACTER_ID_2 == null || cQData2.CHARACTER_ID_2 == String.Empty)
                        {
                            newItemObject.transform.GetChild(2).GetChild(0).GetChild(1).gameObject.SetActive(false);
                            newItemObject.GetComponent<LayoutElement>().minHeight = 128f;
                        }
                        else if (cQData2.PORTRAIT2 == null)
                        {
                            image2.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                        }
                        else
                        {
                            image2.sprite = characterAssetBundle.LoadAsset<Sprite>(cQData2.PORTRAIT2);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e);
                        image2.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                    }
                    newItemObject.transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = cQData2.NAME1;
                    newItemObject.transform.GetChild(2).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = cQData2.NAME2;

                    TextMeshProUGUI desc = newItemObject.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>();
                    desc.text = "<size=13><b>" + cQData2.QUOTE_SOURCE + "</b>\n\n</size><size=13>" + cQData2.QUOTE + "</size>";
                    if (dark)
                    {
                        newItemObject.transform.GetChild(1).GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                        desc.color = new Color(1f, 1f, 1f, 1.0f);
                    }

                    else
                    {
                        newItemObject.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1.0f);
                        desc.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                    }
                    singleQuoteRows.Add(newItemObject);
                    j++;
                }
	        }
        }

        /// <summary>
        /// Restarts the character filter, resets the lazy-display page to 1 and scrolls the list
        /// back to the top.
        /// </summary>
        public void checkSearch()
        {
            StopCoroutine(hideShowCharacters());
            StartCoroutine(hideShowCharacters());
            pos = 1;
            characterParent.GetComponent<RectTransform>().offsetMax = new Vector2(characterParent.GetComponent<RectTransform>().offsetMax.x, 0f);
        }

        /// <summary>
        /// Filters the cards by name. Queries of one or two characters leave the list unchanged,
        /// although the cards are still resized.
        /// </summary>
        IEnumerator hideShowCharacters()
        {
            if (searchCharacterInputText.text.Length == 0 || searchCharacterInputText.text.Length >= 3)
            {
                for (int i = 0; i < characters.Count; i++)
                {
                    // A case-insensitive substring test on characterNames, relying on the same
                    // index as the cards.
                    if (characterNames[i].ToLower().Contains(searchCharacterInputText.text.ToLower()))
                    {
                        characters[i].SetActive(true);
                        // With an empty query, only the first 21 cards show their child 1.
                        // LateUpdate expands more of them as the list scrolls.
                        if (searchCharacterInputText.text.Length == 0 && i > 20)
                        {
                            characters[i].transform.GetChild(1).gameObject.SetActive(false);
                        }

                        else
                        {
                            characters[i].transform.GetChild(1).gameObject.SetActive(true);
                        }
                    }

                    else
                    {
                        characters[i].SetActive(false);
                        characters[i].transform.GetChild(1).gameObject.SetActive(false);
                    }
                }
            }
            yield return null;
            resizeCharacters();
        }

        public void checkAreaSearch()
        {
            StopCoroutine(hideShowAreas());
            StartCoroutine(hideShowAreas());
        }

        /// <summary>
        /// Resizes the quote rows. A row with both portraits has a minimum height of 240, and any
        /// other row has 128. Longer text raises both.
        /// </summary>
        public void resizeCharQuotes()
        {
            for (int i = 0; i < singleQuoteRows.Count; i++)
            {
                if (singleQuoteRows[i].transform.GetChild(2).GetChild(0).GetChild(0).gameObject.activeSelf &&
                    singleQuoteRows[i].transform.GetChild(2).GetChild(0).GetChild(1).gameObject.activeSelf)
                {
                    singleQuoteRows[i].GetComponent<LayoutElement>().minHeight = Mathf.Max(singleQuoteRows[i].transform.GetChild(2).GetChild(1).GetComponent<RectTransform>().rect.height, 226f) + 14;
                }

                else
                {
                    singleQuoteRows[i].GetComponent<LayoutElement>().minHeight = Mathf.Max(singleQuoteRows[i].transform.GetChild(2).GetChild(1).GetComponent<RectTransform>().rect.height, 114f) + 14;
                }
            }
        }

        /// <summary>
        /// Shows the areas whose object name, set to the area name in CreateArea, contains the
        /// query, ignoring case. There is no minimum length.
        /// </summary>
        IEnumerator hideShowAreas()
        {
            for (int i = 0; i < areas.Count; i++)
            {
                if (areas[i].name.ToLower().Contains(searchAreaInputText.text.ToLower()))
                {
                    areas[i].SetActive(true);
                }

                else
                {
                    areas[i].SetActive(false);
                }
            }
            yield return null;
        }

        /// <summary>
        /// Rebuilds the area list from scriptMap2D.areaNames in the current colours. It is only
        /// called from darkModeHid.
        /// </summary>
        private void CreateArea()
        {
            NoCorDestroyObjects(areas);
            areas.Clear();

            for (var j = 0; j < scriptMap2D.areaNames.Count; j++)
            {
                GameObject newItemObject = Instantiate(areaPrefab, areaParent.transform, false);
                newItemObject.name = scriptMap2D.areaNames[j];
                string tName = scriptMap2D.areaNames[j];
                // tName is a per-iteration copy, so each button opens its own area.
                newItemObject.GetComponent<Button>().onClick.AddListener(() => getAreaInfo(tName));
                TextMeshProUGUI desc = newItemObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
                desc.text = "<size=16>" + scriptMap2D.areaNames[j] + "\n</size>";

                if (dark)
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                    desc.color = new Color(1f, 1f, 1f, 1.0f);
                }

                else
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1.0f);
                    desc.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                }
                areas.Add(newItemObject);
            }
        }

        /// <summary>
        /// Looks up the area by its translated name and stores its coordinates and font size for
        /// goToArea. With no matching row, the previous values remain.
        /// </summary>
        public void getAreaInfo(string areaName)
        {
            singleArea.offsetMax = new Vector2(singleArea.offsetMax.x, 0f);
            List<singleAreaData> aData = dbManager.Query<singleAreaData>("select atl.NAME, atl.DESCRIPTION, AREA_TYPE, X, Y, Z, FONT_SIZE from xxgot_areas a join xxgot_areas_tl atl on a.code = atl.area_code where atl.language = ? and x is not null " + "and atl.name = ?", language, areaName);
            singleScreenViewScript.Transition("SingleArea");
            foreach (singleAreaData aData2 in aData)
            {
                showPOIMap = aData2.NAME;
                singleAreaHeader.text = aData2.NAME;
                singleAreaText.text = aData2.DESCRIPTION;
                singleAreaX = aData2.X;
                singleAreaY = aData2.Y;
                singleAreaFontSize = aData2.FONT_SIZE;
            }
        }

        /// <summary>
        /// Areas with a font size below 12 get zoom 3 and the close-up labels. Larger ones get zoom
        /// 6 and the overview labels. The camera moves 0.3 s later in goToAreaDelay.
        /// </summary>
        public void goToArea()
        {
            if (singleAreaFontSize < 12)
            {
                leanCameraZoomSmoothScript.Zoom = 3f;
                StartCoroutine(DoChangeObjectState(false));
                // Example: with a cityImageScale of 10, the scale is 3 × 10 / 100 = 0.3, and the
                // cities end up 6 units across.
                ScaleTextObjects(leanCameraZoomSmoothScript.Zoom * scriptMap2D.cityImageScale / 100f);
            }

            else
            {
                leanCameraZoomSmoothScript.Zoom = 6f;
                StartCoroutine(DoChangeObjectState(true));
                ScaleObjects();
            }
            StartCoroutine(goToAreaDelay());
        }

        IEnumerator goToAreaDelay()
        {
            yield return new WaitForSeconds(0.3f);
            cameraPivot.transform.position = new Vector3(singleAreaX, singleAreaY, -1f);
        }

        /// <summary>
        /// Fills the info panel for the map point named in showPOIMap. Area types get the area
        /// description, and other types get the settlement description with their map label
        /// coloured green.
        /// </summary>
        public void showPanelOnMap()
        {
            for (int i = 0; i < infoHeader.Length; i++)
            {
                TextMeshProUGUI desc = null;
                if (showPOIMap == infoHeader[i])
                {
                    // The label is looked up only for non-area types, using the same index in
                    // scriptMap2D.settlements.
                    if (infoType[i] != "Area" && infoType[i] != "Area12" || infoType[i] == "City")
                    {
                        desc = scriptMap2D.settlements[i].transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
                    }
                    infoPanelHeaderText.GetComponent<Text>().text = infoHeader[i] + " - " + infoType2[i];
                    if (infoType[i] == "Area12" || infoType[i] == "Area")
                    {
                        infoPanelText.GetComponent<TextMeshProUGUI>().text = scriptMap2D.getAreaDescription(language, infoHeader[i]);
                    }

                    if (infoType[i] != "Area12" && infoType[i] != "Area")
                    {
                        desc.color = Color.green;
                        infoPanelText.GetComponent<TextMeshProUGUI>().text = scriptMap2D.getSettlementDescription(language, infoHeader[i]);
                    }
                    else if (infoType[i] != "Area" && infoType[i] != "Area12" || infoType[i] == "City")
                    {
                        desc.color = Color.white;
                    }
                }
            }
        }

        public void checkSettlementSearch()
        {
            StopCoroutine(hideShowSettlements());
            StartCoroutine(hideShowSettlements());
        }

        /// <summary>
        /// Shows the settlements whose object name contains the query, ignoring case.
        /// </summary>
        IEnumerator hideShowSettlements()
        {
            for (int i = 0; i < settlements.Count; i++)
            {
                if (settlements[i].name.ToLower().Contains(searchSettlementsInputText.text.ToLower()))
                {
                    settlements[i].SetActive(true);
                }

                else
                {
                    settlements[i].SetActive(false);
                }
            }
            yield return null;
        }

        /// <summary>
        /// Rebuilds the settlement list from scriptMap2D.settlementNames in the current colours. It
        /// is only called from darkModeHid.
        /// </summary>
        private void CreateSettlement()
        {
            NoCorDestroyObjects(settlements);
            settlements.Clear();
            for (var j = 0; j < scriptMap2D.settlementNames.Count; j++)
            {
                GameObject newItemObject = Instantiate(settlementPrefab, settlementParent.transform, false);
                newItemObject.name = scriptMap2D.settlementNames[j];
                string tName = scriptMap2D.settlementNames[j];
                newItemObject.GetComponent<Button>().onClick.AddListener(() => getSettlementInfo(tName));
                TextMeshProUGUI desc = newItemObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
                desc.text = "<size=16>" + scriptMap2D.settlementNames[j] + "\n</size>";

                if (dark)
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                    desc.color = new Color(1f, 1f, 1f, 1.0f);
                }

                else
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1.0f);
                    desc.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                }
                settlements.Add(newItemObject);
            }
        }

        /// <summary>
        /// Looks up the settlement by its translated name and stores its coordinates for
        /// goToSettlement. With no matching row, the previous values remain.
        /// </summary>
        public void getSettlementInfo(string settlementName)
        {
            singleSettlement.offsetMax = new Vector2(singleSettlement.offsetMax.x, 0f);
            List<singleSettlementData> sData = dbManager.Query<singleSettlementData>("select ttl.NAME, ttl.DESCRIPTION, TYPE, X_AXIS, Y_AXIS, Z_AXIS from xxgot_towns t join xxgot_towns_tl ttl on t.code = ttl.town_code where ttl.language = ? and X_AXIS is not null " + "and ttl.name = ?", language, settlementName);
            singleScreenViewScript.Transition("SingleSettlement");

            foreach (singleSettlementData sData2 in sData)
            {
                singleSettlementHeader.text = sData2.NAME;
                showPOIMap = sData2.NAME;
                singleSettlementText.text = sData2.DESCRIPTION;
                singleSettlementX = sData2.X_AXIS;
                singleSettlementY = sData2.Y_AXIS;
            }
        }

        /// <summary>
        /// Zooms to 1 with the close-up labels. ScaleObjects then gives the cities 1 / 40 × 20 =
        /// 0.5, and the camera moves 0.3 s later.
        /// </summary>
        public void goToSettlement()
        {
            leanCameraZoomSmoothScript.Zoom = 1f;
            StartCoroutine(DoChangeObjectState(false));
            ScaleObjects();
            StartCoroutine(goToSettDelay());
        }

        IEnumerator goToSettDelay()
        {
            yield return new WaitForSeconds(0.3f);
            cameraPivot.transform.position = new Vector3(singleSettlementX, singleSettlementY, -1f);
        }

        /// <summary>
        /// Fills the book page. The cover sprite is "b" plus the number, so book 2 loads "b2", with
        /// the placeholder on any failure.
        /// </summary>
        public void getBookData(int bookNo)
        {
            bData = dbManager.Query<bookData>("select a.ID, a.BOOK_NAME, a.RELEASE_DATE, a.SUMMARY from xxgot_books a " + "where a.ID = ?", bookNo);
            foreach (bookData bData2 in bData)
            {
                bookHeader.text = bData2.BOOK_NAME;
                singleBookContent.offsetMax = new Vector2(singleBookContent.offsetMax.x, 0f);
                bookDescription.text = "<size=14>\nReleased in <b>" + bData2.RELEASE_DATE + "</b>\n\n</size><size=15>" + bData2.SUMMARY + "</size>";
            }

            try
            {
                singleBookImage.sprite = bookAssetBundle.LoadAsset<Sprite>("b" + bookNo);
            }

            catch (Exception e)
            {
                Debug.Log(e);
                singleBookImage.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
            }
        }

        /// <summary>
        /// Rebuilds the chapter list of one book and sets bookChaptersCount to the number of rows.
        /// The items reuse the settlement prefab and open the chapter's recap.
        /// </summary>
        public void createBookChapters(int bookNo)
        {
            NoCorDestroyObjects(bookChapters);
            bookChapters.Clear();
            List<bookChapterData> bData = dbManager.Query<bookChapterData>("select ch.ID, ch.CHAPTER_NAME, ch.CHAPTER_CHRONOLOGY from xxgot_chapters ch where ch.book_id = ?", bookNo);
            bookChaptersCount = bData.Count;
            foreach (bookChapterData bData2 in bData)
            {
                GameObject newItemObject = Instantiate(settlementPrefab, chapterContent.transform, false);
                newItemObject.name = bData2.CHAPTER_NAME;
                int tempID = bData2.ID;
                newItemObject.GetComponent<Button>().onClick.AddListener(() => goToBookChapter(tempID));
                TextMeshProUGUI desc = newItemObject.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
                desc.text = "<size=16>" + bData2.CHAPTER_NAME + " - " + bData2.CHAPTER_CHRONOLOGY + "\n</size>";
                bookChapters.Add(newItemObject);
                
                if (dark)
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                    desc.color = new Color(1f, 1f, 1f, 1.0f);
                }

                else
                {
                    newItemObject.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1.0f);
                    desc.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
                }
            }
            // The content gets a fixed 4000-unit scroll height, whatever the chapter count.
            bookContent.offsetMin = new Vector2(0f, -4000f);
        }

        /// <summary>
        /// Offers to resume only when a last book chapter has been saved. RESUME calls
        /// resumeEpisode(true).
        /// </summary>
        public void resumeBookDialog()
        {
            if (ES2.Exists("settings.gal?tag=lastBookChapter"))
            {
                DialogAlert dialog = DialogManager.CreateAlert();
                dialog.Initialize("Would you like to resume reading from where you left off?", () => { resumeEpisode(true); }, "OK", "RESUME",
                    MaterialUI.MaterialIconHelper.GetIcon("announcement"), null, "Cancel");
                dialog.dialogAnimator =
                    new DialogAnimatorSlide(0.5f, MaterialUI.DialogAnimatorSlide.SlideDirection.Left, // In
                                                 MaterialUI.DialogAnimatorSlide.SlideDirection.Right); // Out
                dialog.Show();
            }
        }

        /// <summary>
        /// Shows the map first, then starts the chapter's recap.
        /// </summary>
        public void goToBookChapter(int chapterID)
        {
            recapEpisode = chapterID;
            ShowMapBehind();
            clickRecapButton(true);
        }

        /// <summary>
        /// Fills the season page. The image is "s" plus the season number, with the placeholder on
        /// any failure.
        /// </summary>
        public void getSeasonData(int season)
        {
            seasonHeader.text = "Season " + season;
            singleSeasonContent.offsetMax = new Vector2(singleSeasonContent.offsetMax.x, 0f);
            ssData = dbManager.Query<seasonData>("select a.ID, a.SEASON_NUMBER, a.YEAR, a.SEASON_IMAGE, b.SEASON_DESCRIPTION from xxgot_seasons a join xxgot_seasons_tl b on a.id = b.season_id " + "where b.language = ? and season_id = ?", language, season);
            foreach (seasonData ssData2 in ssData)
            {
                seasonDescription.text = "<size=14>\nReleased in <b>" + ssData2.YEAR + "</b>\n\n</size><size=15>" + ssData2.SEASON_DESCRIPTION + "</size>";
            }

            try
            {
                singleSeasonImage.sprite = seasonAssetBundle.LoadAsset<Sprite>("s" + season);
            }

            catch (Exception e)
            {
                Debug.Log(e);
                singleSeasonImage.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
            }
        }

        /// <summary>
        /// Advances recapEpisode by one and saves the season of that episode. If the episode has no
        /// row, the season is left unchanged. It closes the panel but does not start a recap
        /// itself.
        /// </summary>
        public void goToNextEpisode()
        {
            recapEpisode += 1;
            checkEpData = dbManager.Query<checkEpisodeData>("select SEASON_ID from xxgot_episodes where id = ?", recapEpisode);
            foreach (checkEpisodeData ceData in checkEpData)
            {
                currentSeason = ceData.SEASON_ID;
            }
            ES2.Save(currentSeason, "settings.gal?tag=currentSeason");
            panelViewScript.Transition(0);

            // The ad is considered only when the slider is on the last scene, plus the same
            // conditions as clickStopButton.
            if (tvRecapSlider.GetComponent<Slider>().value == tvRecapSlider.GetComponent<Slider>().maxValue && !ES2.Exists("settings.gal?tag=adfr") 
                && !interstitialFailed && GoogleMobileAd.IsInterstitialReady && timer)
            {
                UM_AdManager.ShowInterstitialAd();
                timer = false;
                touchCameraScript.StartCoroutine(StartTimer());
            }
        }

        public void goToEpisode(int episode)
        {
            recapEpisode = episode;
            clickRecapButton(false);
            ShowMapBehind();
        }

        /// <summary>
        /// Started with StartCoroutine, the loop runs right away up to the yield, so callers can
        /// Clear the list on the next line.
        /// </summary>
        public IEnumerator DoDestroyObjects(List<GameObject> gameObjects)
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                DestroyImmediate(gameObjects[i]);
            }
            yield return null;
        }

        /// <summary>
        /// Same loop as DoDestroyObjects, for callers that do not need a coroutine.
        /// </summary>
        public void NoCorDestroyObjects(List<GameObject> gameObjects)
        {
            for (var i = 0; i < gameObjects.Count; i++)
            {
                DestroyImmediate(gameObjects[i]);
            }
        }

        /// <summary>
        /// Rebuilds the episode list for one season and remembers that season for clickRecapButton.
        /// </summary>
        public void generateEpisodes(int season)
        {
            currentSeason = season;
            ES2.Save(currentSeason, "settings.gal?tag=currentSeason");
            tvSeriesParent.transform.localPosition = Vector3.zero;
            epData = dbManager.Query<episodeData>("select a.ID, a.EPISODE_NUMBER, EPISODE_IMAGE, AIR_DATE, EPISODE_NAME, EPISODE_SYNOPSIS " + 
                "from xxgot_episodes a join xxgot_episodes_tl b on b.episode_id = a.id where season_id = ? and b.language = ?", season, language);
            StartCoroutine(DoDestroyObjects(episodeItems));
            episodeItems.Clear();

            tvSeriesParent.GetComponent<RectTransform>().offsetMax = new Vector2(tvSeriesParent.GetComponent<RectTransform>().offsetMax.x, 0f);
            // Each episode row is 145 units, so 10 episodes give a content height of 1450.
            tvSeriesParent.GetComponent<RectTransform>().offsetMin = new Vector2(tvSeriesParent.GetComponent<RectTransform>().offsetMin.x, -(epData.Count) * 145f);
            foreach (episodeData esData2 in epData)
            {
                GameObject newItemObject = Instantiate(episodePrefab, tvSeriesParent.transform, false);
                newItemObject.name = esData2.EPISODE_IMAGE;
                int tempID = esData2.ID;
                // The whole row starts the recap, while child 1 opens the episode detail page.
                newItemObject.GetComponent<Button>().onClick.AddListener(() => goToEpisode(tempID));
                string episodeSynopsis = "<size=20><b><align=\"center\">" + esData2.EPISODE_NAME + "</align></b></size>\n\n" + esData2.EPISODE_SYNOPSIS;
                string barTitle = "Season " + season + " Episode " + esData2.EPISODE_NUMBER;
                newItemObject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => getEpisodeInfo(tempID, episodeSynopsis, barTitle, esData2.EPISODE_IMAGE));
                Image image = newItemObject.transform.GetChild(0).GetComponent<Image>();
                try
                {
                    image.sprite = episodeAssetBundle.LoadAsset<Sprite>(esData2.EPISODE_IMAGE);
                }

                catch (Exception e)
                {
                    Debug.Log(e);
                    image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                }
                TextMeshProUGUI desc = newItemObject.GetComponentInChildren<TextMeshProUGUI>();
                desc.text = "<size=15><b>S" + season + "E" + esData2.EPISODE_NUMBER + " - " + esData2.EPISODE_NAME + "</b></size>\n";
                episodeItems.Add(newItemObject);
            }

	    }

        /// <summary>
        /// Offers to resume only when a last episode has been saved. RESUME calls
        /// resumeEpisode(false).
        /// </summary>
        public void resumeTVDialog()
        {
            if (ES2.Exists("settings.gal?tag=lastEpisode"))
            {
                DialogAlert dialog = DialogManager.CreateAlert();
                dialog.Initialize("Would you like to resume reading from where you left off?", () => { resumeEpisode(false); }, "OK", "RESUME",
                    MaterialUI.MaterialIconHelper.GetIcon("announcement"), null, "Cancel");
                dialog.dialogAnimator =
                    new DialogAnimatorSlide(0.5f, MaterialUI.DialogAnimatorSlide.SlideDirection.Left, // In
                                                 MaterialUI.DialogAnimatorSlide.SlideDirection.Right); // Out
                dialog.Show();
            }
        }

        /// <summary>
        /// Loads the saved chapter or episode, sets the mode and slider, shows the map and starts
        /// that recap.
        /// </summary>
        void resumeEpisode(bool book)
        {
            if (book)
            {
                recapEpisode = ES2.Load<int>("settings.gal?tag=lastBookChapter");
                isBook = true;
            }
            else
            {
                recapEpisode = ES2.Load<int>("settings.gal?tag=lastEpisode");
                isBook = false;
            }
            ShowMapBehind();
            tvRecapSlider.GetComponent<Slider>().value = recapEpisode;
            clickRecapButton(book);
        }

        /// <summary>
        /// Fills the episode page. RemoveAllListeners makes the go button start only this episode,
        /// not ones opened earlier.
        /// </summary>
        public void getEpisodeInfo(int episodeID, string episodeSynopsis, string barTitle, string episodeImage)
        {
            singleEpisodeHeader.text = barTitle;
            singleEpisodeText.text = episodeSynopsis;
            goToEpisodeButton.GetComponent<Button>().onClick.RemoveAllListeners();
            goToEpisodeButton.GetComponent<Button>().onClick.AddListener(() => goToEpisode(episodeID));
            try
            {
                singleEpisodeImage.sprite = episodeAssetBundle.LoadAsset<Sprite>(episodeImage);
            }

            catch (Exception e)
            {
                Debug.Log(e);
                singleEpisodeImage.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
            }
            singleScreenViewScript.Transition(7);
        }

        /// <summary>
        /// Rebuilds the scene's character entries: MAIN_CHARCTER "1" goes into the main list and
        /// anything else into the background list.
        /// </summary>
        public void recapGenerateSceneCharacters(List<sceneBubbleCharacterData> bubbleCharData)
        {
            StartCoroutine(DoDestroyObjects(charSceneInfo));
            charSceneInfo.Clear();
            foreach (sceneBubbleCharacterData charData in bubbleCharData)
            {
                GameObject newItemObject = null;
                if (charData.MAIN_CHARCTER == "1")
                {
                    newItemObject = Instantiate(sceneCharPrefab, sceneMainChars.transform, false);
                }

                else
                {
                    newItemObject = Instantiate(sceneCharPrefab, sceneBGChars.transform, false);
                }

                newItemObject.name = charData.NAME;
                int tempID = charData.CHARACTER_ID;
                newItemObject.GetComponentInChildren<Button>(true).onClick.AddListener(() => getCharInfo(tempID, false));

                Image image = newItemObject.transform.GetChild(0).GetChild(0).GetComponent<Image>();
                // The portrait name "unknown" uses the placeholder sprite.
                if (charData.PORTRAIT == "unknown")
                {
                    image.sprite = miscAssetBundle.LoadAsset<Sprite>("unknown");
                }

                else
                {
                    image.sprite = characterAssetBundle.LoadAsset<Sprite>(charData.PORTRAIT);
                }

                TextMeshProUGUI desc = newItemObject.GetComponentInChildren<TextMeshProUGUI>(true);
                desc.text = "<size=15><b>" + charData.NAME + "</b>";
                // DEAD "1" activates the first child under the portrait image.
                if (charData.DEAD == "1")
                {
                    newItemObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
                charSceneInfo.Add(newItemObject);
            }
        }

        public void setSmallSceneBool(bool value)
        {
            touchCameraScript.smallInfoPanelVisible = value;
        }

        /// <summary>
        /// Sets a uniform scale of value × 20, so 0.025 gives 0.5.
        /// </summary>
        public void ScaleTextObjects(float value)
        {
            for (int i = 0; i < cities.Count; i++)
            {
                cities[i].transform.localScale = new Vector3(value * 20, value * 20, value * 20);
            }
        }

        /// <summary>
        /// Switches map labels: Area12 items follow activate, other types except City take the
        /// opposite state, and City is never touched. The loop runs synchronously, because the only
        /// yield comes after it.
        /// </summary>
        public IEnumerator DoChangeObjectState(bool activate)
        {
            for (int i = 0; i < scriptMap2D.settlements.Count; i++)
            {
                if (scriptMap2D.settlementTypes[i] == "Area12")
                {
                    scriptMap2D.settlements[i].SetActive(activate);
                    // WarpText runs on Area12 labels only during the very first call, and only
                    // when that call activates them.
                    if (activate && firstStateChange)
                    {
                        StartCoroutine(scriptMap2D.settlements[i].transform.GetChild(0).GetChild(0).GetComponent<WarpTextAround>().WarpText());
                    }
                }

                else if (scriptMap2D.settlementTypes[i] != "City")
                {
                    scriptMap2D.settlements[i].SetActive(!activate);
                    // Area labels are warped once, on the first hide that comes after the first
                    // call.
                    if (scriptMap2D.settlementTypes[i] == "Area" && !activate && !firstStateChange && firstHide)
                    {
                        StartCoroutine(scriptMap2D.settlements[i].transform.GetChild(0).GetChild(0).GetComponent<WarpTextAround>().WarpText());
                    }
                }
            }
            firstStateChange = false;

            if (!activate)
            {
                firstHide = false;
            }
            yield return null;
        }

        /// <summary>
        /// Rescales cities by zoom. At 5–20 the scale follows zoom × cityImageScale / 100. At 1–2
        /// it is zoom / 40, so zoom 2 gives 0.05 and a scale of 1. Other zooms leave the scale as
        /// it is.
        /// </summary>
        private void ScaleObjects()
        {
            if (leanCameraZoomSmoothScript.Zoom <= 20f && leanCameraZoomSmoothScript.Zoom >= 0.15f)
            {
                if (leanCameraZoomSmoothScript.Zoom >= 5f)
                {
                    ScaleTextObjects(leanCameraZoomSmoothScript.Zoom * scriptMap2D.cityImageScale / 100f);
                }

                else if (leanCameraZoomSmoothScript.Zoom <= 2f && leanCameraZoomSmoothScript.Zoom >= 1f)
                {
                    ScaleTextObjects(leanCameraZoomSmoothScript.Zoom / 40f);
                }
            }
        }

        /// <summary>
        /// Applies the same visibility as DoChangeObjectState(true), without any WarpText.
        /// </summary>
        private void HideObjects()
        {
            for (int i = 0; i < scriptMap2D.settlements.Count; i++)
            {
                if (scriptMap2D.settlementTypes[i] == "Area12")
                {
                    scriptMap2D.settlements[i].SetActive(true);
                }

                else if (scriptMap2D.settlementTypes[i] != "City")
                {
                    scriptMap2D.settlements[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Switches labels once each time the zoom crosses 4. runOnce stops repeated calls on the
        /// same side of the threshold from switching again.
        /// </summary>
        public void HideShowObjects()
        {
            if (!runOnce && leanCameraZoomSmoothScript.Zoom < 4f)
            {
                runOnce = true;
                StartCoroutine(DoChangeObjectState(false));
            }

            else if (runOnce && leanCameraZoomSmoothScript.Zoom >= 4f)
            {
                runOnce = false;
                StartCoroutine(DoChangeObjectState(true));
            }
        }

        /// <summary>
        /// Hides the previous-scene button on scene 1.
        /// </summary>
        public void toggleScenePreviousButton()
        {
            if (tvRecapSlider.GetComponent<Slider>().value == 1)
            {
                scenePreviousButton.SetActive(false);
            }

            else
            {
                scenePreviousButton.SetActive(true);
            }
        }

        /// <summary>
        /// On the last scene the next button is replaced by a next-episode button labelled with the
        /// following id, so episode 12 shows "Next episode (13)".
        /// </summary>
        public void toggleSceneNextButton()
        {
            if (tvRecapSlider.GetComponent<Slider>().value == tvRecapSlider.GetComponent<Slider>().maxValue)
            {
                sceneNextButton.SetActive(false);
                sceneNextEpisode.SetActive(true);
                sceneNextEpisodeText.text = "Next episode (" + (recapEpisode + 1) + ")";
            }

            else
            {
                sceneNextButton.SetActive(true);
                sceneNextEpisode.SetActive(false);
            }
        }
    
        /// <summary>
        /// Applies the dark input-field colours again, 2 s after loadInfo restores dark mode.
        /// </summary>
        IEnumerator delayedDarkInputFields()
        {
            yield return new WaitForSeconds(2f);
            foreach (MaterialInputField inputField in darkModeMUI)
            {
                inputField.leftContentGraphic.color = new Color(1f, 1f, 1f, 0.5f);
                inputField.leftContentInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                inputField.rightContentGraphic.color = new Color(1f, 1f, 1f, 0.5f);
                inputField.rightContentInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                inputField.lineInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                inputField.lineImage.color = new Color(1f, 1f, 1f, 0.5f);
                inputField.hintTextObject.color = new Color(1f, 1f, 1f, 0.5f);
                inputField.hintTextInactiveColor = new Color(1f, 1f, 1f, 0.5f);
            }
        }

        public void darkMode()
        {
            if (darkToggle.isOn)
            {
                darkModeHid(true);

            } else if (!darkToggle.isOn)
            {
                darkModeHid(false);
            }
        }

        /// <summary>
        /// Recolours every registered element and every character card for dark or light mode. It
        /// then rebuilds the area and settlement lists in the new colours, destroys the chapter
        /// items and saves the flag.
        /// </summary>
        public void darkModeHid(bool value)
        {
            if (value)
            {
                dark = true;
                foreach (Image img in darkModeImage)
                {
                    img.color = new Color(0.1f, 0.1f, 0.1f, 1f);
                }

                foreach (Image img in inverseDarkModeImage)
                {
                    img.color = new Color(1f, 1f, 1f, 0.5f);
                }

                foreach (Text text in darkModeText)
                {
                    text.color = new Color(1f, 1f, 1f, 1f);
                }

                foreach (TextMeshProUGUI text in darkModeTextMeshPRO)
                {
                    text.color = new Color(1f, 1f, 1f, 1f);
                }

                foreach (VectorImage icon in darkModeIcons)
                {
                    icon.color = new Color(1f, 1f, 1f, 0.5f);
                }

                foreach (MaterialInputField inputField in darkModeMUI)
                {
                    inputField.leftContentGraphic.color = new Color(1f, 1f, 1f, 0.5f);
                    inputField.leftContentInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                    inputField.rightContentGraphic.color = new Color(1f, 1f, 1f, 0.5f);
                    inputField.rightContentInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                    inputField.lineInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                    inputField.lineImage.color = new Color(1f, 1f, 1f, 0.5f);
                    inputField.hintTextObject.color = new Color(1f, 1f, 1f, 0.5f);
                    inputField.hintTextInactiveColor = new Color(1f, 1f, 1f, 0.5f);
                }
                foreach (GameObject character in characters)
                {
                    // Child 1 of a card is its body image, and that image's child 1 holds the
                    // description text.
                    character.transform.GetChild(1).GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
                    character.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
            else if (!value)
            {
                dark = false;
                foreach (Image img in darkModeImage)
                {
                    img.color = new Color(1f, 1f, 1f, 1f);
                }
                foreach (Image img in inverseDarkModeImage)
                {
                    img.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                }

                foreach (Text text in darkModeText)
                {
                    text.color = new Color(0.1f, 0.1f, 0.1f, 1f);
                }

                foreach (TextMeshProUGUI text in darkModeTextMeshPRO)
                {
                    text.color = new Color(0.1f, 0.1f, 0.1f, 1f);
                }

                foreach (VectorImage icon in darkModeIcons)
                {
                    icon.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                }

                foreach (MaterialInputField inputField in darkModeMUI)
                {
                    inputField.leftContentGraphic.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.leftContentInactiveColor = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.rightContentGraphic.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.rightContentInactiveColor = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.lineInactiveColor = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.lineImage.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.hintTextObject.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                    inputField.hintTextInactiveColor = new Color(0.1f, 0.1f, 0.1f, 0.5f);
                }

                foreach (GameObject character in characters)
                {
                    character.transform.GetChild(1).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    character.transform.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
                }
            }
            CreateArea();
            CreateSettlement();
            NoCorDestroyObjects(bookChapters);
            ES2.Save(dark, "settings.gal?tag=dark");
        }

        /// <summary>
        /// Re-enables interstitials 120 seconds after one was shown.
        /// </summary>
        IEnumerator StartTimer()
        {
            yield return new WaitForSeconds(120f);
            timer = true;
        }

        // Exit button
        public void clickExitButton()
        {
            // When an ad can be shown it plays first, and the close handler quits because
            // isExiting is set. Otherwise the app quits immediately.
            if (!ES2.Exists("settings.gal?tag=adfr") && !interstitialFailed && GoogleMobileAd.IsInterstitialReady && timer)
            {
                isExiting = true;
                UM_AdManager.ShowInterstitialAd();
            }

            else
            {
                Application.Quit();
            }
        }

        public void EmailUs()
        {
            // Builds a mail link whose body includes the device model and operating system.
            string email = "support@appmaker.example";
            string subject = MyEscapeURL("Feedback/Suggestion");
            string body = MyEscapeURL("Please Enter your message here\n\n\n\n________\n\nPlease Do Not Modify This\n\nModel: " + SystemInfo.deviceModel 
                + "\n\nOS: "+SystemInfo.operatingSystem+"\n\n________");
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
        }

        string MyEscapeURL(string url)
        {
            // EscapeURL turns spaces into "+", which mail links would show as plus signs, so they
            // are rewritten as %20.
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public void clickLaterButton()
        {
            // Postpones the rating popup by three launches: launch 5 saves 8, and loadInfo shows
            // the popup again on launch 8.
            ratePopup.SetActive(false);
            later = ES2.Load<int>("settings.gal?tag=timesopened");
            ES2.Save(later + 3, "settings.gal?tag=ratelater");
        }

        public void HideMapBehind()
        {
            map.SetActive(false);
            coll.SetActive(false);
        }

        public void ShowMapBehind()
        {
            map.SetActive(true);
            coll.SetActive(true);
        }
        /// <summary>
        /// Lazily expands character cards while the unfiltered list scrolls, and handles the
        /// Android menu and back keys.
        /// </summary>
        private void LateUpdate()
        {
            // Rounded to two decimals. A change of at least 0.03 from the last handled value
            // counts as one step, and a value of exactly 0 is ignored.
            var scrollbarValue = Math.Round(charScrollbar.value, 2);
            if (searchCharacterInputText.text.Length == 0)
            {
                // Scrolling down expands one block and collapses the older cards. With pos 3,
                // cards 36–56 expand, pos becomes 4 and cards 10 down to 0 collapse.
                if (lastScrollbarValue - scrollbarValue >= 0.03f && scrollbarValue != 0)
                {
                    lastScrollbarValue = scrollbarValue;
                    for (int i = pos * 12; i < ((pos + 1) * 13 + 5) && i < characters.Count; i++)
                    {
                        characters[i].transform.GetChild(1).gameObject.SetActive(true);
                    }
                    pos++;
                    // The collapse range starts at pos × 10 − 30, so nothing collapses until pos
                    // reaches 3 after the increment.
                    for (int i = pos * 10 - 30; i >= 0 && i >= pos * 5 - 30; i--)
                    {
                        characters[i].transform.GetChild(1).gameObject.SetActive(false);
                    }

                    resizeCharacters();

                }

                else if (scrollbarValue - lastScrollbarValue >= 0.03f && scrollbarValue != 0)
                {
                    lastScrollbarValue = scrollbarValue;
                    for (int i = pos * 12; i < ((pos + 1) * 13 + 5) && i < characters.Count; i++)
                    {
                        characters[i].transform.GetChild(1).gameObject.SetActive(false);
                    }

                    if (pos - 1 >= 0)
                    {
                        pos--;
                    }

                    for (int i = pos * 10 + 30; i >= 0 && i >= pos * 9 - 30 && i < characters.Count; i--)
                    {
                        characters[i].transform.GetChild(1).gameObject.SetActive(true);
                    }
                }
            }

            // Both keys are handled only on Android.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Menu))
                {
                    // The menu key closes the drawer only when all three views are at their base
                    // screen.
                    if (screenViewScript.currentScreen == 0 && panelViewScript.currentScreen == 0 && singleScreenViewScript.currentScreen == 0)
                    {
                        ShowMapBehind();
                        navDrawer.Close();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Back always shows the map again, then closes the innermost open layer: the
                    // single page, then the screen view (reopening the drawer), then an expanded
                    // panel or scene, then panel screen 1, and finally the drawer.
                    ShowMapBehind();

                    if (singleScreenViewScript.currentScreen != 0)
                    {
                        singleScreenViewScript.Transition(0);
                    }

                    else if (screenViewScript.currentScreen != 0)
                    {
                        screenViewScript.Transition(0);
                        navDrawer.Open();
                    }
                    else if (panelViewScript.currentScreen != 0)
                    {
                        if (panelDirection)
                        {
                            swipePanel();
                        }
                        else if (sceneDirection)
                        {
                            swipeScene();
                        }
                        else if (panelViewScript.currentScreen == 1)
                        {
                            panelViewScript.Transition(0);
                        }
                    }

                    else
                    {
                        navDrawer.Close();
                    }
                }
            }
        }
    }
}
