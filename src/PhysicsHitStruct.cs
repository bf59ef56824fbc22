/*
 * Carries one physics hit: the transform that was hit, a contact point, a direction, an optional
 * array of points and an integer kind.
 */
using UnityEngine;

public struct PhysicsHitStruct
{
    public Transform hitTransform;
    public Vector3 hitPoint;
    public Vector3 directions;
    public Vector3[] hitPoints;
    public int type;

    /// <summary>
    /// hitPoints defaults to null and type defaults to 0 when they are left out.
    /// </summary>
    public PhysicsHitStruct(Transform hit, Vector3 hitPoint, Vector3 dir, Vector3[] hitPoints = null, int type = 0)
    {
        this.hitTransform = hit;
        this.hitPoint = hitPoint;
        this.directions = dir;
        this.hitPoints = hitPoints;
        this.type = type;
    }
}
