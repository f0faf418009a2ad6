/*
 * Wires the scene together at startup. It builds the static data tables, gives the player weapon 0
 * and a back reference for health reports, gives the map map 0, and forwards health changes to the
 * hearts UI. Unity runs Awake before the Start methods of scene objects, so Map.Start and Player
 * find their data already assigned. With DEBUG_MODE set, it also shows an FPS readout and offers
 * hotkeys to reset the playtest objects and switch weapons.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{

    StaticGameData _staticGameData;



    [SerializeField] bool DEBUG_MODE;
    [SerializeField] GameObject _playerObj;
    [SerializeField] GameObject _mapObj;
    [SerializeField] GameObject _heartsContainerObj;

    [SerializeField] GameObject DEBUG_PLAYTEST_PREFAB;
    GameObject DEBUG_PLAYTEST_OBJS;

    [SerializeField] GameObject DEBUG_FPS_COUNTER;
    [SerializeField] GameObject DEBUG_WEAPON_TEXT;

    Player _player;
    Map _map;
    HeartsContainer _heartsContainer;

    void Awake() 
    {
        _staticGameData = new StaticGameData();
        _staticGameData.Init();

        _player = _playerObj.GetComponent<Player>();
        // The player must receive a weapon here because Player.Update reads _weaponEquiped on its
        // first frame.
        _player._weaponEquiped = _staticGameData.GetWeaponData(0);
        _player.PassGameLogic(this);

        _map = _mapObj.GetComponent<Map>();
        _map.initialMapData = _staticGameData.GetMapData(0);

        _heartsContainer = _heartsContainerObj.GetComponent<HeartsContainer>();
    }

    public void UpdatePlayerHP(int newHP)
    {
        _heartsContainer.ChangeHeart(newHP);
    }

    void Update()
    {
        if (DEBUG_MODE) 
        {
            // FPS is the reciprocal of the unscaled frame time, cut to an int; for example, 0.016
            // s gives 62.
            DEBUG_FPS_COUNTER.GetComponent<Text>().text = "FPS : " + (int)(1.0f / Time.unscaledDeltaTime);

            if (Input.GetKeyDown(KeyCode.R)) 
            {
                // R swaps the playtest instance for a fresh one at the origin and moves the player
                // there. Heal(999) is clamped by Player to its maximum, which fully refills
                // health.
                Destroy(DEBUG_PLAYTEST_OBJS);
                DEBUG_PLAYTEST_OBJS = Instantiate(DEBUG_PLAYTEST_PREFAB, Vector3.zero, Quaternion.identity);
                _playerObj.transform.position = Vector3.zero;
                _player.Heal(999);
            }

            if (Input.GetKeyDown(KeyCode.Alpha1)) 
            {
                _player._weaponEquiped = _staticGameData.GetWeaponData(0);
                DEBUG_WEAPON_TEXT.GetComponent<Text>().text = "Current Weapon : hitscan";
            }

            if (Input.GetKeyDown(KeyCode.Alpha2)) 
            {
                _player._weaponEquiped = _staticGameData.GetWeaponData(1);
                DEBUG_WEAPON_TEXT.GetComponent<Text>().text = "Current Weapon : bullet";
            }
        }
    }
}
