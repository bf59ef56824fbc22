/*
 * Checks PhysicsLib's casts against box colliders on the z axis, inside a Harness that is not
 * booted. Each cast reports the transform it hit, its hit point, and the sign of its direction on
 * each axis. Predictive casts look from start toward end, and regressive ones look from end back
 * toward start.
 */
using UnityEngine;
using Xunit;

public class PhysicsLibTests
{
    private static readonly Vector3 START = Vector3.zero;
    private static readonly Vector3 END = new Vector3(0, 0, 10);

    /// <summary>
    /// Makes a bare GameObject with a box collider. The hit points below, such as 4.5 for a box at
    /// z = 5, take its half-size as 0.5.
    /// </summary>
    private static BoxCollider _Box(string name, Vector3 position)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        return box.AddComponent<BoxCollider>();
    }

    [Fact]
    public void CastsFindTheBoxesInTheWorld()
    {
        using (new Harness(boot: false))
        {
            BoxCollider source = _Box("Source", START);
            Transform crate = _Box("Crate", new Vector3(0, 0, 5)).transform;
            // A point 0.8 to the side lies outside a box spanning x from -0.5 to 0.5, so a thin
            // ray misses. A sphere of radius 0.5 reaches to x = 0.3 and hits.
            Vector3 beside = new Vector3(0.8f, 0, 0);

            PhysicsHitStruct ray = PhysicsLib.PredictiveRayCast(source, START, END, Vector3.zero);
            Assert.Same(crate, ray.hitTransform);
            Assert.Equal(new Vector3(0, 0, 4.5f), ray.hitPoint);
            Assert.Null(PhysicsLib.PredictiveRayCast(source, beside, beside + END, Vector3.zero).hitTransform);
            Assert.Same(crate, PhysicsLib.PredictiveSphereCast(source, beside, beside + END, 0.5f, Vector3.zero).hitTransform);
            Assert.Same(crate, PhysicsLib.PredictiveCapsuleCast(source, beside, beside + END, 0.2f, new Vector3(0, 3, 0), new Vector3(0.6f, 0, 0), Vector3.zero).hitTransform);
            Assert.Same(crate, PhysicsLib.PredictiveCapsuleCast(source, beside, beside + END, 0.2f, new Vector3(0, 3, 0), new Vector3(0.6f, 0, 0), new Vector3(0, 0, 2)).hitTransform);
            Assert.Same(crate, PhysicsLib.PredictiveRayCast<BoxCollider>(source, START, END, Vector3.zero).hitTransform);
            Assert.Same(crate, PhysicsLib.RegressiveRayCast<BoxCollider>(source, new Vector3(0, 0, 2), END).hitTransform);
            Assert.Same(crate, PhysicsLib.RegressiveSphereCast(source, START, END, 0.5f).hitTransform);
            // The extra point START begins a second ray parallel to the main one, on the axis, and
            // that ray hits the crate although the main ray misses.
            Assert.Same(crate, PhysicsLib.PredictiveMultiRayCast(source, beside, beside + END, new Vector3[] { START }).hitTransform);
        }
    }

    [Fact]
    public void RayCastsTakeTheNearestBoxInTheirDirectionAndGiveItsSigns()
    {
        using (new Harness(boot: false))
        {
            BoxCollider source = _Box("Source", START);
            Transform far = _Box("Far", new Vector3(0, 0, 7)).transform;
            Transform near = _Box("Near", new Vector3(0, 0, 3)).transform;

            PhysicsHitStruct forward = PhysicsLib.PredictiveRayCast(source, START, END, Vector3.zero);
            Assert.Same(near, forward.hitTransform);
            Assert.Equal(new Vector3(0, 0, 2.5f), forward.hitPoint);
            // directions holds the sign of end minus start on each axis: (0, 0, 10) gives (0, 0,
            // 1).
            Assert.Equal(new Vector3(0, 0, 1), forward.directions);

            // Cast back from z = 10, the far box is met first, at its back face 7.5, and the sign
            // flips to -1.
            PhysicsHitStruct backward = PhysicsLib.RegressiveRayCast(source, START, END);
            Assert.Same(far, backward.hitTransform);
            Assert.Equal(new Vector3(0, 0, 7.5f), backward.hitPoint);
            Assert.Equal(new Vector3(0, 0, -1), backward.directions);

            Vector3 aside = new Vector3(3, 0, -2);
            // Nothing lies toward (3, 0, -2), so the hit fields stay null and zero. The signs are
            // still (1, 0, -1), negated for the regressive cast.
            PhysicsHitStruct miss = PhysicsLib.PredictiveRayCast(source, START, aside, Vector3.zero);
            Assert.Null(miss.hitTransform);
            Assert.Equal(Vector3.zero, miss.hitPoint);
            Assert.Equal(new Vector3(1, 0, -1), miss.directions);
            Assert.Equal(new Vector3(-1, 0, 1), PhysicsLib.RegressiveRayCast(source, START, aside).directions);
        }
    }

    [Fact]
    public void NameTagAndLayerFiltersSkipTheOtherBoxes()
    {
        using (new Harness(boot: false))
        {
            BoxCollider source = _Box("Source", START);
            BoxCollider near = _Box("Near", new Vector3(0, 0, 3));
            near.gameObject.layer = 8;
            near.tag = "Crate";
            BoxCollider far = _Box("Far", new Vector3(0, 0, 7));
            far.tag = "Wall";

            Assert.Same(far.transform, PhysicsLib.PredictiveRayCast(source, START, END, "Far", Vector3.zero).hitTransform);
            Assert.Null(PhysicsLib.PredictiveRayCast(source, START, END, "Nobody", Vector3.zero).hitTransform);
            Assert.Same(far.transform, PhysicsLib.PredictiveRayCast(source, START, END, Physics.AllLayers, "Wall", Vector3.zero).hitTransform);
            // Mask 1 takes only layer 0, which leaves out Near on layer 8. The empty tag lets
            // Far's Wall tag pass, so Far is hit.
            Assert.Same(far.transform, PhysicsLib.PredictiveRayCast(source, START, END, 1, "", Vector3.zero).hitTransform);
            // Only Near is on layer 8, and its tag is Crate, so layer and tag together match
            // nothing.
            Assert.Null(PhysicsLib.PredictiveRayCast(source, START, END, 1 << 8, "Wall", Vector3.zero).hitTransform);
            // Going backward the name still decides, and Near is returned although Far lies first
            // from the end.
            Assert.Same(near.transform, PhysicsLib.RegressiveRayCast(source, START, END, "Near").hitTransform);
        }
    }

    [Fact]
    public void MotionKeepsOnlyABoxWhoseCentreLiesAlongIt()
    {
        using (new Harness(boot: false))
        {
            BoxCollider source = _Box("Source", START);
            // Off spans x from -0.1 to 0.9, so it still lies across the ray on the axis.
            Transform off = _Box("Off", new Vector3(0.4f, 0, 3)).transform;
            Transform on = _Box("On", new Vector3(0, 0, 7)).transform;

            Assert.Same(off, PhysicsLib.PredictiveRayCast(source, START, END, Vector3.zero).hitTransform);
            // With a motion of (0, 0, 2), Off no longer counts because its centre is off the z
            // axis, and the ray goes on to On. With a motion along y, neither box is kept.
            Assert.Same(on, PhysicsLib.PredictiveRayCast(source, START, END, new Vector3(0, 0, 2)).hitTransform);
            Assert.Null(PhysicsLib.PredictiveRayCast(source, START, END, new Vector3(0, 1, 0)).hitTransform);
        }
    }

    [Fact]
    public void MultiCastsReturnTheFirstHitWithTheHitPointsOfEveryRay()
    {
        using (new Harness(boot: false))
        {
            BoxCollider source = _Box("Source", START);
            Transform a = _Box("A", new Vector3(0, 0, 5)).transform;
            BoxCollider b = _Box("B", new Vector3(2, 0, 7));
            b.gameObject.layer = 8;
            // Extra rays start at these points and run parallel to the main ray. From x = 2 a ray
            // meets B at its face 6.5; from x = 5 it meets nothing.
            Vector3[] misc = { new Vector3(2, 0, 0), new Vector3(5, 0, 0) };

            PhysicsHitStruct forward = PhysicsLib.PredictiveMultiRayCast(source, START, END, misc);
            Assert.Same(a, forward.hitTransform);
            Assert.Equal(new Vector3(0, 0, 4.5f), forward.hitPoint);
            Assert.Equal(new Vector3(0, 0, 1), forward.directions);
            // hitPoints gathers the hit of each ray that hit, in ray order. hitTransform and
            // hitPoint come from the first hit.
            Assert.Equal(new Vector3[] { new Vector3(0, 0, 4.5f), new Vector3(2, 0, 6.5f) }, forward.hitPoints);

            PhysicsHitStruct named = PhysicsLib.PredictiveMultiRayCast(source, START, END, misc, "B");
            Assert.Same(b.transform, named.hitTransform);
            Assert.Equal(new Vector3[] { new Vector3(2, 0, 6.5f) }, named.hitPoints);

            // Mask 1 << 8 takes only B, and cast back from z = 10 it meets B's back face at 7.5.
            PhysicsHitStruct backward = PhysicsLib.RegressiveMultiRayCast(source, START, END, misc, 1 << 8, "");
            Assert.Same(b.transform, backward.hitTransform);
            Assert.Equal(new Vector3(2, 0, 7.5f), backward.hitPoint);
            Assert.Equal(new Vector3(0, 0, -1), backward.directions);
            Assert.Equal(new Vector3[] { new Vector3(2, 0, 7.5f) }, backward.hitPoints);

            Vector3 lane = new Vector3(9, 0, 0);
            // The point (-9, 0, 0) is a start position, not an offset: as an offset it would start
            // at the origin and hit A. When no ray hits, the result equals the plain ray cast and
            // hitPoints stays null.
            PhysicsHitStruct miss = PhysicsLib.PredictiveMultiRayCast(source, lane, lane + END, new Vector3[] { -lane });
            Assert.Equal(PhysicsLib.PredictiveRayCast(source, lane, lane + END, Vector3.zero), miss);
            Assert.Null(miss.hitPoints);
        }
    }
}
