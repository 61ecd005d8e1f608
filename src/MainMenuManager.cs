/*
 * Drives a menu of screens that slide sideways. A panel can be reached by index, by GameObject
 * name or directly, and every route ends in the overload that takes a UI_MenuScreen. That overload
 * records the panel in a back-stack, makes it the active panel and, when animated, tweens the old
 * and new panels past each other with DOTween before giving them a stretched layout again. Start
 * runs the panels' Awake, hides everything and shows the panel named Main without a slide. After
 * each switch, and whenever the language changes, the four country flags and labels are refreshed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class MainMenuManager : MonoBehaviour {

    /// <summary>
    /// Back-stack of visited panels whose last entry is the current one. ShowPreviousPanel pops
    /// from it, and choosing the panel at index 0 of MenuPanels empties it.
    /// </summary>
    public List<UI_MenuScreen> PanelHistory;
    /// <summary>
    /// The order here sets the slide direction: moving to a higher index slides content left, and
    /// moving to a lower index slides it right.
    /// </summary>
    public List<UI_MenuScreen> MenuPanels;
    public UI_MenuScreen activePanel;
    public UI_CountrySelect countrySelect;

    public UI_Country CountrySP;
    public UI_Country CountryP1;
    public UI_Country CountryP2;
    public UI_Country CountryMP;
    public UI_Help helpMenu;


    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one that is reachable.
    /// </summary>
    public static MainMenuManager Instance;
    public Ease SlideEaseIn;
    public Ease SlideEaseOut;

    public int CurrentPlayer = 1;

    private void OnEnable()
    {
        // The handler stays registered while the object is disabled and is removed only on
        // destroy, so it is taken off first to be added once.
        LanguageManager.onLanguageChanged -= LanguageManager_onLanguageChanged;
        LanguageManager.onLanguageChanged += LanguageManager_onLanguageChanged;
    }

    private void OnDestroy()
    {
        LanguageManager.onLanguageChanged -= LanguageManager_onLanguageChanged;
    }

    private void LanguageManager_onLanguageChanged()
    {
        UpdateFlags();
    }

    public void Awake() {
        Instance = this;
    }

    public void SetPlayer(int player) {
        CurrentPlayer = player;
    }

    void Start() {
        // Each panel's Awake is called directly before every panel is hidden, so all of them are
        // set up even though they start inactive.
        InitAllPanels();
        HideAllPanels();
        SwitchToMainPanel();
    }

    public void SavePanelToHistory(UI_MenuScreen newPanel) {

        int pi = MenuPanels.IndexOf(newPanel);
        // Going to the first panel starts a fresh history.
        if (pi == 0) {
            PanelHistory.Clear();
        }

        UI_MenuScreen oldPanel = null;
        UI_MenuScreen preOldPanel = null;
        // The last entry is read only when there are at least two entries, and the one before it
        // only when there are at least three.
        if (PanelHistory.Count - 1 > 0) {
            oldPanel = PanelHistory[PanelHistory.Count - 1];
        }
        if (PanelHistory.Count - 2 > 0) {
            preOldPanel = PanelHistory[PanelHistory.Count - 2];
        }

        if (oldPanel != null && oldPanel == newPanel) {
            return;
        }
        // Returning to the panel just behind the top is treated as going back. With [Main, A, B],
        // switching to A removes B and leaves [Main, A].
        if (preOldPanel != null && preOldPanel == newPanel) {
            PanelHistory.RemoveAt(PanelHistory.Count - 1);
            return;
        }

        PanelHistory.Add(newPanel);
    }

    public void SwitchToHelp() {
        HideAllPanels();
        helpMenu.ShowHelp();
    }

    public void SwitchToMainPanel() {
        SwitchToPanel("Main", false);
    }

    public void ShowPreviousPanel() {

        // A single entry is the current panel, so there is nothing to go back to.
        if (PanelHistory.Count <= 1) {
            return;
        }

        // The current panel is popped from the end, as it may stand earlier too. Re-entering the
        // new last entry then finds it already on top, so no duplicate is added.
        var lastMenu = PanelHistory.LastOrDefault();
        if (lastMenu != null)
        {
            PanelHistory.RemoveAt(PanelHistory.Count - 1);
        }

        lastMenu = PanelHistory.LastOrDefault();
        if (lastMenu != null)
        {
            SwitchToPanel(lastMenu, true);
        }
    }

    public void SwitchToPanel(int panelIndex) {
        SwitchToPanel(panelIndex, true);
    }

    public void SwitchToPanel(int panelIndex, bool animate) {
        // Out-of-range indices are ignored and do nothing.
        if (panelIndex < 0 || panelIndex >= MenuPanels.Count) {
            return;
        }
        SwitchToPanel(MenuPanels[panelIndex], animate);
    }

    public void SwitchToPanel(string panelName, bool animate = true) {
        // Matched by GameObject name. An unknown name does nothing.
        var newPanel = MenuPanels.FirstOrDefault(x => x.gameObject.name == panelName);
        if (newPanel == null) {
            return;
        }
        SwitchToPanel(newPanel, animate);
    }

    public void SwitchToPanel(UI_MenuScreen newPanel, bool animate) {

        SavePanelToHistory(newPanel);

        UI_MenuScreen oldPanel = activePanel;
        // With no old panel, IndexOf returns -1, so the new panel slides in from the right.
        int oldIndex = MenuPanels.IndexOf(oldPanel);
        int newIndex = MenuPanels.IndexOf(newPanel);

        activePanel = newPanel;

        newPanel.gameObject.SetActive(true);
        RectTransform newRT = newPanel.RT;
        newRT.gameObject.SetActive(true);

        if (oldPanel != null) {
            SetRectToCenterParentSize(oldPanel.RT);
        }
        // Both panels get a fixed centred size, so anchoredPosition offsets move them by whole
        // widths.
        SetRectToCenterParentSize(newPanel.RT);

        if (oldPanel != null && animate) {
            float dirOld = oldIndex < newIndex ? -1 : 1;
            oldPanel.gameObject.SetActive(true);
            // Two widths off-screen. For a 1080-wide panel moving to a higher index, the old panel
            // goes to x = -2160 and the new one comes in from x = 2160.
            Vector2 v2 = new Vector2(dirOld * newRT.sizeDelta.x * 2f, 0);

            oldPanel.RT.anchoredPosition = new Vector2();
            oldPanel.RT.DOAnchorPos(v2, 0.5f)
                    .SetEase(SlideEaseOut).OnComplete(() =>
                    {
                        SetRectToStretch(oldPanel.RT);
                        // The panel may have been switched back to during the tween, so it is
                        // hidden only if it is still not active.
                        if (oldPanel != activePanel)
                        {
                            oldPanel.gameObject.SetActive(false);
                        }
                    });
        }

        if (animate) {

            SetRectToCenterParentSize(newPanel.RT);

            float dirNew = oldIndex < newIndex ? -1 : 1;
            newRT.anchoredPosition = new Vector2(-dirNew * newRT.sizeDelta.x * 2f, 0);
            newRT.DOAnchorPos(new Vector2(), 0.5f).
                    SetEase(SlideEaseIn).OnComplete(() =>
                       {
                           SetRectToStretch(newPanel.RT);
                           // Toggling the panel off and on reruns its components' OnDisable and
                           // OnEnable once the slide ends.
                           newPanel.gameObject.SetActive(false);
                           newPanel.gameObject.SetActive(true);
                       });
        }
        else {
            // Without a slide the old panel goes at once and the new one takes the stretched layout.
            if (oldPanel != null && oldPanel != newPanel) {
                oldPanel.gameObject.SetActive(false);
            }
            SetRectToStretch(newPanel.RT);
        }

        UpdateAllThings();
    }

    public void SetRectToStretch(RectTransform newRT) {
        newRT.anchorMin = new Vector2(0, 0);
        newRT.anchorMax = new Vector2(1, 1);
        newRT.anchoredPosition = new Vector2();
        newRT.sizeDelta = new Vector2();
    }

    public void SetRectToCenterParentSize(RectTransform newRT) {
        newRT.anchorMin = new Vector2(0.5f, 0.5f);
        newRT.anchorMax = new Vector2(0.5f, 0.5f);
        // Copies the parent's sizeDelta, so the parent must have a RectTransform.
        newRT.sizeDelta = (newRT.parent.transform as RectTransform).sizeDelta;
        newRT.anchoredPosition = new Vector2();
    }

    public void HideAllPanels() {
        foreach (UI_MenuScreen panel in MenuPanels) {
            panel.gameObject.SetActive(false);
        }
        // The help menu sits outside MenuPanels, so it is hidden separately.
        helpMenu.gameObject.SetActive(false);
    }

    public void InitAllPanels() {
        foreach (UI_MenuScreen panel in MenuPanels) {
            panel.Awake();
        }
    }

    public void UpdateAllThings() {
        UpdateFlags();
    }

    /// <summary>
    /// Needs GameManager.Instance and its countryManager to exist. The single-player, player-one
    /// and multiplayer entries show country 1, and only the player-two entry shows country 2.
    /// </summary>
    public void UpdateFlags() {
       var countryManager = GameManager.Instance.countryManager;
        CountrySP.flag.sprite = countryManager.selectedCountry1.sprite;
        CountryP1.flag.sprite = countryManager.selectedCountry1.sprite;
        CountryP2.flag.sprite = countryManager.selectedCountry2.sprite;
        CountryMP.flag.sprite = countryManager.selectedCountry1.sprite;

        // Names are looked up through LanguageManager and upper-cased, which is why a language
        // change calls this method again.
        CountrySP.text.text = LanguageManager.GetS(countryManager.selectedCountry1.name).ToUpper();
        CountryP1.text.text = LanguageManager.GetS(countryManager.selectedCountry1.name).ToUpper();
        CountryP2.text.text = LanguageManager.GetS(countryManager.selectedCountry2.name).ToUpper();
        CountryMP.text.text = LanguageManager.GetS(countryManager.selectedCountry1.name).ToUpper();
    }

}
