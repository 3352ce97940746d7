/*
 * Keeps pools of bomb, speed and add-units pickups. CreatePowerUpList writes fixed counts to
 * PlayerPrefs and instantiates that many copies of each prefab in advance, holding them in lists.
 * A player bomb becomes a drag target that Update moves to the cursor's ground hit until
 * ConsumePowerUp detonates it; an AI bomb goes straight to a MainGame position. Each use takes
 * index 0 of its pool, runs the explosion one second later through Yielder, and lowers the stored
 * count. Speed and add-units pickups are dropped between two bases and moved away again after a
 * delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PowerupManager : MonoBehaviour
{
	

	/// <summary>
	/// Assigned in Awake so other scripts can reach the manager; if two instances exist, the last
	/// to wake replaces the first.
	/// </summary>
	public static PowerupManager instance;
	public GameObject bomb;     //the explosive bomb
	public GameObject   speedPrefab; // used for speed or units powerup
    /// <summary>
    /// While true, Update moves the dragable object every frame; BombManager sets it to true and
    /// this class never sets it back.
    /// </summary>
    public bool isDragable;     //for bomb
    private GameObject  dragable;   //for bomb
    /// <summary>
    /// Scales the hit point's x and z: at 1 the object sits over the hit, at 2 a hit at x = 5
    /// places it at x = 10.
    /// </summary>
    public float mouseSensitivity = 1.0f;

    private Ray ray;
    private RaycastHit hit;
    private Vector3 worldPosition;

	/// <summary>
	/// Pools filled by CreatePowerUpList; each use removes index 0, so a pool only shrinks until
	/// the lists are rebuilt.
	/// </summary>
	private List<GameObject> bombsList = new List<GameObject>();
	private List<GameObject> aiBombsList = new List<GameObject>();
	private List<GameObject> speedsList = new List<GameObject>();
	private List<GameObject> addUnitsList = new List<GameObject>();

	private int aiBombPowerupCount;
    private int bombPowerupCount;
    private int addUnitsPowerupCount;
    private int speedPowerupCount;

	/// <summary>
	/// Holds the running camera shake so ExplodeBomb can finish it before starting another.
	/// </summary>
	private Tweener camerShake;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
       
	}

	//Create the actual powerUps but do not show
	public void CreatePowerUpList()
	{
        // These fixed values replace whatever was stored before, on every call.
        PlayerPrefs.SetInt("Powerup-Bomb", 5);
        PlayerPrefs.SetInt("aiPowerup-Bomb", 50);
        PlayerPrefs.SetInt("Powerup-Speed", 10);
        PlayerPrefs.SetInt("Powerup-AddUnits", 10);

		//Speed Power Up
		print("MainGame Calling to create PowerupList");
        speedsList.Clear();
        speedPowerupCount = PlayerPrefs.GetInt("Powerup-Speed");
        for (int i = 0; i < speedPowerupCount; i++)
        {
            // Copies spawn at the prefab's own position; speed copies get zero rotation, while
            // add-units copies keep the prefab's rotation.
            GameObject tempSpeed = Instantiate(speedPrefab, speedPrefab.transform.position, Quaternion.Euler(Vector3.zero)) as GameObject;
            tempSpeed.name = "Speed" + i;
            speedsList.Add(tempSpeed);
        }

		//Add Units Power Up
        addUnitsList.Clear();
        addUnitsPowerupCount = PlayerPrefs.GetInt("Powerup-AddUnits");
        for (int i = 0; i < addUnitsPowerupCount; i++)
        {
            GameObject tempSpeed = Instantiate(speedPrefab, speedPrefab.transform.position, speedPrefab.transform.rotation) as GameObject;
            tempSpeed.name = "AddUnits" + i;
            // Both pools come from speedPrefab; only this pool gets the AddUnits name and tag.
            tempSpeed.tag = "AddUnits";
            addUnitsList.Add(tempSpeed);
        }

		//Player Bombs
        bombsList.Clear();
        
        bombPowerupCount = PlayerPrefs.GetInt("Powerup-Bomb");
        for (int i = 0; i < bombPowerupCount; i++)
        {
            GameObject tempBomb = Instantiate(bomb, bomb.transform.position, bomb.transform.rotation) as GameObject;
            tempBomb.name = "Bomb" + i;
           
            bombsList.Add(tempBomb);
        }

		//AI Bombs
        aiBombsList.Clear();
        aiBombPowerupCount = PlayerPrefs.GetInt("aiPowerup-Bomb");
        for (int i = 0; i < aiBombPowerupCount; i++)
        {
            GameObject tempBomb = Instantiate(bomb, bomb.transform.position, bomb.transform.rotation) as GameObject;
            tempBomb.name = "AIBomb" + i;

            aiBombsList.Add(tempBomb);
        }
	
	}
	
	void Update ()
	{

		if (isDragable)
		{
			// Casts up to 2000 units from the main camera through the cursor; only a hit on an
			// object tagged Ground moves the bomb.
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 2000f))
			{

				if (hit.collider.gameObject.tag == "Ground")
				{
					worldPosition = hit.point;
					// The height is fixed at -39 whatever the hit's y, so the bomb slides along a
					// flat plane.
					dragable.transform.position = new Vector3(worldPosition.x * mouseSensitivity, -39.0f, worldPosition.z * mouseSensitivity);
				}
			}
		}
	}


	//Bombs available and Trigger bomb
	public void BombManager(string powerUp, bool isAI = false)
	{
        // The AI path detonates at once through ConsumePowerUp; the player path only takes the
        // first bomb for dragging, and a later ConsumePowerUp call sets it off.
        if (isAI)
        {
			if (aiBombsList != null)
			{
				if (aiBombsList.Count > 0)
				{
					
					ConsumePowerUp("aiPowerup-Bomb", true);
				}
				else
				{
					Debug.Log("No Power-up Found for AI: " + aiBombsList.Count);
				}
			}
        }
        else
        {

			// The player check reads bombPowerupCount, while the AI check reads the list size.
			if (bombPowerupCount > 0)
			{
				dragable = bombsList[0];
			}
			else 
			{
				Debug.Log("No Power-up Found for Player");
				return;
			}
            
           
            
            isDragable = true;
        }
	}

	//Trigger bomb
	public void ConsumePowerUp(string powerUpName, bool isAI = false)
	{
        if (isAI)
        {
            // Takes the oldest AI bomb; BombManager checks that the list is not empty before
            // calling this.
            GameObject temp = aiBombsList[0];
			print("temp Go: " + temp + "aiBombslist: " + aiBombsList.Count);
            aiBombsList.RemoveAt(0);
			// Only the AI bomb is moved here; a player bomb explodes wherever dragging left it.
			temp.transform.position = MainGame.instance.aisBombPosition;
			temp.GetComponent<AudioSource>().Play();
			// The sound starts now and the explosion follows one second later; temp is captured,
			// so each delayed call explodes its own bomb.
			StartCoroutine(Yielder.instance.ExecuteAfterYield(1.0f, () =>
			{
				ExplodeBomb(temp);
			}));
            // The count drops at once, before the explosion.
            ReducePowerUP("aiPowerup-Bomb", 1);
        }
        else
        {
     

            if (bombsList.Count > 0)
            {
                GameObject temp = bombsList[0];

                bombsList.RemoveAt(0);
				temp.GetComponent<AudioSource>().Play();
				StartCoroutine(Yielder.instance.ExecuteAfterYield(1.0f, () =>
				{
					ExplodeBomb(temp);
				}));
                ReducePowerUP("Powerup-Bomb", 1);
            }
        }

	}

    /// <summary>
    /// The computer's key lowers aiBombPowerupCount; any other name lowers bombPowerupCount, which
    /// is written under that key and shown on the bomb label.
    /// </summary>
    public void ReducePowerUP(string powerUpName, int reduceBy)
    {
		if (powerUpName == "aiPowerup-Bomb")
		{
			aiBombPowerupCount = aiBombPowerupCount - reduceBy;
			PlayerPrefs.SetInt(powerUpName, aiBombPowerupCount);
			return;
		}
		// A player count already at 0 stays unchanged; e.g. 1 - 1 gives 0, and later calls then
		// return.
		if (bombPowerupCount > 0)
		{
			bombPowerupCount = bombPowerupCount - reduceBy;
			PlayerPrefs.SetInt(powerUpName, bombPowerupCount);
			// The label shows the bare number, e.g. "4".
			MainGame.instance.bombText.text = string.Empty + bombPowerupCount;
		}
		else
		{
			return;
		}
    }

	//Blast off every unit near the bomb, then reset the bomb
	public void ExplodeBomb(GameObject thisBomb)
	{


		// Completes any shake still running, putting the camera back, so two shakes do not stack.
		if (camerShake != null)
		{
			camerShake.Kill(true);
		}
		// A half-second shake of strength 1, vibrato 500 and randomness 1, without snapping.
		camerShake = Camera.main.transform.DOShakePosition(0.5f, 1.0f, 500, 1.0f, false);


		// Debug.DrawLine is visible only in the Scene view; gameplay does not use it.
		Debug.DrawLine(thisBomb.transform.position, thisBomb.transform.position + new Vector3(thisBomb.transform.position.x * 10.0f, 30.0f, thisBomb.transform.position.z * 10.0f));
		// Every collider within 10 units of the bomb's centre is gathered; only those tagged Unit
		// are thrown.
		Collider[] affectedGoColliders = Physics.OverlapSphere(thisBomb.transform.position, 10.0f);
		for (int i = 0; i < affectedGoColliders.Length; i++)
		{
			if (affectedGoColliders[i].gameObject.tag == "Unit")
			{
				// Turning off LookAt and killing the move tween without completing it leaves the
				// unit where it stands, so physics takes over from that point.
				affectedGoColliders[i].gameObject.GetComponent<LookAt>().enabled = false;
				affectedGoColliders[i].gameObject.GetComponent<Unit>().moveTweener.Kill(false);

				// A unit that an earlier bomb threw keeps the Rigidbody it was given.
				Rigidbody rgb = affectedGoColliders[i].gameObject.GetComponent<Rigidbody>();
				if (rgb == null)
				{
					rgb = affectedGoColliders[i].gameObject.AddComponent<Rigidbody>();
				}
				AddForceToUnit(rgb);
				// When the last unit of a transfer is thrown, its target base is unlocked.
				if (affectedGoColliders[i].GetComponent<Unit>().iAmLastUnit)
				{
					affectedGoColliders[i].GetComponent<Unit>().newBase.UnlockBase();
				}
			}
		}
		// Swaps the child objects found by these exact names: the explosion is shown and the bomb
		// model is hidden.
		thisBomb.transform.Find("Explosion").gameObject.SetActive(true);
		thisBomb.transform.Find("Bomb").gameObject.SetActive(false);
		// The bomb is reset after 2 s, and hit units are deactivated after 5 s, which leaves them
		// time to fly.
		StartCoroutine(Yielder.instance.ExecuteAfterYield(2.0f, () =>
		{
			ResetBomb(thisBomb);
		}));
		StartCoroutine(Yielder.instance.ExecuteAfterYield(5.0f, () =>
		{
			for (int i = 0; i < affectedGoColliders.Length; i++)
			{
				if (affectedGoColliders[i].gameObject.tag == "Unit")
				{
					// Unity reports a destroyed object as equal to null, which this check catches.
					if (affectedGoColliders[i] != null)
					{
						affectedGoColliders[i].gameObject.GetComponent<Unit>().DeactivateUnit();
					}
				}
			}
		}));
	}

	//Add Force
	void AddForceToUnit(Rigidbody rgb)
	{
		if (rgb.gameObject != null)
		{
			// The int overload of Random.Range excludes its maximum, so each size is 250 to 490 in
			// steps of 10, and Range(0, 2) gives the sign even odds; e.g. 30 with sign 1 gives
			// -300. The y force always points up.
			float xForce = UnityEngine.Random.Range(25, 50) * (UnityEngine.Random.Range(0, 2) == 1 ? -1 : 1) * 10;
			float zForce = UnityEngine.Random.Range(25, 50) * (UnityEngine.Random.Range(0, 2) == 1 ? -1 : 1) * 10;
			float yForce = UnityEngine.Random.Range(25, 50) * 10;

			// The push lands 0.1 s later; the drag values set below are already in place by then.
			StartCoroutine(Yielder.instance.ExecuteAfterYield(0.1f, () =>
			{
				rgb.AddForce(new Vector3(xForce, yForce, zForce));
			}));

			rgb.angularDrag = 1.0f;
			rgb.drag = 1.0f;
		}
	}

	//Reset Bomb For next elimination
	public void ResetBomb(GameObject thisBomb)
	{
		if (thisBomb == null)
		{
			return;
		}
		// Moves the bomb far out of play instead of destroying it, and restores its unexploded
		// look.
		thisBomb.transform.position = new Vector3(2000.0f, 2000.0f, 2000.0f);
		thisBomb.transform.Find("Explosion").gameObject.SetActive(false);
		thisBomb.transform.Find("Bomb").gameObject.SetActive(true);

	}


	/// <summary>
	/// Drops the next pooled pickup from height 25 at the point MainGame.FindMidPositionOfBases
	/// returns for the two bases with 4, then parks it again after 7 s.
	/// </summary>
	public void SpeedManager(Base oldBase, Base newBase)
	{
		if (speedsList.Count <= 0)
		{
			Debug.Log("Speed Powerup list empty");
			return;
		}

		Vector3 midPosition = Vector3.zero;
		GameObject temp = speedsList[0];

        speedsList.RemoveAt(0);
		midPosition = MainGame.instance.FindMidPositionOfBases(oldBase, newBase, 4);
		midPosition = new Vector3(midPosition.x, 25.0f, midPosition.z);
		temp.transform.position = midPosition;
		temp.GetComponent<FallingGOHandler>().ActivatePhysicsComponents();
		StartCoroutine(Yielder.instance.ExecuteAfterYield(7.0f, () =>
		{
			ResetSpeedGameObjects(temp);
		}));
	}

	/// <summary>
	/// Shared by speed and add-units pickups: turns physics off, moves the pickup to (1000, 0, 0)
	/// and turns its BoxCollider back on.
	/// </summary>
	void ResetSpeedGameObjects(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		
		go.GetComponent<FallingGOHandler>().DeActivatePhysicsComponents();
		go.transform.position = new Vector3(1000.0f, 0.0f, 0.0f);
		go.GetComponent<BoxCollider>().enabled = true;

	}

	public void AddUnitsManager(Base oldBase, Base newBase)
	{
		// The gate reads the stored PlayerPrefs count rather than the list, then saves the count
		// minus one.
		int tempAddUnitPowerup = PlayerPrefs.GetInt("Powerup-AddUnits");
		if (tempAddUnitPowerup <= 0)
		{
			Debug.Log("No more Add-Units Powerup");
			return;
		}
		tempAddUnitPowerup--;
		PlayerPrefs.SetInt("Powerup-AddUnits", tempAddUnitPowerup);

		Vector3 midPosition = Vector3.zero;
		GameObject temp = addUnitsList[0];

		addUnitsList.RemoveAt(0);
		midPosition = MainGame.instance.FindMidPositionOfBases(oldBase, newBase, 4);
		midPosition = new Vector3(midPosition.x, 25.0f, midPosition.z);
		temp.transform.position = midPosition;
		temp.GetComponent<FallingGOHandler>().ActivatePhysicsComponents();
		// Add-units pickups stay for 10 s, against 7 s for speed.
		StartCoroutine(Yielder.instance.ExecuteAfterYield(10.0f, () =>
		{
			ResetSpeedGameObjects(temp);
		}));
	}

	/// <summary>
	/// Takes five unused units from MainGame, gives them mTeam and its mesh, starts them at the
	/// pickup and sends them to newBase with delays of 0, 0.1, 0.2, 0.3 and 0.4 s. Only the fifth
	/// (i = 4) is marked last, which ExplodeBomb uses to unlock the base.
	/// </summary>
	public void AddUnits(Team mTeam, GameObject newBase, GameObject powerupPos)
	{
		bool isLastUnit = false;
		for (int i = 0; i < 5; i++)
		{
			Unit tempUnit = MainGame.instance.GetUnusedUnit();
			tempUnit.isUsed = true;
			tempUnit.UnitTeam = mTeam;
			tempUnit.ChangeMesh(mTeam);
			tempUnit.gameObject.transform.position = powerupPos.transform.position;
			if (i >= 4)
			{
				isLastUnit = true;
			}
			tempUnit.MoveToNewBase(powerupPos, newBase, i * 0.1f, isLastUnit);
		}
	}
}
