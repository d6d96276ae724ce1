/// <summary>
/// Player ranks in ascending order from 0; the number is the player level shown on the XP bar.
/// </summary>
public enum PlayerTitles
{
    Rookie1,
    Rookie2,
    Rookie3,
    Rookie4,
    Rookie5,
    Apprentice1,
    Apprentice2,
    Apprentice3,
    Apprentice4,
    Apprentice5,
    Specialist1,
    Specialist2,
    Specialist3,
    Specialist4,
    Specialist5,
    Sergeant1,
    Sergeant2,
    Sergeant3,
    Sergeant4,
    Sergeant5,
    Officer1,
    Officer2,
    Officer3,
    Officer4,
    Officer5,
    Warden1,
    Warden2,
    Warden3,
    Warden4,
    Warden5
}
