// Stand-in for the MaterialUI controls that the scripts use (IconDecoder and Utils are the project's
// own, in src/MaterialUI): screen views, the nav drawer, the progress bar, the slider, input fields,
// vector icons, toasts and alert dialogs whose buttons can be pressed. Plain: no animation.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
	public class LinearProgressIndicator : MonoBehaviour
	{
		public float currentProgress;

		public void SetProgress(float progress, bool animate) { currentProgress = progress; }
	}

	public class MaterialSlider : MonoBehaviour
	{
		public Slider slider { get { return GetComponent<Slider>(); } }

		/// <summary>Redraws the handle's value label; the stand-in draws nothing.</summary>
		public void OnSliderValueChanged(float value) { }

		/// <summary>Redraws the dots of a stepped slider; the stand-in draws nothing.</summary>
		public void RebuildDots() { }
	}

	public class MaterialNavDrawer : MonoBehaviour
	{
		public void Open() { gameObject.SetActive(true); }

		public void Close() { gameObject.SetActive(false); }
	}

	/// <summary>Shows one of its screens at a time, by index or by the screen's name.</summary>
	public class ScreenView : MonoBehaviour
	{
		public GameObject[] materialScreen = new GameObject[0];
		public int currentScreen;

		public void Transition(int screenIndex)
		{
			for (int i = 0; i < materialScreen.Length; i++)
			{
				materialScreen[i].SetActive(i == screenIndex);
			}
			currentScreen = screenIndex;
		}

		public void Transition(string screenName)
		{
			Transition(Array.FindIndex(materialScreen, screen => screen.name == screenName));
		}
	}

	public class MaterialInputField : MonoBehaviour
	{
		public Graphic leftContentGraphic;
		public Color leftContentInactiveColor;
		public Graphic rightContentGraphic;
		public Color rightContentInactiveColor;
		public Color lineInactiveColor;
		public Graphic lineImage;
		public Graphic hintTextObject;
		public Color hintTextInactiveColor;
	}

	public class VectorImage : Graphic { }

	public static class ToastManager
	{
		public static void Show(string content, Transform canvasHierarchy) { Engine.Print("toast: " + content); }
	}

	public class ImageData
	{
		public string iconName;
	}

	public static class MaterialIconHelper
	{
		public static ImageData GetIcon(string iconName) { return new ImageData { iconName = iconName }; }
	}

	public class DialogAnimatorSlide
	{
		public enum SlideDirection { Left, Right, Up, Down }

		public DialogAnimatorSlide(float animationDuration, SlideDirection slideInDirection, SlideDirection slideOutDirection) { }
	}

	public static class DialogManager
	{
		/// <summary>A hidden alert on its own screen canvas: title, body and the two buttons, named by their text.</summary>
		public static DialogAlert CreateAlert()
		{
			var root = new GameObject("DialogAlert");
			root.SetActive(false);
			root.AddComponent<Canvas>();
			root.AddComponent<Image>().rectTransform.anchorMax = Vector2.one;
			return root.AddComponent<DialogAlert>();
		}
	}

	public class DialogAlert : MonoBehaviour
	{
		public DialogAnimatorSlide dialogAnimator;

		public void Initialize(string bodyText, Action onAffirmativeButtonClicked, string affirmativeButtonText, string titleText, ImageData icon, Action onDismissiveButtonClicked, string dismissiveButtonText)
		{
			AddText("Title", titleText);
			AddText("Body", bodyText);
			AddButton(affirmativeButtonText, onAffirmativeButtonClicked);
			AddButton(dismissiveButtonText, onDismissiveButtonClicked);
		}

		private GameObject AddText(string name, string text)
		{
			var child = new GameObject(name);
			child.transform.SetParent(transform, false);
			child.AddComponent<Text>().text = text;
			return child;
		}

		private void AddButton(string text, Action onClicked)
		{
			AddText(text, text).AddComponent<Button>().onClick.AddListener(() =>
			{
				Destroy(gameObject);
				onClicked?.Invoke();
			});
		}

		public void Show() { gameObject.SetActive(true); }
	}
}
