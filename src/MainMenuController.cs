/*
 * Shows and hides the main-menu panels around the IAP panel's open and close animation, and saves
 * an entered user name. The panels are found by name in Start. Hiding and showing are delayed with
 * Invoke, so they happen after the animator's IsOpen flag has changed.
 */
using Telsafen.Runner.Storage;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    GameObject charactersPanel;
    GameObject buttonsPanel;
    void Start()
    {
        charactersPanel = GameObject.Find("CharactersPanel");
        buttonsPanel = GameObject.Find("ButtonsPanel");
    }
    public void OnPlay()
    {

    }

    public void OnOpenIAPPanel()
    {
        Invoke("HideButtons", 0.2f);
        GameObject.Find("IAPPanel").GetComponent<Animator>().SetBool("IsOpen", true);
    }

    public void OnCloseIAPPanel()
    {
        Invoke("ShowButtons", 0.5f);
        GameObject.Find("IAPPanel").GetComponent<Animator>().SetBool("IsOpen", false);

    }

    void HideButtons()
    {
        charactersPanel.SetActive(false);
        buttonsPanel.SetActive(false);
    }
    void ShowButtons()
    {
        charactersPanel.SetActive(true);
        buttonsPanel.SetActive(true);
    }
    public void OnEndEditUserName(string str)
    {
        // An empty entry keeps the stored name.
        if (str != string.Empty)
        {
            UserStorage.Name = str;
        }
    }
}
