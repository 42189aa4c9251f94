/*
 * On a new game, moves the player during Awake to its faction's start marker for the chosen start
 * sector; on a loaded game it skips placement and, in Start, calls the faction's load routine.
 * Start also begins the music fade-down in both cases. Setting UserPlayerSceneLoc keeps the player
 * where the scene placed it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartManager : MonoBehaviour {

    public GameObject Player;
    public bool UserPlayerSceneLoc;
    /// <summary>
    /// Indexed directly by StartSector, so sectors 3 to 5 use elements 3 to 5 and each list needs
    /// at least six entries.
    /// </summary>
    public List<GameObject> ConfederateSectorStartLocations = new List<GameObject>();
    public List<GameObject> UnionSectorStartLocations = new List<GameObject>();

    /// <summary>
    /// Start sectors other than 3, 4 and 5 leave the player at its scene position.
    /// </summary>
    void PlayerStartLocationSet()
    {
        if (!UserPlayerSceneLoc)
        {
            if (!GameManager.Instance.UnionFaction) 
            {
                if (GameManager.Instance.StartSector == 3)
                {
                    Player.transform.position = ConfederateSectorStartLocations[3].transform.position;
                    // Only the marker's yaw is copied, so the player stays upright even if the
                    // marker is tilted.
                    Player.transform.rotation = Quaternion.Euler(0, ConfederateSectorStartLocations[3].transform.eulerAngles.y,0);
                }
                else if (GameManager.Instance.StartSector == 4)
                {
                    Player.transform.position = ConfederateSectorStartLocations[4].transform.position;
                    Player.transform.rotation = Quaternion.Euler(0, ConfederateSectorStartLocations[4].transform.eulerAngles.y,0);
                }
                else if (GameManager.Instance.StartSector == 5)
                {
                    Player.transform.position = ConfederateSectorStartLocations[5].transform.position;
                    Player.transform.rotation = Quaternion.Euler(0, ConfederateSectorStartLocations[5].transform.eulerAngles.y,0);
                }
            }
            else
            {
                if (GameManager.Instance.StartSector == 3)
                {
                    Player.transform.position = UnionSectorStartLocations[3].transform.position;
                    Player.transform.rotation = Quaternion.Euler(0, UnionSectorStartLocations[3].transform.eulerAngles.y,0);
                }
                else if (GameManager.Instance.StartSector == 4)
                {
                    Player.transform.position = UnionSectorStartLocations[4].transform.position;
                    Player.transform.rotation = Quaternion.Euler(0, UnionSectorStartLocations[4].transform.eulerAngles.y, 0);
                }
                else if (GameManager.Instance.StartSector == 5)
                {
                    Player.transform.position = UnionSectorStartLocations[5].transform.position;
                    Player.transform.rotation = Quaternion.Euler(0, UnionSectorStartLocations[5].transform.eulerAngles.y, 0);
                }
            }
        }
    }

    void Awake ()
    {
        // Placement runs in Awake, before any Start in the scene, so other components' Start
        // methods see the player already at the start marker.
        if (!LoadManager.Instance.LoadingGame)
        { PlayerStartLocationSet(); }
    }

	// Use this for initialization
	void Start ()
    {
        // The coroutine is started by name on the music manager, so it runs on that component
        // rather than this one.
        MusicManager.Instance.StartCoroutine("VolumeFadeDown");
        if (LoadManager.Instance.LoadingGame)
        {
            if (!GameManager.Instance.UnionFaction)
            { LoadManager.Instance.LoadGameCSA(); }
            else { LoadManager.Instance.LoadGameUnion(); }
        }
    }
}
