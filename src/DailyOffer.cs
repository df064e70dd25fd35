/*
 * Describes one offer pack, formats its price, starts its store purchase and grants its contents.
 * A paid purchase hands back to DailyBonusOffer to finish; a failed one shows a dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// A daily offer pack (Resources/DailyOffer): what it shows, its store sku and what it grants.
/// </summary>
[Serializable]
public class DailyOffer
{
    public int id;
    public string namePackage;
    public string infoPackage;
    public string pricePackage;
    public string sku;
    public int price;
    public int gold;
    public int crystal;
    public bool unlockAll;

    public void GetPricePackage()
    {
        // e.g. price 6 gives "¥6".
        pricePackage = "¥" + price;
    }

    public void BuyPackageId(string sku)
    {
        // The sku parameter, not the field, is what gets bought.
        Billing.Purchase(sku, paid =>
        {
            if (paid)
            {
                DailyBonusOffer.instance.BuySuccessDailyOffer();
            }
            else
            {
                DialogSocial.instance.ShowDialog("购买失败");
            }
        });
    }

    public void ResultDailyOffer()
    {
        Constants.AddCoin(gold);
        Constants.SaveCoin();
        Constants.AddCrystal(crystal);
        Constants.SaveCrystal();
        // Unlock-all opens planes 0 to 11 and saves a flag that records the purchase.
        if (unlockAll)
        {
            for (int i = 0; i < 12; i++)
            {
                Constants.SetLockPlane(i, 1);
            }
            PlayerPrefs.SetInt("Check purchase unlock all", 1);
        }
    }
}
