/*
 * Poison hazard that removes itself when it dies or when its chunk stops being active. While a
 * Health stays inside its trigger, it adds to that Health's Poison effect, if it has one.
 */
using UnityEngine;

public class PoisonSludge : MonoBehaviour
{
    public float poisonDMGPerSecond;
    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<Health>().Died += delegate
        {
            Destroy(gameObject);
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (!VoxelCharacterController.ActiveChunk(transform.position))
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        Health H;
        if (other.TryGetComponent<Health>(out H))
        {
            if (H.effectByName.ContainsKey(@"Poison"))
            {
                // Scaled by the physics step so the rate is per second: 5 per second with a 0.02 s
                // step adds 0.1 per call.
                H.effectByName[@"Poison"].Change(H, poisonDMGPerSecond * Time.fixedDeltaTime);
            }
        }
    }
}
