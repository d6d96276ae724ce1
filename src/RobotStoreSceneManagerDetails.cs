/*
 * Shows one store robot in detail, reading the selected item and the browsable list from
 * GameContext when the scene starts. LoadRobot swaps the displayed 3D robot model, and FillScreen
 * fills in the name, runes, localized description and prices, and the stat bars. The left and
 * right buttons wrap around SaleRobots, which holds the category list built by the list screen,
 * and reload each robot by its sku. The payment buttons copy a price label into the purchase
 * summary, and Buy passes the selected item's sku to PaymentManager.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class RobotStoreSceneManagerDetails : MonoBehaviour
{
    public Transform visualRobotParent;
    public Vector3 robotPosition;
    public Vector3 robotScale;

    public UILabel RobotName;
    public UILabel RobotDescription;
    public UI2DSprite Rune1;
    public UI2DSprite Rune2;

    public UILabel StatsRobotName;
    public UILabel StatsSkinName;
    public UI2DSprite[] Attributes;

    public UI2DSprite Skin1;
    public UI2DSprite Skin2;
    public UI2DSprite Skin3;
    public UIButton SkinLeftButton;
    public UIButton SkinRightButton;

    public UI2DSprite RealMoneySelected;
    public UI2DSprite GameMoneySelected;
    public UILabel RealMoneyLabel1;
    public UILabel RealMoneyLabel2;
    public UILabel GameMoneyLabel1;
    public UILabel GameMoneyLabel2;

    public UILabel PurchaseDetailsNameAndSkin;
    public UILabel PurchaseDetailsPrice;

    private SaleItem SelectedSaleRobot;
    private Robot robot;
    /// <summary>
    /// Static and shared, and it refers to the same SaleItem objects as the list scene, so IndexOf
    /// below finds the selected item by reference.
    /// </summary>
    public static List<SaleItem> SaleRobots;

    private PaymentManager paymentManager;

    private void Start ()
    {
        FadeManager.FadeIn(0.5f, Color.black);

        SelectedSaleRobot = GameContext.SelectedSaleItem;
        SaleRobots = GameContext.lstSaleItems;
        // The sku is parsed as the robot's database ID, so it must be numeric at this point.
        LoadRobot(int.Parse(SelectedSaleRobot.sku));

	    // Fetched after the first LoadRobot; it is used only when Buy is pressed.
	    paymentManager = GetComponent<PaymentManager>();
	}

    public void OpenStore()
    {
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "hub_stores");
    }

    private void LoadRobot(int ID)
    {
        // Only the first child is removed. Destroy is deferred until the end of the frame, so the
        // old model stays until the frame ends, after the new robot has been added.
        if (visualRobotParent.transform.childCount > 0)
        {
            Destroy(visualRobotParent.transform.GetChild(0).gameObject);
        }

        RobotProperties robotProperty = DatabaseList.Instance.robotsDatabase.GetRobotByID(ID);

        robot = PrefabsInstantiator.Instance.NewRobot(robotProperty.Name);
        robot.Properties = robotProperty;
        // Moves the whole robot hierarchy to the "HUD" layer before parenting it under the display
        // root.
        ChangeLayersRecursively(robot.gameObject.transform, "HUD");
        robot.transform.parent = visualRobotParent;
        robot.transform.localPosition = robotPosition;
        robot.transform.localScale = robotScale;

        FillScreen();
    }

    private void FillScreen()
    {
        // Hides the extra skin slots and resets the payment choice and price, so a robot reached
        // by browsing never keeps the previous robot's selection.
        Clear();

        RobotName.text = robot.Name.ToString();
        Rune1.sprite2D = RunesList.Instance.GetRuneSprite(robot.Properties.Rune_Main);
        Rune2.sprite2D = RunesList.Instance.GetRuneSprite(robot.Properties.Rune_Secondary);
        // Each rune icon gets a hint key built from the rune value, for example "Rune_" followed
        // by Rune_Main's name.
        Rune1.gameObject.GetComponent<Hint>().Key = string.Format("Rune_{0}", robot.Properties.Rune_Main.ToString());
        Rune2.gameObject.GetComponent<Hint>().Key = string.Format("Rune_{0}", robot.Properties.Rune_Secondary.ToString());

        StatsRobotName.text = string.Format("{0}'s stats", robot.Name.ToString());
        StatsSkinName.text = string.Format("({0})", "Default");

        PurchaseDetailsNameAndSkin.text = string.Format("{0} " + ScriptLocalization.Get("PurchaseDetailsWith") + " {1} Skin", robot.Name.ToString(), "Default");

        // Only Portuguese shows the BRL price and the "pt" description; every other language uses
        // USD and "en". Prices print with two decimals, so 4.5 shows as "U$ 4.50".
        switch (LocalizationManager.CurrentLanguage)
        {
            case "English":
            default:
                RobotDescription.text = SelectedSaleRobot.description["en"];
                RealMoneyLabel1.text = "01 Robot";
                RealMoneyLabel2.text = string.Format("U$ {0}", SelectedSaleRobot.prices["USD"].ToString("0.00"));
                GameMoneyLabel1.text = "01 Robot";
                GameMoneyLabel2.text = SelectedSaleRobot.virtual_currency_price.ToString();
                break;

            case "Portuguese":
                RobotDescription.text = SelectedSaleRobot.description["pt"];
                RealMoneyLabel1.text = "01 Robot";
                RealMoneyLabel2.text = string.Format("R$ {0}", SelectedSaleRobot.prices["BRL"].ToString("0.00"));
                GameMoneyLabel1.text = "01 Robot";
                GameMoneyLabel2.text = SelectedSaleRobot.virtual_currency_price.ToString();
                break;
        }

        // Each stat is divided by its own fixed constant to give a bar fill fraction; for example
        // a MaxEnergy of 80 gives 80/160 = 0.5.
        Attributes[0].fillAmount = robot.Properties.MaxEnergy / 160f;
        Attributes[1].fillAmount = robot.Properties.MaxAttack / 150f;
        Attributes[2].fillAmount = robot.Properties.MaxDefense / 230f;
        Attributes[3].fillAmount = robot.Properties.MaxRAttack / 165f;
        Attributes[4].fillAmount = robot.Properties.MaxRDefense / 130f;
        Attributes[5].fillAmount = robot.Properties.MaxMobility / 135f;

        // The first skin slot always shows the robot's avatar as the selected skin.
        SelectSkin(Skin1.gameObject);
    }

    private void Clear()
    {
        Skin2.gameObject.SetActive(false);
        Skin3.gameObject.SetActive(false);

        PurchaseDetailsPrice.text = string.Empty;
        RealMoneySelected.gameObject.SetActive(false);
        GameMoneySelected.gameObject.SetActive(false);
    }

    private void SelectSkin(GameObject selectedSkin)
    {
        selectedSkin.transform.FindChild("Selected").gameObject.SetActive(true);

        UI2DSprite sprite = selectedSkin.GetComponent<UI2DSprite>();
        sprite.sprite2D = PrefabsInstantiator.Instance.GetRobotAvatar(robot.Properties.RobotId);
    }

    public void OnButtonBackClick()
    {
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "robot_store");
    }

    public void OnButtonLeftClick()
    {
        if (SaleRobots.Count > 1)
        {
            // Wraps: with 5 robots, going left from index 0 selects index 4.
            int index = SaleRobots.IndexOf(SelectedSaleRobot);
            index = index > 0 ? index - 1 : SaleRobots.Count - 1;
            SelectedSaleRobot = SaleRobots[index];

            LoadRobot(int.Parse(SaleRobots[index].sku));
        }
    }

    public void OnButtonRightClick()
    {
        if (SaleRobots.Count > 1)
        {
            int index = SaleRobots.IndexOf(SelectedSaleRobot);
            // Going right from the last index wraps back to 0.
            index = index < SaleRobots.Count - 1 ? index + 1 : 0;
            SelectedSaleRobot = SaleRobots[index];

            LoadRobot(int.Parse(SaleRobots[index].sku));
        }
    }

    public void OnButtonSkin1Click() { }
    public void OnButtonSkin2Click() {}
    public void OnButtonSkin3Click() {}
    public void OnButtonSkinLeftClick() {}
    public void OnButtonSkinRightClick() {}

    /// <summary>
    /// The summary price is copied from the label text FillScreen set, currency sign included.
    /// </summary>
    public void OnButtonRealMoneyClick()
    {
        RealMoneySelected.gameObject.SetActive(true);
        GameMoneySelected.gameObject.SetActive(false);
        PurchaseDetailsPrice.text = RealMoneyLabel2.text;
    }
    public void OnButtonGameMoneyClick()
    {
        RealMoneySelected.gameObject.SetActive(false);
        GameMoneySelected.gameObject.SetActive(true);
        PurchaseDetailsPrice.text = GameMoneyLabel2.text;
    }

    public void OnButtonBuyClick()
    {
        Debug.Log("Buy pressed");

        if (SaleRobots.Count > 0)
        {
            int index = SaleRobots.IndexOf(SelectedSaleRobot);

            // The sku string is sent with a quantity of 1.
            paymentManager.OpenXsolla(SaleRobots[index].sku.ToString(), 1);
        }
    }

    /// <summary>
    /// Applies the named layer to the transform and then recurses into every descendant.
    /// </summary>
    public void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
}
