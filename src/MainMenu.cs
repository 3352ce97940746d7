/*
 * Sets up the map menu: hides the record button when the device model contains "Amazon", saves
 * every map in MapScroller as unlocked in PlayerPrefs, then gives each map item its unlocked or
 * locked sprite. Non-premium players get two allowed plays. MapScroller's item list must be filled
 * before Start runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;
    public GameObject progressBar;
    public GameObject progressBarBG;
    public List<Sprite> lockedMapSprites = new List<Sprite>();
    public List<Sprite> unLockedMapSprites = new List<Sprite>();
	public GameObject recordButton;
    private int noOfMaps;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
		if (SystemInfo.deviceModel.Contains ("Amazon")) {
			recordButton.SetActive(false);
		}
        Time.timeScale = 1;

        noOfMaps = MapScroller.instance.mapScrollItems.Count;

        for (int i = 0; i < noOfMaps; i++)
        {
            // Writing 1 for every index means SetMaps picks only unlocked sprites; both sprite
            // lists need at least noOfMaps entries.
            PlayerPrefs.SetInt("Map" + i, 1);
        }
        SetMaps();

        if (!GameDataManager.instance.isPremiumVersion)
        {
            GameDataManager.instance.numberOfAllowedPlays = 2;
        }
    }

    void SetMaps()
    {
        for (int i = 0; i < noOfMaps; i++)
        {
            if (PlayerPrefs.GetInt("Map" + i) == 1)
            {
                MapScroller.instance.mapScrollItems[i].GetComponent<SpriteRenderer>().sprite = unLockedMapSprites[i];
            }
            else
            {
                MapScroller.instance.mapScrollItems[i].GetComponent<SpriteRenderer>().sprite = lockedMapSprites[i];
            }
        }
    }
	
	public void EnableProgressbar ()
	{
		progressBar.SetActive(true);
		progressBarBG.SetActive(true);
	}
}
