// Stand-in for the scene files that Unity would load (main, Stages, Level, Finish): each builds
// its objects and sets their fields as Unity's serializer would. Stages holds nothing of this
// project's. Clips are placeholders named after their fields.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Build(string scene)
    {
        if (scene == "main")
        {
            BuildMain();
        }
        else if (scene == "Level")
        {
            BuildLevel();
        }
        else if (scene == "Finish")
        {
            GameObject finish = Make("Finish");
            Wire(finish.AddComponent<Finish>(), "audioSource", Make("FinishAudio", finish).AddComponent<AudioSource>());
        }
    }

    private static void BuildMain()
    {
        GameObject menu = Make("Main");
        Wire(menu.AddComponent<Main>(),
            "configDialog", Dialog("ConfigDialog", menu, "Settings"),
            "resetDialog", Dialog("ResetDialog", menu, "Reset your progress?"),
            "exitDialog", Dialog("ExitDialog", menu, "Exit the game?"),
            "confermResetDialog", Dialog("ConfirmResetDialog", menu, "Progress reset"),
            "mainAudioSource", Make("MainAudio", menu).AddComponent<AudioSource>());
    }

    private static void BuildLevel()
    {
        AudioManager audio = Wire(Make("AudioManager").AddComponent<AudioManager>());
        audio.audioSourceScene = Make("SceneMusic", audio.gameObject).AddComponent<AudioSource>();
        audio.audioSourceCustomer = Make("CustomerVoice", audio.gameObject).AddComponent<AudioSource>();

        GameObject customerObject = Make("Customer");
        customerObject.AddComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("Images/Customers/Customers")[0];
        Responsive responsive = customerObject.AddComponent<Responsive>();
        responsive.xposfrac = 1.21f;
        customerObject.transform.localPosition = new Vector3(responsive.xposfrac * Screen.width, 0, 0);
        Customer customer = customerObject.AddComponent<Customer>();
        customer.timer = customerObject.AddComponent<Timer>();

        GameObject boubble = Make("Boubble", customerObject, false);
        Wire(boubble.AddComponent<Boubble>(),
            "txtMsgTotalPrice", Label("Message", boubble, ""),
            "imgProduct", Make("Image", boubble).AddComponent<Image>(),
            "txtProductQuantity", Label("Quantity", boubble, ""),
            "txtProductName", Label("Name", boubble, ""));

        // The basket waits off-screen left, where Basket.Start puts outPositionX.
        GameObject canvas = Make("Canvas");
        GameObject basketObject = Make("Basket", Make("Shelf", canvas));
        basketObject.transform.localPosition = new Vector3(8.5f * Screen.width / 32 - Screen.width, 0, 0);
        Basket basket = Wire(basketObject.AddComponent<Basket>(), "levelName", Label("LevelName", basketObject, ""));
        basket.modelProduct = Template("Product", basketObject, "Quantity", "Name");

        GameObject calculator = Make("Calculator", canvas, false);
        Text totalPriceField = Label("TotalPrice", calculator, "Enter Total Price....");
        basket.modelProductCalculator = Template("Row", calculator, "Quantity", "Name", "Price");

        GameObject winDialog = Dialog("WinDialog", canvas, "You win");
        Make("Stars", winDialog).AddComponent<Image>();
        GameObject loseDialog = Dialog("LoseDialog", canvas, "You lose");
        GameObject pauseDialog = Dialog("PauseDialog", canvas, "Paused");

        Wire(customer, "refResponsiveScript", responsive, "refBasket", basket, "refBoubble", boubble,
            "refWinDialog", winDialog, "refLoseDialog", loseDialog);
        Wire(Make("GameManager").AddComponent<GameManager>(), "refCustomer", customer);
        Wire(Make("Events").AddComponent<Events>(), "refBasket", basket, "refTotalPriceField", totalPriceField,
            "refBasketCalculator", calculator, "refCustomer", customer, "refPauseDialog", pauseDialog);
    }

    private static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        obj.SetActive(active);
        return obj;
    }

    private static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    // A dialog starts hidden and shows its title.
    private static GameObject Dialog(string name, GameObject parent, string title)
    {
        GameObject dialog = Label(name, parent, title).gameObject;
        dialog.SetActive(false);
        return dialog;
    }

    // A product template: its "Image" child, then a Text child per name.
    private static GameObject Template(string name, GameObject parent, params string[] texts)
    {
        GameObject template = Make(name, parent);
        Make("Image", template).AddComponent<Image>();
        foreach (string text in texts)
        {
            Label(text, template, "");
        }
        return template;
    }

    // Each AudioClip field gets a clip named after it; then the named fields, private ones too.
    private static T Wire<T>(T component, params object[] namesAndValues) where T : Component
    {
        // Unity's serializer fills only public fields and fields marked [SerializeField]. Wire
        // sets any field it is given by name, private ones too, and gives every AudioClip field a
        // new clip named after that field.
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (FieldInfo field in typeof(T).GetFields(flags))
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(component, new AudioClip { name = field.Name });
            }
        }
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            typeof(T).GetField((string)namesAndValues[i], flags).SetValue(component, namesAndValues[i + 1]);
        }
        return component;
    }
}
