using UnityEngine;

/// <summary>
/// Starts the level by walking in the first customer.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField]
    private Customer refCustomer;

    /// <summary>
    /// Shared by every movement coroutine and kept across scene loads.
    /// </summary>
    public static bool gamePaused = false;

    // Start is called before the first frame update
    void Start()
    {
        // we move the customer to the scene get the show start
        refCustomer.MoveCustomerToScene("in");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
