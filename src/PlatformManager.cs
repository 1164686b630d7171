using UnityEngine;
using System.Collections.Generic;

public class PlatformManager : MonoBehaviour {

	//platform to generate
	public List<GameObject> ObsLevel_1;
	public List<GameObject> ObsLevel_2;
	public List<GameObject> ObsLevel_3;

	//this is the obs level activate for this platform
	public int ObsLevelActive;


	Transform Entry;
	Transform Exit;

	int previousObs;
	// Use this for initialization
	void Start () {

		// Children are looked up by exact name; the exit transform is where the next platform is
		// placed.
		Entry=transform.FindChild("PlatformEnter");


		Exit=transform.FindChild("PlatformExit");
	
	}

	/// <summary>
	/// player entered.
	/// if player enter platform then call new platform function
	/// call bazuka and ball functions if platform is level 3
	/// </summary>
	public void PlayerEntered()
	{
		// The next platform is loaded as soon as the player enters, at this platform's exit
		// position.
		LevelManager.Instance.LoadNextPlatform(Exit.position);

		if(ObsLevelActive == 3)
		{
            if(ObsLevel_3.Count>0)
            {
			    // previousObs is the obstacle chosen by the last GenerateObs. It stays 0 when the
			    // list held a single obstacle.
			    BazukaLancher[] launchers = ObsLevel_3[previousObs].GetComponentsInChildren<BazukaLancher>();

			    if(launchers.Length>0)
			    {
				    foreach(BazukaLancher launcher in launchers)
				    {
					    launcher.ActivateBazuka();
				    }
			    }
			    CreateRollingBall[] balls=ObsLevel_3[previousObs].GetComponentsInChildren<CreateRollingBall>();
			
			    if(balls.Length>0)
			    {
				    foreach(CreateRollingBall ball in balls)
				    {
					    ball.ActivateBall();
				    }
			    }
            }
		}
	}

	/// <summary>
	/// player exit the platform
	/// </summary>
	public void PlayerExit()
	{
		DeactivatePlatform();
	}
	/// <summary>
	/// deactivate the platform
	/// </summary>
	public void DeactivatePlatform()
	{
		Debug.Log("Platform Deactivated "+gameObject.name);
		// Deactivation waits 2 seconds, so the platform stays in the scene briefly after the
		// player reaches the exit.
		Invoke("deactivategameobject",2f);
		
	}
    void deactivategameobject (){
        gameObject.SetActive(false);

        }

	/// <summary>
	/// Deactivates all obstacle
	/// </summary>
	void DeactivateObs()
	{
		// Null entries are skipped so that destroyed or unassigned obstacles do not throw.
		for(int i =0 ; i <ObsLevel_1.Count ; i ++)
		{
			if(ObsLevel_1[i]!=null)
			{
				ObsLevel_1[i].SetActive(false);
			}
		}

		for(int i =0 ; i <ObsLevel_2.Count ; i ++)
		{
			if(ObsLevel_2[i]!=null)
			{
				ObsLevel_2[i].SetActive(false);
			}
		}

		for(int i =0 ; i <ObsLevel_3.Count ; i ++)
		{
			if(ObsLevel_3[i]!=null)
			{
				ObsLevel_3[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Creates the obstacle
	/// </summary>
	public void CreateObs()
	{
		//first deactivate all obs
		DeactivateObs();


		//according to active obs level select obstacle list
		if(ObsLevelActive==1)
		{
			// Any ObsLevelActive other than 1, 2 or 3 leaves every obstacle off.
			GenerateObs(ObsLevel_1);
		}
		else if(ObsLevelActive==2)
		{
			GenerateObs(ObsLevel_2);
		}
		else if(ObsLevelActive==3)
		{
			GenerateObs(ObsLevel_3);
		}
	}

	void GenerateObs(List<GameObject> obstacles)
	{

		if(obstacles !=null && obstacles.Count!=0)
		{
			//if there is no choice , just one child activate it
			if(obstacles.Count==1)
			{

				// The single-obstacle case skips the re-roll below, which could never pick a
				// different index.
				obstacles[0].SetActive(true);
				
				//also spawn coins on it
				SpawnCoin[] spawners = obstacles[0].GetComponentsInChildren<SpawnCoin>();
				
				if(spawners!=null && spawners.Length>0)
				{
					for(int j =0; j<spawners.Length;j++)
					{
						spawners[j].CreateCoins();
					}
				}
				
			}
			else 
			{
				//random number according to generated obs list according to level

				int random =Random.Range(0,obstacles.Count);
				// Avoids repeating the previous obstacle. With two or more entries the loop always
				// ends eventually.
				while(random == previousObs){
					
					random = Random.Range(0,obstacles.Count);
					
				}
				previousObs=random;
				
				for(int i =0; i<obstacles.Count ; i++)
				{
					if(i==random)
					{
						//enable the selected obstacle
						obstacles[i].SetActive(true);
						//take count of spawncoin object get all the SpawnCoin obj
						SpawnCoin[] spawners = obstacles[i].GetComponentsInChildren<SpawnCoin>();
						
						if(spawners!=null && spawners.Length>0)
						{
							for(int j =0; j<spawners.Length;j++)
							{
								spawners[j].CreateCoins();
							}
						}
					}
					else
					{
						obstacles[i].SetActive(false);
					}
					
				}
			}
			
		}
		
	}





}
