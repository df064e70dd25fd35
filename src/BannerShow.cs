/*
 * Each time it is enabled, sets the buy-energy button to its enabled or disabled sprite by
 * comparing crystals with the price tier for the number of energy purchases saved so far.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class BannerShow : MonoBehaviour
{
    public Sprite disBtn;
    public Sprite enableBtn;
    public Image btnBuyEnegry;

    private void OnEnable()
    {
        if(btnBuyEnegry != null)
        {
            CheckStageImageButton();
        }
        
    }


    private void OnDisable()
    {
        if (MenuEventListener.instance == null)
        {
        }
    }
    private void CheckStageImageButton()
    {
        int numberBuy = PlayerPrefs.GetInt("NumberBuyEnergy");
        // Tiers by saved count: 0–1 costs 10, 2–5 costs 20, 6–9 costs 40, and 10 or more costs 60;
        // a missing key reads as 0.
        if(numberBuy < 2)
        {
            CheckStageEnergy(10);
        }else if(numberBuy < 6)
        {
            CheckStageEnergy(20);
        }else if(numberBuy < 10)
        {
            CheckStageEnergy(40);
        }
        else
        {
            CheckStageEnergy(60);
        }
    }

    private void CheckStageEnergy(int price)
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
