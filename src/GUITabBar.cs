/*
 * Keeps the selected index, and every assignment to selectedIndex redraws all buttons through
 * Show. Buttons come from the inspector list or, if that is empty, from the children. Start wires
 * each button's click to OnButtonClick, which maps the clicked object to its index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of GUITabButtons of which one at most is selected; selecting a button (by index, by the
/// button or by a click) asks tabButtonCanSelected first and tells buttonSelectedChange after.
/// </summary>
public class GUITabBar : MonoBehaviour
{
    public delegate void ButtonSelectedChange(GUITabButton button, int index);
    public delegate bool TabButtonCanSelected(GUITabButton button, int index);

    public ButtonSelectedChange buttonSelectedChange;
    public TabButtonCanSelected tabButtonCanSelected;
    public List<GUITabButton> buttonGroups = new List<GUITabButton>();
    public bool toggle;

    private int m_SelectedIndex = -1;

    public GUITabButton selectedButton
    {
        get { return m_SelectedIndex >= 0 && m_SelectedIndex < buttonGroups.Count ? buttonGroups[m_SelectedIndex] : null; }
    }

    public int selectedIndex
    {
        get { return m_SelectedIndex; }
        set
        {
            // Any index outside the list means no selection.
            int index = value >= 0 && value < buttonGroups.Count ? value : -1;
            // A veto leaves both the buttons and the index untouched; clearing the selection is
            // never vetoed.
            if (index >= 0 && tabButtonCanSelected != null && !tabButtonCanSelected(buttonGroups[index], index))
            {
                return;
            }
            // Example: with toggle set and index 2 selected, assigning 2 gives -1, so every button
            // hides and buttonSelectedChange gets (null, -1).
            if (toggle && index == m_SelectedIndex)
            {
                index = -1;
            }
            for (int i = 0; i < buttonGroups.Count; i++)
            {
                if (buttonGroups[i] != null)
                {
                    buttonGroups[i].bar = this;
                    buttonGroups[i].Show(i == index);
                }
            }
            // The buttons are refreshed even for an unchanged index, but the callback fires only
            // on a change.
            if (index == m_SelectedIndex)
            {
                return;
            }
            m_SelectedIndex = index;
            if (buttonSelectedChange != null)
            {
                buttonSelectedChange(selectedButton, index);
            }
        }
    }

    void Awake()
    {
        if (buttonGroups == null || buttonGroups.Count == 0)
        {
            // The true argument includes inactive children.
            buttonGroups = new List<GUITabButton>(GetComponentsInChildren<GUITabButton>(true));
        }
    }

    void Start()
    {
        foreach (GUITabButton button in buttonGroups)
        {
            if (button != null)
            {
                button.bar = this;
                button.AddListener(OnButtonClick);
            }
        }
    }

    private void OnButtonClick(GameObject go)
    {
        int index = buttonGroups.FindIndex(b => b != null && b.gameObject == go);
        if (index >= 0)
        {
            selectedIndex = index;
        }
    }
}
