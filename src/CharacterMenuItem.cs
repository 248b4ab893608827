/*
 * A character slot in the selection carousel. Awake takes its ID from its x position and restores
 * its unlocked flag from PlayerPrefs under "Character" plus the ID, with ID 0 unlocked by default.
 * Each frame it spins while selected and otherwise turns back toward facing front.
 */
using UnityEngine;

public class CharacterMenuItem : MonoBehaviour
{
    public string CharacterName;
    public int PriceForCharacter;
    public int CharacterID;
    public int IsOpen;
    bool isCurrent;

    private void Awake()
    {
        // The ID is the world x truncated toward zero, so slots must sit at whole-number x
        // positions; for example, 2.7 gives 2.
        CharacterID = (int)transform.position.x;
        if(PlayerPrefs.HasKey("Character" + CharacterID))
        {
            IsOpen = PlayerPrefs.GetInt("Character" + CharacterID);
        }
        else
        {
            if (CharacterID == 0)
            {
                IsOpen = 1;
            }
            else
            {
                IsOpen = 0;
            }
        }
       
    }
    public void OpenCharacter()
    {
        IsOpen = 1;
        PlayerPrefs.SetInt("Character" + CharacterID, 1);
    }

    private void Update()
    {
        if (isCurrent)
        {
            transform.Rotate(new Vector3(0, 100 * Time.deltaTime, 0));
        }
        else
        {
            // When not selected and the yaw is over 20, it turns 20 degrees per frame, up toward
            // 360 if past 180 and down toward 0 otherwise. For example, 300 goes to 320, 340, then
            // 360 (read as 0) and stops. It can come to rest up to 20 degrees off front.
            if (transform.eulerAngles.y % 360 > 20)
            {
                if (transform.eulerAngles.y % 360 > 180)
                {
                    transform.Rotate(new Vector3(0, 20, 0));
                }
                else
                {
                    transform.Rotate(new Vector3(0, -20, 0));
                }
            }
        }
    }
    public void MakeCurrent()
    {
        isCurrent = true;
    }
    public void RemoveFromCurrent()
    {
        isCurrent = false;
    }
}
