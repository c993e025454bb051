using System.IO;
using UnityEngine;
using Voxel_World_Gen;

/// <summary>
/// The biome editor: opens a biome's settings as fields and sliders, and saves them where the world
/// reads them.
/// </summary>
public class EditorController : MonoBehaviour
{
    public static EditorController current;

    public Transform content;
    public string biomeName;
    public IBiome biome;

    void Awake()
    {
        current = this;
    }

    public void Open(string name)
    {
        foreach (Transform T in content)
            Destroy(T.gameObject);
        biomeName = name;
        biome = World.ReadBiome(name);
        biome.CreateUI();
    }

    public void Save()
    {
        File.WriteAllText(World.settingsPath + "Biomes/" + biomeName + ".json", biome.ToJson());
    }
}
