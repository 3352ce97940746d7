/*
 * Each map item carries this loader. A click loads the scene named after the object, unless the
 * map's PlayerPrefs flag is 0 or a non-premium player has used up the allowed plays, in which case
 * MonetizationManager takes over and keeps this loader. LateUpdate then drives the progress bar
 * from the async load.
 */
using UnityEngine;

public class MapLoader : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnMouseUpAsButton()
    {
        if (PlayerPrefs.GetInt("Map" + MapScroller.instance.mapScrollItems.IndexOf(gameObject)) == 0)
        {
            print("Call BUY ITEM code here for Map" + MapScroller.instance.mapScrollItems.IndexOf(gameObject));
            return;
        }
        // The collider goes off before loading so further clicks can't start a second load.
        GetComponent<BoxCollider>().enabled = false;
        GameDataManager.instance.mapToLoad = this.gameObject.name;
        if (!GameDataManager.instance.isPremiumVersion && GameDataManager.instance.numberOfDeaths >= GameDataManager.instance.numberOfAllowedPlays)
        {
            MonetizationManager.instance.PlayManager();
            MonetizationManager.instance.mapLoaderInstance = this;
        }
        else
        {
            
        LoadSelectedLevel(GameDataManager.instance.mapToLoad);
        }
    }

    AsyncOperation ao2;

    public void LoadSelectedLevel(string levelName)
    {
        ao2 = Application.LoadLevelAsync(levelName);

        MainMenu.instance.EnableProgressbar();
        
    }
    void LateUpdate()
    {

        if (ao2 != null)
        {
            if (MainMenu.instance.progressBar != null)
            {
                // Load progress runs from 0 to 1 and sets the bar's width directly.
                MainMenu.instance.progressBar.transform.localScale = new Vector3(ao2.progress, 1, 1);
            }
            if (ao2.isDone)
            {
                // Nullify the object so that it doesn't come to this conditional again. 
                ao2 = null;
            }
        }
    }
}
