using UnityEngine;

public class CardSpawnParticleBehavior : MonoBehaviour
{
    //particle will move to a target position after it initializes. it will have its own acceleration
    //initial move vector will define its vector towards where it will end up. ideally it will be short to
    //allow it to curve towards its target when moving
    public Vector3 initialMoveVector;
    public Transform targetPosition;
    public GameObject particleGenerator;

    private Vector3 movementVector;
    public float initialMoveSpeed;
    public float acceleration;
    private float currentMoveSpeed;

    //for adjusting particle vector towards a target position
    private float curAdjustStatus;

    public delegate void SpawnActionFunc();
    public SpawnActionFunc spawnActionFunc
    {
        get; set;
    }

    //initialize base variables for start vector and speed
    void Start()
    {
        movementVector = initialMoveVector;
        currentMoveSpeed = initialMoveSpeed;
    }

    public void generate_particle_effect(Vector3 position)
    {
        if(particleGenerator!=null)
            Instantiate(particleGenerator, position, Quaternion.identity);
    }

    //will slowly update and curve movement vector towards a given position 
    private void calculate_new_move_vector()
    {
        //clamp the adjustment amount
        if (curAdjustStatus > 1.0f)
            curAdjustStatus = 1.0f;

        //vector that points from current position towards targeted position
        Vector3 vectorToTarget = targetPosition.transform.position - transform.position;
        movementVector = Vector3.Slerp(movementVector, vectorToTarget, curAdjustStatus);

        if (curAdjustStatus < 1.0f)
        {
            curAdjustStatus += 2.0f * Time.deltaTime;
        }
    }

    private void calculate_movement()
    {
        //acceleration is constant so an addition of this amount will occur every second of the game phase
        currentMoveSpeed += acceleration * Time.deltaTime;

        transform.position += movementVector.normalized*Time.deltaTime*currentMoveSpeed;
    }

    void Update()
    {
        calculate_new_move_vector();
        calculate_movement();

        //calculate if particle is near its destination
        if ((targetPosition.transform.position - transform.position).magnitude < (currentMoveSpeed * Time.deltaTime*2.0f))
        {
            //particle has reached its target destination. destroy particle and spawn new particle effects at target
            if (particleGenerator != null)
                Instantiate(particleGenerator, targetPosition.position, Quaternion.identity);

            spawnActionFunc();
            
            Destroy(gameObject);
        }
    }

}
