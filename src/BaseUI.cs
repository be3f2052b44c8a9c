/*
 * Base for UI panels that keeps a static stack of shown panels, so a back command closes the most
 * recently shown one. Show and Hide go through selfEnabled, which toggles the GameObject and this
 * component. When addShowList is set, it also adds the panel to _showList or removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseUI : MonoBehaviour {
    protected static List<BaseUI> _showList = new List<BaseUI>();

    /// <summary>
    /// 是否添加进入_showList静态列表
    /// </summary>
    public bool addShowList = true;

    public virtual void Show() {
        selfEnabled = true;
    }

    public virtual void Hide()
    {
        RemoveSelf();
    }

    public virtual void RemoveSelf() {
        selfEnabled = false;
    }

    protected virtual bool selfEnabled
    {
        get
        {
            return gameObject.active && enabled;
        }
        set
        {
            gameObject.SetActive(value);
            enabled = value;
            if (addShowList) {
                if (value) {
                    // The Contains check keeps each panel in the list only once, so showing it
                    // twice does not need two backs.
                    if (!_showList.Contains(this)) {
                        _showList.Add(this);
                    }
                } else {
                    if (_showList.Contains(this)) {
                        _showList.Remove(this);
                    }
                }
            }
            
        }
    }

	protected virtual void _OnBackCommand() {
		Hide();
	}

    // 响应外部Back命令
    public static void OnBackCommand()
    {
        if (_showList.Count > 0) {
			BaseUI currUI = _showList[_showList.Count-1];
            if (currUI.selfEnabled) {
                currUI._OnBackCommand();
            } else {
                // The panel was turned off without RemoveSelf, so its stale entry is dropped and
                // the next one down is tried.
                _showList.RemoveAt(_showList.Count - 1);
                OnBackCommand();
            }
        }
    }

    public static void ClearShowList() {
        _showList.Clear();
    }
}
