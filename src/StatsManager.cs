/*
 * Holds win and loss counters per mode, loads them from a JSON string in PlayerPrefs on Start and
 * writes them back when Save is called. PlayerStatsSaved is the serializable copy, filled field by
 * field in both directions. Nothing here changes the counters, so callers must update them and
 * then call Save. Totals are stored values and are not derived from the per-mode counts.
 */
using System;
using UnityEngine;

public class StatsManager : MonoBehaviour 
{
    //sp
    public int sp_easy_wins, sp_easy_loss, sp_medium_wins, sp_medium_loss, sp_hard_wins, sp_hard_loss, sp_total_wins, sp_total_loss;
    //mp
    public int mp_wins, mp_loss;
    /// <summary>
    /// Saved under ch_wins and ch_loss, not under these names.
    /// </summary>
    public int ch_final_wins, ch_final_loss;

    public int total_wins, total_loss;

	// Use this for initialization
	void Start ()
    {
        Load();
	}
    //load stats
    void Load()
    {
        string data = PlayerPrefs.GetString("PlayerStats", null);
        // With no saved data, the counters keep their serialized values.
        if (!string.IsNullOrEmpty(data))
        {
            // JsonUtility matches fields by name, so a key missing from older JSON leaves that
            // field at 0.
            PlayerStatsSaved stats = JsonUtility.FromJson<PlayerStatsSaved>(data);
            sp_easy_wins = stats.sp_easy_wins;
            sp_easy_loss = stats.sp_easy_loss;
            sp_medium_wins = stats.sp_medium_wins;
            sp_medium_loss = stats.sp_medium_loss;
            sp_hard_wins = stats.sp_hard_wins;
            sp_hard_loss = stats.sp_hard_loss;
            sp_total_wins = stats.sp_total_wins;
            sp_total_loss = stats.sp_total_loss;
            mp_wins = stats.mp_wins;
            mp_loss = stats.mp_loss;
            ch_final_wins = stats.ch_wins;
            ch_final_loss = stats.ch_loss;
            total_wins = stats.total_wins;
            total_loss = stats.total_loss;
        }
    }
    //save stats
    public void Save()
    {
        PlayerStatsSaved stats = new PlayerStatsSaved();
        stats.sp_easy_wins = sp_easy_wins;
        stats.sp_easy_loss = sp_easy_loss;
        stats.sp_medium_wins = sp_medium_wins;
        stats.sp_medium_loss = sp_medium_loss;
        stats.sp_hard_wins = sp_hard_wins;
        stats.sp_hard_loss = sp_hard_loss;
        stats.sp_total_wins = sp_total_wins;
        stats.sp_total_loss = sp_total_loss;
        stats.mp_wins = mp_wins;
        stats.mp_loss = mp_loss;
        stats.ch_wins = ch_final_wins;
        stats.ch_loss = ch_final_loss;
        stats.total_wins = total_wins;
        stats.total_loss = total_loss;

        string rawData = JsonUtility.ToJson(stats);
        PlayerPrefs.SetString("PlayerStats", rawData);
        // Writes the preferences to storage now instead of waiting for Unity to do it.
        PlayerPrefs.Save();
    }

    void OnDestroy()
    {
    }
}
/// <summary>
/// Field names become the JSON keys, so renaming one makes earlier saves load 0 for it.
/// </summary>
[Serializable]
public class PlayerStatsSaved
{
    public int sp_easy_wins;
    public int sp_easy_loss;
    public int sp_medium_wins;
    public int sp_medium_loss;
    public int sp_hard_wins;
    public int sp_hard_loss;
    public int sp_total_wins;
    public int sp_total_loss;
    public int mp_wins;
    public int mp_loss;
    public int ch_wins;
    public int ch_loss;
    public int total_wins;
    public int total_loss;
}
