/*
 * Simple hostile creature. Start links its Health to the health bar and text, sets up an arrow
 * drop on death, and gives Velocity to the VoxelCharacterController as its movement source. Each
 * physics step, Wonder picks random nearby destinations while there is no target and Follow moves
 * the destination onto a seen player. OnTriggerStay deals damage on a cooldown. It removes itself
 * when its chunk is no longer active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyTest : MonoBehaviour
{
    public float ATKSpeed;
    float maxATKSpeed;
    public float speed;
    public float sight;
    public float maxFollow;
    public Vector3[] directions = new Vector3[] { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };
    public Transform lookingFor;
    public Transform target;
    public float timeTillMoveToSet;
    public float timeTillMove;
    Vector3 destination;
    public bool activeChunk;

    [Header("Object references")]
    public Slider healthBar;
    public TMP_Text healthText;
    public VoxelCharacterController VCC;

    Health health;

    public bool jumpNeeded;

    // Start is called before the first frame update
    void Start()
    {
        health = gameObject.GetComponent<Health>();
        healthBar.maxValue = health.startingValue;
        healthBar.value = health.startingValue;
        healthText.text = (((int)health.startingValue).ToString() + @"/" + ((int)health.startingValue).ToString());
        
        health.Changed += info =>
        {
            healthBar.value = health.value;
            healthText.text = (((int)health.value).ToString() + @"/" + ((int)health.startingValue).ToString());
        };

        health.Died += info =>
        {
            string name = "Arrow";
            // Random.Range(0, 4) returns 0 to 3, so one death in four drops nothing.
            int quan = Random.Range(0, 4);
            if (quan != 0)
            {
                ItemSlot backup = null;

                ItemSlot[] itemSlots = InventoryController.current.content.GetComponentsInChildren<ItemSlot>();
                // Reversed so the last slots are searched first. A partly filled Arrow stack
                // anywhere is preferred; otherwise the first empty slot in this order is filled.
                System.Array.Reverse(itemSlots);

                foreach (ItemSlot IS in itemSlots)
                {
                    if (IS.item != null)
                    {
                        if (IS.item.name != name)
                        {
                            continue;
                        }
                        else if (IS.quantity < IS.item.maxStack)
                        {
                            IS.Add(quan);
                            // Skips the empty-slot fill so the arrows are added only once.
                            goto End;
                        }


                    }
                    if (IS.item == null && backup == null)
                    {
                        backup = IS;
                    }
                }

                if (backup != null)
                {
                    backup.Fill(InventoryController.current.itemByName[name].item, quan);
                }
                End:;
            }
            // The enemy is destroyed, so it no longer counts toward the spawner's cap.
            Destroy(gameObject);
        };

        maxATKSpeed = ATKSpeed;
        // Starting at zero lets the first touch hit at once; after that OnTriggerStay waits
        // maxATKSpeed seconds between hits.
        ATKSpeed = 0;
        lookingFor = PlayerController.current.transform;
        // The controller calls this delegate to get each movement step.
        VCC.velocity = new VoxelCharacterController.Velocity(Velocity);
        // With ints, Random.Range(-3, 3) gives -3 to 2, which staggers when enemies first wander.
        timeTillMove += Random.Range(-3, 3);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        if (!VoxelCharacterController.ActiveChunk(transform.position))
        {
            Destroy(gameObject);
        }
        Wonder();
        Follow();
        Attack();
        ATKSpeed -= Time.fixedDeltaTime;
    }

    public Vector3 Velocity()
    {
        // A step toward the destination scaled by speed and frame time; the y part is then
        // replaced by the controller's gravity.
        Vector3 direction = (Vector3.Normalize(destination - transform.position)) * speed * Time.deltaTime;
        direction.y = VCC.Gravity(Time.deltaTime);
        Vector3 realDirection = VCC.MoveCheck(direction);
        // MoveCheck returns a changed vector when something blocks the step, and a grounded enemy
        // then starts a jump.
        if (realDirection != direction && VCC.isGrounded)
        {
            StartCoroutine(VCC.Jump());
        }
        transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        return realDirection;
    }

    void Wonder()
    {
        if (target != null)
        {
            return; 
        }

        timeTillMove -= Time.fixedDeltaTime;

        if (timeTillMove <= 0)
        {
            // With ints, Random.Range(-1, 1) gives -1 or 0.
            timeTillMove = timeTillMoveToSet + Random.Range(-1, 1);

            // Only 4 of the 8 values pick a direction, so half the expired timers keep the old
            // destination. A new destination lies 5 blocks away along one axis.
            int v = Random.Range(0, 8);
            if (v < 4)
            {
                destination = directions[v] * 5 + transform.position;
            }
        }

        // Once in sight the player becomes the target, which stops wandering until Follow drops
        // the target at maxFollow.
        if (Vector3.Distance(transform.position, lookingFor.position) <= sight)
        {
            target = lookingFor;
        }
    }

    void Follow()
    {
        if (Vector3.Distance(transform.position, lookingFor.position) >= maxFollow)
        {
            target = null;
        }

        if (target == null)
        {
            return; 
        }

        destination = target.position;
    }

    void Attack()
    {
        
    }

    private void OnTriggerStay(Collider other)
    {
        Health H;
        if (ATKSpeed <= 0 && other.TryGetComponent<Health>(out H))
        {
            // Deals 2 damage tagged Enemy and passes this transform as the source.
            H.Change(new HitInfo(2f, "Enemy", transform));
            ATKSpeed = maxATKSpeed;
        }
    }
}
