/*
 * Drives a fired arrow. Each physics step it turns to face its velocity and sticks when the point
 * half a unit ahead is inside a block. It also sticks to any Health it enters that is not aligned
 * with the player, damaging it and becoming its child. While stuck, timeToDestroy counts down to
 * removal, and an arrow stuck in terrain falls again once that block is gone.
 */
using System.Linq;
using UnityEngine;

public class BowsArrow : MonoBehaviour
{
    public float timeToDestroy;
    public float DMG;
    public Rigidbody RB;

    bool stuck;
    bool block;
    VoxelPhysics.RaycastInfo RI;

    private void FixedUpdate()
    {
        if (!VoxelCharacterController.ActiveChunk(transform.position))
        {
            Destroy(gameObject);
        }

        if (stuck) 
        {
            timeToDestroy -= Time.fixedDeltaTime;
            if(timeToDestroy < 0)
            {
                Destroy(gameObject);
            }
            // Only arrows stuck in terrain can come loose. Arrows stuck in a creature keep block
            // false and stay on it as its child.
            if(block && !VoxelPhysics.CheckPos((transform.position + transform.forward * 0.5f), ref RI))
            {
                UnStick();
            }
            return;
        }

        transform.rotation = Quaternion.LookRotation(RB.velocity);
        if (VoxelPhysics.CheckPos((transform.position + transform.forward * 0.5f), ref RI))
        {
            Stick();
            block = true;
        }
    }

    public void Stick()
    {
        RB.isKinematic = true;
        // With the collider off no further trigger hits arrive, so a stuck arrow damages nothing
        // more.
        transform.GetComponent<BoxCollider>().enabled = false;
        stuck = true;

    }

    public void UnStick()
    {
        RB.isKinematic = false;
        transform.GetComponent<BoxCollider>().enabled = true;
        // Each release adds five seconds of life, unless 300 or more seconds already remain.
        if (timeToDestroy < 300)
        {
            timeToDestroy += 5;
        }
        stuck = false;
        block = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        Health H;

        // Health aligned with Player is ignored, and the hit it deals is tagged Player.
        if(       other.gameObject.TryGetComponent<Health>(out H) 
            && !( H.alignedWith.Contains("Player") ) )
        {
            H.Change(new HitInfo(DMG, "Player"));
            Stick();
            transform.SetParent(other.transform);
        }
    }
}
