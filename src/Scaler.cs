/*
 * Sets a target's x and y scale to a fixed base scale times a multiplier, keeping z. Each call
 * starts from the base, so repeated calls never compound.
 */
using UnityEngine;

public class Scaler
{
    private Transform m_target;
    private Vector3 m_initScale = Vector3.zero;
    
    public Scaler(Transform target)
    {
        m_target = target;
        m_initScale = m_target.localScale;
    }

    public Scaler(Transform target, Vector3 initScale)
    {
        m_target = target;
        m_initScale = initScale;
    }

    public void Scale(float multiplier)
    {
        if (m_target == null)
        {
            return;
        }

        Vector3 scale = m_initScale;
        scale.x *= multiplier;
        scale.y *= multiplier;

        m_target.localScale = scale;
    }
}
