/*
 * Toggles between two sound buttons. Setting soundOff stores the flag in LocalDB, shows btns[0]
 * when sound is on and btns[1] when it is off, and broadcasts SOUND_OFF. Awake keeps the component
 * enabled, so Update runs once to apply the stored flag and then disables itself.
 */
using UnityEngine;
using System.Collections.Generic;
using IceEngine.Interfaces;
using IceEngine.Patterns;

public class SoundButton : MonoBehaviour 
{
	public List<GameObject> btns = new List<GameObject>(3);

	void Awake()
	{
		enabled = true;
	}
	
	void Update()
	{
		soundOff = LocalDB.soundOff;
		enabled = false;
	}
    
    private void OnClick()
    {
        string btnName = UICamera.lastHit.collider.gameObject.name;
        switch(btnName)
        {
        // Clicking the visible SoundOn button turns sound off, and clicking SoundOff turns it back
        // on.
        case "SoundOn" : 
            soundOff = true;
            break;
        case "SoundOff":
            soundOff = false;
            break;
        }
    }
    
    /// <summary>
    /// Write-only property; btns needs at least two entries.
    /// </summary>
    public bool soundOff
    {
        set
        {
            LocalDB.soundOff = value;
            btns[0].SetActiveRecursively(!value);
            btns[1].SetActiveRecursively(value);
            Facade.Instance.SendNotification(Notifications.SOUND_OFF, value);
        }
    }
}
