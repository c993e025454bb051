/*
 * Wolf creature with land and water movement and animation. Start links Health to the bar and
 * text, sets a bone drop on death, and gives the VoxelCharacterController both a movement delegate
 * and a block callback. BlockInside switches that delegate between Velocity on land and Swiming in
 * water. FixedUpdate runs the wander and follow logic each physics step, and Update drives the
 * animator from the distance to the destination. After death the body stays until despawnTimer
 * runs out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Wolf : MonoBehaviour
{
    public float ATKSpeed;
    float maxATKSpeed;
    public float speed;
    public float swimingSpeed;
    float currentSpeed;
    public float sight;
    public float maxFollow;
    public Vector3[] directions = new Vector3[] { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };
    public Transform lookingFor;
    public Transform target;
    public float timeTillMoveToSet;
    public float timeTillMove;
    Vector3 destination;
    public bool activeChunk;
    public float despawnTimer;

    [Header("Object references")]
    public Slider healthBar;
    public TMP_Text healthText;
    public Animator animator;
    public BoxCollider attackCollider;
    public VoxelCharacterController VCC;
    Health health;

    public bool jumpNeeded;

    // Start is called before the first frame update
    void Start()
    {
        animator.SetBool("Dead", false);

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
            string name = "Bone";
            // Random.Range(0, 4) returns 0 to 3, so one death in four drops nothing.
            int quan = Random.Range(0, 4);
            if(quan != 0)
            {
                ItemSlot backup = null;

                ItemSlot[] itemSlots = InventoryController.current.content.GetComponentsInChildren<ItemSlot>();
                // Last slots first: a partly filled Bone stack is preferred, otherwise the first
                // empty slot in this order is filled.
                System.Array.Reverse(itemSlots);

                foreach (ItemSlot IS in itemSlots)
                {
                    if (IS.item != null)
                    {
                        if(IS.item.name != name)
                        {
                            continue;
                        } else if (IS.quantity < IS.item.maxStack)
                        {
                            IS.Add(quan);
                            goto End;
                        }


                    }
                    if(IS.item == null && backup == null)
                    {
                        backup = IS;
                    }
                }

                if (backup != null)
                {
                    backup.Fill(InventoryController.current.itemByName[name].item, quan);
                }
                End:
                ;
            }
            animator.SetBool("Dead", true);
            animator.SetFloat("Speed", 0);
            // A dead wolf stops biting here, but the object is removed later by Update.
            attackCollider.enabled = false;
        };

        maxATKSpeed = ATKSpeed;
        ATKSpeed = 0;
        lookingFor = PlayerController.current.transform;
        // With itself as target, Wonder does nothing and Follow keeps the destination on the
        // wolf's own position. The wolf therefore stays put until the player is at least maxFollow
        // away, which clears the target and starts wandering. It targets the player again once
        // within sight.
        target = transform;
        // Starting at its own position makes Velocity and Update treat the wolf as already
        // arrived.
        destination = transform.position;
        VCC.velocity = new VoxelCharacterController.Velocity(Velocity);
        VCC.UpdateBlockInside = new System.Action<string>(BlockInside);
        timeTillMove += Random.Range(-3, 3);
        // Random.Range(0, 3) gives idle variant 0, 1 or 2.
        animator.SetInteger("IdleType", Random.Range(0, 3));

    }

    private void Update()
    {
        if (health.isDead)
        {
            // Counts down in frame time, not physics steps.
            despawnTimer -= Time.deltaTime;
            if(despawnTimer <= 0)
            {
                Destroy(gameObject);
            }
            return;
        }

        // On land, the Speed parameter follows arrival using the same 1.5-block threshold as
        // Velocity; in water it stays at 1.
        if (VCC.lastBlockInside != "Water")
        {
            if ((destination - transform.position).magnitude < 1.5f)
            {
                // A new idle variant is chosen only on the change from moving to stopped, not on
                // every idle frame.
                if (animator.GetFloat("Speed") > 0.1)
                {
                    animator.SetInteger("IdleType", Random.Range(0, 3));
                }
                animator.SetFloat("Speed", 0);
            }
            else
            {
                animator.SetFloat("Speed", 1);
            }
        }
        else
        {
            animator.SetFloat("Speed", 1);
        }

    }

    public Vector3 Velocity()
    {
        // Within 1.5 blocks of the destination, or when dead, the wolf only falls.
        if((destination - transform.position).magnitude < 1.5f || health.isDead)
        {
            return VCC.Gravity(Time.deltaTime) * Vector3.up;
        }
        Vector3 direction = (Vector3.Normalize(destination - transform.position)) * speed * Time.deltaTime;
        direction.y = VCC.Gravity(Time.deltaTime);
        Vector3 realDirection = VCC.MoveCheck(direction);
        if (realDirection != direction && VCC.isGrounded)
        {
            StartCoroutine(VCC.Jump());
        }
        transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        return realDirection;
    }

    public Vector3 Swiming()
    {
        if ((destination - transform.position).magnitude < 1.5f || health.isDead)
        {
            return Vector3.zero;
        }
        // Uses currentSpeed as set by BlockInside, and adds no gravity, so the wolf keeps its
        // height unless the step is blocked.
        Vector3 direction = (Vector3.Normalize(destination - transform.position)) * currentSpeed * Time.deltaTime;
        Vector3 realDirection = VCC.MoveCheck(direction);
        float S = 0.2f;
        // When the step is blocked and the check returns false, y becomes the value CheckDirection
        // writes into S, which starts at 0.2.
        if (realDirection != direction && !VCC.CheckDirection(2, S, out S)) //Checks if its a wall
        {
            realDirection.y = S;
        }
        transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        return realDirection;
    }

    private void FixedUpdate()
    {
        if (health.isDead)
        {
            return;
        }
        // Uses the controller's activeChunk flag rather than the static ActiveChunk check.
        if (!VCC.activeChunk)
        {
            Destroy(gameObject);
        }
        Wonder();
        Follow();
        Attack();
        ATKSpeed -= Time.fixedDeltaTime;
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

            // Half the values pick a new destination 5 blocks away along one axis.
            int v = Random.Range(0, 8);
            if(v < 4)
            {
                destination = directions[v] * 5 + transform.position;
            }
        }

        if(Vector3.Distance(transform.position, lookingFor.position) <= sight)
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

        if(target == null)
        {
            return;
        }

        destination = target.position;
    }

    void Attack()
    {
        
    }

    /// <summary>
    /// Called by the controller with the block the wolf is inside. Null switches to land movement
    /// at full speed, Water switches to swimming at half swimingSpeed, and other names change
    /// nothing. Both switches reset the vertical speed.
    /// </summary>
    private void BlockInside(string block)
    {
        if(block == null)
        {
            currentSpeed = speed;
            VCC.velocity = new VoxelCharacterController.Velocity(Velocity);
            VCC.ySpeed = 0;
            // Coming out of water starts a jump.
            if(VCC.lastBlockInside == "Water")
            {
                StartCoroutine(VCC.Jump());
            }
        }
        else if(block == "Water")
        {
            VCC.ySpeed = 0;
            currentSpeed = swimingSpeed * 0.5f;
            VCC.velocity = new VoxelCharacterController.Velocity(Swiming);
        }
        
    }

    private void OnTriggerStay(Collider other)
    {
        Health H;
        if (ATKSpeed <= 0 && other.TryGetComponent<Health>(out H))
        {
            // Deals 2 damage tagged Enemy with this transform as the source, then waits
            // maxATKSpeed seconds before the next hit.
            H.Change(new HitInfo(2f, "Enemy", transform));
            ATKSpeed = maxATKSpeed;
        }
    }
}
