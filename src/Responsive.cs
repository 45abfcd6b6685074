using UnityEngine;

/// <summary>
/// Places its object at xposfrac of the screen width, so positions hold on any screen size.
/// </summary>
public class Responsive : MonoBehaviour
{
    public float xposfrac;

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector3(xposfrac * Screen.width, transform.localPosition.y, transform.localPosition.z);
    }
}
