/*
 * Links a map chest to its data object and to the pathfinding graph. Start registers the component
 * in the static chests table under its SpawnPoint, where Level.StartLevel finds it, assigns chest
 * and calls DisableWalkability. FixedUpdate then polls the data until it reports opened.
 */
using System.Collections.Generic;

using GameCore.Data;

using UnityEngine;

public class ChestController : MonoBehaviour
{
    /// <summary>
    /// Keyed by the SpawnPoint on the same GameObject; Dictionary.Add throws if two chests share
    /// one SpawnPoint.
    /// </summary>
    public static Dictionary<SpawnPoint, ChestController> chests = new Dictionary<SpawnPoint, ChestController>();

    public TweenRotation tween;
    public Collider collider;

    public GameCore.Data.MapObjects.Chest chest;

    private bool opened = false;

    private Pathfinding.GraphUpdateObject _graphUpdate;

    private void Start()
    {
        chests.Add(GetComponent<SpawnPoint>(), this);
    }

    private void FixedUpdate()
    {
        if (opened == true || chest == null)
            return;

        if (chest.opened == false)
            return;

        // Latching the local flag makes the tween start once, even though chest.opened stays true
        // on later ticks.
        opened = true;

        tween.enabled = true;
    }

    public void EnableWalkability()
    {
        // Requires DisableWalkability to have run first, because it reuses the update object built
        // there and only clears its penalty.
        _graphUpdate.addPenalty = 0;
        AstarPath.active.UpdateGraphs(_graphUpdate);
    }

    public void DisableWalkability()
    {
        Bounds bounds = collider.bounds;
        bounds.Expand(0.3f);
        _graphUpdate = new Pathfinding.GraphUpdateObject(bounds);
        _graphUpdate.addPenalty = 1000;

        AstarPath.active.UpdateGraphs(_graphUpdate);
    }
}
