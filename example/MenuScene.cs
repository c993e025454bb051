/*
 * Builds the main menu inactive, attaches the menu controller with its settings fields, music
 * slider and buttons, then a scene loader whose buttons open the game or the editor. The menu is
 * activated last, so both components find their fields filled when Awake and OnEnable run.
 */
using UnityEngine;

/// <summary>
/// Build index 0: the main menu with its settings, Play, Editor and Quit.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        GameObject menu = Make.Obj("Main Menu", null);
        // Inactive so Awake and OnEnable of the controller and the loader wait until every field
        // below is set.
        menu.SetActive(false);
        MainMenuController controller = menu.AddComponent<MainMenuController>();
        controller.musicSource = menu.AddComponent<AudioSource>();
        // Each group of three distance fields shares one handler, which runs when editing ends in
        // any of the three.
        controller.XZ = Make.Field("Render Distance XZ", menu.transform, controller.UpdateRenderDistance);
        controller.up = Make.Field("Render Distance Up", menu.transform, controller.UpdateRenderDistance);
        controller.DN = Make.Field("Render Distance Down", menu.transform, controller.UpdateRenderDistance);
        controller.XZUnder = Make.Field("Underground Distance XZ", menu.transform, controller.UpdateRenderDistanceUnder);
        controller.upUnder = Make.Field("Underground Distance Up", menu.transform, controller.UpdateRenderDistanceUnder);
        controller.DNUnder = Make.Field("Underground Distance Down", menu.transform, controller.UpdateRenderDistanceUnder);
        controller.seed = Make.Field("Seed", menu.transform, controller.UpdateSeed);
        controller.musicSlider = Make.Slider("Music", menu.transform, 1);
        // The slider's value is discarded; UpdateAudio takes no argument.
        controller.musicSlider.onValueChanged.AddListener(value => controller.UpdateAudio());
        controller.resetSuggestion = Make.Obj("Reset Suggestion", menu.transform);
        // Created hidden.
        controller.resetSuggestion.SetActive(false);
        Make.Button("Delete Data", menu.transform, controller.DeleteData);
        Make.Button("Quit", menu.transform, controller.Quit);

        SceneLoader loader = menu.AddComponent<SceneLoader>();
        loader.transition = menu.AddComponent<Animator>();
        loader.transitionTime = 1;
        // Play calls LoadScene with no index, while Editor passes 2, the editor's build index
        // registered by Program.
        Make.Button("Play", menu.transform, loader.LoadScene);
        Make.Button("Editor", menu.transform, () => loader.LoadScene(2));
        menu.SetActive(true);
    }
}
