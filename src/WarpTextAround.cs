using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Bends the characters of the label beside it along an arc. CurveScale is the height of the arc's
/// middle above its ends, as a share of the text's width; a negative value bends it downwards.
/// </summary>
public class WarpTextAround : MonoBehaviour
{
	public float CurveScale = 1.0f;

	public IEnumerator WarpText()
	{
		TMP_Text textComponent = GetComponent<TMP_Text>();
		textComponent.ForceMeshUpdate();
		TMP_TextInfo textInfo = textComponent.textInfo;

		float boundsMinX = textComponent.bounds.min.x;
		float width = textComponent.bounds.max.x - boundsMinX;
		if (textInfo.characterCount == 0 || width <= 0)
		{
			yield break;
		}

		for (int i = 0; i < textInfo.characterCount; i++)
		{
			if (!textInfo.characterInfo[i].isVisible)
			{
				continue;
			}

			int vertexIndex = textInfo.characterInfo[i].vertexIndex;
			Vector3[] vertices = textInfo.meshInfo[textInfo.characterInfo[i].materialReferenceIndex].vertices;

			// Each character moves up to the arc y = 4 * h * t * (1 - t) at its middle t across the
			// text, and turns with the arc's slope there.
			float midX = (vertices[vertexIndex].x + vertices[vertexIndex + 2].x) / 2;
			float t = (midX - boundsMinX) / width;
			float lift = 4 * CurveScale * width * t * (1 - t);
			float angle = Mathf.Atan(4 * CurveScale * (1 - 2 * t)) / Mathf.Deg2Rad;
			Vector3 pivot = new Vector3(midX, textInfo.characterInfo[i].baseLine, 0);

			for (int j = 0; j < 4; j++)
			{
				Vector3 turned = Quaternion.Euler(0, 0, angle) * (vertices[vertexIndex + j] - pivot);
				vertices[vertexIndex + j] = pivot + turned + new Vector3(0, lift, 0);
			}
		}

		textComponent.UpdateVertexData();
		yield return null;
	}
}
