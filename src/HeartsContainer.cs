/*
 * Shows player health as three heart images, each holding up to hpPerHeart points. Each heart's
 * sprite is picked by how many points fall into that heart.
 */
using UnityEngine;

public class HeartsContainer : MonoBehaviour
{
    private static int hpPerHeart = 4;
    private UnityEngine.UI.Image[] hearts = new UnityEngine.UI.Image[3];

    [SerializeField] GameObject firstHeartObj;
    [SerializeField] GameObject secondHeartObj;
    [SerializeField] GameObject lastHeartObj;
    [SerializeField] Sprite[] heartsSprites;

    void Start()
    {
        // The array is filled in reverse, so index 0 is lastHeartObj. It fills first, and
        // firstHeartObj is the first heart to empty as health drops.
        hearts[2] = firstHeartObj.GetComponent<UnityEngine.UI.Image>();
        hearts[1] = secondHeartObj.GetComponent<UnityEngine.UI.Image>();
        hearts[0] = lastHeartObj.GetComponent<UnityEngine.UI.Image>();
    }

    public void ChangeHeart(int newHP) 
    {
        if (newHP < 0) 
        {
            newHP = 0;
        }

        // Trace for newHP 6: heart 0 gets sprite 4 and leaves 2, heart 1 gets sprite 2 and leaves
        // 0 after clamping, heart 2 gets sprite 0. heartsSprites needs indices 0 to 4.
        for (int i = 0; i < hearts.Length; i++)
        {
            if (newHP >= hpPerHeart) 
            {
                hearts[i].sprite = heartsSprites[hpPerHeart];
                newHP -= hpPerHeart;
            } 
            else 
            {
                hearts[i].sprite = heartsSprites[newHP];
                newHP -= hpPerHeart;
            }

            if (newHP < 0) 
            {
                newHP = 0;
            }
        }
    }
}
