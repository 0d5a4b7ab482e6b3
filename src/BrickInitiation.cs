/*
 * Spawns one level layout prefab at the world origin, picked from the saved "level" preference,
 * and records in PlayerPrefs the next level to load and how many bricks the layout holds. Start
 * chooses a level_N method by name, and that method spawns its prefab, advances the saved level
 * and saves.
 */
using UnityEngine;

public class BrickInitiation : MonoBehaviour {
	public Transform level1, level2, level3, level4,level5,level6,level7,level8,level9;
	// Use this for initialization
	void Start () {
		// An unset key reads as 0, so a first run starts at level 1.
		if(PlayerPrefs.GetInt("level") == 0)
		{
			Invoke("level_1",0);
		}
		else
		{
			// The method name is built from the saved number; for example, a saved 4 invokes
			// level_4.
			Invoke("level_"+PlayerPrefs.GetInt("level"),0);
		}
	}
	void level_1(){
		Transform g = (Transform)Instantiate(level1,new Vector3(0,0,0),Quaternion.identity);
		// Stores the level to load next time, not the one just spawned.
		PlayerPrefs.SetInt("level",2);
		// Bricks are counted as the direct children of the spawned root.
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_2(){
		Transform g = (Transform)Instantiate(level2,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",3);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_3(){
		Transform g = (Transform)Instantiate(level3,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",4);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_4(){
		Transform g = (Transform)Instantiate(level4,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",5);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_5(){
		Transform g = (Transform)Instantiate(level5,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",6);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_6(){
		Transform g = (Transform)Instantiate(level6,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",7);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_7(){
		Transform g = (Transform)Instantiate(level7,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",8);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_8(){
		Transform g = (Transform)Instantiate(level8,new Vector3(0,0,0),Quaternion.identity);
		PlayerPrefs.SetInt("level",9);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}
	void level_9(){
		Transform g = (Transform)Instantiate(level9,new Vector3(0,0,0),Quaternion.identity);
		// After the last layout, the saved level wraps back to 1.
		PlayerPrefs.SetInt("level",1);
		PlayerPrefs.SetInt ("bricks",g.transform.childCount);
		PlayerPrefs.Save();
	}

}
