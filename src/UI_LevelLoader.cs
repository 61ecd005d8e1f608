/*
 * Loads the scene named by level, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_LevelLoader : MonoBehaviour
{
	public string level;
	public void LoadLevel()
	{
		SceneManager.LoadScene( level );
	}
}
