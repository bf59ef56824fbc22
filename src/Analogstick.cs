/*
 * Turns raw touch points into a virtual analog stick position and counts full circular sweeps
 * around the stick centre. GetStickPosition picks the touch farthest from the centre and clamps it
 * onto the circle of the given radius. It then feeds that point to the rotation detector, which
 * compares the quadrant of each sample with the quadrant of the previous one. A rotation is
 * counted after four quadrant changes in one direction; a wrong-way step or too many samples in
 * one quadrant drops the direction back to NONE. ResetVariables wipes the centre, radius and every
 * counter, while ResetDirection only forgets the direction and the last quadrant.
 */
using System.Collections.Generic;
using UnityEngine;

public class Analogstick  
{
    public enum RotationDirection { CLOCKWISE, COUNTER_CLOCKWISE, NONE };
    /// <summary>
    /// FIRST to FOURTH are 0 to 3 and are used as integers, so +1 and -1 step to the neighbouring
    /// quadrant; NONE is -1 and marks that there is no previous sample.
    /// </summary>
    private enum Quadrant { FIRST, SECOND, THIRD, FOURTH, NONE = -1 };

    /// <summary>
    /// Number of same-quadrant samples in a row after which an established direction is dropped;
    /// each GetStickPosition call is one sample.
    /// </summary>
    private const int MAX_INPUT_PER_QUADRANT = 15;

    private Vector2 m_centerPosition = Vector2.zero;
    private float m_radius = 0;

    /// <summary>
    /// Quadrant changes in the current direction since the last counted rotation; reaching 4 adds
    /// one rotation and sets it back to 0.
    /// </summary>
    private int m_quadrantsPassed;
    private int m_clockWiseRotationsSinceStart, m_counterClockWiseRotationsSinceStart;
    private int m_consecutiveSameQuadrant;

    /// <summary>
    /// Quadrant of the previous sample; NONE right after a reset, so the next sample only records
    /// its quadrant.
    /// </summary>
    private Quadrant m_currentQuadrant = Quadrant.NONE;
    private RotationDirection m_currentDirection = RotationDirection.NONE;

    public Analogstick(Vector2 centerPosition, float radius)
    {
        // _ResetAllVariables zeroes the centre and radius as well, so the arguments must be
        // assigned after it.
        _ResetAllVariables();
        m_centerPosition = centerPosition;
        m_radius = radius;
    }

    public int ClockwiseRotationsSinceStart
    {
        get { return m_clockWiseRotationsSinceStart; }
    }

    public int CounterClockwiseRotationsSinceStart
    {
        get { return m_counterClockWiseRotationsSinceStart; }
    }

    /// <summary>
    /// This gives us insight if we are moving in what direction,
    /// doesn't matter the amount of rotations we have done 
    /// </summary>
    public RotationDirection DetectedRotation
    {
        get { return m_currentDirection; }
    }

    public float Radius
    {
        get { return m_radius; }
    }

    /// <summary>
    /// Returns the analog position based on stick performed so far
    /// </summary>
    /// <param name="touchInputs"></param>
    /// <returns></returns>
    public Vector2 GetStickPosition(List<Vector2> touchInputs)
    {
		// This is our default position that we start from. Otherwise it wouldn't be a circle.
		Vector2 position = m_centerPosition;
		
		// Default value of -0.1 just in case we have 0 inputs.
		float largestDistance = -0.1f;
        // Picks the touch farthest from the centre; with no touches the stick centre is used with
        // distance -0.1.
        foreach (Vector2 input in touchInputs)
        {
            float distance = _DistanceFromCenter(input);

            if (distance > largestDistance)
            {
                largestDistance = distance;
                position = input;
            }
        }

        // Rotation detection runs inside this call, so every call counts as one sample, even with
        // an empty list, where the centre itself is the sample.
        return _CalculatePosition(position, largestDistance);
    }

    public void ResetVariables(Vector2 centerPosition, float radius)
    {
        _ResetAllVariables();
        m_centerPosition = centerPosition;
        m_radius = radius;
    }

    /// <summary>
    /// The rotation totals, m_quadrantsPassed and the same-quadrant counter are kept; only the next
    /// direction has to be found again.
    /// </summary>
    public void ResetDirection()
    {
		m_currentDirection = RotationDirection.NONE;
		m_currentQuadrant = Quadrant.NONE;
    }
    
    private void _ResetAllVariables()
    {
        m_centerPosition = Vector2.zero;
        m_radius = 0;
        m_quadrantsPassed = 0;
        m_consecutiveSameQuadrant = 0;
        m_currentQuadrant = Quadrant.NONE;
        m_currentDirection = RotationDirection.NONE;
        m_clockWiseRotationsSinceStart = 0;
        m_counterClockWiseRotationsSinceStart = 0;
    }

    private Vector2 _CalculatePosition(Vector2 inputPosition, float distanceFromCenter)
    {
        Vector2 result = Vector2.zero;

        // A point inside or on the circle is used as it is; a point beyond is pulled back along
        // the line from the centre. Example: centre (0,0), radius 100, input (300,400) at distance
        // 500 gives (60,80).
        if (distanceFromCenter <= m_radius)
        {
            result = inputPosition;
        }
        else
        {
            result = m_centerPosition + (inputPosition - m_centerPosition).normalized * m_radius;
        }

        // Rotations are detected on the clamped point, not on the raw touch.
        _DetectRotations(result);

        return result;
    }

