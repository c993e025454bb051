using System.IO;
using UnityEngine;

/// <summary>
/// Build index 2: the biome editor, one button per biome of the settings, and Save.
/// </summary>
public static class EditorScene
{
    public static void Build()
    {
        GameObject editor = Make.Obj("Biome Editor", null);
        EditorController controller = editor.AddComponent<EditorController>();
        controller.content = Make.Obj("Content", editor.transform, typeof(RectTransform)).transform;
        Transform biomes = Make.Obj("Biomes", editor.transform).transform;
        foreach (string file in Directory.GetFiles(World.settingsPath + "Biomes"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Make.Button(name, biomes, () => controller.Open(name));
        }
        Make.Button("Save", editor.transform, controller.Save);
    }
}
