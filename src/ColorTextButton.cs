/*
 * On click, swaps the button image to the pressed sprite and recolours its label; this class never
 * restores the original look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorTextButton : MonoBehaviour
{
  [SerializeField] private Image m_buttonImage;
  [SerializeField] private Sprite m_pressedButtonSprite;
  [SerializeField] private Text m_buttonText;
  [SerializeField] private Color m_pressedButtonTextColor;

  public void OnClickButton()
  {
    m_buttonImage.sprite = m_pressedButtonSprite;
    m_buttonText.color = m_pressedButtonTextColor;
  }
}
