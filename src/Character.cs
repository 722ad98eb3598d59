/*
 * Holds inspector-assigned references to one character entry's two images, button, name and text
 * labels, and root object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Character : MonoBehaviour
{
	[SerializeField]
	public Image image;

	[SerializeField]
	public Image darkmodeImage;

	[SerializeField] 
	public Button charButton;

	[SerializeField] 
	public TextMeshProUGUI textMeshPRO;

	[SerializeField] 
	public TextMeshProUGUI textMeshPROName;

	[SerializeField]
	public GameObject charGO;
}
