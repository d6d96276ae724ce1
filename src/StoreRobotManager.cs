/*
 * Drives one slot in the store list. FillScreen shows the item's localized name and its New and
 * Promo badges, swaps the placeholder for the details view, and spawns the robot model under
 * RobotContainer. ClearScreen undoes all of that and disables the slot's collider, so clicks and
 * hovers only work on a filled slot. OnClick stores the item in GameContext and opens the details
 * scene.
 */
using I2.Loc;
using UnityEngine;

public class StoreRobotManager : MonoBehaviour
{
    public UILabel Name;
    public GameObject New;
    public GameObject Promo;

    public GameObject RobotContainer;
    private Vector3 robotPosition = new Vector3(5, -70, 0);
    private Vector3 robotScale = new Vector3(32, 32, 1);

    [HideInInspector]
    public SaleItem saleItem;

    public void FillScreen(SaleItem item)
    {
        saleItem = item;
        
        switch (LocalizationManager.CurrentLanguage)
        {
            case "English":
            default:
                Name.text = item.name["en"];
                break;

            case "Portuguese":
                Name.text = item.name["pt"];
                break;
        }

        New.SetActive(item.IsNew);
        // The Promo badge is never hidden here, so a slot that previously showed a promo relies on
        // ClearScreen being called before it is refilled.
        if (!string.IsNullOrEmpty(item.Promo))
        {
            Promo.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = item.Promo;
            Promo.SetActive(true);
        }

        // Activate robot distribution
        // Deactivate robot placeholder
        transform.FindChild("Placeholder").gameObject.SetActive(false);
        transform.FindChild("Details").gameObject.SetActive(true);
        // Re-enables the slot's collider that ClearScreen turned off, so the slot becomes
        // clickable once it holds an item.
        GetComponent<Collider2D>().enabled = true;

        // Instantiate robot
        RobotProperties robotProperty = DatabaseList.Instance.robotsDatabase.GetRobotByID(int.Parse(item.sku));
        Robot robot = PrefabsInstantiator.Instance.NewRobot(robotProperty.Name);
        robot.Properties = robotProperty;
        robot.transform.parent = RobotContainer.transform;
        robot.transform.localPosition = robotPosition;
        robot.transform.localScale = robotScale;
        // The spawned robot's own collider, if present, is turned off.
        if (robot.gameObject.GetComponent<Collider2D>() != null) robot.gameObject.GetComponent<Collider2D>().enabled = false;
    }

    public void ClearScreen()
    {
        // Removes every spawned model, so a slot never holds two robots across refills.
        foreach (Transform child in RobotContainer.transform)
        {
            Destroy(child.gameObject);
        }

        saleItem = null;

        New.SetActive(false);
        Promo.SetActive(false);
        Name.text = "SOON";

        // Deactivate robot distribution
        // Activate robot placeholder
        transform.FindChild("Placeholder").gameObject.SetActive(true);
        transform.FindChild("Details").gameObject.SetActive(false);
        // With the collider off, OnClick cannot run while saleItem is null.
        GetComponent<Collider2D>().enabled = false;
    }

    public void OnHoverOver()
    {
        transform.FindChild("Over").gameObject.SetActive(true);
    }

    public void OnHoverOut()
    {
        transform.FindChild("Over").gameObject.SetActive(false);
    }

    public void OnClick()
    {
        GameContext.SelectedSaleItem = saleItem;
        LoadLevelManager.LoadScene(showLoadingScreen: true, scene: "robot_store_details");
    }

    public void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
}
