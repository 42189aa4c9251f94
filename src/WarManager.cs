/*
 * Holds shared war state as public fields on a singleton: the active sector, force counts, morale
 * and food per side, commander names, ranks and objects, and per-sector and per-division lists. It
 * computes nothing and only sets Instance in Awake. Other scripts read and write the fields, as
 * UnionStrategyManager does with ActiveSector.
 */
using UnityEngine;

public class WarManager : MonoBehaviour
{
  public static WarManager Instance;

  public int ConfederateForceCount;
  public int UnionForceCount;

  /// <summary>
  /// UnionStrategyManager acts only on values 1 to 5 and chooses its stronghold and camp lists by
  /// this number.
  /// </summary>
  public int ActiveSector;

  /// <summary>
  /// No range or clamp is applied to morale or food here, so any float is kept as written.
  /// </summary>
  public float ConfederateMorale;
  public float UnionMorale;

  public float ConfederateFoodRes;
  public float UnionFoodRes;

  public string ConfederateArmyName; 
  public string ConfederateCommanderName;
  public string ConfederateCommanderRank;
  public GameObject ConfederateCommander;

  public string UnionArmyName;
  public string UnionCommanderName;
  public string UnionCommanderRank;
  public GameObject UnionCommander;


  /// <summary>
  /// Each list starts empty rather than null, so Count and foreach work before anything fills it.
  /// No index-to-sector rule is set in this class.
  /// </summary>
  public System.Collections.Generic.List<int> ConfederateSectorForces = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorForces = new System.Collections.Generic.List<int>();

  public System.Collections.Generic.List<int> ConfederateSectorDeaths = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorDeaths = new System.Collections.Generic.List<int>();

  public System.Collections.Generic.List<int> ConfederateSectorSpawns = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorSpawns = new System.Collections.Generic.List<int>();

  /// <summary>
  /// Deaths are split three ways per side by the Inf, Cav and Art suffixes. Nothing here keeps them
  /// summing to the Deaths lists above.
  /// </summary>
  public System.Collections.Generic.List<int> ConfederateSectorDeathsInf = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> ConfederateSectorDeathsCav = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> ConfederateSectorDeathsArt = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorDeathsInf = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorDeathsCav = new System.Collections.Generic.List<int>();
  public System.Collections.Generic.List<int> UnionSectorDeathsArt = new System.Collections.Generic.List<int>();

  public System.Collections.Generic.List<string> ConfederateDivisionCommanderNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<string> ConfederateDivisionNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<GameObject> ConfederateDivisionCommanders  = new System.Collections.Generic.List<GameObject>();
  /// <summary>
  /// Names, strongholds and camps each come in one list per division number. This class does not
  /// link them, so pairing entries by index is left to the code that uses them.
  /// </summary>
  public System.Collections.Generic.List<string> CsaDiv1BrigadeNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<string> CsaDiv2BrigadeNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<string> CsaDiv3BrigadeNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<string> CsaDiv4BrigadeNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<GameObject> CsaDiv1BrigadeStrongholds = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv2BrigadeStrongholds = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv3BrigadeStrongholds = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv4BrigadeStrongholds = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv1BrigadeCamps = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv2BrigadeCamps = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv3BrigadeCamps = new System.Collections.Generic.List<GameObject>();
  public System.Collections.Generic.List<GameObject> CsaDiv4BrigadeCamps = new System.Collections.Generic.List<GameObject>();

  public System.Collections.Generic.List<string> UnionCorpsNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<string> UnionCorpsCommanderNames = new System.Collections.Generic.List<string>();
  public System.Collections.Generic.List<GameObject> UnionCorpsCommanders  = new System.Collections.Generic.List<GameObject>();

  /// <summary>
  /// Unity runs Awake before any Start in the scene, so other components can read Instance from
  /// their Start. If two WarManagers exist, the last to wake wins.
  /// </summary>
  void Awake ()
  {
    Instance = this;
  }
  
  // Use this for initialization
  void Start ()
  {
  }
}
