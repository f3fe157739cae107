/*
 * Switches its look between selected and not through Show. When selecting, Show snapshots the
 * current sprite, colours, size and position, and the same values come back on deselecting. The
 * selected property goes through the owning GUITabBar when the button is in its list, so the bar's
 * single selection, veto and callback apply.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of a GUITabBar: being selected shows its content panel and swaps its sprite and
/// colour, its icon and icon colour, its width and offset; deselected, it gets back what it had.
/// </summary>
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

    internal GUITabBar bar;
    private bool m_Selected;
    private Sprite m_Sprite;
    private Color m_Color;
    private Sprite m_Icon;
    private Color m_IconColor;
    private Vector2 m_Size;
    private Vector3 m_Position;

    public bool selected
    {
        get { return m_Selected; }
        set
        {
            int index = bar != null ? bar.buttonGroups.IndexOf(this) : -1;
            if (index < 0)
            {
                // Outside any bar the button shows or hides by itself.
                Show(value);
            }
            else if (value != m_Selected)
            {
                // Deselecting clears the bar's whole selection.
                bar.selectedIndex = value ? index : -1;
            }
        }
    }

    internal void Show(bool value)
    {
        // The panel is set on every call, even when the state is unchanged.
        SetActiveSelf(contentPanel, value);
        if (value == m_Selected)
        {
            return;
        }
        m_Selected = value;
        Image image = GetComponent<Image>();
        RectTransform rect = transform as RectTransform;
        if (value)
        {
            // The snapshot is taken only when turning on, so the off values are those from just
            // before the last selection.
            m_Sprite = image != null ? image.sprite : null;
            m_Color = image != null ? image.color : Color.white;
            m_Icon = iconImage != null ? iconImage.sprite : null;
            m_IconColor = iconImage != null ? iconImage.color : Color.white;
            m_Size = rect != null ? rect.sizeDelta : Vector2.zero;
            m_Position = transform.localPosition;
        }
        Swap(image, value, selectedSprite, m_Sprite, selectedColor, m_Color);
        Swap(iconImage, value, selectedIcon, m_Icon, selectedImageColor, m_IconColor);
        if (rect != null && selectedWidth > 0f)
        {
            // Only the width changes; the height stays as captured.
            rect.sizeDelta = value ? new Vector2(selectedWidth, m_Size.y) : m_Size;
        }
        transform.localPosition = value ? m_Position + selectedOffset : m_Position;
    }

    private void Swap(Image target, bool value, Sprite onSprite, Sprite offSprite, Color onColor, Color offColor)
    {
        if (target == null)
        {
            return;
        }
        // Without an on-sprite the sprite is left alone, but the colour still swaps.
        if (onSprite != null)
        {
            target.sprite = value ? onSprite : offSprite;
        }
        target.color = value ? onColor : offColor;
        // SetNativeSize then resizes the image to its sprite, in either state.
        if (setNativeSize)
        {
            target.SetNativeSize();
        }
    }

    public void SetActiveSelf(GameObject obj, bool bSelfState)
    {
        GameUtility.SetActiveSelf(obj, bSelfState);
    }
}
