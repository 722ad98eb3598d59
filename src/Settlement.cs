/*
 * Holds inspector-assigned references that Map_2D sets for each settlement: icon, collider, label,
 * label offset and canvas scale.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Settlement : MonoBehaviour
{
	[SerializeField]
	public Image image; 

	[SerializeField]
	public BoxCollider boxCollider;

	[SerializeField] 
	public TextMeshProUGUI textMeshPRO;

	[SerializeField]
	public Transform textPosition;

	[SerializeField]
	public Transform canvasScale;
}
