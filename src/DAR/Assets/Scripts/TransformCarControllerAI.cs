// A traffic car: drives forward in its lane (1 to 4, left to right) and, told to by DecideLaneChanging, moves
// to a free neighbouring lane with ChangingLane -1 (left) or 1 (right) until it is there. A car left far behind
// the player's car comes back ahead of all the traffic.
using UnityEngine;

/// <summary>
/// DecideLaneChanging sets -1 only above lane 1 and 1 only below lane 4, so this index stays 0 to
/// 3. Any other ChangingLane would run off LaneCentres.
/// </summary>
public class TransformCarControllerAI : MonoBehaviour
{
    // The middle of each lane between InGameNotifier's lane bounds.
    public static readonly float[] LaneCentres = { (-TransformCarController.RoadEdge - 2.2696f) / 2, (-2.0485f - 0.165f) / 2, (0.165f + 2.0485f) / 2, (2.2696f + TransformCarController.RoadEdge) / 2 };

    public int lane = 1;
    public int ChangingLane;
    public float speed = 0.3f;              // velo, as the player's car
    public float laneChangeSpeed = 2f;      // sideways units a second
    public float freeGap = 8f;              // how far along the road a lane must be clear to move into it
    public float leftBehind = 20f;
    public float spacing = 15f;
    public bool overtaken;                  // counted by InGameNotifier.OverTakes since it was last ahead of the player

    TransformCarController player;

    void Start()
    {
        player = FindObjectOfType<TransformCarController>();
        Vector3 position = transform.position;
        position.x = LaneCentres[lane - 1];
        transform.position = position;
    }

    void Update()
    {
        Vector3 position = transform.position;
        position.z += speed * TransformCarController.UnitsPerVelo * Time.deltaTime;
        if (ChangingLane != 0)
        {
            float target = LaneCentres[lane - 1 + ChangingLane];
            position.x = Mathf.MoveTowards(position.x, target, laneChangeSpeed * Time.deltaTime);
            // MoveTowards returns the target itself once it is within one step, so this exact
            // comparison does end the change. The lane moves only here, which is why IsFree also
            // counts lane + ChangingLane.
            if (position.x == target)
            {
                lane += ChangingLane;
                ChangingLane = 0;
            }
        }
        // The car's own z, not yet written back, is among those checked. So a car left behind
        // always ends at least spacing past the furthest car, itself included.
        if (player != null && position.z < player.transform.position.z - leftBehind)
        {
            foreach (TransformCarControllerAI car in FindObjectsOfType<TransformCarControllerAI>())
                position.z = Mathf.Max(position.z, car.transform.position.z + spacing);
        }
        transform.position = position;
    }

    public void DecideLaneChanging()
    {
        if (ChangingLane != 0)
            return;
        // Left is tried first; right is tried only when there is no lane to the left or it is
        // taken.
        if (lane > 1 && IsFree(lane - 1))
            ChangingLane = -1;
        else if (lane < 4 && IsFree(lane + 1))
            ChangingLane = 1;
    }

    bool IsFree(int target)
    {
        foreach (TransformCarControllerAI car in FindObjectsOfType<TransformCarControllerAI>())
        {
            if (car != this && (car.lane == target || car.lane + car.ChangingLane == target)
                && Mathf.Abs(car.transform.position.z - transform.position.z) < freeGap)
                return false;
        }
        return true;
    }
}
