// The player's car: speeds up toward MaxSpeed, brakes by brakeValue, steers across the road with MaxSteer and
// loses health while it runs into a traffic car. Steering and the brake come from Input's "Horizontal" and
// "Vertical" axes, which the tilt or analog controls set. Motion follows Time.deltaTime.
using UnityEngine;

public class TransformCarController : MonoBehaviour
{
    public const float UnitsPerVelo = 20f;  // road units a second at velo 1 (209 km/h)
    public const float RoadEdge = 3.7723f;  // the outer bounds of lanes 1 and 4

    public float MaxSpeed;
    public float MaxSteer;                  // sideways units a second at full steer
    public float brakeValue;                // velo lost each 1/60 s while braking
    public float acceleration = 0.15f;      // velo gained a second
    public float crashDamage = 50f;         // health lost a second while touching a traffic car
    public float velo;
    public float distanceCovered;
    public float health = 100;
    public bool isDestroyed;

    TransformCarControllerAI[] traffic;

    void Start()
    {
        traffic = FindObjectsOfType<TransformCarControllerAI>();
    }

    void Update()
    {
        if (isDestroyed)
            return;

        if (Input.GetAxis("Vertical") < 0)
            velo = Mathf.Max(0, velo - brakeValue * 60 * Time.deltaTime);
        else
            velo = Mathf.MoveTowards(velo, MaxSpeed, acceleration * Time.deltaTime);

        Vector3 position = transform.position;
        position.x = Mathf.Clamp(position.x + Input.GetAxis("Horizontal") * MaxSteer * Time.deltaTime, -RoadEdge, RoadEdge);
        foreach (TransformCarControllerAI car in traffic)
        {
            Vector3 other = car.transform.position;
            if (Mathf.Abs(other.x - position.x) < 1f && Mathf.Abs(other.z - position.z) < 3f)
            {
                health = Mathf.Max(0, health - crashDamage * Time.deltaTime);
                if (other.z > position.z)
                    velo = Mathf.Min(velo, car.speed);
            }
        }
        float step = velo * UnitsPerVelo * Time.deltaTime;
        position.z += step;
        distanceCovered += step;
        transform.position = position;

        if (health <= 0)
        {
            isDestroyed = true;
            velo = 0;
        }
    }
}
