/*
 * Component holding one public Color field, m_SaveColor, with no behavior.
 */
using UnityEngine;

public class UIDefaultColor : MonoBehaviour {
	public Color m_SaveColor;
}
