// Stand-in for TextMesh Pro: texts on the UI (TextMeshProUGUI) and in the world (TextMeshPro), with a
// plain text geometry (one quad a character on one line) for scripts that bend it, and the link finder.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { Left, Center, Right }

	public class TMP_FontAsset : Object { }

	public struct TMP_CharacterInfo
	{
		public bool isVisible;
		public int vertexIndex;
		public int materialReferenceIndex;
		public float baseLine;
	}

	public struct TMP_MeshInfo
	{
		public Vector3[] vertices;
	}

	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };
	}

	public class TMP_Text : Graphic
	{
		[SerializeField] private string m_text = "";
		public TextAlignmentOptions alignment;
		public float fontSize = 36;
		public TMP_FontAsset font;
		public Material fontSharedMaterial;
		[System.NonSerialized] public TMP_TextInfo textInfo = new TMP_TextInfo();

		public string text { get { return m_text; } set { m_text = value ?? ""; } }

		/// <summary>The text without its rich-text tags.</summary>
		public string GetParsedText() { return Regex.Replace(m_text, "<[^>]*>", ""); }

		public Bounds bounds
		{
			get
			{
				Vector3[] vertices = textInfo.meshInfo[0].vertices;
				return vertices.Length == 0 ? new Bounds() : new Bounds { min = vertices[0], max = vertices[vertices.Length - 2] };
			}
		}

		/// <summary>Lays the characters out again on one line, half the font size wide each, aligned.</summary>
		public void ForceMeshUpdate()
		{
			string parsed = GetParsedText();
			float advance = fontSize / 2, height = fontSize * 0.7f;
			float start = alignment == TextAlignmentOptions.Left ? 0 : alignment == TextAlignmentOptions.Center ? -parsed.Length * advance / 2 : -parsed.Length * advance;
			textInfo.characterCount = parsed.Length;
			textInfo.characterInfo = new TMP_CharacterInfo[parsed.Length];
			var vertices = new Vector3[parsed.Length * 4];
			for (int i = 0; i < parsed.Length; i++)
			{
				float left = start + i * advance;
				textInfo.characterInfo[i] = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(parsed[i]), vertexIndex = i * 4 };
				vertices[i * 4] = new Vector3(left, 0, 0);
				vertices[i * 4 + 1] = new Vector3(left, height, 0);
				vertices[i * 4 + 2] = new Vector3(left + advance, height, 0);
				vertices[i * 4 + 3] = new Vector3(left + advance, 0, 0);
			}
			textInfo.meshInfo[0].vertices = vertices;
		}

		/// <summary>Hands the changed vertices to the renderer; the stand-in draws nothing, so they stay in textInfo.</summary>
		public void UpdateVertexData() { }
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public static class TMP_TextUtilities
	{
		/// <summary>The index of the link in the text when the point lies on the text's rectangle, else -1.</summary>
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			if (!text.gameObject.activeInHierarchy || !text.rectTransform.ScreenRect().Contains(position))
			{
				return -1;
			}
			return text.text.Contains("<link") ? 0 : -1;
		}
	}
}
