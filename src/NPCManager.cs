/*
 * Keeps the live rosters of the two teams, starts and ends a battle, and chooses targets for
 * attackers. Each NPC joins through AddToNPCList and leaves through RemoveFromNPCList, which keep
 * each team's NPCs list, state-manager list and count in step, index for index. Start builds the
 * placement grids and, outside sandbox mode and the tutorial scene, asks LevelManager to build the
 * level. StartBattle tells every registered state manager to begin, records the team totals and
 * sets BattleStarted, after which FixedUpdate drives every NPC's movement. EndBattle shows the
 * tutorial, win or loss result once a team count reaches zero, using those totals for the kill and
 * death figures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NPCManager : MonoBehaviour
{

    /// <summary>
    /// Claimed in Awake by the first instance; other scripts reach the rosters and target search
    /// through it.
    /// </summary>
    public static NPCManager Instance { get; private set; }
    public GameObject offsetPoint;
    public Transform PoolManager;
    public List<NPCs> TeamA_NPC;        //All Team A NPCs Are Stored in this List
    public List<NPCs> TeamB_NPC;        //All Team B NPCs Are Stored in this List
    /// <summary>
    /// State managers of Team A, kept at the same index as the matching TeamA_NPC entry, because
    /// removal uses the index found in TeamA_NPC for both lists.
    /// </summary>
    public List<NPCStateManager> TeamA_NPCManager;
    public List<NPCStateManager> TeamB_NPCManager;

    public NPCMaterials[] TeamAMaterials;
    public NPCMaterials[] TeamBMaterials;
    public int TeamACount;            //A public Count of NPCs in Team A
    public int TeamBCount;            //A public Count of NPCs in Team B

    public ActiveDeactiveBattleStarted Reference;
    public GameObject GridA;
    public GameObject GridB;
    public GameObject BattleCompleted;
    public GameObject BattleLoose;
    public GameObject camm;
    public GameObject Pause;

    /// <summary>
    /// Team sizes recorded when the battle starts; EndBattle subtracts the live counts from these
    /// to get kills and deaths.
    /// </summary>
    public int TeamATotal;
    public int TeamBTotal;

    //Complete Game
    public Text CompleteGameTotalTeamA;
    public Text CompleteGameKilledTeamA;
    public Text CompleteGameDeadTeamA;
    public Text CompleteGameTotalTeamB;
    public Text CompleteGameKilledTeamB;
    public Text CompleteGameDeadTeamB;

    //Fail Game
    public Text FailGameTotalTeamA;
    public Text FailGameKilledTeamA;
    public Text FailGameDeadTeamA;
    public Text FailGameTotalTeamB;
    public Text FailGameKilledTeamB;
    public Text FailGameDeadTeamB;
    public Text SandBoxWinText;
    public GameObject Play;
    public AudioSource Source;
    public AudioClip BGM;
    public PopUpInfo info;
    public GameObject HudSystem;
    public AudioClip[] MeleeClips;
    public GameObject ToturialComplete;

	public CameraMovement Move;
	public PlacementCamera Cam;
	#region  Grid Cell Info

	[Space(5)]
	[Header("Grid Cell Info")]
	public float Rows;
	public float Columns;
	public float CellOffset;
	public float CellOffsetZ;
	public GameObject Cell;
	public Material TeamAM1;
	public Material TeamAM2;

	#endregion
	#region Main Function
	void Awake()
    {
        // Only the first instance becomes Instance; a later one keeps running but is not reachable
        // through it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Cleared here so FixedUpdate moves no NPC until StartBattle succeeds.
        GameManager.Instance.BattleStarted = false;

        if (GridA != null && GridB != null)
        {
            // Both grids get the same two materials; each cell copies its grid's tag and layer.
            GenerateGrid(GridA.transform, true, TeamAM1, TeamAM2);
            GenerateGrid(GridB.transform, true, TeamAM1, TeamAM2);
        }
        // Outside sandbox mode only grid A is shown for placement.
        if(GameManager.Instance.Sandbox==false && GridB != null)
        {
            GridB.SetActive(false);
        }
		Reference.HideBattlePanel(false);
        // The tutorial scene stops here, so it never calls LevelManager.
        if(SceneManager.GetActiveScene().name=="Toturial")
        {
            return;
        }
        if (GameManager.Instance.Sandbox == false)
		{
			LevelManager.Instance.InstantiateLevel();
		}
	}

    void FixedUpdate()
    {
        if (GameManager.Instance.BattleStarted)
        {
            // Loops to the counters rather than the list sizes, so the counters must match the
            // lists.
            for (int i = 0; i < TeamACount; i++)
            {
                TeamA_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
            for (int i = 0; i < TeamBCount; i++)
            {
                TeamB_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
        }
    }

    #endregion

    #region AddorRemoveNPC
    public void AddToNPCList(NPCTeams Team, NPCBehaviour AI, Transform Self)
    {

        // Team A is the player's team; every other team value goes to Team B.
        if (IsPlayerNPC(Team))
        {
            TeamA_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamA_NPC.Add(new NPCs(AI, Self));
            TeamACount++;
        }
        else
        {
            TeamB_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamB_NPC.Add(new NPCs(AI, Self));
            TeamBCount++;
        }
    }

    public void RemoveFromNPCList(NPCTeams Team, NPCBehaviour AI, Transform Self)
    {
        if (IsPlayerNPC(Team))
        {
            // Matches by ID and removes the entry at the same index from both the NPC list and the
            // state-manager list, then lowers the count.
            for (int i = 0; i < TeamA_NPC.Count; i++)
            {
                if (TeamA_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamA_NPCManager.Remove(TeamA_NPCManager[i]);
                    TeamA_NPC.Remove(TeamA_NPC[i]);
                    TeamACount--;
                }
            }
        }
        else
        {
            for (int i = 0; i < TeamB_NPC.Count; i++)
            {
                if (TeamB_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamB_NPCManager.Remove(TeamB_NPCManager[i]);
                    TeamB_NPC.Remove(TeamB_NPC[i]);
                    TeamBCount--;
                }
            }
        }
    }
    #endregion

    #region Manager Utils
    /// <summary>
    /// Team A attackers search Team B and Team B attackers search Team A; the search also stores
    /// the chosen target on Attacker_NPC.
    /// </summary>
    public Transform FindNearestNPC(NPCTeams Team, Transform Attacker_T, NPCBehaviour Attacker_NPC, bool GetFromCurrentAttackers)
    {
        Transform target = null;
        if (IsPlayerNPC(Team))
        {
            target = SearchForTargetNPC(TeamA_NPC, TeamB_NPC, Attacker_T.position, Attacker_NPC);
        }
        else
        {
            target = SearchForTargetNPC(TeamB_NPC, TeamA_NPC, Attacker_T.position, Attacker_NPC);
        }
        return target;
    }

    /// <summary>
    /// Runs passes c = 0 up to Attackers.Count; pass c admits only targets with at most c current
    /// attackers and keeps the nearest by squared distance, so less-attacked targets win over
    /// nearer busy ones. Example: X at squared distance 4 with 2 attackers and Y at 25 with none;
    /// pass 0 picks Y. Melee attackers skip air units, and null is returned when no pass finds a
    /// target. AssignAttacker runs for each closer candidate met during the winning pass, not only
    /// the last one.
    /// </summary>
    private Transform SearchForTargetNPC(List<NPCs> Attackers, List<NPCs> Targets_POI, Vector3 CurrentPos, NPCBehaviour Attacker_NPC)
    {
        //Startswith Max Bound To Solve the Issue of not fire from other attacker at first attackers if target
        Transform target = null;
        // Starts infinite so the first qualifying target is accepted; squared distances avoid
        // square roots and keep the same order.
        float Distance = Mathf.Infinity;

        //Loop Until we find Nearby NPC which is of required Type

        // The first pass that finds a target ends the search.
        for (int c = 0; c < Attackers.Count + 1 && target == null; c++)
        {
            for (int i = 0; i < Targets_POI.Count; i++)
            {
                //For Missing or Dead Target transfrom and Assigned already so the next shot wont cross the range 
                if (Targets_POI[i].AITransform != null)
                {

                    Vector3 DirectionToTarget = Targets_POI[i].AITransform.position - CurrentPos;
                    float dSqrToTarget = DirectionToTarget.sqrMagnitude;
                    NPCBehaviour Initiater = Targets_POI[i].AI;

                    if (dSqrToTarget < Distance)
                    {
                        // Pass c admits only targets with at most c attackers.
                        if (GetAttackersCount(Initiater) <= c)
                        {
                            if (Initiater != null)
                            {
                                // Melee attackers never target air units; the scan goes on past
                                // them.
                                if ((Targets_POI[i].AI.GetBehaviouType().Type == NPCTypes.AirWithContinueFire && Attacker_NPC.GetComponent<NPCWeapon>().Weapon == NPCWeapons.MELEE) 
                                    || (Targets_POI[i].AI.GetBehaviouType().Type == NPCTypes.AirWithStaticFire && Attacker_NPC.GetComponent<NPCWeapon>().Weapon == NPCWeapons.MELEE))
                                {
                                    continue;
                                }
                                else
                                {
                                    Distance = dSqrToTarget;
                                    target = Targets_POI[i].AITransform;
                                    // NPCWeapon aims and sets bullet targets from TargetAI_T, so
                                    // firing depends on this assignment.
                                    Attacker_NPC.TargetAI_B = Initiater;
                                    Attacker_NPC.TargetAI_T = Targets_POI[i].AITransform;
                                    Attacker_NPC.AssignAttacker(target, Initiater);
                                }
                                
                            }
                        }
                    }
                }
            }
        }
        return target;
    }

    private int GetAttackersCount(NPCBehaviour TargetAI)
    {
        return TargetAI.CurrentAttackers;
    }

    public bool IsPlayerNPC(NPCTeams Team)
    {
        if (Team.Equals(NPCTeams.TeamA))
        {
            return true;
        }
        return false;
    }
    #endregion

    public AudioClip GetRandomClip()
    {
        int rndIndex = Random.Range(0, MeleeClips.Length);
        return MeleeClips[rndIndex];
    }
    #region BattleBasedFunctions
    public void StartBattle()
    {
        // A battle starts only when both teams have at least one state manager; otherwise the
        // popup shows and shrinks away after two seconds.
        if(TeamA_NPCManager.Count!=0 && TeamB_NPCManager.Count!=0)
        {
            for (int i = 0; i < TeamA_NPCManager.Count; i++)
            {
                TeamA_NPCManager[i].StartBattle();
            }

            for (int i = 0; i < TeamB_NPCManager.Count; i++)
            {
                TeamB_NPCManager[i].StartBattle();
            }
            GameManager.Instance.BattleStarted = true;
            Source.clip = BGM;
            Source.Play();
            GridA.SetActive(false);
            if (GridB != null)
            {
                GridB.SetActive(false);
            }
            Pause.SetActive(true);
            Reference.HideBattlePanel(true);
            // The tutorial uses the placement camera's own switch; other scenes turn off the
            // placement camera and turn on free camera movement.
            if(SceneManager.GetActiveScene().name == "Toturial")
            {
                PlacementCamera.Instance.ChangeCameraToSStart();
            }
            else
            {
                Cam.enabled = false;
                Move.enabled = true;
            }

            // These totals stay fixed for the battle and are the base for EndBattle's kill and
            // death counts.
            TeamATotal = TeamACount;
            TeamBTotal = TeamBCount;
            GameManager.Instance.isPlacing = false;
            HudSystem.SetActive(false);
		}
        else
        {
            info.ScaleUp(2f);
        }
        
    }

    public void MoveOut()
    {
        info.MoveOut();
    }

    public void MoveIn()
    {
        info.MoveIn();
    }

    /// <summary>
    /// Starts every registered NPC without the team check, grids, UI or BattleStarted, so
    /// FixedUpdate here does not drive their movement.
    /// </summary>
    public void StartBattleForMainMenu()
    {
        for (int i = 0; i < TeamA_NPCManager.Count; i++)
        {
            TeamA_NPCManager[i].StartBattle();
        }

        for (int i = 0; i < TeamB_NPCManager.Count; i++)
        {
            TeamB_NPCManager[i].StartBattle();
        }
    }

    /// <summary>
    /// Three modes: in the tutorial either empty team shows the tutorial panel after one second; in
    /// sandbox either empty team awards 10 gems, saves and shows the result panel; otherwise an
    /// empty Team B is a win and an empty Team A a loss. The action camera follows trans whenever a
    /// result is shown, except that in the tutorial and campaign it does so only when trans belongs
    /// to the team that ran out.
    /// </summary>
    public void EndBattle(NPCBehaviour trans) //If There is no N/P/C Left of any Team
    {
        if(SceneManager.GetActiveScene().name== "Toturial")
        {
            if (TeamACount == 0 || TeamBCount == 0)
            {
                if (trans.Team == NPCTeams.TeamB)
                {
                    ActivateActionCam(trans.transform);
                }
                StartCoroutine(DelayUI());
                return;

            }
        }
        if (GameManager.Instance.Sandbox)
        {
            if (TeamACount == 0 || TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();
                SaveData.Instance.Gems = SaveData.Instance.Gems + 10;
                GSF_SaveLoad.SaveProgress();
                ActivateActionCam(trans.transform);
                StartCoroutine(FadeActive(BattleCompleted, 1f));
                CompleteGameTotalTeamA.text = ("" + TeamATotal);
                // Example: Team A totals 5 with 2 left and Team B totals 8 with 0 left, so A
                // killed 8 and A dead is 3, which is also B's kill count.
                CompleteGameKilledTeamA.text = ("" + (TeamBTotal - TeamBCount));
                CompleteGameDeadTeamA.text = ("" + (TeamATotal - TeamACount));
                CompleteGameTotalTeamB.text = ("" + TeamBTotal);
                CompleteGameKilledTeamB.text = ("" + (TeamATotal - TeamACount));
                CompleteGameDeadTeamB.text = ("" + (TeamBTotal - TeamBCount));
                // Inside this block one count is already zero, so a draw means both teams ran out
                // together.
                if (TeamACount == TeamBCount)
                {
                    print("DRAW");
                    SandBoxWinText.text = "DRAW";
                }
                else if (TeamACount == 0)
                {
                    print("TeamBWin");
                    SandBoxWinText.text = "Red Team Win";
                }
                else if (TeamBCount == 0)
                {
                    print("TEAmAwin");
                    SandBoxWinText.text = "Blue Team Win";
                }
            }
        }
        else
        {
            // Team B is checked first, so if both teams reach zero together the campaign counts it
            // as a win.
            if (TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();
                if(trans.Team == NPCTeams.TeamB)
                {
                    ActivateActionCam(trans.transform);
                }
                StartCoroutine(FadeActive(BattleCompleted, 1f));
                CompleteGameTotalTeamA.text = ("" + TeamATotal);
                CompleteGameKilledTeamA.text = ("" + (TeamBTotal - TeamBCount));
                CompleteGameDeadTeamA.text = ("" + (TeamATotal - TeamACount));
                CompleteGameTotalTeamB.text = ("" + TeamBTotal);
                CompleteGameKilledTeamB.text = ("" + (TeamATotal - TeamACount));
                CompleteGameDeadTeamB.text = ("" + (TeamBTotal - TeamBCount));
            }
            else if (TeamACount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.GameLoose(1);
                if(trans.Team == NPCTeams.TeamA)
                {
                    ActivateActionCam(trans.transform);
                }
                StartCoroutine(FadeActive(BattleLoose, 1f));
                FailGameTotalTeamA.text = ("" + TeamATotal);
                FailGameKilledTeamA.text = ("" + (TeamBTotal - TeamBCount));
                FailGameDeadTeamA.text = ("" + (TeamATotal - TeamACount));
                FailGameTotalTeamB.text = ("" + TeamBTotal);
                FailGameKilledTeamB.text = ("" + (TeamATotal - TeamACount));
                FailGameDeadTeamB.text = ("" + (TeamBTotal - TeamBCount));
            }
        }
    }

    /// <summary>
    /// Shows the tutorial completion panel one second after the last kill.
    /// </summary>
    IEnumerator DelayUI()
    {
         yield return new WaitForSeconds(1f);
        ToturialComplete.SetActive(true);
    }
    /// <summary>
    /// Activates obj after time seconds; it does not animate the object.
    /// </summary>
    IEnumerator FadeActive(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);
    }

    /// <summary>
    /// Moves the action camera to the target first, then hands it the target to follow.
    /// </summary>
    public void ActivateActionCam(Transform Target )
    {
		camm.SetActive(true);
		camm.transform.position = Target.position;
		camm.GetComponentInChildren<ActionCamera>().SetTarget(Target);
	}

    /// <summary>
    /// Inspector pairing of an NPC type with the material for that type.
    /// </summary>
    [System.Serializable]
    public class NPCMaterials
    {
        public NPCTypes Type;
        public Material NPCMaterial;
    }
    #endregion
    /// <summary>
    /// Builds a checkerboard of cells: X steps by CellOffset up to Rows * CellOffset, Z steps by
    /// CellOffsetZ up to Columns * CellOffsetZ. isPlayer is not read.
    /// </summary>
    private void GenerateGrid(Transform ParentObj, bool isPlayer, Material M1, Material M2)
    {
        // X and Zcoordinate step by the offsets while Z and Zrow count rows and cells; their
        // parity sum gives the checkerboard, with cell (0,0) taking M2 and (0,1) taking M1. The
        // bound compares positions, so fractional counts round up: Rows 2.5 with CellOffset 1
        // gives X = 0, 1 and 2, three rows.
        float X = 0f;
        float Z = 0f;
        while (X < Rows * CellOffset)
        {
            float Zcoordinate = 0f;
            float Zrow = 0f;
            while (Zcoordinate < Columns * CellOffsetZ)
            {
                // Spawned at the origin with the parent's rotation, then parented and placed by
                // local position so the grid sits wherever its parent is.
                GameObject Gride = Instantiate(Cell, Vector3.zero, ParentObj.transform.rotation);
                Gride.tag = ParentObj.tag;
                if (((int)Z + (int)Zrow) % 2 == 1)
                {
                    Gride.GetComponent<MeshRenderer>().material = M1;
                }
                else
                {
                    Gride.GetComponent<MeshRenderer>().material = M2;
                }
                Gride.transform.SetParent(ParentObj);
                Gride.transform.localPosition = new Vector3(X, 0f, Zcoordinate);
                Gride.layer = ParentObj.gameObject.layer;
                Gride.tag = ParentObj.gameObject.tag;
				Zcoordinate += CellOffsetZ;
                Zrow += 1f;
            }
			X += CellOffset;
            Z += 1f;
        }
    }

}
