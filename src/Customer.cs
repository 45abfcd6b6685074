/*
 * Drives the customers of a level. Each customer walks in, greets, opens the basket and starts a
 * shopping timer. After Events accepts the total, the customer walks out, and ChangeCustomer
 * brings the next one. After five customers, the average time taken is turned into a star rating
 * or a loss dialog. GameManager's Start triggers the first walk-in, and each walk-out chains to
 * the next walk-in through ChangeCustomer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Customer : MonoBehaviour
{
    [SerializeField]
    private Responsive refResponsiveScript;
    [SerializeField]
    private Basket refBasket;
    [SerializeField]
    private GameObject refBoubble;
    [SerializeField]
    private GameObject refWinDialog;
    [SerializeField]
    private GameObject refLoseDialog;
    public Timer timer;

    /// <summary>
    /// Counts customers served so far in this level, starting at 1 for the first customer.
    /// </summary>
    private int nbCustomers;
    public int customerScore;
    public int starsLevel;

    /// <summary>
    /// Positions are fractions read by the Responsive component: start offscreen at 1.21, stop at
    /// the counter at 0.77, leave at -0.18.
    /// </summary>
    private float firstPositionX = 1.21f;
    private float scenePositionX = 0.77f;
    private float EndPositionX = -0.18f;

    private void Start() {
        nbCustomers = 1;
        AudioManager.instance.audioSourceScene.Play();
        AdManager.Instance.ShowBanner();
    }

    public void MoveCustomerToScene(string destination)
    {
        StartCoroutine(MoveCustomer(destination));
    }

    /// <summary>
    /// Runs at the end of each walk-out; nbCustomers becomes 2 to 5 for new customers and 6 once
    /// the fifth has left.
    /// </summary>
    public void ChangeCustomer()
    {
        nbCustomers++;

        if(nbCustomers < 6)
        {
            // generate new basket for the new customer
            refBasket.GenerateBasket();
            
            // set the the position of the customer
            refResponsiveScript.xposfrac = firstPositionX;

            // change the color of the custmore
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            // Debug
            Debug.Log("sprite (renderer: " + spriteRenderer.name);

            // Picks one of the first six customer sprites, since the integer Random.Range excludes
            // 6.
            Sprite[] list = Resources.LoadAll<Sprite>("Images/Customers/Customers");

            int randomIndex = Random.Range(0, 6);

            spriteRenderer.sprite = list[randomIndex];

            // Move customer to the scne
            MoveCustomerToScene("in");

        }
        else
        {
            // compute the customer score
            int customerBestScore = 4 ;
            // Worked example: at level 2 (two products, quantity 1) the target is 4 + 6 * 2 = 16;
            // at level 5 (quantity 2) it is 4 + 9 * 2 = 22.
            if(refBasket.quantityProduct > 1)
            {
                customerBestScore += (9 * refBasket.nbProductBasket);
            }
            else
            {
                customerBestScore += (6 * refBasket.nbProductBasket);
            }
            
            Debug.Log("Customer Score: " + customerScore);
            Debug.Log("Customer BestScore: " + customerBestScore);
            Debug.Log("Customer Score/5: " + (customerScore / 5));
            
            // customerScore holds the summed shopping times of all five customers; integer
            // division turns it into the average per customer, dropping the remainder.
            customerScore = customerScore / 5;

            // With a target of 16: an average of 15 or less gives 3 stars, 16 or 17 gives 2, 18 or
            // 19 gives 1, and 20 or more loses.
            if( customerScore < customerBestScore)
            {
                ShowWinDialog(3);
            }
            else if(customerScore >= customerBestScore && customerScore < customerBestScore + 2)
            {
                ShowWinDialog(2);
            }
            else if(customerScore > customerBestScore + 1 && customerScore <= customerBestScore + 3)
            {
                ShowWinDialog(1);
            }
            else
            {
                ShowLoseDialog();
            }
        }
    }

    private void ShowLoseDialog()
    {
        AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxLoseTheGame);
        AudioManager.instance.audioSourceScene.Stop();
        // show the dialog
        refLoseDialog.SetActive(true);
    }

    /// <summary>
    /// Swaps the child image named Stars to the sprite for this count, for example star_level_03,
    /// and records starsLevel for Events to save.
    /// </summary>
    private void ShowWinDialog(int stars)
    {
        AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxWinTheGame);
        AudioManager.instance.audioSourceScene.Stop();

        Image[] listImages = refWinDialog.GetComponentsInChildren<Image>();
        // chnage the stars
        foreach(Image img in listImages)
        {
            if(img.name == "Stars")
            {
                img.sprite = Resources.Load<Sprite>("Images/Dialogs/star_level_0" + stars);
                break;
            }
        }

        refWinDialog.SetActive(true);

        // Counts other than 1 to 3 leave starsLevel unchanged; ChangeCustomer only passes 1, 2 or
        // 3.
        if(stars == 1)
        {
            starsLevel = 1;
        }
        else if(stars == 2)
        {
            starsLevel = 2;
        }
        else if(stars == 3)
        {
            starsLevel = 3;
        }
    }

    /// <summary>
    /// Moves half a position unit per second of unpaused frames, so the walk from 1.21 to 0.77
    /// takes about 0.9 seconds. The WaitForSeconds pauses of the greeting use scaled time and do
    /// not check the pause flag.
    /// </summary>
    IEnumerator MoveCustomer(string destination)
    {
        if(destination == "in") // mean we need to move the customer to the scene
        {
            // ChangeCustomer resets the position to firstPositionX before this loop runs for later
            // customers.
            while( refResponsiveScript.xposfrac > scenePositionX )
            {
                if(!GameManager.gamePaused)
                {
                    // move the customer
                    refResponsiveScript.xposfrac -= Time.deltaTime/2;
                }
                yield return null;
            }
            
            AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxHelloCustomer);
            // security measure
            refResponsiveScript.xposfrac = scenePositionX;

            // The greeting sequence lasts 3.5 seconds in total before the basket opens.
            yield return new WaitForSeconds(0.5f);

            // show the first boubble
            ShowBoubble(true, "Hello");

            yield return new WaitForSeconds(1);

            // show the boubbble says what to buy
            ShowBoubble(true, "Please give me");

            yield return new WaitForSeconds(2);

            // close the boubble
            ShowBoubble(false, string.Empty);

            // open the shoping basket
            refBasket.ShowBasket();

            // Records the clock reading in seconds; Events subtracts it from the reading at a
            // correct total to score this customer.
            timer.startCustomerShopping = (timer.minutes * 60) + timer.seconds ;
        }
        else // meaning we need to remove the customer and move him out of the scene
        {
            // Same speed as the walk-in; the leave covers 0.95 units, from 0.77 to -0.18.
            while( refResponsiveScript.xposfrac > EndPositionX )
            {
                if(!GameManager.gamePaused)
                {
                    refResponsiveScript.xposfrac -= Time.deltaTime/2;
                }
                yield return null;
            }

            // Snaps to the end point in case the last step overshot it, before the next customer
            // is prepared.
            refResponsiveScript.xposfrac = EndPositionX;

            // chnage the customer
            ChangeCustomer();

            
        }
    }

    /// <summary>
    /// Writes the message into the bubble's first Text child; hiding leaves the old text in place.
    /// </summary>
    private void ShowBoubble(bool show, string message = "")
    {
        if(show)
        {
            refBoubble.SetActive(true);
            Text textBoubble = refBoubble.GetComponentInChildren<Text>();
            textBoubble.text = message;
        }
        else
        {
            refBoubble.SetActive(false);
        }
        
    }
}
