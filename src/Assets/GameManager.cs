/*
 * Runs a two-player timed match: it counts GameTime down on a minute:second display, starts a
 * round on R or the Start button, and ends it when time runs out or either LifeBar reaches 1000.
 * LifeBar values are read from each player's PlayerManager and count damage taken. GameOver stops
 * play at once, and a coroutine clears projectiles and sets the result a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private int minute;
    /// <summary>
    /// Seconds left in the current minute; Update borrows 60 from minute when it drops below zero.
    /// </summary>
    private int seconds;
    public float timer;
    public Text TimeText, WinText;
    public GameObject WinObject;
    public bool GameOn;
    public int GameTime = 120;
    [Header("RegularStuff")]

    public GameObject Player1;
    public GameObject Player2;
    public GameObject ProjectileContainer;


    private void Start()
    {
        ProjectileContainer = new GameObject();
    }
    void Update()
    {
        if(GameOn)
        {
            timer = timer + Time.deltaTime;
            if (timer >= 1)
            {
                seconds -= 1;
                // From 2 : 00, seconds goes to -1, so minute becomes 1 and seconds 59. From 0 :
                // 01, seconds hits 0 with minute 0, so minute goes to -1, is reset to 0, and the
                // round ends.
                if (seconds < 0 || (minute == 0 && seconds == 0))
                {
                    minute -= 1;
                    if (minute <= -1)
                    {
                        minute = 0;
                        GameOver();
                    }
                    else
                        seconds = seconds + 60;            
                }
                timer = 0;
            }
                       
            // Pads single digits, so 1 minute 5 seconds shows as 1 : 05.
            if (seconds < 10)
            {
                TimeText.text = minute + " : 0" + seconds;
            }
            else
                TimeText.text = minute + " : " + seconds;
        }

        if (GameOn == false)
            if (Input.GetKeyDown(KeyCode.R) || Input.GetButton("Start"))
            {
                StartGame();
            }

        // Acts only while GameOn, so a LifeBar left at 1000 after a round does not call GameOver
        // again.
        if (Player1.GetComponent<PlayerManager>().LifeBar.value >= 1000 || Player2.GetComponent<PlayerManager>().LifeBar.value >= 1000)
        {
            if(GameOn == true)
            {
                GameOver();
            }
        }
    }

    private void StartGame()
    {
        // Integer division: GameTime 90 gives minute 1 and seconds 30.
        minute = GameTime / 60;
        seconds = GameTime - (minute * 60);
        Player1.GetComponent<PlayerManager>().LifeBar.value = 0;
        Player2.GetComponent<PlayerManager>().LifeBar.value = 0;
        Player1.GetComponent<PlayerManager>().ResetAnim();
        Player2.GetComponent<PlayerManager>().ResetAnim();
        GameOn = true;
        WinObject.SetActive(false);
    }

    public void GameOver()
    {
        GameOn = false;
        WinObject.SetActive(true);
        WinText.text = "Game Over";
        StartCoroutine(WaitForDraw());
    }
    IEnumerator WaitForDraw()
    {
        yield return new WaitForSeconds(1f);
        for(int i = 0; i < ProjectileContainer.transform.childCount; i++)
        {
            Destroy(ProjectileContainer.transform.GetChild(i).gameObject);
        }
        
        // Lower damage wins. Both at 1000 or more is a draw, and any other tie, such as equal
        // values at time-out, falls to Player 2.
        if(Player1.GetComponent<PlayerManager>().LifeBar.value >= 1000 && Player2.GetComponent<PlayerManager>().LifeBar.value >= 1000)
        {
            WinText.text = "DRAW";
            Player2.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Dead");
            Player1.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Dead");            
        }
        else
            if(Player1.GetComponent<PlayerManager>().LifeBar.value < Player2.GetComponent<PlayerManager>().LifeBar.value)
            {
                WinText.text = "Player 1 Win";
                Player2.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Dead");
                Player1.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Victory");
            }
            else
            {
                WinText.text = "Player 2 Win";
                Player1.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Dead");
                Player2.GetComponent<PlayerManager>().ThisAnimator.SetTrigger("Victory");
            }
    }
}
