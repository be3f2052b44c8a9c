/*
 * Shows the rank dialog. On the first Show it repositions the item container and wraps each item
 * of its linked chain in a RankItem, so rows follow the chain's order. Each Show then fills rows
 * in order from LocalDB.rankList and hides rows past the list's end. A click on the back button,
 * or a back command, asks the facade to show the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using IceEngine.Patterns;
using IceEngine.Interfaces;

public class RankDlg : BaseUI 
{
	
	public RankDlg()
	{}
	
	private readonly List<RankItem> items = new List<RankItem>();
	
	public override void Show()
	{
		Transform t = transform;
		// Rows are built only once; later calls reuse the same RankItems.
		if(items.Count <= 0)
		{
			IceItemContainer itemLayer = t.FindChild("DragPanel/ItemLayer").GetComponent<IceItemContainer>();
			itemLayer.Reposition();
			
			// Walks the chain from First through Next until null, adding one row per item.
			IceMoveItem item = itemLayer.MoveItem.First;
			while(item != null)
			{
				items.Add(new RankItem(item.Trans));
				item = item.Next;
			}
		}
		
		base.Show();
		
		List<RankObj> localUsers = LocalDB.rankList;
		// k is the rank-list index, and k+1 is the rank shown; for example, the third row shows
		// rank 3 with localUsers[2].
		int k = 0;
		foreach(RankItem item in items)
		{
			if(k < localUsers.Count)
			{
				item.idx = k+1;
				item.name = localUsers[k].name;
				item.score = localUsers[k].score;
				item.active = true;
			}
			else
			{
				// Rows past the end of the rank list are hidden, so an empty list hides every row.
				item.active = false;
			}
			k++;
		}
	}
	
	private void OnClick()
	{
		IFacade facade = Facade.Instance;
		facade.SendNotification(Notifications.PLAY_SOUND, Global.AU_MAIN.click);
		
		// The clicked control is identified by the name of the GameObject the UI camera last hit.
		GameObject target = UICamera.lastHit.collider.gameObject;
		switch(target.name)
		{
		case "backBtn":
			facade.SendNotification(Notifications.SHOW_MAIN);
			Hide();
			break;
		}
	}
	
	protected override void _OnBackCommand()
	{
		base._OnBackCommand();
		Facade.Instance.SendNotification(Notifications.SHOW_MAIN);
	}
}

/// <summary>
/// Binds one rank row's idx, score and namefield labels and exposes them as properties that read
/// and write the label text.
/// </summary>
class RankItem
{
	public RankItem(Transform item)
	{
		m_trans = item;
		_idx = item.FindChild("idx").GetComponent<UILabel>();
		_score = item.FindChild("score").GetComponent<UILabel>();
		_nameField = item.FindChild("namefield").GetComponent<UILabel>();
		// Labels start empty, so idx and score read 0 until they are set.
		_idx.text = string.Empty;
		_score.text = string.Empty;
		_nameField.text = string.Empty;
	}
	
	public void Show()
	{
		
	}
	
	/// <summary>
	/// Reads the row's active flag, and sets the flag on the row and on all of its children.
	/// </summary>
	public bool active
	{
		get{ return m_trans.gameObject.active; }
		set{ m_trans.gameObject.SetActiveRecursively(value); }
	}
	
	public int idx
	{
		// Empty text reads as 0; any other text is parsed as an int.
		get { return int.Parse(_idx.text == string.Empty ? "0" : _idx.text); }
		set 
		{
			// Skips the write when the value already matches; setting 0 on an empty label leaves
			// it empty, because the getter reads empty as 0.
			if(idx == value) return;
			_idx.text = value.ToString(); 
		}
	}
	
	public int score
	{
		get { return int.Parse(_score.text == string.Empty ? "0" : _score.text); }
		set
		 {
			if(score == value) return;
			_score.text = value.ToString();
		}
	}
	
	public string name
	{
		get { return _nameField.text; }
		set 
		{
			if(_nameField.text == value) return;
			_nameField.text = value;
		}
	}
	
	private Transform m_trans;
	private UILabel _idx;
	private UILabel _nameField;
	private UILabel _score;
}
