// Example of the library parts: PhysicsLib's casts against a few boxes, then a RadialButton's delegates.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Returns the collider rather than the object, because each cast below takes the player's
    /// collider as its first argument.
    /// </summary>
    private static BoxCollider _Box(string name, Vector3 position, string tag, int layer)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        box.tag = tag;
        box.layer = layer;
        return box.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// A null hitTransform prints as nothing and a null hitPoints adds no text, so one format
    /// serves every cast below.
    /// </summary>
    private static void _Print(string cast, PhysicsHitStruct hit)
    {
        string found = hit.hitTransform == null ? "nothing" : hit.hitTransform.name + " at " + hit.hitPoint;
        string points = hit.hitPoints == null ? "" : ", hit points " + string.Join(" ", hit.hitPoints);
        Console.WriteLine("  " + cast + ": " + found + ", directions " + hit.directions + points);
    }

    public static void Main()
    {
        // Starts from an empty world, so objects left from earlier runs take no part in the casts.
        World.Reset();
        BoxCollider player = _Box("Player", Vector3.zero, "Player", 0);
        _Box("Crate", new Vector3(0, 0, 4), "Untagged", 0);
        _Box("Wall", new Vector3(0, 0, 8), "Wall", 0);
        _Box("Pillar", new Vector3(2, 0, 6), "Untagged", 8);
        Console.WriteLine("Unit boxes: Player (0, 0, 0), Crate (0, 0, 4), Wall (0, 0, 8) tagged Wall, Pillar (2, 0, 6) on layer 8");

        Vector3 start = Vector3.zero;
        Vector3 end = new Vector3(0, 0, 10);
        Vector3 right = new Vector3(1, 0, 0);
        Vector3[] misc = { new Vector3(2, 0, 0), new Vector3(5, 0, 0) };
        Console.WriteLine("Casts from Player's centre (0, 0, 0) to (0, 0, 10), unless said otherwise:");
        // Every cast starts inside Player's own box, which is why the player collider is passed to
        // each of them.
        _Print("PredictiveRayCast", PhysicsLib.PredictiveRayCast(player, start, end, Vector3.zero));
        _Print("PredictiveRayCast, name Wall", PhysicsLib.PredictiveRayCast(player, start, end, "Wall", Vector3.zero));
        _Print("PredictiveRayCast, tag Wall", PhysicsLib.PredictiveRayCast(player, start, end, Physics.AllLayers, "Wall", Vector3.zero));
        _Print("PredictiveRayCast, motion (1, 0, 0)", PhysicsLib.PredictiveRayCast(player, start, end, right));
        // Layer mask 1 sets only bit 0, the Default layer. Pillar is on layer 8 (bit value 256),
        // so it is outside the mask even though this ray, from (2, 0, 0) to misc[0] + end = (2, 0,
        // 10), passes its position (2, 0, 6).
        _Print("PredictiveRayCast (2, 0, 0) to (2, 0, 10), layer mask Default", PhysicsLib.PredictiveRayCast(player, misc[0], misc[0] + end, 1, "", Vector3.zero));
        _Print("RegressiveRayCast", PhysicsLib.RegressiveRayCast(player, start, end));
        _Print("PredictiveRayCast (1, 0, 0) to (1, 0, 10)", PhysicsLib.PredictiveRayCast(player, right, right + end, Vector3.zero));
        _Print("PredictiveSphereCast (1, 0, 0) to (1, 0, 10), radius 0.6", PhysicsLib.PredictiveSphereCast(player, right, right + end, 0.6f, Vector3.zero));
        // The two circle centres are right and misc[0], that is (1, 0, 0) and (2, 0, 0).
        _Print("PredictiveCapsuleCast, circles (1, 0, 0) and (2, 0, 0), radius 0.2", PhysicsLib.PredictiveCapsuleCast(player, right, right + end, 0.2f, right, misc[0], Vector3.zero));
        _Print("PredictiveMultiRayCast, misc points (2, 0, 0) (5, 0, 0)", PhysicsLib.PredictiveMultiRayCast(player, start, end, misc));
        _Print("RegressiveMultiRayCast, misc points (2, 0, 0) (5, 0, 0)", PhysicsLib.RegressiveMultiRayCast(player, start, end, misc));

        RadialButton button = new GameObject("RadialButton").AddComponent<RadialButton>();
        button.Initialize();
        // The lambdas capture this variable rather than its current value, so each delegate prints
        // the time set by the loop just before the UpdateButton that fired it.
        float time = 0;
        button.SetStartDelegate(() => Console.WriteLine("  start delegate at " + time + " s"));
        button.SetEndDelegate(() => Console.WriteLine("  end delegate at " + time + " s"));
        foreach (bool active in new bool[] { true, false })
        {
            button.IsActive = active;
            Console.WriteLine("RadialButton, IsActive " + active + ": pressed at 0 s, released at 0.25 s, updated every 0.25 s for 2 s");
            // Resetting time here lets the second pass, with IsActive false, print times starting
            // again from 0.
            time = 0;
            button.NotifyButtonDown();
            button.OnPress();
            for (int step = 1; step <= 8; step++)
            {
                // Eight steps of 0.25 s give times 0.25, 0.5, up to 2.0. The release on step 1
                // comes before that step's UpdateButton, so the first update already sees the
                // button up.
                time = step * 0.25f;
                if (step == 1)
                {
                    button.NotifyButtonUp();
                }
                button.UpdateButton(0.25f);
            }
            Console.WriteLine("  2 s passed");
        }
    }
}
