using System;

/// <summary>
/// The profile PFab saves as JSON in the user data "MainData" and reads back on log-in.
/// </summary>
[Serializable]
public class CBPlayer
{
    public string plName;
    public string plPassw;
    public int XP;
    public int Kills;
    public int Deaths;
    public int HeadSH;
    public int Rounds;
    public int GraphQual;
    public int Sound;
    public float Volume;
    public float Sensetive;
    public int AD;
    public int Feedback;
    public int ABCurrent;
    public int ABMax;
    public string[] AllItems;
    public string[] AllItemValues;
    public string[] AllWeapItems;
    public string[] AllCars;
    public int[] AllCarsLife;
    public string[] AllCarItems;
    public string[] AllCarItemsValues;
    public string[] AllGetAwards;
}
