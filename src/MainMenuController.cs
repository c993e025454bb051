/*
 * Main menu settings. Start loads PlayerData.txt from the Saves folder under persistentDataPath
 * into a default COFPlayerData, if the file exists, and fills the input fields and music slider
 * from it. The Update methods write checked values back into that object. OnDestroy saves it to
 * the same file, so edits persist only through that final write.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class MainMenuController : MonoBehaviour
{
    public AudioSource musicSource;

    public TMP_InputField XZ;
    public TMP_InputField up;
    public TMP_InputField DN;

    public TMP_InputField XZUnder;
    public TMP_InputField upUnder;
    public TMP_InputField DNUnder;

    public TMP_InputField seed;
    public Slider musicSlider;
    public GameObject resetSuggestion;
    FileEditor FE;

    string savesPath;
    COFPlayerData PD;

    void Start()
    {
        FE = new FileEditor();

        savesPath = Application.persistentDataPath + "/Saves/";

        PD = new COFPlayerData();
        
        #region DataLoad
        // The file list is checked first, so a missing file leaves the defaults in place.
        if (FE.GetFiles(savesPath).Select(names => names.Name).ToList().Contains("PlayerData.txt"))
        {
            JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "PlayerData.txt"), PD);
            // Data from a different build version only shows the reset suggestion; nothing is
            // reset automatically.
            if(PD.version != Application.version)
            {
                resetSuggestion.SetActive(true);
            }
        }

        XZ.text = PD.renderDis.x.ToString();
        up.text = PD.renderDis.y.ToString();
        DN.text = PD.renderDis.z.ToString();

        XZUnder.text = PD.renderDisUnder.x.ToString();
        upUnder.text = PD.renderDisUnder.y.ToString();
        DNUnder.text = PD.renderDisUnder.z.ToString();

        seed.text = PD.seed.ToString();

        musicSlider.value = PD.musicVolume;
        musicSource.volume = PD.musicVolume;
        #endregion
    }

    public void UpdateRenderDistance()
    {
        // Each axis is parsed and clamped to 1 through 6, so "9" becomes 6 and "0" becomes 1, then
        // written back so the fields show the value kept. int.Parse throws on text that is not a
        // whole number.
        Vector3Int RD = new Vector3Int(Mathf.Clamp(int.Parse(XZ.text),1, 6), Mathf.Clamp(int.Parse(up.text), 1, 6), Mathf.Clamp(int.Parse(DN.text),1, 6));
        PD.renderDis = RD;
        XZ.text = RD.x.ToString();
        up.text = RD.y.ToString();
        DN.text = RD.z.ToString();

    }
    public void UpdateRenderDistanceUnder()
    {
        Vector3Int RD = new Vector3Int(Mathf.Clamp(int.Parse(XZUnder.text), 1, 6), Mathf.Clamp(int.Parse(upUnder.text), 1, 6), Mathf.Clamp(int.Parse(DNUnder.text), 1, 6));
        PD.renderDisUnder = RD;
        XZUnder.text = RD.x.ToString();
        upUnder.text = RD.y.ToString();
        DNUnder.text = RD.z.ToString();

    }

    public void UpdateSeed()
    {
        int Seed = int.Parse(seed.text);
        // Only a different seed wipes the saved data through DeleteData; entering the same seed
        // keeps it.
        if(Seed != PD.seed)
        {
            PD.seed = Seed;
            DeleteData();
        }
        
    }

    public void UpdateAudio()
    {
        PD.musicVolume = musicSlider.value;
        musicSource.volume = PD.musicVolume;
    }

    public void DeleteData()
    {
        // The menu settings are copied out before the reset and restored afterwards, so only the
        // save data and PlayerPrefs are lost.
        Vector3Int RD = PD.renderDis;
        Vector3Int RDU = PD.renderDisUnder;
        float vol = PD.musicVolume;
        int seed = PD.seed;

        if (Directory.Exists(savesPath))
            new DirectoryInfo(savesPath).Delete(true);
        PlayerPrefs.DeleteAll();
        PD = new COFPlayerData();

        PD.renderDis = RD;
        PD.renderDisUnder = RDU;
        PD.musicVolume = vol;
        PD.seed = seed;

        resetSuggestion.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    private void OnDestroy()
    {
        FE.Write(JsonUtility.ToJson(PD, true), savesPath, "PlayerData.txt");
    }
}
