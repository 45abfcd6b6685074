/*
 * Builds each customer's shopping basket from level settings that Awake reads out of PlayerPrefs.
 * Start then lays out the basket's on-screen positions and fills the first basket.
 * Customer.ChangeCustomer refills it for later customers and ShowBasket slides it in. Product 0
 * always reuses the scene's template objects, while products 1 and up are clones. Events relies on
 * that split when it removes served products, and on isIn and totalPrice when it checks clicks and
 * the entered total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Basket : MonoBehaviour
{
    /// <summary>
    /// Index 0 always holds the template objects; Events destroys only entries 1 and up.
    /// </summary>
    public Product[] listProducts;
    public GameObject modelProduct;
    public GameObject modelProductCalculator;

    // ui
    [SerializeField]
    private Text levelName;

    // attributes of basket
    public int nbProductBasket;
    /// <summary>
    /// Counts products not yet fully served; Events decrements it and opens the calculator when it
    /// reaches 0.
    /// </summary>
    public int nbProductToServe;
    /// <summary>
    /// Upper quantity: product 0 gets exactly this value, later products a random value below it.
    /// </summary>
    public int quantityProduct;
    public float totalPrice;
    public int level;

    /// <summary>
    /// Slide-in target, set in Start; MoveBasketToScene stops once the local x reaches it.
    /// </summary>
    private float inPositionX;
    public float outPositionX;
    /// <summary>
    /// Set only when the slide-in finishes; Events ignores product clicks until then.
    /// </summary>
    public bool isIn;

    /// <summary>
    /// Runs before Start, so nbProductBasket and quantityProduct are set before the first
    /// GenerateBasket call.
    /// </summary>
    void Awake()
    {
        // decide what levle we are playing
        GenerateLevelInfo();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Worked example: on a 1280-pixel-wide screen the offset is 8.5 * 1280 / 32 = 340, added
        // to the parent's local x.
        inPositionX = (transform.parent.localPosition.x + (8.5f * Screen.width  / 32));
        // One full screen width to the left of the target; Events pushes the basket back here
        // after the last product is served.
        outPositionX = inPositionX - Screen.width;

        GenerateBasket();
    }

    /// <summary>
    /// Called from Start for the first customer and from Customer.ChangeCustomer for each later
    /// one, so all state it uses is reset here rather than kept from the previous basket.
    /// </summary>
    public void GenerateBasket()
    {
        listProducts = new Product[nbProductBasket];
        // Each pick is removed from this list below, so no name repeats within a basket; the five
        // names cover the largest level count of five products.
        List<string> listProductName = new List<string>();
        listProductName.Add("Bread");
        listProductName.Add("Suger");
        listProductName.Add("Tea");
        listProductName.Add("Oil");
        listProductName.Add("Cheese");

        // Both counters restart here because the same Basket serves every customer of the level.
        nbProductToServe = nbProductBasket;
        totalPrice = 0f;

        for(int i = 0 ; i < nbProductBasket ; i++)
        {
            // The integer overload excludes the upper bound, so any remaining index can be picked.
            int productNameIndex = Random.Range(0, listProductName.Count);

            listProducts[i] = new Product();
            
            if(i == 0)
            {
                listProducts[i].productQuantity = quantityProduct;
            }
            else
            {
                // The integer upper bound is exclusive: with quantityProduct 4, product 0 gets 4
                // and the others get 1 to 3.
                listProducts[i].productQuantity = Random.Range(1, quantityProduct);
            }

            if(i == 0)
            {
                // The template may have been deactivated when the previous customer's first
                // product was served, so it is switched back on.
                modelProduct.SetActive(true);
                listProducts[i].GenerateProduct(modelProduct, modelProductCalculator, listProductName[productNameIndex]);
            }
            else
            {
                // Clones are parented next to their templates so they appear in the same basket
                // and calculator layouts.
                GameObject productTmp = Instantiate(modelProduct);
                productTmp.transform.SetParent(modelProduct.transform.parent);
                GameObject productCalculatorTmp = Instantiate(modelProductCalculator);
                productCalculatorTmp.transform.SetParent(modelProductCalculator.transform.parent);
                listProducts[i].GenerateProduct(productTmp, productCalculatorTmp, listProductName[productNameIndex]);
            }

            // Worked example: a product priced 2.5 with quantity 3 adds 7.5; Events compares the
            // entered price against this sum exactly.
            totalPrice += (listProducts[i].productPrice * listProducts[i].productQuantity);

            // Removes the used name so the next iteration picks among the rest.
            listProductName.RemoveAt(productNameIndex);
        }

        Debug.Log("Total price: " + totalPrice );
    }

    public void ShowBasket()
    {
        gameObject.SetActive(true);
        StartCoroutine(MoveBasketToScene());
    }

    /// <summary>
    /// Moves 600 units per second to the right each frame; while paused it skips movement but keeps
    /// yielding, so it resumes where it stopped.
    /// </summary>
    IEnumerator MoveBasketToScene()
    {
        while( transform.localPosition.x < inPositionX )
        {
            if(!GameManager.gamePaused)
            {
                // deplacement
                transform.Translate(Vector2.right * Time.deltaTime * 600);
            }
            yield return null;
        }

        // The position can overshoot inPositionX by one frame's step; it is not clamped.
        isIn = true;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Maps the stored level number to basket size, upper quantity and label. Events.LoadNextLevel
    /// writes the key before reloading the level scene.
    /// </summary>
    private void GenerateLevelInfo()
    {
        // A stored value outside 1 to 24 matches no case and leaves the fields with their
        // inspector values.
        if(PlayerPrefs.HasKey("levelToLoad"))
        {
            // generate the level info here
            switch(PlayerPrefs.GetInt("levelToLoad"))
            {
                case 1: 
                    nbProductBasket = 1;
                    quantityProduct = 1;
                    levelName.text = "LEVEL 1";
                    level = 1;
                    break;
                case 2: 
                    nbProductBasket = 2;
                    quantityProduct = 1;
                    levelName.text = "LEVEL 2";
                    level = 2;
                    break;
                case 3:
                    nbProductBasket = 3;
                    quantityProduct = 1;
                    levelName.text = "LEVEL 3";
                    level = 3;
                    break;
                case 4:
                    nbProductBasket = 1;
                    quantityProduct = 2;
                    levelName.text = "LEVEL 4";
                    level = 4;
                    break;
                case 5:
                    nbProductBasket = 2;
                    quantityProduct = 2;
                    levelName.text = "LEVEL 5";
                    level = 5;
                    break;
                case 6:
                    nbProductBasket = 3;
                    quantityProduct = 2;
                    levelName.text = "LEVEL 6";
                    level = 6;
                    break;
                case 7:
                    nbProductBasket = 1;
                    quantityProduct = 3;
                    levelName.text = "LEVEL 7";
                    level = 7;
                    break;
                case 8:
                    nbProductBasket = 2;
                    quantityProduct = 3;
                    levelName.text = "LEVEL 8";
                    level = 8;
                    break;
                case 9:
                    nbProductBasket = 3;
                    quantityProduct = 3;
                    levelName.text = "LEVEL 9";
                    level = 9;
                    break;
                case 10:
                    nbProductBasket = 4;
                    quantityProduct = 4;
                    levelName.text = "LEVEL 10";
                    level = 10;
                    break;
                case 11:
                    nbProductBasket = 5;
                    quantityProduct = 4;
                    levelName.text = "LEVEL 11";
                    level = 11;
                    break;
                case 12:
                    nbProductBasket = 5;
                    quantityProduct = 4;
                    levelName.text = "LEVEL 12";
                    level = 12;
                    break;
                case 13: 
                    nbProductBasket = 4;
                    quantityProduct = 5;
                    levelName.text = "LEVEL 13";
                    level = 13;
                    break;
                case 14: 
                    nbProductBasket = 5;
                    quantityProduct = 5;
                    levelName.text = "LEVEL 14";
                    level = 14;
                    break;
                case 15:
                    nbProductBasket = 5;
                    quantityProduct = 5;
                    levelName.text = "LEVEL 15";
                    level = 15;
                    break;
                case 16:
                    nbProductBasket = 4;
                    quantityProduct = 6;
                    levelName.text = "LEVEL 16";
                    level = 16;
                    break;
                case 17:
                    nbProductBasket = 5;
                    quantityProduct = 6;
                    levelName.text = "LEVEL 17";
                    level = 17;
                    break;
                case 18:
                    nbProductBasket = 5;
                    quantityProduct = 6;
                    levelName.text = "LEVEL 18";
                    level = 18;
                    break;
                case 19: 
                    nbProductBasket = 5;
                    quantityProduct = 7;
                    levelName.text = "LEVEL 19";
                    level = 19;
                    break;
                case 20: 
                    nbProductBasket = 5;
                    quantityProduct = 8;
                    levelName.text = "LEVEL 20";
                    level = 20;
                    break;
                case 21:
                    nbProductBasket = 5;
                    quantityProduct = 9;
                    levelName.text = "LEVEL 21";
                    level = 21;
                    break;
                case 22:
                    nbProductBasket = 5;
                    quantityProduct = 7;
                    levelName.text = "LEVEL 22";
                    level = 22;
                    break;
                case 23: 
                    nbProductBasket = 5;
                    quantityProduct = 8;
                    levelName.text = "LEVEL 23";
                    level = 23;
                    break;
                case 24: 
                    nbProductBasket = 5;
                    quantityProduct = 9;
                    levelName.text = "LEVEL 24";
                    level = 24;
                    break;
            }
        }
        else
        {
            // With no stored level, for example on a first run, the settings of level 1 apply.
            nbProductBasket = 1;
            quantityProduct = 1;
            levelName.text = "LEVEL 1";
            level = 1;
        }
    }
}
