/*
 * Holds one shop product's data and writes it into two UI copies, a main view and a calculator
 * view. GenerateProduct stores both objects and sets name, sprite name and price from a fixed
 * switch on the given name. It then searches each object's children by GameObject name. A child
 * named "Image" receives the matching sprite from a resource sheet, and "Quantity" and "Name"
 * texts receive the values; only the calculator view also fills "Price". productQuantity is not
 * set here, so it must be assigned before the call to be displayed.
 */
using UnityEngine;
using UnityEngine.UI;//include ui library
public class Product {

    public int productQuantity;
    public string productName;
    public string imageProductName;
    public GameObject productReference;

    public GameObject productReferenceCalculator;

    public float productPrice;

    public Product()
    {      
    }

    #region GenerateProduct 
    public void GenerateProduct(GameObject model, GameObject modelCalculator, string nameProd)
    {
        productReference = model;

        productReferenceCalculator = modelCalculator;

        // For example, "Tea" gives price 10.5 and sprite "products_0". A name matching no case
        // leaves name, sprite name and price unchanged, which is null, null and 0 on a new
        // Product.
        switch (nameProd)
        {
            case "Bread":   
                productName = "Bread";
                imageProductName = "products_3";
                productPrice = 1;
                break;

            case "Suger":
                productName = "Suger";
                imageProductName = "products_2";
                productPrice = 2;
                break;
            case "Tea":
                productName = "Tea";
                imageProductName = "products_0";
                productPrice = 10.5f;
                break;
            case "Oil":
                productName = "Oil";
                imageProductName = "products_6";
                productPrice = 2.5f;
                break;
            case "Cheese":
                productName = "Cheese";
                imageProductName = "products_1";
                productPrice = 3;
                break;


        }
        Text[] productTexts = productReference.GetComponentsInChildren<Text>();//get all the text object in product's children
        Text[] productTextsCalculator = modelCalculator.GetComponentsInChildren<Text>();//get all the text object in product's children
        
        Image[] productImage = productReference.GetComponentsInChildren<Image>();//get all the image object in product's children
                   
        Image[] productImageCalculator = modelCalculator.GetComponentsInChildren<Image>();//get all the image object in product's children

        foreach (Image imageObj in productImage)
        {
            if (imageObj.name == "Image")
            {
                // LoadAll returns every sprite stored under this Resources path. The sprite is
                // then found by comparing each one's name with imageProductName.
                Sprite[] spriteTable = Resources.LoadAll<Sprite>("Images/Background/Products/products");

                Debug.Log("nb sprites: "+spriteTable.Length);
                foreach (Sprite spr in spriteTable)
                {
                    Debug.Log("image name: "+spr.name);
                    if (spr.name == imageProductName)
                    {
                        imageObj.sprite = spr;
                        break;
                    }
                }
                // This break stops after the first child named "Image", so only that child gets a
                // sprite in the main view. The calculator loop below has no such break, so it
                // reloads the sheet and sets the sprite on every child named "Image".
                break;
            }
        }
        foreach (Image imageObjCalc in productImageCalculator)
        {
            if (imageObjCalc.name == "Image")
            {
                Sprite[] spriteTable = Resources.LoadAll<Sprite>("Images/Background/Products/products");

                Debug.Log("nb sprites: "+spriteTable.Length);
                foreach (Sprite spr in spriteTable)
                {
                    Debug.Log("image name: "+spr.name);
                    if (spr.name == imageProductName)
                    {
                        imageObjCalc.sprite = spr;
                    }
                }
            }
        }
        foreach (Text text in productTexts)
        {
            if (text.name == "Quantity")
            {
                // The quantity is written as it stands, so a product whose quantity was never set
                // shows "0".
                text.text = productQuantity.ToString();//update product quantity
            }

            if(text.name == "Name")
            {
                text.text = productName;
            }
        }

        foreach (Text text in productTextsCalculator)
        {
            if (text.name == "Quantity")
            {
                text.text = productQuantity.ToString();//update product quantity
            }

            if (text.name == "Name")
            {
                text.text = productName;
            }

            if (text.name == "Price")
            {
                // float.ToString uses the current culture, so price 10.5 shows "10.5$" under an
                // English culture and 2 shows "2$".
                text.text = productPrice.ToString() + "$";
            }
        }
    }
    #endregion GenerateProduct 
}
