/*
 * Pauses and resumes play by hiding or showing the HUD canvas group and setting Time.timeScale to
 * 0 or 1. Pausing also logs a design event and opens the pause popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : SingletonForScripts<HUD>
{
    public CanvasGroup hudCanvasGroup;

    // Start is called before the first frame update
    void Start()
    {
        hudCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void PauseGame()
    {
        SingletonForScripts<GAManager>.Instance.LogDesignEvent("GamePlay:Pause");
        this.hudCanvasGroup.interactable = false;
        this.hudCanvasGroup.alpha = 0;
        SingletonForScripts<HUD>.Instance.hudCanvasGroup.blocksRaycasts = false;

        SingletonForScripts<MenuManager>.Instance.InstantiatePopup(MenuManager.PopupName.PauseMenu);

        // With timeScale 0, deltaTime-based motion and Invoke delays stop until ResumeGame sets it
        // back to 1.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        this.hudCanvasGroup.interactable = true;
        this.hudCanvasGroup.alpha = 1;
        SingletonForScripts<HUD>.Instance.hudCanvasGroup.blocksRaycasts = true;

        Time.timeScale = 1;
    }
}
