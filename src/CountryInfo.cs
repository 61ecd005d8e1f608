/*
 * Holds one country's flag sprite, its home and away kit colours, and the colour group of each
 * kit.
 */
using UnityEngine;

[System.Serializable]
public class CountryInfo
{
    public string name;
    public Sprite sprite;
    public Color ColorHome;
    public Color ColorAway;
    public ColorGroup ColorHomeGroup;
    public ColorGroup ColorAwayGroup;
}
