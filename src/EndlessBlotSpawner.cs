/*
 * Each frame, tops up the controller's blot list to blotsCount by spawning Blot prefabs at random
 * points within spawnRadius of this spawner.
 */
using UnityEngine;

public class EndlessBlotSpawner : BlotSpawner
{
    void Update()
    {
        // n is the shortfall; e.g. blotsCount 5 with 3 blots listed spawns 2, and zero or a
        // surplus spawns none.
        var n = blotsCount - GameController.Instance.blots.Count;
        if (n <= 0) return;

        // The prefab is loaded from Resources on first need and then reused.
        if (!blotPrefab)
        {
            // cache
            blotPrefab = Resources.Load("Blot");
        }
        for (var i = 0; i < n; i++)
        {
            var b =
                Instantiate(blotPrefab,
                    ((Vector2) transform.position) + Random.insideUnitCircle*spawnRadius,
                    Quaternion.identity) as GameObject;
            // Numbering restarts at #0 on each top-up, so names can repeat.
            b.name = blotsColor + "Blot #" + i;
            b.transform.parent = transform;
            var log = b.GetComponent<BlotLogic>();
            log.color = blotsColor;
        }
    }

    private Object blotPrefab;
}
