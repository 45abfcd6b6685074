using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance of this class for each test, so each test reads only the output
    /// it caused.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    // A fresh run from the given scene, as the player starts it; what it prints is kept.
    private void Load(string scene, int level = 0)
    {
        // PlayerPrefs is a static in-memory store, so saves from an earlier test are wiped here;
        // with level 0 the levelToLoad key stays absent and GetInt gives 0 for it.
        PlayerPrefs.DeleteAll();
        if (level > 0)
        {
            PlayerPrefs.SetInt("levelToLoad", level);
        }
        // Both are statics that a pause or exit test may have left set.
        GameManager.gamePaused = false;
        Application.quitting = false;
        // Redirected before LoadScene so the "[scene]" line and whatever Awake and Start print are
        // captured too.
        Console.SetOut(output);
        SceneManager.LoadScene(scene);
    }

    // What was printed since the last call.
    private string Heard()
    {
        string heard = output.ToString();
        // Clearing after reading makes consecutive calls return disjoint output, so a bare Heard()
        // call throws away everything printed so far.
        output.GetStringBuilder().Clear();
        return heard;
    }

    private static GameObject Obj(string name)
    {
        // First throws when nothing has that name. MarkDestroyed removes destroyed objects from
        // Engine.objects, so they cannot be found here. Where names repeat, the object created
        // earliest wins.
        return Engine.objects.First(o => o.name == name);
    }

    private static string TextOf(string name)
    {
        return Obj(name).GetComponent<Text>().text;
    }

    private static Basket TheBasket
    {
        get { return Obj("Basket").GetComponent<Basket>(); }
    }

    private static Customer TheCustomer
    {
        get { return Obj("Customer").GetComponent<Customer>(); }
    }

    private static void WaitBasketIn()
    {
        // 2000 frames at 0.02 s each is 40 seconds of game time; the assert fails if the basket
        // has not arrived by then.
        for (int frame = 0; frame < 2000 && !TheBasket.isIn; frame++)
        {
            Engine.Frame();
        }
        Assert.True(TheBasket.isIn);
    }

    private static void TypeTotal(string total)
    {
        foreach (char key in total)
        {
            // The point key is argument -3 and -2 submits the entry, so "12.5" is sent as 1, 2,
            // -3, 5, -2.
            Player.Run("Events.OnCulculatorNumberClick " + (key == '.' ? "-3" : key.ToString()));
        }
        Player.Run("Events.OnCulculatorNumberClick -2");
    }

    // Waits for the basket, then late seconds, hands over every product and types the total.
    private static void ServeCustomer(double late)
    {
        WaitBasketIn();
        Player.Run("wait " + late.ToString(CultureInfo.InvariantCulture));
        // Each product name is clicked once per unit, so a product with quantity 2 gets two
        // clicks.
        foreach (Product product in TheBasket.listProducts)
        {
            for (int i = 0; i < product.productQuantity; i++)
            {
                Player.Run("Events.OnProductButtonClick " + product.productName);
            }
        }
        // Invariant culture keeps the decimal point a '.', which TypeTotal maps to -3.
        TypeTotal(TheBasket.totalPrice.ToString(CultureInfo.InvariantCulture));
    }

    [Fact]
    public void PlayClicksAndLoadsStages()
    {
        Load("main");
        Player.Run("Main.Play");
        Assert.Contains("[sound] MainAudio: sfxPlay", Heard());
        // Scenes.Build makes nothing for "Stages", so only the scene name can be checked.
        Assert.Equal("Stages", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsDialogOpensAndCloses()
    {
        Load("main");
        // Convert.ChangeType turns the typed "true" into the method's bool argument.
        Player.Run("Main.ShowDialogConfig true");
        Assert.True(Obj("ConfigDialog").activeSelf);
        Assert.Contains("MainAudio: sfxconfig", Heard());
        Player.Run("Main.ShowDialogConfig false");
        Assert.False(Obj("ConfigDialog").activeSelf);
        Assert.Contains("MainAudio: sfxCloseDialog", Heard());
    }

    [Fact]
    public void MenuLinksOpenPages()
    {
        Load("main");
        Player.Run("Main.facebookButton");
        Player.Run("Main.PrivacyPolicyButton");
        string heard = Heard();
        Assert.Contains("[open] https://social.example/game-page/", heard);
        Assert.Contains("[open] https://policy.example/privacy-policy", heard);
        Assert.Contains("MainAudio: sfxFacebook", heard);
    }

    [Fact]
    public void ResetWipesSavesAndReturnsToSettings()
    {
        Load("main");
        // SaveManager writes starsLevel2 = 3 and, since the stored nbLevels of 0 is below 2,
        // nbLevels = 2.
        SaveManager.Instance.Save(2, 3);
        Player.Run("Main.ShowDialogConfig true");
        Player.Run("Main.ResetGameButton");
        // Declining the reset is expected to keep both keys and go back to the settings dialog.
        Player.Run("Main.ResetGame false");
        Assert.True(Obj("ConfigDialog").activeSelf);
        Assert.False(Obj("ResetDialog").activeSelf);
        Assert.True(PlayerPrefs.HasKey("nbLevels"));

        Player.Run("Main.ResetGameButton");
        Player.Run("Main.ResetGame true");
        // Accepting the reset is expected to remove both keys.
        Assert.False(PlayerPrefs.HasKey("nbLevels"));
        Assert.False(PlayerPrefs.HasKey("starsLevel2"));
        Assert.True(Obj("ConfirmResetDialog").activeSelf);
        Player.Run("Main.ResetComplited");
        Assert.False(Obj("ConfirmResetDialog").activeSelf);
        Assert.True(Obj("ConfigDialog").activeSelf);
    }

    [Fact]
    public void ResetKeepsKeysWhenNoLevelWasSaved()
    {
        Load("main");
        // Set after Load, so nbLevels is absent and this is the only saved key.
        PlayerPrefs.SetInt("levelToLoad", 4);
        Player.Run("Main.ResetGame true");
        Assert.Equal(4, PlayerPrefs.GetInt("levelToLoad"));
        Assert.True(Obj("ConfirmResetDialog").activeSelf);
    }

    [Fact]
    public void ExitQuitsOrReturnsToSettings()
    {
        Load("main");
        Player.Run("Main.ShowDialogConfig true");
        Player.Run("Main.ExitGameButton");
        Assert.True(Obj("ExitDialog").activeSelf);
        Player.Run("Main.ExitGame false");
        Assert.False(Obj("ExitDialog").activeSelf);
        Assert.True(Obj("ConfigDialog").activeSelf);
        Assert.False(Application.quitting);
        // Quitting is seen through the flag that Application.Quit sets, which is also what ends
        // Player's loop.
        Player.Run("Main.ExitGame true");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void LevelStartGreetsAndSlidesInTheBasket()
    {
        // Level 6 has 3 products, the first of them with quantity 2.
        Load("Level", 6);
        Basket basket = TheBasket;
        Assert.Equal("LEVEL 6", TextOf("LevelName"));
        Assert.Equal(3, basket.nbProductBasket);
        Assert.Equal(2, basket.quantityProduct);

        // 1.5 s is 75 frames. The customer starts at 1.21 x 1280 = 1548.8, right of the screen,
        // and must reach 0.77 x 1280 = 985.6, compared to one decimal place.
        Player.Run("wait 1.5");
        Assert.Contains("CustomerVoice: sfxHelloCustomer", Heard());
        Assert.Equal(0.77f * Screen.width, Obj("Customer").transform.localPosition.x, 1);
        Assert.Equal("Hello", TextOf("Message"));
        Player.Run("wait 1");
        Assert.Equal("Please give me", TextOf("Message"));
        Assert.False(basket.isIn);
        // The bubble text changes a second later, while the basket is still sliding in.
        WaitBasketIn();
        Assert.False(Obj("Boubble").activeSelf);

        Product[] products = basket.listProducts;
        Assert.Equal(3, products.Select(p => p.productName).Distinct().Count());
        Assert.Equal(2, products[0].productQuantity);
        Assert.All(products.Skip(1), p => Assert.Equal(1, p.productQuantity));
        // The basket total is checked as the sum of price times quantity over all products.
        Assert.Equal(products.Sum(p => p.productPrice * p.productQuantity), basket.totalPrice);
        foreach (Product product in products)
        {
            Assert.Equal(product.imageProductName, product.productReference.GetComponentInChildren<Image>().sprite.name);
            Text[] rowTexts = product.productReferenceCalculator.GetComponentsInChildren<Text>();
            // Each calculator row shows its price followed by "$".
            Assert.Equal(product.productPrice + "$", rowTexts.First(t => t.name == "Price").text);
        }
    }

    [Fact]
    public void ServingCountsDownHidesOrDestroysAndOpensTheCalculator()
    {
        Load("Level", 6);
        Basket basket = TheBasket;
        // Index 0 is the product with quantity 2; the test then expects its row to be hidden,
        // while the row of product 1 is destroyed.
        Product template = basket.listProducts[0];
        Product clone = basket.listProducts[1];
        Heard();
        // A click before the basket has arrived is expected to play no sound at all.
        Player.Run("Events.OnProductButtonClick " + template.productName);
        Assert.DoesNotContain("[sound]", Heard());

        WaitBasketIn();
        Heard();
        Player.Run("Events.OnProductButtonClick Milk");
        Assert.Contains("sfxWrongProductSelected", Heard());

        Player.Run("Events.OnProductButtonClick " + clone.productName);
        Assert.Contains("sfxAddedProduct", Heard());
        // The overloaded == counts a destroyed row as null, although the reference itself is not
        // null.
        Assert.True(clone.productReference == null);
        Player.Run("Events.OnProductButtonClick " + clone.productName);
        Assert.Contains("sfxWrongProductSelected", Heard());

        Player.Run("Events.OnProductButtonClick " + template.productName);
        // After one of the two units is handed over, the row's Quantity text is expected to show
        // the 1 that is left.
        Assert.Equal("1", template.productReference.GetComponentsInChildren<Text>().First(t => t.name == "Quantity").text);
        Player.Run("Events.OnProductButtonClick " + template.productName);
        Assert.False(template.productReference.activeSelf);
        Heard();
        Player.Run("Events.OnProductButtonClick " + template.productName);
        Assert.Contains("sfxWrongProductSelected", Heard());
        Assert.False(Obj("Calculator").activeSelf);

        // The last product completes the basket: the calculator opens, and the basket is hidden
        // and back at or left of outPositionX.
        Player.Run("Events.OnProductButtonClick " + basket.listProducts[2].productName);
        Assert.Contains("sfxShowTotalPriceDialog", Heard());
        Assert.True(Obj("Calculator").activeSelf);
        Assert.False(basket.gameObject.activeSelf);
        Assert.False(basket.isIn);
        Assert.True(basket.transform.localPosition.x <= basket.outPositionX);
    }

    [Fact]
    public void RightTotalScoresAndWalksTheCustomerOut()
    {
        // With no levelToLoad saved, this is level 1 with a single product of quantity 1, so one
        // click fills the basket.
        Load("Level");
        WaitBasketIn();
        Player.Run("Events.OnProductButtonClick " + TheBasket.listProducts[0].productName);
        Player.Run("Events.OnCulculatorNumberClick 1");
        Player.Run("Events.OnCulculatorNumberClick -3");
        Player.Run("Events.OnCulculatorNumberClick 5");
        Assert.Equal("1.5", TextOf("TotalPrice"));
        Player.Run("Events.OnCulculatorNumberClick -1");
        Assert.Equal("Enter Total Price....", TextOf("TotalPrice"));

        // A wrong total is expected to clear the field and keep the calculator open.
        TypeTotal("99");
        Assert.Contains("sfxWrongTotalPrice", Heard());
        Assert.Equal("Enter Total Price....", TextOf("TotalPrice"));
        Assert.True(Obj("Calculator").activeSelf);

        Player.Run("wait 3");
        TypeTotal(TheBasket.totalPrice.ToString(CultureInfo.InvariantCulture));
        Assert.Contains("sfxRigthTotalPrice", Heard());
        Assert.InRange(TheCustomer.customerScore, 5, 6);
        Assert.False(Obj("Calculator").activeSelf);
        Player.Run("wait 0.5");
        // Half a second later the customer must be more than 100 px left of 985.6, that is below
        // 885.6.
        Assert.True(Obj("Customer").transform.localPosition.x < 0.77f * Screen.width - 100);
    }

    [Fact]
    public void CalculatorEmptyFieldAndDecimalPoint()
    {
        Load("Level");
        // Submitting an empty field is expected to count as a wrong total.
        Player.Run("Events.OnCulculatorNumberClick -2");
        Assert.Contains("sfxWrongTotalPrice", Heard());
        Player.Run("Events.OnCulculatorNumberClick -3");
        // A point typed first is expected to get a leading 0.
        Assert.Equal("0.", TextOf("TotalPrice"));
        Player.Run("Events.OnCulculatorNumberClick -1");
        Player.Run("Events.OnCulculatorNumberClick 7");
        Player.Run("Events.OnCulculatorNumberClick -3");
        Assert.Equal("7.", TextOf("TotalPrice"));
        Heard();
        TypeTotal(".");
        Assert.Contains("sfxWrongTotalPrice", Heard());

        // On a device that writes 2,5 the point key still types a decimal point.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        // The culture writes 2,5 for two and a half and uses '.' as the group separator, so the
        // point key must still be read as a decimal point.
        CultureInfo.CurrentCulture = comma;
        TheBasket.totalPrice = 2.5f;
        TypeTotal("2.5");
        // Set back before the asserts, so later tests keep the original culture.
        CultureInfo.CurrentCulture = culture;
        Assert.Contains("sfxRigthTotalPrice", Heard());
    }

    [Fact]
    public void FiveCustomersThenStarsFromTheServingTime()
    {
        Load("Level");
        for (int i = 0; i < 5; i++)
        {
            // Each customer is served 8.5 s after the basket arrives, and the test expects two
            // stars for that pace.
            ServeCustomer(8.5);
        }
        Player.Run("wait 2");
        string heard = Heard();
        Assert.Equal(5, heard.Split("Total price:").Length - 1);
        // Five total-price lines are expected, and four lines that name the Customer renderer's
        // sprite.
        Assert.Equal(4, heard.Split("sprite (renderer: Customer").Length - 1);
        Assert.Contains("SceneMusic: stop", heard);
        // The customer ends at -0.18 x 1280 = -230.4, off the left edge.
        Assert.Equal(-0.18f * Screen.width, Obj("Customer").transform.localPosition.x, 1);
        Assert.True(Obj("WinDialog").activeSelf);
        Assert.Equal("star_level_02", Obj("Stars").GetComponent<Image>().sprite.name);
        Assert.Equal(2, TheCustomer.starsLevel);
    }

    // Level 6 aims at 4 + 9 x 3 = 31 seconds a customer on average.
    [Theory]
    [InlineData(30, "star_level_03")]
    [InlineData(31, "star_level_02")]
    [InlineData(32, "star_level_02")]
    [InlineData(33, "star_level_01")]
    [InlineData(34, "star_level_01")]
    [InlineData(35, null)]
    public void StarThresholds(int averageSeconds, string stars)
    {
        Load("Level", 6);
        Customer customer = TheCustomer;
        // The score is set straight to averageSeconds x 5 + 4, so 30 gives 154 and 35 gives 179;
        // five ChangeCustomer calls then end the level.
        customer.customerScore = averageSeconds * 5 + 4;
        for (int i = 0; i < 5; i++)
        {
            customer.ChangeCustomer();
        }
        Assert.Equal(stars != null, Obj("WinDialog").activeSelf);
        Assert.Equal(stars == null, Obj("LoseDialog").activeSelf);
        // On a loss the Stars image keeps no sprite, so ?. gives null.
        Assert.Equal(stars, Obj("Stars").GetComponent<Image>().sprite?.name);
    }

    [Fact]
    public void PauseFreezesAndResumes()
    {
        Load("Level");
        // 0.3 s of play is 15 frames, so the timer reads 0 seconds.
        Player.Run("wait 0.3");
        Player.Run("Events.OnButtonPauseClick true");
        string heard = Heard();
        Assert.Contains("CustomerVoice: sfxPauseTheGame", heard);
        Assert.Contains("CustomerVoice: sfxPausedGameWaiting", heard);
        Assert.Contains("SceneMusic: pause", heard);
        Assert.True(Obj("PauseDialog").activeSelf);
        Responsive customerPosition = Obj("Customer").GetComponent<Responsive>();
        float customerX = customerPosition.xposfrac;
        Player.Run("wait 2");
        Assert.Equal(customerX, customerPosition.xposfrac);
        // The 100 paused frames add nothing to the timer, because Timer skips them while
        // gamePaused is set.
        Assert.Equal(0, TheCustomer.timer.seconds);

        Player.Run("Events.OnButtonPauseClick false");
        heard = Heard();
        Assert.Contains("CustomerVoice: stop", heard);
        Assert.Contains("SceneMusic: play", heard);
        Assert.False(Obj("PauseDialog").activeSelf);
        Player.Run("wait 5");
        // 0.3 s before the pause plus 5 s after it gives a play time of 5.3 s, which the timer
        // shows as 5 seconds.
        Assert.Equal(5, TheCustomer.timer.seconds);
        Player.Run("Events.OnButtonPauseClick true");
        float basketX = TheBasket.transform.localPosition.x;
        Player.Run("wait 1");
        Assert.Equal(basketX, TheBasket.transform.localPosition.x);
        Player.Run("Events.OnButtonPauseClick false");
    }

    [Fact]
    public void ReplayAndLoadScene()
    {
        Load("Level", 3);
        // PlayerPrefs survive the reload, so the replayed scene is still level 3.
        Player.Run("Events.ReplayTheGame");
        Assert.Contains("[scene] Level", Heard());
        Assert.Equal("LEVEL 3", TextOf("LevelName"));
        Player.Run("Events.LoadScene main");
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GoToStagesSavesStarsUnlessLost()
    {
        Load("Level", 3);
        Player.Run("Events.GoToStages");
        Assert.Equal("Stages", SceneManager.GetActiveScene().name);
        // starsLevel is expected to start at 0, and leaving with 0 stars saves nothing.
        Assert.False(PlayerPrefs.HasKey("nbLevels"));

        // SceneManager is called directly instead of Load, so PlayerPrefs and levelToLoad 3 are
        // kept.
        SceneManager.LoadScene("Level");
        TheCustomer.starsLevel = 2;
        GameManager.gamePaused = true;
        Player.Run("Events.GoToStages");
        Assert.False(GameManager.gamePaused);
        Assert.Equal(2, PlayerPrefs.GetInt("starsLevel3"));
        // Saving level 3 raises nbLevels from absent (0) to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("nbLevels"));
    }

    [Fact]
    public void NextLevelSavesAndLoadsTheNextOrFinish()
    {
        Load("Level", 23);
        TheCustomer.starsLevel = 3;
        Player.Run("Events.LoadNextLevel");
        Assert.Equal(3, PlayerPrefs.GetInt("starsLevel23"));
        Assert.Equal(24, PlayerPrefs.GetInt("levelToLoad"));
        Assert.Equal("LEVEL 24", TextOf("LevelName"));

        TheCustomer.starsLevel = 1;
        Player.Run("Events.LoadNextLevel");
        Assert.Equal(1, PlayerPrefs.GetInt("starsLevel24"));
        // nbLevels holds the higher of 23 and 24, and the next level after 24 is expected to be
        // the Finish scene.
        Assert.Equal(24, PlayerPrefs.GetInt("nbLevels"));
        Assert.Equal("Finish", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SaveKeepsTheHighestLevel()
    {
        Load("main");
        SaveManager.Instance.Save(5, 1);
        // The stored 5 is not below 3, so nbLevels stays 5 while starsLevel3 is still written.
        SaveManager.Instance.Save(3, 2);
        Assert.Equal(5, PlayerPrefs.GetInt("nbLevels"));
        Assert.Equal(2, PlayerPrefs.GetInt("starsLevel3"));
    }

    [Theory]
    [InlineData(0, "LEVEL 1", 1, 1, 1)]
    [InlineData(4, "LEVEL 4", 1, 2, 4)]
    [InlineData(11, "LEVEL 11", 5, 4, 11)]
    [InlineData(24, "LEVEL 24", 5, 9, 24)]
    [InlineData(25, "", 0, 0, 0)]
    public void LevelTable(int levelToLoad, string name, int products, int quantity, int level)
    {
        Load("Level", levelToLoad);
        Basket basket = TheBasket;
        Assert.Equal(name, TextOf("LevelName"));
        Assert.Equal(products, basket.nbProductBasket);
        Assert.Equal(quantity, basket.quantityProduct);
        Assert.Equal(level, basket.level);
        Assert.Equal(products, basket.listProducts.Length);
    }

    [Fact]
    public void FinishShowsAdsAndLinks()
    {
        Load("Finish");
        string heard = Heard();
        Assert.Contains("[ad] interstitial", heard);
        Assert.Contains("[ad] banner", heard);
        // Scenes.Wire names each AudioClip after its field, which gives the sfxFinish line.
        Assert.Contains("FinishAudio: sfxFinish", heard);
        Player.Run("Finish.facebookButton");
        Player.Run("Finish.GooglePlayButton");
        heard = Heard();
        Assert.Contains("[open] https://www.facebook.com/", heard);
        Assert.Contains("[open] https://play.google.com/store/apps/", heard);
        Player.Run("Finish.HomeScene");
        Assert.Equal("main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BoubbleShowsAProduct()
    {
        Load("Level");
        Boubble boubble = Obj("Boubble").GetComponent<Boubble>();
        boubble.ShowBoubble(true);
        Assert.True(Obj("Boubble").activeSelf);
        boubble.ChangeProduct(new Product { productName = "Cheese", productQuantity = 3 });
        Assert.Equal("Cheese", Obj("Boubble").GetComponentInChildren<Image>().sprite.name);
        // TextOf finds the bubble's "Name" and "Quantity" labels, because Scenes creates them
        // before the basket's template labels of the same names.
        Assert.Equal("Cheese", TextOf("Name"));
        Assert.Equal("3", TextOf("Quantity"));
        boubble.ShowBoubble(false);
        Assert.False(Obj("Boubble").activeSelf);
    }

    [Fact]
    public void AudioManagerIsFoundAndPlays()
    {
        Load("Level");
        AudioManager first = AudioManager.instance;
        Assert.Same(Obj("AudioManager").GetComponent<AudioManager>(), first);
        Heard();
        first.PlaySound(first.audioSourceCustomer);
        first.PlaySound(first.audioSourceCustomer, first.sfxAddedProduct);
        first.StopSound(first.audioSourceScene);
        first.PauseSound(first.audioSourceCustomer);
        string[] heard = Heard().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        // PlaySound with no clip prints "play", with a clip it prints the clip's name, then stop
        // and pause follow in call order.
        Assert.Equal(new[] { "[sound] SceneMusic: play", "[sound] CustomerVoice: sfxAddedProduct",
            "[sound] SceneMusic: stop", "[sound] CustomerVoice: pause" }, heard);

        SceneManager.LoadScene("Level");
        // After a reload, instance must point to the new scene's AudioManager, not the destroyed
        // one.
        Assert.NotSame(first, AudioManager.instance);
        Assert.Same(Obj("AudioManager").GetComponent<AudioManager>(), AudioManager.instance);
    }
}
