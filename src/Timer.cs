using UnityEngine;

/// <summary>
/// Counts the play time since the level started; paused frames are not counted. Customer sets
/// startCustomerShopping and Events takes the seconds served from it.
/// </summary>
public class Timer : MonoBehaviour
{
    public int minutes;
    public int seconds;
    public int startCustomerShopping;

    private float playTime;

    // Update is called once per frame
    void Update()
    {
        if(!GameManager.gamePaused)
        {
            playTime += Time.deltaTime;
            minutes = (int)playTime / 60;
            seconds = (int)playTime % 60;
        }
    }
}