    /// <summary>
    /// Returns the plain distance, not its square.
    /// </summary>
    private float _DistanceFromCenter(Vector2 screenPosition)
    {
        // Example: centre (0,0) and touch (3,4) give 5.
        return Mathf.Sqrt(Mathf.Pow(screenPosition.x - m_centerPosition.x, 2
            ) + Mathf.Pow(screenPosition.y - m_centerPosition.y, 2));
    }

    private void _DetectRotations(Vector2 inputPosition)
    {
        // The first sample after a reset skips this block and only stores its quadrant below.
        if (m_currentQuadrant != Quadrant.NONE)
        {
            int previousQuad = (int) m_currentQuadrant;
            int currentQuad = (int)_GetQuadrant(inputPosition);

            // With no direction yet, one step to a neighbour chooses it: SECOND to THIRD (1 to 2)
            // is counter-clockwise, THIRD to SECOND (2 to 1) is clockwise. Staying put or jumping
            // across, as from FIRST to THIRD, leaves NONE. The deciding step is not counted: from
            // a fresh start, FIRST to SECOND sets the direction, and THIRD, FOURTH, FIRST and
            // SECOND then count 1 to 4.
            if (m_currentDirection == RotationDirection.NONE)
            {
				if ((previousQuad + 1) % 4 == currentQuad)
				{
					m_currentDirection = RotationDirection.COUNTER_CLOCKWISE;
				}
				else if ((previousQuad - 1) % 4 == currentQuad)
				{
					m_currentDirection = RotationDirection.CLOCKWISE;
				}
				else if (previousQuad == 0 && currentQuad == 3)
				{
					m_currentDirection = RotationDirection.CLOCKWISE;
				}
            }
            else if (m_currentDirection == RotationDirection.COUNTER_CLOCKWISE)
            {
                // Any change other than the next counter-clockwise quadrant drops the direction
                // and the partial count. The new quadrant is still stored, so the following step
                // can choose a direction again.
                if (previousQuad != currentQuad)
                {
                    m_consecutiveSameQuadrant = 0;
                    if ((previousQuad + 1) % 4 == currentQuad)
                    {
                        ++m_quadrantsPassed;
                        if (m_quadrantsPassed >= 4)
                        {
                            ++m_counterClockWiseRotationsSinceStart;
                            m_quadrantsPassed = 0;
                        }
                    }
                    else // If directions don't match, we just reset to no directions
                    {
						m_currentDirection = RotationDirection.NONE;
                        m_quadrantsPassed = 0;
                    }
                }
                else
                {
                    // When 15 samples in a row stay in one quadrant, the direction drops to NONE,
                    // but m_quadrantsPassed keeps its value.
                    ++m_consecutiveSameQuadrant;
                    if (m_consecutiveSameQuadrant >= MAX_INPUT_PER_QUADRANT)
                    {
                        m_consecutiveSameQuadrant = 0;
                        m_currentDirection = RotationDirection.NONE;
                    }
                }
            }
            else if (m_currentDirection == RotationDirection.CLOCKWISE)
            {
                // Mirrors the counter-clockwise branch with -1 steps, plus the FIRST to FOURTH
                // wrap case.
                if (previousQuad != currentQuad)
                {    
                    m_consecutiveSameQuadrant = 0;
                    if ((previousQuad - 1) % 4 == currentQuad)
                    {
                        ++m_quadrantsPassed;
                        if (m_quadrantsPassed >= 4)
                        {
                            ++m_clockWiseRotationsSinceStart;
                            m_quadrantsPassed = 0;
                        }
                    }
                    else if (previousQuad == 0 && currentQuad == 3)
                    {
                        ++m_quadrantsPassed;
                        if (m_quadrantsPassed >= 4)
                        {
                            ++m_clockWiseRotationsSinceStart;
                            m_quadrantsPassed = 0;
                        }
                    }
                    else // If directions don't match, we just reset to no directions
                    {
						m_currentDirection = RotationDirection.NONE;
                        m_quadrantsPassed = 0;
                    }
                }
                else
                {
                    ++m_consecutiveSameQuadrant;
                    if (m_consecutiveSameQuadrant >= MAX_INPUT_PER_QUADRANT)
                    {
                        m_consecutiveSameQuadrant = 0;
                        m_currentDirection = RotationDirection.NONE;
                    }
                }
            }
        }
        // Stored for every sample, including the first one after a reset.
        m_currentQuadrant = _GetQuadrant(inputPosition);
    }

    private Quadrant _GetQuadrant(Vector2 touchPosition)
    {
        // Points on the centre lines fall to the left or lower side: the centre itself is THIRD,
        // and a point straight above it is SECOND.
        if (touchPosition.x > m_centerPosition.x)
        {
            if (touchPosition.y > m_centerPosition.y)
            {
                return Quadrant.FIRST;
            }
            else
            {
                return Quadrant.FOURTH;
            }
        }
        else
        {
            if (touchPosition.y > m_centerPosition.y)
            {
                return Quadrant.SECOND;
            }
            else
            {
                return Quadrant.THIRD;
            }
        }
    }
}
