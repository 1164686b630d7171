/*
 * Keeps one shared LevelManager that spawns the player, tracks coins and score for the UI, and
 * places platforms ahead of the player. Platforms are pooled: Start builds inactive roof and road
 * instances under this object, and LoadNextPlatform reuses them at the position it is given.
 * LoadNextPlatform picks a random one from the current group, avoiding the last two picks.
 * ChangePlatform runs on a timer, flips the group, and makes the next load place one fixed
 * starting platform. Power-up methods toggle flags and claim a free progress bar from a pool of
 * five.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//this class responsibility is to load Platform Scene when new level loaded
// maintain and load level UI when new score occured
// switch between roof and road platforms over time
// manage the power-ups and their progress bars

public class LevelManager : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake to the first LevelManager created; other scripts reach Score and Player through
	/// it.
	/// </summary>
	public static LevelManager Instance;
	

	//variables to hold Data
	[HideInInspector]public int Level;
	[HideInInspector]public int CoinCollectedInLevel;
	[HideInInspector]public int Score;


	//UI
	public GameObject HandleUI;
	public GUIText CoinText;
	public GUIText ScoreText;
	public GUIText DistanceText;
	public Animator CanvasAnimator;

	//Player
	public GameObject PlayerPrefab;
	public Transform playerSpawnPos;
	[HideInInspector] public GameObject Player;

	//Powerup icon
	public Texture MagnetPowerIcon;
	public Texture MageCoinIcon;
	public Texture Coin2xIcon;


	//ProgressBar

	public GameObject ProgressBarPrefab;


	//First platform to load at the beginning
	public GameObject FirstPlatformPrefab;
	public GameObject FirstRoofPlatformPrefab;

	public GameObject FirstRoadPlatformPrefab;
	//list of platform prefab to Load
	public List<GameObject> RoofPlatformsPrefab;
	public List<GameObject> RoadPlatformsPrefab;


	private GameObject[] ProgressBar;
	// some controlling variables
	[HideInInspector] public bool IsGamePaused;
	[HideInInspector] public bool IsPlayerDead;
	
	
	//variable to control the platform change

	private List<GameObject> Platforms;
	private GameObject FirstRoofP;
	private GameObject FirstRoadP;

	//The progress bar of corresponding powers
	private GameObject MagnetPBar;
	private GameObject CoinPBar;
	private GameObject JetPBar;

	
	
	[HideInInspector] public bool IsMagnetPower;
	[HideInInspector] public bool IsCoin2xPower;
	[HideInInspector] public bool SpeedBoostPower;


	
	[HideInInspector] public int CurrentCoinValue=1;
	private int [] PreviousPlatform = new int[2];

	
	private bool OnRoof;
	private bool IsFirstRoof;
	private bool IsFirstRoad;
	private int setDisCounter;
	private int count;





	void Awake()
	{
	

		
		
		
		// A second instance only logs an error and leaves Instance on the first, but the rest of
		// its Awake still runs.
		if(Instance != null)
		{
			Debug.LogError("Multiple instances of LevelManager!");
		}
		else
		{
			Instance=this;
		}
	
		

		
		// Spawned in Awake, which Unity runs before any Start, so Player already exists when other
		// scripts' Start methods run.
		Player=(GameObject)Instantiate(PlayerPrefab,playerSpawnPos.position,PlayerPrefab.transform.rotation);
		Instantiate(FirstPlatformPrefab);


		CoinCollectedInLevel=0;
		Score=0;
		// Starts at 3; SetPlatform overwrites it with a random 1 to 3 on each pooled placement.
		Level=3;

		// The first random picks therefore come from the roof group until ChangePlatform first
		// fires.
		OnRoof=true;
		IsFirstRoad=false;
		IsFirstRoof=false;

		


		
	}

	
	void Start()
	{
		
        // Roof instances take indices 0 to RoofCount-1 and road instances follow, so with 4 roof
        // and 3 road prefabs, road platforms sit at 4 to 6; LoadNextPlatform's index ranges depend
        // on this order.
        Platforms =new List<GameObject>();
        
        for (int i=0; i< RoofPlatformsPrefab.Count; i++)
		{

			GameObject Platform=Instantiate(RoofPlatformsPrefab[i]);
			Platforms.Add(Platform);
			Platform.transform.parent=gameObject.transform;
			
			
			Platform.SetActive(false);
		}
		
		for (int i=0; i<RoadPlatformsPrefab.Count; i++)
		{
			
			GameObject Platform=Instantiate(RoadPlatformsPrefab[i]);
			Platforms.Add(Platform);
			
			Platform.transform.parent=gameObject.transform;
			
			
			Platform.SetActive(false);
		}

		FirstRoadP = Instantiate (FirstRoadPlatformPrefab);
		FirstRoadP.SetActive (false);

		FirstRoofP = Instantiate(FirstRoofPlatformPrefab);
		FirstRoofP.SetActive(false);
		// The pool is fixed at five, so PBar returns null once all five bars are active.
		ProgressBar = new GameObject[5];

		for (int i =0; i < ProgressBar.Length; i ++) {
			ProgressBar [i] = Instantiate (ProgressBarPrefab);
			ProgressBar[i].SetActive(false);

		}

		// First flip after 50 seconds, then every 100 seconds.
		InvokeRepeating("ChangePlatform",50,100);
	
	}

    /// <summary>
    /// Shows the current CoinCollectedInLevel.
    /// </summary>
    public void SetCoin(int i) {
		CoinText.text=""+CoinCollectedInLevel;
    }

	public int SetScore()
	{
		// Whole units travelled along x, truncated toward zero: player at 57.8 with spawn at 10
		// gives 47.
		Score=(int)(Player.transform.position.x - playerSpawnPos.position.x);

		ScoreText.text=""+Score;
		int dis=20;
        // Updates the distance text on a multiple of 20 from 20 up, only if the previous call did
        // not. At 40 on three calls in a row, the first updates, the second resets the counter,
        // and the third updates again.
        if(setDisCounter==0 && Score>=dis&& Score%dis==0)
        {
            DistanceText.text=ScoreText.text;
            setDisCounter++;
        }
        else
        {
            setDisCounter=0;
        }
        return Score;
    }

	/// <summary>
	/// Flips between the groups and sets the flag that makes the next LoadNextPlatform place a
	/// fixed platform instead of a random one.
	/// </summary>
	void ChangePlatform(){

		if (OnRoof) {
			
			OnRoof=false;
			IsFirstRoad=true;
		} else {
			
			OnRoof=true;
			IsFirstRoof=true;
		}

		Debug.LogError ("?????????????????????    CHANGE");

	}

	public void LoadNextPlatform(Vector3 pos)
	{
		
		if (OnRoof) {

			if (IsFirstRoof) {

				FirstRoadP.SetActive(true);
				FirstRoadP.transform.position=pos;
				IsFirstRoof=false;

			} else {

				// Random.Range excludes its upper bound, so this yields only roof indices. The
				// retry loop ends only when that range holds an index different from both
				// remembered entries, which both start at 0.
				int curplatformIndex= Random.Range(0,Platforms.Count-RoadPlatformsPrefab.Count);

				while(IsPlatformPresent(curplatformIndex))
				{

					
					curplatformIndex=Random.Range(0,Platforms.Count-RoadPlatformsPrefab.Count);
					
					
				}
				// Recorded before placement, so the next pick in either group avoids it.
				SetPrevious(curplatformIndex);
				SetPlatform(pos,curplatformIndex,0,Platforms.Count - RoadPlatformsPrefab.Count);

			}

		} else {

			if (IsFirstRoad) {

				FirstRoofP.SetActive(true);
				FirstRoofP.transform.position=pos;
				IsFirstRoad=false;

			}else {


				// Road indices only: RoofCount up to Platforms.Count-1.
				int curplatformIndex= Random.Range(RoofPlatformsPrefab.Count,Platforms.Count);
				
				while(IsPlatformPresent(curplatformIndex))
				{
					
					
					
					
					curplatformIndex=Random.Range(RoofPlatformsPrefab.Count,Platforms.Count);
					
					
				}
				
				SetPrevious(curplatformIndex);
				SetPlatform(pos,curplatformIndex,RoofPlatformsPrefab.Count,Platforms.Count);
			}
				
				
			
		}



	
	

		Debug.Log ("///////////     Platform Loading Done"+count);
	}
	/// <summary>
	/// Activates only Platforms[index], and only if index lies in [startrange, endrange). Its
	/// PlatformManager then gets a new obstacle level and rebuilds its obstacles.
	/// </summary>
	void SetPlatform(Vector3 pos, int index,int startrange, int endrange)
	{

		
		for(int i=startrange ; i<endrange ; i ++)
		{
			
			if(index==i)
			{
				Platforms[i].SetActive(true);
				
				Platforms[i].transform.position=pos;
				
				// 1 to 3 inclusive, since the integer upper bound is excluded.
				Level=Random.Range(1,4);
				
				
				Platforms[i].GetComponentInChildren<PlatformManager>().ObsLevelActive=Level;
				Platforms[i].GetComponentInChildren<PlatformManager>().CreateObs();
				
				
				count++;
			}
			
		}

	}
	
	// Check that particular platform is not one of the two previous platforms
	bool IsPlatformPresent(int index)
	{
		// Compares against the two most recent picks.
		for(int i=0 ; i<PreviousPlatform.Length ; i++)
		{
			
			if(index==PreviousPlatform[i])
			{
				return true;
			}
			
		}
		return false;
	}
	
	
	void SetPrevious(int index)
	{
		
		// Keeps the last two picks: {5,2} with index 3 becomes {3,5}.
		PreviousPlatform[1]=PreviousPlatform[0];
		PreviousPlatform[0]=index;
		
	}

	public void LoadLevl()
	{
		// Reloads the scene at build index 0, which restarts all state held here.
		Application.LoadLevel(0);
	}
	public void MagnetPowerActivated()
	{
		// The first activation claims a bar. A repeat while active only resets the same bar's
		// timer, so there is never a second magnet bar.
		if(!IsMagnetPower)
		{

			Debug.Log("MagnetActivated ");
			IsMagnetPower=true;
			MagnetPBar=PBar();
			
			MagnetPBar.GetComponent<PowerBar>().Reset(PowerBar.Power.Magnet,GameManager.GetInstance().MagnetPowerDuration,MagnetPowerIcon);
		}
		else
		{
			
			MagnetPBar.GetComponent<PowerBar>().Reset(PowerBar.Power.Magnet,GameManager.GetInstance().MagnetPowerDuration,MagnetPowerIcon);
		}
		
		
	}
	
	
	public void MagnetPowerDeactivated()
	{
		if(IsMagnetPower)
		{
			IsMagnetPower=false;
			// Also clears isPowerActive on the object tagged Power.
			GameObject.FindGameObjectWithTag("Power").GetComponent<PowerManager>().isPowerActive=false;
			Debug.Log("MagnetDeactivated ");
		}
	}


	
	public void CoinValuePowerActivated()
	{
		if(!IsCoin2xPower)
		{
			
			Debug.Log("CoinActivated ");
			IsCoin2xPower=true;
			CoinPBar=PBar();
			
			CoinPBar.GetComponent<PowerBar>().Reset(PowerBar.Power.CoinValue,GameManager.GetInstance().CoinValueDuration,Coin2xIcon);
		}
		else
		{
			
			CoinPBar.GetComponent<PowerBar>().Reset(PowerBar.Power.CoinValue,GameManager.GetInstance().CoinValueDuration,Coin2xIcon);
		}
	}
	
	
	public void CoinValuePowerDeactivated()
	{
		if(IsCoin2xPower)
		{
			// Coin value returns to 1 when the doubler ends.
			CurrentCoinValue=1;
			IsCoin2xPower=false;
			GameObject.FindGameObjectWithTag("Power").GetComponent<PowerManager>().isPowerActive=false;
			
			Debug.Log("CoinDeactivated ");
		}
	}

	/// <summary>
	/// Speed boost only sets a flag and takes no progress bar.
	/// </summary>
	public void SpeedBoostPowerActivated()
	{
		if(!SpeedBoostPower)
		{
			SpeedBoostPower=true;
			
			
			Debug.Log("SpeedBoostActivated ");
		}
	}
	/// <summary>
	/// Speeds the boost power deactivated.
	/// </summary>
	public void SpeedBoostPowerDeactivated()
	{
		if(SpeedBoostPower)
		{
			SpeedBoostPower=false;
			
			Debug.Log("SpeedBoostDeactivated ");
			GameObject.FindGameObjectWithTag("Power").GetComponent<PowerManager>().isPowerActive=false;
			
		}
	}

	/// <summary>
	/// Progress the bar.
	/// </summary>
	/// <returns>The bar.</returns>
	GameObject PBar()
	{

		// Returns the first inactive bar, stacked downward by 0.06 per slot, so slot 2 sits at y
		// 0.73.
		for(int i =0; i<ProgressBar.Length;i++)
		{
			if(!ProgressBar[i].activeInHierarchy)
			{
				ProgressBar[i].SetActive(true);
				ProgressBar[i].transform.position=new Vector3(0.03f,0.85f-0.06f*i,1);
				ProgressBar[i].transform.localScale=new Vector3(0.1f,0.1f,1f);
				return ProgressBar[i];
			}

		}
		return null;
	}
}
