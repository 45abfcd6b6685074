/*
 * Shows or hides a speech bubble and fills it with a product's sprite, name and quantity; the
 * sprite is loaded from Resources by the product name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boubble : MonoBehaviour
{
    // UI

    [SerializeField]
    private Image imgProduct;
    [SerializeField]
    private Text txtProductQuantity;
    [SerializeField]
    private Text txtProductName;
    [SerializeField]
    private Text txtMsgTotalPrice;

    public void ShowBoubble(bool show)
    {
        if(show)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void ChangeProduct(Product product)
    {
        // The product name is also the sprite's file name, so a name with no matching sprite
        // leaves the image empty.
        imgProduct.sprite = Resources.Load<Sprite>("Images/Background/Products/" + product.productName);
        txtProductName.text = product.productName;
        txtProductQuantity.text = product.productQuantity.ToString();
    }
}
