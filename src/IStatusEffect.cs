/// <summary>
/// A named effect with a capacity that is started on a Health, changed by amounts and updated with
/// elapsed time.
/// </summary>
public interface IStatusEffect
{
    string Name { get; }
    float Capacity { get; set; }
    System.Action<float> Changed { get; set; }
    void Start(Health health);
    void Change(Health health, float amount);
    void Update(Health health, float timeDelta);
}
