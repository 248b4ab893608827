/*
 * Runs the character carousel. The children of this transform are the characters, one unit apart
 * along x, and child i is selected when the transform sits at x = -i. Dragging slides the carousel
 * by the pointer's world-space x change, and releasing snaps it to the nearest whole x.
 * SetCharacter then saves that index to UserStorage.SkinId and shows Play for an unlocked
 * character or a priced Buy button otherwise. Buying spends coins through CoinsController, or
 * opens the IAP panel through MainMenuController when the coins fall short.
 */
using Telsafen.Runner.Storage;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharactersController : MonoBehaviour
{
    public EventSystem eventSystem;
    public GameObject playButton;
    public GameObject BuyButton;
    public Text CharacterName;
    Vector3 prevPosition;
    /// <summary>
    /// currentPosition is the pointer's last world position during a drag; targetPosition is the
    /// snap point, and its negated x is the selected child index.
    /// </summary>
    Vector3 currentPosition;
    Vector3 targetPosition;
    
    CoinsController coinsController;
    MainMenuController mainMenuController;
    int currentCharacterID;
    bool isPressed;

    void Start()
    {
        mainMenuController = GameObject.Find("MainMenuController").GetComponent<MainMenuController>();
        coinsController = GameObject.Find("CoinsController").GetComponent<CoinsController>();
        // Restores the saved skin by moving child SkinId to the origin.
        transform.position = new Vector3(- UserStorage.SkinId, 0, 0);
        currentPosition = transform.position;
        targetPosition = currentPosition;
        SetCharacter();
    }

    void Update()
    {
        // A press only starts a drag when it is not over a UI element, so tapping buttons does not
        // move the carousel.
        if (Input.GetMouseButtonDown(0) && eventSystem.IsPointerOverGameObject() == false)
        {
            currentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            isPressed = true;
        }
        else if (Input.GetMouseButton(0) && isPressed)
        {
            prevPosition = currentPosition;
            currentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float addPos = currentPosition.x - prevPosition.x;
            // Keeps x between 0 and -(childCount-1); a drag step that would leave that range is
            // dropped whole rather than clamped.
            if (transform.position.x + addPos <= 0)
            {
                if (transform.position.x + addPos > -(transform.childCount-1))
                {
                    transform.position = new Vector3(transform.position.x + addPos, transform.position.y, transform.position.z);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && isPressed)
        {
            // Rounding picks the nearest character; for example, x = -1.6 snaps to -2, which
            // selects child 2.
            targetPosition = new Vector3(Mathf.Round(transform.position.x), transform.position.y, transform.position.z);
            SetCharacter();
            isPressed = false;
        }
        if (isPressed==false)
        {
            // After release, the carousel eases to the snap target at 3 units per second and stops
            // within 0.05.
            if (System.Math.Abs(targetPosition.x-transform.position.x)>0.05)
            {
                transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime*3);
            }
        }
    }
    void SetCharacter()
    {
        // This must run before currentCharacterID is replaced, so the previously selected child
        // stops spinning. On the first call it is child 0.
        transform.GetChild(currentCharacterID).GetComponent<CharacterMenuItem>().RemoveFromCurrent();
        currentCharacterID = - (int)targetPosition.x;
        UserStorage.SkinId = currentCharacterID;
        CharacterMenuItem currentCharacterMenuItem= transform.GetChild(currentCharacterID).GetComponent<CharacterMenuItem>();
        currentCharacterMenuItem.MakeCurrent();
        CharacterName.text = currentCharacterMenuItem.CharacterName;
        if (currentCharacterMenuItem.IsOpen == 1)
        {
            BuyButton.SetActive(false);
            playButton.SetActive(true);
        }
        else
        {
            BuyButton.SetActive(true);
            // The price is written into the Buy button's child Text.
            BuyButton.GetComponentInChildren<Text>().text = currentCharacterMenuItem.PriceForCharacter.ToString();
            playButton.SetActive(false);
        }
    }
    public void OnBuyCharacter()
    {
        CharacterMenuItem currentCharacterMenuItem = transform.GetChild(currentCharacterID).GetComponent<CharacterMenuItem>();
        // SpendCoins deducts and saves only when the balance covers the price; otherwise nothing
        // is spent and the IAP panel opens.
        if (coinsController.SpendCoins(currentCharacterMenuItem.PriceForCharacter))
        {
            currentCharacterMenuItem.OpenCharacter();
            SetCharacter();
        }
        else
        {
            mainMenuController.OnOpenIAPPanel();
        }
    }
    public void OnSetNextCharacter()
    {
        // Moves forward only while another child lies ahead. With 5 children the test is x >=
        // -3.05, so from x = -3 the target becomes -4.
        if (transform.position.x >= -(transform.childCount-1.95))
        {
            targetPosition = new Vector3(Mathf.Round(transform.position.x) - 1, transform.position.y, transform.position.z);
            SetCharacter();
        }
    }
    public void OnSetPrevCharacter()
    {
        // Moves back only from index 1 or higher; for example, from x = -1 the target becomes 0.
        if (transform.position.x <= -0.9)
        {
            targetPosition = new Vector3(Mathf.Round(transform.position.x) + 1, transform.position.y, transform.position.z);
            SetCharacter();
        }
    }
}
