/*
 * Turns each left-click or touch during the placing phase into a raycast against GridLayer. A free
 * cell gets a clone of the prefab selected in GameManager, and an occupied cell has its unit
 * removed and refunded. Coins start at 300, fall by GameManager's price on each placement and rise
 * by the unit's CoinsPrice from GameMeta on each removal, and CoinsText follows every change. The
 * cell keeps the placed object, and the unit's AttributesSetter keeps the IDs that Remove needs to
 * price the refund.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Places the troop selected in the menu on a touched grid cell, or takes back the unit on an
/// occupied one, paying with the battle's coins.
/// </summary>
public class NPCSpawner : MonoBehaviour
{
    public static NPCSpawner Instance { get; private set; }
    public int MeleePlacedA;
    public int MeleePlacedB;
    public int Coins = 300;
    public Text CoinsText;
    public GameObject TroopPanel;
    public GameObject NotEnoughCoins;
    public LayerMask GridLayer;

    void Awake()
    {
        // The first spawner to wake keeps Instance, and later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        GameManager.Instance.isPlacing = true;
        CoinsText.text = Coins.ToString();
    }

    void Update()
    {
        if (!GameManager.Instance.isPlacing || !Input.GetMouseButtonDown(0))
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GridLayer))
        {
            // Whatever collider the ray hits on GridLayer must carry a CellInfo, since the next
            // line uses it without a check.
            CellInfo cell = hit.collider.GetComponent<CellInfo>();
            if (cell.GetBoolOccupied())
            {
                Remove(cell);
            }
            else
            {
                Place(cell);
            }
        }
    }

    void Place(CellInfo cell)
    {
        GameObject prefab = GameManager.Instance.Prefab_to_Instantiate;
        if (prefab == null)
        {
            return;
        }
        // With 300 coins and a price of 120, the first two placements succeed and the third shows
        // NotEnoughCoins. When no prefab is selected, nothing is placed or shown.
        if (Coins < GameManager.Instance.PriceOfObjectToInstantiate)
        {
            NotEnoughCoins.SetActive(true);
            return;
        }
        GameObject unit = Instantiate(prefab, cell.transform.position, cell.transform.rotation);
        unit.name = prefab.name;
        // The grid's tag tells the team; a ship's parked planes join it too.
        foreach (NPCBehaviour ai in unit.GetComponentsInChildren<NPCBehaviour>())
        {
            ai.Team = cell.CompareTag("TeamB") ? NPCTeams.TeamB : NPCTeams.TeamA;
        }
        unit.GetComponent<AttributesSetter>().characterID = GameManager.Instance.characterId;
        unit.GetComponent<AttributesSetter>().upgradeID = GameManager.Instance.UpgradeId;
        Coins -= GameManager.Instance.PriceOfObjectToInstantiate;
        CoinsText.text = Coins.ToString();
        cell.SetBoolOccupied(true);
        cell.SetObjectOccupied(unit);
    }

    void Remove(CellInfo cell)
    {
        GameObject unit = cell.GetObjectOccupied();
        AttributesSetter setter = unit.GetComponent<AttributesSetter>();
        // The refund is the catalogue price for the stored character and upgrade IDs, not the
        // amount GameManager charged at placement.
        Coins += GameMeta.GetCharacterMeta(setter.characterID, setter.upgradeID).CharacterAttributes.CoinsPrice;
        CoinsText.text = Coins.ToString();
        cell.SetBoolOccupied(false);
        cell.SetObjectOccupied(null);
        // Every AI in the hierarchy, a ship's planes included, leaves NPCManager's team lists
        // before the object is destroyed.
        foreach (NPCBehaviour ai in unit.GetComponentsInChildren<NPCBehaviour>())
        {
            NPCManager.Instance.RemoveFromNPCList(ai.Team, ai, ai.transform);
        }
        Destroy(unit);
    }

    public void ToggleUI()
    {
        TroopPanel.SetActive(!TroopPanel.activeSelf);
    }
}
