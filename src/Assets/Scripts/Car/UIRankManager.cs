/*
 * Creates and updates one rank marker per car. Start clears old markers and subscribes
 * Set_Rank_Data to UIInGame's OnRankUpdate. The first update clones the prefab once per car, keys
 * each clone by userId and tells it to follow its car relative to the local car; each clone is
 * activated after 3 seconds. Every update then gives each car's marker its place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using APP;

namespace TinyFrameWork
{
public class UIRankManager : MonoBehaviour {
    /// <summary>
    /// Singleton set in Awake, so the last component to wake is the one returned.
    /// </summary>
    static UIRankManager instance;

    public GameObject itemPre;

    UIInGame gameMenu;

    /// <summary>
    /// Keyed by userId; Add throws if two cars share an id.
    /// </summary>
    Dictionary<int, GameObject> ranks = new Dictionary<int, GameObject>();

    /// <summary>
    /// Zero means the markers have not been built yet; only Delete_All_Ranks resets it.
    /// </summary>
    int carcount;

	public static UIRankManager Instance 
	{
		get
		{
			return instance;
		}
	}

	void Awake () 
    {
        instance = this;
	}
	// Use this for initialization
	void Start () 
    {
        gameMenu = UIInGame.Instance;
        Delete_All_Ranks();
        gameMenu.OnRankUpdate += Set_Rank_Data;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void Clone_Ranks(CarAttri[] targets) 
    {
        // Stays null if no car matches myRacerID; with several matches the last one wins.
        Transform myTarget = null;
        for (int x = 0; x < targets.Length; x++)
        {
            if (targets[x].userId == InGameCtrl.Instance.myRacerID)
            {
                myTarget = targets[x].carObj.transform;
            }
        }

        for (int i = 0; i < targets.Length; i++) 
        {
            GameObject obj = Instantiate(itemPre) as GameObject;
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = "target_" + targets[i].userId;
            ranks.Add(targets[i].userId, obj);
            obj.GetComponent<UITargetFollower>().Set_Target(targets[i].carObj.transform, myTarget);
            // Each clone is set active only after the 3-second wait.
            StartCoroutine(RankItemActive(obj));
        }
    }

    IEnumerator RankItemActive(GameObject o) 
    {
        yield return new WaitForSeconds(3);
        o.SetActive(true);
    }

    void Set_Rank_Data(CarAttri[] cars, int myRank) 
    {
        // Clones are built only on the first update, so cars added in later updates get no marker.
        if (carcount == 0)
        {
            carcount = cars.Length;
            Clone_Ranks(cars);
        }

        for (int i = 0; i < cars.Length; i++) 
        {
            if (ranks.ContainsKey(cars[i].userId)) 
            {
                // The array is read back to front: with 4 cars, index 0 gets place 3 (sprite "_4")
                // and index 3 gets place 0 (sprite "_1"). Cars without a marker are skipped.
                ranks[cars[i].userId].GetComponent<UIRank>().Set_Rank_Data(cars.Length - i - 1, myRank, cars[i]);
            }
        }
    }

    void Delete_All_Ranks() 
    {
        foreach (KeyValuePair<int, GameObject> item in ranks) 
        {
            DestroyObject(item.Value);
        }

        carcount = 0;
        ranks.Clear();
    }
}
}
