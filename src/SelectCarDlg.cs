/*
 * Car selection screen that shows one child of carRoot at a time, with its name, rank badge,
 * price, life object, lock state and tweened stat bars. Unlocked cars are bits in
 * LocalDB.unlockCar. Buying or playing a locked car deducts its price from LocalDB.gold, sets the
 * car's bit and saves. Show must run before updateCurCar, because Show looks up the price label,
 * gold label and buy button that updateCurCar writes to. Other buttons return to the main menu,
 * load the game, show an ad or grant free coins.
 */
using UnityEngine;
using IceEngine.Interfaces;
using IceEngine.Patterns;
using System.Collections.Generic;

public class SelectCarDlg : BaseUI 
{
	public SelectCarDlg()
	{}	
	
	/// <summary>
	/// Finds the scene instance on first access and caches it; while none is found it stays null,
	/// and each later access searches again.
	/// </summary>
	public static SelectCarDlg Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(SelectCarDlg)) as SelectCarDlg;
			}
			return _instance;
		}
	}
	
	private static SelectCarDlg _instance;
	
	public List<GameObject> lifes;
	public Transform carRoot;
	public GameObject lockMask;
	public Transform infoPanel;
	public UISprite speedBar;
	public UISprite accBar;
	public UISprite handleBar;
	public UILabel carName;
	public GameObject rankSImg;
	public GameObject rankAImg;
	public GameObject rankBImg;
	private UILabel price;
	private UILabel gold;
	/// <summary>
	/// Index of the shown car among carRoot's children; it starts at 0, and updateCurCar wraps it
	/// into range.
	/// </summary>
	private int curCarIdx;
	
	public void RefreshGold()
	{
        gold.text = LocalDB.gold.ToString();
	}
    private GameObject buy;
	
	private void OnClick()
	{
		IFacade facade = Facade.Instance;
		facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
		
		GameObject target = UICamera.lastHit.collider.gameObject;
		switch(target.name)
		{
		case "backBtn":
			facade.SendNotification(Notifications.SHOW_MAIN);
			Hide();
			break;
		case "buyBtn":
			// When gold is short, buying only raises the not-enough-gold dialog over this screen.
			if(LocalDB.gold < Global.CAR_PRICE[curCarIdx])
			{
                facade.SendNotification(Notifications.SHOW_NOT_ENOUGH_GOLD, base.gameObject);
			}
			else 
			{
                LocalDB.gold -= Global.CAR_PRICE[curCarIdx];
				// Sets bit curCarIdx of the unlock mask; for example, index 2 ORs in 4. The byte
				// holds eight car bits.
				LocalDB.unlockCar |= (byte)(1 << curCarIdx);
				gold.text = LocalDB.gold.ToString();
				// Refreshing the car hides the lock mask and the buy button, and stores the car as
				// selected.
				updateCurCar(curCarIdx);
				LocalDB.selectCar = curCarIdx;
				LocalDB.save();
			}
			break;
		case "playBtn":
			// Playing a locked car buys it first; if gold is short, the handler stops without
			// saving or loading the game.
			if(isCarLocked(curCarIdx))
			{
				if(LocalDB.gold < Global.CAR_PRICE[curCarIdx])
				{
					facade.SendNotification(Notifications.SHOW_NOT_ENOUGH_GOLD, base.gameObject);
					break;
				}
				LocalDB.gold -= Global.CAR_PRICE[curCarIdx];
				LocalDB.unlockCar |= (byte)(1 << curCarIdx);
				gold.text = LocalDB.gold.ToString();
				updateCurCar(curCarIdx);
			}
			LocalDB.selectCar = curCarIdx;
			LocalDB.save();
			RiseSdk.Instance.ShowBanner("MB");
			facade.SendNotification(Notifications.LOAD_GAME, "Game");
			break;
		case "LeftBtn":
			// updateCurCar wraps the index, so Left from car 0 goes to the last car and Right from
			// the last car goes to car 0.
			updateCurCar(curCarIdx-1);
			break;
		case "RightBtn":
			updateCurCar(curCarIdx+1);
			break;
		case "Box":
			RiseSdk.Instance.ShowAd("custom");
			break;
		case "FreeBtn":
            // The lambda's gold parameter is the amount granted and hides the label field of the
            // same name; an amount of zero or less adds nothing and shows no toast.
            Global.getFreeCoin(gold=>
            {
                if(gold > 0)
                {
                    LocalDB.gold += gold;
                    LocalDB.save();
                    RefreshGold();
                    RiseSdk.Instance.Toast("You have got $" + gold + ".", true);
                }
            });
			break;
		default:break;
		}
	}
	
	protected override void _OnBackCommand()
	{
		base._OnBackCommand();
		Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
	}
	
	public override void Hide ()
	{
		// Turns off the car models together with the dialog.
		carRoot.gameObject.SetActive(false);
		base.Hide ();
	}
	
	public override void Show ()
	{
		// A null price label means this is the first Show, so the labels and the buy button are
		// looked up only once.
		if(price == null)
		{
			price = infoPanel.FindChild("price").GetComponent<UILabel>();
			price.text = "$2000";
			Transform t = transform;
			gold = t.FindChild("gold").GetComponent<UILabel>();
			gold.text = "0";
            buy = t.FindChild("buyBtn").gameObject;
		}
		
		base.Show ();
		carRoot.gameObject.SetActive(true);
		// Every car is turned off first, and updateCurCar then turns on only the selected one.
		for (int i = carRoot.childCount-1; i >= 0; i--)
		{
			carRoot.GetChild(i).gameObject.SetActive(false);
		}
		gold.text = LocalDB.gold.ToString();
		updateCurCar(LocalDB.selectCar);
	}
	
	/// <summary>
	/// True when bit idx of the unlock mask is clear; for example, mask 5 (bits 0 and 2) leaves car
	/// 1 locked.
	/// </summary>
	public bool isCarLocked(int idx) 
	{
		return (((1 << idx) & LocalDB.unlockCar) == 0);
	}
	
	private void updateCurCar(int idx)
	{
		if(curCarIdx >= 0)
			carRoot.GetChild(curCarIdx).gameObject.SetActive(false);
		
		// Wraps the index at both ends: -1 becomes childCount-1, and childCount becomes 0.
		if(idx < 0) idx = carRoot.childCount-1;
		else if(idx >= carRoot.childCount) idx = 0;
		carRoot.GetChild(idx).gameObject.SetActive(true);
		curCarIdx = idx;
		carName.text = Global.CAR_NAME[idx];
		
		// Badge by index: car 3 shows S, car 2 shows A, and cars 0 and 1 show B; any other index
		// shows no badge.
		rankSImg.SetActive(idx == 3);
		rankAImg.SetActive(idx == 2);
		rankBImg.SetActive(idx == 0 || idx == 1);
		
		price.text = "$" + Global.CAR_PRICE[curCarIdx].ToString();
		int k = 0;
		// Only the life object whose position in lifes equals the car index is shown.
		foreach(GameObject life in lifes)
		{
			life.SetActiveRecursively(k++ == curCarIdx);
		}
		
		bool isLocked = isCarLocked(curCarIdx);
		lockMask.SetActiveRecursively(isLocked);
        buy.SetActiveRecursively(isLocked);
		// Browsing to an unlocked car makes it the stored selection without saving; a locked car
		// leaves the selection unchanged.
		if(!isLocked) 
		{
			LocalDB.selectCar = curCarIdx;
		}
		
		// Running bar tweens are killed first, so rapid switching leaves no older tween driving a
		// bar.
		Go.killAllTweensWithTarget(speedBar);
		Go.killAllTweensWithTarget(accBar);
		Go.killAllTweensWithTarget(handleBar);
		// Each bar tweens over 0.3 seconds to its stat divided by a fixed scale: speed by 400,
		// acceleration z by 30, handling by 5.
		Go.to(speedBar, 0.3f, new GoTweenConfig().floatProp("fillAmount", Global.MAX_CAR_SPEED[idx]/400));
		Go.to(accBar, 0.3f, new GoTweenConfig().floatProp("fillAmount", Global.CAR_ACCS[idx].z/30));
		Go.to(handleBar, 0.3f, new GoTweenConfig().floatProp("fillAmount", Global.CAR_HANDLE[idx]/5));
	}
}
