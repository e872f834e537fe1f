using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public enum PopupName
    {
        PauseMenu
    }

    /// <summary>
    /// One popup prefab per PopupName, in the enum's order.
    /// </summary>
    public GameObject[] popups;

    public void InstantiatePopup(PopupName popupName)
    {
        Instantiate(popups[(int)popupName], transform);
    }
}
