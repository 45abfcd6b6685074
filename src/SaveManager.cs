using UnityEngine;

/// <summary>
/// Keeps the stars won on each level, and in "nbLevels" the highest level saved so far.
/// </summary>
public class SaveManager
{
    public static SaveManager Instance = new SaveManager();

    public void Save(int level, int stars)
    {
        PlayerPrefs.SetInt("starsLevel" + level, stars);

        if(PlayerPrefs.GetInt("nbLevels") < level)
        {
            PlayerPrefs.SetInt("nbLevels", level);
        }
    }
}
