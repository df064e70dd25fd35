/*
 * Shows one daily offer pack in a popup and rotates packs over a day counter kept in PlayerPrefs.
 * Awake fills the public fields from a JSON resource. Start reads the counter and the stored pack
 * ids to pick a new offer or replay an earlier one. SetInforDaily writes the chosen offer into the
 * texts and keeps it for BuyPackage and BuySuccessDailyOffer. Update counts down to local
 * midnight, and opening and closing scale the popup between half and full size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

public class DailyBonusOffer : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the most recently awoken popup is the one reached through it.
    /// </summary>
    public static DailyBonusOffer instance;

    //Text ve hinh anh trên canvas
	public DailyOffer       PackUnlockAllPlan;
	/// <summary>
	/// Filled from JSON; IndexPackDailyOffer removes packs that were already shown, so this list
	/// can shrink during a run.
	/// </summary>
	public List<DailyOffer> listPackDailyOffer;

	/// <summary>
	/// The offer on screen, set by SetInforDaily and read by both buy methods; it stays null until
	/// an offer is shown.
	/// </summary>
	private DailyOffer dailyOfferPackage;

	public Text txtTilePack;
	public Text txtContentPack;
	public Text txtPricePack;

	public Text txtTime;

	public GameObject noticeBuySuccess;

	/// <summary>
	/// Seconds left until local midnight, set once in Start and lowered every frame.
	/// </summary>
	private float restTime;

	/// <summary>
	/// Indexed by offer id minus one, so offer ids must run from 1 up to this list's count.
	/// </summary>
	public List<GameObject> listObjDisplay;
	//--------------------------------------------------------
    private void Awake()
    {
        instance = this;
        // Runs before Start, so the lists are filled by the time Start picks an offer.
        LoadDailyBonusData();
        // Starts at half size so the OnEnable tween grows it to full; CloseBonus shrinks it back
        // to half.
        transform.localScale = Vector3.one / 2;
		LeanTween.init();
    }
	//-------------------------------------------------------
	private void OnEnable(){
		LeanTween.scale(gameObject, Vector3.one, 0.2f);
	}
    //-------------------------------------------------------
    private int IndexPackDailyOffer()
	{
		// Drops each pack whose id is stored in any offer slot, so packs shown earlier in the
		// cycle are not picked again; ids {1,2,3,4} with slots holding 2 and 0 leave {1,3,4}.
		for (int i = 0; i < listPackDailyOffer.Count; i++)
		{
			for (int j = 0; j < Constants.LIST_ID_PACK_DAILY_OFFER.Length; j++)
			{
				int id = PlayerPrefs.GetInt(Constants.LIST_ID_PACK_DAILY_OFFER [j], 0);
				if (listPackDailyOffer [i].id == id) {
					
					listPackDailyOffer.RemoveAt (i);
					// RemoveAt shifts the next pack into index i, which still has to be checked.
					i--;
					break;
				}
			}
		}
		// The last remaining pack's id is saved under "IDLAST" so Start can show it again on days
		// that do not pick anew.
		if(listPackDailyOffer.Count == 1){
			PlayerPrefs.SetInt ("IDLAST", listPackDailyOffer [0].id);
		}
		// The integer Range excludes its upper bound, so the result is a valid index while the
		// list is not empty.
		return UnityEngine.Random.Range(0, listPackDailyOffer.Count);
	}
	//-------------------------------------------------------
	IEnumerator WaitClose()
	{
		yield return new WaitForSeconds (1);
		CloseBonus ();
	}
	void Start()
	{
		// Position in the offer cycle: 0 is the start, 1 to 3 show random packs and 4 shows the
		// unlock-all plan.
		int dayShow = PlayerPrefs.GetInt ("TimeSHowDaily", 0);

		if (dayShow == 0) {
			// A buyer of the unlock-all plan starts a new cycle straight away from day 0.
			if (PlayerPrefs.GetInt ("Check purchase unlock all", 0) == 1) {
				Constants.isRandomPackDailyOffer = true;
			}
		}
		restTime = MathTimeDailyOffer ();

		// On a new day the counter advances and a fresh pack is picked and stored; otherwise the
		// stored counter and ids are replayed.
		if (Constants.isRandomPackDailyOffer) {
			dayShow++;
			switch (dayShow) {
			case 1: 
				int index = IndexPackDailyOffer ();
				PlayerPrefs.SetInt (Constants.LIST_ID_PACK_DAILY_OFFER [0], listPackDailyOffer[index].id);
				SetInforDaily (listPackDailyOffer [index]);
				break;
			case 2: 
				int index2 = IndexPackDailyOffer ();
				PlayerPrefs.SetInt (Constants.LIST_ID_PACK_DAILY_OFFER [1], listPackDailyOffer[index2].id);
				SetInforDaily (listPackDailyOffer [index2]);
				break;
			case 3:
				int index3 = IndexPackDailyOffer ();
				// Day 3 clears every slot so the next cycle can pick from all packs again.
				for (int i = 0; i < Constants.LIST_ID_PACK_DAILY_OFFER.Length; i++) {
					PlayerPrefs.SetInt (Constants.LIST_ID_PACK_DAILY_OFFER [i], 0);
				}
				SetInforDaily (listPackDailyOffer [index3]);
				// Buyers of the unlock-all plan skip day 4 and go back to the start.
				if (PlayerPrefs.GetInt ("Check purchase unlock all", 0) == 1) {
					dayShow = 0;
				}
				break;
			// Day 4 offers the unlock-all plan and restarts the cycle.
			case 4:
				
				SetInforDaily (PackUnlockAllPlan);
				dayShow = 0;
				break;
			}
			 					
			PlayerPrefs.SetInt("TimeSHowDaily", dayShow);
			// Cleared so that opening the popup again replays the stored offer instead of
			// advancing.
			Constants.isRandomPackDailyOffer = false;

		} else{
			switch(dayShow){
			// On day 0 buyers see the last pack of the previous cycle, and everyone else sees the
			// unlock-all plan.
			case 0:
				if (PlayerPrefs.GetInt ("Check purchase unlock all", 0) == 1) {
					for (int i = 0; i < listPackDailyOffer.Count; i++) {
						int IDLast = PlayerPrefs.GetInt ("IDLAST", 0);
						if (listPackDailyOffer [i].id == IDLast) {
							SetInforDaily (listPackDailyOffer [i]);
						}
					}
				} else {
					SetInforDaily (PackUnlockAllPlan);
				}
				break;
			case 1:
				ShowDailyInDay (0);
				break;
			case 2:
				ShowDailyInDay (1);
				break;
			case 3:
				// Day 3 stores no id in a slot, so the pack saved under "IDLAST" is shown instead.
				for (int i = 0; i < listPackDailyOffer.Count; i++) {
					int IDLast = PlayerPrefs.GetInt ("IDLAST", 0);
					if (listPackDailyOffer [i].id == IDLast) {
						SetInforDaily (listPackDailyOffer [i]);
					}
				}
				break;
			}

		}
	}
	void Update()
	{
		ShowTimeDailyOffer ();
	}
	//-------------------------------------------------------
	void ShowDailyInDay(int index){
		for (int i = 0; i < listPackDailyOffer.Count; i++) {
			// Shows the pack whose id was saved in the given slot on day 1 or 2; if no pack
			// matches, nothing is shown.
			int id = PlayerPrefs.GetInt (Constants.LIST_ID_PACK_DAILY_OFFER[index], 0);
			if (listPackDailyOffer [i].id == id) {
				SetInforDaily (listPackDailyOffer [i]);
			}
		}
	}
	//-------------------------------------------------------
	void SetInforDaily(DailyOffer dailyOffer){
		// Turns on the display object for this offer id, then fetches the price before copying it
		// into the price text.
		listObjDisplay [dailyOffer.id-1].SetActive (true);
		dailyOffer.GetPricePackage();
		dailyOfferPackage = dailyOffer;
		txtContentPack.text = dailyOffer.infoPackage;
		txtTilePack.text = dailyOffer.namePackage;
		txtPricePack.text = dailyOffer.pricePackage;
	}
	//--------------------------------------------------------
	private void LoadDailyBonusData()
	{
		// PopulateObject writes the JSON values from the "DailyOffer" text asset onto this
		// component's existing fields.
		Newtonsoft.Json.JsonConvert.PopulateObject(Resources.Load<TextAsset>("DailyOffer").text, this);
	}
	//--------------------------------------------------------
	public void ShowConfirmDialog()
	{
		// The popup hides at once, and the coroutine runs on the menu listener because Unity does
		// not run coroutines on inactive objects.
		gameObject.SetActive(false);
		MenuEventListener.instance.StartCoroutine(WaitClose());
	}
	//-----------------------------------------------------
	private IEnumerator AutoCloseConfirmDialog()
	{
		yield return new WaitForSeconds(2f);
		CloseBonus();
	}
	//----------------------------------------------------
	public void CloseBonus()
	{
		// Shrinks back to the half size set in Awake before deactivating, so the next OnEnable
		// grows it again.
		LeanTween.scale(gameObject, Vector3.one/2, 0.2f).setOnComplete(() => 
			gameObject.SetActive(false)
		);
	}
	//---------------------------------------------------
	public void BuyPackage(){
		dailyOfferPackage.BuyPackageId(dailyOfferPackage.sku);
	}
	//-------------------------------------------------------
	public void BuySuccessDailyOffer(){
		// Does nothing if no offer was shown; otherwise grants the offer, closes the popup,
		// refreshes the menu text and shows a message.
		if(dailyOfferPackage != null){
			dailyOfferPackage.ResultDailyOffer ();
			CloseBonus ();
			MenuEventListener.instance.UpdateText ();
			DialogSocial.instance.ShowDialog ("购买成功！");
		}
	}
	//-------------------------------------------------------
	float MathTimeDailyOffer(){
		// Time left until the next local midnight; at 18:00 this gives 86400 − 64800 = 21600
		// seconds.
		DateTime now = DateTime.Now;

		DateTime midnight = new DateTime (now.Year, now.Month, now.Day, 0, 0, 0);
		float secondsSinceMidnight = (float)(now - midnight).TotalSeconds;
		return 86400 - secondsSinceMidnight;
	}
	//-------------------------------------------------------
	void ShowTimeDailyOffer(){
		// When the countdown ends, the timer text is blanked.
		if (restTime <= 0) {
			txtTime.text = string.Empty;
			return;
		}

		restTime -= Time.deltaTime;
		int hours;
		int minutes;
		int seconds;

		// Splits the seconds into h:m:s with no zero padding, so 3725.4 seconds shows as 1:2:5.
		hours = (int)(restTime / 3600);
		minutes = (int)((restTime - hours * 3600) / 60);
		seconds = (int)(restTime - hours * 3600 - minutes * 60);

		txtTime.text = hours.ToString () + ":" + minutes.ToString () + ":" + seconds.ToString ();
	}
}
