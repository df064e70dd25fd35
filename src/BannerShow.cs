using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Shows the buy-energy button as enabled or greyed out depending on whether the crystals cover the
/// current price.
/// </summary>
public class BannerShow : MonoBehaviour
{
    public Sprite disBtn;
    public Sprite enableBtn;
    public Image btnBuyEnegry;

    private void OnEnable()
    {
        if(btnBuyEnegry != null)
        {
            BuyEnergy();
        }
        
    }


    private void OnDisable()
    {
        if (MenuEventListener.instance == null)
        {
        }
    }
    private void BuyEnergy()
    {
        // The price rises with purchases made: 0–1 costs 10, 2–5 costs 20, 6–9 costs 40, and 10 or
        // more costs 60.
        int numberBuy = PlayerPrefs.GetInt("NumberBuyEnergy");
        if(numberBuy < 2)
        {
            CheckBuyEnergy(10);
        }else if(numberBuy < 6)
        {
            CheckBuyEnergy(20);
        }else if(numberBuy < 10)
        {
            CheckBuyEnergy(40);
        }
        else
        {
            CheckBuyEnergy(60);
        }
    }

    private void CheckBuyEnergy(int price)
    {
        if(Constants.lastCrystal.Value >= price)
        {
            btnBuyEnegry.sprite = enableBtn;
        }
        else
        {
            btnBuyEnegry.sprite = disBtn;
        }
    }
}
