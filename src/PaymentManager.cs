using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Billing;
using I2.Loc;
using Newtonsoft.Json;

/// <summary>
/// The stores' link to the billing service: fetches a store's sale items and asks the service to
/// pay for one, keeping the store's buttons locked while it waits.
/// </summary>
public class PaymentManager : MonoBehaviour
{
    /// <summary>
    /// Buttons that SetInputsActive(false) locked; only these are unlocked again.
    /// </summary>
    private List<UIButton> lockedButtons = new List<UIButton>();
    private List<CustomButtonNGUI> lockedCustomButtons = new List<CustomButtonNGUI>();

    /// <summary>
    /// The callback runs on a later frame, after the caller has locked its inputs.
    /// </summary>
    public void GetStoreItems(int projectId, Action<List<SaleItem>> callback)
    {
        StartCoroutine(GetStoreItemsRoutine(projectId, callback));
    }

    private IEnumerator GetStoreItemsRoutine(int projectId, Action<List<SaleItem>> callback)
    {
        yield return null;
        callback(JsonConvert.DeserializeObject<List<SaleItem>>(BillingService.GetStoreItems(projectId)));
    }

    /// <summary>
    /// Pays with real money.
    /// </summary>
    public void OpenXsolla(string sku, int amount)
    {
        StartCoroutine(PayRoutine(sku, amount, false));
    }

    public void OpenVirtualCoinsPayment(string sku, int amount)
    {
        StartCoroutine(PayRoutine(sku, amount, true));
    }

    private IEnumerator PayRoutine(string sku, int amount, bool virtualCoins)
    {
        SetInputsActive(false);
        PopupMessage popup = Utilities.CreateCenterPopup(ScriptLocalization.Get("Making_purchase"), PopupMessage.Type.MESSAGE_WITHOUT_BUTTON, PopupMessage.InfoType.LOADING);
        yield return null;

        bool paid = BillingService.Pay(sku, amount, virtualCoins);
        popup.DisablePopup();
        if (paid)
        {
            Utilities.CreateCenterPopup(ScriptLocalization.Get("Purchase_successful"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.SUCCESS);
        }
        else
        {
            Utilities.CreateCenterPopup(ScriptLocalization.Get("Error"), PopupMessage.Type.MESSAGE_OK_BUTTON, PopupMessage.InfoType.FAIL);
        }
        SetInputsActive(true);
    }

    /// <summary>
    /// Locks every enabled button of the scene, or unlocks the ones it locked.
    /// </summary>
    public void SetInputsActive(bool active)
    {
        if (!active)
        {
            foreach (UIButton button in FindObjectsOfType(typeof(UIButton)))
            {
                if (button.isEnabled)
                {
                    button.isEnabled = false;
                    lockedButtons.Add(button);
                }
            }
            foreach (CustomButtonNGUI button in FindObjectsOfType(typeof(CustomButtonNGUI)))
            {
                if (button.Enabled)
                {
                    button.Enabled = false;
                    lockedCustomButtons.Add(button);
                }
            }
        }
        else
        {
            foreach (UIButton button in lockedButtons)
            {
                if (button != null)
                {
                    button.isEnabled = true;
                }
            }
            foreach (CustomButtonNGUI button in lockedCustomButtons)
            {
                if (button != null)
                {
                    button.Enabled = true;
                }
            }
            lockedButtons.Clear();
            lockedCustomButtons.Clear();
        }
    }
}
