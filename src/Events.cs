/*
 * Handles the level's button input: serving products from the basket, typing and checking the
 * total on the calculator, pausing, and moving between scenes. A served product decrements its
 * quantity label. Serving the last product opens the calculator, and a correct total scores the
 * customer and sends them out through Customer. GameManager.gamePaused and PlayerPrefs carry state
 * to coroutines and to the next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Globalization;

public class Events : MonoBehaviour
{
    [SerializeField]
    private Basket refBasket;
    [SerializeField]
    private Text refTotalPriceField;
    [SerializeField]
    private GameObject refBasketCalculator;
    [SerializeField]
    private Customer refCustomer;
    [SerializeField]
    private GameObject refPauseDialog;

    /// <summary>
    /// Product buttons pass the product name, which must match a name generated by Basket.
    /// </summary>
    public void OnProductButtonClick(string productName)
    {
        // Clicks during the basket's slide-in are ignored without any sound.
        if(refBasket.isIn)
        {
            // get the product
            GameObject productTmp = null;
            foreach(Product item in refBasket.listProducts)
            {
                if(item.productName == productName)
                {
                    productTmp = item.productReference;
                    break;
                }
            }

            // A name not in this basket, or a product already fully served and thus destroyed or
            // hidden, plays the wrong-product sound.
            if(productTmp != null && productTmp.activeInHierarchy)
            {
                // get the texts
                Text[] listTexts = productTmp.GetComponentsInChildren<Text>();
                // look for the texts
                foreach(Text item in listTexts)
                {
                    // The remaining quantity is stored only in this label, so the label text is
                    // the counter.
                    if(item.name == "Quantity")
                    {
                        // play sound added product
                        AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxAddedProduct);

                        // get the quantity
                        int quantity = int.Parse(item.text);
                        
                        // substract the product
                        quantity --;

                        // check quantity
                        if(quantity > 0)
                        {
                            Debug.Log("Gooood!");
                            item.text = quantity.ToString();
                        }
                        else // not more product of this kind need to look for another one (so remove the GameObject from the basket (UI))
                        {
                            // destroy productTmp
                            Debug.Log("product totaly served!");
                            // check if is not the origine product
                            if(productTmp != refBasket.listProducts[0].productReference)
                            {
                                // Clones are destroyed, but index 0 is the template Basket reuses
                                // for the next customer, so it is only hidden.
                                Destroy(productTmp);
                            }
                            else
                            {
                                productTmp.SetActive(false);
                            }
                            
                            // check the number of product totaly served
                            refBasket.nbProductToServe -- ;
                            
                            // Fires once all distinct products of the basket have reached zero.
                            if(refBasket.nbProductToServe == 0) // needs to compute total and system calculator
                            {
                                // show the calculator
                                refBasketCalculator.SetActive(true);
                                AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxShowTotalPriceDialog);

                                // destroy all object product in basket
                                if(refBasket.listProducts != null && refBasket.listProducts.Length>1)
                                {
                                    // Starts at 1 to keep the template objects; entries already
                                    // destroyed when served are destroyed again harmlessly.
                                    for(int i = 1 ; i < refBasket.listProducts.Length ; i ++)
                                    {
                                        Destroy(refBasket.listProducts[i].productReference);
                                    }
                                }

                                // close the basket
                                refBasket.gameObject.SetActive(false);

                                // change the state of refBasket
                                refBasket.isIn = false;

                                // This loop runs inside a single click, so the basket is moved to
                                // at or past outPositionX before the next frame, ready for
                                // MoveBasketToScene to slide it in again.
                                while( refBasket.transform.localPosition.x > refBasket.outPositionX )
                                {
                                    
                                    // deplacement
                                    refBasket.transform.Translate(Vector2.left * Time.deltaTime * 600 );
                                }
                            }
                            

                            
                        }

                        break;
                    }
                }
            }
            else
            {
                // play sound for wrong product
                AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxWrongProductSelected);
            }
        }
    }

    /// <summary>
    /// Bound to both the pause and resume buttons; the flag is read by the basket and customer
    /// coroutines, which freeze movement while it is true.
    /// </summary>
    public void OnButtonPauseClick(bool pause)
    {
        if(pause)
        {
            // play sound pause and paused waiting sound
            AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxPauseTheGame);
            AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxPausedGameWaiting);
            AudioManager.instance.audioSourceScene.Pause();
        }
        else
        {
            // Stopping the customer source also cuts the waiting clip started when pausing.
            AudioManager.instance.audioSourceCustomer.Stop();
            AudioManager.instance.audioSourceScene.Play();
        }

        GameManager.gamePaused = pause;
        refPauseDialog.SetActive(pause);
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ReplayTheGame()
    {
        // Reloading by name restarts the current level with the same stored levelToLoad.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GoToStages()
    {
        // gamePaused is static and survives scene loads, so it is cleared before leaving a paused
        // level.
        GameManager.gamePaused = false;

        // starsLevel stays 0 after a loss, so only won levels are saved.
        if(refCustomer.starsLevel != 0)
        {
            SaveManager.Instance.Save(refBasket.level, refCustomer.starsLevel);
        }

        SceneManager.LoadScene("Stages");
    }

    public void LoadNextLevel()
    {
       
        // Saves the current level's stars before the level number is advanced.
        SaveManager.Instance.Save(refBasket.level, refCustomer.starsLevel);
        
        refBasket.level ++;
        // Worked example: finishing level 24 makes level 25, which loads the Finish scene instead
        // of another level.
        if(refBasket.level <= 24)
        {
            PlayerPrefs.SetInt("levelToLoad", refBasket.level);
            SceneManager.LoadScene("Level");
        }
        else
        {
            SceneManager.LoadScene("Finish");
        }
    }

    /// <summary>
    /// Codes: -1 clears, -2 submits, -3 types a point, and 0 to 9 append a digit; the placeholder
    /// text doubles as the empty state.
    /// </summary>
    public void OnCulculatorNumberClick(int number)
    {
        // play sound number click
        AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxNombersCalculator);

        if(number == -1) // mean Clear
        {
            refTotalPriceField.text = "Enter Total Price....";
        }
        else if(number == -2) // mean OK
        {
            // The placeholder, or text such as "7.." that doesn't parse, counts as wrong. The
            // point key always types "." whatever the device's culture. A correct entry such as
            // "9.5" must equal totalPrice exactly.
            float enteredPrice;
            if(refTotalPriceField.text != "Enter Total Price...." && float.TryParse(refTotalPriceField.text, NumberStyles.Float, CultureInfo.InvariantCulture, out enteredPrice) && enteredPrice == refBasket.totalPrice)
            {
                AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxRigthTotalPrice);
                Debug.Log("Good you entered the rigth total price");
                // Adds this customer's shopping time, in seconds since the value stored in
                // Customer.MoveCustomer, to the total that ChangeCustomer averages.
                refCustomer.customerScore += ((refCustomer.timer.minutes * 60) + refCustomer.timer.seconds) - refCustomer.timer.startCustomerShopping;

                // destroy all object product in calcuator
                if(refBasket.listProducts != null && refBasket.listProducts.Length>1)
                {
                    // Index 0's calculator object is the template and is kept for the next basket.
                    for(int i = 1 ; i < refBasket.listProducts.Length ; i ++)
                    {
                        Destroy(refBasket.listProducts[i].productReferenceCalculator);
                    }
                }

                // level end need to hide calculator and send customer out of the scene
                refBasketCalculator.SetActive(false);
                // Resets the field for the next customer, whose basket is generated when this one
                // has walked out.
                refTotalPriceField.text = "Enter Total Price....";

                refCustomer.MoveCustomerToScene("out");
            }
            else
            {
                // play sound wrong total price
                Debug.Log("Try again");
                // A wrong total only resets the field, and the customer's timer keeps running
                // until a correct entry.
                AudioManager.instance.audioSourceCustomer.PlayOneShot(AudioManager.instance.sfxWrongTotalPrice);
                refTotalPriceField.text = "Enter Total Price....";
            }
        }
        else if(number == -3) // mean .
        {
            // A point typed first gives "0."; pressing 9, point, 5 types "9.5".
            if(refTotalPriceField.text == "Enter Total Price....")
            {
                refTotalPriceField.text = "0.";
            }
            else
            {
                refTotalPriceField.text += ".";
            }
        }
        else
        {
            // The first digit replaces the placeholder; later digits are appended.
            if(refTotalPriceField.text == "Enter Total Price....")
            {
                refTotalPriceField.text = number.ToString();
            }
            else
            {
                refTotalPriceField.text += number.ToString();
            }
        }
    }

}
