/*
 * Spawns each entry of entityPrefabs once, in order, at this object's position under the enemies
 * container. It updates an HP bar with the share of entries still to come and destroys itself
 * after the last one.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [Tooltip("If set to true, it will continue to spawn the entity even if the last one is still alive")]
    [SerializeField] bool continuous;
    [SerializeField] float timeBetweenSpawns;

    [SerializeField] GameObject[] entityPrefabs;
    [SerializeField] GameObject enemiesContainer;
    [SerializeField] GameObject hpBarObj;

    HpBar hpBar;

    GameObject lastEntitySpawned;
    float spawnTimer;
    int spawnCount;

    void Start()
    {
        spawnTimer = timeBetweenSpawns;
        hpBar = hpBarObj.GetComponent<HpBar>();

        if (enemiesContainer == null) 
        {
            // The container is only looked up by name when none was assigned in the inspector.
            enemiesContainer = GameObject.Find("Enemy Container");
        }
    }

    // Update is called once per frame
    void Update()
    {
        spawnTimer -= Time.deltaTime;
        // && binds tighter than ||. A spawn happens whenever the last spawned entity is gone,
        // including the first frame when none exists. In continuous mode it also happens once the
        // timer runs out.
        if (spawnTimer <= 0 && continuous || lastEntitySpawned == null) {
            Spawn();
        }
    }

    void Spawn() 
    {
        lastEntitySpawned = Instantiate(entityPrefabs[spawnCount], transform.position, Quaternion.identity, enemiesContainer.transform);
        spawnCount++;
        spawnTimer = timeBetweenSpawns;

        // For example, with 4 prefabs the bar shows 100*(4-2)/4 = 50 after the second spawn.
        hpBar.UpdateBar(100f * (entityPrefabs.Length - spawnCount) / entityPrefabs.Length);

        // Removing the spawner at the last index keeps spawnCount from indexing past the end of
        // entityPrefabs on a later frame.
        if (spawnCount == entityPrefabs.Length) {
            EndThisSpawner();
        }
    }

    void EndThisSpawner() 
    {
        Destroy(gameObject);
    }


}
