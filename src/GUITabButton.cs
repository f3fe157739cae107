// One button of a GUITabBar: being selected shows its content panel and swaps its sprites,
// colours, width and offset.
using UnityEngine;
using UnityEngine.UI;

public class GUITabButton : UButton
{
    public GameObject contentPanel;
    public Sprite selectedSprite;
    public Color selectedColor = Color.white;
    public Color selectedImageColor = Color.white;
    public Image iconImage;
    public Sprite selectedIcon;
    public string data;
    public float selectedWidth;
    public bool setNativeSize;
    public Vector3 selectedOffset;

    private bool m_Selected;
    private bool m_Saved;
    private Sprite m_Sprite;
    private Sprite m_Icon;
    private Color m_ImageColor;
    private Color m_TextColor;
    private float m_Width;
    private Vector3 m_Position;

    public bool selected
    {
        get { return m_Selected; }
        set
        {
            Image image = GetComponent<Image>();
            Text text = GetComponentInChildren<Text>();
            RectTransform rect = transform as RectTransform;
            if (!m_Saved)
            {
                m_Saved = true;
                m_Sprite = image != null ? image.sprite : null;
                m_ImageColor = image != null ? image.color : Color.white;
                m_Icon = iconImage != null ? iconImage.sprite : null;
                m_TextColor = text != null ? text.color : Color.white;
                m_Width = rect != null ? rect.sizeDelta.x : 0f;
                m_Position = transform.localPosition;
            }
            m_Selected = value;
            SetActiveSelf(contentPanel, value);
            if (image != null)
            {
                if (selectedSprite != null)
                {
                    image.sprite = value ? selectedSprite : m_Sprite;
                }
                image.color = value ? selectedImageColor : m_ImageColor;
                if (setNativeSize)
                {
                    image.SetNativeSize();
                }
            }
            if (iconImage != null && selectedIcon != null)
            {
                iconImage.sprite = value ? selectedIcon : m_Icon;
                if (setNativeSize)
                {
                    iconImage.SetNativeSize();
                }
            }
            if (text != null)
            {
                text.color = value ? selectedColor : m_TextColor;
            }
            if (rect != null && selectedWidth > 0f)
            {
                rect.sizeDelta = new Vector2(value ? selectedWidth : m_Width, rect.sizeDelta.y);
            }
            transform.localPosition = value ? m_Position + selectedOffset : m_Position;
        }
    }

    public void SetActiveSelf(GameObject obj, bool bSelfState)
    {
        if (obj != null && obj.activeSelf != bSelfState)
        {
            obj.SetActive(bSelfState);
        }
    }
}
